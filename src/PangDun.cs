/*
 * Runs one enemy in a loop of states. It waits at depth 22 until its x passes a random threshold,
 * then jumps forward to depth 15. After landing below a random height it slides sideways in
 * Attack1. If it touches the player during the slide, sign becomes 0: the player is frozen, takes
 * combo hits, and is then released with a final hit. Afterwards the enemy falls, shouts while
 * drifting with the ground, walks off the left edge, and respawns on the right to start again.
 */
using UnityEngine;

public class PangDun : Enemy
{
	public ParticleSystem P;
	/// <summary>
	/// Height below which the jump turns into the slide. 2 + RandomFloat(-2, 2) gives a value from
	/// 0 to 4.
	/// </summary>
	private float attackY;
	/// <summary>
	/// Jump threshold on x. 1 + RandomFloat(-3, 4) gives a value from -2 to 5, and LeaveScreen
	/// rolls it again on each respawn.
	/// </summary>
	private float jumpX;
    /// <summary>
    /// -1 or 1 while sliding, chosen by which side of the player the enemy is on. It becomes 0 once
    /// the enemy has caught the player, which stops the slide and switches the hit logic.
    /// </summary>
    private int sign;
	private int atkStep;
    private bool flagShout;


	public override void InitMe () {
        base.InitMe();
        NowPos = new Vector3(10, -4, 22);
		PivotPos = new Vector3(0, 2, 0);
		P.enableEmission = false;
        ChangeState(CharaState.stNone);
		barPosOffset = new Vector3(-1.1f, 4, 0);

		stateUpdates.Add(CharaState.stIdle, LeaveScreen);
		stateUpdates.Add(CharaState.stAttackEnd, AttackEnd);
    }

    public override void Spawn(DataTransfer.StageAction ac)
    {
        SpawnBaseInit(ref ac);
		NowPos = new Vector3(10, -4, 22);

		timeMove.x = 0;
		timeMove.y = 1;
		attackY = 2 + GD.RandomFloat(-2, 2);
		jumpX = 1 + GD.RandomFloat(-3, 4);

        ChangeState(CharaState.stStand);
    }

	protected override void StandProcess (ref float rate)
	{
		// Starts the jump: a two-unit parabola that rises 3, drifts up to 1 sideways, and ends at
		// depth 15. Trail particles are turned on at the same time.
		if (nPos.x < jumpX) {
			track = new Parabora(nPos, new Vector3(nPos.x + GD.RandomFloat(-1f, 1f), 
                                                   nPos.y + 3f,
                                                   15));
			timeMove.x = 0;
			timeMove.y = 2;
			ChangeState(CharaState.stGetIn);
			P.emissionRate = 20f;
			P.enableEmission = true;
		}		
	}

	protected override void GetInProcess (ref float rate)
	{
		// Pulses the scale during the first 1.4 durations of the jump. The interpolated rate is
		// divided by 1.4, inverted, and scaled into 1 to 1.1. For example, a rate of 0.7 gives 1 +
		// 0.1 × (1 − 0.5) = 1.05.
		if (timeMove.x < timeMove.y * 1.4f) {
			float tr = GD.GetInterRate(timeMove, 2);
			tr /= 1.4f;
			tr = 1 - tr;
			tr *= 0.1f;
			tr ++;
			rootTm.localScale = new Vector3(tr, tr, tr);
		}

		nPos = track.Evaluate(timeMove);
		// The slide starts only when both the jump time has elapsed and the enemy is below
		// attackY. The slide lasts 3 units.
		if (nPos.y < attackY && timeMove.x > timeMove.y) {
			if (nPos.x > GameMgr.Me.PlayerPos.x) {
				RotToDir(new Vector3(1, 0, 0), 0.5f);
                sign = -1;
			} else {
				RotToDir(new Vector3(-1, 0, 0), 0.5f);
                sign = 1;
			}
			ChangeState(CharaState.stAttack1);
			atkStep = 0;
			EnableAttack();
			timeMove.x = 0;
			timeMove.y = 3;
			P.emissionRate = 10;
		}
		// The parabola starts from depth 22, so nPos.z is kept from going below the play plane at
		// 15.
		if (nPos.z < 15)
			nPos.z = 15;
	}

