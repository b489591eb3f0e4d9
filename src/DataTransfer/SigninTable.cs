/*
 * Loads the SI rows, storing each ID as a one-column row in Table and turning the IList text into
 * an ItemInfo list per row; GetSignInItem returns the list at a load-order position, not by ID.
 */
using TalroDor;
using System.Collections.Generic;
using UnityEngine;

namespace DataTransfer{
    public class SigninTable : OTable
    {
        public const int ColID = 0;
         private List<List<ItemInfo>> itemList;

        public List<ItemInfo> GetSignInItem(int id)
        {
            return itemList[id];
        }

		public void LoadData(){		
			itemList=new List<List<ItemInfo>>();
			string sql="select * from SI";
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
					// IList uses ';' between entries and ',' between itemID, itemType and count;
					// empty entries such as one after a trailing ';' are skipped.
					itemRaw=sqliteReader.GetString("IList").Split(';');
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
