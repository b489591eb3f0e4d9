/*
 * Hook shot with a rope mesh. InitMe or Grab launches it at ropeSpd, and Update grows or shrinks
 * nowRopeLength, moves AttackObj to the tip and redraws the rope quad. When the tip rises above
 * targetY the hook anchors there, RopeObj hangs back along the rope, and UpdateRot swings it like
 * a pendulum, carrying KaiTm along. RopeMaxLength reverses the rope, a length below zero returns
 * it to idle, and zero speed without a grab reattaches it to KaiTm.
 */
using UnityEngine;
using System.Collections.Generic;

public class KaiHook : MonoBehaviour {
	
	private const float HookLength = 1.25f;
	
	public const int StateIdle = 0;
	public const int StateGrabbing = 1;
	public const int StateGrabbed = 2;
	
	private int state;
	
	public int State {
		get {
			return state;
		}
	}
	
	private Transform tm;
	public Transform AttackObj;
	public Transform RopeObj;
	
	public MeshFilter mf;
	protected Vector3[] ropeVertices;
	protected Vector2[] ropeUvs;
	
	public float RopeWidth;
	public float RopeMaxLength;
	public float backSpd;
	
	private float ropeSpd;
	
	private bool flagGrabbed;
	
	public bool FlagGrabbed {
		get {
			return flagGrabbed;
		}
	}
	
	public void RegainHook() {
		Debug.Log("regain goes");
		downRot = 0f;
		ropeSpd = -backSpd;
		
		flagGrabbed = false;
		
		tm.position = RopeObj.position;
		AttackObj.localPosition = nPos;
		RopeObj.localPosition = Vector3.zero;
	}
	
	public void BackHook() {
		ropeSpd = -backSpd;
	}
	
	public void Still() {
		ropeSpd = 0f;
	}
	
	public Transform KaiTm;
	
	public HookLogic GrabLogic;
	
	void Awake() {
		tm = transform;
	}
	
	private float targetY;
	
	/// <summary>
	/// Builds the rope triangles once, 0-1-2 and 2-1-3 forming one quad, over four blank vertices
	/// (the mesh takes no index past its vertices); UpdateRope fills them in.
	/// </summary>
	public void InitMe(Transform p, Vector3 sPos, Vector3 dir, float tarY, float ejectSpd) {
		tm.SetParent(p);
		
		hookDir = dir;
		
		tm.localPosition = sPos;
		
		tm.localRotation = Quaternion.LookRotation(hookDir, Vector3.up);
		
		hookPos = sPos + hookDir.normalized * 0.1f;
		
		ropeVertices = new Vector3[4];
		ropeUvs = new Vector2[4];
		
		List<int> tris = new List<int>();
		
		tris.Add(0);
		tris.Add(1);
		tris.Add(2);
		tris.Add(2);
		tris.Add(1);
		tris.Add(3);
		
		mf.mesh.vertices = ropeVertices;
		mf.mesh.triangles = tris.ToArray();
		
		flagGrabbed = false;
		ropeSpd = ejectSpd;
		
		targetY = tarY;
		
		state = StateGrabbing;
	}
	
	public void Grab(Vector3 sPos, Vector3 dir, float ejectSpd, float maxLength) {
		RopeMaxLength = maxLength;
		// With no parent, the local position is the world position.
		tm.parent = null;
		tm.localPosition = sPos;
		hookPos = sPos + dir.normalized * 0.1f;
		tm.rotation = Quaternion.LookRotation(dir, Vector3.up);
		ropeSpd = ejectSpd;
		state = StateGrabbing;
	}
	
	private int anchorType;
	public Vector3 anchorPos;
	
	private float downRot;
	
	public float RopeLength {
		get {
			return nowRopeLength;
		}
	}
	
	private float nowRopeLength;
	
	public float OneRopeSize;
	
	private Vector3 hookPos;
	private Vector3 hookDir;
	private Vector3 nPos;
	
