/*
 * Drives a boss that moves around the stage on a hook and rope, using a state machine whose
 * handlers InitMe registers in stateUpdates. It enters on a rope swing. Each stKaiSwitch then
 * steps battleMode: mode 1 runs three attacks chosen by DecideAtk, and the next switch swings the
 * boss off screen and back on the hook. Below 30% HP a final phase tracks the player and slashes
 * three times between exits. SetAnchorToArm and ResetAnchor move the logical position nPos to the
 * arm and back, and anchorFix holds only one offset at a time.
 */
using UnityEngine;


public class Kai : Enemy
{
    
    public GameObject KaiHookPrefab;
    public Transform HookRoot;
    public Transform ArmRoot;
    public Transform SwordRoot;
    public GameObject SpikeObj;
    public GameObject FaceMask;
    /// <summary>
    /// Played in the first half of a switch in battleMode 0 and in the final switch. It is stopped
    /// in battleMode 1, on spawn and after the third final slash.
    /// </summary>
    public ParticleSystem WaveEfx;
    /// <summary>
    /// The box is rebuilt from the current world position plus BodyCenter on every read, so it
    /// follows the object.
    /// </summary>
    public override Bounds BBox
    {
        get
        {
            return new Bounds(transform.position + BodyCenter, BodySize);
        }
    }
    /// <summary>
    /// Step of the entry sequence in GetInProcess: 0 throws the hook, 1 rides the rope, 2 hands
    /// over to stKaiSwitch. WaitProcess sets it back to 0.
    /// </summary>
    private int getinStep;
    private float lineLength;
    private Vector3 pinPoint;
    /// <summary>
    /// Added to both rootTm and nPos when the entry ends, which drops the boss 4.76 units below
    /// where the rope left it.
    /// </summary>
    private Vector3 hookGravityPos = new Vector3(0, -4.76f, 0);
    /// <summary>
    /// Phase counter stepped by KaiSwitch: 0 before attacks and 1 while they run. Reaching 2 wraps
    /// it to 0 and triggers LeaveScreen.
    /// </summary>
    private int battleMode;
    private LaserAimObj aimLaser;
    private GameObject spikeSpawned;
    private float moveSpd = 15f;
    #region AttackObj

    /// <summary>
    /// Created from KaiHookPrefab in InitMe as a separate object, parked at x -1024 until it is
    /// thrown, and destroyed in ClearMe.
    /// </summary>
    private KaiHook hookObj;
    #endregion

    public override void InitMe()
    {
        base.InitMe();
        stateUpdates.Add(CharaState.stKaiSwitch, KaiSwitch);  
        stateUpdates.Add(CharaState.stIdle, DoNothing);
        stateUpdates.Add(CharaState.stKaiHookBack, HookBackProcess);
        stateUpdates.Add(CharaState.stAttack3, ShootSpike);
        stateUpdates.Add(CharaState.stKaiLeaveScreen, LeaveScreenProcess);
        stateUpdates.Add(CharaState.stWait, WaitProcess);
        stateUpdates.Add(CharaState.stSkyFall, SkyFallProcess);
        stateUpdates.Add(CharaState.stGrabAtk, GrabAtkProcess);
        stateUpdates.Add(CharaState.stKaiMove, MoveProcess);
        stateUpdates.Add(CharaState.stFinalSwitch, FinalSwitchProcess);
        stateUpdates.Add(CharaState.stKaiTracking, TrackingProcess);
        PivotPos = Vector3.zero;
        barPosOffset = new Vector3(-1.25f, 4.5f, 0);
        fallSpd = 10;
        hookObj = Instantiate(KaiHookPrefab).GetComponent<KaiHook>();
        hookObj.transform.localPosition = new Vector3(-1024, 0, 0);
        // PivotPos ends as (0,3,0). GetHits and DieProcess add it to nPos to place effects.
        PivotPos = new Vector3(0, 3, 0);
    }
	public override void Spawn(DataTransfer.StageAction ac)
	{
		base.Spawn(ac);
		// Entry starts in stGetIn from (12,-2,15) with battleMode 0, so the first stKaiSwitch
		// moves to mode 1 and starts attacking.
		ChangeState(CharaState.stGetIn);
		timeMove.x = 0;
		timeMove.y = 1;
        getinStep = 0;
        NowPos = new Vector3(12, -2, 15);
        battleMode = 0;
        WaveEfx.Stop(true);
	}

