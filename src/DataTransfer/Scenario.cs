/*
 * Loads dialogue scripts from the Scenario table, one ScenarioData per row keyed by its TalkID,
 * and looks them up with a linear search by that ID.
 */
using TalroDor;
using System.Collections.Generic;


namespace DataTransfer{
   public struct ScenarioData{
        public int ID;
        public List<int> PortrailList;
        public List<string> NameList;
        public List<string> ContentList;

        public ScenarioData(int id, string data)
        {
            this.ID = id;
            string[] datas = data.Split('|');
            // Content is '|'-separated triples of portrait index, speaker name and line:
            // "3|A|Hello|4|B|Hi" gives two entries. The loop reads three pieces per pass, so the
            // piece count must be a multiple of three or the last pass reads past the end and
            // throws.
            int slotCount = datas.Length / 3;
            NameList = new List<string>(slotCount);
            PortrailList = new List<int>(slotCount);
            ContentList = new List<string>(slotCount);
            for (int i = 0; i < datas.Length; i++)
            {
                this.PortrailList.Add(int.Parse(datas[i]));
                i++;
                this.NameList.Add(datas[i]);
                i++;
                this.ContentList.Add(datas[i]);
            }
        }
    }

   public class ScenarioTable : OTable
   {
       private List<ScenarioData> datas=new List<ScenarioData>();
       public const int ColID = 0;
       public void LoadData()
       {
           string sql="select * from Scenario";
           SqliteDataReaderHelper sdr;
           using (Database db = new Database())
           {
               sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
               while (sdr.Read())
               {
                   ScenarioData sd = new ScenarioData(sdr.GetInt("TalkID"), sdr.GetString("Content"));
                   datas.Add(sd);
               }
           }
           rowCount = datas.Count;
       }

       public ScenarioData GetTalk(int id)
       {
           for (int i = 0; i < datas.Count; i++)
               if (datas[i].ID == id)
                   return datas[i];
           // Unknown IDs return a default struct with null lists.
           return new ScenarioData();
       }
   }
}
