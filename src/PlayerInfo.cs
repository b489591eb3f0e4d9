/*
 * Keeps the single player profile of a Unity game (currencies, action points, chosen character,
 * weapons, skills, inventory, finished events and map state) and stores it in PlayerPrefs under
 * keys prefixed "s0" for the main save or "s1" for the backup. Awake sets the static instance,
 * notes today's date and loads slot 0, creating and saving a new profile first if none exists.
 * Combat stats are derived in two steps: RefreshWeaponInfo turns the equipped weapon into four
 * bonuses, then RefreshAbility mixes them with character table rows and the item rate multipliers
 * built by UseItemInStage. Setters for money, diamonds, action points and the picked character
 * raise delegates for listeners. Several methods take int[] script arguments and clear
 * GameMgr.Me.FlagScripting when done.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfo : MonoBehaviour
{
	public delegate void ActPtChange(int v);
	/// <summary>
	/// newRate comes from NowCharaExpRate, lv is the level after the gain, and fixedLv is the
	/// number of levels gained in that call, or 0 when none.
	/// </summary>
	public delegate void CharaGainExp(float newRate, int lv, int fixedLv);
	public delegate void DiamondChange(int v);
	public delegate void MoneyChange(int v);
	public delegate void PickCharaEvent();

	/// <summary>
	/// Set in Awake, so the last PlayerInfo to wake is the one Me returns.
	/// </summary>
	private static PlayerInfo me;
	/// <summary>
	/// Captured once in Awake; SavePlayer writes this launch date, not the time of the save, as the
	/// "Dt" key.
	/// </summary>
	private int nowYear;
	private int nowMonth;
	private int nowDay;

	public TDGAAccount account;

	/// <summary>
	/// Index 1 is cleared to 0 when a new day is seen in LoadSave, and a 0 there turns the sign-in
	/// prompt on.
	/// </summary>
	public int[] signIn;
	/// <summary>
	/// Seven entries, replaced by a fresh zeroed array on each new day in LoadSave.
	/// </summary>
	public int[] livenessList;
	public bool isBuyFirstPacks;

	/// <summary>
	/// Total experience per character, indexed by character number; four entries are created by
	/// NewPlayer and LoadSave, and levels are derived from these totals.
	/// </summary>
	private List<int> charaExpList = new List<int>();
	private int money;
	public MoneyChange MoneyUpdate;
	private int diamond;
	public DiamondChange DiamondUpdate;
	private int actionPt;
	public ActPtChange ActPtUpdate;
	public CharaGainExp GainExp;
	public const int SkillSlotCount = 2;
	private int pickedChara;
	public PickCharaEvent PickCharaChange;
	private int flagLanAwake = 0; //1-解锁第3个技能栏
	private List<WeaponInfo> weaponList;
	
	private Dictionary<int, List<int>> completeEventList;
	private int equipWeapon;
	
	//--buffs, skills 
	private int nowMHP;
	private int nowAtk;
	private int nowDef;
	private int nowStamina;
	private int nowStaminaRecover;
	private int atkSpCost, moveSpCost, skillSpCost;
	private int exAtk;
	public const int FixExpRate = 0;
	public const int FixAtkRate = 1;
	public const int FixDefRate = 2, FixHpRate = 3, FixStaminaRate = 4, FixRageRate = 5, FixCt = 6;
	/// <summary>
	/// Six stat multipliers indexed by the Fix* constants; UseItemInStage rebuilds them so that 1
	/// means no change.
	/// </summary>
	private float[] fixRateList = new float[6];
	private List<int> charaEnhanceList;//角色的强化状况

	//技能
	private List<int> skillSlots;
	private Dictionary<int, int> skillLearned;//学会的技能
	private List<int> allSkill;//所有技能编号
	//UseSkillInStage里的值
	private float atkFactor=1;
	private float defFactor=1;
	
	//---设置
	private int soundState;
	private int soundEffectState;
	
	//---
	private int[] weaponInfo;//要用到的武器info
	
	private List<int> charaLvList = new List<int>();
	
	private MapNode posNode;
	private string posNodeName;
	
	//---背包
	private Dictionary<int, int> itemList;

	//地图变化
	public List<int> newNodeList;
	/// <summary>
	/// Level ID to a pair whose X is the best score kept by SetLevelScore and whose Y is read as
	/// the node state by CheckCondition.
	/// </summary>
	public Dictionary<int, TalroDor.int2> NodeStateList;
	public Dictionary<int, int> LineStateList;
	public List<int> ParticleStateList;
	
	//--关卡
	private int lastPlayLevelID = -1;
	private int lastPassLevelID = -1;
	/// <summary>
	/// Holds the last passed level after a loss, so that a later win can restore it.
	/// </summary>
	private int tempLevelID = -1;
	
	//--其它
	private bool flagShowSign = false;

	//--EVENT
	public const int evUnknow = -1;
	public const int evStart = 0, evClear = 1000;

	#region INSTANCE
	public static PlayerInfo Me
	{
		get
		{
			return me;
		}
	}
	
	
	public int NowYear
	{
		get
		{
			return nowYear;
		}
	}
	
	public int NowMonth
	{
		get
		{
			return nowMonth;
		}
	}
	
	public int NowDay
	{
		get
		{
			return nowDay;
		}
	}
	
	void Awake()
	{
		// The instance is assigned before LoadSave, so code it calls that reads PlayerInfo.Me
		// already sees this object.
		me = this;
		
		
		System.DateTime dt = System.DateTime.Now;
		nowYear = dt.Year;
		nowMonth = dt.Month;
		nowDay = dt.Day;
		
		TDGAAccount.setGender(Gender.FEMALE);

		TDGAAccount.setAge(11);
		
		// Slot 0 is read here; when no save exists it is created by NewPlayer and saved.
		LoadSave();
		
		// The rate array starts at zero, so stats computed during LoadSave come out as 0; this
		// call sets every rate to 1 and recomputes them.
		UseItemInStage(null);
		
		// EquipSkill indexes this list by position, so index 5 is skill 5006, because 5005 is not
		// in the list.
		allSkill = new List<int>();
		allSkill.Add(5000);
		allSkill.Add(5001);
		allSkill.Add(5002);
		allSkill.Add(5003);
		allSkill.Add(5004);
		allSkill.Add(5006);
		allSkill.Add(5007);
		
	}
	
	public int Money
	{
		get
		{
			return money;
		}
		// The change is reported to TalkingData before the clamp. Going from 50 to -10 reports 60
		// under the loss label and stores 0. Setting the same value reports 0 under the loss
		// label.
		set
		{
			//---TD
			if(value>money)
			{
				TDGAVirtualCurrency.onReward(value-money,"赠予");
			}
			else
			{
				TDGAVirtualCurrency.onReward(money-value,"消费");
			}

			money = value;
			if(money<0)
				money=0;
			if(MoneyUpdate!=null)
				MoneyUpdate(money);
		}
	}
	
	/// <summary>
	/// Script entry point: subtracts num[0] through the Money setter, then frees the script runner.
	/// </summary>
	public void LostMoney(int[] num)
	{
		
		Money -= num[0];

		GameMgr.Me.FlagScripting =false;
	}
	
	public int Diamond
	{
		get
		{
			return diamond;
		}
		// Unlike Money, no clamp and no TalkingData report.
		set
		{
			diamond = value;
			if(DiamondUpdate!=null)
				DiamondUpdate(diamond);
		}
	}
	
	/// <summary>
	/// Type 0 gives money and type 1 gives diamonds; any other type gives 0.
	/// </summary>
	public int ResNums(int type)
	{
		if(type==0)//money
			return money;
		if(type==1)//diamond
			return diamond;
		return 0;
	}
	
	public int ActionPt
	{
		get
		{
			return actionPt;
		}
		set
		{
			actionPt = value;
			if(ActPtUpdate!=null)
				ActPtUpdate(actionPt);
		}
	}
	
	public int NowPickedChara
	{
		get
		{
			return pickedChara;
		}
		// Assigning the current index raises nothing, and the setter does not recompute derived
		// stats.
		set
		{
			if(pickedChara == value)
				return;
			
			pickedChara = value;
			if(PickCharaChange!=null)
				PickCharaChange();
		}
	}
	
	/// <summary>
	/// Script entry point; the argument is not read.
	/// </summary>
	public void LanAwake(int[] t)
	{
		flagLanAwake=1;
		GameMgr.Me.FlagScripting = false;
	}
	public void AddNewSkillSlot(int[] t)
	{//addskillslot,2(ct)

		// t[0] empty slots (-1) are added.
		for(int i = 0; i<t[0];i++)
		skillSlots.Add(-1);//空着的没有技能
		GameMgr.Me.FlagScripting = false;
	}
	
	public bool LanAwaked
	{
		get
		{
			return (flagLanAwake==1);
		}
	}
	
	public int WeaponCount
	{
		get
		{
			return weaponList.Count;
		}
	}
	
	/// <summary>
	/// Returns the live list, so changes by callers go straight into the profile and the next save.
	/// </summary>
	public List<WeaponInfo> PlayerWeapons
	{
		get
		{
			return weaponList;
		}
	}
	
	public WeaponInfo GetWeapon(int index)
	{
		return weaponList[index];
	}
	
	public int WeaponLv(int index)
	{
		return weaponList[index].Lv;
	}
	
	public bool FlagEventComplete(int nodeID, int eventID)
	{
		if(completeEventList.ContainsKey(nodeID))
		{
			if(completeEventList[nodeID].Contains(eventID))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// No duplicate check, so completing the same event twice stores and saves it twice.
	/// </summary>
	public void CompleteEvent(int nodeID, int eventID)
	{
		if(completeEventList.ContainsKey(nodeID))
		{
			completeEventList[nodeID].Add(eventID);
		}
		else
		{
			completeEventList.Add(nodeID, new List<int>());
			completeEventList[nodeID].Add(eventID);
		}
	}
	
	public void ResetEvents()
	{
		completeEventList.Clear();
	}
	
	//---STATES
	private void RefreshAbility()
	{
		int[] d = DataTransfer.ODB.GetCharaData (pickedChara, CharaLv (pickedChara)); //下表, 数据表下标
		int enL = CharaEnhanceLv (pickedChara);
		int[] d2 = DataTransfer.ODB.GetCharaData (pickedChara, enL);
		
		nowMHP = d [DataTransfer.CharaTable.ColHP];
		nowMHP += d2 [DataTransfer.CharaTable.ColHpFix];
		nowMHP += NowWeaponInfo [0];
		nowMHP = Mathf.FloorToInt (nowMHP*fixRateList[FixHpRate]);

		nowAtk = d [DataTransfer.CharaTable.ColAtk];
		nowAtk += d2 [DataTransfer.CharaTable.ColAtkFix];
		nowAtk += NowWeaponInfo [1];
		nowAtk = Mathf.FloorToInt (nowAtk*fixRateList[FixAtkRate]);

		nowDef = d [DataTransfer.CharaTable.ColDef];
		nowDef += d2 [DataTransfer.CharaTable.ColDefFix];
		nowDef += NowWeaponInfo [2];
		nowDef = Mathf.FloorToInt (nowDef*fixRateList[FixDefRate]);

		// Stamina gets no fix rate. Stamina recovery uses only the base value scaled by
		// FixStaminaRate.
		nowStamina = d [DataTransfer.CharaTable.ColStamina];
		nowStamina += NowWeaponInfo [3];

		nowStaminaRecover = Mathf.FloorToInt (d [DataTransfer.CharaTable.ColStaminaRecover]*fixRateList[FixStaminaRate]);

		atkSpCost = d [DataTransfer.CharaTable.ColAtkSpCost];
		moveSpCost = d [DataTransfer.CharaTable.ColMoveSpCost];
		skillSpCost = d [DataTransfer.CharaTable.ColSkillSpCost];	



	}
	
	public int NowMhpValue
	{
		get
		{
			return nowMHP;
		}
	}
	
	public int NowAtkValue
	{
		get
		{
			// For example nowAtk 50 with atkFactor 1.2 gives 60.
			return Mathf.RoundToInt(nowAtk*atkFactor);
		}
	}
	
	public int NowDefValue
	{
		get
		{
			return Mathf.RoundToInt(nowDef*defFactor);
		}
	}
	
	public int NowStaminaValue
	{
		get
		{
			return nowStamina;
		}
	}

	public int NowStaminaRecover
	{
		get
		{
			return nowStaminaRecover;
		}
	}

	public int AtkSpCost
	{
		get
		{
			return atkSpCost;
		}
	}

	public int MoveSpCost
	{
		get
		{
			return moveSpCost;
		}

	}

	public int SkillSpCost
	{
		get
		{
			return skillSpCost;
		}
	}

	public int ExAtkValue
	{
		get
		{
			return exAtk;
		}
		
	}
	
	public float[] FixRateList
	{
		get
		{
			return fixRateList;
		}
	}

	/// <summary>
	/// The parameter hides the inventory field of the same name, so the inventory is not touched.
	/// Each item adds its six columns, starting at ItemTable.ColExpFix, as percentages: a value of
	/// 120 in the attack column gives 1.2, and a second item with 30 raises it to 1.5.
	/// </summary>
	public void UseItemInStage(int[] itemList)
	{
		for(int i = 0; i<FixCt;i++)
			fixRateList[i] = 0;

		if(itemList!=null)
		{
			int _item;
			int[] d;
			for(int i = 0; i< itemList.Length; i++)
			{
				_item = itemList[i];
				d = DataTransfer.ODB.GetItemDatas(_item);
				for(int j = 0; j<FixCt;j++)
					fixRateList[j] += d[ItemTable.ColExpFix+j]*0.01f;
			}
		}
		
		// Any rate whose items sum to exactly 0, including when there are no items, becomes 1, so
		// it leaves the stat unchanged.
		for(int i = 0; i<FixCt;i++)
		{
			if(fixRateList[i]==0)
				fixRateList[i] = 1;
		}
		RefreshAbility();
	}
	
	/// <summary>
	/// With flag set, percent values become factors, for example 150 gives 1.5, and 0 gives 1; with
	/// flag clear both factors go back to 1.
	/// </summary>
	public void UseSkillInStage(int[] datas, bool flag)
	{//datas包含技能库的索引和技能等级

		if(flag)
		{
			atkFactor = datas[DataTransfer.SkillAttributeTable.ColDamage]*0.01f;
			defFactor = datas[DataTransfer.SkillAttributeTable.ColDefensive]*0.01f;
			atkFactor = atkFactor==0?1:atkFactor;
			defFactor = defFactor==0?1:defFactor;
		}else
		{
			atkFactor = 1f;
			defFactor = 1f;
		}
		
	}
	
	public List<int> GetSkillSlotInfo()
	{
		return skillSlots;
	}
	
	/// <summary>
	/// skillIndex is a position in allSkill, not a skill ID: EquipSkill(5, 0) puts 5006 in slot 0.
	/// </summary>
	public void EquipSkill(int skillIndex, int slotIdx)
	{
		skillSlots[slotIdx] = allSkill[skillIndex];
	}
	
	public Dictionary<int, int> GetSkillList()
	{
		return skillLearned;
	}

	public List<int> GetAllSkillList()
	{
		return allSkill;
	}
	
	/// <summary>
	/// The Gain page is opened before the loop so PageGain.Me exists for AddOne. Skills already
	/// learned are skipped without a listing, and new ones are stored with the value 1.
	/// </summary>
	public void AddNewSkill(int[] skillID)
	{
		SoundMnger.Me.PlaySoundEffect(46);
		UiMgr.Me.ShowPage(PageTypes.Gain, PageShiftType.AddExclusive);
		for(int i = 0; i< skillID.Length; i++)
		{
			int _id = skillID[i];
			if(skillLearned.ContainsKey(_id))
				continue;
			
			skillLearned.Add(_id, 1);
			PageGain.Me.AddOne(GetItemIcon(_id), DataTransfer.ODB.GetItemName(_id));
		}
	}
	
	//--强化系统
	public int CharaEnhanceLv(int charaIndex)
	{
		return charaEnhanceList[charaIndex];
	}
	
	public int EnhanceChara(int charaIndex)
	{//返回 -1已满  0:没钱  1:成功 说明：不增加专有属性
		
		// The cost comes from the next row (currentLv+1). For example at level 2 with a maximum of
		// 5, the price in row 3 is charged. Stats are recomputed only when the enhanced character
		// is the picked one.
		int currentLv = CharaEnhanceLv(charaIndex);
		int maxLv = GetCharaMaxLv(charaIndex);
		if(currentLv>=maxLv)
			return -1;
		
		int cost = DataTransfer.ODB.GetCharaData(charaIndex, currentLv+1, DataTransfer.CharaTable.ColEnhanceCost);
		if(Money<cost)
			return 0;
		
		Money -= cost;
		
		charaEnhanceList[charaIndex]++;
		
		if(charaIndex == pickedChara)
		RefreshAbility();
		
		return 1;
	}
	
	
	//武器区----------------
	public int EquipWeapon
	{
		get
		{
			return equipWeapon;
		}
		// The value indexes weaponList, and setting it recomputes weapon bonuses and then all
		// derived stats.
		set
		{
			equipWeapon = value;
			RefreshWeaponInfo();
		}
	}
	
	public int SoundState
	{
		get
		{
			return soundState;
		}
		set
		{
			soundState = value;
		}
	}
	
	public int SoundEffectState
	{
		get
		{
			return soundEffectState;
		}
		set
		{
			soundEffectState = value;
		}
	}
	
	public int[] NowWeaponInfo
	{
		get
		{
			return weaponInfo;
		}
	}
	
	void RefreshWeaponInfo()
	{//改变武器数值
		int[] d = DataTransfer.ODB.GetWeaponData(weaponList[equipWeapon].ID);
		// Level 1 is the base, so only levels above 1 add growth: at Lv 3, attack is BaseAtk + 2 *
		// AtkFix from the table + the weapon's own AtkFix.
		int lv = weaponList[equipWeapon].Lv -1;
		// Levels 0 and 1 both add no growth.
		if(lv<1)
			lv = 0;
		weaponInfo[0] = d[DataTransfer.WeaponTable.ColBaseHp]+lv*d[DataTransfer.WeaponTable.ColHpFix]+weaponList[equipWeapon].HpFix;
		weaponInfo[1] = d[DataTransfer.WeaponTable.ColBaseAtk]+lv*d[DataTransfer.WeaponTable.ColAtkFix]+weaponList[equipWeapon].AtkFix;
		weaponInfo[2] = d[DataTransfer.WeaponTable.ColBaseDef]+lv*d[DataTransfer.WeaponTable.ColDefFix]+weaponList[equipWeapon].DefFix;
		weaponInfo[3] = d[DataTransfer.WeaponTable.ColBaseStamina]+lv*d[DataTransfer.WeaponTable.ColStaminaFix]+weaponList[equipWeapon].StaminaFix;
		
		RefreshAbility();
	}
	
	//强化武器
	public bool EnhanceWeapon(int index)
	{
		if(weaponList[index].Lv<1)
			return false;
		
		// Max level and cost are looked up by the weapon's table ID.
		int maxLv = DataTransfer.ODB.GetWeaponData(weaponList[index].ID, DataTransfer.WeaponTable.ColMaxEnhance);
		if(weaponList[index].Lv >= maxLv)
			return false;
		
		int cost = DataTransfer.ODB.GetWeaponData(weaponList[index].ID, DataTransfer.WeaponTable.ColEnhanceCost);
		if(Money < cost)
			return false;

		Money -= cost;
		
		weaponList[index].Lv++;

		RefreshWeaponInfo();
		
		return true;
	}
	
	//角色升级----
	public int NowCharaExp()
	{
		return charaExpList[pickedChara];
	}

	/// <summary>
	/// Experience is added first, then the level is looked up from the new total. For example level
	/// 3 moving to 5 gives fixedLv 2. The level only ever rises here, GainExp is raised on every
	/// call, and the return value is true only when a level-up happened.
	/// </summary>
	public bool NowCharaGainExp(int exp)
	{
		bool flagEnhance = false;
		charaExpList[pickedChara] += exp;
		
		int fixedLv = 0;
		int newLv = DataTransfer.ODB.GetCharaLevel(pickedChara, NowCharaExp());
		
		if(NowCharaLv()<newLv)
		{
			fixedLv = newLv - charaLvList[pickedChara];
			charaLvList[pickedChara] = newLv;
			CharaLvUp();
			
			//Talking Data: Level
			TDGAAccount.setLevel(newLv);
			
			flagEnhance = true;
		}

		if(GainExp!=null)
			GainExp(NowCharaExpRate(), NowCharaLv(), fixedLv);
		
		return flagEnhance;
	}
	
	public void NowCharaInstanceLvUp()
	{
		// This tops experience up to the Exp value for the current level row.
		int need = DataTransfer.ODB.GetCharaData(pickedChara, NowCharaLv(),DataTransfer.CharaTable.ColExp);
		
		NowCharaGainExp(need-charaExpList[pickedChara]);
	}
	
	
	public void CharaLvUp()
	{
		RefreshAbility();
	}

	/// <summary>
	/// Only the name is saved, so after LoadSave posNodeName is set while posNode stays unset until
	/// this setter runs.
	/// </summary>
	public MapNode PosNode
	{
		get
		{
			return posNode;
		}
		set
		{
			posNode = value;
			posNodeName = posNode.NodeName;
		}
	}
	
	public string PosNodeName
	{
		get
		{
			return posNodeName;
		}
	}
	
	public int CharaLv(int index)
	{
		return charaLvList[index];
	}

	public int GetCharaMaxLv(int index)
	{
		return DataTransfer.ODB.GetCharaMaxLevel(index);
	}

	public int NowCharaLv()
	{
		return charaLvList[pickedChara];
	}
	
	public float NowCharaExpRate()
	{
		return DataTransfer.ODB.GetExpRate(pickedChara, charaExpList[pickedChara]); 
	}

	//-----UI-----
	public int GetCharaEnhanceCost(int selectedChara)
	{
		int enL = CharaEnhanceLv(selectedChara);


		return DataTransfer.ODB.GetCharaData (selectedChara, enL+1, DataTransfer.CharaTable.ColEnhanceCost);
	}

	//--增加物品
	public int GetDBItemCount(int itype)
	{
		return DataTransfer.ODB.GetItemCount(itype);
	}

	public void GainItem(int itemID)
	{
		GainItem(itemID, 1);
	}

	public void GainItem(int[] itemID)
	{
		for(int i = 0; i< itemID.Length; i++)
		{
			GainItem(itemID[i]);
		}
	}
	
	//------增加物品看ev
	public void GainItem(int itemID, int ct)
	{
		SoundMnger.Me.PlaySoundEffect(46);

		if(PageGain.Me == null)
		{
			UiMgr.Me.ShowPage(PageTypes.Gain, PageShiftType.AddExclusive);
		}

		// The category test comes first, and 10000 gives category 10, so currency IDs never reach
		// the inventory branch.
		int itype = itemID/1000;
		if(itype==1||itype==0||itype==6)
		{
			if(itemList.ContainsKey(itemID))
			{
				itemList[itemID] += ct;
			}
			else
			{
				itemList.Add(itemID, ct);
			}
			PageGain.Me.AddOne(GetItemIcon(itemID), DataTransfer.ODB.GetItemName(itemID)+ct.ToString()+"个");
		}
		else if(itemID>=10000)
		{//金贝
			int currency = itemID-10000;
			Sprite s = ResPool.Me.CapcityIcons[currency];
			if(currency==0)
			{
				PageGain.Me.AddOne(s, "金币"+ct+"个");
				Money+=ct;
			}
			else if(currency==1)
			{
				PageGain.Me.AddOne(s, "钻石"+ct+"个");
				Diamond+=ct;
			}
		}
		else
		{
			// ct is not used in this branch; one item's worth is applied.
			PageGain.Me.AddOne(GetItemIcon(itemID), DataTransfer.ODB.GetItemName(itemID));
			if(itype == 3)
			{
				Money += DataTransfer.ODB.GetItemData(itemID, ItemTable.ColMoneyFix);
			}
			else if(itype == 4)
			{
				Diamond += DataTransfer.ODB.GetItemData(itemID, ItemTable.ColDiamondFix);
			}
		}
	}
	
	public Sprite GetItemIcon(int itemID)
	{
		// IDs from 0 to 999 are treated as weapon IDs and use the weapon table's icon column;
		// larger IDs use the item table.
		if(itemID>999)
		{
			return ResPool.Me.GameItemSprites[DataTransfer.ODB.GetItemIconIndex(itemID)];
		}
		else
		{
			return ResPool.Me.GameItemSprites[ DataTransfer.ODB.GetWeaponData(itemID, DataTransfer.WeaponTable.ColIconIndex)];
		}
	}

	public Sprite GetItemPic(int itemID)
	{
		if(itemID>999)
		{
			return ResPool.Me.GameItemSprites[DataTransfer.ODB.GetItemPicIndex(itemID)];
		}
		else
		{
			return ResPool.Me.GameItemSprites[ DataTransfer.ODB.GetWeaponData(itemID, DataTransfer.WeaponTable.ColPicIndex)];
		}
	}
	
	/// <summary>
	/// Script entry point. Each array entry removes one, so a repeated ID removes two. The key is
	/// dropped at zero, and every ID must already be in the inventory, because the dictionary
	/// indexer throws KeyNotFoundException for a missing key.
	/// </summary>
	public void LostItem(int[] itemID)
	{
		int _item;
		for(int i = 0; i<itemID.Length;i++)
		{
			_item = itemID[i];
			itemList[_item] --;
			
			if(itemList[_item]==0)
			{
				itemList.Remove(_item);
			}
		}
		GameMgr.Me.FlagScripting = false;
	}
	
	
	//购买物品
	public int BuyItem(int id)
	{//0:成功 -1:缺钱 -2缺钻 -3达到上限
		int cost = DataTransfer.ODB.GetItemData(id, ItemTable.ColPrice);
		int spendType = DataTransfer.ODB.GetItemData(id, ItemTable.ColSpendType);
		
		// Payment comes first. The sound plays whether or not it succeeds, and the failure code
		// from Spend is returned unchanged.
		int flag = Spend(cost, spendType);
		SoundMnger.Me.PlaySoundEffect(46);
		if(flag==0)
		{//--成功购买-----
			int item = id/1000;
			// Categories 2, 3 and 4 are used up at once through UseInstanceItem instead of going
			// into the inventory; the rest go through GainItem, which opens the Gain page itself.
			if(item==2||item==3||item==4)
			{
				if(PageGain.Me == null)
				{
					UiMgr.Me.ShowPage(PageTypes.Gain, PageShiftType.AddExclusive);
				}
				
				//根据购买获取的物品选项弹出界面
				PageGain.Me.AddOne(ResPool.Me.GameItemSprites[DataTransfer.ODB.GetItemData(id,ItemTable.ColIconIndex)], DataTransfer.ODB.GetItemName(id));
				UseInstanceItem(id);
			}
			else
			{
				GainItem(id, 1);
			}
			return 0;
		}
		else
		{
			return flag;
		}
	}
	
	/// <summary>
	/// Adds the row's money, diamond and action point values through the setters, so their
	/// delegates fire.
	/// </summary>
	public void UseInstanceItem(int itemId)
	{
		int[] d = DataTransfer.ODB.GetItemDatas(itemId);
		Money+=d[ItemTable.ColMoneyFix];
		Diamond+=d[ItemTable.ColDiamondFix];
		ActionPt+=d[ItemTable.ColShoesFix];
	}
	
	/// <summary>
	/// Equal balance is enough, so 100 against a cost of 100 succeeds and leaves 0. Types 1 and 4
	/// both spend diamonds, and type 2 always returns -3 without charging. Any other type returns 0
	/// without charging anything.
	/// </summary>
	private int Spend(int cost, int spendType)
	{
		switch(spendType)
		{
			case 0://金钱
			if(Money>=cost)
				Money-=cost;
			else
				return -1;
			break;
			case 1://钻石
			case 4:
			if(Diamond>=cost)
				Diamond-=cost;
			else
				return -2;
			break;
			case 2://体力
			return -3;
		}
		return 0;
	}
	
	//--武器
	public int BuyWeapon(int wpID)
	{//0成功 -1:缺钱 -2缺钻 -3达到上限
		int cost = DataTransfer.ODB.GetWeaponData(wpID, DataTransfer.WeaponTable.ColPrice);
		int spendType = DataTransfer.ODB.GetWeaponData(wpID, DataTransfer.WeaponTable.ColSpendType);
		
		int flag = Spend(cost, spendType);
		if(flag == 0)
			return 0;
		else
			return flag;
	}
	
	//获得武器
	public void GainWeapon(int[] wpID)
	{
		UiMgr.Me.ShowPage(PageTypes.Gain, PageShiftType.AddExclusive);
		for(int i = 0; i< wpID.Length; i++)
		{
			// Each new weapon uses the description "id,1,0,0,0,0", the same form NewPlayer uses
			// for the starting weapons, and repeated IDs add separate copies.
			WeaponInfo wp = new WeaponInfo(wpID[i].ToString()+",1,0,0,0,0");
			weaponList.Add(wp);
			SoundMnger.Me.PlaySoundEffect(45);
			PageGain.Me.AddOne(ResPool.Me.GameItemSprites[DataTransfer.ODB.GetWeaponData(wpID[i],DataTransfer.WeaponTable.ColIconIndex)], DataTransfer.ODB.GetWeaponName(wpID[i]));
		}
	}
	
	public void GainWeapon(string[] desc)
	{
        UiMgr.Me.ShowPage(PageTypes.Gain, PageShiftType.AddExclusive);
		for(int i = 0; i< desc.Length; i++)
		{
			WeaponInfo wp = new WeaponInfo(desc[i]);
			weaponList.Add(wp);
			SoundMnger.Me.PlaySoundEffect(46);
			PageGain.Me.AddOne(ResPool.Me.GameItemSprites[DataTransfer.ODB.GetWeaponData(wp.ID,DataTransfer.WeaponTable.ColIconIndex)], DataTransfer.ODB.GetWeaponName(wp.ID));
		}
	}
	
	
	//获得物品列表---------
	public Dictionary<int, int> GetItemList(int itype)
	{
		Dictionary<int, int> flist = new Dictionary<int, int>();
		foreach(KeyValuePair<int, int> pair in itemList)
		{
			if(pair.Key/1000 == itype)
			{
				flist.Add(pair.Key, pair.Value);
			}
		}
		return flist;
	}

	public int GetItemCt(int itemID)
	{
		if(itemList.ContainsKey(itemID))
			return itemList[itemID];
		else
			return 0;
	}
	
	//---地图
	#region NodeEvents
	public TalroDor.int2 GetLevelScore(int levelID)
	{
		// A level not yet played gets a default int2 that is not stored.
		if(NodeStateList.ContainsKey(levelID))
			return NodeStateList[levelID];
		else
			return new TalroDor.int2();
	}

	/// <summary>
	/// The whole pair is replaced only when the new X is strictly higher, so Y follows the new
	/// score. With stored (2,1), a score of (3,0) replaces it and a score of (2,5) is ignored.
	/// </summary>
	public void SetLevelScore(int levelID, TalroDor.int2 score)
	{
		if(NodeStateList.ContainsKey(levelID))
		{
			if(NodeStateList[levelID].X < score.X)
				NodeStateList[levelID] = score;
		}
		else
			NodeStateList.Add(levelID, score);
	}

	public int LastPlayLevelID
	{
		get
		{
			return lastPlayLevelID;
		}
	}

	public int LastPassLevelID
	{
		get
		{
			return lastPassLevelID;
		}

		set
		{
			lastPassLevelID = value;
		}
	}
	
	/// <summary>
	/// The level counts as passed from the start; LevelEnd takes that back on a loss.
	/// </summary>
	public void LevelStart(int levelID)
	{
		lastPlayLevelID = levelID;
		lastPassLevelID = levelID;
	}

	/// <summary>
	/// Results below GameOverType.Win count as losses. Trace: start 7, lose gives temp 7, last
	/// passed -1 and one action point off; a second loss finds -1 and does nothing; a win then
	/// restores 7. The point is taken through the field, so ActPtUpdate is not raised.
	/// </summary>
	public void LevelEnd(int result)
	{
		if(result < (int)GameOverType.Win)//输了
		{
			if(lastPassLevelID != -1)
			{
				tempLevelID = lastPassLevelID;
				lastPassLevelID = -1;
				actionPt--;//输了消耗
			}
		}else
		{//赢
			if(tempLevelID != -1)
			{
				lastPassLevelID = tempLevelID;
				tempLevelID = -1;
			}
		}
	}
	#endregion
	
	//---条件判断
	public bool CheckCondition(OCondition[] cons)
	{
		// All conditions must hold; the loop stops at the first false, and an empty or null list
		// passes.
		if(cons == null || cons.Length == 0)
			return true;
		
		bool flag = true;
		for(int i = 0; i<cons.Length; i++)
		{
			OCondition co = cons[i];
			switch(co.WhichItem)
			{
			case CheckItem.CharaLv:
				flag = co.CheckMe(charaLvList[co.ItemParam]);
				break;
			// Only whether the node has any completed event is checked, not the event itself. A
			// negative ReqValue, like an unlisted CheckItem, leaves flag true from the previous
			// pass.
			case CheckItem.EventState:
				if(co.ReqValue > 0)	//condition: 1 having this item
					flag = completeEventList.ContainsKey(co.ItemParam);
				else if(co.ReqValue == 0) //condition: 0 not have this item
					flag = !completeEventList.ContainsKey(co.ItemParam);
				break;
			case CheckItem.ItemCount:
				if(itemList.ContainsKey(co.ItemParam))
					flag = co.CheckMe(itemList[co.ItemParam]);
				else
					flag = co.CheckMe(0);
				break;
			case CheckItem.Money:
				flag = co.CheckMe(Money);
				break;
            case CheckItem.NodeState:
			    // A node not yet played has no entry and counts as state 0.
			    flag = co.CheckMe(GetLevelScore(co.ItemParam).Y);
				break;
            case CheckItem.NodeMenuShowCt:
                flag = co.CheckMe(MapEvent.Me.NodeMenuShowCt);
                break;
			}
			
			if(!flag)
				return false;
		}
		return flag;
	}
	
	#endregion
	
	#region SAVE
	/// <summary>
	/// A read-once flag: reading it clears it, so only the first reader after a load sees true.
	/// </summary>
	public bool FlagShowSign
	{
		get
		{
			bool flag = flagShowSign;
			flagShowSign = false;
			return flag;
		}
	}
	
	#region --SAVE--
	public void LoadSave()
	{
		LoadSave(0);
	}
	
	public void LoadSave(int slot)//0Save 1Backup
	{
		// A new profile is created and written to slot 0 only when "s0Money" is absent, even when
		// slot 1 is requested; loading slot 0 then reads back what NewPlayer just saved.
		if(!PlayerPrefs.HasKey("s0Money"))
		{
			NewPlayer();
		}
		
		string sl = "s"+slot;
		// A slot never saved, such as a backup before any SaveBackup, leaves the player as it is.
		if(!PlayerPrefs.HasKey(sl+"Money"))
			return;
		
		// "pack" holds the bool's ToString text, so only the exact text "True" counts.
		isBuyFirstPacks = PlayerPrefs.GetString(sl+"pack") =="True";
		//--
		string desc;
		desc = PlayerPrefs.GetString(sl+"sign");
		signIn = GD.GetParas (desc).ToArray();
		
		Debug.Log ("sign in ok");
		
		desc = PlayerPrefs.GetString (sl+"liv");
		livenessList = GD.GetParas (desc).ToArray();
		Debug.Log ("live rate in ok");
		
		
		string[] dt = PlayerPrefs.GetString (sl + "Dt" ).Split(',');
		Debug.Log("ss from dt:" + dt);
		string[] ss;
		
		int _year = int.Parse (dt [0]);
		int _month = int.Parse (dt [1]);
		int _day = int.Parse (dt [2]);
		// The saved date is at midnight, so it is earlier than the current time on any later
		// moment of that day too.
		System.DateTime lastTime = new System.DateTime (_year, _month, _day);
		System.DateTime nowTime = System.DateTime.Now;
		
		Debug.Log ("TIme ok");

		if (lastTime < nowTime)
		{
			// The save comes from an earlier day. For example saved on day 3 and loaded on day 4,
			// signIn[1] and the liveness list reset and the prompt shows. Saved today, signIn[1]
			// keeps its value, and a nonzero value there gives no prompt.
			if(lastTime < nowTime.Date)//新的一天
			{
				//签到++ 重置周期
				signIn[1] = 0;
				//生命
				livenessList = new int[7];
			}
			if(signIn[1] == 0)
				flagShowSign = true;
			else
				flagShowSign = false;

		}
		else
		{
			flagShowSign = false;
		}

		Debug.Log ("sign set ok");
		
		money=PlayerPrefs.GetInt(sl+"Money");
		diamond=PlayerPrefs.GetInt(sl+"Diamond");
		actionPt=PlayerPrefs.GetInt(sl+"ActionPt");
		pickedChara=PlayerPrefs.GetInt(sl+"PickedChara");
		posNodeName=PlayerPrefs.GetString(sl+"MapPos");
		
		soundState=PlayerPrefs.GetInt(sl+"SoundState");
		soundEffectState=PlayerPrefs.GetInt(sl+"SoundEffectState");
		
		equipWeapon=PlayerPrefs.GetInt(sl+"EquipWeapon");
		//--武器
		weaponInfo = new int[4];
		weaponList = new List<WeaponInfo>();
		string wps = PlayerPrefs.GetString(sl+"Wps");
		// Weapons are separated by ';', each part parsed by WeaponInfo.
		ss = wps.Split(';');
		for(int i = 0; i< ss.Length;i++)
		{
			weaponList.Add(new WeaponInfo(ss[i]));
		}

		// Must be created before CompleteEvent is called below. The format is
		// "node,ev,ev;node,ev;", and the trailing ';' leaves an empty last part, which stops the
		// loop.
		completeEventList = new Dictionary<int, List<int>>();
		string evs = PlayerPrefs.GetString(sl+"Evc");
		if(evs!=string.Empty)
		{
			ss = evs.Split(';');
			for(int i = 0; i<ss.Length; i++)
			{
				if(ss[i]==string.Empty)
					break;

				List<int> ids = GD.GetParas(ss[i]);
				int nodeId = ids[0];
				for(int x=1; x<ids.Count;x++)
				{
					CompleteEvent(nodeId, ids[x]);
				}
			}
		}

		//等级
		charaExpList = new List<int>();
		charaLvList = new List<int>();
		charaEnhanceList = new List<int>();
		string expStr = PlayerPrefs.GetString (sl + "Ce");
		string enhanceStr = PlayerPrefs.GetString (sl + "Cen");
		//--解锁技能
		flagLanAwake = PlayerPrefs.GetInt(sl+"LA");

		ss = expStr.Split(',');
		string[] ss2;
		ss2 = enhanceStr.Split(',');
		// Exactly four characters are read. Levels are not stored but recomputed from experience
		// totals.
		for(int i = 0; i<4;i++)
		{
			int cur = int.Parse(ss[i]);
			charaExpList.Add( cur);
			charaLvList.Add( DataTransfer.ODB.GetCharaLevel(i, cur));
			
			charaEnhanceList.Add(int.Parse(ss2[i]));
		}
		
		string slots = PlayerPrefs.GetString(sl+"Sl");
		skillSlots = GD.GetParas(slots);
		
		skillLearned = new Dictionary<int, int>();
		string allSk = PlayerPrefs.GetString(sl+"As");
		skillLearned = GD.GetDicParas(allSk);
		
		allSk = PlayerPrefs.GetString(sl+"il");
		
		itemList = GD.GetDicParas(allSk);
		
		//---地图
		allSk = PlayerPrefs.GetString(sl+"nnl");
		newNodeList = GD.GetParas(allSk);
		allSk = PlayerPrefs.GetString(sl+"nsl");
		// Stored as a flat list of triples, level,X,Y, read three values per loop pass.
		NodeStateList = new Dictionary<int, TalroDor.int2>();
		if(allSk.Length>0)
		{
			ss = allSk.Split(',');
			for(int i = 0; i<ss.Length; i++)
			{
				int n1 = int.Parse(ss[i]);
				i++;
				int n2 = int.Parse(ss[i]);
				i++;
				int n3 = int.Parse(ss[i]);
				NodeStateList.Add(n1, new TalroDor.int2(n2, n3));
			}
		}
		allSk = PlayerPrefs.GetString(sl+"rsl");
		LineStateList = GD.GetDicParas(allSk);
		allSk = PlayerPrefs.GetString(sl+"psl");
		ParticleStateList = GD.GetParas(allSk);
		
		// Needs weaponList and equipWeapon loaded above; it also recomputes all derived stats.
		RefreshWeaponInfo();
	}
	
	public void SavePlayer()
	{
		SavePlayer(0);
	}
	
	public void SavePlayer(int slot)
	{
		string sl = "s"+slot;
		//time -- day
		PlayerPrefs.SetString(sl+"Dt", nowYear.ToString()+","+nowMonth.ToString()+","+nowDay.ToString());
		
		//money
		PlayerPrefs.SetInt(sl+"Money", money);
		PlayerPrefs.SetInt(sl+"Diamond", diamond);
		PlayerPrefs.SetInt(sl+"ActionPt", actionPt);
		
		PlayerPrefs.SetInt(sl+"PickedChara", pickedChara);
		PlayerPrefs.SetString(sl+"MapPos", posNodeName);
		PlayerPrefs.SetInt(sl+"SoundState", soundState);
		PlayerPrefs.SetInt(sl+"SoundEffectState", soundEffectState);
		PlayerPrefs.SetInt(sl+"EquipWeapon", equipWeapon);
		
		//write weapon
		int counti = weaponList.Count;
		// weaponList[0] is read without a check, so the list needs at least one weapon.
		string str = weaponList[0].Save();
		for(int i = 1; i<counti; i++)
		{
			str+=";"+weaponList[i].Save();
		}
		PlayerPrefs.SetString(sl+"Wps", str);

		counti = completeEventList.Count;
		str = string.Empty;
		if(counti>0)
		{
			foreach(KeyValuePair<int, List<int>> pair in completeEventList)
			{//nodeID, List<eventIDs>
				str += pair.Key.ToString()+",";
				str += GD.GetListStr(pair.Value);
				str += ";";
			}
		}
		PlayerPrefs.SetString(sl+"Evc", str);

		PlayerPrefs.SetString(sl+"pack", isBuyFirstPacks.ToString());

		//signIn
		List<int> ilist = new List<int>(signIn);
		str = GD.GetListStr(ilist);
		PlayerPrefs.SetString(sl+"sign", str);

		List<int> lilist = new List<int>(livenessList);
		str = GD.GetListStr(lilist);
		PlayerPrefs.SetString(sl+"liv", str);

		str = GD.GetListStr(charaExpList);
		PlayerPrefs.SetString(sl+"Ce", str);

		str = GD.GetListStr(charaEnhanceList);
		PlayerPrefs.SetString(sl+"Cen", str);

		PlayerPrefs.SetInt(sl+"LA", flagLanAwake);

		str = GD.GetListStr(skillSlots);
		PlayerPrefs.SetString(sl+"Sl", str);

		str = GD.GetDicStr (skillLearned);
		PlayerPrefs.SetString(sl+"As", str);

		str = GD.GetDicStr (itemList);
		PlayerPrefs.SetString(sl+"il", str);

		str = GD.GetListStr (newNodeList);
		PlayerPrefs.SetString(sl+"nnl", str);
		str = string.Empty;
		if(NodeStateList.Count>0)
		{
			foreach(KeyValuePair<int, TalroDor.int2> pair in NodeStateList)
			{
				// For example {0:(0,0), 1:(2,1)} writes "0,0,0,1,2,1" once the trailing comma is
				// cut off.
				str += string.Format("{0},{1},{2},", pair.Key, pair.Value.X, pair.Value.Y);
			}
			str = str.Substring(0, str.Length-1);
		}
		PlayerPrefs.SetString(sl+"nsl", str);
		str = GD.GetDicStr (LineStateList);
		PlayerPrefs.SetString(sl+"rsl", str);
		str = GD.GetListStr (ParticleStateList);
		PlayerPrefs.SetString(sl+"psl", str);

		// Flushes the PlayerPrefs keys to storage.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Sets up a starting profile: four characters at level 1 with no experience, two weapons, one
	/// empty skill slot, skill 5000, three inventory entries and map nodes 0 and 1. SavePlayer then
	/// writes it to slot 0.
	/// </summary>
	public void NewPlayer()
	{
		money = 100;
		diamond = 100;
		actionPt = 10;
		pickedChara = 0;


		posNodeName = "S1Village1";

		soundState = 1;
		soundEffectState = 1;
		
		isBuyFirstPacks = false;
		
		weaponList = new List<WeaponInfo>();
		weaponList.Add(new WeaponInfo("0,1,0,0,0,0"));
		weaponList.Add(new WeaponInfo("1,1,0,0,0,0"));

		completeEventList = new Dictionary<int, List<int>>();

		charaExpList = new List<int>();
		charaEnhanceList = new List<int>();

		charaLvList = new List<int>();
		for(int i = 0; i<4;i++)
		{

			charaExpList.Add(0);
			charaEnhanceList.Add(0);
			charaLvList.Add(1);
		}
		flagLanAwake = 0;
		
		skillSlots = new List<int>();
		skillSlots.Add(-1);
		
		skillLearned = new Dictionary<int, int>();
		skillLearned.Add(5000, 1);//std smash
		
		signIn = new int[2];
		livenessList = new int[7];
		
		itemList = new Dictionary<int, int>();
		itemList.Add(1, 5);
		itemList.Add(2, 3);
		itemList.Add(4, 1);
		
		equipWeapon = 0;
		// Allocated before RefreshWeaponInfo, which writes into it.
		weaponInfo = new int[4];
		RefreshWeaponInfo();
		
		
		//---地图
		newNodeList = new List<int>();
		NodeStateList = new Dictionary<int, TalroDor.int2>();
		NodeStateList.Add(0, new TalroDor.int2(0, 0));
		NodeStateList.Add(1, new TalroDor.int2(0, 0));
		
		//---路线
		LineStateList = new Dictionary<int, int>();
		LineStateList.Add(0, 1);
		
		//---
		ParticleStateList = new List<int>();

		Debug.Log("+++++++++++++++++++ TD set level 1");
		TDGAAccount.setLevel(1);
		// Uses GameMgr.Me during Awake, so that instance has to exist by then.
		GameMgr.Me.ResetGuide();
		SavePlayer();
	}
	
	//备份的文件
	public void SaveBackup()
	{
		// Writes every key under "s1"; LoadBackup reads the same keys and leaves the player
		// unchanged if no backup exists yet.
		SavePlayer(1);
	}
	
	public void LoadBackup()
	{
		LoadSave(1);
	}
	
	#endregion
	
	#endregion
	
	//----Focus
	void OnApplicationFocus(bool flag)
	{
		// Losing focus saves to slot 0, as quitting does.
		if(!flag)
		{
			SavePlayer();

			//TalkingData
			TalkingDataGA.onKill();
			Debug.Log("Save ok focus");
		}
	}
	
	void OnApplicationQuit()
	{
		SavePlayer();


		//TalkingData
		TalkingDataGA.onKill();

		Debug.Log("Save ok quit");
	}
}
