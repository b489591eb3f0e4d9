/*
 * Main menu page. On wake it registers itself as the shared instance, spawns the background and
 * wires the game button to the map page. It also subscribes the activity-point number to
 * PlayerInfo updates and draws the activity bar and pack buttons from PlayerInfo. HideMe removes
 * the background and the subscription, so the two must stay paired. PagePacks calls RefreshPackBtn
 * after a purchase.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PageMain : Page {
	static PageMain me;
	public static PageMain Me {
		get { return me; }
	}


	public override PageTypes PageEnum {
		get { return PageTypes.Main; }
	}


	public Button GameBtn;

	//背景
	public GameObject BgAni;

	//體力
	public NumShower NumActiveRate;
	public BarFiller activeBar;
	public RectTransform boxTransform;
	public Sprite openBox;

	//購買方案的按鈕,所以做兩個版面
	public GameObject[] packBtns;

	Transform bgObj;


	void Awake() {
		InitMe();
		me = this;

		//---設定背景
		bgObj = Instantiate(BgAni).transform;
		bgObj.localPosition = Vector3.zero;

		GameBtn.onClick.AddListener(() => {
			// Clearing the click event before switching pages keeps a second tap during the change
			// from running this handler again.
			GameBtn.onClick = null;
			GameMgr.Me.ToMapPage();
		});


		PlayerInfo.Me.ActPtUpdate += NumActiveRate.SetNewValue;

		RefreshActive();
		RefreshPackBtn();
	}

	//---首刷第二刷
	public void GetPacks(bool isFirst) {
		if (isFirst) {
			UiMgr.Me.ShowPage(PageTypes.FPacks, PageShiftType.AddExclusive);
		} else {
			UiMgr.Me.ShowPage(PageTypes.BPacks, PageShiftType.AddExclusive);
		}
	}

	//---刷新購買鈕
	public void RefreshPackBtn() {
		if (PlayerInfo.Me.isBuyFirstPacks) {
			packBtns[0].SetActive(false);
			packBtns[1].SetActive(true);
		} else {
			packBtns[0].SetActive(true);
			packBtns[1].SetActive(false);
		}
	}

	//---重新整理狀態
	public void RefreshActive() {
		NumActiveRate.SetValue(PlayerInfo.Me.livenessList[0], 100);

		// Zero is drawn as a sliver of 0.01 and 100 as 0.999 ((100-0.1)*0.01) rather than the
		// exact ends; other values map linearly, e.g. 45 gives 0.45.
		if (PlayerInfo.Me.livenessList[0] == 0) {
			activeBar.SetTo(0.01f);
		} else if (PlayerInfo.Me.livenessList[0] == 100) {
			activeBar.SetTo((PlayerInfo.Me.livenessList[0] - 0.1f) * 0.01f);
		} else {
			activeBar.SetTo(PlayerInfo.Me.livenessList[0] * 0.01f);
		}

		// The box pulses only while the points are at least 100 and livenessList[6] is 0; once it
		// is 1, all coroutines stop and the box shows open at scale 1 and 160x160.
		if (PlayerInfo.Me.livenessList[0] >= 100 && PlayerInfo.Me.livenessList[6] == 0) {
			//---箱子動畫
			StartCoroutine(EffectAni());
		}
		if (PlayerInfo.Me.livenessList[6] == 1) {
			boxTransform.GetComponent<Image>().sprite = openBox;
			this.StopAllCoroutines();
			boxTransform.localScale = Vector3.one;
			boxTransform.sizeDelta = new Vector2(160, 160);
		}
	}

	//---箱子動畫
	IEnumerator EffectAni() {
		float myTime;
		float useTime = Time.time;
		float speed = 2;
		while (true) {
			// Ping-pong with a one-second cycle: speed 2 runs the value from 0 to 2 per second and
			// folds values above 1 back, so 0.25 s gives 0.5 (scale 1.15) and 0.75 s gives 1.5,
			// folded to 0.5 again.
			myTime = speed * (Time.time - useTime) % 2;
			if (myTime > 1) {
				myTime = 2 - myTime;
			}
			boxTransform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.3f, 1.3f, 1), myTime);
			yield return null;
		}
	}

	public override void RefreshMe() {
		if (GameMgr.Me.ShowGuide(GuideStep.GuideScenario)) {
			GameMgr.Me.ShowGuide(GuideStep.GuideEnhanceChara);
		}
	}

	public override void HideMe() {
		Destroy(bgObj.gameObject);
		PlayerInfo.Me.ActPtUpdate -= NumActiveRate.SetNewValue;
		base.HideMe();
	}

	// Update is called once per frame
	void Update() {
		SizeUpdate();
	}


	public void OnBtnDown() {
		Debug.Log("Btn down!!!");
	}


	public void ShowEquip() {
		UiMgr.Me.ShowPage(PageTypes.Equip, PageShiftType.AddExclusive);
	}

	public void ShowShop() {
		UiMgr.Me.ShowPage(PageTypes.Shop, PageShiftType.AddExclusive);
	}

	public void ShowChara() {
		UiMgr.Me.ShowPage(PageTypes.Chara, PageShiftType.AddExclusive);
	}

	public void ShowSetup() {
		UiMgr.Me.ShowPage(PageTypes.Setup, PageShiftType.AddExclusive);
	}

	public void ShowActive() {
		UiMgr.Me.ShowPage(PageTypes.Active, PageShiftType.AddExclusive);
	}
}
