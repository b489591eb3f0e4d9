/*
 * Runs the cover page. Awake turns the music off when the stored sound state is 0, and sends both
 * buttons to the SDK's login call. UpdateMe only counts a half-second delay and does nothing when
 * it ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载界面
/// </summary>
public class PageCover : Page {
	public Button StartGame;
	public Button TxtBtn;
	public AudioSource Bgm;

	public override PageTypes PageEnum {
		get {
			return PageTypes.Cover;
		}
	}

	Vector2 timeDelayLoading=new Vector2(0,0.5f);
	void Awake(){
		InitMe();

		// With no stored key, the music stays on.
		if(PlayerPrefs.HasKey("s0SoundState"))
		{
			if(PlayerPrefs.GetInt("s0SoundState")==0)
				Bgm.enabled=false;
		}
		StartGame.onClick.AddListener(Pressed);
		TxtBtn.onClick.AddListener(Pressed);
	}
	//点击开始
	void Pressed(){
		QH_SDK.Instance.QH_GetLogin();
	}
	public override void UpdateMe(){
		if(timeDelayLoading.x<timeDelayLoading.y){
			timeDelayLoading.x+=Time.deltaTime;
			if(timeDelayLoading.x>timeDelayLoading.y){
			}
		}
	}
}
