using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DataTransfer;

/// <summary>
/// Horizontal strip of gear icons, 230 units apiece: weapons first, then shop items, with one
/// detail panel for the selected entry.
/// </summary>
public class WeaponShower : MonoBehaviour {
	private int nowItemIndex;
	
	public Button EnhanceBtn,EquipBtn;
	public ItemPic itemPic;
	public RectTransform iconArea,PickBorder;
	public GameObject ItemIconObj;
	public Text weaponName,weaponDesc;
	public WpForceDesc[] wpForces;
	public EquipEnhanceBtn enhanceActionBtn;
	public Transform equipCircle;
	public GameObject enhanceEfx;

	private List<ItemIcon> icons;
	private List<WeaponInfo> weaponList;
	private List<int> itemList;
	private int wpCount,itemCount;
	private IPageSelectIcon targetPage;

	public void SetBuyBtn(){
		enhanceActionBtn.flagBuy = true;
	}
	public void InitMe(IPageSelectIcon page,List<WeaponInfo> wpList,List<int> itemIdList = null){
		enhanceEfx.SetActive(false);
		nowItemIndex = 0;
		weaponList = wpList;
		icons = new List<ItemIcon>();
		targetPage = page;
		// wpCount is still zero on a fresh component here, so this width is only a placeholder
		// until RefreshMe sizes the strip.
		iconArea.sizeDelta = new Vector2(wpCount*230,iconArea.sizeDelta.y);
		RefreshMe(wpList,itemIdList);
		PickBorder.SetAsLastSibling();
		if(EquipBtn != null){
			Select(PlayerInfo.Me.EquipWeapon);
			EquipItem();
		}else{
			Select(0);
			equipCircle.gameObject.SetActive(false);
		}
	}
	public void RefreshMe(List<WeaponInfo> wpList,List<int> itemIdList = null){
		// Skips the rebuild when the counts match the last build, so a list whose contents change
		// but whose length stays the same keeps its old icons.
		if(wpList.Count == wpCount && itemIdList != null && itemIdList.Count == itemCount){
			return;
		}
		// PickBorder and equipCircle may be parented to an icon; they are moved back to the strip
		// so destroying the icons does not take them too.
		PickBorder.SetParent(iconArea);
		equipCircle.SetParent(iconArea);
		for(int i=0;i<icons.Count;i++){
			Destroy(icons[i].gameObject);
		}
		icons.Clear();
		// Counts come from the list stored by InitMe, not from wpList.
		wpCount = weaponList.Count;
		if(itemIdList != null){
			itemCount = itemIdList.Count;
		}else{
			itemCount = 0;
		}
		// Example: 4 weapons and 2 items give a strip 6*230 = 1380 wide.
		iconArea.sizeDelta = new Vector2((wpCount + itemCount)*230,iconArea.sizeDelta.y);
		ItemIcon ic;
		for(int i=0;i<wpCount;i++){
			ic = ((GameObject)Instantiate(ItemIconObj)).GetComponent<ItemIcon>();
			ic.InitMe(iconArea,targetPage,i,weaponList[i].ID,weaponList[i].Lv<1);
			// The 115 offset centres each 230-wide slot, so slot i spans i*230 to (i+1)*230.
			ic.transform.localPosition = new Vector3(115 + i*230,0f,0f);
			icons.Add(ic);
		}
		int c = wpCount;
		itemList = itemIdList;
		if(itemIdList != null){
			for(int i=0;i<itemIdList.Count;i++){
				ic = ((GameObject)Instantiate(ItemIconObj)).GetComponent<ItemIcon>();
				// Item icons continue the index after the weapons, so one index space covers both
				// and Select splits it at the weapon count.
				ic.InitMe(iconArea,targetPage,wpCount + i,itemIdList[i],false);
				ic.transform.localPosition = new Vector3(115 + (c + i)*230,0f,0f);
				icons.Add(ic);
			}
		}
	}
	public void Select(int newIndex){
		PickBorder.localPosition = new Vector3(115 + newIndex*230,0f,0f);
		nowItemIndex = newIndex;
		// Indexes below the weapon count are weapons; the rest map into itemList at newIndex minus
		// that count.
		if(newIndex < weaponList.Count){
			WeaponInfo now = weaponList[newIndex];
			int wpLv = now.Lv;
			int wpID = now.ID;
			// Level below 1 means the weapon is not owned yet.
			bool flagLock = (wpLv < 1);
			itemPic.SetupMe(PlayerInfo.Me.GetItemPic(wpID),flagLock);
			if(EquipBtn != null){
				EquipBtn.gameObject.SetActive(!flagLock);
			}
			enhanceActionBtn.gameObject.SetActive(!flagLock);
			weaponName.text = ODB.GetWeaponName(wpID);
			weaponDesc.text = ODB.GetWeaponDesc(wpID);
			int maxEn = ODB.GetWeaponData(now.ID,5);
			// At the maximum enhance level the button shows a cost of 0.
			if(wpLv >= maxEn){
				enhanceActionBtn.SetMe(ODB.GetWeaponData(now.ID,7),0);
			}else if(EquipBtn != null){
				enhanceActionBtn.SetMe(ODB.GetWeaponData(now.ID,7),ODB.GetWeaponData(now.ID,11));
			}else{
				int price = ODB.GetWeaponData(now.ID,6);
				int type = ODB.GetWeaponData(now.ID,7);
				enhanceActionBtn.SetMe(type,price);
				enhanceActionBtn.ChangeSpendType(type);
				EnhanceBtn.onClick.RemoveAllListeners();
				SetupBtnResponse(type,price);
			}
			UpdateWpForce(ref now);
			
			// Parenting the border to the icon keeps it on that icon as the strip moves.
			PickBorder.SetParent(icons[newIndex].transform);
			PickBorder.localPosition = Vector3.zero;
		}else{
			int id = itemList[newIndex - weaponList.Count];
			int type = ODB.GetItemData(id,2);
			int price = ODB.GetItemData(id,1);
			PickBorder.SetParent(icons[newIndex].transform);
			PickBorder.localPosition = Vector3.zero;
			itemPic.SetupMe(PlayerInfo.Me.GetItemPic(id),false);
			enhanceActionBtn.ChangeSpendType(type);
			weaponName.text = ODB.GetItemName(id);
			weaponDesc.text = ODB.GetItemDesc(id);
			for(int i=0;i<wpForces.Length;i++){
				wpForces[i].gameObject.SetActive(false);
			}
			enhanceActionBtn.SetMe(type,price);
			SetupBtnResponse(type,price);
		}
	}
	/// <summary>
	/// Funds are checked when the listener is set, not on click; the listener is rebuilt after each
	/// purchase.
	/// </summary>
	private void SetupBtnResponse(int spendType,int price){
		EnhanceBtn.onClick.RemoveAllListeners();
		int hasRes = PlayerInfo.Me.ResNums(spendType);
		if(hasRes < price){
			EnhanceBtn.onClick.AddListener (delegate {
				UiMgr.Me.ShowInfo(StrRes.ErrMsgNoRes[spendType],Color.red,EnhanceBtn.transform.localPosition,1.5f);
			});
		}else{
			EnhanceBtn.onClick.AddListener (delegate {
				BuyIt(spendType);
			});
		}
	}
	private void UpdateWpForce(ref WeaponInfo wpInfo){
		int[] wpData = ODB.GetWeaponData(wpInfo.ID);
		Dictionary<int,int> forceDesc = new Dictionary<int, int>();
		// Growth applies from level 2 on: at level 3 attack is base + 2*per-level gain + AtkFix;
		// unowned weapons show level-1 stats.
		int baseLv = wpInfo.Lv - 1;
		if(baseLv < 0){
			baseLv = 0;
		}
		if(wpData[1] != 0){
			forceDesc.Add(0,wpData[1] + wpData[8]*baseLv + wpInfo.AtkFix);
		}
		if(wpData[2] != 0){
			forceDesc.Add(1,wpData[2] + wpData[9]*baseLv + wpInfo.DefFix);
		}
		if(wpData[3] != 0){
			forceDesc.Add(2,wpData[3] + wpData[10]*baseLv + wpInfo.HpFix);
		}
		if(wpData[12] != 0){
			forceDesc.Add(3,wpData[12] + wpData[13]*baseLv + wpInfo.StaminaFix);
		}
		for(int i=0;i<wpForces.Length;i++){
			wpForces[i].gameObject.SetActive(false);
		}
		int n = 0;
		foreach(KeyValuePair<int,int> item in forceDesc){
			wpForces[n].gameObject.SetActive(true);
			wpForces[n].InitMe(item.Key,item.Value);
			n++;
		}
	}
	public void EnhanceItem(){
		if(PlayerInfo.Me.EnhanceWeapon(nowItemIndex)){
			WeaponInfo wpInfo = PlayerInfo.Me.GetWeapon(nowItemIndex);
			UpdateWpForce(ref wpInfo);
			UpdateEnhanceBtn();
			enhanceEfx.SetActive(false);
			enhanceEfx.SetActive(true);
			// Enhance counter; the first enhance adds 20 points to the daily total.
			PlayerInfo.Me.livenessList[4] ++;
			if(PlayerInfo.Me.livenessList[4] == 1){
				PlayerInfo.Me.livenessList[0] += 20;
				PageMain.Me.RefreshActive();
			}
		}else{
			UiMgr.Me.ShowInfo("金币不足",GD.RedText,EnhanceBtn.transform.localPosition + new Vector3(0f,50,0f),2f);
		}
	}
	private void UpdateEnhanceBtn(){
		WeaponInfo wp = PlayerInfo.Me.GetWeapon(nowItemIndex);
		int maxEn = ODB.GetWeaponData(wp.ID,5);
		int spendType = ODB.GetWeaponData(wp.ID,7);
		if(wp.Lv >= maxEn){
			enhanceActionBtn.SetMe(spendType,0);
		}else{
			enhanceActionBtn.SetMe(spendType,ODB.GetWeaponData(wp.ID,11));
		}
	}
	public void EquipItem(){
		PlayerInfo.Me.EquipWeapon = nowItemIndex;
		equipCircle.SetParent(icons[nowItemIndex].transform);
		equipCircle.localPosition = Vector3.zero;
		equipCircle.gameObject.SendMessage("ShowCircleAni",0.25f);
	}
	public void BuyIt(int spendType){
		// The price is read back from the button text, so it must hold a plain integer.
		int needMoney = int.Parse(enhanceActionBtn.moneyNum.text);
		if(nowItemIndex < wpCount){
			if(spendType == 0){
				PlayerInfo.Me.Money -= needMoney;
			}else if(spendType == 1){
				PlayerInfo.Me.Diamond -= needMoney;
			}

			PlayerInfo.Me.GainWeapon(new string[]{weaponList[nowItemIndex].Save()});
		}else{
			if(spendType == 0){
				PlayerInfo.Me.Money -= needMoney;
			}else if(spendType == 1){
				PlayerInfo.Me.Diamond -= needMoney;
			}
			PlayerInfo.Me.GainItem(new int[]{itemList[nowItemIndex - wpCount]});
		}
		enhanceActionBtn.SetMe(spendType,int.Parse(enhanceActionBtn.moneyNum.text));
		SetupBtnResponse(spendType,needMoney);
	}
}
