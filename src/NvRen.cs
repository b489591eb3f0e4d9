/*
 * Runs one enemy that arrives on a parabolic path and then repeats a spell cycle in its Attack1
 * state. Early in each cycle it fires several laser rays from random points above the stage down
 * to points near the player. It stores those start and end points in fromList and toList. The
 * DropKunai coroutine reads the stored pairs after a delay and fires kunai along the same lines.
 * Later in the cycle the enemy teleports to a random spot. The flagSpelling and flagSpellEnd pair
 * lets only one cast and one teleport happen per cycle, and a separate flag keeps the jieYin
 * animation open during the first part of the cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NvRen : Enemy
{
    public Animator jieYinAni;
    private bool flagJieYin;
    private bool flagSpelling;
    private List<Vector3> fromList;
    private List<Vector3> toList;
    /// <summary>
    /// Starts true so the very first Attack1 cycle is allowed to cast.
    /// </summary>
    private bool flagSpellEnd = true;

    public override void InitMe()
    {
        base.InitMe();
        stateUpdates.Add(CharaState.stFly, Fly);
        PivotPos = new Vector3(0, 3f, 0);
        barPosOffset = new Vector3(-1, 3.5f, 0);
    }

    public void OpenJieYin()
    {
        jieYinAni.gameObject.SetActive(true);
        jieYinAni.speed = 0.7f; 
    }

    public void CloseJieYin()
    {
         jieYinAni.gameObject.SetActive(false);
    }


    public override void Spawn(DataTransfer.StageAction ac)
    {
        SpawnBaseInit(ref ac);
        // The entry always starts from this fixed point. The peak's depth is forced to 15 so the
        // path stays on the same plane as the rest of the fight.
        ac.StartPt = new Vector3(6, -4, 15);
        ac.HighPt.z = 15;
        track = new Parabora(ac.StartPt, ac.HighPt);

		// timeMove pairs elapsed time (x) with duration (y), so the entry flight lasts one unit.
		timeMove.x = 0;
		timeMove.y = 1;

        ChangeState(CharaState.stGetIn);
    }

    protected override void GetInProcess(ref float rate)
    {
        nPos = track.Evaluate(timeMove);
        // When the entry time runs out, the enemy enters Attack1 and flyTo starts a new 0.5-long
        // parabola from its current position to (1, 0, 15).
        if (timeMove.x > timeMove.y) {
            ChangeState(CharaState.stAttack1);
            flyTo(new Vector3(1, 0, 15), 0.5f);
        }
    }

    protected override void Attack1Process(ref float rate)
    {
        // The rate stays between 0.5 and 0.6 for several frames, so the two flags limit the cast
        // to one per cycle. flagSpellEnd stays false until the teleport at 0.8 resets it.
        if (rate > 0.5f && rate < 0.6f 
            && !flagSpelling
            && flagSpellEnd) {
           
            fromList = new List<Vector3>();
            toList = new List<Vector3>();
            // The bound calls Random.Range again on every pass. The loop stops as soon as i
            // reaches that fresh bound, so it always fires at least 3 rays and at most 5, but the
            // counts are not equally likely.
            for (int i = 0; i < 3 + Random.Range(0, 3); ++i)
            {
                Vector3 from, to;
                from.x = GD.RandomFloat(3, 10);
                from.y = GD.RandomFloat(10, 12);
                from.z = 15;
                to.x = GameMgr.Me.PlayerPos.x + GD.RandomFloat(-4, 4);
                to.y = -4.5f;
                to.z = 15;
                fromList.Add(from);
                toList.Add(to);

                // Each ray is fired with 0 as its last argument, where DropKunai later passes
                // NowAtk. The same from and to pair is kept so the kunai can follow this exact
                // line.
                GameMgr.Me.AddBullet(from, to, BulletMgr.BulletLaserRay, 0);
            }
           
            flagSpelling = true;
            flagSpellEnd = false;
            StartCoroutine(DropKunai());
        }

        // Past 0.8 with a cast still pending, the enemy teleports: an effect plays at the old
        // position, it moves to a random x from -8 to 8, and it re-enters Attack1 for another
        // cycle.
        if (rate > 0.8f && !flagSpellEnd) {
            ResPool.Me.AddBattleEfx(ResPool.EfxTeleport, NowPos + new Vector3(0, 2f, 0));
            // RandomFloat takes its bounds in either order, so (3, -3.5) gives -3.5 to 3.
            NowPos = new Vector3(GD.RandomFloat(-8, 8), GD.RandomFloat(3, -3.5f), 15);
            ChangeState(CharaState.stAttack1);
            flagSpelling = false;
            flagSpellEnd = true;
            ResPool.Me.AddBattleEfx(ResPool.EfxSmoke, nPos + new Vector3(-0.3f, -0.5f, 0));
        }

        // Opens the effect only while the rate is at or below 0.653 and it is not already open, so
        // OpenJieYin runs once per cycle instead of every frame.
        if (flagJieYin == false && rate <= 0.653f) {
            flagJieYin = true;
            OpenJieYin();
        }

        // The effect opens on the first frame of the attack and closes past 0.653, and stays
        // closed until the next cycle starts the rate again.
        if (rate > 0.653f && flagJieYin) {
            flagJieYin = false;
            CloseJieYin();
        }
    }

    IEnumerator DropKunai()
    {
        // The wait is 1.5 units of game time: each frame adds deltaTime scaled by GD.GlobleSpd.
        // With GlobleSpd at 2, the kunai start after 0.75 real seconds.
        Vector2 waitTime = new Vector2(0, 1.5f);
        while (waitTime.x < waitTime.y)
        {
            waitTime.x += Time.deltaTime * GD.GlobleSpd;
            yield return null;
        }

        // Fires one kunai per frame, walking the stored pairs in the same order as the rays and
        // dealing NowAtk.
        for (int i = 0; i < fromList.Count; ++i)
        {
            Debug.Log("Add a kunai !");

            GameMgr.Me.AddBullet(fromList[i], toList[i], BulletMgr.BulletKunai, NowAtk);
            yield return null;
        }
    }

    /// <summary>
    /// Resets the move timer to the given duration, turns to face left over the same time, and
    /// builds a parabola from the current nPos to tPos.
    /// </summary>
    private void flyTo(Vector3 tPos, float inTime)
    {
        timeMove.x = 0;
        timeMove.y = inTime;
        RotToDir(Vector3.left, inTime);
        track = new Parabora(nPos, tPos);
    }

	public void Stay()
	{
		if (nowState != CharaState.stAttack2) {
			return;
		}
		
		if (timeMove.x < timeMove.y) {
			timeMove.x += Time.deltaTime;
			if (timeMove.x > timeMove.y) {
		
			}
		}
	}

	/// <summary>
	/// Moves along the current track. When the flight time has elapsed, the enemy returns to
	/// Attack1 with a two-unit timer.
	/// </summary>
	public void Fly()
	{
		timeMove.x += Time.deltaTime;
		nPos = track.Evaluate(timeMove);
		
		if (timeMove.x > timeMove.y) {
			ChangeState(CharaState.stAttack1);
			timeMove.x = 0;
			timeMove.y = 2;
		}		
	}

	/// <summary>
	/// Once the base hit handling has put the enemy in stDie, a rightward force is added.
	/// </summary>
	public override void GetHits()
	{
		base.GetHits();
		if (nowState == CharaState.stDie) {
			AddForce(Vector3.right);
		}
	}

	/// <summary>
	/// On death, plays sound 27 and spawns two part-dropper effects. The one at the pivot is sent
	/// upward and the one at the feet is sent downward.
	/// </summary>
	protected override void DieProcess (ref float rate)
	{
		SoundMnger.Me.PlaySoundEffect(27);
		var pt = ResPool.Me.AddBattleEfx(ResPool.EfxNvRenA, nPos + PivotPos) as PartDropper;
		pt.VelocityUp();
		
		pt = ResPool.Me.AddBattleEfx(ResPool.EfxNvRenB, nPos) as PartDropper;
		pt.VelocityDown();
	}
}
