/*
 * Static entry point for the game data tables. The static constructor runs on first use of any
 * member: it sets Database.DbFileName from GameMgr.Me.DbName, then builds each table and loads it
 * into memory. eventTable is constructed but not loaded, which works because the event methods
 * used here query or write the database directly. Most members forward to one table; callers pass
 * the ID or level matched against its key column, except sign-in and reward lookups, which take a
 * list position. If the constructor throws, every later use of ODB throws
 * TypeInitializationException.
 */
using UnityEngine;
using System.Collections.Generic;
namespace DataTransfer{    
   public static class ODB{
	   private static EnemyTable enemyTable;							//Enemy att table
	   private static StageTable stageTable;							//stage level table
	   private static CharaTable[] charaTables;							//Chara model att table
	   private static BulletTable bulletTable;							//Projectiles att table
	   private static MapTable mapTable;
       private static EventTable eventTable;
       private static WeaponTable weaponTable;
       private static ItemTable itemTable;
       private static ScenarioTable scenarioTable;
	   private static SigninTable signinTable;
       private static RewardTable activeRewardTable;
	   private static SkillAttributeTable skillTable;
	   static ODB(){
            // Must come before the InitMe and LoadData calls below, since they read from the
            // database file named here.
            Database.DbFileName = GameMgr.Me.DbName;
		   stageTable=new StageTable();
		   stageTable.InitMe();
           eventTable = new EventTable();
		   mapTable=new MapTable();
		   mapTable.InitMe();  

		   enemyTable=new EnemyTable();
           enemyTable.LoadData();
		   // Fixed four slots: charaIndex 0 to 3 selects Lan, LanAwake, Yazhi or Fengmo, each
		   // loaded from the table of that name; any other index throws IndexOutOfRangeException.
		   charaTables=new CharaTable[4];
		   charaTables[0]=new CharaTable();
		   charaTables[0].LoadData("Lan");
		   charaTables[1]=new CharaTable();
		   charaTables[1].LoadData("LanAwake");
		   charaTables[2]=new CharaTable();
		   charaTables[2].LoadData("Yazhi");
		   charaTables[3]=new CharaTable();
		   charaTables[3].LoadData("Fengmo");
		   bulletTable=new BulletTable();
           bulletTable.LoadData();
           weaponTable = new WeaponTable();
           weaponTable.LoadData();
           itemTable = new ItemTable();
           itemTable.LoadData();
           scenarioTable = new ScenarioTable();
           scenarioTable.LoadData();
		   signinTable = new SigninTable();
		   signinTable.LoadData();
           activeRewardTable = new RewardTable();
           activeRewardTable.LoadData();
		   skillTable = new SkillAttributeTable();
		   skillTable.LoadData();
	   }

       /// <summary>
       /// Number of rows loaded for the Enemy table.
       /// </summary>
       public static int GetEnemyCount(){
            return enemyTable.RowCount;
       }
	   
	   //Get One Enemy Model's data
	   public static int[] GetEnemyData(int id){
		   return enemyTable.GetAllDatas(id);
	   }

        //Get One Enemy Model's data
        public static int GetEnemyData(int id,int col)
        {
            // col is one of the EnemyTable.Col constants; id is matched against the ID column.
            return enemyTable.GetDataFromID(id,EnemyTable.ColID,col);
        }	
       
	   public static string GetEnemyModName(int id){
		   return enemyTable.GetEnemyModName(id);
	   }
	   
	   public static int CreateStage(){
		  return  stageTable.CreateTable();
	   }
	   
	   public static void GetStageReward(int index,out int exp,out int money){
		   stageTable.GetLevelReward(index,out exp,out money);
	   }
	   
	   public static List<StageAction> LoadStage(int index,out int lastID){
		   return  stageTable.LoadLevelDatas(index,out lastID);
	   }
	   
	   public static void AddStageEnemy(StageAction sa){
		   stageTable.AddEnemy(sa);
	   }
	   
