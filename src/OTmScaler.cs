/*
 * Animates a transform's local scale over time, keeping the shown scale in nowScale and deferring
 * scale commands issued while one is running. A call made while idle starts a linear scale at
 * once, and one made mid-scale is stored as an Action whose code cmdList maps back to the handler.
 * Update advances the timer, then calls DoAction whenever the timer has ended, so stored calls are
 * replayed in order one at a time. Unlike the position animator, nothing here adds an offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class OTmScaler : MonoBehaviour {
	private Transform tm;
	/// <summary>
	/// Mirror of the shown scale; every write through NowScale or the axis setters also writes
	/// localScale.
	/// </summary>
	private Vector3 nowScale;
	public Vector3 NowScale{
		get{
			return nowScale;
		}
		set{
			nowScale = value;
			tm.localScale = value;
		}
	}
	public float ScaleX{
		set{
			nowScale.x = value;
			tm.localScale = nowScale;
		}
	}
	public float ScaleY{
		set{
			nowScale.y = value;
			tm.localScale = nowScale;
		}
	}
	public float ScaleZ{
		set{
			nowScale.z = value;
			tm.localScale = nowScale;
		}
	}
	
	
	
	private Vector3 fromScale;
	private Vector3 targetScale;
	private Vector2 timeScale;
	public bool FlagScaling{
		get{
			return timeScale.x < timeScale.y;
		}
	}
	private int scaleInterType;
	private Vector2 timeWait;
	#region base Method
	// Use this for initialization
	void Awake () {
		// Sets the global time scale for the whole game each time an instance wakes.
		Time.timeScale = 1f;
		tm = transform;
		nowScale = tm.localScale;
		
		fromScale = tm.localScale;
		targetScale = Vector3.one;
		
		timeScale = Vector2.zero;
		
		
		// DoAction looks codes up with the Dictionary indexer, which throws for any code that has
		// no entry here.
		cmdList = new Dictionary<int, ActionFunc>();
		cmdList.Add( actScaleTo , new ActionFunc(ActScaleTo) );
		cmdList.Add( actScaleAddTo , new ActionFunc(ActScaleAddTo) );
		cmdList.Add( actSetScaleInterMethod , new ActionFunc(ActSetScaleInterMethod) );
		scaleInterType = 0;
	}
	
	/// <summary>
	/// Empties the queue; a scale already running still finishes.
	/// </summary>
	public void ClearAction(){
		actList.Clear();
		nowIndex = -1;
	}
	
	/// <summary>
	/// Leaves the scale where it is and ends the timer; the queue is kept, so the next stored
	/// action starts on the next Update.
	/// </summary>
	public void StopScale(){
		targetScale = nowScale;
		timeScale.y = 0; 
	}
	
	
	/// <summary>
	/// Starts from localScale, not nowScale, and bypasses the queue even if a scale is running.
	/// </summary>
	public void AniScale( Vector3 newScale, float inTime ){
		fromScale = tm.localScale;
		targetScale = newScale;
		timeScale.x = 0;
		timeScale.y = inTime;
		
	}
	
	
	private float tmpRate;
	/// <summary>
	/// Example: 1 to 2 over 1 s gives 1.25 at 0.25 s; a frame passing the end snaps to targetScale
	/// through NowScale.
	/// </summary>
	private void UpdateScale(){
		if( timeScale.x < timeScale.y ){
			timeScale.x += Time.deltaTime;
			if( timeScale.x > timeScale.y ){
				NowScale = targetScale;
			}
			else{
				tmpRate = timeScale.x/timeScale.y;
				Vector3 sz = ( targetScale - fromScale) * tmpRate ;
				NowScale = fromScale + sz;
			}
			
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
		UpdateScale();

		// The queue advances once time reaches the end, so a zero-time action pulls the next one
		// too; stopping sets the end to 0, which counts as the end.
		if( timeScale.x >= timeScale.y ){
			DoAction();
		}
		
	}
	
	const int actWait = 0;
	const int actScaleTo = 1;
	/// <summary>
	/// Mid-scale calls are stored; idle calls start at once, and an inTime of zero or less sets the
	/// scale immediately and leaves the timer ended.
	/// </summary>
	public void ActScaleTo( Vector3 para, float inTime ){
		if( timeScale.x < timeScale.y ){
			AddAct( actScaleTo, para, inTime );
		}
		else{
			if( inTime <= 0 ){
				NowScale = para;
			}
			timeScale.x = 0;
			timeScale.y = inTime;
			// Starts from nowScale, which the animation keeps at the scale shown.
			fromScale = nowScale;
			targetScale = para;	
		}
		
	}
	
	/// <summary>
	/// The untouched axes come from nowScale at call time, even when the call ends up stored.
	/// </summary>
	public void ActXScaleTo( float xScale, float inTime ){
		Vector3 para = new Vector3( xScale, nowScale.y, nowScale.z );
		ActScaleTo( para, inTime );
	}
	public void ActYScaleTo( float yScale, float inTime ){
		Vector3 para = new Vector3( nowScale.x, yScale, nowScale.z );
		ActScaleTo( para, inTime );
	}
	public void ActZScaleTo( float zScale, float inTime ){
		Vector3 para = new Vector3( nowScale.x, nowScale.y, zScale );
		ActScaleTo( para, inTime );
	}
	
	const int actScaleAddTo = 2;
	/// <summary>
	/// A stored offset is added to nowScale only when replayed, so it is relative to the scale left
	/// by earlier actions.
	/// </summary>
	public void ActScaleAddTo( Vector3 para, float inTime ){
		if( timeScale.x < timeScale.y ){
			AddAct( actScaleAddTo, para, inTime );
		}
		else{
			ActScaleTo( nowScale + para, inTime );
		}
	}
	
	const int actSetScaleInterMethod = 3;
	/// <summary>
	/// para is ignored; the type is floored to an int and stored at once.
	/// </summary>
	public void ActSetScaleInterMethod( Vector3 para, float intType ){
		scaleInterType = Mathf.FloorToInt( intType );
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
	int nowIndex = -1;
	/// <summary>
	/// nowIndex is set to 0 only for the first action, so adding more keeps the current read
	/// position.
	/// </summary>
	void AddAct( int actCode, Vector3 para, float inTime ){
		if( actList.Count == 0 ){
			nowIndex = 0;
		}
		actList.Add( new Action( actCode, para, inTime ) );
	}
	
	/// <summary>
	/// Replays one stored call per end of timer; once the index passes the last entry the queue
	/// resets to -1 and empties.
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
