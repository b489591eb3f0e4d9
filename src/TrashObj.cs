/*
 * An enemy that crosses the stage: Spawn places it 20 units to one side of the action's high
 * point, GetInProcess slides it there in 0.75 s, WaitProcess holds it for 1.5 s, and LeaveProcess
 * carries it another 20 units the same way before clearing it. timeMove.x counts elapsed time
 * against the duration in timeMove.y, and every phase spins the model by rot each frame.
 */
using UnityEngine;

public class TrashObj : Enemy {
	private Vector3 fromPos;
	private Vector3 toPos;
	private Vector3 dirVec;
	private Vector3 rot;
    public string DropItemName;
	public override void InitMe(){
		base.InitMe();
		stateUpdates.Add(CharaState.stIdle,WaitProcess);
        barPosOffset = new Vector3(-1.25f, 4, 0);
		fallSpd=2;
	}

	public override void Spawn(DataTransfer.StageAction ac){
		SpawnBaseInit(ref ac);	
		Debug.Log("Action startpos:"+ac.StartPt);
		rot=StageMgr.Me.TrashRot;
		PageBattle.Me.ReturnHpBar(hpBar);
		// The parabola gets HighPt before its z is changed to 15 below, while fromPos and toPos
		// use the z of 15.
		track=new Parabora(ac.StartPt,ac.HighPt);	
		ac.HighPt.z=15;	
		timeMove.x=0;timeMove.y=0.75f;
		int dir=StageMgr.Me.TrashDirect;
		dirVec=Vector3.zero;
		switch(dir){
			// TrashDirect 0 puts the start at HighPt + (20, 0, 0), so it moves in -x and leaves to
			// HighPt - (20, 0, 0); a value outside 0 to 3 leaves dirVec zero and it does not move.
			case 0:dirVec=new Vector3(20,0,0);break;
			case 1:dirVec=new Vector3(-20,0,0);break;
			case 2:dirVec=new Vector3(0,20,0);break;
			case 3:dirVec=new Vector3(0,-20,0);break;			
		}		
		fromPos=ac.HighPt+dirVec;
		NowPos = fromPos;
		Debug.Log("SpawnPos:"+NowPos);
		toPos=ac.HighPt;
		ChangeState(CharaState.stGetIn);		
		flagCanHit=true;
	}
	protected override void GetInProcess (ref float rate){
		timeMove.x+=Time.deltaTime;	               
		// Clamping lets the last Hermite step land exactly on toPos and makes the equality check
		// below true.
		if(timeMove.x>timeMove.y){
                timeMove.x=timeMove.y;				
			 }                
		nPos=MoveMgr.MoveHermit(ref fromPos,ref toPos,ref timeMove);      
			if(timeMove.x==timeMove.y){
				timeMove.x=0;timeMove.y=1.5f;
				ChangeState(CharaState.stIdle);
			}       
		rootTm.localRotation*=Quaternion.Euler(rot);                 
	}
	
	private void WaitProcess(){
		timeMove.x+=Time.deltaTime;
		if(timeMove.x>timeMove.y){
			timeMove.x=0;	
			timeMove.y=0.75f;
			// Continues in the direction it was moving, by the same distance it came in.
			toPos=nPos-dirVec;
			fromPos=nPos;
			ChangeState(CharaState.stLeave);
		}
		rootTm.localRotation*=Quaternion.Euler(rot);
	}	
	/// <summary>
	/// "tong" and "mao" drop parts and give a 50% chance of 10 or 100 money; any other name
	/// explodes and hurts the player by data[eAtk].
	/// </summary>
	protected override void DieProcess (ref float rate){
        if (DropItemName == "tong")
        {
            EfxObj efx = ResPool.Me.AddBattleEfx(ResPool.EfxTongPartA, nPos + PivotPos);
            (efx as PartDropper).VelocityUp();
            efx = ResPool.Me.AddBattleEfx(ResPool.EfxTongPartB, nPos);
            (efx as PartDropper).VelocityDown();
            // Random.Range with ints excludes the upper bound, so this is true for half the draws.
            if (Random.Range(0, 2) == 1)
            {
                PlayerInfo.Me.Money += 10;
                ResPool.Me.AddBattleEfx(ResPool.EfxOneCoin, nPos);
            }
        }
        else if (DropItemName == "mao")
        {
            EfxObj efx = ResPool.Me.AddBattleEfx(ResPool.EfxMaoPartA, nPos + PivotPos);
            (efx as PartDropper).VelocityUp();
            efx = ResPool.Me.AddBattleEfx(ResPool.EfxMaoPartB, nPos);
            (efx as PartDropper).VelocityDown();
            if (Random.Range(0, 2) == 1)
            {
                PlayerInfo.Me.Money += 100;
                ResPool.Me.AddBattleEfx(ResPool.EfxCoins, nPos);
            }
        }
        else
        {
            ResPool.Me.AddBattleEfx(ResPool.EfxBomb, nPos - new Vector3(0, 0.5f, 0));
            StageMgr.Me.PlayerHit(data[eAtk]);
        }
	}
	
	protected override void LeaveProcess (ref float rate)
	{
		timeMove.x+=Time.deltaTime;
		rootTm.localRotation*=Quaternion.Euler(rot);
		if(timeMove.x>timeMove.y){
			timeMove.x=timeMove.y;
			ChangeState(CharaState.stNone);
			ClearMe();
			// Zero in data[eNowHP] is written after ClearMe, so ClearMe cannot reset it.
			data[eNowHP]=0;
		}
		nPos=MoveMgr.MoveHermit(ref fromPos,ref toPos,ref timeMove);			 
		
	}
}
