/*
 * Loads SkillAttribute rows and indexes them by skill and level. Each row's ID through Factor go
 * into Table as ints, and a dictionary maps an ItemInfo built from SkillID and Level to the row's
 * ID and Desc text. GetID and GetDesc rebuild that key to answer lookups.
 */
using TalroDor;
using System.Collections.Generic;
namespace DataTransfer{
	public class SkillAttributeTable : OTable
	{
        public const int ColID = 0;
        public const int ColSkillID = 1;
        public const int ColLevel = 2;
        public const int ColDuration = 3;
        public const int ColCD = 4;
        public const int ColUpCost = 5;
		public const int ColDamage = 6;
		public const int ColDefensive = 7;
		public const int ColFactor = 8;
		
		private Dictionary<ItemInfo,KeyValuePair<int,string>> IdList;//实际的主键
		private string[] fields = new string[]{"ID",
				"SkillID",
				"Level",
				"Duration",
				"CD",
				"UpgradeCost",
				"Damage",
                "Defensive",
				"Factor",
				"Desc"//nameCol
				};
				
		/// <summary>
		/// The key must match how LoadData built it: itemType 0 and itemCt holding the level. An
		/// unloaded pair throws KeyNotFoundException.
		/// </summary>
		public int GetID(int skillID,int level){
			ItemInfo ii=new ItemInfo();
			ii.itemID=skillID;ii.itemType=0;ii.itemCt=level;			
			return IdList[ii].Key;
		}
		
		public string GetDesc(int skillID,int level){
			ItemInfo ii=new ItemInfo();
			ii.itemID=skillID;ii.itemType=0;ii.itemCt=level;
			return IdList[ii].Value;
		}
		
		public void LoadData(){
			IdList=new Dictionary<ItemInfo, KeyValuePair<int, string>>();
			string sql="select * from SkillAttribute";
			SqliteDataReaderHelper sqliteReader ;
			using (Database db = new Database())
			{
				sqliteReader = new SqliteDataReaderHelper(db.ExecuteQuery(sql));				
				while(sqliteReader.Read()){
					ItemInfo ii=new ItemInfo();
					ii.itemType=0;
					int skillAttrID=0;
					ORowData orow=new ORowData();
					orow.Datas=new List<int>();
					// Every field except the last, Desc, is read as an int.
					for(int i=0;i<fields.Length-1;i++)
					{
						int val=sqliteReader.GetInt(fields[i]);
						orow.Datas.Add(val);
						if(i==ColID) skillAttrID=val;
						else if(i==ColSkillID){
							ii.itemID=val;
						}else if(i==ColLevel){
							ii.itemCt=val;
						}
					}
					Table.Add(orow);					
					string desc=sqliteReader.GetString(fields[fields.Length-1]);
					KeyValuePair<int,string> kvp=new KeyValuePair<int, string>(skillAttrID,desc);
					// Two rows with the same SkillID and Level make Add throw ArgumentException.
					IdList.Add(ii,kvp);
				}				
			}
            rowCount = Table.Count;
		}
	}
}