    /// <summary>
    /// While stateRate is below 0.5 the body levels out and sinks. Once stateRate passes 0.8,
    /// battleMode advances: from 0 it becomes 1 and DecideAtk starts an attack; from 1 it reaches
    /// 2, wraps to 0, and LeaveScreen starts the exit.
    /// </summary>
    private void KaiSwitch()
    {
        if (StageMgr.Me.FlagPlaying == false)
            return;
        // Keeps the hook parented to HookRoot so it moves with the body during the switch.
        hookObj.transform.SetParent(HookRoot);

        if (rootTm.localRotation != Quaternion.identity)
        {
           
            // The lerp factor is stateRate, so the rotation closes in on identity as the animation
            // runs.
            rootTm.localRotation = Quaternion.Lerp(rootTm.localRotation, Quaternion.identity,stateRate);

        }
        if (stateRate < 0.5f)
        {
            AddForce(Vector3.down * Time.deltaTime * 0.1f);
            // Mode 0 is the switch after an entry or return, and it shows the wave; mode 1 is the
            // switch after three attacks, and it hides it.
            if (battleMode == 0 && WaveEfx.isPlaying == false)
            {
                WaveEfx.Play(true);
            }
            else if (battleMode == 1 && WaveEfx.isPlaying == true)
            {
                WaveEfx.Stop(true);
            }
        }
        if (stateRate > 0.8f)
        {
            battleMode++;
            if (battleMode == 2)
            {
                battleMode = 0;
                LeaveScreen();
            }
            else
            {
                DecideAtk();
            }
        }
    }

    /// <summary>
    /// Puts the body at the rope end and turns it to look along the hook's up axis, with a -90
    /// degree yaw added on top.
    /// </summary>
    public void AdjustByRope()
    {
        rootTm.localRotation = Quaternion.LookRotation(hookObj.transform.up) * Quaternion.Euler(0,-90,0);
        nPos = hookObj.RopeObj.position;
    }

