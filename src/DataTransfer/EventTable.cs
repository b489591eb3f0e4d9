/*
 * Stores the map-node events: LoadData caches the Events rows with P1 as the name text and
 * Condition as the description text, while AddEvent, ClearEvents and GetMapNodeEvent go straight
 * to the database. Conditions are written as each OCondition's GetStr output joined with ';' and
 * read back by splitting on ';' and passing each piece to the OCondition constructor. GetCondition
 * instead parses the cached Condition text as XML.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using TalroDor;

namespace DataTransfer{
    public class EventTable : OTable
    {        
        //Sqls
        private string sqlAddEvent = @"insert into Events (ID,NodeID,EventType,Condition,Action,P1,Repeat) values({0},{1},{2},""{3}"",{4},""{5}"",{6});";
        private string sqlDeleteAllEvent = @"delete from Events";
        private string sqlFindNodeEvent = "select * from Events where NodeID = {0} order by ID";

        //Columns
        public const int ColID = 0;
        public const int ColNodeID = 1;
        public const int ColEventType = 2;
        public const int ColAction = 3;
        /// <summary>
        /// P1 is not an int column: it is loaded as the name, read it with GetEventName.
        /// </summary>
        public const int ColP1 = -1;
        public const int ColRepeat = 4;        

        //Load all scene data from SqliteDB
        public void LoadData()
        {
            //condition & action remap to int			
            string[] fields=new string[]{"ID",
                "NodeID",
                "EventType",
                "Action",
                "Repeat"};
            LoadDB("Events",fields,"P1","Condition");            
        }

        public string GetEventName(int id){            
            return GetNameFromID(id,ColID);			
        }

        public OCondition GetCondition(int id){
            string des=GetDescFromID(id,ColID);
            // Deserializes the description text loaded from Condition as an OCondition XML
            // document; the null XmlResolver keeps the reader from fetching external entities or
            // DTDs.
            XmlSerializer x=new XmlSerializer(typeof(OCondition));
            StringReader sr=new StringReader(des);
            XmlReaderSettings settings=new XmlReaderSettings();
            settings.XmlResolver=null;
            XmlReader xr=XmlReader.Create(sr,settings);
            return (OCondition)x.Deserialize(xr);
        }

        /// <summary>
        /// Doubles each double quote, since the insert template wraps string values in double
        /// quotes; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("\"", "\"\"");
        }

        //Add to sqlite
        public void AddEvent(int nodeID,int eventStartID,List<GameEvent> eventData)
        {
            string sql;
            GameEvent ge;
            string cond;
            // Each event gets ID eventStartID + i, so three events with eventStartID 10 become
            // rows 10, 11 and 12.
            for (int i = 0; i < eventData.Count; i++)
            {
                ge = eventData[i];
                cond=string.Empty;
                if (ge.CheckCondition.Length > 0)
                {
                    for (int j = 0; j < ge.CheckCondition.Length; j++) 
                        cond += ge.CheckCondition[j].GetStr() + ";";                        
                    // Drops the trailing ';', so two conditions give "a;b"; with no conditions the
                    // column stays empty.
                    cond = cond.Substring(0, cond.Length - 1);
                }
                int repeat = 0;
                if (ge.FlagRepeat)
                    repeat = 1;
                // When and Do are stored as their int enum values, and FlagRepeat as 1 or 0.
                sql = string.Format(sqlAddEvent,eventStartID + i,nodeID,(int)ge.When,EscapeSql(cond),(int)ge.Do,EscapeSql(GD.GetAsceParas(ge.p1)), repeat);                
                DoSql(sql);
            }            
        }

        public void ClearEvents()
        {
            // Deletes the events of every node, not just one.
            DoSql(sqlDeleteAllEvent);
        }

        public List<GameEvent> GetMapNodeEvent(int nodeID)
        {
            string sql = string.Format(sqlFindNodeEvent,nodeID);
            List<GameEvent> retEvents = new List<GameEvent>();
            
            // Opens its own database connection for this query, disposed when the block ends.
            using (Database db = new Database())
            {
                SqliteDataReaderHelper sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
                GameEvent ge;
                string conds;
                while (sdr.Read())
                {
                    ge = new GameEvent();
                    ge.ID = sdr.GetInt("ID");
                    ge.NodeID = sdr.GetInt("NodeID");
                    ge.EventName = sdr.GetString("Name");
                    ge.When = (EventCheckTime)sdr.GetInt("EventType");
                    ge.Do = (EventEnum)sdr.GetInt("Action");
                    ge.p1 = sdr.GetString("P1");
                    ge.FlagRepeat = (sdr.GetInt("Repeat") == 1);
                    conds = sdr.GetString("Condition");
                    // An empty Condition column yields a zero-length CheckCondition array rather
                    // than null, so callers and AddEvent can read Length directly.
                    if (conds != string.Empty)
                    {
                        string[] condMutli = conds.Split(';');
                        ge.CheckCondition = new OCondition[condMutli.Length];
                        for (int i = 0; i < condMutli.Length; i++)
                            ge.CheckCondition[i] = new OCondition(condMutli[i]);
                    }
                    else {
                        ge.CheckCondition = new OCondition[0];
                    }
                    retEvents.Add(ge);
                }

            }
            return retEvents;
        }
    }
}
