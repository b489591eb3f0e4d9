/*
 * Base behaviour for UI pages: on Awake it mounts itself under the UI manager and records its
 * size, then ShowMe and HideMe animate its height each frame through sizeAni. Showing ends by
 * marking the page shown; hiding ends by destroying the GameObject. Subclasses must call
 * base.InitMe first.
 */
using UnityEngine;
using TalroDor;

public class Page : MonoBehaviour,IPage {
	private bool flagLock;
	
	public virtual PageTypes PageEnum{
		get{return PageTypes.None;}
	}
	public bool FlagLock{
		set{flagLock = value;}
		get{ return flagLock;}
	}

	protected RectTransform rttm;
	protected Vector2 baseSize;
	protected VecTime<Vector2> sizeAni;
	protected bool flagShown;
	protected float timeShow,timeHide;

	public bool FlagShown{
		get{return flagShown;}
	}

	public void FloatMe(){
		// Being last among its siblings draws the page above the others under the same parent.
		rttm.SetAsLastSibling();
		UiMgr.Me.FloatMe(this);
	}

	void Awake () {
		InitMe();
	}
	
	// Update is called once per frame
	void Update () {
		SizeUpdate();
		UpdateMe();
	}
	public virtual void UpdateMe(){}

	protected virtual void InitMe(){
		rttm = GetComponent<RectTransform>();
		rttm.SetParent(UiMgr.Me.mountTm);
		rttm.localScale = Vector3.one;
		rttm.localPosition = Vector3.zero;
		// Recorded before any animation shrinks the page, so it is the size ShowMe grows back to.
		baseSize = rttm.sizeDelta;
		sizeAni = new VecTime<Vector2>(baseSize,1);
		flagShown = false;
		flagLock = false;
	}
	public virtual void LoadMe(){}
	public virtual void ShowMe(){
		if(!flagShown){
			gameObject.SetActive(true);
			rttm.sizeDelta = new Vector2(baseSize.x,1);
			sizeAni.TimeEndDo += ShowAniEndCall;
			sizeAni.FromToValue(new Vector2(baseSize.x,1f),baseSize,timeShow);
		}
	}
	public virtual void HideMe(){
		sizeAni.TimeEndDo += HideAniEndCall;
		sizeAni.FromToValue(baseSize,new Vector2(baseSize.x,1f),timeHide);
		flagShown = false;
	}
	public void CloseMe(){
		UiMgr.Me.HidePage(this);
	}
	public virtual void RefreshMe(){}

	protected void SizeUpdate(){
		sizeAni.UpdateMe();
		if(sizeAni.FlagInTime){
			// Only height changes; e.g. From (300,1), Target (300,500), Rate 0.5 gives
			// (300,250.5).
			rttm.sizeDelta = sizeAni.From + (sizeAni.Target - sizeAni.From)*sizeAni.Rate;
		}
	}

	protected virtual void ShowAniEndCall(){
		rttm.sizeDelta = sizeAni.Target;
		flagShown = true;
    }
	protected virtual void HideAniEndCall(){
		Destroy(gameObject);
	}
}
