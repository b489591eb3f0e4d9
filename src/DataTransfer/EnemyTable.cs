/*
 * Loads every enemy type from the Enemy table, nine int columns indexed by the Col constants plus
 * Name as the text column, and answers lookups that match an id against the ID column.
 */
using TalroDor;

namespace DataTransfer{
    /// <summary>
    /// Table of EnemyMoldel
    /// </summary>
    public class EnemyTable : OTable
    {
       
        //List Index - Reference by outer
        public const int ColID = 0;
        public const int ColHP = 1;			
        public const int ColAtk = 2;
        public const int ColDef = 3;
        public const int ColGravityType = 4;
        public const int ColHPBarType = 5;
        public const int ColExp = 6;
        public const int ColMoney = 7;
        public const int ColScore = 8;

        public void LoadData()
        {
            string[] fields = new string[]{"ID",
                "HP",
            "Atk",
            "Def",
            "GravityType",
            "HPBarType",
            "Exp",
            "Money",
            "Score"};
            
            // Name is the text column that GetEnemyModName reads back through GetNameFromID.
            LoadDB("Enemy", fields, "Name",string.Empty);
        }


        //All enemy attrbutes
        public int[] GetAllDatas(int id){
            return GetAllDataByID(id,ColID);
        }
        //Get poolName
        public string GetEnemyModName(int id){
            return GetNameFromID(id,ColID);			
        }
    }
}
