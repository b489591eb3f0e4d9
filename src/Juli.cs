/*
 * Drives a stone-throwing enemy. It runs in the back lane (z 22) and, once past x 0, taunts, then
 * jumps on an arc to the action's high point on the front plane (z 15), throws its stone in
 * mid-air, falls and runs off without it. On the front plane, passing x 16 starts a charge with
 * smoke and whirlwind effects that restores the stone. Passing x -16 puts it back in the back lane
 * at the left limit, so the cycle repeats.
 */
using UnityEngine;

public class Juli : Enemy
{
    private float scrSize;
    public GameObject stone;
    
    private EfxObj smokeObj;
    private EfxObj whirlObj;

    private bool flagHaveStone = true;
    
    private Vector2 timeThrow;

    private int moveSide;
    private Vector3 jumpPos;

    public float throwSubState = 1;

    public override void InitMe()
    {
        base.InitMe();
        stateUpdates.Add(CharaState.stRun, RunProcess);
        stateUpdates.Add(CharaState.stTaunt, TauntProcess);
        // Both run states share RunProcess; scrSize 16 is the x limit on either side.
        stateUpdates.Add(CharaState.stRunNoStone, RunProcess);
        scrSize = 16;
        PivotPos = new Vector3(0, 3, 0);
        barPosOffset = new Vector3(-0.9f, 4.2f, 0);
    }

    public override void Spawn(DataTransfer.StageAction ac)
    {
        SpawnBaseInit(ref ac);
        NowPos= new Vector3(-10, -3.75f, 22);
        groundSpd = 0.3f;
        ChangeState(CharaState.stRun);
        flagCanHit = false;
        jumpPos = ac.HighPt;
        jumpPos.z = 15;
    }

    public override void RunProcess()
    {
        Run();
        if (nPos.x > 0&&nPos.z>15)
        {
            ChangeState(CharaState.stTaunt);
            
            track = new Parabora(nPos, jumpPos);
            timeMove.x = 0;
            timeMove.y = 0.9f;
        }
        else if (nPos.z < 16)
        {
            if (nPos.x > scrSize)
            {
                ChangeState(CharaState.stAttack2);
                // The effects are made once and parented to the root; later charges only re-enable
                // them.
                if (smokeObj == null)
                {
                    smokeObj = ResPool.Me.AddBattleEfx(ResPool.EfxMoveSmoke, nPos);
                    smokeObj.transform.parent = rootTm;
                    smokeObj.transform.localPosition = Vector3.zero;
                    whirlObj = ResPool.Me.AddBattleEfx(ResPool.EfxWhirlWind, nPos);
                    whirlObj.transform.parent = rootTm;
                    whirlObj.transform.localPosition = Vector3.zero;
                    whirlObj.transform.localRotation = Quaternion.Euler(10, 0, 0);
                }
                else
                {
                    smokeObj.gameObject.SetActive(true);
                    whirlObj.gameObject.SetActive(true);
                }
                ani.speed = 1;
            }
            else if (nPos.x < -scrSize)
            {
                // Resets to the back lane at the left limit, unhittable, with the stone restored
                // if it was thrown.
                nPos = new Vector3(-scrSize, -4, 22);
                groundSpd = 0.3f;
                flagCanHit = false;
                ChangeState(CharaState.stRun);
                if (!flagHaveStone)
                {
                    flagHaveStone = true;
                    stone.SetActive(true);
                }
            }
        }
    }

    protected override void FallProcess(ref float rate)
    {
        // Landing is detected only at exactly y -4.5; the next run direction is chosen then.
        if (nPos.y == -4.5f)
        {
            ChangeState(CharaState.stLanding);

            DecideNext();
        }
    }

    protected override void LandingProcess(ref float rate)
    {
        base.LandingProcess(ref rate);
        // Landing passes straight into stRunNoStone.
        ChangeState(CharaState.stRunNoStone);
    }
    
    void TauntProcess()
    {
        if (stateRate > 0.7f)
        {
            flagCanHit = true;
            ChangeState(CharaState.stGetIn);
        }
    }

