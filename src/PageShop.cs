/*
 * Shop page with three tabs; the tab index plus startTabIndex gives the shop item type, so tabs 0
 * to 2 show types 2 to 4.
 */
using UnityEngine;

public class PageShop : Page, IPageSelectIcon {
	public override PageTypes PageEnum {
		get { return PageTypes.Shop; }
	}

	static PageShop me;
	public static PageShop Me {
		get { return me; }
	}

	public TabBtn[] tabBtnList;


	const int startTabIndex = 2;


	int nowTabIndex;

	public GameObject itemIconObj;

	public ShopItemCtr shopCtr;

	protected override void InitMe() {
		base.InitMe();

		me = this;
		// -1 lets the first ShowTab(0) get past the same-tab check.
		nowTabIndex = -1;
		ShowTab(0);
	}

	//0:消耗品，1:強化物，2:分享物
	public void ShowTab(int tabIndex) {
		if (nowTabIndex == tabIndex) {
			return;
		}
		nowTabIndex = tabIndex;
		for (int i = 0; i < tabBtnList.Length; i++) {
			if (i == nowTabIndex) {
				tabBtnList[nowTabIndex].ShowTab();
			} else {
				tabBtnList[i].CloseTab();
				shopCtr.SetupItemType(tabIndex + startTabIndex);
			}
		}
	}

	public void Select(int index) {
		shopCtr.Select(index);
	}

	public void Buy() {
		// The item id is type*1000 plus the selected slot, e.g. tab 1 and slot 5 give 3005; -1
		// from BuyItem shows the gold-coin shortage message, and any other negative value shows
		// the diamond one.
		int result = PlayerInfo.Me.BuyItem((nowTabIndex + startTabIndex) * 1000 + shopCtr.NowIndex);
		if (result < 0) {
			if (result == -1) {
				UiMgr.Me.ShowInfo("金币不足", GD.RedText, shopCtr.InfoShowPos, 2f);
			} else {
				UiMgr.Me.ShowInfo("钻石不足", GD.RedText, shopCtr.InfoShowPos, 2f);
			}
			return;
		}
	}
}
