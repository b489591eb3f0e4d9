/*
 * Builds the shop's scrolling row of item icons for one item type and shows the selected item's
 * name, description, price and currency. SetupItemType destroys the old icons, sizes the row from
 * the type's item count, creates one icon per item 240 units apart and selects the first. Select
 * reads the item data by ID type×1000+slot and stores the price and index. Cost, NowIndex,
 * UpdateSelectItem and UnlockSelected all use that stored index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCtr : MonoBehaviour
{
	public const int ItemIconSize = 240;

	List<GameObject> iconList = new List<GameObject>();
	public RectTransform iconRoot;
	public Text name;
	public Text desc;
	public Text costNum;
	public GameObject ActBtn;//可能商城不可用
	public Image resIcon;

	public ScrollRect rectScroll;

	int count;
	int nowIndex;

	int nowShowType;

	public List<int> wpIDList = new List<int>();

	int cost;

	string itemName;

	public int Cost
	{
		get { return cost; }
	}

	public string ItemName
	{
		get { return itemName; }
	}

	public int NowIndex
	{
		get { return nowIndex; }
	}

	public RectTransform select;

	public void SetupItemType(int itype)
	{
		for (int i = 0; i < iconList.Count; i++)
		{
			Destroy(iconList[i]);
		}
		iconList.Clear();
		iconList = new List<GameObject>();

		nowShowType = itype;
		count = PlayerInfo.Me.GetDBItemCount(itype);
		// For example, 5 items make the row 1200 wide.
		iconRoot.sizeDelta = new Vector2(ItemIconSize * count, 250);
		
		for (int i = 0; i < count; i++)
		{
			GameObject obj = Instantiate(ResPool.Me.ItemIconObj);
			iconList.Add(obj);
			ItemIcon icon = obj.GetComponent<ItemIcon>();
			icon.InitMe(iconRoot, PageShop.Me, i, itype*1000+i,false);
			icon.SetCount(0);
			// The first four slots of types above 2 get a discount bar whose index equals the
			// slot.
			if (i < 4&&itype>2)
			{
				icon.SetCostOff(i);
			}
			// Icons sit at 120 + i×240, half an icon in from the edge; Select places the frame
			// with the same formula.
			icon.Pos = new Vector3(120 + i * ItemIconSize, 0, 0);
			icon.ImageSize = 0.95f;
		}

		// Keeps the selection frame drawn above the new icons.
		select.SetAsLastSibling();
		Select(0);
		// Stops scroll momentum before moving the row back to its start.
		rectScroll.velocity = Vector2.zero;
		iconRoot.localPosition = new Vector3(0, 0, 0);
	}

	public void UpdateSelectItem()
	{
		ItemIcon icon=iconList[nowIndex].GetComponent<ItemIcon>();
		// Item IDs are type × 1000 + slot, as InitMe gives its icons.
		icon.SetCount(PlayerInfo.Me.GetItemCt(nowShowType * 1000 + nowIndex));
	}
	public void UnlockSelected()
	{
		iconList[nowIndex].GetComponent<ItemIcon>().LockImg.SetActive(false);
	}

    public Vector3 InfoShowPos
    {
        get
        {
            // Adds the button's and this panel's local positions, then 80 units more upward.
            return ActBtn.transform.localPosition+transform.localPosition + new Vector3(0, 80, 0);
        }
    }

	public void Select(int index)
	{
		nowIndex = index;
		select.localPosition = new Vector3(120 + index * ItemIconSize, 0, 0);
		
		resIcon.gameObject.SetActive(true);
		ActBtn.SetActive(true);
		
		int itemID = nowShowType * 1000 + index;
		name.text = DataTransfer.ODB.GetItemName(itemID);
		// Turns literal backslash-n sequences from the data into line breaks.
		desc.text = DataTransfer.ODB.GetItemDesc(itemID).Replace("\\n","\n");
		int spendType = DataTransfer.ODB.GetItemData(itemID, ItemTable.ColSpendType);
		cost = DataTransfer.ODB.GetItemData(itemID, ItemTable.ColPrice);
		costNum.text = cost.ToString();
        // Types 3 and up use currency icon 1.
        if (spendType<3)
        {
            resIcon.sprite = ResPool.Me.ResIcons[spendType];
        }
        else//蓝钻价格
        {
            resIcon.sprite = ResPool.Me.ResIcons[1];
        }
	}
}
