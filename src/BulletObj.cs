/*
 * Base straight-flying bullet. InitMe resets position, a flat normalized direction, random spin,
 * scale and collider, then marks the bullet live. While it is live, Update runs UpdateMe, the
 * off-screen check and the ground check. The subclasses shown call the base InitMe first, which
 * sets the parent and fetches box before they use it.
 */
using UnityEngine;

public class BulletObj : MonoBehaviour {
	protected Transform tm;
	
	protected Vector3 startPos;
	
	protected Vector3 dir;
	public int spd;
	protected int nowSpd;
	private int bulletType;
	protected bool flagLive;
	public int minRotZ;
	public int maxRotZ;
	protected int rotZ;
	protected int atk;
	
	public float sizeFix;
	
	public bool FlagCanHitGround = true;
	
	protected Quaternion baseRot;
	
	protected BoxCollider box;
	void Awake() {
		tm = transform;
		
	}
	
	public Vector3 Pos {
		get {
			return tm.localPosition;
		}
		set {
			tm.localPosition = value;
		}
	}
	
	public bool FlagLive {
		get {
			return flagLive;
		}
	}
	
	
	//init itself to a new one;
	public virtual void InitMe(Transform p, Vector3 sPos, Vector3 direction, int dealAtk, int typeCode) {
		atk = dealAtk;
		
		startPos = sPos;
		Pos = startPos;
		
		dir = direction;
		dir.z = 0;
		dir.Normalize();
		
		bulletType = typeCode;
		// Random.Range with ints excludes maxRotZ.
		rotZ = Random.Range(minRotZ, maxRotZ);
		
		flagLive = true;
		tm.SetParent(p);
		baseRot = tm.localRotation;
		
		// Turned -90 about y, the same axis the spin in UpdateMe uses.
		tm.localRotation = baseRot * Quaternion.Euler(0, -90, 0);
		
		box = gameObject.GetComponent<BoxCollider>();
		tm.localScale = Vector3.one;
		
		nowSpd = spd;
		box.enabled = true;
	}
	
	void Update() {
		if (!flagLive) {
			return;
		}
		UpdateMe();
		CheckOutOfScreen();
		CheckHitGround();
	}
	
	protected virtual void CheckOutOfScreen() {
		// Leaving x beyond ±12 ends the bullet, which frees it for reuse by BulletMgr.
		if (Pos.x > 12f || Pos.x < -12f) {
			flagLive = false;
		}
	}
	
	protected virtual void CheckHitGround() {
		if (!FlagCanHitGround) return;
		
		if (Pos.y < -4.5f) {
			nowSpd = 0;
			
		}
	}
	
	private Vector3 pos;
	protected virtual void UpdateMe() {
		
		if (GD.GlobleSpd == 0 || !StageMgr.Me.FlagPlaying) {
			return;
			
		}
		if (flagLive) {
			if (nowSpd > 0) {
				// Step = direction × deltaTime × 10 × GlobleSpd × nowSpd; e.g. spd 2 at 60 fps
				// moves about 0.33 units.
				pos = Pos + dir * Time.deltaTime * 10f * GD.GlobleSpd * nowSpd;
				if (FlagCanHitGround && pos.y < (-4.5f)) {
					pos.y = -4.5f;
					nowSpd = 0;
					ResPool.Me.AddBattleEfx(ResPool.EfxDust, Pos);
					box.enabled = false;
				} 
			} 
			
			
			
			// Once clamped to the floor, the bullet slides by the ground drag offset.
			if (pos.y == (-4.5f)) {
				pos -= MoveMgr.GetGroundDragOffset();
			}
			Pos = pos;
		} else {
			if (FlagCanHitGround && !FlagLive) {
				Pos -= MoveMgr.GetGroundDragOffset();
			}
		}
		
		if (flagLive) { 
			tm.localRotation = baseRot * Quaternion.Euler(0, rotZ * GD.GlobleSpd, 0);
			baseRot = tm.localRotation;
			// Scale grows by sizeFix per second while live.
			float scaleA = sizeFix * Time.deltaTime + tm.localScale.x;
			tm.localScale = new Vector3(scaleA, scaleA, scaleA);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
			if (other.name == "Player") {
				GameMgr.Me.PlayerHit(atk);
			}
		
	}
}
