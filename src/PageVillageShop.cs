/*
 * Shop page that splits MapEvent's offered entries into weapons and passive items and hands both
 * lists to a WeaponShower, then selects the first entry.
 */
using System.Collections.Generic;
using DataTransfer;

public class PageVillageShop : Page, IPageSelectIcon {
    public WeaponShower wpShower;

    public override PageTypes PageEnum
    {
        get { return PageTypes.VillageShop; }
    }

    protected override void InitMe()
    {
        base.InitMe();
        List<int> itemList = MapEvent.Me.ShopItemList;
        // Parallel to itemList: each index gives the type of the item at the same index, so it
        // must be at least as long.
        List<int> typeList = MapEvent.Me.ShopTypeList;

        List<WeaponInfo> wpInfoList = new List<WeaponInfo>();
        List<int> peList = new List<int>();

        // Type 0 is a weapon, type 1 a passive item; any other type is skipped.
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (typeList[i] == 0)//wp
            {
                int[] datas = ODB.GetWeaponData(itemList[i]);
                // Each offered weapon gets fresh level-1 bonuses rolled by GetMe, then parsed back
                // into a WeaponInfo.
                wpInfoList.Add(new WeaponInfo(WeaponInfo.GetMe(itemList[i], datas)));
            }
            else if (typeList[i] == 1) //passive item
            {
                peList.Add(itemList[i]);
            }
        }

        wpShower.InitMe(this, wpInfoList, peList);

        wpShower.SetBuyBtn();
        wpShower.Select(0);
    }

    public void Select(int index)
    {
        wpShower.Select(index);
    }
}
