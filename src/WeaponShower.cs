/*
 * Shows a strip of weapon and item icons with a detail panel, used as an equipment view or, when
 * EquipBtn is unset, as a purchase view. RefreshMe builds one icon per weapon and then per item in
 * 230-unit slots, and Select fills the panel and sets up the enhance or buy button for the chosen
 * slot. Indexes below weaponList.Count are weapons; higher ones are items offset by that count.
 * EnhanceItem, EquipItem and BuyIt all act on nowItemIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DataTransfer;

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
		iconArea.sizeDelta = new Vector2(wpCount*230,iconArea.sizeDelta.y);
		RefreshMe(wpList,itemIdList);
		PickBorder.SetAsLastSibling();
		// With an equip button the equipped weapon is preselected and marked by the circle;
		// otherwise slot 0 is selected and the circle hidden.
		if(EquipBtn != null){
			Select(PlayerInfo.Me.EquipWeapon);
			EquipItem();
		}else{
			Select(0);
			equipCircle.gameObject.SetActive(false);
		}
	}
	public void RefreshMe(List<WeaponInfo> wpList,List<int> itemIdList = null){
		// Rebuilding is skipped only when an item list is given and both counts match; a null item
		// list always rebuilds.
		if(wpList.Count == wpCount && itemIdList != null && itemIdList.Count == itemCount){
			return;
		}
		// The border and circle are moved back under iconArea before the icons are destroyed,
		// since either may be parented to one of them.
		PickBorder.SetParent(iconArea);
		equipCircle.SetParent(iconArea);
		for(int i=0;i<icons.Count;i++){
			Destroy(icons[i].gameObject);
		}
		icons.Clear();
		wpCount = weaponList.Count;
		if(itemIdList != null){
			itemCount = itemIdList.Count;
		}else{
			itemCount = 0;
		}
		iconArea.sizeDelta = new Vector2((wpCount + itemCount)*230,iconArea.sizeDelta.y);
		ItemIcon ic;
		for(int i=0;i<wpCount;i++){
			ic = Instantiate(ItemIconObj).GetComponent<ItemIcon>();
			ic.InitMe(iconArea,targetPage,i,weaponList[i].ID,weaponList[i].Lv<1);
			// Icons are centred in 230-wide slots: slot 0 at x 115, slot 2 at 115 + 460 = 575.
			ic.transform.localPosition = new Vector3(115 + i*230,0f,0f);
			icons.Add(ic);
		}
		itemList = itemIdList;
		if(itemIdList != null){
			for(int i=0;i<itemIdList.Count;i++){
				ic = Instantiate(ItemIconObj).GetComponent<ItemIcon>();
				ic.InitMe(iconArea,targetPage,wpCount + i,itemIdList[i],false);
				ic.transform.localPosition = new Vector3(115 + (wpCount + i)*230,0f,0f);
				icons.Add(ic);
			}
		}
	}
	public void Select(int newIndex){
		PickBorder.localPosition = new Vector3(115 + newIndex*230,0f,0f);
		nowItemIndex = newIndex;
		// Weapons below level 1 count as locked, so their equip and enhance buttons are hidden;
		// e.g. with 3 weapons, index 4 reads itemList[1].
		if(newIndex < weaponList.Count){
			WeaponInfo weapon = weaponList[newIndex];
			int wpLv = weapon.Lv;
			int wpID = weapon.ID;
			bool flagLock = (wpLv < 1);
			itemPic.SetupMe(PlayerInfo.Me.GetItemPic(wpID),flagLock);
			if(EquipBtn != null){
				EquipBtn.gameObject.SetActive(!flagLock);
			}
			enhanceActionBtn.gameObject.SetActive(!flagLock);
			weaponName.text = ODB.GetWeaponName(wpID);
			weaponDesc.text = ODB.GetWeaponDesc(wpID);
			int maxEn = ODB.GetWeaponData(weapon.ID,WeaponTable.ColMaxEnhance);
			// At the maximum enhance level the button shows a cost of 0.
			if(wpLv >= maxEn){
				enhanceActionBtn.SetMe(ODB.GetWeaponData(weapon.ID,WeaponTable.ColSpendType),0);
			}else if(EquipBtn != null){
				enhanceActionBtn.SetMe(ODB.GetWeaponData(weapon.ID,WeaponTable.ColSpendType),ODB.GetWeaponData(weapon.ID,WeaponTable.ColEnhanceCost));
			}else{
				int price = ODB.GetWeaponData(weapon.ID,WeaponTable.ColPrice);
				int type = ODB.GetWeaponData(weapon.ID,WeaponTable.ColSpendType);
				enhanceActionBtn.SetMe(type,price);
				enhanceActionBtn.ChangeSpendType(type);
				EnhanceBtn.onClick.RemoveAllListeners();
				SetupBtnResponse(type,price);
			}
			UpdateWpForce(ref weapon);
			
			PickBorder.SetParent(icons[newIndex].transform);
			PickBorder.localPosition = Vector3.zero;
		}else{
			int id = itemList[newIndex - weaponList.Count];
			int type = ODB.GetItemData(id,ItemTable.ColSpendType);
			int price = ODB.GetItemData(id,ItemTable.ColPrice);
			PickBorder.SetParent(icons[newIndex].transform);
			PickBorder.localPosition = Vector3.zero;
			itemPic.SetupMe(PlayerInfo.Me.GetItemPic(id),false);
			enhanceActionBtn.ChangeSpendType(type);
			weaponName.text = ODB.GetItemName(id);
			weaponDesc.text = ODB.GetItemDesc(id);
			// Items have no stats, so every stat row is hidden.
			for(int i=0;i<wpForces.Length;i++){
				wpForces[i].gameObject.SetActive(false);
			}
			enhanceActionBtn.SetMe(type,price);
			SetupBtnResponse(type,price);
		}
	}
	private void SetupBtnResponse(int spendType,int price){
		// The handler is chosen once from the resources held now, so it must be rebuilt after
		// anything changes them.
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
		// Growth counts from level 1: a level-3 weapon with base 10, fix 4 and own bonus 2 shows
		// 10 + 4*2 + 2 = 20; levels below 1 count as level 1.
		int baseLv = wpInfo.Lv - 1;
		if(baseLv < 0){
			baseLv = 0;
		}
		// Only stats with a non-zero base get a row, keyed 0 to 3 for attack, defence, hp and
		// stamina; WpForceDesc uses the key to pick the label.
		if(wpData[WeaponTable.ColBaseAtk] != 0){
			forceDesc.Add(0,wpData[WeaponTable.ColBaseAtk] + wpData[WeaponTable.ColAtkFix]*baseLv + wpInfo.AtkFix);
		}
		if(wpData[WeaponTable.ColBaseDef] != 0){
			forceDesc.Add(1,wpData[WeaponTable.ColBaseDef] + wpData[WeaponTable.ColDefFix]*baseLv + wpInfo.DefFix);
		}
		if(wpData[WeaponTable.ColBaseHp] != 0){
			forceDesc.Add(2,wpData[WeaponTable.ColBaseHp] + wpData[WeaponTable.ColHpFix]*baseLv + wpInfo.HpFix);
		}
		if(wpData[WeaponTable.ColBaseStamina] != 0){
			forceDesc.Add(3,wpData[WeaponTable.ColBaseStamina] + wpData[WeaponTable.ColStaminaFix]*baseLv + wpInfo.StaminaFix);
		}
		for(int i=0;i<wpForces.Length;i++){
			wpForces[i].gameObject.SetActive(false);
		}
		int n = 0;
		// Rows are filled from the first slot on, so wpForces must hold at least as many entries
		// as there are non-zero stats.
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
			// Turning the effect off and on again makes it run its enable again even if it was
			// already active.
			enhanceEfx.SetActive(false);
			enhanceEfx.SetActive(true);
			// Liveness counter 4 counts enhances; only the first one adds 20 activity points and
			// refreshes the activity display.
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
		int maxEn = ODB.GetWeaponData(wp.ID,WeaponTable.ColMaxEnhance);
		int spendType = ODB.GetWeaponData(wp.ID,WeaponTable.ColSpendType);
		if(wp.Lv >= maxEn){
			enhanceActionBtn.SetMe(spendType,0);
		}else{
			enhanceActionBtn.SetMe(spendType,ODB.GetWeaponData(wp.ID,WeaponTable.ColEnhanceCost));
		}
	}
	public void EquipItem(){
		PlayerInfo.Me.EquipWeapon = nowItemIndex;
		equipCircle.SetParent(icons[nowItemIndex].transform);
		equipCircle.localPosition = Vector3.zero;
		equipCircle.gameObject.SendMessage("ShowCircleAni",0.25f);
	}
	public void BuyIt(int spendType){
		// The cost is parsed back from the button's displayed text, so that text must be a plain
		// integer.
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
		// The handler is rebuilt against the reduced balance, so a repeat purchase shows the
		// shortage message once funds run out.
		enhanceActionBtn.SetMe(spendType,int.Parse(enhanceActionBtn.moneyNum.text));
		SetupBtnResponse(spendType,needMoney);
	}
}