	protected override void FallProcess (ref float rate)
	{
		// Landing is detected by exact equality with the ground height of -4.5. The enemy then
		// turns toward +z and starts the shout in Attack2.
		if (nPos.y == -4.5f) {
			Debug.Log("pos/y" + nPos.y);
			RotToDir(new Vector3(0, 0, 1), 0.5f);
			ChangeState(CharaState.stAttack2);
			flagShout = true;
		}
	}

	protected override void Attack1Process (ref float rate)
	{
        timeMove.x += Time.deltaTime * GD.GlobleSpd;
        if (timeMove.x > timeMove.y)
        {
            ChangeState(CharaState.stAttackEnd);
            DisableAttack();
            P.enableEmission = false;
        }
        // The air drag offset is scaled by sign, so it is removed once the player is caught. The
        // enemy also sinks 0.01 each frame.
        nPos += sign * MoveMgr.GetAirDragOffset();
        nPos -= new Vector3(0, 0.01f, 0);
        // tStep = floor(rate × 20) / 4 with integer division, so it goes from 0 up to 5 and rises
        // every 0.2 of rate. For example, rate 0.45 gives 9 / 4 = 2. A combo hit of one tenth of
        // eAtk lands only on the frame the step increases while sign is 0.
        int tStep = Mathf.FloorToInt(rate * 20) / 4;
        if (tStep > atkStep && sign == 0)
        {
            Debug.Log("Get hit now.step:" + tStep);
            StageMgr.Me.PlayerHitCombo(data[eAtk] / 10);
        }
        atkStep = tStep;
	}

	private void AttackEnd()
	{
		// Past 0.7 the enemy falls. If it was holding the player, it releases them and deals a
		// full eAtk hit along -rootTm.forward.
		if (stateRate > 0.7f) {
            ChangeState(CharaState.stFall);
            if (sign == 0)
            {
                StageMgr.Me.ReleasePlayer();
                StageMgr.Me.PlayerHit(data[eAtk], -rootTm.forward);
            }
		}
	}

	protected override void Attack2Process (ref float rate)
	{
		// While shouting, the ground drag is subtracted from the position. The shout ends past
		// rate 0.9.
		if (flagShout)
			nPos -= MoveMgr.GetGroundDragOffset();
		if (rate > 0.9f)
			ShoutEnd();
	}
	
	private void ShoutEnd()
	{
		ChangeState(CharaState.stIdle);
		flagShout = false;
	}

	private void LeaveScreen()
	{
		nPos -= MoveMgr.GetGroundDragOffset();
		// After passing x = -22, the enemy respawns at (13, -4, 22) with a new jumpX and waits in
		// Stand again.
		if (nPos.x < -22) {
			nPos = new Vector3(13, -4, 22);
			timeMove.x = 0;
			timeMove.y = 1;
			ChangeState(CharaState.stStand);
			jumpX = 1 + GD.RandomFloat(-3, 4);
		}
	}

    void OnTriggerEnter(Collider other) {
        // Only the first contact with an object named "Player" during a slide counts. After it,
        // sign is 0 and later contacts are ignored.
        if (other.name == "Player" && sign != 0) {
            sign = 0;
            StageMgr.Me.FreezePlayer(false);
        }
    }

	/// <summary>
	/// Plays sound 25 and throws the two halves of the body, one upward from the pivot and one
	/// downward from the feet.
	/// </summary>
	protected override void DieProcess (ref float rate)
	{
		SoundMnger.Me.PlaySoundEffect(25);
		var pt = ResPool.Me.AddBattleEfx(ResPool.EfxPangDunA, nPos + PivotPos) as PartDropper;
		pt.VelocityUp();

		pt = ResPool.Me.AddBattleEfx(ResPool.EfxPangDunB, nPos) as PartDropper;
		pt.VelocityDown();
	}
}
