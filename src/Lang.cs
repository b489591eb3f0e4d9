/*
 * Drives a runner enemy that comes in from the right, leaps at the player once within 8 units on
 * x, then runs off. Run moves it at 10 units per second and turns it at the x ±30 edges.
 * Attack1Process follows a parabola to the player's position and turns the attack on partway
 * through. Leave removes the enemy past x -20.
 */
using UnityEngine;

public class Lang : Enemy
{
	public Material[] maps;
    private int moveSpd = 10;
    private Vector3 runDir;
    private bool flagAtkEnd;
    public override void InitMe()
    {
        base.InitMe();
        PivotPos = new Vector3(0, 0.8f, 0);
        barPosOffset = new Vector3(-1.25f, 2.5f, 0);
        stateUpdates.Add(CharaState.stRun, Run);
        stateUpdates.Add(CharaState.stLangLeave, Leave);
        NowPos = new Vector3(10, -4.5f, 15);
    }
    public override void Spawn(DataTransfer.StageAction ac)
    {
        SpawnBaseInit(ref ac);
        NowPos = new Vector3(10, -4.5f, 15);
        runDir = Vector3.left;
		// Picks one of the first two materials and applies it to every renderer.
		int index = Random.Range(0, 2);
        for(int i = 0;i<smrs.Length;i++)
        {
            smrs[i].material = maps [index];
        }
        ChangeState(CharaState.stRun);
        DisableAttack();
    }
    private void Run()
    {
        nPos += runDir * moveSpd * Time.deltaTime;
        if (Mathf.Abs(nPos.x - GameMgr.Me.PlayerPos.x) < 8)
        {
            ChangeState(CharaState.stAttack1);
            // Allows one hit per leap in OnTriggerEnter.
            flagAtkEnd = false;
            // The parabola ends at the player's position at take-off. With timeMove.y at 0.75, the
            // attack goes live after 0.375 seconds and the leap ends at 1.5.
            track = new Parabora(nPos, GameMgr.Me.PlayerPos);
            timeMove.x = 0;
            timeMove.y = 0.75f;
        }
        // Turns at x ±30. SwitchDir also calls ClearMe.
        if (nPos.x < -30)
        {
            nPos.x = -30;
            SwitchDir();
        }
        else if (nPos.x > 30)
        {
            nPos.x = 30;
            SwitchDir();
        }
    }
    private void SwitchDir()
    {
        if (runDir == Vector3.left)
        {
            runDir = Vector3.right;
            RotToDir(Vector3.back, 0.1f);
        }
        else
        {
            runDir = Vector3.left;
            RotToDir(Vector3.forward, 0.1f);
        }
        ClearMe();
    }
    protected override void Attack1Process(ref float rate)
    {
        timeMove.x += Time.deltaTime;
        nPos = track.Evaluate(timeMove);
        if (timeMove.x > timeMove.y * 0.5f)
        {
            EnableAttack();
        }
        if (timeMove.x > timeMove.y * 2)
        {
            ChangeState(CharaState.stLangLeave);
            DisableAttack();
        }
    }
    /// <summary>
    /// Keeps the runDir from the approach; the enemy is removed only once past x -20.
    /// </summary>
    private void Leave()
    {
        nPos += runDir * moveSpd * Time.deltaTime;
        if (nPos.x < -20)
        {
            ChangeState(CharaState.stNone);
            ClearMe();
            data[eNowHP] = 0;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player"&& flagAtkEnd==false)
        {
            flagAtkEnd = true;
            GameMgr.Me.PlayerHit(data[eAtk]);
            Debug.Log("Hit player");
        }
    }
    protected override void DieProcess(ref float rate)
	{
		SoundMnger.Me.PlaySoundEffect(SE.PBall_hithard);
		EfxObj df = ResPool.Me.AddBattleEfx(ResPool.EfxLangPartA, nPos + PivotPos);
		PartDropper pd = df as PartDropper;
		pd.VelocityUp();
		df = ResPool.Me.AddBattleEfx(ResPool.EfxLangPartB, nPos);
		pd = df as PartDropper;
		pd.VelocityDown();
	}
}
