/*
 * Runs one battle stage. StartStage loads the stage's timed action list, builds the background,
 * spawns the player and pre-spawns pooled enemies. While playing, Update advances a frame counter
 * at a fixed step, and each step the NowFrame setter spawns enemies whose action frame matches and
 * clears those whose start frame lies ahead. Once the frame passes maxFrame with no enemies left,
 * it starts the end timer. CheckAttack tests player strokes against every pooled enemy, and
 * GameOver turns a result code into a star rating and the next page; while not playing, Update
 * works as a stage editor whose edits go to both actList and DataTransfer.ODB.
 */
using UnityEngine;
using System.Collections.Generic;

// battle mgr control stage : created when start and destroyed when end battle
public class StageMgr: MonoBehaviour {
	/// <summary>
	/// Set in Awake and read through Me; EndStage destroys the object without clearing this field.
	/// </summary>
	private static StageMgr me;

	// subbehaviors
	protected PlayerCharaV2 player;
	/// <summary>
	/// Enemies pooled by type code; dead enemies stay in their list so SpawnEnemy can reuse one of
	/// the same type instead of instantiating a prefab.
	/// </summary>
	protected Dictionary<int, List<Enemy>> enemyList;
	/// <summary>
	/// Raised by SpawnEnemy and lowered by RemoveEnemy; the NowFrame setter arms the end timer only
	/// when it is zero.
	/// </summary>
	protected int nowEnemyCount;
	/// <summary>
	/// The stage's timed spawn actions; the NowFrame setter scans all of them on every frame step
	/// for a Frame equal to nowFrame.
	/// </summary>
	protected List<DataTransfer.StageAction> actList;
	protected GameObject sceneBg;

	// batle related
	public BulletMgr bulletMgr;
	protected int stageTime;
	/// <summary>
	/// GameOver stores 11 to 13 for a cleared stage by star rating, and Update turns 4 into 2 once
	/// the revive delay has run.
	/// </summary>
	protected int gameResult = 0; //0:nothing 1:c 2:a 3:s 4:over
	protected int killCounter = 0;
	protected int killGainExp = 0;
	protected int killGainMoney = 0;
	protected int stageScore = 0;
	protected int maxCombo = 0;
	protected int skillCounter = 0;
	protected int superSkillCounter = 0;
	/// <summary>
	/// x counts elapsed seconds toward y; Update uses it as the slow-down timer before the revive
	/// page while gameResult is 4.
	/// </summary>
	protected Vector2 timeLeave = new Vector2(0f, 0f);

	// stage frame ener
	protected Vector2 timeFrame;
	protected int nowFrame = 0; // 30 frame per sec
	/// <summary>
	/// End-of-stage delay, x elapsed and y target in seconds; it starts at (0,0), so nothing fires
	/// until the NowFrame setter sets y to 1 after maxFrame with all enemies gone.
	/// </summary>
	protected Vector2 timeEnd = new Vector2(0f, 0f);
	protected bool flagKillBoss = false;
	// attack record
	protected int hitCt = 0;
	/// <summary>
	/// preDamage and hitCt add up the damage AddPreHit predicts, and how many such hits there were,
	/// across CheckAttack calls until PerformAttack resets them.
	/// </summary>
	protected int preDamage = 0;
	// data
	protected int maxFrame = 0; // 30 frame per sec
	protected int nowStageIndex; // index
	protected int nowNodeID; // id
	protected int nowActIndex;
	/// <summary>
	/// Filled by ODB.LoadStage; AddEnemy and AddEnemyNew increment it to give each new action its
	/// ID.
	/// </summary>
	protected int lastID;
	protected bool flagPlaying = false;
	protected bool flagActEnd = false;
	// mod time
	protected float stageStartTime;
	protected Enemy selectEnemy;
	protected bool flagEditMode;
	/// <summary>
	/// Maps StageAction.Action codes to handlers for DoAction; Awake registers only code 0,
	/// SpawnEnemy.
	/// </summary>
	protected Dictionary<int, ActionCall> actionCalls;
	// prop rate
	protected float pExpRate;
	protected float pAtkRate;
	protected float pDefRate;
	protected float pHpRate;
	protected float pStaminaRate;
	protected float pRageRate;
	// trash
	protected int trashDirect;
	/// <summary>
	/// trashDirect and trashRot are re-rolled by the NowFrame setter every 30 frames and read
	/// through TrashDirect and TrashRot.
	/// </summary>
	protected Vector3 trashRot;
	// skill data
	protected float parryHitFactor = -1f;

	// delegate
	protected delegate void ActionCall(DataTransfer.StageAction ac);

	public static StageMgr Me
	{
		get{return me;}
	}