    /// <summary>
    /// 出場 
    /// </summary>
    /// <param name="rate"></param>
    protected override void GetInProcess(ref float rate)
	{
        if (StageMgr.Me.FlagPlaying == false)
            return;
		timeMove.x += Time.deltaTime;

        switch (getinStep)
        {
            case 0:
                // Shifts the model so the arm, not the body origin, sits at NowPos (12,-2,15)
                // before the throw.
                transform.localPosition = NowPos - ArmRoot.position;
                Vector3 hookTargetPos = new Vector3(4, 5, 15) ;
                Vector3 throwDir = hookTargetPos - ArmRoot.position;
                // Depth is dropped so the throw stays in the XY plane.
                throwDir.z = 0;
                hookObj.InitMe(null, ArmRoot.position, throwDir, 5, 20);
                hookObj.KaiTm = HookRoot;
                getinStep++;
                timeMove.x = 0;
                timeMove.y = 0.3f;
                break;
            case 1:
                // Waits for the hook to catch. The body then follows the rope until nPos.x drops
                // below 5, when it lets go with a small up-left push.
                if (hookObj.FlagGrabbed == true)
                {
                    AdjustHookRope();
                    if (nPos.x < 5)
                    {
                        hookObj.RegainHook();
                        hookObj.transform.SetParent(HookRoot);
                        AddForce(new Vector3(-0.2f, 0.2f, 0f));
                        getinStep++;
                    }
                    else
                        AdjustByRope();
                }
                break;
            case 2:
                ChangeState(CharaState.stKaiSwitch);
                // The boss cannot be hit during the switch; DecideAtk makes it hittable again in
                // mode 1.
                flagCanHit = false;
                // Undoes the step 0 arm offset so the model sits back on its root.
                transform.localPosition = Vector3.zero;
                rootTm.localPosition += hookGravityPos;
                nPos += hookGravityPos;
                break;
        }
	}
    /// <summary>
    /// Reels the hook back while nPos is below y 0, and holds it once the body is at or above 0.
    /// </summary>
    private void AdjustHookRope()
    {
        if (nPos.y < 0)
        {
            hookObj.BackHook();
        }
        else
        {
            hookObj.Still() ;
        }
    }
    /// <summary>
    /// 離場
    /// </summary>
    /// <param name="rate"></param>
    protected override void LeaveProcess(ref float rate)
	{
        AdjustHookRope();
		// Once the root passes x -8 it moves to (5,-3,15), and the hook exit in stKaiLeaveScreen
		// takes over.
		if (rootTm.localPosition.x < -8)
		{
			rootTm.localPosition = new Vector3(5, -3, 15);
            ChangeState(CharaState.stKaiLeaveScreen);	
		}
	}
    /// <summary>
    /// Attacks started in the current round. DecideAtk returns to stKaiSwitch on the call after the
    /// third.
    /// </summary>
    private int attackCircleCt;
    /// <summary>
    /// Trace: with counts 0, 1 and 2, each call starts an attack and the count rises to 3; the
    /// fourth call sees 3 &gt; 2, clears the count and switches phase. In mode 1, each choice is
    /// equally likely: the spike shot, or a move to (6,2,15) that ends in the grab attack. In any
    /// other mode the boss goes straight to the spike shot.
    /// </summary>
    private void DecideAtk()
    {
        if (attackCircleCt > 2)
        {
            attackCircleCt = 0;
            ChangeState(CharaState.stKaiSwitch);
            return ;
        }
        if (battleMode == 1)
        {
            flagCanHit = true;
            rootTm.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
            SetAnchorToArm();           
            if (Random.Range(0, 2) == 0)
            {
                ChangeState(CharaState.stAttack3);
                // Lets step 3 of ShootSpike fire once for this attack.
                flagShootSpike = false;
            }
            else
            {
                MoveTo(new Vector3(6, 2, 15));
                // Fresh throw count for Attack2Process, which allows 5 throws.
                GrabCounter = 0;
            }
            attackCircleCt++;           
        }
        else
        {
            ChangeState(CharaState.stAttack3);
        }
    }
    /// <summary>
    /// LateUpdate runs after the frame's animation, so the arm aim set here is what gets drawn. The
    /// arm is aimed only while the hook is out during entry or the hook exit, pointing from the
    /// rope end toward the hook's attack object.
    /// </summary>
    void LateUpdate()
    {
        if (hookObj.State != KaiHook.StateIdle)
        {
            if (nowState == CharaState.stGetIn || nowState == CharaState.stKaiLeaveScreen)
            {
                Vector3 ropeDir = hookObj.AttackObj.position - hookObj.RopeObj.position;
                ArmRoot.rotation = Quaternion.LookRotation(ropeDir, Vector3.right) * Quaternion.Euler(0, 90, 0);
            }
        }
    }
    /// <summary>
    /// Offset last applied by SetAnchorToArm. Zero means the boss is not anchored, and GetHits uses
    /// this to choose where the hit spark goes.
    /// </summary>
    private Vector3 anchorFix;
    /// <summary>
    /// nPos shifts by anchorFix while the transform and the health-bar offset shift the opposite
    /// way. Example: with the arm at (10,1,15) and NowPos at (12,-2,15), anchorFix is (-2,3,0), so
    /// nPos gains (-2,3,0) and transform.localPosition loses it.
    /// </summary>
    private void SetAnchorToArm()
    {
        anchorFix = ArmRoot.position - NowPos;
        anchorFix.z = 0;
        Debug.Log("Original pos: " + nPos);
        nPos += anchorFix;
        transform.localPosition -= anchorFix;
        barPosOffset -= anchorFix;
        Debug.Log("< Set anchor >  Pos: " + nPos + "  ---  anchorFix: " + anchorFix + "  ---  transformPos: " + transform.position);
    }
    /// <summary>
    /// Undoes the last anchor, restores the health-bar offset set in InitMe, and faces +x. Because
    /// anchorFix is cleared, a second call leaves nPos unchanged.
    /// </summary>
    private void ResetAnchor()
    {
        nPos -= anchorFix;
        barPosOffset = new Vector3(-1.25f, 4.5f, 0);
        transform.localPosition = Vector3.zero;
        rootTm.rotation = Quaternion.LookRotation(Vector3.right);
        anchorFix = Vector3.zero;
    }
    /// <summary>
    /// Clears the mirrored z scale left by TrackingProcess, then starts the exit from stSkyFall
    /// anchored at the arm, where SkyFallProcess throws the hook from.
    /// </summary>
    private void LeaveScreen()
    {
        
        transform.localScale = Vector3.one;
        ChangeState(CharaState.stSkyFall);
        SetAnchorToArm();
    }

