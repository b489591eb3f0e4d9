/*
 * Runs the draw page. Each NextStep lights one more light, up to three. The fourth step hides the
 * lights and starts BreakOut. BreakOut scatters the chips for half a second, closes the page and
 * grants a weapon. Once nowStep reaches 4, any later call is ignored.
 */
using UnityEngine;
using System.Collections;

public class PageDraw : Page {

	private static PageDraw me=null;
	public GameObject[] lights;
	public RectTransform[] chips;
	public GameObject backLight;
	public static PageDraw Me 
	{
		get{
			return me;
		}
	}
	public override PageTypes PageEnum {
		get {
			return PageTypes.Draw;
		}
	}

	protected override void InitMe () {
		base.InitMe ();
		me=this;
		nowStep=0;
	}

	public override void RefreshMe () {
		base.RefreshMe ();
		rttm.localScale=new Vector3(200,200,1);
		rttm.localPosition=new Vector3(0,-150,0);
	}

	int nowStep=0;

	public void NextStep(){
		if(nowStep==4)return;
		nowStep++;
		if(nowStep<4){
			// Lights 0 through nowStep-1 are on, so step 2 shows two lights.
			for(int i=0;i<nowStep;i++){
				lights[i].SetActive(true);
			}
		}
		else 				
			StartCoroutine(BreakOut());
	}

	Vector2 timeBreak;

	IEnumerator BreakOut(){
		timeBreak.x=0;
		timeBreak.y=0.5f;
		for(int i=0;i<lights.Length;i++)
		{
			lights[i].SetActive(false);
		}
		// One direction per chip by index, so chips needs no more than five entries. Each chip
		// moves 0.3 times its direction on every frame.
		Vector3[] dirs=new Vector3[]{
			new Vector3(1f,-0.1f,0),
			new Vector3(-1f,-0.05f,0),
			new Vector3(0.6f,0.4f,0),
			new Vector3(-0.65f,0.35f,0),
			new Vector3(0,-1,0)
		};
		while(timeBreak.x<timeBreak.y)
		{
			timeBreak.x+=Time.deltaTime;
			for(int i=0;i<chips.Length;i++)
			{
				chips[i].localPosition+=dirs[i]*0.3f;
				chips[i].localRotation*=Quaternion.Euler(1f,2,3f);
			}
			yield return new WaitForSeconds(Time.deltaTime);
		}
		// The page closes before the weapon is granted.
		CloseMe();
		//获得装备
		PlayerInfo.Me.GainWeapon(new string[]{"9,1,1,1,1,1"});
	}
}
