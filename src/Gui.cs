/*
 * Drives a mace-carrying enemy through a fixed cycle: it waits in the back lane until it passes
 * jumpPos, jumps along a parabola to the stage action's high point, drops to the floor at y -4.5,
 * lands, throws two mace bullets at the player, then arcs away and clears itself. InitMe adds the
 * stJump and stDef handlers to the state table. While armored, HitArmor blocks ray hits on a box
 * above each hand, or on the whole body once flagGoldBody is set. A blocked hit enters stDef,
 * which reuses the fall logic to hop and drop back down.
 */
using UnityEngine;

public class Gui : Enemy
{
    public GameObject[] maces;
    public Transform[] handsTm;
    public Transform headTm;

    override public Bounds WeakPtBox
    {
        get
        {
            // The weak point sits 0.2 above the head, pinned to the front plane z 15 where hits
            // are tested.
            Vector3 pt = headTm.position+new Vector3(0,0.2f,0);
            pt.z = 15;
            return new Bounds(pt, WeakPtSize);
        }
    }

    private Vector3 armorSize;  // armor size;
    /// <summary>
    /// Random x in [-3, 3], fixed in InitMe; it is both the start of the jump arc and the x the
    /// enemy must pass before jumping.
    /// </summary>
    private float jumpPos;

    public override void InitMe()
    {
        base.InitMe();
        stateUpdates.Add(CharaState.stJump, JumpProcess);
        stateUpdates.Add(CharaState.stDef, DefenceProcess);
        PivotPos = new Vector3(0, 3, 0);
        flagHaveBullet = true;
        armorSize = new Vector3(0.5f,2,1.0f);
        jumpPos = GD.RandomFloat(-3.0f, 3.0f);
        barPosOffset = new Vector3(-1.25f,4,0);
        fallSpd = 2;
    }

    /// <summary>
    /// Moves along the jump arc by elapsed time and hands over to stGetIn once the state is 80%
    /// through.
    /// </summary>
    protected void JumpProcess()
    {
        timeMove.x += Time.deltaTime;
        nPos = track.Evaluate(timeMove);

        if (stateRate > 0.8f)
            ChangeState(CharaState.stGetIn);
    }

    public override void Spawn(DataTransfer.StageAction ac)
    {
        SpawnBaseInit(ref ac);
        ac.HighPt.z = 15;

        // A high point above y 0 is lowered to 0.
        if (ac.HighPt.y > 0)
            ac.HighPt.y = 0;
        // The arc runs from jumpPos in the back lane (z 22) to the high point on the front plane
        // (z 15).
        track = new Parabora(new Vector3(jumpPos, -3.75f, 22), ac.HighPt);
        NowPos = new Vector3(15, -3.75f, 22);
        ChangeState(CharaState.stStand);
        flagArmor = true;
        flagCanHit = false;
        maces[0].SetActive(true);
        maces[1].SetActive(true);
        flagHaveBullet = true;
    }

    /// <summary>
    /// Fires once it is behind the front plane and left of jumpPos; for example, with jumpPos -1
    /// and a start at x 15, it jumps after x drops below -1. The enemy also becomes hittable here.
    /// </summary>
    protected override void StandProcess(ref float rate)
    {
        if (nPos.z > 15
            && nPos.x< jumpPos)
        {
            ChangeState(CharaState.stJump);
            timeMove.x = 0.0f;
            timeMove.y = 1.5f;
            flagCanHit = true;
        }
    }

    /// <summary>
    /// At 80% of the landing it turns using the negated horizontal direction to the player, drops
    /// gold body and armor so it can be hurt, and starts the mace attack.
    /// </summary>
    protected override void LandingProcess(ref float rate)
    {
        if (rate > 0.8f)
        {
            Vector3 tempDir = (GameMgr.Me.PlayerPos - nPos);
            tempDir.z = 0;
            tempDir.y = 0;
            RotToDir(-tempDir.normalized, 0.15f);

            ChangeColor(Color.gray, 0.2f);

            int atkCnt = Random.Range(0, 2);

            flagFirstHit = 0;
            flagGoldBody = false;
            flagArmor = false;

            ChangeState(CharaState.stAttack2);
        }
    }
    