	void Update() {
		if (GD.GlobleSpd == 0 || !StageMgr.Me.FlagPlaying) {
			return;
			
		}
		// Idle and not anchored: snap back under KaiTm and skip the rest; with no KaiTm the rope
		// keeps updating.
		if (ropeSpd == 0f && !flagGrabbed) {
			if (KaiTm != null) {
				tm.SetParent(KaiTm);
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				tm.localRotation = Quaternion.Euler(0, 270, 0);
				
				return;
			}
		}
		nowRopeLength += Time.deltaTime * ropeSpd;
		
		// A RopeMaxLength of zero or less means no limit.
		if (RopeMaxLength > 0f && nowRopeLength > RopeMaxLength) {
			ropeSpd = -backSpd;
		}
		
		// Fully retracted: the length rests just above zero and the hook goes idle.
		if (nowRopeLength < 0f) {
			nowRopeLength = 0.01f;
			state = StateIdle;
			ropeSpd = 0f;
		}
		
		nPos = new Vector3(0, 0, nowRopeLength);
		
		UpdateRope();
		
		if (flagGrabbed) {
			//tip update guai;
			hookDir = AttackObj.position - RopeObj.position; hookDir.z = 0;
			RopeObj.localPosition = -nPos;
			UpdateRot();
		} else {
			// The tip always stays at least HookLength out from tm.
			if (nowRopeLength < HookLength) {
				AttackObj.localPosition = new Vector3(0, 0, HookLength);
			} else {
				AttackObj.localPosition = new Vector3(0, 0, nowRopeLength);// tip update bullet;
			}
			if (AttackObj.position.y > targetY) {
				downRot = 0f;
				
				flagGrabbed = true;
				
				// Anchoring moves tm to the tip, so the tip goes to local zero and the rope end to
				// -nowRopeLength, which keeps both at their world points.
				tm.position = AttackObj.position;
				ResPool.Me.AddBattleEfx(ResPool.EfxHookGacha, tm.position);
				
				AttackObj.localPosition = Vector3.zero;
				RopeObj.localPosition = -nPos;
				
				ropeSpd = 0f;
			}
		}
	}
	
	
	private void UpdateRot() {
		hookDir = RopeObj.position - AttackObj.position;
		
		// 30% of the rope's angle from straight down is pushed into downRot against the side the
		// rope end hangs toward, damped by 0.999, and applied as degrees per second about x.
		float curAngle = Vector3.Angle(hookDir, Vector3.down) * 0.3f;
		if (hookDir.x > 0) {
			downRot -= curAngle;
		} else {
			downRot += curAngle;
		}
		downRot *= 0.999f;
		tm.rotation *= Quaternion.Euler(new Vector3(downRot * Time.deltaTime, 0, 0));
		
		KaiTm.position = RopeObj.position;
		KaiTm.localRotation = Quaternion.LookRotation(tm.up) * Quaternion.Euler(0, -90, 0);
		
	}
	
	
	private void UpdateRope() {
		// With zero speed the mesh keeps its last shape.
		if (ropeSpd == 0f) {
			return;
		}
		if (nowRopeLength < HookLength) {
			return;
		}
		
		
		
		Vector3 upOffset = Vector3.down * RopeWidth;
		// The quad runs from tm's origin to 1.25 short of nPos and is 2 × RopeWidth tall.
		ropeVertices[0] = nPos + new Vector3(0, 0, -1.25f) + upOffset;
		ropeVertices[1] = nPos + new Vector3(0, 0, -1.25f) - upOffset;
		ropeVertices[2] = upOffset;
		ropeVertices[3] = -upOffset;
		
		mf.mesh.vertices = ropeVertices;
		
		
		
		ropeUvs[0] = new Vector2(0, 1);
		ropeUvs[1] = new Vector2(0, 0);
		// U runs to length / OneRopeSize; e.g. length 5 with size 0.5 reaches 10.
		ropeUvs[2] = new Vector2(nowRopeLength/OneRopeSize, 1);
		ropeUvs[3] = new Vector2(nowRopeLength/OneRopeSize, 0);
		
		mf.mesh.uv = ropeUvs;
		
		mf.mesh.RecalculateBounds();
	}
}
