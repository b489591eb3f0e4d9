/*
 * Keeps stage data in an SQLite database. It counts the tables whose names start with "Stage",
 * creates a new StageN table together with its Settings row, edits the spawn rows of one stage,
 * and caches that stage's Settings values. The field nowStageIndex names the current stage.
 * CreateTable and LoadLevelDatas set it, and ChangeStageTime, AddEnemy, MoveEnemy and DeleteEnemy
 * all write to the table or Settings row it points at. Run a load or create before editing,
 * otherwise edits go to stage 1. Each method opens and disposes its own Database.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TalroDor;

namespace DataTransfer
{
    public class StageTable : OTable
    {
        /// <summary>
        /// Values for the Action column; AddEnemy writes ActSpawnEnemy into every row it inserts.
        /// </summary>
        public const int ActSpawnEnemy = 0;
        public const int ActSpawnEnemyToPos = 1;

        /// <summary>
        /// Count of Stage tables found by InitMe, raised by CreateTable; a new table is named from
        /// it, so with three tables the next is Stage4.
        /// </summary>
        int stageCt = 0;
        int nowStageIndex = 1;

        /// <summary>
        /// Filled from the Settings row by LoadLevelDatas; HP, Atk, Def and the two rates are
        /// stored as percentages and cached as multipliers.
        /// </summary>
        int stageTime;
        float stageHP;
        float stageAtk;
        float stageDef;
        string stageBg;
        int stageExp;
        int stageMoney;
        float stageExpRate;
        float stageMoneyRate;
        int stageStar2Score;
        int stageStar3Score;
        float stageHpRate;
        float stageAtkRate;
        float stageDefRate;


        /// <summary>
        /// {0} is the stage id and {1} the new time; ChangeStageTime passes them in that order.
        /// </summary>
        string sqlStageTime = "UPDATE Settings SET Time='{1}' WHERE StageID={0};";

        /// <summary>
        /// {0} in each template is the stage table name; AddEnemy and MoveEnemy format with the
        /// invariant culture so float columns are written with a dot as decimal separator.
        /// </summary>
        string sqlAddEnemy = "insert into {0} (ID,Frame,Action,StartPtX,StartPtY,HighPtX,HighPtY,EnemyType,HP,Atk,Def,GType) values({1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12});";
        string sqlEditPoints = "UPDATE {0} SET StartPtX='{2}', StartPtY='{3}', HighPtX='{4}', HighPtY='{5}'  WHERE ID={1};";
        string sqlDeleteEnemy= "DELETE FROM {0} WHERE ID = '{1}'";

        public int TotalStageCount
        {
            get { return stageCt; }
        }

        public void InitMe()
        {
            using (Database db = new Database())
            {
                // Lists every table name in the database, sorted by name.
                string sql = "select name from sqlite_master where type='table' order by name;";
                SqliteDataReaderHelper sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));

                stageCt = 0;
                while (sdr.Read())
                {
                    sql = sdr.GetString("name");
                    // Counts only names longer than five characters starting with "Stage": a table
                    // named just "Stage" is skipped, and any other table with that prefix is
                    // counted.
                    if (sql.Length > 5 && sql.Substring(0, 5) == "Stage")
                    {
                        stageCt++;
                    }
                }
            }

            // An empty database gets a first stage, Stage1, so there is always one stage to edit.
            if (stageCt == 0)
            {
                CreateTable();
            }
        }

        public int CreateTable()
        {
            using (Database db = new Database())
            {
                // The count is raised before the name is built, so the new table name and its
                // StageID agree.
                stageCt++;
                string sql = "CREATE TABLE Stage" + stageCt.ToString();
                sql += "(ID INTEGER NOT NULL,Frame INTEGER NOT NULL,Action INTEGER,StartPtX REAL,StartPtY REAL, HighPtX REAL, HighPtY REAL,";
                sql += "EnemyType INTEGER,HP INTEGER,Atk INTEGER,Def INTEGER,GType INTEGER);";
                db.ExecuteQuery(sql);
                sql = "insert into Settings ";
                sql += "(StageID,Time,HP,Atk,Def) ";
                sql += "values({0},{1},{2},{3},{4});";
                // Default Settings row: Time 60 and HP, Atk and Def 100, which LoadLevelDatas
                // turns into multipliers of 1.0.
                sql = string.Format(sql, stageCt, 60, 100,100,100);
                db.ExecuteQuery(sql);
            }
            // The new stage becomes current, so the edits that follow go to it.
            nowStageIndex = stageCt;
            return stageCt;
        }

        public int StageTime
        {
            get { return stageTime; }
        }

        public float StageHP
        {
            get { return stageHP; }
        }

        public float StageAtk
        {
            get { return stageAtk; }
        }

        public float StageDef
        {
            get { return stageDef; }
        }

        public string StageBg
        {
            get { return stageBg; }
        }

        public int StageExp
        {
            get { return stageExp; }
        }

        public int StageMoney
        {
            get { return stageMoney; }
        }

        public float StageExpRate
        {
            get { return stageExpRate; }
        }

        public float StageMoneyRate
        {
            get { return stageMoneyRate; }
        }

        public int StageStar2Score
        {
            get { return stageStar2Score; }
        }

        public int StageStar3Score
        {
            get { return stageStar3Score; }

        }

        /// <summary>
        /// Reads GameMode, ModePara and ReqAtk for one stage; with no matching row mode stays -1
        /// and the other two stay 0.
        /// </summary>
        public void GetStagePassSetting(int stageID, out int mode, out int atkReq, out int modePara)
        {
            string sql = string.Format("select * from Settings where StageID = '{0}'", stageID);
            mode = -1;
            atkReq = 0;
            modePara = 0;
            SqliteDataReaderHelper sdr;
            using (Database db = new Database())
            {
                sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
                if (sdr.Read())
                {
                    mode = sdr.GetInt("GameMode");
                    modePara = sdr.GetInt("ModePara");
                    atkReq = sdr.GetInt("ReqAtk");
                }
            }
        }

        public void ChangeStageTime(int newTime)
        {
            stageTime = newTime;
            // Updates both the cached time and the Settings row of the current stage.
            string sql = string.Format(sqlStageTime, nowStageIndex, newTime);
            DoSql(sql);
        }


        public void AddEnemy(StageAction sa)
        {
            string tbName =string.Format("Stage{0}",nowStageIndex);
            // The Action column is written as ActSpawnEnemy whatever sa.Action holds; only x and y
            // of each point are stored.
            string sql = string.Format(CultureInfo.InvariantCulture, sqlAddEnemy, tbName, sa.ID, sa.Frame, ActSpawnEnemy,
                        sa.StartPt.x, sa.StartPt.y, sa.HighPt.x,
                        sa.HighPt.y, sa.TypeCode,sa.HP,sa.Atk,sa.Def,sa.GType);
            DoSql(sql);
        }

        public void MoveEnemy(int actionID,Vector3 nsp,Vector3 nhp)
        {
            string tbName = string.Format("Stage{0}", nowStageIndex);
            // Rewrites only the start and high points of the row with this ID; z is not stored.
            string sql = string.Format(CultureInfo.InvariantCulture, sqlEditPoints, tbName, actionID, nsp.x, nsp.y, nhp.x, nhp.y);
            DoSql(sql);
        }

        public void DeleteEnemy(int actionID)
        {
            string tbName = string.Format("Stage{0}", nowStageIndex);
            string sql = string.Format(sqlDeleteEnemy, tbName, actionID);
            DoSql(sql);
        }

        /// <summary>
        /// Returns exp and money of 0 when the stage has no Settings row.
        /// </summary>
        public void GetLevelReward(int index,out int exp,out int money)
        {
            string sql = string.Format("select * from Settings where StageID = '{0}'",index);
            exp = 0;money = 0;
            SqliteDataReaderHelper sdr;
            using (Database db = new Database())
            {
                sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
                if (sdr.Read())
                {
                    exp = sdr.GetInt("GainExp");
                    money = sdr.GetInt("GainMoney");
                }
            }
        }

        /// <summary>
        /// Reads one stage's spawn rows ordered by Frame, reports the highest ID in lastID, makes
        /// that stage current and caches its Settings row.
        /// </summary>
        public List<StageAction> LoadLevelDatas(int index,out int lastID)
        {
            string sql = string.Format("select * from stage{0} order by Frame", index);
            List<StageAction> tList = new List<StageAction>();

            lastID = 0;

            using (Database db = new Database())
            {
                SqliteDataReaderHelper sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
                StageAction sa = new StageAction();
                while (sdr.Read())
                {
                    sa.ID = sdr.GetInt("ID");
                    // lastID is the largest ID seen, not the last one read: IDs 3, 7, 5 give 7,
                    // and an empty table gives 0.
                    if (sa.ID > lastID) lastID = sa.ID;
                    sa.Action = sdr.GetInt("Action");
                    sa.Frame = sdr.GetInt("Frame");
                    sa.StartPt.x = sdr.GetFloat("StartPtX");
                    sa.StartPt.y = sdr.GetFloat("StartPtY");
                    // The table holds only 2D points, so z is always set to zero.
                    sa.StartPt.z = 0f;
                    sa.HighPt.x = sdr.GetFloat("HighPtX");
                    sa.HighPt.y = sdr.GetFloat("HighPtY");
                    sa.HighPt.z = 0f;
                    sa.TypeCode = sdr.GetInt("EnemyType");
                    sa.HP = sdr.GetInt("HP");
                    sa.Atk = sdr.GetInt("Atk");
                    sa.Def = sdr.GetInt("Def");
                    sa.GType = sdr.GetInt("GType");
                    tList.Add(sa);
                }
            }
            // Set before the Settings read, so a stage with no spawn rows still becomes current.
            nowStageIndex = index;

            sql = string.Format("select * from Settings where StageID = '{0}'", index);
            using (Database db = new Database())
            {
                SqliteDataReaderHelper sdr = new SqliteDataReaderHelper(db.ExecuteQuery(sql));
                // With no Settings row the cached fields keep the values of the previously loaded
                // stage.
                if (sdr.Read())
                {
                    stageTime = sdr.GetInt("Time");
                    // Percentages become multipliers: 150 gives 1.5.
                    stageHP = sdr.GetInt("HP") * 0.01f;
                    stageAtk = sdr.GetInt("Atk") * 0.01f;
                    stageDef = sdr.GetInt("Def") * 0.01f;
                    stageExpRate = sdr.GetInt("EnemyExpRate") * 0.01f;
                    stageMoneyRate = sdr.GetInt("EnemyMoneyRate") * 0.01f;
                    stageBg = sdr.GetString("Bg");
                    stageExp = sdr.GetInt("GainExp");
                    stageMoney = sdr.GetInt("GainMoney");
                    stageStar2Score = sdr.GetInt("Star2Score");
                    stageStar3Score = sdr.GetInt("Star3Score");
                }
            }

            return tList;
        }
    }
}
