/*
 * Loads the Item table's fifteen int columns with Name and Desc as text, then counts items per
 * type, where the type is the item ID divided by 1000.
 */
using TalroDor;

/// <summary>
/// Table of Items
/// </summary>
public class ItemTable : OTable
{
    public const int ColID = 0;
    public const int ColPrice = 1;
    public const int ColSpendType = 2;
    public const int ColIconIndex = 3;
    public const int ColPicIndex = 4;
    public const int ColExpFix = 5;
    public const int ColAtkFix = 6;
    public const int ColDefFix = 7;
    public const int ColHpFix = 8;
    public const int ColStaminaFix = 9;
    public const int ColRageFix = 10;
    public const int ColShoesFix = 11;
    public const int ColMoneyFix = 12;
    public const int ColDiamondFix = 13;
    public const int ColMaxCount = 14;
    private int[] itemCtList;
    /// <summary>
    /// itype must be 0 to 6.
    /// </summary>
    public int GetItemCount(int itype)
    {
        return itemCtList[itype];
    }

    //Load all data from sqlite db
    public void LoadData()
    {
        string[] fields = new string[]{"ID"
        ,"Price",
        "SpendType",
        "IconIndex",
        "PicIndex",
        "ExpFix",
        "AtkFix",
        "DefFix",
        "HpFix",
        "StaminaFix",
        "RageFix",
        "ShoesFix",
        "MoneyFix",
        "DiamondFix",
        "MaxCount"
            };
            LoadDB("Item", fields, "Name","Desc");

        // Seven buckets: ID 2015 adds to bucket 2. An ID of 7000 or more, or of -1000 or less,
        // indexes past the array and throws.
        itemCtList = new int[7];
        for (int i = 0; i < Table.Count; i++)
            itemCtList[Table[i].Datas[ColID] / 1000]++;
    }
}
