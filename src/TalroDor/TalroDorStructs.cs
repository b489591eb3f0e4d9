/*
 * Provides integer tables keyed by an ID column, loaded row by row from XML element attributes or
 * from a database query. Names and descriptions are kept in lists parallel to the rows. OTable
 * reads and looks up rows, and ODataBase adds in-place edits, upserts and saving back to XML.
 * Lookup by ID is a linear scan that returns -1 when nothing matches, and several accessors index
 * straight with that result. The remaining types hold int pairs parsed from child elements and
 * keyed strings that merge by joining their text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;   
using System.IO;

namespace TalroDor
{
	// Data Base Class.
	public struct ORowData
	{
		/// <summary>
		/// One row of integer columns, in attribute or column order.
		/// </summary>
		public List<int> Datas;
		/// <summary>
		/// The copy gets its own list, so edits to one row do not show in the other; a row with a
		/// null list throws here.
		/// </summary>
		public ORowData CopyMe()
		{
			ORowData Return = new ORowData();
			Return.Datas = new List<int>();
			Return.Datas.AddRange(Datas);
			return Return;
		}
	}
	
	public class OTable
	{
		/// <summary>
		/// Number of data columns in the most recently built row, not a check across the table.
		/// </summary>
		protected int colCount;
		protected int rowCount;
		/// <summary>
		/// Rows in load order; NameList and DescList line up with it by index only where each row
		/// supplied a name and description.
		/// </summary>
		protected List<ORowData> Table;
		protected List<string> NameList;
		protected List<string> DescList;
		public OTable()
		{
			Table = new List<ORowData>();
			NameList = new List<string>();
			DescList = new List<string>();
			rowCount = 0;
			colCount = 0;
		}
		
		public int ColCount
		{
			get{ return colCount; }
		}
		public int RowCount
		{
			get { return rowCount; }
		}
		
		/// <summary>
		/// This is a linear scan for the first row whose idColIndex column equals id, and it
		/// returns -1 if none matches or the table is empty. Callers that index with the result
		/// throw on -1.
		/// </summary>
		protected int GetRowByID(int id, int idColIndex)
		{
			int Return = 0;
			if(Table.Count == 0)
			{
				return -1;
			}
			while(Table[Return].Datas[idColIndex] != id)
			{
				Return ++;
				
				if(Return >= Table.Count)
				{
					return -1;
				}
			}
			return Return;
		}
		
		/// <summary>
		/// Attributes whose names match nameString or descString, ignoring case, go to NameList or
		/// DescList. Every other attribute becomes a column, parsed with int.Parse so that
		/// non-numeric text throws, and empty text becomes 0. Columns follow attribute order, so
		/// n="A" a0="5" a1="" gives columns 5 and 0.
		/// </summary>
		public ORowData GetRowDatas(XmlNode dataNode, string nameString, string descString)
		{
			ORowData Return = new ORowData();
			Return.Datas = new List<int>(dataNode.Attributes.Count);
			
			int newInt;
			colCount = 0;
			for(int i = 0 ; i < dataNode.Attributes.Count ; i ++)
			{
				if(dataNode.Attributes[i].Name.ToLower() == nameString.ToLower())
				{
					NameList.Add(dataNode.Attributes[i].InnerText);
				}
				else if(dataNode.Attributes[i].Name.ToLower() == descString.ToLower())
				{
					DescList.Add(dataNode.Attributes[i].InnerText);
				}
				else
				{
					if(dataNode.Attributes[i].InnerText != string.Empty)
					{
						newInt = int.Parse(dataNode.Attributes[i].InnerText);
					}
					else
					{
						newInt = 0;
					}
					Return.Datas.Add(newInt);
					colCount ++;
				}
			}
			return Return;
		}
		
		/// <summary>
		/// Copies the values into a new list and always appends the name and the description.
		/// </summary>
		public ORowData GetRowDatas(int[] values, string nameString, string descString)
		{
			ORowData Return = new ORowData();
			Return.Datas = new List<int>(values.Length);
			Return.Datas.AddRange(values);
			NameList.Add(nameString);
			DescList.Add(descString);
			
			colCount= values.Length;
			return Return;
		}
		
		
		/// <summary>
		/// The first attribute is the entry count, and it is removed from the node, which changes
		/// the caller's XML; the rest are read as X, Y pairs. For example, attributes 2, 7, "a", 9,
		/// "b" give entries (7, a) and (9, b). A null node returns null.
		/// </summary>
		protected virtual OFixerStringList AddFixerList(XmlNode fixerNode)
		{
			if(fixerNode == null)
			{
				return null;
			}
			OFixerStringList Return = new OFixerStringList();
			
			OFixerString newFixerString;
			int numFixerNode = int.Parse(fixerNode.Attributes[0].InnerText);
			fixerNode.Attributes.RemoveAt(0);
			
			for(int i = 0 ; i < numFixerNode ; i ++)
			{
				newFixerString = new OFixerString();
				newFixerString.X = int.Parse(fixerNode.Attributes[i * 2 + 0].InnerText);
				newFixerString.Y = fixerNode.Attributes[i * 2 + 1].InnerText;
				Return.ListValue.Add(newFixerString);
			}
			
			return Return;
		}
		
		
		/// <summary>
		/// Consumes leading child elements named infoName, ignoring case. The first two attributes
		/// of each become an int2, and the child is removed so the next FirstChild is the following
		/// one. It stops at the first child with another name, and removed children are gone from
		/// the caller's document.
		/// </summary>
		protected virtual OInt2RowData GetInt2RowDatas(XmlNode dataNode, string infoName)
		{
			OInt2RowData Return = new OInt2RowData();
			Return.Datas = new List<int2>();
			
			XmlNode tempNode = dataNode.FirstChild; // firstchild
			int2 newInt2;
			if ( tempNode != null )
			{
				infoName = infoName.ToLower();
				while (tempNode != null && tempNode.Name.ToLower() == infoName )
				{
					newInt2 = new int2(int.Parse(tempNode.Attributes[0].InnerText), int.Parse(tempNode.Attributes[1].InnerText));
					Return.Datas.Add(newInt2);
					dataNode.RemoveChild(tempNode);
					tempNode = dataNode.FirstChild; // firstchild
				}
			}
			return Return;
		}
		
		/// <summary>
		/// Appends to any rows already loaded instead of replacing them. With XmlResolver null, no
		/// external entities or DTDs are fetched. GetElementsByTagName matches elements at any
		/// depth under the root.
		/// </summary>
		public virtual void LoadXml(string filename, string nodeString, string nameString, string descString)
		{
			TextAsset textFileData = (TextAsset)Resources.Load(filename, typeof(TextAsset));
			
			MemoryStream stream;
			stream = new MemoryStream(textFileData.bytes);
			
			XmlDocument parseXmlDoc = new XmlDocument();
			parseXmlDoc.XmlResolver = null;
			parseXmlDoc.Load(stream);
			XmlNodeList myXmlNodeList = parseXmlDoc.DocumentElement.GetElementsByTagName(nodeString);
			for(int i = 0 ; i < myXmlNodeList.Count ; i ++)
			{
				Table.Add(GetRowDatas( myXmlNodeList[i], nameString, descString));
			}
			rowCount = Table.Count;
		}
		
		public virtual void LoadDB(string tableName, string[] colList, string nameString, string descString)
		{
			// Double quotes inside the table name are doubled, so the name stays one quoted SQL
			// identifier.
			string sqlQueryString = "select * from \"" + tableName.Replace("\"", "\"\"") + "\"";
			SqliteDataReaderHelper reader;
			
			using(Database db = new Database())
			{
				reader = new SqliteDataReaderHelper(db.ExecuteQuery(sqlQueryString));
				// One array is refilled for each row; GetRowDatas copies it into a fresh list, so
				// rows do not share storage.
				int[] intDatas = new int[colList.Length];
				while (reader.Read())
				{
					for(int i = 0 ; i < colList.Length ; i ++)
					{
						intDatas[i] = reader.GetInt(colList[i]);
					}
					
					string name = reader.GetString(nameString);
					string desc = reader.GetString(descString);
					Table.Add(GetRowDatas(intDatas, name, desc));
				}
			}
			rowCount = Table.Count;
		}
		
		/// <summary>
		/// Runs a statement and discards any result; the Database is disposed even if the query
		/// throws.
		/// </summary>
		protected void DoSql(string sql)
		{
			using(Database db = new Database())
			{
				db.ExecuteQuery(sql);
			}
		}
		
		public string GetNameFromID(int id, int idColIndex)
		{
			return NameList[GetRowByID(id, idColIndex)];
		}
		
		public string GetDescFromID(int id, int idColIndex)
		{
			return DescList[GetRowByID(id, idColIndex)];
		}
		
		public int GetDataFromID(int id, int idColIndex, int colIndex)
		{
			return Table[GetRowByID(id, idColIndex)].Datas[colIndex];
		}
		
		public string GetNameByIndex(int index)
		{
			return NameList[index];
		}
	
		public string GetDescByIndex(int index)
		{
			return DescList[index];
		}
		
		public int GetDataByIndex(int index, int whichCol)
		{
			return Table[index].Datas[whichCol];
		}
		
		public int[] GetDataArrayByID(int id, int idColIndex, int[] cols)
		{
			int len = cols.Length;
			int[] Return = new int[len];
			int index = GetRowByID(id, idColIndex);
			for(int i = 0 ; i < len ; i ++)
			{
				Return[i] = GetDataByIndex(index, cols[i]);
			}
			return Return;
		}
		
		/// <summary>
		/// A missing ID yields an all-zero array as wide as the first row; on an empty table,
		/// Table[0] throws.
		/// </summary>
		public int[] GetAllDataByID(int id, int idColIndex)
		{
			int index = GetRowByID(id, idColIndex);
			if(index == -1)
			{
				return new int[Table[0].Datas.Count];
			}
			return Table[index].Datas.ToArray();
		}
		
		public void SortTableByID(int idCol)
		{
			int numOfRow = Table.Count;
			ORowData tempR;
			string tempS;
			
			// This is a selection-style sort in ascending order of idCol, O(n²). Names and
			// descriptions move with their rows, where the row has them.
			for(int Pass = 0; Pass < numOfRow-1; Pass++)
			{
				for(int ExtPass = Pass; ExtPass < numOfRow; ExtPass++)
				{
					if(Table[Pass].Datas[idCol] > Table[ExtPass].Datas[idCol])
					{
						// Swap rows
						tempR = Table[Pass].CopyMe();
						Table[Pass] = Table[ExtPass].CopyMe();
						Table[ExtPass] = tempR;
						// Pass never exceeds ExtPass, so this check covers both indices; rows
						// beyond the end of NameList stay without a name.
						if(ExtPass < NameList.Count)
						{
							tempS = NameList[Pass];
							NameList[Pass] = NameList[ExtPass];
							NameList[ExtPass] = tempS;
						}
						if(ExtPass < DescList.Count)
						{
							tempS = DescList[Pass];
							DescList[Pass] = DescList[ExtPass];
							DescList[ExtPass] = tempS;
						}
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Adds in-place edits, upserts by ID and XML saving on top of OTable.
	/// </summary>
	public class ODataBase : OTable
	{
		// Push these datas into table if it doesn't exist
		// The structure assume the ID is put into datas[colID], please be carefull
		public void PushRowData(int[] datas, int colID, string nameString, string descString)
		{
			int index = GetRowByID(datas[colID], colID);
			ORowData newRow = GetRowDatas(datas, nameString, descString);
			if(index == -1)
			{
				// A new row takes the next ID after the last row; the first row keeps its own.
				if(Table.Count > 0)
				{
					// For example, if the last row's ID is 7, the new row gets 8, whatever datas
					// held.
					newRow.Datas[colID] = Table[Table.Count - 1].Datas[colID] + 1;
				}
				Table.Add(newRow);
				rowCount = Table.Count;
			}
			else
			{
				Table.RemoveAt(index);
				Table.Insert(index, newRow);
				// GetRowDatas appended the name and description; they belong to the replaced row.
				NameList.RemoveAt(NameList.Count - 1);
				DescList.RemoveAt(DescList.Count - 1);
				NameList[index] = nameString;
				DescList[index] = descString;
			}
		}
		
		/// <summary>
		/// Hides OTable's overload of the same signature and does not set colCount; calls made
		/// inside OTable, such as LoadDB's, still reach the base version.
		/// </summary>
		public ORowData GetRowDatas(int[] datas, string nameString, string descString)
		{
			ORowData Return = new ORowData();
			Return.Datas = new List<int>(datas.Length);
			NameList.Add(nameString);
			DescList.Add(descString);
			Return.Datas.AddRange(datas);
			return Return;
		}
		
		// Changing the value
		public void ChangeValue(int ID, int colID, int col, int value)
		{
			// Indexes with the lookup result directly, so a missing ID throws.
			int row = GetRowByID(ID, colID);
			Table[row].Datas[col] = value;
		}
		
		public void ChangeValue(int row, int col, int value)
		{
			Table[row].Datas[col] = value;
		}
		
		/// <summary>
		/// Writes each row as an element with attributes n and d, where the lists reach that row,
		/// followed by a0, a1 and so on. LoadXml with nameString "n" and descString "d" reads the
		/// columns back in the same order. XmlDocument.Save overwrites the file at filename.
		/// </summary>
		public virtual void SaveXml(string filename, string rootString, string nodeString, string nameString, string descString)
		{
			XmlDocument xmlParseDoc = new XmlDocument();
			XmlNode rootNode = xmlParseDoc.CreateElement(rootString);
			xmlParseDoc.AppendChild(rootNode);
			
			XmlElement newElement;
			for(int i = 0 ; i < Table.Count ; i ++)
			{
				newElement = xmlParseDoc.CreateElement(nodeString);
				if(i < NameList.Count)
				{
					newElement.SetAttribute("n", NameList[i]);
				}
				if(i < DescList.Count)
				{
					newElement.SetAttribute("d", DescList[i]);
				}
				for(int j = 0 ; j < Table[i].Datas.Count ; j ++)
				{
					newElement.SetAttribute("a" + j.ToString(), Table[i].Datas[j].ToString());
				}
				rootNode.AppendChild(newElement);
			}
			xmlParseDoc.Save(filename);
		}
	}
	
	public class OInt2RowData 
	{
		public List<int2> Datas;
		public OInt2RowData()
		{
			Datas = new List<int2>();
		}
		
		public OInt2RowData(int length)
		{
			Datas = new List<int2>(length);
		}
		
		/// <summary>
		/// First match wins; returns -1 when X is absent.
		/// </summary>
		public int GetIndexOfX(int X)
		{
			for(int i = 0 ; i < Datas.Count ; i ++)
			{
				if(Datas[i].X == X)
				{
					return i;
				}
			}
			return -1;
		}
		
		public int GetYByIndex(int index)
		{
			return Datas[index].Y;
		}
		
		/// <summary>
		/// Builds a new list with the same elements, so adding to or removing from one list leaves
		/// the other alone.
		/// </summary>
		public OInt2RowData CopyMe()
		{
			OInt2RowData Return = new OInt2RowData();
			for(int i = 0 ; i < Datas.Count ; i ++)
			{
				Return.Datas.Add(Datas[i]);
			}
			return Return;
		}
	}
	
	public class OFixerStringList
	{
		public List<OFixerString> ListValue;
		public OFixerStringList()
		{
			ListValue = new List<OFixerString>();
		}
	}
	
	public struct OFixerString
	{
		public int X;
		public string Y;
		
		/// <summary>
		/// We use this to aggregate the Fixer
		/// </summary>
		public static OFixerString Combine(OFixerString a, List<OFixerString> b)
		{
			// Appends "+(Y)" for each element of b with the same X, in b's order; for example, a =
			// (1, "s") with b holding (1, "t"), (2, "u"), (1, "v") gives "s+(t)+(v)". a is a
			// struct copy, so the caller's value is unchanged.
			for(int i = 0 ; i < b.Count ; i ++)
			{
				if(b[i].X == a.X)
				{
					a.Y = a.Y + "+(" + b[i].Y + ")";
				}
			}
			return a;
		}
		
		// Assume a.Count > 0, b.Count > 0
		public static List<OFixerString> Combine(List<OFixerString> a, List<OFixerString> b)
		{
			if(a.Count < 0 && b.Count < 0)
			{
				return new List<OFixerString>();
			}
			
			// Each element of the longer list absorbs every matching-X element of the shorter
			// list. The longer list is changed and returned.
			if(a.Count >= b.Count)
			{
				for(int i = 0 ; i < a.Count ; i ++)
				{
					for(int j = 0 ; j < b.Count ; j ++)
					{
						// OFixerString is a struct, so the indexer returns a copy and this line
						// stores the combined copy back into the list.
						a[i] += b[j];
					}
				}
				return a;
			}
			else
			{
				for(int i = 0 ; i < b.Count ; i ++)
				{
					for(int j = 0 ; j < a.Count ; j ++)
					{
						b[i] += a[j];
					}
				}
				return b;
			}
		}
		
		/// <summary>
		/// Same merge on the wrapped lists; the longer wrapper is changed in place and returned, so
		/// every reference the caller holds to it sees the result.
		/// </summary>
		public static OFixerStringList Combine(OFixerStringList a, OFixerStringList b)
		{
			if(a.ListValue.Count < 0 && b.ListValue.Count < 0)
			{
				return new OFixerStringList();
			}
			
			if(a.ListValue.Count >= b.ListValue.Count)
			{
				for(int i = 0 ; i < a.ListValue.Count ; i ++)
				{
					for(int j = 0 ; j < b.ListValue.Count ; j ++)
					{
						a.ListValue[i] += b.ListValue[j];
					}
				}
				return a;
			}
			else
			{
				for(int i = 0 ; i < b.ListValue.Count ; i ++)
				{
					for(int j = 0 ; j < a.ListValue.Count ; j ++)
					{
						b.ListValue[i] += a.ListValue[j];
					}
				}
				return b;
			}
		}
		
		/// <summary>
		/// Only equal keys merge; otherwise a comes back unchanged and b is dropped. Order matters:
		/// (1, "x") + (1, "y") gives "x+(y)", while the reverse gives "y+(x)".
		/// </summary>
		public static OFixerString operator+(OFixerString a, OFixerString b)
		{
			if(a.X == b.X)
			{
				a.Y = a.Y + "+(" + b.Y + ")";
				return a;
			}
			return a;
		}
	}
}
