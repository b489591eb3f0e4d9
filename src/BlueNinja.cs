/*
 * Runs a fixed attack sequence for one enemy type. It arcs in along a parabola and tints while
 * entering, then slashes with its attack box enabled. It then drops to the ground, lands and arcs
 * away. Each Process hook is called every frame by Chara's per-state update, and each one switches
 * to the next state once its time or rate threshold is passed, resizing the hit boxes for the new
 * pose.
 */
using UnityEngine;

public class BlueNinja : Enemy {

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
		base.Spawn(ac);
		ChangeColor(Color.gray, 0f);
		ChangeState(CharaState.stGetIn);
		int ai = Random.Range(0, 3);
	}
	
	protected override void GetInProcess(ref float rate)
	{
		if(rate > 0.6f && !flagWeak)
		{
			flagWeak = true;
			// Fires once per entry, because flagWeak blocks repeats until Attack1Process clears
			// it. With Enemy.Spawn's 1.5 s duration, the rate passes 0.6 after about 0.9 s.
			ChangeColor(new Color(0.3f, 0.85f, 0.85f), 0.5f);
		}
		nPos = track.Evaluate(timeMove.x, timeMove.y);
		if(timeMove.x > timeMove.y)
		{
			ChangeState(CharaState.stAttack1);
			// Fires once timeMove.x exceeds the entry duration, which is 1.5 s as set by
			// Enemy.Spawn.
			BodySize = new Vector3(2.0f, 3.0f, 2.2f);
			WeakPtSize = BodySize;
		}
	}
	
	protected override void Attack1Process(ref float rate)
	{
		if(rate > 0.5f && flagWeak)
		{
			ChangeColor(new Color(0.5f, 0.5f, 0.5f), 0.5f);
			flagWeak = false;
			SoundMnger.Me.PlaySoundEffect((int)SoundName.sndRunDown);
		}
		if(rate > 0.8f && !attackBox.enabled)
		{
			EnableAttack();
			ResPool.Me.AddBattleEfx(ResPool.EfxBladeSlash, nPos + new Vector3(-1.5f, 0, -2));
			// Recording the current height before entering stFall gives Chara.Fall its starting
			// point for the drop.
			fallStartY = nPos.y;
			ChangeState(CharaState.stFall);
		}
	}

	protected override void FallProcess(ref float rate)
	{
		// Chara.Fall stops y at exactly -4.5 + highOffset, so this equality holds on the frame the
		// ninja reaches the ground.
		if(nPos.y - highOffset == -4.5f)
		{
			ChangeState(CharaState.stLanding);
			attackBox.enabled = false;
			BodyCenter = new Vector3(-0.5f, -0.2f, 0);
			WeakPtCenter = BodyCenter;
			BodySize = new Vector3(1.75f, 1.75f, 1.75f);
			WeakPtSize = BodySize;
		}
	}

	protected override void DieProcess(ref float rate){
		SoundMnger.Me.PlaySoundEffect((int)SoundName.sndPuff);
		EfxObj efx = ResPool.Me.AddBattleEfx(ResPool.EfxBNinjaPartA, nPos);
		(efx as PartDropper).VelocityUp();
		efx = ResPool.Me.AddBattleEfx(ResPool.EfxBNinjaPartB, nPos);
		(efx as PartDropper).VelocityDown();
	}

	protected override void StandProcess(ref float rate){
		if(attackBox.enabled)
			DisableAttack();
	}

	protected override void LandingProcess(ref float rate)
	{
		if(rate > 0.8f)
		{
			ChangeState(CharaState.stLeave);
			Vector3 ep;
			ep.x = nPos.x - 10;
			// Random.Range with int arguments excludes the upper bound, so the exit height is 1, 2
			// or 3.
			ep.y = 1 + Random.Range(0, 3);
			ep.z = 25f;
			track = new Parabora(nPos, ep);
			timeMove.x = 0f;
			// With a 0.5 s duration, Chara's default LeaveProcess clears the enemy once timeMove.x
			// passes 1.0 s.
			timeMove.y = 0.5f;
			BodyCenter = new Vector3(-0.5f, 1.8f, 0f);
			WeakPtCenter = BodyCenter;
		}
	}
	

	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Player")
		{
			GameMgr.Me.PlayerHit(data[eAtk]);
		}
	}

}
