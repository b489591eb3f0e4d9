/*
 * Runs a non-fighting bonus enemy. It walks in at ground level from x=12 to x=0 over 3 s and waits
 * 2 s. It then walks back along a reversed track and clears itself on arrival. Every GetHits call
 * pays the player money and spawns a coin effect, and it dies after a number of hits read from its
 * Def column.
 */
using UnityEngine;

public class GoldNinja : Enemy {
	
	public override void InitMe()
	{
		base.InitMe();
		PivotPos = Vector3.zero;
        barPosOffset = new Vector3(-1.25f, 2.5f, 0f);
		highOffset = 1.3f;		//how high when down hill
		fallSpd = 10;	//from high to down hill speed
	}
	
	public override void Spawn(DataTransfer.StageAction ac)
    {
        SpawnBaseInit(ref ac);
        ac.StartPt = new Vector3(12, -4.5f, 15);
        ac.HighPt = new Vector3(0, -4.5f, 15);
        track = new Parabora(ac.StartPt, ac.HighPt);
        timeMove.x = 0;
        timeMove.y = 3f;
        NowPos = track.Evaluate(0, timeMove.y);
        flagCanHit = true;
        ChangeState(CharaState.stGetIn);
        // Payout per hit and hits to kill come from the enemy's Money and Def columns.
        money = DataTransfer.ODB.GetEnemyData(typeID, DataTransfer.EnemyTable.ColMoney);
        count = DataTransfer.ODB.GetEnemyData(typeID, DataTransfer.EnemyTable.ColDef);
        num = 0;
        isBack = false;
	}
    private bool isBack;
    private int money;
    private int num;
    private int count = 1;
	
	protected override void GetInProcess(ref float rate)
	{
        // Chara.GetIn keeps adding time while the state is stGetIn, so the 2 s wait past the 3 s
        // walk is counted here too.
        if(timeMove.x > timeMove.y)
        {
            // On the return trip, arriving back at x=12 removes the enemy.
            if (isBack)
            {
                ChangeState(CharaState.stNone);
                ClearMe();
            }
            if (timeMove.x - timeMove.y > 2f)
            {
                // Swaps start and end so the walk back uses the same 3 s duration, because
                // timeMove.y is unchanged.
                track = new Parabora(new Vector3(0,-4.5f,15), new Vector3(12,-4.5f,15));
                timeMove.x = 0;
                isBack = true;
            }
        }
        else
        {
            nPos = track.Evaluate(timeMove);
        }
	}
	
	protected override void DieProcess(ref float rate)
    {
        SoundMnger.Me.PlaySoundEffect((int)SoundName.sndPuff);
        Vector3 efxPos = nPos + Vector3.up * 1.5f;
		EfxObj efx = ResPool.Me.AddBattleEfx(ResPool.EfxBNinjaPartA, efxPos);
		(efx as PartDropper).VelocityUp();
		efx = ResPool.Me.AddBattleEfx(ResPool.EfxBNinjaPartB, efxPos);
		(efx as PartDropper).VelocityDown();
	}

    public override void GetHits()
    {
        // Each call pays out immediately and does not lower HP. The count of calls decides death,
        // so with a Def value of 3 the third call triggers stDie.
        PlayerInfo.Me.Money += money;
        ResPool.Me.AddBattleEfx(ResPool.EfxCoins, nPos + new Vector3(0.5f, 2.2f, 0));
        num++;
        if (num >= count)
            ChangeState(CharaState.stDie);
    }
	
}