    /// <summary>
    /// Below the floor at -4.5 nothing changes. While ySpd is above 0.01 it rises, and ySpd shrinks
    /// by 0.9 each call, so the 0.15 set by Defence takes 26 calls to fall under 0.01; fallStartY
    /// follows the peak. UpdateFall then drops it from that peak, and landing starts only when the
    /// result is exactly -4.5.
    /// </summary>
    protected override void FallProcess(ref float rate)
    {
        float yPos = nPos.y;

        if (yPos >= -4.5f)
        {
            if (ySpd > 0.01f)
            {
                yPos += ySpd;
                nPos.y = yPos;
                ySpd *= 0.9f;
                fallStartY = yPos;
            }
            else
            {
                yPos = MoveMgr.UpdateFall(fallStartY, yPos, -4.5f, 8);
                nPos.y = yPos;
                if (yPos == -4.5f)
                {
                    ResPool.Me.AddBattleEfx(ResPool.EfxDust, nPos);
                    ChangeState(CharaState.stLanding);
                    flagArmor = false;
                }
            }
        }
    }

    /// <summary>
    /// fallStartY tracks the arc height so a later fall starts from there; at the arc's end it is
    /// clamped to the front plane and falls while kept on screen.
    /// </summary>
    protected override void GetInProcess(ref float rate)
    {
        if (timeMove.x < timeMove.y)
        {
            nPos = track.Evaluate(rate);
            fallStartY = nPos.y;
        }
        else
        {
            nPos = track.Evaluate(rate);

            if (nPos.z < 15)
                nPos.z = 15;

            ToFall();
            flagClampInScreen = true;
        }
    }

    /// <summary>
    /// The leave arc ends 10 units left, at y 1 to 3 (the int Random.Range excludes 3), and at z 25
    /// behind the play plane.
    /// </summary>
    public void ReadyToLeave()
    {
        Vector3 pt;
        pt.x = nPos.x - 10;
        pt.y = 1 + Random.Range(0, 3);
        pt.z = 25;
        track = new Parabora(nPos, pt);
        timeMove.x = 0;
        timeMove.y = 0.8f;
        ChangeState(CharaState.stLeave);
        attackBox.enabled = false;

        flagClampInScreen = false;
    }

    /// <summary>
    /// The timer runs at double speed, so the 0.8 leave length ends after 0.4 seconds and the enemy
    /// is cleared.
    /// </summary>
    public void GuiLeave()
    {
        timeMove.x += Time.deltaTime * 2;
        nPos = track.Evaluate(timeMove.x, timeMove.y);

        if (timeMove.x > timeMove.y)
            ClearMe();
    }

    protected override void Attack1Process(ref float rate)
    {
    }
    
    /// <summary>
    /// From 50% it turns, follows ground drag and throws both maces once; flagHaveBullet blocks
    /// repeat throws and the held maces are hidden.
    /// </summary>
    protected override void Attack2Process(ref float rate)
    {
        if (rate > 0.5f)
        {
            Vector3 tempDir=(GameMgr.Me.PlayerPos - nPos);
            tempDir.z = 0;
            tempDir.y = 0;
            RotToDir(-tempDir.normalized,0.05f);

            nPos -= MoveMgr.GetGroundDragOffset();

            if (flagHaveBullet)
            {
                GameMgr.Me.AddBullet(nPos + PivotPos, GameMgr.Me.PlayerPos, BulletMgr.BulletMace, data[eAtk]);
                // The second mace starts up to 2 above or below the first and aims 2 left and 2
                // above the player.
                Vector3 vOffsetTemp = new Vector3(0, GD.RandomFloat(-2.0f, 2.0f), 0);
                GameMgr.Me.AddBullet(nPos + PivotPos-vOffsetTemp, GameMgr.Me.PlayerPos+new Vector3(-2.0f,2,0), BulletMgr.BulletMace, data[eAtk]);
                maces[0].SetActive(false);
                maces[1].SetActive(false);
                flagHaveBullet = false;
            }
        }

        if (rate > 0.8f)
        {
            ReadyToLeave();
            ChangeState(CharaState.stLeave);
        }
    }

    /// <summary>
    /// Body box centered 1.8 above the root's local position.
    /// </summary>
    override public Bounds BBox
    {
        get
        {
            Bounds bd = new Bounds();
            bd.center = rootTm.localPosition + new Vector3(0, 1.8f, 0); //body center
            bd.size = BodySize;
            return bd;
        }
    }