    private Vector3 moveDir;
    /// <summary>
    /// Final-phase slash, reached from TrackingProcess. After 30% of the state, the attack box
    /// turns on once with a slash effect, mirrored on x when the boss is not flipped. After 90%,
    /// the box turns off. The third slash (finalStepAtkCt reaching 3) stops the wave and exits the
    /// screen; earlier slashes go back to tracking.
    /// </summary>
    protected override void Attack1Process(ref float rate)
	{
        if (stateRate > 0.3f)
        {
            if (attackBox.enabled == false)
            {
                attackBox.enabled = true;

                EfxObj efx = ResPool.Me.AddBattleEfx(ResPool.EfxBossSlash, nPos + new Vector3(0, 0, -3)); //Efx
                if (transform.localScale.z == 1)
                {
                    efx.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    efx.transform.localScale = Vector3.one;
                }
            }     
        }
        if (stateRate > 0.9f)
        {
            attackBox.enabled = false;
            finalStepAtkCt++;
            if (finalStepAtkCt > 2)
            {
                finalStepAtkCt = 0;
                WaveEfx.Stop(true);
                LeaveScreen();
            }
            else
            {
                ChangeState(CharaState.stKaiTracking);
            }
            
        }
        
    }
    /// <summary>
    /// Slashes in the current final-phase visit; cleared when the third one starts an exit.
    /// </summary>
    private int finalStepAtkCt = 0;
    /// <summary>
    /// True from a throw until its result is handled, so each attempt throws the hook once.
    /// </summary>
    private bool flagEjected;
    /// <summary>
    /// Throws made in the current grab attack. It is reset to 0 by DecideAtk before a move and when
    /// the fifth throw ends.
    /// </summary>
    private int GrabCounter;
    /// <summary>
    /// Grab attack. Near the end of the animation the hook is thrown once per attempt, up to 5
    /// times. Each attempt ends when the hook is back idle: a catch leads to stGrabAtk, a miss
    /// to stKaiHookBack, which re-enters this state.
    /// </summary>
    protected override void Attack2Process(ref float rate)
    {
        if (rate > 0.96f)
        {
            if (flagEjected == false && hookObj.State == KaiHook.StateIdle && GrabCounter < 5)
            {
                // Throws along -HookRoot.right in the XY plane. Each throw also tilts the body 5
                // more degrees about x, so the tilt builds up over the attempts.
                Vector3 dir = -HookRoot.right;
                dir.z = 0;
                hookObj.Grab(HookRoot.position, dir, 30, 16);
                rootTm.rotation *= Quaternion.Euler(-5, 0, 0);
                GrabCounter++;
                flagEjected = true;
                hookObj.GrabLogic.FlagCanGrab = true;

                // Each throw also lobs two bombs from the body, aimed above it.
                GameMgr.Me.AddBullet(rootTm.position, rootTm.position + Vector3.up * 2 + new Vector3(GD.RandomFloat(-2, 1), 0, 0), BulletMgr.BulletBomb, data[eAtk]);
                GameMgr.Me.AddBullet(rootTm.position, rootTm.position + Vector3.up * 2 + new Vector3(GD.RandomFloat(-2, 1), 0, 0), BulletMgr.BulletBomb, data[eAtk]);
                Debug.Log("Shoot");
            }          
        }
        if (flagEjected == true && hookObj.State == KaiHook.StateIdle && GrabCounter < 6)
        {           
            // PlayerGrabStep above 0 counts as a catch: the player is unfrozen and stGrabAtk deals
            // the damage.
            if (StageMgr.Me.PlayerGrabStep > 0)
            {
                StageMgr.Me.FreezePlayer(false);
                rootTm.rotation =Quaternion.LookRotation( Vector3.right);
                ChangeState(CharaState.stGrabAtk);
                return;
            }
            else
            {
                // On a miss, grabbing is turned off and stKaiHookBack comes back here for the next
                // throw.
                flagEjected = false;
                hookObj.GrabLogic.FlagCanGrab = false;
                ChangeState(CharaState.stKaiHookBack);
                Debug.Log("Back");
            }

                
        }
        // After the fifth throw returns idle, this runs in the same frame as the miss branch
        // above, so DecideAtk overrides the stKaiHookBack change. A catch returns before reaching
        // this.
        if (GrabCounter == 5 && hookObj.State == KaiHook.StateIdle)
        {
            Debug.Log("Error here");
            GrabCounter = 0;
            rootTm.rotation = Quaternion.LookRotation(Vector3.right);
            ResetAnchor();
            DecideAtk();
            return ;
        }
        if (hookObj.FlagGrabbed)
        {
            // While the hook holds the player, the body stays 3 units behind the rope end along
            // the hook's forward axis.
            nPos = hookObj.RopeObj.position - hookObj.transform.forward * 3;
        }
    }

