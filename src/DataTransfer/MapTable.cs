/*
 * Reads and rewrites the map nodes stored in the map table. InitMe loads every row in ID order
 * into mapInfo, which MapInfo exposes; SaveMapDatas empties the table and inserts the given nodes
 * one by one without refreshing mapInfo. Links travel as a comma-separated list of node IDs in
 * both directions.
 */
using System.Collections.Generic;
using System.Globalization;
using TalroDor;

namespace DataTransfer{
    public class MapTable : OTable
    {
        private List<MapNodeInfo> mapInfo;
        private string sqlDeleteAll = "delete from map";
        private string sqlAddNode = @"insert into map (ID,Name,Desc,PosX,PosY,TypeCode,LevelID,Links) values({0},""{1}"",""{2}"",{3},{4},{5},{6},""{7}"");";
        
        /// <summary>
        /// Null until InitMe has run.
        /// </summary>
        public List<MapNodeInfo> MapInfo{
            get{return mapInfo;}
        }

        /// <summary>
        /// Assign datas to memory to any access
        /// </summary>
        private List<MapNodeInfo> LoadMapDatas()
        {
            string sql = "select * from map order by ID";
            List<MapNodeInfo> retNodes = new List<MapNodeInfo>();
            SqliteDataReaderHelper sqliteReader;
            using (Database db = new Database())
            {
                sqliteReader = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
                MapNodeInfo mn=new MapNodeInfo();
                while (sqliteReader.Read())
                {
                    mn.ID = sqliteReader.GetInt("ID");
                    mn.NodeName = sqliteReader.GetString("Name");
                    mn.NodeDesc = sqliteReader.GetString("Desc");
                    mn.Pos.x = sqliteReader.GetFloat("PosX");
                    mn.Pos.y = sqliteReader.GetFloat("PosY");
                    // Map positions are planar; z is set to 0 on load.
                    mn.Pos.z = 0;
                    mn.TypeCode = sqliteReader.GetInt("TypeCode");
                    mn.LevelID = sqliteReader.GetInt("LevelID");
                    string link = sqliteReader.GetString("Links");
                    // "3,5" parses to {3, 5}; an empty column gives a zero-length array. A
                    // non-numeric entry makes int.Parse throw.
                    if (link != string.Empty)
                    {
                        string[] links = link.Split(',');
                        mn.Links = new int[links.Length];
                        for (int i = 0; i < links.Length; i++)
                            mn.Links[i] = int.Parse(links[i]);
                    }
                    else {
                        mn.Links = new int[0];
                    }
                    retNodes.Add(mn);
                }
            }

            return retNodes;
        }

        public void SaveMapDatas(List<MapNodeInfo> nodeList)
        {
            // Every existing row is deleted first, so nodes missing from nodeList are removed from
            // the table.
            DoSql(sqlDeleteAll);
            for (int i = 0; i < nodeList.Count; i++)
            {
                AddMapNode(nodeList[i]);
            }
        }

        /// <summary>
        /// Doubles double quotes because Name, Desc and Links sit inside double quotes in the
        /// insert template.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("\"", "\"\"");
        }

        public void AddMapNode(MapNodeInfo mn)
        {
            string sql;
            string links=string.Empty;
            // Entries of -1 are skipped and the trailing comma removed, so Links {3, -1, 5} is
            // stored as "3,5".
            for (int i = 0; i < mn.Links.Length; i++)
                if (mn.Links[i] != -1)
                    links += (mn.Links[i].ToString() + ",");
            if (links.Length > 0)
                links = links.Substring(0,links.Length-1);
            // Positions are formatted with the invariant culture, so the decimal separator is
            // always a point.
            sql = string.Format(CultureInfo.InvariantCulture, sqlAddNode, mn.ID,EscapeSql(mn.NodeName),EscapeSql(mn.NodeDesc),mn.Pos.x,mn.Pos.y,mn.TypeCode,mn.LevelID,links);
            DoSql(sql);
            
        }        

        public void InitMe()
        {
            // ODB's static constructor calls this once, so the cached list reflects the table at
            // that time.
            mapInfo = LoadMapDatas();
        }
    }
}
