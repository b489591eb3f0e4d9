/*
 * Stage result screen. InitMe computes the exp and money rewards and the star count from StageMgr
 * data, saves the level score, starts the counters, and hides the stars and the new-record badge.
 * UpdateMe then runs a step machine in which step picks the animation and timeScroll holds elapsed
 * time (x) against that step's duration (y), both set by NextStep. The steps are: scrolls open, a
 * pause, stars spin in, the score fills, the badge pops, then a looping light pulse with star
 * spins that AddStarRotSpd can add to.
 */
using TalroDor;
using UnityEngine;
using UnityEngine.UI;

public class PageResult : Page {
	public override PageTypes PageEnum {
		get { return PageTypes.Result; }
	}


	//---計算戰果所須資訊
	[HideInInspector]
	public int gainMoney;
	[HideInInspector]
	public int gainExp;
	//---戰果
	public ResultShower[] resultList;
	//---戰區計算
	public Image[] stars;

	Transform[] starsTm;
	float[] spdStars;

	//---星星背板
	public Image[] starsBg;
	public Image newRecord;
	Transform newRecordTm;
	Vector3 newRecordPos;

	//---確定鈕
	public Button ConfirmBtn;


	public RectTransform leftScroll;
	public RectTransform rightScroll;
	public RectTransform centerScroll;

	public Image blueLight;
	public Image redLight;

	public Image scoreBk;
	public NumShower scoreNum;


	int step;
	int showStar;

	Color darken = new Color(1, 1, 1, 0.7f);

	static PageResult me;
	public static PageResult Me {
		get { return me; }
	}

	protected override void InitMe() {
		me = this;
		base.InitMe();
		SoundMnger.Me.PlaySoundEffect(43);
		step = 0;


		// Indexes 0 to 6 are filled, so resultList needs at least seven ResultShowers, in the same
		// order as these factors.
		int[] cFactor = new int[resultList.Length];
		cFactor[0] = StageMgr.Me.StageTime;
		cFactor[1] = StageMgr.Me.StageExp;
		cFactor[2] = StageMgr.Me.StageMoney;
		cFactor[3] = StageMgr.Me.KillCounter;
		cFactor[4] = PageBattle.Me.comboItem.maxNum;
		cFactor[5] = StageMgr.Me.SkillCounter;
		cFactor[6] = StageMgr.Me.SuperSkillCounter;

		//---以下為金錢與經驗值之特殊計算
		//--經驗值=經驗值*殺敵數*0.1*台長的金錢係數
		float rateExp = PlayerInfo.Me.FixRateList[0];
		// Example: 50 stage exp, 12 kills and a rate of 1.5 give 50*12*0.1*1.5 = 90.
		gainExp = cFactor[1] = Mathf.RoundToInt(cFactor[1] * cFactor[3] * 0.1f * rateExp);
		//--金錢=金錢*(1+台長的經驗係數)*最大連線數*0.1
		int id = PlayerInfo.Me.NowPickedChara;
		//---台長的紀念品增加比率
		int rateMoney = DataTransfer.ODB.GetCharaData(id, PlayerInfo.Me.CharaLv(id), DataTransfer.CharaTable.MoneyFactor);
		// rateMoney is a percentage: 200 stage money, rateMoney 25 and a max combo of 30 give
		// 200*1.25*30*0.1 = 750; a max combo of 0 gives no money.
		cFactor[2] = Mathf.RoundToInt(cFactor[2] * (1 + rateMoney * 0.01f) * cFactor[4] * 0.1f);
		gainMoney = cFactor[2];


		int finalScore = StageMgr.Me.StageScore;
		// One star is always shown; each threshold met raises it, and the checks run in order, so
		// 3 wins when both pass.
		showStar = 1;
		if (finalScore >= StageMgr.Me.StageStar2Score) {
			showStar = 2;
		}
		if (finalScore >= StageMgr.Me.StageStar3Score) {
			showStar = 3;
		}
		Debug.Log("Result:" + StageMgr.Me.StageScore + "     Stars: " + showStar);

		//---可能會導致道具被取走
		PlayerInfo.Me.SetLevelScore(StageMgr.Me.NowNodeID,
			new int2(StageMgr.Me.StageScore, showStar));

		if (StageMgr.Me.GameResult >= 11) {
			//---活躍度
			PlayerInfo.Me.livenessList[1]++;
			// Comparing with exactly 3 grants the 20-point activity bonus once, on the third
			// counted win; later wins only raise the counter.
			if (PlayerInfo.Me.livenessList[1] == 3) {
				PlayerInfo.Me.livenessList[0] += 20;
			}
		}

		for (int i = 0; i < resultList.Length; i++) {
			StartCoroutine(resultList[i].ShowMe(cFactor[i], i * 0.1f));
		}

		timeScroll.x = 0;
		timeScroll.y = 0.5f;

		centerScroll.sizeDelta = new Vector2(0, 640);

		spdStars = new float[3];
		starsTm = new Transform[3];
		for (int i = 0; i < 3; i++) {
			stars[i].gameObject.SetActive(false);
		}

		// Only the first showStar stars get a Transform and start transparent; the rest stay
		// hidden.
		for (int i = 0; i < showStar; i++) {
			stars[i].gameObject.SetActive(true);
			stars[i].color = GD.ColorTransparent;
			starsTm[i] = stars[i].gameObject.transform;
			starsBg[i].color=GD.ColorTransparent;
			spdStars[i] = 0;
		}

		newRecordTm = newRecord.transform;
		newRecordPos = newRecordTm.localPosition;
		newRecord.gameObject.SetActive(false);
		rotZ = new float[3];
		rotZ[0] = 0;
		rotZ[1] = 16.5f;
		rotZ[2] = -16.5f;
	}

