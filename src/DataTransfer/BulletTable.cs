using TalroDor;

namespace DataTransfer{
    /// <summary>
    /// Row values are read by these column indexes; "Model" is loaded as the name column for
    /// GetBulletModel.
    /// </summary>
    public class BulletTable : OTable
    {
        //public readonly all columns
        public const int ColID = 0;
        public const int ColAtk = 1;
        public const int ColSpd = 2;
        public const int ColHP = 3;
        public const int ColGravity = 4;

        //Load all data from sqlite db
        public void LoadData()
        {
            // The order of fields must match the Col constants above.
            string[] fields = new string[]{"ID",
                "Atk",
            "Spd",
            "HP",
            "Gravity"
                };
            LoadDB("Bullet", fields, "Model",string.Empty);
        }

        //First get bullet id ,get bullet .prefab 
        public string GetBulletModel(int id){
            return GetNameFromID(id,ColID);		                            
        }

        //Finally get bullet datas
        public int[] GetAllDatas(int id){
            // Lookup matches id against column 0.
            return GetAllDataByID(id,ColID);
        }
    }
}