    /// <summary>
    /// Returns true when the ray is blocked within dis. Each hand box is 0.5 wide and rises from
    /// the hand by armorSize.y (2) on plane z 15.
    /// </summary>
    public override bool HitArmor(Ray r, float dis, Vector3 strokeDir)
    {
        if (flagArmor==false)
            return false;

        if (flagGoldBody)
        {
            float tempF;
            if (BBox.IntersectRay(r, out tempF))
                if (tempF <= dis)
                {
                    Defence(BBox.center, strokeDir.normalized);
                    return true;
                }
        }

        for (int i = 0; i < handsTm.Length; i++)
        {
            Vector3 pt = handsTm[i].position;
            pt.z = 15;
            Bounds boundTemp = new Bounds(pt + new Vector3(0, armorSize.y * 0.5f, 0), armorSize);
            StageMgr.Me.DrawBox(boundTemp);

            float tempF;
            if (boundTemp.IntersectRay(r, out tempF))
            {
                if (tempF <= dis)
                {
                    flagFirstHit = 1;
                    ChangeColor(GD.YellowText,0.2f);
                    Defence(pt, strokeDir.normalized);
                    Debug.Log("HitArmor");
                    return true;
                }
                else
                    Debug.Log("hit but,Distance error");
            }
        }

        return false;
    }

    /// <summary>
    /// Sparks are placed 2 units toward the camera. The 0.5 horizontal push and ySpd 0.15 make a
    /// small hop before FallProcess drops it again. Gold body then lets the whole body block later
    /// hits until landing clears it.
    /// </summary>
    void Defence(Vector3 hitPos, Vector3 rayDir)
    {
        hitPos += new Vector3(0, 0, -2);
        ResPool.Me.AddBattleEfx(ResPool.EfxHitSpark, hitPos);
        ResPool.Me.AddBattleEfx(ResPool.EfxHitSun, hitPos);
        SoundMnger.Me.PlaySoundEffect(56);
        ChangeState(CharaState.stDef);
        rayDir.z = 0;
        AddForce(rayDir.normalized * 0.5f);
        ySpd = 0.15f;
        nPos.z = 15;
        offset = Vector3.zero;

        flagGoldBody = true;
        flagClampInScreen = true;
    }

    Vector3 offset;
    float ySpd;
    
    protected void DefenceProcess()
    {
        FallProcess(ref stateRate);
    }
    
    /// <summary>
    /// Each frame, draws the same hand boxes that HitArmor tests.
    /// </summary>
    protected override void UpdateMe()
    {
        base.UpdateMe();
        for (int i = 0; i < handsTm.Length; i++)
        {
            Vector3 pt = handsTm[i].position;
            pt.z = 15;
            Bounds boundTemp = new Bounds(pt + new Vector3(0, armorSize.y * 0.5f, 0), armorSize);
            StageMgr.Me.DrawBox(boundTemp);
        }
    }

    bool flagHaveBullet;

    bool flagGoldBody;

    /// <summary>
    /// A hit during a GetIn arc above the floor cuts the arc short and drops the enemy into a fall.
    /// </summary>
    public override int AddPreHit(int atk, bool hitWeak,Vector3 pOffset,float factor)
    {
        if (nowState != CharaState.stLeave)
            flagClampInScreen = true;
        int addHp = base.AddPreHit(atk, hitWeak, pOffset,factor);

        if (addHp < data[eNowHP] 
            && nowState == CharaState.stFall
            && nowState!=CharaState.stLeave)
        {
            AddForce(pOffset.normalized * 0.5f);
        }

        nPos.z = 15;

        if (nPos.y > -4.5f && nowState == CharaState.stGetIn)
            ChangeState(CharaState.stFall);

        return addHp;
    }

    public void StartAttack()
    {
        attackBox.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            GameMgr.Me.PlayerHit(data[eAtk]);
            Debug.Log("Hit player");
        }
    }

    /// <summary>
    /// Breaks into two parts: one at pivot height sent upward, one at the feet sent downward.
    /// </summary>
    protected override void DieProcess(ref float rate)
    {
        SoundMnger.Me.PlaySoundEffect(61);
        PartDropper obj = ResPool.Me.AddBattleEfx(ResPool.EfxGuiPartA, nPos + PivotPos) as PartDropper;
        obj.VelocityUp();
        obj = ResPool.Me.AddBattleEfx(ResPool.EfxGuiPartB, nPos) as PartDropper;
        obj.VelocityDown();
    }
}