	   public static void MoveStageEnemy(int actionID,Vector3 nSp,Vector3 nHp){
		   	stageTable.MoveEnemy(actionID,nSp,nHp);
	   }
	   
	   public static void DeleteStageEnemy(int actionID){
		   stageTable.DeleteEnemy(actionID);
	   }

        /// <summary>
        /// Get NowStage Count
        /// </summary>
        public static int NowStageCount
        {
            get
            {
                return stageTable.TotalStageCount;
            }
        }

        public static void ChangeStageTime(int newTime)
        {
            stageTable.ChangeStageTime(newTime);
        }

        public static int NowStageTime
        {
            get
            {
                return stageTable.StageTime;
            }
        }

        public static float NowStageHP
        {
            get
            {
                return stageTable.StageHP;
            }
        }

        public static float NowStageAtk
        {
            get
            {
                return stageTable.StageAtk;
            }
        }

        public static float NowStageDef
        {
            get
            {
                return stageTable.StageDef;
            }
        }

        public static float NowStageExpRate
        {
            get{
                return stageTable.StageExpRate;
            }
        }

        public static float NowStageMoneyRate
        {
            get{
                return stageTable.StageMoneyRate;
            }
        }
               
        public static string NowStageBg{
            get{
                return stageTable.StageBg;
            }
        }

        public static int NowStageExp
        {
            get
            {
                return stageTable.StageExp;
            }
        }

        public static int NowStageMoney
        {
            get
            {
                return stageTable.StageMoney;
            }
        }
        
		public static int NowStageStar2Score
		{
			get
			{
				return stageTable.StageStar2Score;
			}
		}

		public static int NowStageStar3Score
		{
			get
			{
				return stageTable.StageStar3Score;
			}
		}

		public static void GetStagePassSetting(int stageID, out int mode, out int atkReq, out int modePara)
		{
			stageTable.GetStagePassSetting(stageID, out mode, out atkReq, out modePara);
		}
		
		/// <summary>
		/// level is matched against the Level column, so it selects a row by level value and
		/// returns all its columns in CharaTable.Col order.
		/// </summary>
		public static int[] GetCharaData(int charaIndex,int level){
		   return charaTables[charaIndex].GetAllDataByID(level,CharaTable.ColLevel);
	   }
	   
	   public static int GetCharaData(int charaIndex,int level,int col){
		   return charaTables[charaIndex].GetDataFromID(level,CharaTable.ColLevel,col);
	   }
	   
		public static int GetCharaLevel(int charaIndex,int exp){
		   return charaTables[charaIndex].GetLevel(exp);
	   }
	   
	   /// <summary>
	   /// The row count, which GetLevel also returns once exp passes every threshold.
	   /// </summary>
	   public static int GetCharaMaxLevel(int charaIndex){
		  return charaTables[charaIndex].RowCount;
	   }
	   
		/// <summary>
		/// Progress within the current level as a fraction, 1 once past the last threshold.
		/// </summary>
		public static float GetExpRate(int charaIndex,int exp){
		   return charaTables[charaIndex].GetExpRate(exp);
	   }
	   
	   public static int[] GetBulletData(int id){
		   return bulletTable.GetAllDatas(id);
	   }
	   
	   public static string GetBulletModName(int id){
		   return bulletTable.GetBulletModel(id);
	   }

	   /// <summary>
	   /// Returns the list cached when ODB initialised; SaveMapData does not update it.
	   /// </summary>
	   public static List<MapNodeInfo> GetMapData(){
		   return mapTable.MapInfo;
	   }
	   
	   /// <summary>
	   /// Replaces every row of the map table with nodes.
	   /// </summary>
	   public static void SaveMapData(List<MapNodeInfo> nodes){
		   mapTable.SaveMapDatas(nodes);
	   }
       
       /// <summary>
       /// When no talk has this ID the result is a default ScenarioData whose lists are null.
       /// </summary>
       public static ScenarioData GetTalkByID(int id)
       {
           return scenarioTable.GetTalk(id);
       }
       
