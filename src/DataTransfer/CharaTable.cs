/*
 * Holds one character's per-level stats, loaded from a table named after that character with the
 * int columns listed in fields, in the order the Col constants index. GetLevel and GetExpRate walk
 * the rows in load order and treat each row's Exp as the threshold that row's level stands for.
 */
using TalroDor;
namespace DataTransfer{
    /// <summary>
    /// Character property table
    /// </summary>
    public class CharaTable : OTable
    {
        private string[] fields = new string[]{"Level",//0
        "Exp",//1
        "HP",//2
        "Atk",//3
        "Def",//4
        "Stamina",//5
        "StaminaRecover",//6
        "Rage",//7
        "ExAtk",//8
        "HPFix",
        "AtkFix",
        "DefFix",
        "EnhanceCost",
        "AtkSpCost",
        "MoveSpCost",
        "SkillSpCost","MoneyFactor"};

        public const int ColLevel=0;
        public const int ColExp=1;
        public const int ColHP=2;
        public const int ColAtk=3;
        public const int ColDef=4;
        public const int ColStamina=5;
        public const int ColStaminaRecover=6;
        public const int ColRage=7;
        public const int ColExAtk=8;
        public const int ColHpFix=9;
        public const int ColAtkFix=10;
        public const int ColDefFix=11;
        public const int ColEnhanceCost=12;
        public const int ColAtkSpCost=13;
        public const int ColMoveSpCost=14;
        public const int ColSkillSpCost=15;
        public const int MoneyFactor=16;
        public const int BSwordSaint=0;

        public void LoadData(string charaName)
        {            
            LoadDB(charaName,fields,string.Empty,string.Empty);            
        }

        /// <summary>
        /// Get Chara level by exp
        /// If no level reached , return last level
        /// </summary>        
        public int GetLevel(int exp){
            // Returns the Level of the first row whose Exp exceeds exp; when every threshold is
            // reached it returns rowCount, the same number ODB.GetCharaMaxLevel reports.
            for(int i=0;i<rowCount;i++){
                if(Table[i].Datas[ColExp]>exp){
                    return Table[i].Datas[ColLevel];
                }
            }
            return rowCount;
        }

        public float GetExpRate(int exp){
            // Progress within the current level: with a previous row Exp of 100 and this row's
            // 250, exp 175 gives (175-100)/150 = 0.5. The first row measures from 0, and exp past
            // the last threshold returns 1.
            for(int i=0;i<rowCount;i++){
                if(Table[i].Datas[ColExp]>exp){
                    int curRate=0;
                    if(i>0) curRate=Table[i-1].Datas[ColExp];
                    exp-=curRate;
                    curRate=Table[i].Datas[ColExp]-curRate;
                    return exp*1.0f/curRate;
                }
            }
            return 1;
        }
    }


}
