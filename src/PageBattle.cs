/*
 * Drives the battle HUD, which is a single instance stored in a static field. It shows the
 * player's HP and stamina bars. A slower bar trails the HP bar, and both bars blink when low. It
 * works out the score multiplier from the combo, kill, triple-kill and skill bonuses, and runs
 * skill cooldown masks and timed skill effects. It also lends out pooled enemy HP bars. Awake must
 * run before the static UpdateHP or UpdateStamina, because both read the stored instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 战斗时显示的页面
/// </summary>
public class PageBattle : Page {
	/// <summary>
	/// Assigned in Awake. The static methods below read it.
	/// </summary>
	private static PageBattle me = null;
	/// <summary>
	/// 取得自身实体
	/// </summary>
	public static PageBattle Me {
		get {
			return PageBattle.me;
		}
	}
	public override PageTypes PageEnum {
		get {
			return PageTypes.Battle;
		}
	}
	/// <summary>
	/// 角色图标
	/// </summary>
	public Image CharaIcon;
	/// <summary>
	/// 角色血量
	/// </summary>
	public BarFiller hpBar;
	/// <summary>
	/// 角色能量
	/// </summary>
	public BarFiller staminaBar;

	public Image slowDownBar;
	public Image BarColorFill;
	public Image BarHpColorFill;

	/// <summary>
	/// 章节显示
	/// </summary>
	public Image Chapter;
	/// <summary>
	/// 杀敌数显示
	/// </summary>
	public Image KillCount;
	/// <summary>
	/// 连击数显示
	/// </summary>
	public Image ComboCount;
	/// <summary>
	/// 暂停按钮
	/// </summary>
	public Button PauseBtn;
	/// <summary>
	/// 怒气按钮
	/// </summary>
	public Image RageBtn;
	/// <summary>
	/// 怒气按钮带有火焰的背景
	/// </summary>
	public GameObject RageBg;
	/// <summary>
	/// 怒气按钮的帧图
	/// </summary>
	public Sprite[] RageSprites;
	/// <summary>
	/// 连击新手提示
	/// </summary>
	public FlashAniShower comboItem;
	/// <summary>
	/// 连杀新手提示
	/// </summary>
	public FlashAniShower killItem;
	/// <summary>
	/// 总积分
	/// </summary>
	public float ScoreRate = 0;
	/// <summary>
	/// 连击加权
	/// </summary>
	public int ComboAddition;
	/// <summary>
	/// 连杀加权
	/// </summary>
	public double KillAddition;
	/// <summary>
	/// 三连杀加权
	/// </summary>
	public int TripleKill = 0;
	/// <summary>
	/// 积分显示
	/// </summary>
	public NumShower ScoreNum;
	/// <summary>
	/// Prefab that AddHpBar instantiates for the enemy HP bar pool.
	/// </summary>
	public GameObject BattleHpBar;
	/// <summary>
	/// Parallel to liveFlags: liveFlags[i] is true while hpBars[i] is lent out through GetHpBar.
	/// </summary>
	List<BarFiller> hpBars;
	List<bool> liveFlags;
	/// <summary>
	/// x is the elapsed time and y the length of the triple-kill window. ChangeTripleKill sets y to
	/// 3 seconds, and ChangeKillAddition puts x back to 0, which extends a window already running.
	/// </summary>
	Vector2 TripleTime=Vector2.zero;

	public Image[] skillIcon;
	public ParticleSystem[] effect;
	public Image[] skillMask;
	public SpriteFrameAni[] skillAni;
	/// <summary>
	/// Non-zero only while skill 5007 is active. GetScoreRate adds it to the multiplier.
	/// </summary>
	float skillAddition = 0;

	/// <summary>
	/// x starts above y, so the rage frame animation stays idle until the first Space release sets
	/// x to 0. After that, x is put back to 0 on each frame step, so the animation keeps cycling
	/// every 0.1 s.
	/// </summary>
	private Vector2 timeRage=new Vector2(0.2f,0.1f);
	Vector2 timeHpBlink = new Vector2(0f,0.1f);
	/// <summary>
	/// Indexed by colorCt&gt;&gt;1: colorCt runs 0..4, giving indices 0,0,1,1,2, so each colour
	/// holds for two steps.
	/// </summary>
	Color[] cCircle=new Color[]{new Color(0.9f,1f,0f),new Color(0.3f,0.95f,0f),new Color(1f,1f,0f)};
	Color[] blinkCircle=new Color[]{Color.red,Color.red,Color.white};
	#region 积分计算
	/// <summary>
	/// 改变积分信息
	/// </summary>
	/// <param name="score">Score.</param>
	public void ScoreChange(int score){
		ScoreNum.numTex.text=score.ToString();
		ScoreNum.SetNewValue(score);
		ScoreNum.BigAni();
	}

	/// <summary>
	/// 新连击增加的加权
	/// </summary>
	public void ChangeComboAddition(){
		// Integer division by 10: a combo text of "19" gives 20/10 = 2, and any combo below 9
		// gives 0. The text must parse as an int.
		ComboAddition=(int.Parse(comboItem.Num.text)+1)/10;
	}

	/// <summary>
	/// 每杀一个敌人增加的加权
	/// </summary>
	public void ChangeKillAddition(){
		// A kill text of "3" gives 1 + 2/10 = 1.2.
		KillAddition=1f+(double.Parse(killItem.Num.text)-1)/10;
		TripleTime.x=0;
	}

	/// <summary>
	/// 三连杀的加权
	/// </summary>
	public void ChangeTripleKill(){
		// Every call starts another TripleCount. All of them share TripleTime, so the first to
		// finish zeroes TripleKill.
		TripleKill++;
		TripleTime=new Vector2(0,3f);
		StartCoroutine(TripleCount());
	}

	/// <summary>
	/// 三连杀时间到，清空
	/// </summary>
	public void ClearTripleKill(){
		TripleKill=0;
	}

	/// <summary>
	/// 获得积分
	/// </summary>
	/// <returns>The score rate.</returns>
	public float GetScoreRate(){
		// Example: kill 1.2, combo 2 and triple 1 give 4.2, shown as "x4.2". A skill bonus of 0.5
		// is then shown separately and brings the return value to 4.7.
		ScoreRate=(float)(KillAddition+ComboAddition+TripleKill);
		comboItem.scoreRate.text = "x"+ScoreRate.ToString();
		ScoreRate+=skillAddition;
		if (skillAddition == 0) comboItem.scoreRate2.text = string.Empty;
		else				    comboItem.scoreRate2.text = "x" + skillAddition.ToString();
		Debug.Log ("ComboAddtion:" + ComboAddition + ",TripleKil:" + TripleKill);
		return ScoreRate;
	}

	IEnumerator TripleCount(){
		// Adds one frame's delta per wait, so the loop ends about 3 seconds after x was last
		// reset.
		while (TripleTime.x < TripleTime.y) {
			TripleTime.x+=Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		ClearTripleKill();
	}
	#endregion
	#region 技能
	public void UseSkill(int index) {
		// The slot holds a skill ID, and the skill list maps that ID to a level. The skill data's
		// cooldown and duration are both in hundredths of a second.
		int skillID = PlayerInfo.Me.GetSkillSlotInfo()[index];
		int level = PlayerInfo.Me.GetSkillList()[skillID];
		int[] skillDatas = DataTransfer.ODB.GetSkillDatas(skillID, level);
		// Two independent coroutines run: one holds the skill effect for its duration and one
		// drives the slot's cooldown mask. A cooldown of 500 becomes 5 seconds.
		StartCoroutine(SkillTime(skillDatas));
		StartCoroutine(SkillBtnEffect(index, skillDatas[DataTransfer.SkillAttributeTable.ColCD] * 0.01f));
		StageMgr.Me.SkillCounter++;
	}
	/// <summary>
	/// Shows the mask and pauses the slot's frame animation. It shrinks the mask fill from 1 toward
	/// 0 over cd seconds, then hides the mask and resumes the animation.
	/// </summary>
	IEnumerator SkillBtnEffect(int index,float cd) {
		skillMask[index].gameObject.SetActive(true);
		skillAni[index].enabled = false;
		effect[index].Play();
		float useTime = 0f;
		while (useTime <= cd) {
			skillMask[index].fillAmount = 1 - useTime / cd;
			yield return null;
			useTime += Time.deltaTime;
		}
		skillMask[index].gameObject.SetActive(false);
		skillAni[index].enabled = true;
	}
	/// <summary>
	/// Starts the effect tied to the skill id and waits for the duration. When the wait ends, only
	/// that skill's effect is reset, so another skill still running keeps its own.
	/// </summary>
	IEnumerator SkillTime(int[] datas) {
		// Called with true before the effect starts and with false after the wait, so the stage
		// applies and removes the skill's data in pairs.
		PlayerInfo.Me.UseSkillInStage(datas, true);
		float time = datas[DataTransfer.SkillAttributeTable.ColDuration] * 0.01f;
		int id = datas[DataTransfer.SkillAttributeTable.ColSkillID];
		// Only these five ids get extra effects. For 5007, a factor of 50 becomes a score bonus of
		// 0.5. The ending switch undoes exactly what each case started.
		switch (id) {
			case 5001:
				PlayerCharaV2.Me.Invincible(time);
				isOutLine = true;
				StartCoroutine(OutLine());
				break;
			case 5003:
				PlayerCharaV2.Me.jiansheng.Play(true);
				break;
			case 5004:
				PlayerCharaV2.Me.guijia.Play();
				break;
			case 5006:
				PlayerCharaV2.Me.isSpCost = false;
				StartCoroutine(Highlight());
				break;
			case 5007:
				skillAddition = datas[DataTransfer.SkillAttributeTable.ColFactor] * 0.01f;
				break;
		}
		yield return new WaitForSeconds(time);
		PlayerInfo.Me.UseSkillInStage(datas, false);
		switch (id) {
			case 5001:
				isOutLine = false;
				break;
			case 5003:
				PlayerCharaV2.Me.jiansheng.Stop(true);
				break;
			case 5004:
				PlayerCharaV2.Me.guijia.Stop();
				break;
			case 5006:
				PlayerCharaV2.Me.isSpCost = true;
				break;
			case 5007:
				skillAddition = 0;
				break;
		}
	}
	/// <summary>
	/// Lasts while isSpCost stays false, that is, until skill 5006 ends. The modulo-and-fold maps
	/// time to a 0..1..0 ramp; at speed 8 one white-black-white cycle takes 2/8 = 0.25 s.
	/// </summary>
	IEnumerator Highlight() {
		float rate;
		float useTime = Time.time;
		float speed = 8;
		while (!PlayerCharaV2.Me.isSpCost) {
			rate = (speed * (Time.time - useTime)) % 2;
			if (rate > 1) rate = 2 - rate;
			BarColorFill.color = Color.Lerp(Color.white,Color.black,rate);
			yield return null;
		}
		BarColorFill.color = Color.white;
	}
	bool isOutLine;
	/// <summary>
	/// Loops while isOutLine is set by skill 5001. The rim thickness ping-pongs between 0 and 0.1
	/// with a 0.5 s period. On exit the rim goes back to black at 0.0125.
	/// </summary>
	IEnumerator OutLine() {
		Material mat = PlayerCharaV2.Me.smr.material;
		mat.SetColor("_RimColor", Color.yellow);
		float rate;
		float useTime = Time.time;

		float speed = 4;
		while (isOutLine) {
			rate = (speed * (Time.time - useTime)) % 2;
			if (rate > 1) rate = 2 - rate;
			float thick = Mathf.Lerp(0, 0.1f, rate);
			mat.SetFloat("Thick", thick);
			yield return null;
		}
		mat.SetColor("_RimColor", Color.black);
		mat.SetFloat("Thick", 0.0125f);
	}
	#endregion
	#region 血条
	/// <summary>
	/// 取得血条
	/// </summary>
	/// <returns>The hp bar.</returns>
	public BarFiller GetHpBar(){
		// Reuses the first free bar. When all are lent out, AddHpBar appends one at index
		// totalBar, which this then marks as lent out.
		int totalBar = liveFlags.Count;
		for (int i = 0; i < totalBar; i++) {
			if(!liveFlags[i]){
				liveFlags[i]=true;
				hpBars[i].SetTo(1.1f);
				hpBars[i].ResetMe();
				return hpBars[i];
			}
		}
		AddHpBar();
		liveFlags[totalBar]=true;
		return hpBars[totalBar];
	}

	/// <summary>
	/// New bars start free and parked at x -2000, the same spot ReturnHpBar moves returned bars to.
	/// </summary>
	void AddHpBar(){
		GameObject gm = GameObject.Instantiate(BattleHpBar);
		BarFiller hp = gm.GetComponent<BarFiller>();
		hpBars.Add(hp);
		liveFlags.Add(false);
		hp.transform.SetParent(this.transform);
		hp.transform.localScale = new Vector3(1.5f,1.5f,1);
		hp.Pos = new Vector3(-2000f,0f,0f);
		hp.SetTo(1.1f);
		hp.ResetMe();
	}

	/// <summary>
	/// 归还血条
	/// </summary>
	/// <param name="hp">Hp.</param>
	public void ReturnHpBar(BarFiller hp){
		// Scans every entry without stopping, so every slot holding that bar is freed.
		for(int i=0;i<hpBars.Count;i++){
			if(hpBars[i]==hp){
				liveFlags[i]=false;
				hpBars[i].Pos=new Vector3(-2000,0,0);
			}
		}
	}
	#endregion
	#region 状态栏
	/// <summary>
	/// 显示杀敌提示
	/// </summary>
	/// <param name="ct">Ct.</param>
	public void ShowKill(int ct){
		killItem.Play();
	}

	/// <summary>
	/// 显示连击提示
	/// </summary>
	/// <param name="combo">Combo.</param>
	public void ComboUp(int combo){
		comboItem.AddCombo(combo);
	}

	/// <summary>
	/// 连击结束
	/// </summary>
	public void EndCombo(){
		comboItem.Hide();
	}

	/// <summary>
	/// Index into RageSprites, cycling 0..3.
	/// </summary>
	int frame;
	int colorCt=0;
	int colorBlink=0;
	/// <summary>
	/// me is set first because UpdateHP and UpdateStamina, called below, go through it. Six enemy
	/// bars are pre-built.
	/// </summary>
	void Awake(){
		me=this;
		InitMe();
		comboItem.Hide();
		killItem.Hide();
		hpBars = new List<BarFiller>();
		liveFlags = new List<bool>();
		for(int i=0;i<6;i++){
			AddHpBar();
		}

		UpdateHP(0.9999f);
		UpdateStamina(0.9999f);
		slowDownBar.fillAmount=1;
		// UpdateHP just set newMt to 0.9999. Setting both values to 1 keeps the slowdown bar from
		// starting its trailing fall.
		nowMt=1;
		newMt=1;

		int layerUi = LayerMask.NameToLayer("UI");
		RectTransform tmItems = new GameObject("UseOfItems", typeof(RectTransform)).transform as RectTransform;
		tmItems.gameObject.layer = layerUi;
		tmItems.SetParent(rttm);
		tmItems.localScale = Vector3.one;

		int index = 0;
		foreach(int id in PageLevelInfo.Me.itemPicked) {
			Image img = new GameObject("item", typeof(Image)).GetComponent<Image>();
			img.gameObject.layer = layerUi;
			RectTransform rtItem = img.rectTransform;
			rtItem.SetParent(tmItems);
			rtItem.localScale = Vector3.one;
			img.sprite = PlayerInfo.Me.GetItemIcon(id);
			rtItem.sizeDelta = new Vector2(70,70);
			// Picked items sit in a row 70 px apart from x -730, so the third item is at x -590.
			rtItem.localPosition = new Vector3(-730+70*index,500,0);
			rtItem.SetAsLastSibling();
			index++;
		}

		List<int> id_pick = PlayerInfo.Me.GetSkillSlotInfo();
		for(int i = 0 ; i < id_pick.Count ; i++) {
			// Slots holding -1, 5000, 5002 or 5005 get no icon. skillIcon needs at least as many
			// entries as there are slots.
			if (id_pick[i] !=-1 && id_pick[i] != 5000 && id_pick[i] != 5002 && id_pick[i] != 5005) {
				skillIcon[i].gameObject.SetActive(true);
				skillIcon[i].sprite = PlayerInfo.Me.GetItemIcon(id_pick[i]);
			}
		}

	}

	/// <summary>
	/// 更新血条显示
	/// </summary>
	/// <param name="rate">Rate.</param>
	public static void UpdateHP(float rate){
		// newMt is the target that Update's slowdown bar trails down to. The colours are reset
		// only above 0.2; below that, Update's blinking owns them.
		newMt=rate;
		me.hpBar.SetTo(rate);
		me.hpBar.Bar.color=Color.white;
		if(rate>0.2f)
		{
			me.BarHpColorFill.color=Color.white;
			me.BarColorFill.color=Color.white;
		}
	}
	public static void ResetMt()
	{
		nowMt=1f;
		newMt=1f;
	}
	/// <summary>
	/// 更新能量条显示
	/// </summary>
	/// <param name="rate">Rate.</param>
	public static void UpdateStamina(float rate){
		me.staminaBar.SetTo(rate);
	}
	/// <summary>
	/// nowMt is the displayed slowdown fill and newMt the target. Both are static, so ResetMt and
	/// UpdateHP work without the instance.
	/// </summary>
	static float nowMt,newMt;
	void Update(){
		SizeUpdate();
		if(Input.GetKeyUp(KeyCode.Space)){
			timeRage.x=0;
			frame=0;
			RageBtn.sprite=RageSprites[frame];
			RageBg.SendMessage("Run");
			RageBg.transform.localScale=new Vector3(3f,3f,3f);
		}
		if(timeRage.x<timeRage.y){
			timeRage.x+=Time.deltaTime;
			if(timeRage.x>timeRage.y){
				timeRage.x=0;
				frame++;
			 	if(frame==4)frame=0;
				RageBtn.sprite=RageSprites[frame];
			}	
		}

		// Falls 0.25 per second and only moves down. Going from 1 to 0.6 takes 1.6 s. If HP rises
		// above nowMt, the bar holds until HP drops below it again.
		if(newMt<nowMt)
		{
			nowMt-=Time.deltaTime*0.25f;
			slowDownBar.fillAmount=nowMt;	
		}

		// Steps through the colours once per frame while the fill is under 0.2. The else branch
		// also overrides any colour Highlight set.
		if(BarColorFill.fillAmount<0.2f){

			BarColorFill.color=cCircle[colorCt>>1];
			colorCt++;
			if(colorCt>4)
			{
				colorCt=0;
			}		
		}
		else BarColorFill.color=Color.white;
		if(hpBar.Bar.fillAmount<0.2f){
			timeHpBlink.x+=Time.deltaTime;
			// Steps every 0.1 s. Subtracting y keeps the leftover time so the rhythm doesn't
			// drift. The colour order is red for four steps, then white for one.
			if(timeHpBlink.x>timeHpBlink.y)
			{
				BarHpColorFill.color=blinkCircle[colorBlink>>1];
				colorBlink++;
				if(colorBlink>4)
				{
					colorBlink=0;
				}		
				timeHpBlink.x-=timeHpBlink.y;
			}
		}
	}

	/// <summary>
	/// 暂停按钮点击
	/// </summary>
	public void Pause(){
		// The pause menu is added on top of this page rather than replacing it.
		StageMgr.Me.PlayMe();
		UiMgr.Me.ShowPage(PageTypes.PauseMenu,PageShiftType.Add);
	}
	#endregion
}