       /// <summary>
       /// Reads the database on every call, so events saved since start-up are included.
       /// </summary>
       public static List<GameEvent> GetNodeEvents(int nodeID)
       {
           return eventTable.GetMapNodeEvent(nodeID);
       }

       public static void SaveNodeEvents(int nodeID, int startID, List<GameEvent> events)
       {
           // Rows are written with IDs from startID, so callers saving several nodes give each
           // node its own start.
           eventTable.AddEvent(nodeID, startID, events);
       }

       /// <summary>
       /// Removes every stored event for all nodes at once.
       /// </summary>
       public static void ClearEvents()
       {
           eventTable.ClearEvents();
       }
       
       /// <summary>
       /// Returns all weapon data
       /// weaponTable.GetAllDatas(id);
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static int[] GetWeaponData(int id)
       {
           return weaponTable.GetAllDatas(id);
       }

       public static string GetWeaponName(int id)
       {
           return weaponTable.GetName(id);
       }

       /// <summary>
       /// Receive weapon desc
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetWeaponDesc(int id)
       {
           return weaponTable.GetDesc(id);
       }

       /// <summary>
       /// Get weapon specific data
       /// </summary>
       /// <param name="id"></param>
       /// <param name="col"></param>
       /// <returns></returns>
       public static int GetWeaponData(int id, int col)
       {
           // col is a WeaponTable column constant; id is matched against ColID.
           return weaponTable.GetDataFromID(id,WeaponTable.ColID,col);
       }

       public static int GetWeaponCount()
       {
           return weaponTable.RowCount;
       }

       /// <summary>
       /// Search item's name
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetItemName(int id)
       {
           // Returns the Name text loaded for the item whose ID column equals id.
           return itemTable.GetNameFromID(id, ItemTable.ColID);
       }

       /// <summary>
       /// Search item's desc
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static string GetItemDesc(int id)
       {
           return itemTable.GetDescFromID(id, ItemTable.ColID);
       }

       /// <summary>
       /// Search item's datas
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public static int[] GetItemDatas(int id)
       {
           return itemTable.GetAllDataByID(id, ItemTable.ColID);
       }

       public static int GetItemData(int id,int col){
           return itemTable.GetDataFromID(id,ItemTable.ColID,col);
       }

       public static int GetItemIconIndex(int id)
       {
           // Shortcut for the IconIndex column of the item row.
           return itemTable.GetDataFromID(id, ItemTable.ColID, ItemTable.ColIconIndex);
       }

       public static int GetItemPicIndex(int id)
       {
           return itemTable.GetDataFromID(id, ItemTable.ColID, ItemTable.ColPicIndex);
       }

       /// <summary>
       /// Get game's items total by itemType
       /// </summary>
       /// <param name="itype"></param>
       /// <returns></returns>
       public static int GetItemCount(int itype)
       {
           // itype is the item ID divided by 1000, from 0 to 6; ID 3005 counts toward itype 3.
           return itemTable.GetItemCount(itype);
       }

	   /// <summary>
	   /// id is a position in the load order of the SI rows, not a value from their ID column.
	   /// </summary>
	   public static List<ItemInfo> GetSigninItem(int id){
		   return signinTable.GetSignInItem(id);
	   }

       /// <summary>
       /// id is a position in the load order of the ActiveReward rows.
       /// </summary>
       public static List<ItemInfo> GetActiveRewards(int id){
           return activeRewardTable.GetRewardItem(id);
       }

	   public static int[] GetSkillDatas(int skillID,int level){
		   // Two lookups: the skill and level pair is first turned into the SkillAttribute row ID,
		   // which then selects that row by its ID column. A pair that was not loaded throws
		   // KeyNotFoundException.
		   return skillTable.GetAllDataByID(skillTable.GetID(skillID,level),SkillAttributeTable.ColID);
	   }

	   public static string GetSkillDesc(int skillID,int level){
		   return skillTable.GetDesc(skillID,level);
	   }
   }

}
