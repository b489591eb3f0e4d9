/*
 * Shows the player's activity panel: five conditions with check marks, a points bar out of 100 and
 * a reward box. All state comes from PlayerInfo.Me.livenessList, where index 0 holds points, 1 to
 * 5 hold condition counters and 6 is 1 once the box is opened. GainRewards grants one random
 * reward set only when points reach 100 and the box is still closed.
 */
using UnityEngine;
using System.Collections.Generic;
using DataTransfer;
using UnityEngine.UI;

public class PageActive : Page {
	public GameObject[] checkList;
	public Text[] conditionList;
	public BarFiller bar;
	public Text actNum;
	public Transform effect;
	public Image box;
	public Sprite openBox;

	
	public override PageTypes PageEnum{
		get{return PageTypes.Active;}
	}

	protected override void InitMe(){
		base.InitMe();
		for(int i=0;i<5;i++){
			conditionList[i].text = StrRes.ActiveText[i];
		}
		bar.SetTo(0f);
		SetLiveness();
	}

	private void SetLiveness(){
		// Counters 1 and 2 need 3 to show their tick; counters 3 to 5 need only 1.
		if(PlayerInfo.Me.livenessList[1] >= 3){
			checkList[0].SetActive(true);
		}else{
			checkList[0].SetActive(false);
		}

		if(PlayerInfo.Me.livenessList[2] >= 3){
			checkList[1].SetActive(true);
		}else{
			checkList[1].SetActive(false);
		}

		if(PlayerInfo.Me.livenessList[3] >= 1){
			checkList[2].SetActive(true);
		}else{
			checkList[2].SetActive(false);
		}

		if(PlayerInfo.Me.livenessList[4] >= 1){
			checkList[3].SetActive(true);
		}else{
			checkList[3].SetActive(false);
		}

		if(PlayerInfo.Me.livenessList[5] >= 1){
			checkList[4].SetActive(true);
		}else{
			checkList[4].SetActive(false);
		}
		actNum.text = PlayerInfo.Me.livenessList[0].ToString();

		// Zero is drawn as 0.01 and exactly 100 as 0.999, so the bar never gets exactly 0 or 1;
		// e.g. 45 points gives 0.45.
		if(PlayerInfo.Me.livenessList[0] == 0){
			bar.SetTo(0.01f);
		}else if(PlayerInfo.Me.livenessList[0] == 100){
			bar.SetTo((PlayerInfo.Me.livenessList[0] - 0.1f)*0.01f);
		}else{
			bar.SetTo(PlayerInfo.Me.livenessList[0]*0.01f);
		}

		if(PlayerInfo.Me.livenessList[0] >= 100 && PlayerInfo.Me.livenessList[6] == 0){
			effect.gameObject.SetActive(true);
		}

		if(PlayerInfo.Me.livenessList[6] == 1){
			box.sprite = openBox;
			box.rectTransform.sizeDelta = new Vector2(400,400);
		}
	}

	public void GainRewards(){
		if(PlayerInfo.Me.livenessList[0] < 100 || PlayerInfo.Me.livenessList[6] == 1){
			return;
		}
		PlayerInfo.Me.livenessList[6] = 1;
		// Random.Range with int arguments excludes the upper bound, so reward is 0, 1 or 2.
		int reward = Random.Range(0,3);
		List<ItemInfo> rewards = ODB.GetActiveRewards(reward);
		for(int i=0;i<rewards.Count;i++){
			PlayerInfo.Me.GainItem(rewards[i].itemID,rewards[i].itemCt);
		}
		box.sprite = openBox;
		box.rectTransform.sizeDelta = new Vector2(400,400);
		effect.gameObject.SetActive(false);
		PageMain.Me.RefreshActive();
	}
}
