/*
 * Seven-day sign-in page: signIn[0] counts days already claimed in the cycle, so the next day is
 * checked and animated, and GainReward grants that day's items and advances the count.
 */
using System.Collections.Generic;
using UnityEngine.UI;

//---每日簽到
public class PageSignin : Page {
	public Text InfoText;
	public List<SigninItemIcon> icons;
	int nowSignDay;

	public override PageTypes PageEnum {
		get { return PageTypes.Signin; }
	}

	protected override void InitMe() {
		base.InitMe();
		InfoText.text = "触摸继续";
		for (int i = 0; i < 7; i++) {
			List<DataTransfer.ItemInfo> itemList = DataTransfer.ODB.GetSigninItem(i);
			// A day with several rewards shows one fixed icon (10002, count 1); every day needs at
			// least one item.
			if (itemList.Count > 1) {
				icons[i].InitMe(i, 10002, 1);
			} else {
				icons[i].InitMe(i, itemList[0].itemID, itemList[0].itemCt);
			}
			icons[i].FlagCheck = false;
		}
		ShowDayCheck(PlayerInfo.Me.signIn[0] + 1);
	}

	public void ShowDayCheck(int dayIndex) {
		nowSignDay = dayIndex;
		icons[dayIndex - 1].ShowCheckAni();
		for (int i = 0; i < dayIndex; i++) {
			if (i < dayIndex) {
				icons[i].FlagCheck = true;
			}
		}
	}

	public void GainReward() {
		List<DataTransfer.ItemInfo> itemList = DataTransfer.ODB.GetSigninItem(nowSignDay-1);
		CloseMe();
		for (int i = 0; i < itemList.Count; i++) {
			PlayerInfo.Me.GainItem(itemList[i].itemID, itemList[i].itemCt);
		}
		PlayerInfo.Me.signIn[1] = 1;
		PlayerInfo.Me.signIn[0]++;
		// E.g. claiming day 7 takes signIn[0] from 6 to 7, which wraps to 0.
		if (PlayerInfo.Me.signIn[0] >= 7) {
			PlayerInfo.Me.signIn[0] -= 7;
		}
	}
}
