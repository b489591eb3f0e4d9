/*
 * An item slot in a list. InitMe parents it and takes the sprite from the player's item icons, or
 * from the capacity icons for IDs of 10000 and up. It also binds the button to the page's Select
 * with the slot index. The other setters change the count, name, discount bar, sprite and scale
 * afterward.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIcon : MonoBehaviour
{
	public Image IconImage;//图标图片
	public Image CostOffImg;
	public GameObject LockImg;
	public Button IconButton;//用来绑定事件
	public int IndexNum;//当前是哪个道具
	public int EnhanceCost;//tips保存当前道具强化消费

	public Text ItemName;
	public Text ItemCt;


	public delegate void ClickEvent();
	public ItemIcon.ClickEvent OnClick;

	public Vector3 Pos
	{
		set { transform.localPosition = value; }
	}
	public void InitMe(RectTransform parent, IPageSelectIcon pg, int index, int itemID,bool flagLock)
	{
		transform.SetParent(parent);
		transform.localScale = Vector3.one;

		IndexNum = index;

		if (itemID < 10000)//道具
		{
			IconImage.sprite = PlayerInfo.Me.GetItemIcon(itemID);
		}
		else//特殊道具
		{
			// For example, ID 10002 maps to capacity icon 2, which also gets a 190×160 size.
			int iconIndex = itemID - 10000;
			IconImage.sprite = ResPool.Me.CapcityIcons[iconIndex];
			if (iconIndex == 2)
			{
				IconImage.rectTransform.sizeDelta = new Vector2(190f, 160f);
			}
		}
		// The lambda reads IndexNum at click time, so a later change to that field changes what
		// gets selected.
		IconButton.onClick.AddListener(() => {
			pg.Select(IndexNum);
		});

		LockImg.SetActive(flagLock);
	}
	public void HideIconBg()
	{
	}
	/// <summary>
	/// 设置道具的数量
	/// </summary>
	/// <param name="ct"></param>
	public void SetCount(int ct)
	{
		// Zero or less leaves the count label as it was; this method never hides it.
		if (ct > 0)
		{
			ItemCt.gameObject.SetActive(true);
			ItemCt.text = ct.ToString();
		}
	}
	/// <summary>
	/// 设置道具的名字
	/// </summary>
	/// <param name="str"></param>
	public void SetName(string str)
	{
		// An empty name likewise leaves the label unchanged.
		if (str != string.Empty)
		{
			ItemName.gameObject.SetActive(true);
			ItemName.text = str;
		}
	}
	/// <summary>
	/// 直接设置图标图片
	/// </summary>
	public void SetImgIcon(Sprite newImg)
	{
		IconImage.sprite = newImg;
	}
	public float ImageSize
	{
		set { transform.localScale = new Vector3(value, value, value); }
	}
	public void SetCostOff(int index)
	{
		// index must be within ResPool.Me.CostOffBar.
		CostOffImg.gameObject.SetActive(true);
		CostOffImg.sprite = ResPool.Me.CostOffBar[index];
	}
	void DoClick()
	{
		// Calls OnClick only when a handler is assigned.
		if (OnClick != null)
		{
			OnClick();
		}
	}
}
