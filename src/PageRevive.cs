/*
 * Revive closes the page and revives the player; EndGame closes it, sets the time scale back to 1
 * and ends the game with code 2.
 */
using UnityEngine;

public class PageRevive : Page {
	public override PageTypes PageEnum {
		get { return PageTypes.Village; }
	}


	public void Revive() {
		CloseMe();
		StageMgr.Me.RevivePlayer();
		Debug.Log("I am revive.");
	}

	public void EndGame() {
		CloseMe();
		Time.timeScale = 1;
		GameMgr.Me.GameOver(2);
	}
}
