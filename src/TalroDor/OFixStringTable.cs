using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace TalroDor{
	/// <summary>
	/// 固定某一個欄位是string的fix table
	/// </summary>
	public class OFixStringTable  : OTable {
		/// <summary>
		/// Filled in step with Table: LoadXml adds one fixer list per row node, so a row index from
		/// GetRowByID also indexes this list, unless a row's fixer node yields null and the two
		/// lists drift apart.
		/// </summary>
		protected List<OFixerStringList> FixerList;
		public OFixStringTable(){
			FixerList = new List<OFixerStringList>();
		}
		/// <summary>
		/// 加入轉換列表
		/// </summary>
		/// <param name="fixerNode">Fixer node.</param>
		public void AddFixerList( XmlNode fixerNode ){
			OFixerStringList newFixer = base.AddFixerList( fixerNode );
			if( newFixer != null ){
				FixerList.Add( newFixer );
			}
		}
		/// <summary>
		/// Gets the fixer list from ID.
		/// </summary>
		/// <returns>The fixer list from ID.</returns>
		/// <param name="id">ID.</param>
		public OFixerStringList GetFixerListFromID( int id, int idColIndex ){
			// Throws ArgumentOutOfRangeException if the row index is past the end of FixerList.
			return FixerList[ GetRowByID(id, idColIndex) ];
		}
		public OFixerStringList GetFixerListByIndex( int index ){
			return FixerList[ index ];
		}
		
		
		/// <summary>
		/// Loads the xml.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="nodeString">Node string.</param>
		/// <param name="nameString">Name string.</param>
		/// <param name="descString">Desc string.</param>
		public override void LoadXml( string filename, string nodeString, string nameString, string descString ){
			// Throws NullReferenceException if no TextAsset exists at this Resources path.
			TextAsset bindata= (TextAsset)Resources.Load( filename, typeof(TextAsset));
			MemoryStream stream = new MemoryStream(bindata.bytes);
			
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			XmlNodeList nodeList = doc.DocumentElement.GetElementsByTagName(nodeString);
			for( int i=0; i < nodeList.Count; ++i ){
				// The row must be added before its fixer so both lists keep the same index for the
				// same row.
				Table.Add( GetRowDatas( nodeList[i], nameString, descString ) );
				
				//get fixerList Node
				XmlNode fixer =  nodeList[i].FirstChild;
				AddFixerList( fixer );
			}
		}	
		
	}
}
