/*
 * Runs the character page. Its left side has the character roll, the ability readout and
 * enhancement. Its skill tab lists every skill beside two equip slots. Icons report clicks through
 * Select with one number: values under 1000 are skill-list indices, and 1000 plus n is slot n.
 * Select then routes to SelectSkill or SelectSkillSlot. EquipSkill acts on the last skill index
 * and slot index chosen there, so a selection must come first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageChara : Page,IPageSelectIcon {
	/// <summary>
	/// Pixel spacing of skill icons. It is also used to place the skill-list highlight on the
	/// chosen icon.
	/// </summary>
	public const int SkillIconSize = 230;
	private static PageChara me=null;
	public GameObject charaIconObj;
	public RectTransform RollRoot;
	List<CharaIcon> chIcons;
	public AbilityShower[] AbilityList;
	public Text enhanceText;
	public EquipEnhanceBtn EnhanceBtn;
	public GameObject UseBtn;
	public CircleShow RollPickCircle;
	public RectTransform RollSelectTm;
	public Text SelectCharaLv,SelectCharaEnhance;
	public Image SelectCharaName;
	public TabBtn[] tabBtns;
	public GameObject[] tabPanels;
	public RectTransform skillSlotRoot;
	public RectTransform skillListRoot;
	public RectTransform skillListSelect;
	public RectTransform skillSlotSelect;
	public Text 		skillName;
	public Text			skillDesc;
	public EquipEnhanceBtn skillUpgrade;
	int selectedChara;
	public override PageTypes PageEnum {
		get {
			return PageTypes.Chara;
		}
	}
	public static PageChara Me 
	{
		get{
			return me;
		}
	}

	protected override void InitMe () {
		base.InitMe ();
		me=this;
		nowTabIndex = 0;

		chIcons=new List<CharaIcon>();
		// Only one character icon is built, so NowPickedChara must be 0 for SelectChara's index to
		// exist.
		for(int i=0;i<1;i++)
		{					
			CharaIcon icon=Instantiate(charaIconObj).GetComponent<CharaIcon>();
			icon.SetMe(i,RollRoot,new Vector3(i*210,0,0));
			chIcons.Add(icon);
		}

		// Last sibling, so the selection frame draws above the icons.
		RollSelectTm.SetAsLastSibling();
		SelectChara(PlayerInfo.Me.NowPickedChara);
		PickChara();
	}

	public void InitSkillTab () {
		Dictionary<int,int> equipedSkills = PlayerInfo.Me.GetSkillList();
		List<int> skillWhole = PlayerInfo.Me.GetAllSkillList();
		// The icons of an earlier visit to the tab go before the new set is built.
		if(skillSlotList != null){
			for(int i=0;i<skillSlotList.Count;i++) Destroy(skillSlotList[i].gameObject);
			for(int i=0;i<learnSkillList.Count;i++) Destroy(learnSkillList[i].gameObject);
		}
		skillSlotList = new List<ItemIcon>();
		learnSkillList = new List<ItemIcon>();

		//技能预览
		for(int i=0;i<skillWhole.Count;i++){
			GameObject go = GameObject.Instantiate(ResPool.Me.ItemIconObj);
			ItemIcon itemIcon = go.GetComponent<ItemIcon>();
			// Index i is what Select later receives. The last argument is true when the skill has
			// no entry in the owned-level dictionary.
			itemIcon.InitMe(skillListRoot,Me,i,skillWhole[i],!equipedSkills.ContainsKey(skillWhole[i]));
			itemIcon.Pos = new Vector3(130+i*SkillIconSize,0,0);
			itemIcon.ImageSize = 1f;
			learnSkillList.Add(itemIcon);
		}


		//技能槽
		List<int> skillSlot = PlayerInfo.Me.GetSkillSlotInfo();
		// Extra slots beyond two are only logged, never shown.
		if(skillSlot.Count>2){
			print("<b><color=orange>技能槽个数("+skillSlot.Count+")大于技能槽总数("+2+")</color></b>");
		}
		//默认值技能槽
		for(int i=0;i<2;i++){
			// Slot n gets id 1000+n and sits at y -30 - n*230, so slot 1 is at -260. An empty slot
			// (-1) shows id 5000. A slot missing from the list shows 5000 with the last flag true.
			if(i<skillSlot.Count){
				if(skillSlot[i]!=-1){
					GameObject go2 = GameObject.Instantiate(ResPool.Me.ItemIconObj);
					ItemIcon itemIcon = go2.GetComponent<ItemIcon>();
					itemIcon.InitMe(skillSlotRoot,Me,1000+i,skillSlot[i],false);
					itemIcon.Pos = new Vector3(0,-30-i*SkillIconSize,0);
					itemIcon.ImageSize = 0.85f;
					skillSlotList.Add(itemIcon);
				}else{
					GameObject go2 = GameObject.Instantiate(ResPool.Me.ItemIconObj);
					ItemIcon itemIcon = go2.GetComponent<ItemIcon>();
					itemIcon.InitMe(skillSlotRoot,Me,1000+i,5000,false);
					itemIcon.Pos = new Vector3(0,-30-i*SkillIconSize,0);
					itemIcon.ImageSize = 0.85f;
					skillSlotList.Add(itemIcon);
				}
			}else{
				GameObject go2 = GameObject.Instantiate(ResPool.Me.ItemIconObj);
				ItemIcon itemIcon = go2.GetComponent<ItemIcon>();
				itemIcon.InitMe(skillSlotRoot,Me,1000+i,5000,true);
				itemIcon.Pos = new Vector3(0,-30-i*SkillIconSize,0);
				itemIcon.ImageSize = 0.85f;
				skillSlotList.Add(itemIcon);
			}
		}

		skillSlotSelect.SetAsLastSibling();
		skillListSelect.SetAsLastSibling();

		// Defaults to slot 0 and skill-list index 0.
		SelectSkillSlot(1000);
		SelectSkill(0);
	}

	//滚动选中角色
	public void SelectChara(int newIndex){
		selectedChara=newIndex;
		RollSelectTm.localPosition=chIcons[selectedChara].Pos;
		RefreshAbility(false);
		RefreshEnhanceValue();
	}

	/// <summary>
	/// Shows "current/max", for example "3/10". At max the text turns yellow and the button gets a
	/// cost of 0.
	/// </summary>
	void RefreshEnhanceValue () {
		int curEnhance = PlayerInfo.Me.CharaEnhanceLv(selectedChara);
		int maxEnhance = PlayerInfo.Me.GetCharaMaxLv(selectedChara);
		enhanceText.text = curEnhance.ToString()+"/"+maxEnhance.ToString();
		if(curEnhance == maxEnhance){
			enhanceText.color = GD.YellowText;
			EnhanceBtn.SetMe(0,0);
		}else{
			enhanceText.color = Color.black;
			EnhanceBtn.SetMe(0,PlayerInfo.Me.GetCharaEnhanceCost(selectedChara));
		}
	}

	//刷新角色面板
	void RefreshAbility(bool isOriginValue){
		//角色名
		SelectCharaName.sprite = ResPool.Me.CharaName[selectedChara];
		SelectCharaName.SetNativeSize();
		//角色等级显示
		int charaLv=PlayerInfo.Me.CharaLv(selectedChara);
		int maxLv = PlayerInfo.Me.GetCharaMaxLv(selectedChara);
		// Below max the text reads "lv/max"; at max it reads "*lv".
		if(charaLv < maxLv) {
			SelectCharaLv.text=charaLv.ToString()+"/"+PlayerInfo.Me.GetCharaMaxLv(selectedChara).ToString();
		}else {
			SelectCharaLv.text = "*"+charaLv.ToString();
		}
		int[] thisLevel=DataTransfer.ODB.GetCharaData(selectedChara,charaLv);
		int curEnhance = PlayerInfo.Me.CharaEnhanceLv(selectedChara);
		int[] curEnhanceInfo = DataTransfer.ODB.GetCharaData(selectedChara,curEnhance);
		int[] weaponInfo=PlayerInfo.Me.NowWeaponInfo;
		// The enhance level's HP, attack and defence fixes add to the level's stats. The array
		// returned is changed in place.
		thisLevel[DataTransfer.CharaTable.ColHP] += curEnhanceInfo[DataTransfer.CharaTable.ColHpFix];
		thisLevel[DataTransfer.CharaTable.ColAtk] += curEnhanceInfo[DataTransfer.CharaTable.ColAtkFix];
		thisLevel[DataTransfer.CharaTable.ColDef] += curEnhanceInfo[DataTransfer.CharaTable.ColDefFix];
		// The four abilities show HP, attack, defence and stamina next to weapon fields 0 to 3.
		for(int i=0;i<4;i++){
			//动画显示属性
			if(isOriginValue){
				// This relies on HP, attack, defence and stamina being consecutive columns from
				// ColHP. InitMe is used when showing the picked character's values, and SetMe
				// otherwise.
				AbilityList[i].InitMe(thisLevel[DataTransfer.CharaTable.ColHP+i],weaponInfo[i],0.3f);
			}else{
				AbilityList[i].SetMe(thisLevel[DataTransfer.CharaTable.ColHP+i],weaponInfo[i],0.3f);
			}
		}
	}

	public void EnhanceChara () {
		// 1 means success and 0 means not enough gold. Any other value gets the "full of power"
		// message, used here for an already maxed character.
		int res = PlayerInfo.Me.EnhanceChara(selectedChara);
		if(res == 1){
			if(selectedChara == PlayerInfo.Me.NowPickedChara){
				RefreshAbility(true);
			}
			else {
				RefreshAbility(false);
			}
		} else if(res == 0){
			UiMgr.Me.ShowInfo( "金币不足" , GD.RedText , EnhanceBtn.transform.localPosition , 1);
		} else {
			UiMgr.Me.ShowInfo( "我身体里充满了力量!" , GD.RedText , EnhanceBtn.transform.localPosition , 1);
		}
		RefreshEnhanceValue();
	}


	//选择角色
	public void PickChara(){
		PlayerInfo.Me.NowPickedChara=selectedChara;
		RollPickCircle.SetupParent(chIcons[selectedChara].rttm);
		RollPickCircle.ShowCircleAni();
		RefreshAbility(true);
	}
	public void UnlockChara(){
	}

	#region 标签页
	int nowTabIndex;
	//技能列表index
	int selectSkillIndex;
	List<ItemIcon> learnSkillList;
	//技能槽index
	int selectSlotIndex;
	List<ItemIcon> skillSlotList;


	/// <summary>
	/// 选择相应tab
	/// </summary>
	/// <param name="tabIndex">Tab index.</param>
	public void ShowTab(int tabIndex){
		// Clicking the current tab does nothing, so the skill tab is rebuilt only when switched
		// to. nowTabIndex starts at 0, so showing tab 0 first is a no-op.
		if (nowTabIndex == tabIndex) return;
		nowTabIndex = tabIndex;
		for (int i = 0; i < tabBtns.Length; i++) {
			if(i==nowTabIndex){
				tabBtns[nowTabIndex].ShowTab();
				tabPanels[nowTabIndex].SetActive(true);
				if(i==1)
					InitSkillTab();
			}else {
				tabBtns[i].CloseTab();
				tabPanels[i].SetActive(false);
			}
		}
	}

	
	public void Select (int index) {
		// Clicks are ignored unless the skill tab is open.
		if(nowTabIndex==1){
			if(index<1000){
				SelectSkill(index);
			}else{
				SelectSkillSlot(index);
			}
		}
	}

	void SelectSkill(int index){
		selectSkillIndex = index;
		int id = PlayerInfo.Me.GetAllSkillList()[index];
		skillListSelect.localPosition = new Vector3(130+index*SkillIconSize,0,0);
		skillName.text = DataTransfer.ODB.GetItemName(id);
		skillDesc.text = DataTransfer.ODB.GetItemDesc(id);
		skillUpgrade.gameObject.SetActive(false);
		// Index 0 shows only the name and description. Other skills that have a level entry show
		// the level's description and upgrade cost, or a cost of 0 at max level.
		if(index>0){
			//强化
			Dictionary<int,int> skillLevels=PlayerInfo.Me.GetSkillList();
			if(skillLevels.ContainsKey(id)){
				skillDesc.text = DataTransfer.ODB.GetSkillDesc(id,skillLevels[id]);
				int max = DataTransfer.ODB.GetItemData(id,ItemTable.ColMaxCount);
				if(skillLevels[id]>=max){
					skillUpgrade.SetMe(0,0);
				}else{
					skillUpgrade.SetMe(0,DataTransfer.ODB.GetSkillDatas(id,skillLevels[id])[DataTransfer.SkillAttributeTable.ColUpCost]);
				}
				skillUpgrade.gameObject.SetActive(true);
			}
			else{
				skillUpgrade.gameObject.SetActive(false);
			}
		}

	}

	//技能详情窗口升级
	public void EnhanceSkill(){
		// The price is read back from the button's text, which must parse as an int.
		int money = int.Parse(skillUpgrade.moneyNum.text);
		if(money > PlayerInfo.Me.Money){
			UiMgr.Me.ShowInfo( "金币不足" , GD.RedText , new Vector3(30,-305,0) , 1);
		}else {
			PlayerInfo.Me.Money -= money;
			int id = PlayerInfo.Me.GetAllSkillList()[selectSkillIndex];
			// The dictionary from GetSkillList is changed in place, raising the stored level.
			PlayerInfo.Me.GetSkillList()[id]++;
			int level = PlayerInfo.Me.GetSkillList()[id];
			skillDesc.text = DataTransfer.ODB.GetSkillDesc(id,level);
			int max = DataTransfer.ODB.GetItemData(id,ItemTable.ColMaxCount);
			//按钮置灰
			if(level>=max){
				skillUpgrade.SetMe(0,0);
			}else{
				skillUpgrade.SetMe(0,DataTransfer.ODB.GetSkillDatas(id,level)[DataTransfer.SkillAttributeTable.ColUpCost]);
			}
		}
	}

	void SelectSkillSlot(int index){
		// For example, 1001 becomes slot 1. Slots whose lock image is active cannot be selected.
		int relIndex = index-1000;
		ItemIcon selectedIcon = skillSlotList[relIndex];
		if (!selectedIcon.LockImg.activeSelf){
			selectSlotIndex = relIndex;
			skillSlotSelect.SetParent(selectedIcon.transform);
			skillSlotSelect.localPosition = Vector3.zero;
		}
		
	}
	public void EquipSkill() {
		ItemIcon selectedIcon = learnSkillList[selectSkillIndex];
		int defaultId = PlayerInfo.Me.GetAllSkillList()[0];
		if (!selectedIcon.LockImg.activeSelf){
			int newId = PlayerInfo.Me.GetAllSkillList()[selectSkillIndex];
			List<int> skillSlot = PlayerInfo.Me.GetSkillSlotInfo();
			if(newId==skillSlot[selectSlotIndex]){
				//避免同个技能多次装备
				return;
			}else if(skillSlot.Count>1){
				if(skillSlot.Contains(newId)){
					// With two slots, this maps 0 to 1 and 1 to 0. Clearing the other slot to
					// skill index 0 keeps one skill from sitting in both slots.
					int anotherSlotIndex = Mathf.Abs(selectSlotIndex-1);
					PlayerInfo.Me.EquipSkill(0,anotherSlotIndex);
					skillSlotList[anotherSlotIndex].SetImgIcon(PlayerInfo.Me.GetItemIcon(defaultId));
				}
			}
			// EquipSkill takes the skill-list index, not the skill id.
			PlayerInfo.Me.EquipSkill(selectSkillIndex,selectSlotIndex);
			skillSlotList[selectSlotIndex].SetImgIcon(PlayerInfo.Me.GetItemIcon(newId));
		}
	}
	#endregion
}