	// player
	public float PlayerState
	{
		get{return player.FreeStateValue;}
	}
	public Vector3 PlayerPos {
		get { return player.CenterPos; }
	}
	public Bounds PlayerBound {
		get { return player.BBox; }
	}
	public void PlayerHit(int damage)
	{
		if (player.Live) {
			player.GetHit (damage);
		}
	}
	/// <summary>
	/// Unlike the overload above, this one calls GetHit even when the player is not Live.
	/// </summary>
	public void PlayerHit(int damage, Vector3 forceDir)
	{
		player.GetHit (damage, forceDir);
	}
	public void PlayerHitCombo(int damage)
	{
		if (player.Live) {
			player.GetComboHit (damage);
		}
	}
	public void GrabPlayer(Transform gtm)
	{
		player.GrabMe (gtm);
	}
	public void FreezePlayer(bool flagNeedForce)
	{
		player.FlagNeedForce = flagNeedForce;
		player.FreezeMe ();
	}
	public void ReleasePlayer()
	{
		player.ReleaseMe ();
	}
	public int PlayerGrabStep
	{
		get{ return player.GrabStep; }
	}

	// stage loader
	public int TotalStageCount
	{
		get{ return DataTransfer.ODB.NowStageCount; }
	}
	public int NowStageIndex
	{
		get{ return nowStageIndex; }
	}
	public int NowNodeID
	{
		get{ return nowNodeID; }
	}

	/// <summary>
	/// Reloads a stage at the player's current map node: enemies, background and player are torn
	/// down before StartStage builds them again.
	/// </summary>
	public void LoadStage(int index) {

		// Reports the stage index as an analytics event; TalkingDataGA.onEvent does nothing when
		// its SDK object is null.
		TalkingDataGA.onEvent("Battle", new string[]{"Battle"}, new string[]{index.ToString()});

		Debug.Log ("StageIndex:" + index);
		// clear if needed
		ClearStage ();
		if (sceneBg != null) {
			Destroy (sceneBg);
		}
		// StartStage spawns a new player, so a reload drops the old one.
		if (player != null) {
			player.DestroyMe ();
		}
		// start new stage
		StartStage (PlayerInfo.Me.PosNode.ID, index);
	}

	public void StartStage(int nodeID, int index)
	{
		// reset sth.
		ResPool.Me.PrepareBattle ();
		nowFrame = 0;
		nowActIndex = 0;
		// Clamps index into 1..NowStageCount; for example, with 10 stages, 0 becomes 1 and 12
		// becomes 10.
		if (index < 1) {
			index = 1;
		}
		if (index > DataTransfer.ODB.NowStageCount) {
			index = DataTransfer.ODB.NowStageCount;
		}
		nowStageIndex = index;
		nowNodeID = nodeID;
		// Also writes lastID, which AddEnemy and AddEnemyNew continue from when they create new
		// actions.
		actList = DataTransfer.ODB.LoadStage(index, out lastID);
		flagActEnd = false;
		// Going through the StageTime setter also recomputes maxFrame and writes the time back to
		// ODB.
		StageTime = DataTransfer.ODB.NowStageTime;
		// creat scene
		sceneBg = Instantiate(Resources.Load<GameObject>("Levels/" + DataTransfer.ODB.NowStageBg));
		sceneBg.transform.localPosition = Vector3.zero;
		// over
		SpawnPlayer ();
		gameResult = 0;
		selectEnemy = null;
		flagPlaying = true;
		// timeLeave (1,0) marks the leave timer as already finished, so Update's revive countdown
		// stays idle.
		timeLeave.x = 1f;
		timeLeave.y = 0f;
		killCounter = 0;
		maxCombo = 0;
		skillCounter = 0;
		superSkillCounter = 0;
		nowEnemyCount = 0;
		PlayerInfo.Me.LevelStart (index);

		// prefab
		Dictionary<int, int> prefabCalc = new Dictionary<int, int> ();
		// Counts actions per enemy type code so that each type can be pre-spawned.
		for (int i = 0; i < actList.Count; i++) {
			if (!prefabCalc.ContainsKey(actList[i].TypeCode)) {
				prefabCalc.Add(actList[i].TypeCode, 1);
			}
			else {
				prefabCalc[actList[i].TypeCode]++;
			}
		}
		// pre spawn enemy
		foreach (KeyValuePair<int, int> kv in prefabCalc) {
			int spawnCount = kv.Value;
			// At most five enemies per type are pre-spawned; for example, 8 actions of type 3 give
			// 5 pooled enemies, and SpawnEnemy instantiates more later if all of them are live.
			if (spawnCount > 5) {
				spawnCount = 5;
			}
			for (int i = 0; i < spawnCount; i++) {
				AddPreEnemy (kv.Key);
			}
		}

		// bullet
		bulletMgr.BattleStart ();
		// Restarts the frame accumulator so the first step comes a full timeFrame.y after the
		// start.
		timeFrame.x = 0f;
		GameMgr.Me.ShowGuide(GuideStep.GuideBattleMove);
	}

