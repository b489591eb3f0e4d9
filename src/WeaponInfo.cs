/*
 * Weapon record of ID, level and four stat bonuses, stored as a string of six comma-separated
 * integers that Load parses and Save writes in the same order. GetMe builds such a string for a
 * new level-1 weapon with random bonuses, which the constructor then parses.
 */
using UnityEngine;

public class WeaponInfo {
    public int ID;
    public int Lv;
    public int AtkFix;
    public int DefFix;
    public int HpFix;
    public int StaminaFix;

    public WeaponInfo(string str)
    {
        Load(str);
    }

    /// <summary>
    /// Needs at least six fields; fewer throws when indexing, and a non-numeric field makes
    /// int.Parse throw.
    /// </summary>
    public void Load (string str)
    {
        string[] strs = str.Split(new char[] { ',' });
        ID = int.Parse(strs[0]);
        Lv = int.Parse(strs[1]);
        AtkFix = int.Parse(strs[2]);
        DefFix = int.Parse(strs[3]);
        HpFix = int.Parse(strs[4]);
        StaminaFix = int.Parse(strs[5]);
    }

    public string Save ()
    {
        string str = ID.ToString() + ",";
        str += Lv.ToString() + ",";
        str += AtkFix.ToString() + ",";
        str += DefFix.ToString() + ",";
        str += HpFix.ToString() + ",";
        str += StaminaFix.ToString();

        return str;
    }

    /// <summary>
    /// datas is a row of weapon data read by WeaponTable column indices.
    /// </summary>
    public static string GetMe(int wpID, int[] datas)
    {
        string str = wpID.ToString() + ",";
        str += "1,";
        // Each bonus is from 0 up to, but not including, 30% of the base stat, floored: base 50
        // gives 0 to 14, and a base under 4 gives 0.
        str += Random.Range(0,Mathf.FloorToInt(datas[DataTransfer.WeaponTable.ColBaseAtk] * 0.3f)).ToString() + ",";
        str += Random.Range(0,Mathf.FloorToInt(datas[DataTransfer.WeaponTable.ColBaseDef] * 0.3f)).ToString() + ",";
        str += Random.Range(0,Mathf.FloorToInt(datas[DataTransfer.WeaponTable.ColBaseHp] * 0.3f)).ToString() + ",";
        str += Random.Range(0,Mathf.FloorToInt(datas[DataTransfer.WeaponTable.ColBaseStamina] * 0.3f)).ToString();

        return str;
    }
}
