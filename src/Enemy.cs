/*
 * Adds enemy behaviour on top of Chara. This covers spawning from stage action data with scaled
 * stats, an HP bar kept over the enemy on screen, and two-step damage. AddPreHit collects damage
 * from several hits, and GetHits then applies the total at once. PreSpawn parks an idle instance
 * off screen with zero stats until Spawn brings it into play. An arrow-key editing path moves the
 * track and reports the new points back to StageMgr.
 */
using UnityEngine;

public class Enemy : Chara {

	Vector3 panOffset;

	protected override void UpdateOperate(){
		// Cleared every frame, so EditorOperate only pans in frames where an arrow key is held.
		panOffset = Vector3.zero;
	}

	protected override void UpdateMe(){
		base.UpdateMe();
		if(hpBar){
			// Converts the viewport position (0 to 1) into pixels centred on the screen at
			// 1920×1080. For example, viewport (0.75, 0.5) becomes (480, 0).
			Vector3 p = GameMgr.Me.GameCam.CameraObj.WorldToViewportPoint(nPos + barPosOffset);
			p.x -= 0.5f;
			p.y -= 0.5f;
			p.x *= 1920;
			p.y *= 1080;
			hpBar.Pos = p;
		}
	}

	public void EditorOperate()
	{
		if(Input.GetKey(KeyCode.UpArrow))
			panOffset.y = 0.1f;
		if(Input.GetKey(KeyCode.DownArrow))
			panOffset.y = -0.1f;
		if(Input.GetKey(KeyCode.LeftArrow))
			panOffset.x = -0.1f;
		if(Input.GetKey(KeyCode.RightArrow))
			panOffset.x = 0.1f;
		if(panOffset != Vector3.zero)
		{
			track.Pan(panOffset);
			NowPos += panOffset;
			// Reports the new track start and high points, so the stage's action data follows the
			// edit.
			StageMgr.Me.ChangeActionPos(ActionID, StartPos, HighPos);
		}
		panOffset = Vector3.zero;
	}

	protected int hitCt;
	protected int preDamage;
	protected bool flagWeak, flagArmor, flagCanHit;
	public bool FlagCanHit{ get { return flagCanHit; } }

	protected int startFrame;
	protected int actionID;	//StageMgr使用
	public int StartFrame { get { return startFrame; } }
	public int ActionID { get { return actionID; } }
	public Vector3 StartPos{ get { return track.StartPos; } }
	public Vector3 HighPos{ get { return track.HighPos; } }
	public int TypeID{ get { return typeID; } }

	protected BoxCollider attackBox;
	protected Vector3 barPosOffset;	//using hp bar

	protected void SpawnBaseInit(ref DataTransfer.StageAction ac){

		actionID = ac.ID;
		typeID = ac.TypeCode;
		startFrame = ac.Frame;
		int[] cData = DataTransfer.ODB.GetEnemyData(ac.TypeCode);
		// HP is scaled, floored and kept at least 1 so the enemy is Live on spawn, e.g. 10 * 0.95
		// gives 9.
		data[eNowHP] = Mathf.FloorToInt(cData[DataTransfer.EnemyTable.ColHP] * GameMgr.Me.HpRate);
		if(data[eNowHP] < 1) data[eNowHP] = 1;
		data[eMaxHP] = data[eNowHP];
		data[eAtk] = Mathf.FloorToInt(cData[DataTransfer.EnemyTable.ColAtk] * GameMgr.Me.AtkRate);
		data[eDef] = Mathf.FloorToInt(cData[DataTransfer.EnemyTable.ColDef] * GameMgr.Me.DefRate);
		ChangeColor(new Color(0.5f, 0.5f, 0.5f), 0f);
		attackBox = GetComponent<BoxCollider>();
		attackBox.enabled = false;
		flagWeak = false;
		flagArmor = false;
		hpBar = PageBattle.Me.GetHpBar();
		flagCanHit = true;
	}

	public virtual void Spawn(DataTransfer.StageAction ac){

		SpawnBaseInit(ref ac);
		// The entry arcs from z=22 to z=15 and takes 1.5 s.
		ac.StartPt.z = 22;	//減少計算z軸位移
		ac.HighPt.z = 15;
		track = new Parabora(ac.StartPt, ac.HighPt);
		timeMove.x = 0;
		timeMove.y = 1.5f;
		NowPos = track.Evaluate(0, timeMove.y);
		flagCanHit = true;
	}

	public virtual void PreSpawn(int tCode){
		actionID = -1;
		track = new Parabora();
		typeID = tCode;
		ChangeState(CharaState.stNone);
		data[eNowHP] = 0;
		data[eMaxHP] = 0;
		data[eAtk] = 0;
		data[eDef] = 0;
		startFrame = -1;
		timeMove = Vector2.zero;
		// Zeroed HP makes Live false, and x=-40 keeps the parked enemy off screen until Spawn
		// places it.
		NowPos = new Vector3(-40, 0, 0);
		attackBox = GetComponent<BoxCollider>();
		attackBox.enabled = false;
	}
	
	public virtual int AddPreHit(int atk, bool hitWeak, Vector3 pOffset, float factor){
		if(data[eNowHP] < 1)
			return 0;
		int dmg = 0;
		// A weak-point hit triples the attack before defence is subtracted. With attack 10,
		// defence 5 and factor 1, a weak hit gives 25 and a normal hit gives 5. Any result of 0 or
		// less still counts as 1.
		if(hitWeak)
			atk *= 3;
		dmg = atk - data[eDef];
		dmg = Mathf.RoundToInt(dmg * factor);
		if(dmg <= 0)
			dmg = 1;
		preDamage += dmg;
		hitCt++;
		return dmg;
	}

	public virtual void GetHits()
	{
		if(data[eNowHP] < 1)
			return;
		// Nothing happens unless AddPreHit has stored damage since the last GetHits or ClearHits.
		if(preDamage < 1) return;
		data[eNowHP] -= preDamage;
        if (!hpBar.FlagShow)
        {
            hpBar.FlagShow = true;
        }
        // The bar is set to the fraction of HP left, using float division. For example, 4 of 10 HP
        // gives 0.4.
        hpBar.SetTo(data[eNowHP] * 1f / data[eMaxHP]);
		hitCt = 0;
        ResPool.Me.AddBattleEfx(ResPool.EfxHitEfxSpark, nPos + new Vector3(0,0,-10) + PivotPos);
		preDamage = 0;
		if(data[eNowHP] < 1)
			ChangeState(CharaState.stDie);
	}

	public void ClearHits()
	{
		hitCt = 0;
		preDamage = 0;
	}

	public override void ClearMe()
	{
		base.ClearMe();
		// The HP bar taken in SpawnBaseInit is handed back to PageBattle.
		PageBattle.Me.ReturnHpBar(hpBar);
	}

	public void EnableAttack()
	{
		attackBox.enabled = true;
	}

	public void DisableAttack()
	{
		attackBox.enabled = false;
	}

	protected virtual void PrepareFall()
	{
		fallStartY = nPos.y;
	}


	public void Run()
	{
		if(GameMgr.Me.FlagPlay == false || !Live)
			return;
		// Moves the enemy by the ground drag offset scaled by groundSpd, but only while play is on
		// and the enemy is alive.
		nPos += (groundSpd * MoveMgr.GetGroundDragOffset());
	}

	public virtual void RunProcess()
	{}
}
