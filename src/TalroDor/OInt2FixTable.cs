using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
namespace TalroDor{
	/// <summary>
	/// Table whose rows each carry an int 2d list
	/// </summary>
	public class OInt2FixTable  : OTable {
		
		/// <summary>
		/// One entry per loaded row, in row order, so it shares indexes with Table while every row
		/// yields a non-null entry.
		/// </summary>
		protected List<OInt2RowData> int2List;
		public OInt2FixTable(){
			int2List = new List<OInt2RowData>();
		}
		/// <summary>
		/// Reads the int 2d list of a row and adds it.
		/// </summary>
		/// <param name="dataNode">Data node.</param>
		/// <param name="infoName">Info name.</param>
		public void GetInt2RowDatas( XmlNode dataNode, string infoName ){
			OInt2RowData newRow = base.GetInt2RowDatas(dataNode,infoName);
			if( newRow != null ){
				int2List.Add( newRow );
			}
		}
		public OInt2RowData GetInt2ListFromID( int id, int idColIndex ){
			// GetRowByID is called again on the return line; both calls take the same arguments.
			int rowIndex = GetRowByID( id, idColIndex);
			// Guards only the upper bound; a negative row index still throws.
			if( rowIndex < int2List.Count ){
				// Returns a copy made by CopyMe rather than the stored entry.
				return int2List[ GetRowByID(id, idColIndex) ].CopyMe();
			}
			return null;
		}
		public OInt2RowData GetInt2ListByIndex( int index ){
			// Throws ArgumentOutOfRangeException for an index outside the list.
			return int2List[ index ].CopyMe();
		}
		
		/// <summary>
		/// Loads the xml.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="nodeString">Node string.</param>
		/// <param name="nameString">Name string.</param>
		/// <param name="descString">Desc string.</param>
		public override void LoadXml( string filename, string nodeString, string nameString, string descString ){
			TextAsset bindata= (TextAsset)Resources.Load( filename, typeof(TextAsset));
			MemoryStream stream = new MemoryStream(bindata.bytes);
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			XmlNodeList nodeList = doc.DocumentElement.GetElementsByTagName(nodeString);
			for( int i=0; i < nodeList.Count; ++i ){
				Table.Add( GetRowDatas( nodeList[i], nameString, descString ) );
				
				//get fixerList Node
				XmlNode fixer =  nodeList[i].FirstChild;
				GetInt2RowDatas( fixer, "FixerList" );
			}
		}	
		
	}
}
