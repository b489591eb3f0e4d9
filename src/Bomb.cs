/*
 * Bomb bullet that flies along a parabola fitted between its start and start plus stHigh. It
 * bounces off the floor at y -4.5, using half its last step as force, and drifts by the air-drag
 * offset. It blinks once timeBomb passes 1.5 times its length and explodes at three times it. On
 * exploding it spawns the blast effect, hurts the player if within 3 units in the xy plane and not
 * grabbed, and parks itself away from play.
 */
using UnityEngine;

public class Bomb : BulletObj {
	
	public override void InitMe (Transform proot, Vector3 stPos, Vector3 stHigh, int dealAtk, int typeCode) {
		base.InitMe(proot, stPos, stHigh, dealAtk, typeCode);
		
		sPos = stPos;
		// sHigh is made absolute, so the parabola is fitted between two positions in the same
		// space.
		sHigh = stHigh + stPos;
		p = MoveMgr.GetParabolaP(ref stPos, ref sHigh);
		
		timeBomb.x = 0;
		timeBomb.y = 1.5f;
		
		Pos = sPos;
		
		flagAlongTrack = true;
		
		timeBlink.x = 0;
		timeBlink.y = 0.5f;
		
		mr = GetComponent<MeshRenderer>();
	}	
	
	private Parabora track;
	
	private Vector3 sPos;
	private Vector3 sHigh;
	private float p;
	
	private float force;
	
	private Vector2 timeBlink;
	
	private MeshRenderer mr;
	
	public GameObject BlastEfx;
	
	private Vector2 timeBomb;
	private bool flagAlongTrack;
	
	protected override void UpdateMe () {
		if (!StageMgr.Me.FlagPlaying) {
			return;
		}
		tm.localRotation *= Quaternion.Euler(0, rotZ * GD.GlobleSpd, 0);
		
		// Scale grows by sizeFix every frame, with no deltaTime factor.
		float scaleA = sizeFix + tm.localScale.x;
		tm.localScale = new Vector3(scaleA, scaleA, scaleA);
		
		timeBomb.x += Time.deltaTime * GD.GlobleSpd;
		
		
		
		Vector3 newPos;
		if (flagAlongTrack) {
			newPos = MoveMgr.EvaParabola(ref sPos, ref sHigh, ref p, ref timeBomb);
			 
		} else {
			newPos = Pos + dir * force;
		}
		if (newPos.y < -4.5f) {
			flagAlongTrack = false;
			newPos.y = -4.5f;
			// Bounce: half the last step's length becomes the speed and the direction is mirrored
			// upward; below 0.05 the bomb stops moving.
			dir = newPos - Pos;
			force = dir.magnitude * 0.5f;
			
			
			dir = Vector3.Reflect(dir.normalized, Vector3.up);
			
			if (force < 0.05f) {
				dir = Vector3.zero;
			}
		}
		
		
		
		
		newPos -= MoveMgr.GetAirDragOffset();
		
		Pos = newPos;
		
		// With timeBomb.y at 1.5 this fires after 4.5 scaled seconds; blinking starts at 2.25.
		if (timeBomb.x > timeBomb.y * 3) {
			flagLive = false;
			ResPool.Me.AddBattleEfx(ResPool.EfxBomb, Pos + new Vector3(0, 0, -2f));
			
			Vector3 fp = GameMgr.Me.PlayerPos - Pos;
			fp.z = 0;
			if (fp.magnitude < 3f && StageMgr.Me.PlayerGrabStep == 0) {
				Debug.Log("get bomb hit");
				GameMgr.Me.PlayerHit(atk);
			}
			
			// Moves the spent bomb out of view; being no longer live, BulletMgr can reuse it.
			Pos = new Vector3(-13f, 0, 15f);
		}
		
		if (timeBomb.x > timeBomb.y * 1.5f) {
			
			timeBlink.x += Time.deltaTime * GD.GlobleSpd;
			if (timeBlink.x > timeBlink.y) {
				 timeBlink.x -= timeBlink.y;
			}
						
			mr.material.SetColor("_Color", Color.Lerp(new Color(1, 1, 1, 0), Color.white, GD.GetInterRate(timeBlink, 2)));
			
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
			if (other.name == "Player" && StageMgr.Me.PlayerGrabStep == 0) {
				GameMgr.Me.PlayerHit(atk);
				//bomb efx
				Transform eBomb = GameObject.Instantiate(BlastEfx).transform;
				eBomb.localPosition = Pos + new Vector3(0, 0, -2f);
			}
		
	}
}
