/*
 * Pause menu: Resume hides this page, clears its own click event and resumes the stage; Quit
 * clears the in-stage item and ends the game with code 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagePauseMenu : Page {
	public Button ResumeBtn;
	public Button QuitBtn;
	public override PageTypes PageEnum {
		get { return PageTypes.PauseMenu; }
	}

	void Awake() {
		InitMe();

		ResumeBtn.onClick.AddListener(() => {
			UiMgr.Me.HideNowPage();
			ResumeBtn.onClick = null;
			StageMgr.Me.PlayMe();
		});
		QuitBtn.onClick.AddListener(() => {
			PlayerInfo.Me.UseItemInStage(null);
			GameMgr.Me.GameOver(3);

		});
	}

	void Update() {
		SizeUpdate();
	}


	public void OnBtnDown() {
		Debug.Log("Btn down!!!");
	}
}
