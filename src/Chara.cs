/*
 * Base behaviour for every moving character. Awake maps each CharaState to a per-state update, and
 * Update runs them once per frame while the stage is playing. Update works on the working position
 * nPos in a fixed order: operate and per-frame hooks, colour and rotation tweens, impact decay,
 * the state update, then the impact offset and optional screen clamp. The result is written back
 * through NowPos. Subclasses plug in through InitMe and the Process hooks. The y value -4.5 is
 * used throughout as ground level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chara : MonoBehaviour
{
	public const int
		eNowHP = 0,
		eMaxHP = 1,
		eAtk = 2,
		eDef = 3,
		eMoveSpd = 4,
		eTotalCt = 10;

	public const int
		HitStateNone = 0,		//沒取得傷害
		HitStateArmor = 1,	//只有護甲，金剛and武士
		HitStateNormal = 2,	//有打到護甲後內層，但不見得是弱點
		HitStateWeakPt = 3;	//有打到弱點

	/// <summary>
	/// Indexed by the eNowHP to eMoveSpd constants and sized eTotalCt. Awake fills placeholder
	/// stats of 10 HP, 10 attack and 5 defence.
	/// </summary>
	protected int[] data;
	protected CharaState nowState;
	protected bool flagFirst;
	protected delegate void StateUpdate();
	protected Dictionary<CharaState, StateUpdate> stateUpdates;
	/// <summary>
	/// Only ChangeState (which resets it to 0) and SetStateRate write this value. The Process hooks
	/// that compare it against thresholds therefore advance only when SetStateRate is called.
	/// </summary>
	protected float stateRate;	//in collaspe change to proccess
	protected BarFiller hpBar;
	protected int fallSpd = 5;
	protected float fallStartY;
	protected float groundSpd = 1f;
    protected int typeID;	//this chara's and enemy's id
	protected float highOffset;	//just for naruto
	protected Parabora track;
	/// <summary>
	/// x is the elapsed time and y is the duration of the current track movement. GetIn and Leave
	/// advance x, and subclasses reset both when they start a new track.
	/// </summary>
	protected Vector2 timeMove;
	public int NowAtk { get { return data[eAtk]; } }
	public int NowDef { get { return data[eDef]; } }
	protected float freeState;
	public Animator ani;
	protected Transform rootTm;
	/// <summary>
	/// nPos is the position being built this frame. oPos collects this frame's impact offset and is
	/// zeroed by the NowPos setter.
	/// </summary>
	protected Vector3 nPos, oPos;	//自動移動計算過度變數
	protected Vector3 impactDir;
	protected float impactForce;
	protected Vector3 PivotPos = new Vector3(0, 2, 0);	//應該要bone去取得
	protected bool flagClampInScreen = false;

	public void SetStateRate(float r) { stateRate = r; }	//for collaspe change

	void Awake()
	{
		stateUpdates = new Dictionary<CharaState, StateUpdate>();
		stateUpdates.Add(CharaState.stNone, DoNothing);
		stateUpdates.Add(CharaState.stFall, Fall);
		stateUpdates.Add(CharaState.stStand, Stand);
		stateUpdates.Add(CharaState.stGetIn, GetIn);
		stateUpdates.Add(CharaState.stLanding, Landing);
		stateUpdates.Add(CharaState.stAttack1, Attack1);
		stateUpdates.Add(CharaState.stAttack2, Attack2);
		stateUpdates.Add(CharaState.stLeave, Leave);
		stateUpdates.Add(CharaState.stDie, Die);
		freeState = 1.0f;
		rootTm = transform.parent;
		smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		timeMove = Vector3.one;
		data = new int[eTotalCt];
		data[eNowHP] = 10;
		data[eMaxHP] = 10;
		data[eAtk] = 10;
		data[eDef] = 5;
		// Runs last, so a subclass's InitMe can override the defaults set above.
		InitMe();
	}

	public void ChangeState( CharaState newState )
	{
		stateRate = 0;
		nowState = newState;
		// The animator must have a trigger named after each CharaState value, such as "stFall".
		ani.SetTrigger(nowState.ToString());
	}

	public void ToFall()
	{
		// The else branch also runs when the character is already falling. It then snaps the
		// character to ground level and puts it in stStand.
		if(nPos.y > -4.5f && nowState != CharaState.stFall)
		{
			fallStartY = nPos.y;
			ChangeState(CharaState.stFall);
		}
		else
		{
			nPos.y = -4.5f;
			ChangeState(CharaState.stStand);
		}
	}

	public void DoNothing()
	{
	}

	void Fall()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		float y = nPos.y;
		if(y >= -4.5f + highOffset)
		{
			// The target is ground level raised by highOffset. Once y is below that height, the
			// branch is skipped and y is left as is.
			y = MoveMgr.UpdateFall(fallStartY, y, -4.5f + highOffset, fallSpd);
			nPos.y = y;
			if(y == (-4.5f + highOffset))
				ResPool.Me.AddBattleEfx(ResPool.EfxDust, nPos - new Vector3(0, highOffset, 0));
		}
		FallProcess(ref stateRate);
	}

	protected virtual void FallProcess(ref float rate){}

	void Stand()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		nPos = nPos - MoveMgr.GetGroundDragOffset();
		rootTm.localRotation = Quaternion.identity;
		StandProcess(ref stateRate);
	}

	protected virtual void StandProcess(ref float rate){}

	void GetIn()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		timeMove.x += Time.deltaTime;
		// This is a local copy, so GetInProcess gets the elapsed fraction of the entry rather than
		// stateRate. For example, 0.9 s into a 1.5 s entry gives 0.6.
		float i = (timeMove.x / timeMove.y);
		GetInProcess(ref i);
	}

	protected virtual void GetInProcess(ref float rate){}

	void Landing()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		nPos -= MoveMgr.GetGroundDragOffset();
		LandingProcess(ref stateRate);
	}

	protected virtual void LandingProcess(ref float rate){}

	void Attack1()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		Attack1Process(ref stateRate);
	}

	protected virtual void Attack1Process(ref float rate){}

	void Attack2()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		Attack2Process(ref stateRate);
	}

	protected virtual void Attack2Process(ref float rate){}

	void Leave()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		timeMove.x += Time.deltaTime;
		nPos = track.Evaluate(timeMove.x, timeMove.y);
		LeaveProcess(ref stateRate);
	}

	protected virtual void LeaveProcess(ref float rate)
	{
		// The track's duration is timeMove.y, so the character is cleared after twice that time. A
		// 0.5 s track is cleared after 1.0 s.
		if(timeMove.x > timeMove.y * 2)
		{
			ChangeState(CharaState.stNone);
			ClearMe();
			data[eNowHP] = 0;
		}
	}

	void Die()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		flagClampInScreen = false;
		StageMgr.Me.AddKillCount(typeID);
		if(hpBar)
			PageBattle.Me.ReturnHpBar(hpBar);
		ChangeState(CharaState.stNone);
		DieProcess(ref stateRate);
		// Moves the character off screen before ClearMe stops its updates.
		NowPos = new Vector3(-20, 0, 0);
		ClearMe();
	}

	protected virtual void DieProcess(ref float rate){}

	public float FreeStateValue{ get { return freeState; } }

	public void AddForce(Vector3 force)
	{
		// A zero direction means no impulse is active, so the first force sets the direction and
		// strength directly.
		if(impactDir == Vector3.zero)
		{
			impactDir = force.normalized;
			impactForce = force.magnitude;
		}
		else
		{
			// Adds the new force to the existing impulse as vectors. For example, a strength of 2
			// along x plus (0,2,0) gives (2,2,0), which is stored as strength 2.83 with a
			// normalised direction.
			impactDir = impactDir * impactForce + force;
			impactForce = impactDir.magnitude;
			impactDir.Normalize();
		}
	}

	public Vector3 NowPos
	{
		get{ return rootTm.localPosition; }
		set
		{
			nPos = value;
			rootTm.localPosition = value;
			// oPos is zeroed here, so an impact offset adds to the position only in the frame it
			// was computed.
			oPos = Vector3.zero;
		}
	}

	public void ClampInScreen(ref Vector3 p)
	{
		p.x = Mathf.Clamp(p.x, -8f, 8f);
		p.y = Mathf.Clamp(p.y, -4.5f, 1f);
		p.z = Mathf.Clamp(p.z, 15, 22);
	}

	public Vector3 Scale
	{
		set{ rootTm.localScale = value; }
	}

	Quaternion tarLookQuat, fromLookQuat;
	Vector2 timeRot;

	protected SkinnedMeshRenderer[] smrs;

	public void RotToDir(Vector3 dir, float inTime)
	{
		if(dir == Vector3.zero)
			return;
		// Sets up a timed turn toward dir, which UpdateRot carries out each frame. A zero vector
		// is ignored because LookRotation cannot use it.
		fromLookQuat = rootTm.rotation;
		tarLookQuat = Quaternion.LookRotation(dir);
		timeRot.x = 0f;
		timeRot.y = inTime;
	}

	void UpdateRot()
	{
		if(timeRot.x < timeRot.y)
		{
			timeRot.x += (Time.deltaTime * GD.GlobleSpd);
			float r = GD.GetInterRate(timeRot, 1);
			// Snaps to the exact target once time overruns, so the turn ends precisely on
			// tarLookQuat.
			if(timeRot.x > timeRot.y)
				rootTm.rotation = tarLookQuat;
			else
				rootTm.rotation = Quaternion.Lerp(fromLookQuat, tarLookQuat, r);
		}
	}

	Vector2 timeColor;
	Color fromColor = new Color(0.5f, 0.5f, 0.5f), toColor;

	public void ChangeColor(Color newColor, float time)
	{
		// Compared with fromColor, the colour at the last completed change, not the current fade
		// target.
		if(fromColor == newColor)
			return;
		timeColor.x = 0f;
		toColor = newColor;
		// A zero or negative time applies the colour to every skinned mesh at once and leaves no
		// fade for UpdateColor.
		if(time <= 0f)
		{
			fromColor = newColor;
			for(int j = 0; j < smrs.Length; j++)
				smrs[j].material.SetColor("_Color", newColor);
			timeColor.y = 0f;
		}
		else
			timeColor.y = time;
	}

	void UpdateColor()
	{
		if(timeColor.x < timeColor.y)
		{
			timeColor.x += (Time.deltaTime * GD.GlobleSpd);
			float r = GD.GetInterRate(timeColor, 0);
			Color nowColor = Color.Lerp(fromColor, toColor, r);
			for(int j = 0; j < smrs.Length; j++)
				smrs[j].material.SetColor("_Color", nowColor);
			// fromColor only moves to the target when the fade is complete, so the next change
			// starts from that colour.
			if(r >= 1f)
				fromColor = toColor;
		}
	}

	public Vector3 BodyCenter;
	public Vector3 BodySize;
	public Vector3 WeakPtCenter;
	public Vector3 WeakPtSize;

	/// <summary>
	/// Both boxes follow the root's local position, and the offsets and sizes are set per pose by
	/// subclasses.
	/// </summary>
	public virtual Bounds BBox{ get { return new Bounds(rootTm.localPosition + BodyCenter, BodySize); } }
	public virtual Bounds WeakPtBox{ get { return new Bounds(rootTm.localPosition + WeakPtCenter, WeakPtSize); } }

	public virtual bool HitArmor(Ray r, float dis, Vector3 strokeDir)
	{
		return false;
	}

	public void ReturnToMortal(){}

	public virtual void InitMe(){}

	protected int flagFirstHit = 0;	//0=no, 1=weak hit, 2=normal
	public int FlagFirstHit{ set{ flagFirstHit = value; } get { return flagFirstHit; } }

	public void DestroyMe()
	{
		Destroy(rootTm.gameObject);
	}

	public virtual void GetHit(int damage){}

	public virtual void ClearMe()
	{
		GameMgr.Me.RemoveEnemy(this);
		data[eNowHP] = 0;
		ChangeState(CharaState.stNone);
	}

	public bool Live{ get { return data[eNowHP] > 0; } }

	public bool MoveTo(Vector3 newPos)
	{
		newPos.z = 15;

		nPos = newPos;
		fallStartY = newPos.y;
		// Returns true when the new position is above ground level and false when it is on or
		// below it. z is always forced to 15.
		if(newPos.y > -4.5f)
			return true;
		return false;
	}

	public void FreeState()
	{
		// While airborne, freeState is pinned at 1, which makes the branch below call Fall.
		if(nPos.y > -4.5f)
		{
			freeState = 1f;
			ani.SetFloat("FreeSubState", freeState);
		}
		if(freeState == 1f)
			Fall();
		else
		if(freeState > 1f && freeState < 1.2f)
		{
			freeState += (Time.deltaTime * GD.GlobleSpd);
			ani.SetFloat("FreeSubState", freeState);
			nPos = nPos - MoveMgr.GetGroundDragOffset() * 0.3f;
			rootTm.localPosition = nPos;
			rootTm.localRotation = Quaternion.identity;
		}
		else
		{
			nPos = nPos - MoveMgr.GetGroundDragOffset() * 0.5f;
			rootTm.localPosition = nPos;
		}
	}

	public void FaceTo( float xFace )
	{
		rootTm.localScale = new Vector3(xFace, 1, 1);
	}

	void Update()
	{
		if(!StageMgr.Me.FlagPlaying)
			return;
		if(nowState == CharaState.stNone)
			return;
		UpdateOperate();
		UpdateMe();
		UpdateColor();
		UpdateRot();

		// The impulse decays by a factor of (1 - 5 × deltaTime) each frame, which is 0.9 at 0.02 s
		// per frame. Below 0.001, the direction is cleared so the next AddForce starts fresh.
		if(impactForce > 0.001)
		{
			oPos += (impactDir * impactForce * Time.deltaTime * 100f);
			impactForce *= (1f - Time.deltaTime * 5f);
		}
		else impactDir = Vector3.zero;

		stateUpdates[nowState]();	//position offset by state

		nPos += oPos;

		if(flagClampInScreen)
			ClampInScreen(ref nPos);

		NowPos = nPos;	//最後再賦值回position
	}

	protected virtual void UpdateOperate(){}

	protected virtual void UpdateMe(){}

}