    /// <summary>
    /// Pause between throws. At 90% of the animation it re-enters stAttack2, unless 5 throws were
    /// made.
    /// </summary>
    private void HookBackProcess()
    {
        if (GrabCounter < 5 && stateRate > 0.9f)
        {
            ChangeState(CharaState.stAttack2);
        }
    }
    /// <summary>
    /// Step of ShootSpike: 0 attaches the spike, 1 slows the animation, 2 aims for 2 seconds, 3
    /// fires, 4 waits for the end.
    /// </summary>
    private int shootStep;
    private bool flagShootSpike;  
    private void ShootSpike()
    {
        if (shootStep == 0)
        {
            if (stateRate > 0.4f)
            {
                // The spike object is created once and reactivated on later shots.
                if (spikeSpawned == null)
                {
                    spikeSpawned = Instantiate(SpikeObj);
                }
                else
                {
                    spikeSpawned.SetActive(true);
                }


                Transform tm = spikeSpawned.transform;
                tm.SetParent(SwordRoot);
                tm.localPosition = Vector3.zero;
                tm.localRotation = Quaternion.Euler(0, 180, 0);
                tm.localScale = Vector3.one;

				shootStep++;
            }
        }
        else if (shootStep == 1)
        {
            // The animation runs at a tenth of its speed while aiming, and timeMove becomes a
            // 2-second aim timer.
            ani.speed = 0.1f;
            timeMove.x = 0;
            timeMove.y = 2;
            shootStep++;

        }
        else if (shootStep == 2)
        {
            //rotate to target
            Vector3 aimDir = ArmRoot.position - GameMgr.Me.PlayerPos;
            aimDir.z = 0;
            // aimDir points from the player to the arm, and the spike flies along -rootTm.forward,
            // so turning forward onto aimDir aims the shot at the player. The sign of the cross
            // product's z picks the turn direction. The body turns 1 degree per frame about local
            // x until it is within 1 degree.
            Vector3 cross = Vector3.Cross(rootTm.forward, aimDir.normalized);
            float angle = Vector3.Angle(rootTm.forward, aimDir.normalized);
            if (Mathf.Abs(angle) > 1)
            {
                if (cross.z > 0)
                {
                    rootTm.rotation *= Quaternion.Euler(-1, 0, 0);
                }
                else
                {
                    rootTm.rotation *= Quaternion.Euler(1, 0, 0);
                }
            }
            
            timeMove.x += Time.deltaTime;
            if (timeMove.x > timeMove.y)
            {
                ani.speed = 1;
                shootStep++;
            }

        }
        else if (shootStep == 3)
        {
            if (flagShootSpike == false && stateRate > 0.65f)
            {
                // Fires once after 65% of the state, from the sword toward a point 15 units along
                // -forward, and hides the held spike.
                GameMgr.Me.AddBullet(SwordRoot.position, SwordRoot.position - rootTm.forward * 15, BulletMgr.BulletKaiSpike, data[eAtk]);
                flagShootSpike = true;
                spikeSpawned.SetActive(false);
                shootStep++;
            }
        }
        else if (shootStep == 4)
        {
            // Waits until stateRate passes 1, then removes the arm anchor and picks the next
            // attack.
            if (stateRate > 1)
            {
                shootStep = 0;
                ResetAnchor();
                DecideAtk();
            }

        }

    }
    /// <summary>
    /// 0 on swings heading off screen. WaitProcess sets it to 1, so the next swing, back in, ends
    /// the exit.
    /// </summary>
    private int flyCt=0;
    /// <summary>
    /// Follows the rope while the hook holds. When the body passes 2 units left of the hook's
    /// attack point, the hook is let go. After the return swing (flyCt &gt; 0) it goes to
    /// stKaiSwitch, or to stFinalSwitch once the final phase has begun. Past x -13 it waits in
    /// stWait. Otherwise it drops into stSkyFall for another throw, pushed away along the hook's
    /// down axis.
    /// </summary>
    private void LeaveScreenProcess()
    {
        if (hookObj.FlagGrabbed)
        {
            AdjustHookRope();
            AdjustByRope();
            if (nPos.x < hookObj.AttackObj.position.x - 2)
            {
                hookObj.RegainHook();
                if (flyCt > 0)
                {
                    flyCt = 0;
                    if (flagFinalStep == false)
                    {
                        ResetAnchor();
                        ChangeState(CharaState.stKaiSwitch);
                        flagCanHit = false;
                    }
                    else
                    {
                        rootTm.rotation = Quaternion.LookRotation(Vector3.right);
                        ResetAnchor();
                        ChangeState(CharaState.stFinalSwitch);
                    }
                }
                else if (nPos.x < -13)
                {
                    ChangeState(CharaState.stWait);
                }
                else
                {
                    timeMove.x = 0;
                    timeMove.y = 0.5f;
                    ChangeState(CharaState.stSkyFall);
                    Debug.Log("direction:-" + hookObj.transform.up);
                    AddForce(-hookObj.transform.up * 0.3f);
                }
            }
        }
    }
    /// <summary>
    /// Falls and levels out toward +x while throwing. An idle hook that holds nothing is placed at
    /// the arm and thrown toward a point 5 units left of NowPos at y 5. Once it holds,
    /// stKaiLeaveScreen rides the rope; while it is still in flight, its transform is kept at the
    /// arm.
    /// </summary>
    private void SkyFallProcess()
    {
        if (StageMgr.Me.FlagPlaying == false)
            return;
        AddForce(Vector3.down * Time.deltaTime * 0.1f);
        rootTm.rotation = Quaternion.Lerp(rootTm.rotation, Quaternion.LookRotation(Vector3.right), 0.1f);  
        if (hookObj.FlagGrabbed == false && hookObj.State == KaiHook.StateIdle)
        {
            hookObj.transform.position = ArmRoot.position;
            Vector3 hookTargetPos = new Vector3(NowPos.x - 5, 5, 15);
            Vector3 throwDir = hookTargetPos - ArmRoot.position;
            throwDir.z = 0;
            hookObj.RopeMaxLength = 0;
            hookObj.InitMe(null, ArmRoot.position, throwDir, 5, 30);
        }
        else if (hookObj.FlagGrabbed)
        {
            ChangeState(CharaState.stKaiLeaveScreen);
        }
        else
        {
            hookObj.transform.position = ArmRoot.position;
        }

        
    }
    /// <summary>
    /// Makes the hit in GrabAtkProcess land once per grab.
    /// </summary>
    private int grabAtkStep = 0;
    /// <summary>
    /// At 60% the caught player takes the hit and is released. At 90% the anchor is removed and
    /// DecideAtk picks the next attack.
    /// </summary>
    private void GrabAtkProcess ()
    {
        if (stateRate > 0.6f && grabAtkStep ==0)
        {
            StageMgr.Me.PlayerHit(data[eAtk]);
            grabAtkStep++;
            StageMgr.Me.ReleasePlayer();
        }
        if (stateRate > 0.9f)
        {
            grabAtkStep = 0;
            ResetAnchor();
            DecideAtk();
        }
    }
    /// <summary>
    /// Off-screen pause before the return swing. The anchor is removed before NowPos moves back to
    /// (12,-2,15) and set again after, so the old offset is undone and the new one is measured from
    /// the new position.
    /// </summary>
    private void WaitProcess()
    {
        timeMove.x += Time.deltaTime;
        if (timeMove.x > timeMove.y)
        {
            flyCt = 1;
            ResetAnchor();
            NowPos = new Vector3(12, -2, 15);
            ChangeState(CharaState.stSkyFall);
            SetAnchorToArm();
            getinStep = 0;
        }
    }
    /// <summary>
    /// The hook is a separate object created in InitMe, so it is destroyed here along with the base
    /// cleanup.
    /// </summary>
    public override void ClearMe()
    {
        base.ClearMe();
        if (hookObj != null)
        {
            Object.Destroy(hookObj.gameObject);
        }
    }
    private Vector3 moveTarget;
    private Vector3 moveFrom;
    /// <summary>
    /// 設定移動初始值 
    /// </summary>
    /// <param name="target"></param>
    private void MoveTo(Vector3 target)
    {
        // One-second move from the current nPos; MoveProcess ends it in stAttack2.
        timeMove.x = 0;
        timeMove.y = 1;
        moveFrom = nPos;
        moveTarget = target;
        ChangeState(CharaState.stKaiMove);
    }
    private void MoveProcess()
    {
        if (StageMgr.Me.FlagPlaying == false)
            return;
        timeMove.x += Time.deltaTime;
        if (timeMove.x < timeMove.y)
        {
            // nPos is moveFrom plus the path scaled by the rate GD.GetInterRate gives for timeMove
            // with InOutCubic. On the last frame it snaps to moveTarget, so the grab starts from
            // that exact point.
            nPos = moveFrom + ((moveTarget - moveFrom) * GD.GetInterRate(timeMove, (int)EaseCurve.InOutCubic));
        }
        else
        {
            nPos = moveTarget;
            ChangeState(CharaState.stAttack2);           
        }
    }
    /// <summary>
    /// Set once HP falls below 30%. It sends the return swing to stFinalSwitch and keeps the final
    /// phase from starting again.
    /// </summary>
    private bool flagFinalStep;
    /// <summary>
    /// Applies preDamage once. It has no effect when HP is already below 1 or nothing is pending.
    /// The spark goes at rootTm while anchored, otherwise at nPos plus PivotPos, moved 10 units
    /// down in z.
    /// </summary>
    public override void GetHits()
    {
        if (data[eNowHP] < 1)
            return;
        if (preDamage < 1)
            return;
		data[eNowHP] -= preDamage;
        if (hpBar.FlagShow == false)
            hpBar.FlagShow = true;
        hpBar.SetTo(data[eNowHP] * 1f / data[eMaxHP]);
        hitCt = 0;
        if (anchorFix != Vector3.zero)
        { 
            ResPool.Me.AddBattleEfx(ResPool.EfxHitEfxSpark, rootTm.position + new Vector3(0, 0, -2));
        }
        else
        {
            ResPool.Me.AddBattleEfx(ResPool.EfxHitEfxSpark, nPos + new Vector3(0, 0, -10) + PivotPos);
        }

        preDamage = 0;
        if (data[eNowHP] < 1)
            ChangeState(CharaState.stDie);
        else if (data[eNowHP] < data[eMaxHP] * 0.3f && flagFinalStep == false)
        {            
            //final step
            ResetAnchor();
            // The first drop below 30% of max HP, such as 290 of 1000, starts the final phase. The
            // hook is pulled back, and ani.speed is restored because ShootSpike may have left it
            // at 0.1.
            flagFinalStep = true;
            hookObj.RegainHook();
            ChangeState(CharaState.stFinalSwitch);
            ani.speed = 1;
            flagCanHit = false;
        }

    }
    protected override void DieProcess(ref float rate)
	{
		// Two pieces: one from the pivot given VelocityUp, one from nPos given VelocityDown.
		EfxObj df = ResPool.Me.AddBattleEfx(ResPool.EfxKaiPartA, nPos + PivotPos);
		PartDropper pd = df as PartDropper;
		pd.VelocityUp();
		df = ResPool.Me.AddBattleEfx(ResPool.EfxKaiPartB, nPos);
		pd = df as PartDropper;
		pd.VelocityDown();
	}
    /// <summary>
    /// The wave plays in the first half. Past 90% the boss becomes hittable, grabbing is turned
    /// off, the player is released in case a grab was under way, and tracking starts.
    /// </summary>
    private void FinalSwitchProcess()
    {
        if (stateRate < 0.5f)
        {
            if (WaveEfx.isPlaying == false)
            {
                WaveEfx.Play(true);
            }
            
        }
        if (stateRate > 0.9f)
        {
           
            flagCanHit = true;
            ChangeState(CharaState.stKaiTracking);
            hookObj.GrabLogic.FlagCanGrab = false;
            StageMgr.Me.ReleasePlayer();
        }
    }

    /// <summary>
    /// Flips the z scale to -1 when the player is to the left. Movement happens only at a distance
    /// of 2 or more, so the 0.3 cap always applies: 0.3 units per frame, not scaled by time. Inside
    /// 2 units the flip is reversed for the slash and stAttack1 starts.
    /// </summary>
    private void TrackingProcess()
    {
        Vector3 toPlayer = StageMgr.Me.PlayerPos - nPos;
        float speed = toPlayer.magnitude;
        if (speed > 0.3f)
        {
            speed = 0.3f;
        }
        if (toPlayer.x < 0)
        {
            transform.localScale = new Vector3(1, 1, -1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }

        if (toPlayer.magnitude < 2)
        {
            if (toPlayer.x < 0)
            {
                transform.localScale = Vector3.one;
            }
            else
            {
                transform.localScale = new Vector3(1, 1, -1);
            }
            ChangeState(CharaState.stAttack1);
        }
        else
        {
            nPos += toPlayer.normalized*speed;
        }

    }

    void OnTriggerEnter(Collider other)
    {
        // Each entry into the trigger by the collider named Player deals the attack value.
        if (other.name == "Player")
        {
            GameMgr.Me.PlayerHit(data[eAtk]);
        }
    }
}