	private float[] rotZ;
	Vector2 timeScroll;
	float rate;

	public override void UpdateMe() {
		base.UpdateMe();

		if (step == 0 && timeScroll.x < timeScroll.y) {
			timeScroll.x += Time.deltaTime;
			rate = GD.GetInterRate(timeScroll, 1);
			if (rate > 1) {
				rate = 1;
			}
			// Panels open from the centre: at rate 0.5 the middle is 905 wide and the sides sit at
			// -465 and 465.
			centerScroll.sizeDelta = new Vector2(rate * 1810, 640);
			leftScroll.localPosition = new Vector3(rate * -930, 0, 0);
			rightScroll.localPosition = new Vector3(rate * 930, 0, 0);
			Color col = Color.Lerp(GD.ColorTransparent, Color.white, rate);
			for (int i = 0; i < 3; i++) {
				starsBg[i].color = col;
			}

			if (timeScroll.x > timeScroll.y) {
				NextStep(1.5f);
			}
		} else if (step == 1) {
			// Step 1 is a 1.5 s pause; at its end the stars turn opaque but near zero size, so
			// step 2 can grow them.
			timeScroll.x += Time.deltaTime;
			if (timeScroll.x > timeScroll.y) {
				NextStep(0.35f);
				for (int i = 0; i < showStar; i++) {
					stars[i].color = Color.white;
					starsTm[i].localScale = new Vector3(0.001f,
						0.001f, 0);
				}
			}
		} else if (step == 2 && timeScroll.x < timeScroll.y) {
			timeScroll.x += Time.deltaTime;
			float interRate = GD.GetInterRate(timeScroll, 1);
			if (interRate > 1) {
				interRate = 1;
			}
			// Grows past 1 and settles back: 1.6 times the progress, folded at 1.3, so progress
			// 0.5 gives 0.8, 0.9 gives 1.16 and 1 ends at 1.0; rotation eases from 120 degrees
			// behind rotZ to rotZ.
			rate = interRate * 1.6f;
			if (rate > 1.3f) {
				rate = 1.3f - (rate - 1.3f);
			}
			for (int i = 0; i < showStar; i++) {
				starsTm[i].localScale = new Vector3(rate, rate, rate);
				starsTm[i].localRotation = Quaternion.Euler(0, 0, rotZ[i] - 120 * (1 - interRate));
			}
			if (timeScroll.x > timeScroll.y) {
				NextStep(0.25f);
				scoreBk.gameObject.SetActive(true);
				scoreNum.gameObject.SetActive(true);
				Debug.Log("Score num is:" + StageMgr.Me.StageScore);
				scoreNum.SetNewValue(StageMgr.Me.StageScore, 0.5f);
			}

		} else if (step == 3 && timeScroll.x < timeScroll.y) {
			timeScroll.x += Time.deltaTime;
			rate = GD.GetInterRate(timeScroll, 0);
			scoreBk.fillAmount = rate;
			if (timeScroll.x > timeScroll.y) {
				NextStep(0.25f);
				newRecord.gameObject.SetActive(true);
			}
		} else if (step == 4 && timeScroll.x < timeScroll.y) {
			timeScroll.x += Time.deltaTime;
			rate = GD.GetInterRate(timeScroll, 1);
			// The badge shrinks from double size, with y at 0.625 of x, and rises up to one unit
			// above its stored position while fading in.
			newRecordTm.localScale = new Vector3(
				2 - rate,
				(2 - rate) * 0.625f, 2 - rate);
			if (rate > 1) {
				rate = 1;
			}
			//---多餘高度回彈
			newRecordTm.localPosition = newRecordPos + new Vector3(0, rate, 0);
			newRecord.color = Color.Lerp(GD.ColorTransparent, Color.white, rate);
			if (timeScroll.x > timeScroll.y) {
				NextStep(0.3f);
			}
		}

		//---螢幕明暗
		if (step == 5 && timeScroll.x < timeScroll.y) {
			timeScroll.x += Time.deltaTime;
			rate = GD.GetInterRate(timeScroll, 3);
			blueLight.color = Color.Lerp(darken, Color.white, rate);
			redLight.color = Color.Lerp(darken, Color.white, rate);

			float rateY = 1 - rate * 0.3f;
			rate = 1.2f - rate * 0.2f;
			blueLight.transform.localScale = new Vector3(rate, rateY, rate);
			redLight.transform.localScale = new Vector3(rate, rateY, rate);
			if (timeScroll.x > timeScroll.y) {
				// Subtracting the duration instead of calling NextStep makes step 5 repeat with a
				// 0.3 s period for as long as the page updates.
				timeScroll.x -= timeScroll.y;
			}
		}

		//---星星旋轉
		if (step == 5) {
			for (int i = 0; i < 3; i++) {
				if (spdStars[i] > 1) {
					// Each spin speed shrinks by the factor (1 - deltaTime) per frame and stops
					// once it is 1 or less; AddStarRotSpd adds 10, which at 60 fps falls to about
					// 1 in roughly 2.3 s.
					spdStars[i] *= 1 - Time.deltaTime;
					starsTm[i].localRotation *= Quaternion.Euler(0, 0, spdStars[i]);
				}
			}
		}
	}

	/// <summary>
	/// 增加星星旋轉
	/// </summary>
	public void AddStarRotSpd(int index) {
		spdStars[index] += 10;
	}

	void NextStep(float t) {
		step++;
		timeScroll.x = 0;
		timeScroll.y = t;
	}

	public void GoMainPage() {
		// Clears the in-stage item and ends the stage before going to the map page.
		PlayerInfo.Me.UseItemInStage(null);
		StageMgr.Me.EndStage();
		GameMgr.Me.ToMapPage();
	}
}
