/*
 * Drives a UI fill bar that either jumps to a rate or animates toward one. When it animates, it
 * rolls over once per level gained and opens the level-up page when the fill ends. FillTo sets the
 * target to the rate plus the overflow count. Update then advances nowRate toward that target each
 * frame and wraps by one at each full bar. A highlight marker follows the fill edge and blinks
 * continuously.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarFiller : MonoBehaviour {
	
	public Image Bar;
	
	public RectTransform barTm;
	
	public Color FixColor = new Color(1f, 1f, 0.8f, 1f);
	public Image Hlight;
	
	public ParticleSystem lvupEfx;
	
	public Vector3 Pos {
		set {
			this.transform.localPosition = value;
		}
	}
	
	private float nowRate;
	private float tarRate;
	
	public void SetTo(float newRate) {
		
		//tip deal the rela value
		if (newRate == 1f) {
			// A full rate of 1 is shown as an empty bar.
			newRate = 0f;
		}
		
		
		
		Bar.fillAmount = newRate;
		
		
		nowRate = newRate;
		Hlight.transform.localPosition = new Vector3(nowRate * barTm.sizeDelta.x, 0, 0);
		
		if (nowRate < 0.01f || nowRate > 0.99f) {
			Hlight.gameObject.SetActive(false);
		} else {
			Hlight.gameObject.SetActive(true);
		}
	}
	
	private int fillSpd;
	
	public void FillTo(float newRate, int overCt, int spd) {
		fillSpd = spd;
		// Each level gained adds one full bar to the target; e.g. rate 0.4 with overCt 2 gives
		// tarRate 2.4, so the bar fills twice and then stops at 0.4.
		tarRate = newRate + overCt;
		Hlight.gameObject.SetActive(true);
		
		toLv = PlayerInfo.Me.NowCharaLv();
		fromLv = toLv - overCt;
		
	}
	
	private int colorCt;
	
	private Color[] cCircle = new Color[]{
		new Color(0.9f, 1f, 0f, 1f),
		new Color(0.3f, 0.95f, 0f, 1f),
		new Color(1f, 1f, 0f, 1f),
	};
	
		
	private bool flagShow = true;
	public bool FlagShow {
		get {
			return flagShow;
		}
		set {
			this.flagShow = value;
			this.gameObject.SetActive( value );
		}
	}
	
	public void ResetMe() {
		Bar.color = Color.white;
		FlagShow = false;
	}
	
	private int fromLv;
	private int toLv;
	private void Update() {
		//update by time
		
		if (nowRate < tarRate) {
			
			nowRate += Time.deltaTime * GD.GlobleSpd * fillSpd;
			if (tarRate < nowRate) {
				nowRate = tarRate;
				Bar.color = Color.white;
				//tip lvup tip
				if (fromLv != toLv) {
					//show lvup;
					UiMgr.Me.ShowPage(PageTypes.LevelUp, PageShiftType.AddExclusive);
					PageLevelUp.Me.SetMe(PlayerInfo.Me.NowPickedChara, fromLv, toLv);
				} else if (PageLevelUp.Me == null) {
					GameMgr.Me.FlagScripting = false;
				}
				
			} else {
				
				// colorCt >> 1 holds each color for two frames; the reset when colorCt passes 4
				// keeps the index within 0..2.
				Bar.color = cCircle[colorCt >> 1];
				colorCt++;
			}
			if (nowRate >= 1f) {
				// Wrapping both values by one keeps the gap to the target while the bar restarts
				// from empty.
				tarRate--;
				nowRate--;
				
				lvupEfx.Play();
			}
			Bar.fillAmount = nowRate;
			
			if (colorCt > 4) {
				colorCt = 0;
			}
			
			Hlight.transform.localPosition = new Vector3(nowRate * barTm.sizeDelta.x, 0, 0);
			if (nowRate >= tarRate) {
				if (nowRate < 0.01f || nowRate > 0.99f) {
					Hlight.gameObject.SetActive(false);
				}
			}
		}
		
		
		
		
		
		
		timeBlink.x += Time.deltaTime;
		if (timeBlink.x > timeBlink.y) {
			timeBlink.x -= timeBlink.y;
		}
		
		// Alpha is 0.5 plus half of GD.GetInterRate over timeBlink, a one-second timer that loops.
		Hlight.color = new Color(FixColor.r, FixColor.g, FixColor.b, 0.5f + 0.5f * GD.GetInterRate(timeBlink, 3));
	}
	
	private Vector2 timeBlink = new Vector2(0, 1f);
}