	/// <summary>
	/// Starts an empty stage in ODB for editing: IDs and counters are reset, the action list is
	/// emptied and all enemies are removed, while the background and player stay.
	/// </summary>
	public void NewStage()
	{
		nowStageIndex = DataTransfer.ODB.CreateStage ();
		lastID = 0;
		nowActIndex = 0;
		nowFrame = 0;
		flagActEnd = false;
		actList.Clear ();
		ClearStage ();
	}

	public void ClearStage()
	{
		// The list is dropped, so the enemies' objects go with it.
		foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
			for (int i = 0; i < kv.Value.Count; i++) {
				kv.Value [i].ClearMe ();
				kv.Value [i].DestroyMe ();
			}
		}
		enemyList.Clear ();
		nowEnemyCount = 0;
	}

	public int StageTime
	{
		get{ return stageTime; }
		set{
			stageTime = value;
			// maxFrame is the stage length in frame steps; for example, 60 seconds with a
			// FrameRate of 30 gives 1800. nowFrame is clamped so it never lies past the new end.
			maxFrame = stageTime * GD.FrameRate;
			if (nowFrame > maxFrame) {
				nowFrame = maxFrame;
			}
			DataTransfer.ODB.ChangeStageTime (stageTime);
		}
	}

	public float StageHpRate
	{
		get{return DataTransfer.ODB.NowStageHP;}
	}
	public float StageAtkRate
	{
		get{return DataTransfer.ODB.NowStageAtk;}
	}
	public float StageDefRate
	{
		get{return DataTransfer.ODB.NowStageDef;}
	}
	public int StageExp
	{
		get{ return DataTransfer.ODB.NowStageExp;}
	}
	public int StageMoney
	{
		get{ return DataTransfer.ODB.NowStageMoney;}
	}

	public int StageStar2Score
	{
		get{ return DataTransfer.ODB.NowStageStar2Score;}
	}
	public int StageStar3Score
	{
		get{ return DataTransfer.ODB.NowStageStar3Score;}
	}

	public int GameResult
	{
		get{return gameResult;}
		set{ gameResult = value;}
	}

	public int KillCounter
	{
		get{return killCounter;}
	}

	public int KillGainExp
	{
		get{return killGainExp;}
	}

	public int KillGainMoney
	{
		get{return killGainMoney;}
	}

	public int StageScore
	{
		get{ return stageScore;}
	}

	public void AddKillCount(int enemyType)
	{
		killCounter++;
		int[] enemyStat = DataTransfer.ODB.GetEnemyData (enemyType);
		// Base exp, money and score, each scaled and floored.
		killGainExp += Mathf.FloorToInt (enemyStat[DataTransfer.EnemyTable.ColExp] * DataTransfer.ODB.NowStageExpRate);
		killGainMoney += Mathf.FloorToInt (enemyStat[DataTransfer.EnemyTable.ColMoney] * DataTransfer.ODB.NowStageMoneyRate);
		PageBattle.Me.ShowKill (killCounter);
		PageBattle.Me.ChangeKillAddition ();
		PageBattle.Me.ChangeComboAddition ();
		// The score uses PageBattle's score rate, read after the kill and combo additions are
		// updated; for example, a base score of 100 at rate 1.25 adds 125.
		stageScore += Mathf.FloorToInt (enemyStat [DataTransfer.EnemyTable.ColScore] * PageBattle.Me.GetScoreRate ());
		PageBattle.Me.ScoreChange(stageScore);
	}

	public int MaxCombo
	{
		get { return maxCombo;}
		set{ maxCombo = value;}
	}

	public int SkillCounter
	{
		get { return skillCounter; }
		set { skillCounter = value;}
	}

	public int SuperSkillCounter
	{
		get { return superSkillCounter; }
		set { superSkillCounter = value;}
	}

	public void GameOver(int result)
	{
		// Rates set by UseBattleItem are reset to 1 here, so they last only until the battle ends.
		pExpRate = 1f;
		pAtkRate = 1f;
		pDefRate = 1f;
		pHpRate = 1f;
		pStaminaRate = 1f;
		pRageRate = 1f;

		int realScore = Me.StageScore;
		// A result above 10 means the stage was cleared, and the stored code is then chosen by
		// score alone. For example, with star thresholds 500 and 900, a score of 700 gives 12
		// whatever value was passed in.
		if (result > 10) {
			gameResult = 11;
			if (realScore >= Me.StageStar2Score) {
				gameResult = 12;
			}
			if (realScore >= Me.StageStar3Score) {
				gameResult = 13;
			}
		} else {
			gameResult = result;
		}
		PlayerInfo.Me.LevelEnd(result);
		// The branch follows the passed result, not gameResult. 11 to 13 show the result page, 3
		// ends the stage and returns to the map, 4 starts the one-second timer Update waits on
		// before the revive page, and 2 stops play and shows the result page.
		switch (result) {
		case 11:
		case 12:
		case 13:	UiMgr.Me.ShowPage (PageTypes.Result, PageShiftType.Add); break;
		case 3:
			timeLeave.x = 0f;
			timeLeave.y = 0.5f;
			EndStage ();
			GameMgr.Me.ToMapPage ();
			break;
		case 4:
			timeLeave.x = 0f;
			timeLeave.y = 1f;
			break;
		case 2:	// out of ticket
			flagPlaying = false;
			UiMgr.Me.ShowPage (PageTypes.Result, PageShiftType.Add);
			break; 
		}
	}

	/// <summary>
	/// Tears down the battle (resource pool, bullets, enemies, player and background), restores the
	/// global speed and destroys this component's GameObject.
	/// </summary>
	public void EndStage()
	{
		ResPool.Me.EndBattle ();
		bulletMgr.BattleEnd ();
		foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
			for (int i = 0; i < kv.Value.Count; i++) {
				kv.Value [i].DestroyMe ();
			}
		}
		ClearStage ();
		player.DestroyMe ();
		Destroy (sceneBg);
		sceneBg = null;
		flagPlaying = false;
		GD.GlobleSpd = 1.5f;
		Destroy (gameObject);
	}

	public int NowFrame
	{
		get{return nowFrame;}
		set{
			// The check reads nowFrame before the new value is stored, so the re-roll happens on
			// steps that leave frames 0, 30, 60 and so on; trashDirect is then 0 to 3.
			if (nowFrame % 30 == 0) {
				trashDirect = Random.Range (0, 4);
				trashRot = new Vector3 (
					GD.RandomFloat (-10f, 10f), 
					GD.RandomFloat (-10f, 10f), 
					GD.RandomFloat (-10f, 10f)
				);
			}
			nowFrame = value;
			// Past maxFrame with a live player, an active end timer counts up and, once it exceeds
			// its target, ends the stage as cleared, passing 11 or 12 at random. Otherwise a
			// one-second timer is armed, but only when no enemies remain and no result is set.
			if (nowFrame > maxFrame && player.Live) {
				if (timeEnd.x < timeEnd.y) {
					timeEnd.x += Time.deltaTime;
					if (timeEnd.x > timeEnd.y) {
						GameOver (11 + Random.Range (0, 2));
					}
				} else if (nowEnemyCount == 0 && gameResult == 0) {
					timeEnd.x = 0f;
					timeEnd.y = 1f;
				}
			}
			if (nowFrame < 0) {
				nowFrame = 0;
			}
			// Collects every action whose Frame equals the new frame; an action is spawned only if
			// no pooled enemy, live or not, already carries its ID.
			List<DataTransfer.StageAction> spawnList = new List<DataTransfer.StageAction> ();
			for (int i = 0; i < actList.Count; i++) {
				if (nowFrame == actList [i].Frame) {
					spawnList.Add (actList [i]);
				}
			}
			// Clears live enemies whose StartFrame is later than the current frame, which matters
			// when the frame is moved back.
			ClearEnemyByTime ();
			for (int i = 0; i < spawnList.Count; i++) {
				int index = FindEnemyID (spawnList [i].ID);
				if (index == -1) {
					SpawnEnemy (spawnList [i]);
				}
			}
			if (GameMgr.Me.FlagShowGuide) {
				// With one step per 1/30 second, these guide pages appear 4 and about 8.3 seconds
				// into the stage.
				if (nowFrame == 120) {
					GameMgr.Me.ShowGuide (GuideStep.GuideDemoSlide);
				} else if (nowFrame == 250) {
					GameMgr.Me.ShowGuide (GuideStep.GuideDemoDoubleKill);
				}
			}
		}
	}

	private void ClearEnemyByTime()
	{
		foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
			for (int i = 0; i < kv.Value.Count; i++) {
				if ((NowFrame < kv.Value [i].StartFrame) && (kv.Value [i].Live)) {
					kv.Value [i].ClearMe ();
				}
			}
		}
	}

	/// <summary>
	/// Returns the enemy's position inside its own type list, not a global index, or -1; the caller
	/// here tests only for -1.
	/// </summary>
	private int FindEnemyID(int id)
	{
		foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
			for (int i = 0; i < kv.Value.Count; i++) {
				if (kv.Value[i].ActionID == id) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Draws four debug lines from the box's min and max corners; CheckAttack calls it for each box
	/// it tests.
	/// </summary>
	public void DrawBox(Bounds b)
	{
		Vector3 min = b.min;
		Vector3 max = b.max;
		Debug.DrawLine (min, new Vector3(min.x, max.y, max.z));
		Debug.DrawLine (min, new Vector3(max.x, min.y, max.z));
		Debug.DrawLine (max, new Vector3(min.x, max.y, max.z));
		Debug.DrawLine (max, new Vector3(max.x, min.y, max.z));
	}

	/// <summary>
	/// Resets every enemy's FlagFirstHit to 0 so CheckAttack can hit it again; until then, an enemy
	/// hit once is skipped.
	/// </summary>
	public void SetEnemyUnhit()
	{
		foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
			for (int i = 0; i < kv.Value.Count; i++) {
				kv.Value [i].FlagFirstHit = 0;
			}
		}
	}

	public bool FlagKillBoss
	{
		get{ return flagKillBoss;}
	}

	/// <summary>
	/// Casts the stroke from startPos to endPos as a ray against each hittable enemy and returns
	/// how many enemies it crosses, counting each enemy at most once per call.
	/// </summary>
	public int CheckAttack(Vector3 startPos, Vector3 endPos, Vector3 firstPos)
	{
		int hitCount = 0;
		// Both ends and the body box center are pinned to z 15, the depth SpawnPlayer gives the
		// player, so the body test works in the x-y plane.
		startPos.z = 15f;
		endPos.z = 15f;
		Vector3 direct = (endPos - startPos).normalized;
		float dis = (endPos - startPos).magnitude;
		Ray hitRay = new Ray (startPos, direct);
		foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
			List<Enemy> oldL = kv.Value;
			for (int i = 0; i < oldL.Count; i++) {
				if (oldL [i].FlagCanHit) {
					if (oldL [i].FlagFirstHit != 0) {
						continue;
					}
					// check collider
					Bounds eb = oldL [i].BBox;
					Bounds ebweak = oldL [i].WeakPtBox;
					Vector3 ebc = eb.center;
					ebc.z = 15f;
					eb.center = ebc;
					DrawBox (eb);
					DrawBox (ebweak);
					float outLen;
					Vector3 firstDir = endPos - firstPos;
					float hitFactor = 1f;
					// When the armor is hit, the enemy is skipped without the parry skill
					// (parryHitFactor below 0); with the skill, parryHitFactor (for example 0.5)
					// goes to AddPreHit as hitFactor.
					if (oldL[i].HitArmor(hitRay, dis, firstDir)) {
					    if (parryHitFactor < 0f)
                        {
                            continue;
                        }
                        hitFactor = parryHitFactor;
					}
					// weak
					if (ebweak.IntersectRay (hitRay, out outLen) && outLen <= dis) {
						hitCount++;
						oldL [i].FlagFirstHit = 3;
						int predData = oldL [i].AddPreHit (PlayerInfo.Me.NowAtkValue, true, hitRay.direction, hitFactor);
						// hitCount counts crossings even when AddPreHit predicts no damage; only a
						// positive prediction adds to preDamage and hitCt and calls GetHits.
						if (predData > 0) {
							preDamage += predData;
							hitCt++;
							oldL[i].GetHits();
							if (!oldL[i].Live && oldL[i].TypeID == 8) {
								flagKillBoss = true;
								StartCoroutine(GD.ChangeTimeSpd(0.5f,0.4f));
								StartCoroutine (GD.CheckTimeTo1 (0.5f));
							}
						}
					}
					// check if already add.
					if (oldL [i].FlagFirstHit != 3) {
						if (eb.IntersectRay (hitRay, out outLen) && outLen <= dis) {
							hitCount++;
							oldL [i].FlagFirstHit = 2;
							int predData = oldL [i].AddPreHit (PlayerInfo.Me.NowAtkValue, false, hitRay.direction, hitFactor);
							if (predData > 0) {
								preDamage += predData;
								hitCt++;
								oldL[i].GetHits();
								if (!oldL[i].Live && oldL[i].TypeID == 8) {
									flagKillBoss = true;
									StartCoroutine(GD.ChangeTimeSpd(0.5f,0.4f));
									StartCoroutine (GD.CheckTimeTo1 (0.5f));
								}
							}
						}
					}
				}
			}
		}
		return hitCount;
	}

	public void PerformAttack()
	{
		hitCt = 0;
		preDamage = 0;
	}

	public int MaxFrame
	{
		get { return maxFrame; }
	}

	public bool FlagPlaying
	{
		get { return flagPlaying; }
	}

	/// <summary>
	/// Creates the enemy pool, the action handlers and the bullet manager that the loops and calls
	/// in the other methods expect to exist.
	/// </summary>
	void Awake()
	{
		me = this;
		enemyList = new Dictionary<int ,List<Enemy>> ();
		actionCalls = new Dictionary<int, ActionCall> ();
		actionCalls.Add (0, SpawnEnemy);
		selectEnemy = null;
		bulletMgr = new BulletMgr ();
		stageStartTime = Time.realtimeSinceStartup;
		// editor
		timeFrame.x = 0f;
		// One frame step every 1/30 second, matching the 30 frames per second used for nowFrame.
		timeFrame.y = 0.033333335f;
		// parry hit
		if (PlayerInfo.Me.GetSkillSlotInfo().Contains(5002))
        {
			// Without skill 5002 in a slot, parryHitFactor stays -1, which CheckAttack reads as
			// the armor blocking the hit.
			int skillLevel = PlayerInfo.Me.GetSkillList()[5002];
			int[] skillDatas = DataTransfer.ODB.GetSkillDatas(5002, skillLevel);
			// The Damage column holds a percentage; for example, 50 becomes a factor of 0.5.
			parryHitFactor = skillDatas[DataTransfer.SkillAttributeTable.ColDamage] * 0.01f;
        }
	}

	/// <summary>
	/// Restores normal time scale and clears gameResult, so the revive countdown stops and the end
	/// timer in the NowFrame setter can arm again.
	/// </summary>
	public void RevivePlayer()
	{
		Time.timeScale = 1f;
		gameResult = 0;
		player.Revive ();
	}

	/// <summary>
	/// Sets the field directly, bypassing the NowFrame setter, so no spawns or end checks run; only
	/// live enemies starting after frame 0 are cleared.
	/// </summary>
	public void ResetMe()
	{
		nowFrame = 0;
		selectEnemy = null;
		ClearEnemyByTime ();
	}

	/// <summary>
	/// Toggles between play and edit. Going from play to edit puts the animators into playback mode
	/// and sets the global speed to 0; going back stops playback, restores speed 1.5 and drops the
	/// edit selection.
	/// </summary>
	public void PlayMe()
	{
		if (flagPlaying) {
			foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
				for (int i = 0; i < kv.Value.Count; i++) {
					kv.Value [i].ani.StartPlayback ();
				}
			}
			player.ani.StartPlayback ();
			GD.GlobleSpd = 0f;
		} else {
			foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
				for (int i = 0; i < kv.Value.Count; i++) {
					kv.Value [i].ani.StopPlayback ();
				}
			}
			player.ani.StopPlayback ();

			GD.GlobleSpd = 1.5f;
		}
		flagPlaying = !flagPlaying;
		if (flagPlaying) {
			if (selectEnemy != null)
            {
				selectEnemy.ChangeColor(Color32s.CenterColor, 0f);
				selectEnemy = null;
            }
		}
		if (PageTimeLine.Me != null) {
			PageTimeLine.Me.RefreshMe ();
		}
	}

	public Enemy SelectEnemy
	{
		get{ return selectEnemy;}
	}

	void Update()
	{
		// For the revive countdown, while timeLeave runs the time scale is 0.6 minus 0.3 times
		// GD.GetInterRate. Once it passes, the scale is set to 0.6, the revive page opens and
		// gameResult 2 keeps this block from running again.
		if (gameResult == 4) {
			if (timeLeave.x < timeLeave.y) {
				timeLeave.x += Time.deltaTime;
			}
			float finalSpd = 0.6f - 0.3f * GD.GetInterRate(timeLeave, 0);
			Time.timeScale = finalSpd;
			if (timeLeave.x > timeLeave.y) {
				Time.timeScale = 0.6f;
				UiMgr.Me.ShowPage (PageTypes.Revive, PageShiftType.Add);
				gameResult = 2;
			}
		}
		if (!flagPlaying) {
			// editor
			if (TalroDor.InputMgr.SecStep (0) == TalroDor.TouchStep.FirstDown) {
				Ray ray = GameMgr.Me.Cam.ScreenPointToRay(TalroDor.InputMgr.SecFirstPos(0));
				// click empty
				if (selectEnemy != null) {
					selectEnemy.ChangeColor(Color32s.CenterColor, 0f);
					selectEnemy = null;
				}
				foreach (KeyValuePair<int ,List<Enemy>> kv in enemyList) {
					for (int i = 0; i < kv.Value.Count; i++) {
						if (kv.Value [i].BBox.IntersectRay (ray)) {
							selectEnemy = kv.Value [i];
							kv.Value [i].ChangeColor(Color32s.White, 0f);
							break;
						}
					}
				}
			}

			if (selectEnemy != null) {
				selectEnemy.EditorOperate ();
				// The action is removed from both ODB and actList before the enemy is cleared, so
				// it will not respawn when its frame comes round again.
				if (Input.GetKeyUp (KeyCode.Delete)) {
					DataTransfer.ODB.DeleteStageEnemy (selectEnemy.ActionID);
					DeleteAction (selectEnemy.ActionID);
					selectEnemy.ClearMe ();
					selectEnemy = null;
				}
			}
			return;
		}

		if (flagPlaying) {
			// Fixed-step accumulator: for example, a deltaTime of 0.08 s runs two frame steps and
			// carries about 0.013 s into the next Update.
			timeFrame.x += Time.deltaTime;
			while (timeFrame.x > timeFrame.y) {
				NowFrame++;
				timeFrame.x -= timeFrame.y;
			}
		}

		if (Input.GetKeyUp (KeyCode.Space)) {
			for (int i = 0; i < 1; i++) {
				bulletMgr.AddBullet (Vector3.zero, new Vector3 (GD.RandomFloat (-1f, 1f), GD.RandomFloat (-1f, 1f), 0f), BulletMgr.BulletKaiHook, 1);
			}
		}

		if (PageTimeLine.Me != null) {
			PageTimeLine.Me.RefreshMe ();
		}

		// debug skill
		if (Input.GetKeyUp (KeyCode.F8)) {
			GameOver (13);
		}
		if (Input.GetKeyUp (KeyCode.F7)) {
			GameOver (2);
		}
		if (Input.GetKeyUp (KeyCode.F2)) {
			flagEditMode = !flagEditMode;
		}
	}

	/// <summary>
	/// Removes only the first action that carries the ID.
	/// </summary>
	private void DeleteAction(int actionID)
	{
		for (int i = 0; i < actList.Count; i++) {
			if (actList [i].ID == actionID) {
				actList.RemoveAt (i);
				break;
			}
		}
	}

	public void ChangeActionPos(int actionID, Vector3 nsp, Vector3 nhp)
	{
		for (int i = 0; i < actList.Count; i++) {
			if (actList [i].ID == actionID) {
				DataTransfer.StageAction oldValue = actList [i];
				oldValue.StartPt = nsp;
				oldValue.HighPt = nhp;
				// The edited copy is written back into the list; if StageAction is a struct,
				// editing the copy alone would leave actList unchanged.
				actList [i] = oldValue;
				DataTransfer.ODB.MoveStageEnemy (actionID, nsp, nhp);
				break;
			}
		}
	}

	/// <summary>
	/// Drops the selection if it is this enemy and lowers the live count; a count below zero is
	/// only logged.
	/// </summary>
	public void RemoveEnemy(Enemy eb)
	{
		if (selectEnemy != null && selectEnemy == eb) {
			selectEnemy = null;
		}
		nowEnemyCount--;
		if (nowEnemyCount < 0) {
			Debug.Log ("delete me error");
		}
	}

	/// <summary>
	/// Dispatches by Action code through actionCalls; a code with no registered handler throws
	/// KeyNotFoundException.
	/// </summary>
	private void DoAction(DataTransfer.StageAction ac)
	{
		actionCalls [ac.Action].Invoke (ac);
	}

	public float PExpRate
	{
		get { return pExpRate; }
	}

	public float PAtkRate
	{
		get { return pAtkRate; }
	}

	public float PDefRate
	{
		get { return pDefRate; }
	}
	public float PHpRate
	{
		get { return pHpRate; }
	}
	public float PStaminaRate
	{
		get { return pStaminaRate; }
	}
	public float PRageRate
	{
		get { return pRageRate; }
	}

	public void UseBattleItem(int[] datas)
	{
		// Each item column holds a percentage that GetRate converts to a multiplier.
		pExpRate = GetRate (datas[ItemTable.ColExpFix]);
		pAtkRate = GetRate (datas[ItemTable.ColAtkFix]);
		pDefRate = GetRate (datas[ItemTable.ColDefFix]);
		pHpRate = GetRate (datas[ItemTable.ColHpFix]);
		pStaminaRate = GetRate (datas[ItemTable.ColStaminaFix]);
		pRageRate = GetRate (datas[ItemTable.ColRageFix]);
	}

	/// <summary>
	/// Values below 1 mean no change, so 0 gives 1; otherwise the value is a percentage, and for
	/// example 120 gives 1.2.
	/// </summary>
	private float GetRate(int value)
	{
		if (value < 1) {
			return 1f;
		} else {
			return value * 0.01f;
		}
	}

	/// <summary>
	/// The PlayerCharaV2 component sits on the prefab's first child, and its HP and stamina events
	/// feed PageBattle; the root is parented under GameMgr's root and placed at z 15, the depth
	/// CheckAttack uses.
	/// </summary>
	public void SpawnPlayer()
	{
		Transform playerTm = Instantiate (Resources.Load<GameObject> ("Player")).transform;
		playerTm.name = "Player";
		playerTm.parent = GameMgr.Me.RootTm;
		player = playerTm.GetChild (0).gameObject.GetComponent<PlayerCharaV2> ();
		player.HpEvent += PageBattle.UpdateHP;
		player.EnEvent += PageBattle.UpdateStamina;
		playerTm.localPosition = new Vector3 (-5.06f, -4.5f, 15f);
	}

	/// <summary>
	/// Editor helper that creates an action with code 1 at the current frame, using one point as
	/// both start and high point, spawns it at once and stores it in ODB and actList.
	/// </summary>
	public void AddEnemyNew(int typeCode, Vector3 spawnPos)
	{
		lastID++;
		DataTransfer.StageAction newAction = new DataTransfer.StageAction ();
		newAction.ID = lastID;
		newAction.Action = 1;
		newAction.TypeCode = typeCode;
		newAction.Atk = 1;
		newAction.Def = 2;
		newAction.HP = 3;
		newAction.StartPt = spawnPos;
		newAction.HighPt = spawnPos;
		newAction.Frame = nowFrame;
		newAction.GType = 1;
		SpawnEnemy(newAction);
		DataTransfer.ODB.AddStageEnemy (newAction);
		actList.Add (newAction);
	}

	/// <summary>
	/// Same as AddEnemyNew, but with Action code 0 and separate start and high points.
	/// </summary>
	public void AddEnemy(int typeCode, Vector3 from, Vector3 high)
	{
		lastID++;
		DataTransfer.StageAction newAction = new DataTransfer.StageAction ();
		newAction.ID = lastID;
		newAction.Action = 0;
		newAction.TypeCode = typeCode;
		newAction.Atk = 1;
		newAction.Def = 2;
		newAction.HP = 3;
		newAction.StartPt = from;
		newAction.HighPt = high;
		newAction.Frame = nowFrame;
		newAction.GType = 1;
		SpawnEnemy(newAction);
		DataTransfer.ODB.AddStageEnemy (newAction);
		actList.Add (newAction);
	}

	public int TrashDirect
	{
		get{ return trashDirect; }
	}

	public Vector3 TrashRot
	{
		get{ return trashRot; }
	}

	/// <summary>
	/// Counts the enemy first, then reuses the first non-live pooled enemy of that type. Only when
	/// none is free does it load a new prefab by the ODB model name and add it to the pool.
	/// </summary>
	public void SpawnEnemy(DataTransfer.StageAction sa)
	{
		nowEnemyCount++;
		int typeCode = sa.TypeCode;
		if (!enemyList.ContainsKey (typeCode)) {
			enemyList.Add (typeCode, new List<Enemy>());
		}
		List<Enemy> oldList = enemyList [typeCode];
		for (int i = 0; i < oldList.Count; i++) {
			if (!oldList [i].Live) {
				oldList [i].Spawn (sa);
				return;
			}
		}
		string prefabName = DataTransfer.ODB.GetEnemyModName (sa.TypeCode);
		GameObject pref = Resources.Load<GameObject> ("Prefabs/Enemy/" + prefabName);
		Transform enemyTm = Instantiate (pref).transform;
		Enemy newE = enemyTm.GetChild (0).GetComponent<Enemy> ();
		newE.Spawn (sa);
		enemyList [typeCode].Add (newE);
	}

	/// <summary>
	/// Adds an enemy prepared by PreSpawn to the pool; it is not counted in nowEnemyCount, since
	/// only SpawnEnemy raises that count.
	/// </summary>
	public void AddPreEnemy(int tCode)
	{
		if (!enemyList.ContainsKey (tCode)) {
			enemyList.Add (tCode, new List<Enemy>());
		}
		string prefabName = DataTransfer.ODB.GetEnemyModName (tCode);
		GameObject pref = Resources.Load<GameObject> ("Prefabs/Enemy/" + prefabName);
		Transform enemyTm = Instantiate (pref).transform;
		Enemy newE = enemyTm.GetChild (0).GetComponent<Enemy> ();
		newE.PreSpawn (tCode);
		enemyList [tCode].Add (newE);
	}

}
