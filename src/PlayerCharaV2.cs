/*
 * Controls the player character, a singleton reached through Me once InitMe has run. A touch-down
 * teleports the character to the touch point and starts a slash stroke. Dragging extends the
 * stroke, checks hits segment by segment, and splits it on sharp turns. Releasing ends it, which
 * scores the combo and spends stamina. Stamina is the charaEn pair and a coroutine refills it.
 * Damage, a blinking invincibility timer, grab and freeze control from enemies, a knock-out arc,
 * and scripted demo input for the guide all feed the same state machine through stateUpdates.
 */
using UnityEngine;
using System.Collections;
using TalroDor;

//角色
public class PlayerCharaV2 : Chara
{
	private static PlayerCharaV2 me;
    public static PlayerCharaV2 Me
    {
        get {
            return me;
        }
    }

	/// <summary>
	/// Position of the body centre: the feet position nPos plus PivotPos.
	/// </summary>
	public Vector3 CenterPos
	{
		get {
			return nPos + PivotPos;
		}
	}

	/// <summary>
	/// attackFrom is where the stroke started, attackTo is its newest point, attackLastPos is the
	/// start of the segment being checked, and attackDir is the most recent segment vector.
	/// </summary>
	private Vector3 attackFrom;
	private Vector3 attackLastPos;
	private Vector3 attackTo;
	private Vector3 attackDir;
	private float attackStartTime;
    
	//攻击等待计时
	private Vector2 timeWaitAttack;

	/// <summary>
	/// Invincibility timer: x is elapsed time and y is the length. The player is invincible while x
	/// &lt; y.
	/// </summary>
	protected Vector2 timeInvincible;
	/// <summary>
	/// Stamina: x is the current value and y is the maximum. Costs are subtracted from x.
	/// </summary>
	private Vector2 charaEn;


    private bool flagDemoMove;
    private bool flagDemoSlide;
    /// <summary>
    /// Counts frames of the scripted demo stroke. Both demo setters reset it to 0 so the stroke
    /// starts over.
    /// </summary>
    private int demoSlidePosStep;
    private bool flagDemoDoubleKill;

    public ParticleSystem shadow;
	public ParticleSystem[] EyesPs;

	public BoxCollider HitBody;
	public ParticleSystem jiansheng;
	public ParticleSystem guijia;

    public SkinnedMeshRenderer smr;
    
    private bool flagAcceptAttack = false;
    public Material shadowMat;
    public Material normalMat;
	private int attackHits = 0;
	private Transform trackObj;

	private bool flagNeedAtkAct;
	private bool flagAttacking;
	private EfxObj chargeSteam;
	public bool isSpCost = true;

    /// <summary>
    /// Minimum time spent in the attack-act states before Attack1ActProcess lets the character
    /// fall.
    /// </summary>
    private Vector2 timeAttackEnd = new Vector2(0, 0.5f);

    #region Demo
    public bool FlagDemoMove {
        set {
            flagDemoMove = value;
        }
    }

    public bool FlagDemoSlide {
        set {
            flagDemoSlide = value;
            demoSlidePosStep = 0;
        }
    }

    public bool FlagDemoDoubleKill {
        set {
            flagDemoDoubleKill = value;
            demoSlidePosStep = 0;
        }
    }
    #endregion

    public void Invincible()
    {
        timeInvincible.x = 0;
        timeInvincible.y = 1.5f;
    }

	public void Invincible(float inTime)
	{
		timeInvincible.x = 0;
		timeInvincible.y = inTime;
	}

    public void ChangeTransMat()
    {
        for (int i=0; i<smrs.Length; ++i)
            smrs[i].material = shadowMat;
    }

    public void ChangeNormalMat()
    {
        for (int i = 0; i < smrs.Length; ++i)
            smrs[i].material = normalMat;
		// Also records the current height as fallStartY.
		fallStartY = nPos.y;
    }