    protected override void GetInProcess(ref float rate)
    {
        // timeMove is not advanced here; its 0.9 length was set in RunProcess, and at the arc's
        // end the fall is prepared and the throw state begins.
        nPos = track.Evaluate(timeMove.x, timeMove.y);
        if (timeMove.x > timeMove.y)
        {
            PrepareFall();

            ChangeState(CharaState.stAttack1);
            return;
        }
    }
    
    /// <summary>
    /// Falls slowly with ground speed zero; from 50% it throws (only while holding the stone), and
    /// from 80% it falls at speed 5.
    /// </summary>
    protected override void Attack1Process(ref float rate)
    {
        fallSpd = 1;
        groundSpd = 0;
        FallProcess(ref rate);
        if (rate > 0.5f)
        {
            JuliThrowStone();
        }

        if (rate > 0.8f)
        {
            fallSpd = 5;
            ChangeState(CharaState.stFall);
        }
    }

    public void JuliThrowStone()
    {
        Debug.Log("4988============================ stone");
        if (flagHaveStone)
        {
            GameMgr.Me.AddBullet(nPos + PivotPos, GameMgr.Me.PlayerPos, BulletMgr.BulletStone, data[eAtk]);
            flagHaveStone = false;
            stone.SetActive(false);
        }
    }

    /// <summary>
    /// Past x 0 it starts the throw; otherwise it walks right at 2 units per second.
    /// </summary>
    public void CheckStartThrow()
    {
        if (nPos.x > 0)
        {
            ChangeState(CharaState.stAttack1);
        }
        else
        {
            nPos += new Vector3(2*Time.deltaTime, 0, 0);
        }
        timeThrow.x += Time.deltaTime;
    }

    /// <summary>
    /// Sets an arc to (0, -1, 15) with a 1.3 length held in timeThrow.
    /// </summary>
    public void JuliStartJump()
    {
        track = new Parabora(nPos, new Vector3(0, -1, 15));
        timeThrow.x = 0;
        timeThrow.y = 1.3f;
    }

    public void DecideNext()
    {
        // Random.Range(0, 2) returns 0 or 1, so each direction has even odds.
        if (Random.Range(0, 2) == 1)
        {
            groundSpd = -1;
        }
        else
        {
            groundSpd = 1;
        }
    }

    public void InterMove()
    {
        nPos += MoveMgr.GetGroundDragOffset() * moveSide;
    }

    /// <summary>
    /// Restores the stone and enables the attack box once, then shifts by twice the ground drag
    /// each call until x drops below -16. At that point it goes back to the back lane and the
    /// effects are hidden.
    /// </summary>
    protected override void Attack2Process(ref float rate)
    {
        if (!flagHaveStone)
        {
            flagHaveStone = true;
            stone.SetActive(true);
            attackBox.enabled = true;
        }
        nPos = nPos - MoveMgr.GetGroundDragOffset()*2;
        if (nPos.x < -scrSize)
        {
            ChangeState(CharaState.stRun);
            nPos = new Vector3(-scrSize, -4, 22);
            flagCanHit = false;
            groundSpd = 0.3f;
            attackBox.enabled = false;
            if (smokeObj != null)
            {
                smokeObj.gameObject.SetActive(false);
                whirlObj.gameObject.SetActive(false);
            }
        }
    }

    protected override void DieProcess(ref float rate)
    {
        // Breaks into two parts: one at pivot height sent upward, one at the feet sent downward.
        PartDropper obj = ResPool.Me.AddBattleEfx(ResPool.EfxJuliPartA, nPos + PivotPos) as PartDropper;
        obj.VelocityUp();
        obj = ResPool.Me.AddBattleEfx(ResPool.EfxJuliPartB, nPos) as PartDropper;
        obj.VelocityDown();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            // Contact deals 1.5 times attack, floored; for example, 7 gives 10.
            GameMgr.Me.PlayerHit(Mathf.FloorToInt(data[eAtk] * 1.5f));
            Debug.Log("Hit player");
        }
    }
}
