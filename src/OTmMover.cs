/*
 * Animates a transform's local position and scale over time, with a small queue that defers move
 * commands issued while a move is running. Position is kept as a base point (originPos) that timed
 * moves interpolate, plus an offset built up by a velocity that decays each frame; Update writes
 * their sum to localPosition. A move call made while idle starts at once, and one made mid-move is
 * stored as an Action with a code that cmdList maps back to the same method. Update calls DoAction
 * whenever the move timer has ended, replaying stored calls in order until the queue empties.
 * Scaling runs on its own timer and never enters the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class OTmMover : MonoBehaviour {
	private Transform tm;
	/// <summary>
	/// Base point that timed moves interpolate; the shown position is this plus offsetPos once
	/// flagUpdatePos is set.
	/// </summary>
	private Vector3 originPos;
	/// <summary>
	/// Built up only by UpdateVelocity and never reset in this class, so the shift remains after
	/// the velocity dies out.
	/// </summary>
	private Vector3 offsetPos;
	/// <summary>
	/// The setter writes localPosition without offsetPos; the next Update that writes the position
	/// adds the offset back.
	/// </summary>
	public Vector3 OriginPos{
		get{
			return originPos;
		}
		set{
			originPos = value;
			tm.localPosition = value;
		}
	}
	public float PosX{
		set{
			originPos.x = value;
			tm.localPosition = originPos;
		}
	}
	public float PosY{
		set{
			originPos.y = value;
			tm.localPosition = originPos;
		}
	}
	public float PosZ{
		set{
			originPos.z = value;
			tm.localPosition = originPos;
		}
	}
	
	private bool flagAutoReturnOrigin;
	public bool FlagAutoreturnOrigin{
		get{
			return flagAutoReturnOrigin;
		}
		set{
			flagAutoReturnOrigin = value;
		}
	}
	public void ReturnOrigin(){
		
	}
	
	private Vector3 fromScale;
	private Vector3 tarDirScale;
	private Vector3 targetScale;
	/// <summary>
	/// Each timer holds elapsed time in x and duration in y and counts as running only while x &lt;
	/// y.
	/// </summary>
	private Vector2 timeScale;
	private Vector2 timeRotate;
	public bool FlagScaling{
		get{
			return timeScale.x < timeScale.y;
		}
	}
	
	
	private Vector3 selfRotSpd;
	public Vector3 SelfRotSpd{
		get{
			return selfRotSpd;
		}
		set{
			selfRotSpd = value;
		}
	}
	
	
	private Vector3 fromPos;
	private Vector3 tarDir;
	private Vector3 tarPos;
	private Vector2 timeMove;
	private int moveInterType = 0;

	public bool FlagMoving{
		get{
			return timeMove.x < timeMove.y;
		}
	}
	private Vector3 velSpd;
	public Vector3 VelocitySpd{
		get{
			return velSpd;
		}
		set{
			velSpd = value;
		}
	}
	
	
	
	private Vector2 timeWait;
	
	/// <summary>
	/// Nothing sets this back to false, so after the first move or velocity frame every Update
	/// rewrites localPosition.
	/// </summary>
	private bool flagUpdatePos;//used for gameMove velocity and origin move
	#region base Method
	// Use this for initialization
	void Awake () {
		// Sets the global time scale, so every instance that wakes resets it to 1 for the whole
		// game.
		Time.timeScale = 1f;
		tm = transform;
		originPos = tm.localPosition;
		fromPos = originPos;
		tarPos = originPos;
		
		fromScale = tm.localScale;
		targetScale = Vector3.one;
		
		timeScale = Vector2.zero;
		
		
		velSpd = Vector3.zero;
		
		
		// Only codes registered here can be replayed by DoAction; the Dictionary indexer throws
		// for any other code.
		cmdList = new Dictionary<int, ActionFunc>();
		cmdList.Add( actMoveTo , new ActionFunc(ActMoveTo) );
		cmdList.Add( actMoveAddTo , new ActionFunc(ActMoveAddTo) );
		moveInterType = 0;
		
	}
	
	/// <summary>
	/// Empties the queue but leaves a running move going to its end.
	/// </summary>
	public void ClearAction(){
		actList.Clear();
		nowIndex = -1;
	}
	
	/// <summary>
	/// Ends a running move where it stands, because originPos keeps its last interpolated value;
	/// the queue is kept, so the next Update starts the next stored action.
	/// </summary>
	public void StopMove(){
		tarPos = originPos;
		timeMove.y = 0; 
	}
	
	private float dragForce = 0.9f; 
	
	public void AniScale( Vector3 newScale, float inTime ){
		fromScale = tm.localScale;
		targetScale = newScale;
		timeScale.x = 0;
		timeScale.y = inTime;
		
	}
	
	
	private float tmpRate;
	/// <summary>
	/// Linear from fromScale to targetScale, e.g. scaling 1 to 3 over 2 s gives 1.5 at 0.5 s (rate
	/// 0.25); a frame that passes the end snaps to targetScale.
	/// </summary>
	private void UpdateScale(){
		if( timeScale.x < timeScale.y ){
			timeScale.x += Time.deltaTime;
			if( timeScale.x > timeScale.y ){
				tm.localScale = targetScale;
			}
			else{
				tmpRate = timeScale.x/timeScale.y;
				Vector3 sz = ( targetScale - fromScale) * tmpRate ;
				tm.localScale = fromScale + sz;
			}
			
		}
	}
	
	
	
	private void UpdateMove(){
		// A zero deltaTime leaves the timer and the flag untouched; a frame past the end snaps to
		// tarPos instead of using the rate.
		if( timeMove.x < timeMove.y && Time.deltaTime > 0 ){
			timeMove.x += Time.deltaTime;
			if( timeMove.x > timeMove.y ){
				originPos = tarPos;
			}
			else{
				tmpRate = GD.GetInterRate(timeMove, moveInterType );
				originPos = fromPos + ( tarDir * tmpRate );
			}	
		flagUpdatePos = true;
		}
	}
	
	/// <summary>
	/// Drag is applied per frame, not per second: a velocity of 1 adds 0.9, then 0.81, and so on,
	/// until every component is below 0.001.
	/// </summary>
	private void UpdateVelocity(){
		if( velSpd != Vector3.zero ){
			velSpd *= dragForce;
			offsetPos += velSpd;
			if( CheckSmallToZero( velSpd ) ){
				velSpd = Vector3.zero;
			}
			flagUpdatePos = true;
		}
	}
	
	private bool CheckSmallToZero( Vector3 v ){
		if( Mathf.Abs( v.x ) < 0.001 && Mathf.Abs( v.y ) < 0.001 && Mathf.Abs( v.z ) < 0.001 ){
			return true;
		}
		return false;
	}
	
	
	// Update is called once per frame
	void Update () {
		// Move and velocity both run before the single position write, so one frame shows both
		// changes.
		UpdateMove();
		UpdateVelocity();
		UpdateScale();
		if( flagUpdatePos ){
			tm.localPosition = originPos + offsetPos;
		}
		
		// The queue advances once time reaches the end, so a move that ends exactly on its
		// duration, a zero-time move and one ended by StopMove all pull the next action.
		if( timeMove.x >= timeMove.y ){
			DoAction();
		}
		
	}
	
	const int actWait = 0;
	const int actMoveTo = 1;
	/// <summary>
	/// Called mid-move it only stores the request; called idle it starts at once, and an inTime of
	/// zero or less places the point immediately and leaves the timer ended.
	/// </summary>
	public void ActMoveTo( Vector3 para, float inTime ){
		if( timeMove.x < timeMove.y ){
			AddAct( actMoveTo, para, inTime );
		}
		else{
			if( inTime <= 0 ){
				OriginPos = para;
			}
			timeMove.x = 0;
			timeMove.y = inTime;
			fromPos = originPos;
			tarPos = para;	
			tarDir = tarPos - fromPos;
		}
		
	}
	
	/// <summary>
	/// The other two axes are taken from originPos now, so a stored call keeps the values it had
	/// when it was made.
	/// </summary>
	public void ActXMoveTo( float xPos, float inTime ){
		Vector3 para = new Vector3( xPos, originPos.y, originPos.z );
		ActMoveTo( para, inTime );
	}
	public void ActYMoveTo( float yPos, float inTime ){
		Vector3 para = new Vector3( originPos.x, yPos, originPos.z );
		ActMoveTo( para, inTime );
	}
	public void ActZMoveTo( float zPos, float inTime ){
		Vector3 para = new Vector3( originPos.x, originPos.y, zPos );
		ActMoveTo( para, inTime );
	}
	
	const int actMoveAddTo = 2;
	/// <summary>
	/// A stored call keeps the offset, and ActMoveTo adds it to originPos only when the call is
	/// replayed, so it is relative to where the earlier moves ended.
	/// </summary>
	public void ActMoveAddTo( Vector3 para, float inTime ){
		if( timeMove.x < timeMove.y ){
			AddAct( actMoveAddTo, para, inTime );
		}
		else{
			ActMoveTo( originPos + para, inTime );
		}
	}
	
	/// <summary>
	/// para is ignored; the running move reads the new type on its next frame.
	/// </summary>
	public void ActSetMoveInterMethod( Vector3 para, float intType ){
		moveInterType = Mathf.FloorToInt( intType );
	}
	
	private struct Action{
		public int ActionCode;
		public Vector3 Para;
		public float InTime;
		public Action( int act, Vector3 p, float inTime){
			ActionCode = act;
			Para = p;
			InTime = inTime;
		}
	}
	
	private delegate void ActionFunc( Vector3 para, float inTime );
	
	Dictionary<int, ActionFunc> cmdList;
	List<Action> actList = new List<Action>();
	/// <summary>
	/// -1 means no queue; otherwise it is the index of the next action to replay.
	/// </summary>
	int nowIndex = -1;
	/// <summary>
	/// Points nowIndex at 0 only when the list is empty, so later additions do not move the read
	/// position.
	/// </summary>
	void AddAct( int actCode, Vector3 para, float inTime ){
		if( actList.Count == 0 ){
			nowIndex = 0;
		}
		actList.Add( new Action( actCode, para, inTime ) );
	}
	
	/// <summary>
	/// With two stored actions, the first two calls replay indexes 0 and 1; the third call finds
	/// nowIndex past the end and resets the queue.
	/// </summary>
	void DoAction(){
		if( nowIndex == -1 )
			return;
		if( nowIndex >= actList.Count ){
			nowIndex = -1;
			actList.Clear();
		}	
		else{
			cmdList[ actList[nowIndex].ActionCode ].Invoke( actList[nowIndex].Para , actList[nowIndex].InTime );
			nowIndex ++;
		}
	}
	#endregion
	
	#region Action
	#endregion
}
