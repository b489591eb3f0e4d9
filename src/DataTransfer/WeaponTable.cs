/*
 * Loads the Weapon table through OTable with sixteen numeric columns plus Name and Desc text. Its
 * getters look up a weapon by matching the ID column.
 */
using TalroDor;

namespace DataTransfer
{
    // 武器表，字段名：ID、BaseAtk基础攻击力、BaseDef基础防御力、BaseHp基础血量、ScoreRate得分倍率、MaxEnhance最大强化值、Price价格
    public class WeaponTable : OTable
    {
        /// <summary>
        /// Each constant is the position of a column name in the Names array of LoadData, such as
        /// Price at 6.
        /// </summary>
        public const int ColID = 0;
        public const int ColBaseAtk = 1;
        public const int ColBaseDef = 2;
        public const int ColBaseHp = 3;
        public const int ColScoreRate = 4;
        public const int ColMaxEnhance = 5;
        public const int ColPrice = 6;
        public const int ColSpendType = 7;
        public const int ColAtkFix = 8;
        public const int ColDefFix = 9;
        public const int ColHpFix = 10;
        public const int ColEnhanceCost = 11;

        public const int ColBaseStamina = 12;
        public const int ColStaminaFix = 13;
        public const int ColIconIndex = 14;
        public const int ColPicIndex = 15;

        public void LoadData()
        {
            // The order here must match the Col constants, since those constants index into this
            // list.
            string[] Names = new string[] {"ID", "BaseAtk", "BaseDef", "BaseHp", "ScoreRate",
                     "MaxEnhance","Price","SpendType","AtkFix","DefFix","HpFix","EnhanceCost","BaseStamina","StaminaFix","IconIndex","PicIndex"};
            LoadDB("Weapon", Names, "Name", "Desc");
        }

        public string GetName(int id)
        {
            // Passes ColID so that the lookup matches on the ID column.
            return GetNameFromID(id,ColID);
        }

        public string GetDesc(int id)
        {
            return GetDescFromID(id,ColID);
        }

        public int[] GetAllDatas(int id)
        {
            return GetAllDataByID(id, ColID);
        }
    }
}
