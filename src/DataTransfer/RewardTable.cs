/*
 * Loads the ActiveReward rows, keeping only each ID in Table and parsing the Rewards text into a
 * list of ItemInfo per row. GetRewardItem returns the list at a load-order position.
 */
using TalroDor;
using System.Collections.Generic;
using UnityEngine;

namespace DataTransfer{
    public class RewardTable : OTable
    {
        public const int ColID = 0;
        private List<List<ItemInfo>> itemList;

        public List<ItemInfo> GetRewardItem(int id)
        {
            return itemList[id];
        }

		public void LoadData(){		
			itemList=new List<List<ItemInfo>>();
			string sql="select * from ActiveReward";
			SqliteDataReaderHelper sqliteReader ;
			using (Database db = new Database())
			{
				sqliteReader = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
				ORowData orow;
                ItemInfo item=new ItemInfo();
                string[] itemRaw,itemDetail;
				while(sqliteReader.Read())
				{	
					orow=new ORowData();
					orow.Datas=new List<int>();	
					orow.Datas.Add(sqliteReader.GetInt("ID"));
					Table.Add(orow);
					// Rewards holds ';'-separated "itemID,itemType,count" entries:
					// "101,2,5;102,1,1;" gives two items, the empty piece after the last ';' being
					// skipped. An entry with fewer than three numbers throws.
					itemRaw=sqliteReader.GetString("Rewards").Split(';');
					List<ItemInfo> items=new List<ItemInfo>();
					for(int i=0;i<itemRaw.Length;i++){
                        Debug.Log(itemRaw[i]);
					    if(itemRaw[i]!=string.Empty){
						    itemDetail = itemRaw[i].Split(','); 			
						    item.itemID=int.Parse(itemDetail[0]);
						    item.itemType=int.Parse(itemDetail[1]);
						    item.itemCt=int.Parse(itemDetail[2]);						
						    items.Add(item);
					    }				    
				    }
					itemList.Add(items);
				}
            }
            rowCount = Table.Count;
		}
    }
}
