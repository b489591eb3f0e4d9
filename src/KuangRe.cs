/*
 * Drives a suicide enemy that drifts in from the right lobbing bombs, then leaps at the player and
 * explodes. GetInProcess moves it with the ground offset and throws bombs while x is above 8; once
 * x drops below 6, it leaps on a parabola halfway toward the player. CheckCatch ends the leap near
 * the player or on the ground, and CountDown, run in stBao, homes in and detonates.
 */
using UnityEngine;

public class KuangRe : Enemy
{
    public GameObject Bomb;
    public GameObject SuisideBoom;
    private Vector2 timeThrowBomb;
    public override void InitMe()
    {
        base.InitMe();
        PivotPos = new Vector3(0, 2, 0);
        barPosOffset = new Vector3(-1.25f, 2.5f, 0);
        stateUpdates.Add(CharaState.stBao, CountDown);
        NowPos = new Vector3(15, -4.5f, 15);
    }
    public override void Spawn(DataTransfer.StageAction ac)
    {
        base.Spawn(ac);
        actionID = ac.ID;
        typeID = ac.TypeCode;
        int[] d = DataTransfer.ODB.GetEnemyData(ac.TypeCode);
        // HP is scaled and data[eMaxHP] keeps its starting value. For example, base 100 with HpRate
        // 1.5 gives 150.
        data[eNowHP] = Mathf.FloorToInt(d[DataTransfer.EnemyTable.ColHP] * GameMgr.Me.HpRate);
        data[eMaxHP] = data[eNowHP];
        data[eAtk] = Mathf.FloorToInt(d[DataTransfer.EnemyTable.ColAtk] * GameMgr.Me.AtkRate);
        data[eDef] = Mathf.FloorToInt(d[DataTransfer.EnemyTable.ColDef] * GameMgr.Me.DefRate);
        NowPos = new Vector3(15, -4.5f, 15);
        startFrame = ac.Frame;
        timeMove.x = 0;
        timeMove.y = 1;
        attackBox = GetComponent<BoxCollider>();
        // The attack box stays off, and contact does nothing, so direct damage comes only from the
        // blast in CountDown.
        attackBox.enabled = false;
        timeThrowBomb.x = 0;
        timeThrowBomb.y = 1.5f;
        flagCanHit = true;
        ChangeState(CharaState.stGetIn);
    }
    protected override void GetInProcess(ref float rate)
    {

        timeThrowBomb.x += Time.deltaTime * GD.GlobleSpd;
        nPos -= MoveMgr.GetGroundDragOffset() * 0.125f;
        if (nPos.x>8 && timeThrowBomb.x > timeThrowBomb.y)
        {
            // Subtracting the interval keeps the extra time so the rhythm stays steady: a timer at
            // 1.6 leaves 0.1 toward the next bomb.
            timeThrowBomb.x -= timeThrowBomb.y;
            Vector3 throwPos = nPos + new Vector3(0, 2, 0);
            GameMgr.Me.AddBullet(throwPos, throwPos + new Vector3(-GD.RandomFloat(5, 8), GD.RandomFloat(2, 8), 0), BulletMgr.BulletBomb, data[eAtk]);
        }

        if (nPos.x < 6)
        {
            ChangeState(CharaState.stAttack1);
            suicideState = 0f;
            Vector3 faceDir = GameMgr.Me.PlayerPos - nPos;
            // Faces -z or +z depending on which side the player is on.
            if (faceDir.x < 0)
            {
                faceDir = new Vector3(0, 0, -1);
            }
            else
            {
                faceDir = new Vector3(0, 0, 1);
            }
            RotToDir(faceDir, 0.5f);
            // The leap ends halfway to the player, 2 units above its own height, in the z 15
            // plane.
            Vector3 pos2 = nPos + (GameMgr.Me.PlayerPos - nPos) * 0.5f;
            pos2.y = nPos.y + 2;
            pos2.z = 15;
            track = new Parabora(nPos, pos2);
            timeMove.x = 0;
            timeMove.y = 0.5f;
        }
    }
    private float suicideState;
    protected override void Attack1Process(ref float rate)
    {
        if (GD.GlobleSpd == 0) return;
        // The leap stops when CheckCatch sets suicideState to 1, or after 1.5 seconds, which is
        // three times the 0.5 duration.
        if (suicideState < 1 && timeMove.x < timeMove.y * 3)
        {
            timeMove.x += Time.deltaTime;
            nPos = track.Evaluate(timeMove);
            CheckCatch();
            Debug.Log("Pos" + nPos.ToString());
        }
    }
    
    
    /// <summary>
    /// Closes 10% of the gap to a point 1.5 units right of the player each frame. timeMove keeps
    /// counting from the leap, so the blast comes once 0.5 seconds have passed since the leap
    /// began, at once if the leap took longer.
    /// </summary>
    public void CountDown()
    {
        Vector3 endPos = GameMgr.Me.PlayerPos - PivotPos+new Vector3(1.5f,0,0);
        nPos = nPos + (endPos - nPos) * 0.1f;        
        timeMove.x += Time.deltaTime;
        if (timeMove.x > timeMove.y)
        {
            ClearMe();
            
            ResPool.Me.AddBattleEfx(ResPool.EfxBomb, nPos + PivotPos);
            BombDieProcess();

            //attack logic
            Vector3 toBombPlayer = GameMgr.Me.PlayerPos - nPos;
            toBombPlayer.z = 0f;
            // Damage needs the player within 3 units in x and y, and PlayerGrabStep at 0.
            if (toBombPlayer.magnitude < 3 && StageMgr.Me.PlayerGrabStep == 0)
            {
                GameMgr.Me.PlayerHit(data[eAtk]);
            }
            Debug.Log("Close Attack boom!");
            // HP 0 and a spot at x -20 leave the enemy dead and off screen after the blast.
            data[eNowHP] = 0;
            nPos = new Vector3(-20, 0, 0);
        }
    }
    /// <summary>
    /// Starts the countdown when within 2 units of the player, or when it reaches the ground height
    /// of -4.5 it walked in on.
    /// </summary>
    private void CheckCatch()
    {
        if ((nPos - GameMgr.Me.PlayerPos).magnitude < 2.0f)
        {
            ChangeState(CharaState.stBao);
            suicideState = 1;
        }
        if (nPos.y <= -4.5f)
        {
            ChangeState(CharaState.stBao);
            suicideState = 1;
        }
    }
    /// <summary>
    /// Five pieces with fixed directions, each scaled to a tenth.
    /// </summary>
    private void BombDieProcess()
    {
		EfxObj df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangReSuiPart1, nPos + PivotPos);
		PartDropper pd = df as PartDropper;
		pd.ChangeVelocity(new Vector3(-1, 0.2f, 0)*0.1f);
		df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangReSuiPart2, nPos);
		pd = df as PartDropper;
		pd.ChangeVelocity(new Vector3(1, -0.15f, 0)*0.1f);
		df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangReSuiPart3, nPos);
		pd = df as PartDropper;
		pd.ChangeVelocity(new Vector3(0.3f, 0.5f, 0) * 0.1f);
		df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangReSuiPart4, nPos);
		pd = df as PartDropper;
		pd.ChangeVelocity(new Vector3(-0.3f, 0.5f, 0) * 0.1f);
		df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangReSuiPart5, nPos);
		pd = df as PartDropper;
		pd.ChangeVelocity(new Vector3(0.5f, -0.5f, 0) * 0.1f);
        
	}
	protected override void DieProcess(ref float rate)
	{
		EfxObj df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangRePartA, nPos + PivotPos);
		PartDropper pd = df as PartDropper;
		pd.VelocityUp();
		
		df = ResPool.Me.AddBattleEfx(ResPool.EfxKuangRePartB, nPos);
		pd = df as PartDropper;
		pd.VelocityDown();
	}
	

    void OnTriggerEnter(Collider other)
    {
    }
}