	public override void InitMe()
	{
		base.InitMe();
		me = this;
        stateUpdates.Add(CharaState.stGetHit, GetHitProcess);
        stateUpdates.Add(CharaState.stAttackEnd, AfterAttack);
		stateUpdates.Add(CharaState.stAttack1Act, Attack1ActProcess);
		stateUpdates.Add(CharaState.stAttackUp, Attack1ActProcess);
		stateUpdates.Add(CharaState.stAttackDown, Attack1ActProcess);
		stateUpdates.Add(CharaState.stFreeze, FreezeProcess);
		stateUpdates.Add(CharaState.stKO, KOProcess);
		// Both values are 1.5, so the timer starts already expired and the player is not
		// invincible at spawn.
		timeInvincible.x = 1.5f;
		timeInvincible.y = 1.5f;
		data[eNowHP] = PlayerInfo.Me.NowMhpValue;
		data[eMaxHP] = PlayerInfo.Me.NowMhpValue;
		data[eAtk] = PlayerInfo.Me.NowAtkValue;
		data[eDef] = PlayerInfo.Me.NowDefValue;
		
		charaEn.x = PlayerInfo.Me.NowStaminaValue;
		charaEn.y = PlayerInfo.Me.NowStaminaValue;
        ToFall();
        fallSpd = 4;

        flagClampInScreen = true;

		StartCoroutine(EnRecovery());
		shadow.enableEmission = false;
	}	
	
	/// <summary>
	/// Input is ignored while play is off, while grabbed or frozen, and at zero HP. In those cases
	/// the blink and invincibility timers below do not advance either.
	/// </summary>
	protected override void UpdateOperate()
	{
        if (!GameMgr.Me.FlagPlay) {
            return;
        }

		if (grabStep > 0)
			return;
		if (data[eNowHP] < 1)
			return;
		// A stroke is accepted for 0.5 after BeginAttack. When the window expires,
		// flagAcceptAttack is cleared, so a held touch stops extending the stroke.
		if (timeWaitAttack.x < timeWaitAttack.y) {
		    timeWaitAttack.x += Time.deltaTime;
		    if (timeWaitAttack.x > timeWaitAttack.y) {
		            flagAcceptAttack = false;
		    }
		}

		if (flagDemoMove) {
			flagDemoMove = false;
            nPos = GameMgr.Me.GetTouchScrPt(new Vector3(Screen.width >> 1, Screen.height >> 1, 0));
            BeginAttack(true);
            // Stroke points use the raw touch position. After BeginAttack or UpdateAttack has read
            // it, nPos is moved 0.5 right and 3.2 down, and every touch branch applies the same
            // shift.
            nPos -= new Vector3(-0.5f, 3.2f, 0);
            GameMgr.Me.ShowGuide(GuideStep.GuideBattleMove);
        } else if (flagDemoSlide || flagDemoDoubleKill) {
            if (demoSlidePosStep == 0) {
                nPos = GameMgr.Me.GetTouchScrPt(new Vector3(Screen.width >> 2, Screen.height >> 1, 0));
                BeginAttack(true);
            } else {
                // Scripted slide: starts at a quarter of the screen width and moves 100 pixels per
                // frame. On a 1080-wide screen, step 3 is at 270 + 300 = 570.
                nPos = GameMgr.Me.GetTouchScrPt(new Vector3((Screen.width >> 2) + demoSlidePosStep * 100, Screen.height >> 1, 0));
                UpdateAttack();
                var nDir = attackTo - attackFrom;
                if (flagNeedAtkAct) {
					ChangeState(CharaState.stAttack1Act);
					timeAttackEnd.x = 0;
					EyesPs[0].Stop();
					EyesPs[0].Clear();
					EyesPs[1].Stop();
					EyesPs[1].Clear();
					flagNeedAtkAct = false;
				}
				if (nDir.magnitude > 1f) {
					if (Mathf.Abs(nDir.y) > Mathf.Abs(nDir.x)) {
						if (nDir.y > 0)
							ani.SetFloat("ActAttackType", 1f);
						else
							ani.SetFloat("ActAttackType", 0);
					} else {
						ani.SetFloat("ActAttackType", 0.5f);
					}
				}
            }
            demoSlidePosStep++;
            // The demo stroke ends on its eleventh frame and hands control back through
            // StageMgr.Me.PlayMe.
            if (demoSlidePosStep > 10) {
                flagNeedAtkAct = false;
				chargeSteam.Stop();
				if (trackObj != null)
					trackObj.localPosition = nPos;
				EndAttack();
				if (flagDemoSlide) {
					GameMgr.Me.ShowGuide(GuideStep.GuideDemoSlide);
					flagDemoSlide = false;
				}
                if (flagDemoDoubleKill) {
                    flagDemoDoubleKill = false;
                    StageMgr.Me.PlayMe();
                }
                StageMgr.Me.PlayMe();
            }
            nPos -= new Vector3(-0.5f, 3.2f, 0);
        } else if (InputMgr.SecStep(0) == TouchStep.FirstDown && charaEn.x >= PlayerInfo.Me.MoveSpCost) {
            flagNeedAtkAct = true;
            nPos = GameMgr.Me.GetTouchScrPt(InputMgr.SecNowPos(0));
			nPos.y = Mathf.Clamp(nPos.y, -4.5f, 5f);
            BeginAttack(true);
            nPos -= new Vector3(-0.5f, 3.2f, 0);
		} else if (InputMgr.SecStep(0) != TouchStep.None && flagAcceptAttack) {
            nPos = GameMgr.Me.GetTouchScrPt(InputMgr.SecNowPos(0));
		    if (InputMgr.SecStep(0) == TouchStep.Moving) {
		        UpdateAttack();
		        var nDir = attackTo - attackFrom;
		        if (flagNeedAtkAct) {
					ChangeState(CharaState.stAttack1Act);
					timeAttackEnd.x = 0;
					EyesPs[0].Stop();
					EyesPs[0].Clear();
					EyesPs[1].Stop();
					EyesPs[1].Clear();
					flagNeedAtkAct = false;
		        }
		        // The animation type is set only once the stroke is longer than 1. A mostly
		        // vertical stroke gives 1 for up and 0 for down, and a mostly horizontal one gives
		        // 0.5. For example, a direction of (0.5, -2) gives 0.
		        if (nDir.magnitude > 1f) {
		            if (Mathf.Abs(nDir.y) > Mathf.Abs(nDir.x)) {
						if (nDir.y > 0)
		                    ani.SetFloat("ActAttackType", 1f);
		                else
		                    ani.SetFloat("ActAttackType", 0);
		            } else {
		                ani.SetFloat("ActAttackType", 0.5f);
		            }
		        }
			} else if (InputMgr.SecStep(0) == TouchStep.LastUp) {
				// Releasing ends the stroke only after more than 10 of touch movement and with
				// AtkSpCost stamina left. Otherwise the stroke stays open until the accept window
				// runs out.
				if(InputMgr.SecOffsetVector(0).magnitude > 10 && charaEn.x >= PlayerInfo.Me.AtkSpCost){
		            flagNeedAtkAct = false;
					chargeSteam.Stop();
					if (trackObj != null)
						trackObj.localPosition = nPos;
                    EndAttack();
		        }
		    }
            
            nPos -= new Vector3(-0.5f, 3.2f, 0);
        }

		if (flagBlink) {
			if (timeInvincible.x < timeInvincible.y) {
				// Triangle wave with three pulses over the invincible time. With y = 1.5: at x = 0
				// the value is −1, giving the transparent grey. At x = 0.25 it is 0, giving the
				// full red tint.
				float tr = timeInvincible.x * 3 / timeInvincible.y;
				tr -= Mathf.FloorToInt(tr);
				tr -= 0.5f;
				tr *= 2;
				ChangeColor(Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 0.0f), 
				                       new Color(0.75f, 0.25f, 0.3f, 1f), 1- Mathf.Abs(tr)), 0);
			} else {
				ChangeColor(new Color(0.5f, 0.5f, 0.5f, 1f), 0);
				flagBlink = false;
				ReturnToMortal();
			}
		}
		if (timeInvincible.x < timeInvincible.y) {
			timeInvincible.x += Time.deltaTime * GD.GlobleSpd;
			
		}
		if (EnEvent != null)
			EnEvent(GD.GetInterRate(charaEn, 0) + 0.0001f);
	}

	/// <summary>
	/// Every 0.025 s, adds NowStaminaRecover × 0.001 while the stage is playing. That is 40 ticks
	/// per second, or 0.04 × NowStaminaRecover per second. There is no clamp, so x can end up above
	/// y by at most one increment.
	/// </summary>
	IEnumerator EnRecovery()
	{
		while (Live) {
			if (charaEn.x < charaEn.y 
				&& StageMgr.Me.FlagPlaying) { 
				charaEn.x += PlayerInfo.Me.NowStaminaRecover * 0.001f;
			}
			yield return new WaitForSeconds(0.025f);
		}
	}

	/// <summary>
	/// Resets the stroke to the current nPos and enters Attack1. It opens a 0.5 accept window,
	/// clears the hit count, takes 5 stamina when isSpCost is set, and marks enemies as unhit for
	/// the new stroke. Effects and sound play only when flagShowEfx is true.
	/// </summary>
	private void BeginAttack(bool flagShowEfx)
	{
		if (flagShowEfx) {
			if (NowPos.y > -4.5f)
				ResPool.Me.AddBattleEfx(ResPool.EfxTeleport, NowPos + new Vector3(0, 3f, 0));
			else
				ResPool.Me.AddBattleEfx(ResPool.EfxDust, NowPos);
            SoundMnger.Me.PlaySoundEffect(57);
		}

        attackStartTime = Time.realtimeSinceStartup;
		// The hit body is raised to 3 while attacking. FallProcess lowers it back to 1.5 on
		// landing.
		HitBody.center = new Vector3(0, 3f, 0);
		attackFrom = nPos;
		attackLastPos = attackFrom;
        attackTo = attackFrom;
        attackDir = Vector3.zero;
        ResPool.Me.AddBattleEfx(ResPool.EfxSmoke, nPos + new Vector3(-0.3f, -0.5f, 0));
		if (flagShowEfx) {
			ResPool.Me.AddBattleEfx(ResPool.EfxChargeRing, nPos);		
			chargeSteam = ResPool.Me.AddBattleEfx(ResPool.EfxChargeSteam, nPos);
		}
		flagAttacking = false;
		ChangeState(CharaState.stAttack1); 
        flagAcceptAttack = true;
        shadow.enableEmission = true;
        timeWaitAttack.x = 0;
		timeWaitAttack.y = 0.5f;
		attackHits = 0;
		if(isSpCost)
			charaEn.x -= 5;	

		StageMgr.Me.SetEnemyUnhit();
    }

	private void UpdateAttack()
	{
		Vector3 lastOffset = Vector3.zero;

		attackLastPos = attackTo;
		lastOffset = attackDir;
		attackDir = nPos - attackTo;
		// On the first segment there is no previous one, so it is compared with itself and the
		// angle is 0.
		if (lastOffset == Vector3.zero)
		{
			lastOffset = attackDir;
		}
		attackTo = nPos;
		if(attackDir.x > 0)
			rootTm.localScale = Vector3.one;
		else
			rootTm.localScale = new Vector3(-1,1,1);

        if (charaEn.x >= PlayerInfo.Me.AtkSpCost) {
            float angle = Vector3.Angle(lastOffset, attackDir);
            // A turn of more than 60 degrees between segments splits the stroke: the current one
            // is scored by EndAttack, and a new one starts here without effects. For example,
            // dragging right then up is 90 degrees and splits. Splitting needs AtkSpCost stamina.
            if (angle > 60) {
                EndAttack();
                BeginAttack(false);

                flagNeedAtkAct = true;
                flagAttacking = true;
            } else if (trackObj != null) {
                trackObj.localPosition = nPos;
            } else {
                trackObj = Object.Instantiate(ResPool.Me.StrokeObj).transform;
                trackObj.localPosition = attackFrom;
            }
        }
        // Each segment, from the previous point to the current one, is checked with the stroke
        // origin. Hits add up across the stroke, and more than 2 spawns a streak effect turned
        // along the whole stroke.
        int tHits = GameMgr.Me.CheckAttack(attackLastPos, nPos, attackFrom);
		if (tHits > 0) {
			attackHits += tHits;
			AddAttackInertia();
			if(attackDir.x > 0)
				Scale = Vector3.one;
			else
				Scale = new Vector3(-1,1,1);
			if(attackHits > 2) {
				EfxObj streak = ResPool.Me.AddBattleEfx(ResPool.EfxMultiHits, nPos);
				streak.transform.rotation = Quaternion.LookRotation(attackTo - attackFrom) 
					* Quaternion.Euler(0, -90, 0);
			}
		
		}

        attackLastPos = nPos;
    }

	private void EndAttack()
	{
		// attackDir briefly holds the previous point so the final segment can be measured after
		// attackTo is clamped to y -4.49..1 and z 15.
		attackDir = attackTo;
		attackTo = nPos;
		attackTo.y = Mathf.Clamp(attackTo.y, -4.49f, 1);
		attackTo.z = 15;
        attackDir = attackTo - attackDir;
		flagAttacking = true;
		if (attackTo.x < attackFrom.x)
			Scale = new Vector3(-1, 1, 1);
		else
			Scale = Vector3.one;
		trackObj = null;
        GameMgr.Me.PerformAttack(attackHits);
        
        flagAcceptAttack = false;
		flagNeedAtkAct = false;
        // Pushing x past y stops the accept-window timer from running again until BeginAttack
        // resets it.
        timeWaitAttack.x = timeWaitAttack.y + 1;
		
		// With isSpCost set, one stroke costs 5 at the start and 10 at the end, 15 in total. Each
		// split adds another 15.
		if(isSpCost)
			charaEn.x -= 10;

        if (attackHits > 0)
        {
            PageBattle.Me.ComboUp(attackHits);
        }
        else {
            PageBattle.Me.EndCombo();
        }
        if (StageMgr.Me.MaxCombo < attackHits)
        {
            StageMgr.Me.MaxCombo = attackHits;
        }

        AddAttackInertia();
    }

    protected override void Attack1Process(ref float rate)
    {

       AfterAttack();
        
    }

    /// <summary>
    /// Adds inertia only when no larger force is still acting. It pushes 0.1 along the stroke
    /// flattened to the xy plane. A zero-length stroke normalizes to zero and adds no force.
    /// </summary>
    private void AddAttackInertia()
    {
        if (impactForce > 0.01f) {
            return;
        }
        attackDir = attackTo - attackFrom;
        attackDir.z = 0;
        attackDir.Normalize();
        AddForce(attackDir * 0.1f);
    }

    private void AfterAttack()
    {
        // Drops to the fall state once the attack animation is nearly done and any pushback has
        // faded.
        if (stateRate > 0.9f && impactForce < 0.01f) {
            flagAcceptAttack = false;
            Scale = new Vector3(1, 1, 1);
            ToFall();
        }
    }

	private bool flagBlink;
	private bool flagNeedForce;
	public bool FlagNeedForce
	{
		set {
			flagNeedForce = value;
		}
	}

	public delegate void HpChanged(float rate);
	public HpChanged HpEvent;
	public HpChanged EnEvent;

    /// <summary>
    /// Scale is reset first, even when invincibility makes the hit ignored. A negative damage only
    /// plays the hit reaction. Otherwise defence is subtracted with a floor of 1: damage 8 against
    /// defence 10 takes 1 HP.
    /// </summary>
    public override void GetHit(int damage)
    {
        Scale = Vector3.one;
        if (timeInvincible.x < timeInvincible.y) {
            return;
        }

        if (damage > -1) {
        	SoundMnger.Me.PlaySoundEffect(1);
        	base.GetHit(damage);
        	damage -= NowDef;
        	if (damage < 1)
        		damage = 1;
        	data[eNowHP] -= damage;
            ResPool.Me.AddBattleEfx(ResPool.EfxPlayerBlood, nPos + new Vector3(GD.RandomFloat(-1, 1), GD.RandomFloat(1.5f, 3), -5));
			// While grabbed or frozen, hits neither grant invincibility nor change state, so the
			// grabbing enemy keeps control.
			if (grabStep == 0)
				Invincible();
			flagBlink = true;
			if (data[eNowHP] <= 0) {
				deadPos = nPos;
				// The knock-out arc peaks 5 left and 4 up from the point of death and lasts one
				// unit. KOProcess follows it.
				deadHiPos = deadPos + new Vector3(-5f, 4, 0);
				deadP = MoveMgr.GetParabolaP(ref deadPos, ref deadHiPos);
				timeMove.x = 0;
				timeMove.y = 1;
				GameMgr.Me.GameOver(4);
				ChangeColor(Color.gray, 0.01f);
				HitBody.enabled = false;
				if (grabStep == 0)
					ChangeState(CharaState.stKO);
			} else if (grabStep == 0) {
	        	ChangeState(CharaState.stGetHit);
			}
            // Multiplying by 1f forces floating-point division: 30 HP of 120 reports 0.25.
            float tHp = data[eNowHP] * 1f / data[eMaxHP];
            if (HpEvent != null) {
            	HpEvent(tHp);
            }
		} else {
			if (grabStep == 0)
				ChangeState(CharaState.stGetHit);
		}

    }

	private Vector3 deadPos;
	private Vector3 deadHiPos;
	private float deadP;

	/// <summary>
	/// Restores full HP, the hit body, and the upright rotation from the knock-out roll. It starts
	/// the fall and a new stamina coroutine. The HP event reports 1.01 rather than 1.
	/// </summary>
	public void Revive()
	{
		HitBody.enabled = true;
		data[eNowHP] = data[eMaxHP];
		PageBattle.ResetMt();

		if (HpEvent != null) {
			HpEvent(1.01f);
		}

		rootTm.rotation = Quaternion.identity;
		ToFall();
		StartCoroutine(EnRecovery());
		ResPool.Me.AddBattleEfx(ResPool.EfxWoodPuppet, nPos + PivotPos);
		Debug.Log("mikawari");
	}

    public void GetHit(int damage, Vector3 forceDir)
    {
    	GetHit(damage);
		// The force is half of forceDir and is applied even when invincibility blocked the damage.
		AddForce(forceDir * 0.5f);
    }

    public void GetComboHit(int damage)
    {
        GetHit(damage);
    }

    //受击结束
    public void GetHitEnd()
    {
		if (data[eNowHP] > 0)
        	ChangeState(CharaState.stStand);
    }

    protected override void FallProcess(ref float rate)
    {
        // Landing is detected by exact equality with the ground height -4.5. The hit body drops
        // back to its standing centre at that point.
        if (nPos.y == -4.5f) {
        	HitBody.center = new Vector3(0, 1.5f, 0);
			ChangeState(CharaState.stLanding);
        }
    }

    protected override void LandingProcess(ref float rate)
    {
        if (rate > 0.8f) {
            Scale = new Vector3(1, 1, 1);
            ChangeState(CharaState.stStand);
        }
    }

	protected void GetHitProcess()
	{
		if (stateRate > 0.8f) {
			ToFall();
		}
	}

	private void Attack1ActProcess()
	{
		// Waits while an attack act is still pending. After timeAttackEnd passes 0.5 and the
		// animation passes 0.8, the character falls and the eye particles stopped at the act's
		// start play again.
		if(flagNeedAtkAct)
			return;
		
		timeAttackEnd.x += Time.deltaTime;
		if(timeAttackEnd.x > timeAttackEnd.y && stateRate > 0.8f)
		{
			fallStartY = nPos.y;
			impactForce = 0;
			EyesPs[0].Play();
			EyesPs[1].Play();
			Scale = new Vector3(1, 1, 1);
			ChangeState(CharaState.stFall);
		}
	}

	/// <summary>
	/// 0 is free, 1 is held and follows whoGrabMe, and 2 is frozen in place. Any value above 0
	/// blocks input in UpdateOperate.
	/// </summary>
	int grabStep = 0;
	public int GrabStep
	{
		get {
			return grabStep;
		}
	}
	Transform whoGrabMe;
	public void GrabMe(Transform grabTm)
	{
		grabStep = 1;
		whoGrabMe = grabTm;
		// Ends any stroke in progress and closes its accept window before freezing.
		timeWaitAttack.x = timeWaitAttack.y + 1;
		flagAcceptAttack = false;
		flagAttacking = false;
		flagNeedAtkAct = false;
		ChangeState(CharaState.stFreeze);
	}

	public void FreezeMe()
	{
		grabStep = 2;
		ChangeState(CharaState.stFreeze);
	}

	public void ReleaseMe()
	{
		grabStep = 0;
		whoGrabMe = null;
	}

	private void FreezeProcess()
	{
		// Once ReleaseMe sets the step to 0, the character falls. Depth is kept at 15 in every
		// case.
		if (grabStep == 0){
			ToFall();
		}else if (grabStep == 1 && whoGrabMe) {
			nPos = whoGrabMe.position - PivotPos;
		}
		nPos.z = 15;
	}

	void KOProcess()
	{
		if (!StageMgr.Me.FlagPlaying) {
			return;
		}

		// The knock-out only advances while the stage is playing. Its x is clamped to -5..8. The
		// roll to 90 degrees uses a window twice as long as the flight and stops updating once
		// that window passes.
		timeMove.x += Time.deltaTime;
		nPos = MoveMgr.EvaParabola(ref deadPos, ref deadHiPos, ref deadP, ref timeMove);
		nPos.x = Mathf.Clamp(nPos.x, -5, 8f);
		Vector2 timeRoll = timeMove;
		timeRoll.y *= 2;
		if (timeRoll.x < timeRoll.y) {			
			rootTm.localRotation = Quaternion.Euler(new Vector3(0,0,90*GD.GetInterRate(timeRoll,1)));
		}
	}
}
