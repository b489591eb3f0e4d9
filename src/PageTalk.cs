/*
 * Dialogue box: InitMe clears it and slides it up from y -450 over 0.25 s. ShowTalk loads a
 * scenario and runs Talk, which types each line one character at a time and waits for Next before
 * moving on. Next first completes a line still being typed, and a second press advances. After the
 * last line the page closes and GameMgr's scripting flag is cleared.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PageTalk : Page {
	static PageTalk me;
	public static PageTalk Me {
		get { return me; }
	}

	public Text msg;
	public Text name;
	public Image portrail;
	public GameObject nextPointer;

	int nowCt;

	Vector2 timePass;

	string allMsg;
	string nameMsg;
	Vector2 timeMove;
	Vector3 fromPos;
	Vector3 tarPos;

	int nowIndex;
	int talkCount;
	DataTransfer.ScenarioData talkDatas;
	bool flagShowEnd;
	bool flagPressed;

	public override PageTypes PageEnum {
		get { return PageTypes.Talk; }
	}

	/// <summary>
	/// Seconds per character, 0.1 by default, so a 30-character line takes about 3 s.
	/// </summary>
	public float Spd {
		get { return timePass.y; }
		set { timePass.y = value; }
	}

	protected override void InitMe() {
		base.InitMe();

		me = this;

		msg.text = string.Empty;
		name.text = string.Empty;
		nameMsg = string.Empty;
		portrail.sprite = null;
		timePass.x = 0.1f;
		timePass.y = 0.1f;

		timeMove.x = 0;
		timeMove.y = 0.25f;
		fromPos = new Vector3(0, -450, 0);
		tarPos = Vector3.zero;
		rttm.localPosition = fromPos;
		StartCoroutine(TalkShowAni());
	}

	IEnumerator TalkShowAni() {
		while (timeMove.x < timeMove.y) {
			timeMove.x += Time.deltaTime;

			rttm.localPosition = MoveMgr.MoveHermit(ref fromPos, ref tarPos, ref timeMove);

			yield return new WaitForSeconds(Time.deltaTime);
		}
		rttm.localPosition = tarPos;
	}

	public void ShowTalk(int sdid) {
		talkDatas = DataTransfer.ODB.GetTalkByID(sdid);
		nowIndex = 0;
		// PortrailList sets the line count, so ContentList and NameList need at least as many
		// entries.
		talkCount = talkDatas.PortrailList.Count;
		StartCoroutine(Talk());
	}

	void PrepareTalk() {
		nowCt = 0;
		allMsg = talkDatas.ContentList[nowIndex];
		nameMsg = talkDatas.NameList[nowIndex];
		timePass.x = 0;
		int po = talkDatas.PortrailList[nowIndex];
		// -1 uses character icon 0 with its name from StrRes, -2 hides the portrait and uses the
		// data's name, and any other value indexes CharaIcons.
		if (po == -1) {
			portrail.color = Color.white;
			portrail.sprite = ResPool.Me.CharaIcons[0];
			name.text = StrRes.CharaNameList[0];
		} else if (po == -2) {
			portrail.sprite = null;
			portrail.color = GD.ColorTransparent;
			name.text = nameMsg;
		} else {
			portrail.color = Color.white;
			portrail.sprite = ResPool.Me.CharaIcons[po];
			name.text = nameMsg;
		}
		nextPointer.SetActive(false);
	}

	IEnumerator Talk() {
		PrepareTalk();
		while (nowIndex < talkCount) {
			while (nowCt < allMsg.Length) {
				timePass.x += Time.deltaTime;
				if (timePass.x > timePass.y) {
					// Subtracting the interval keeps the leftover time, so the typing pace holds
					// across uneven frames.
					timePass.x -= timePass.y;
					nowCt++;
					msg.text = allMsg.Substring(0, nowCt);
				}
				yield return new WaitForSeconds(Time.deltaTime);
			}
			msg.text = allMsg;
			nextPointer.SetActive(true);

			if (!flagPressed) {
				yield return new WaitForSeconds(Time.deltaTime);
			} else {
				nowIndex++;
				flagPressed = false;
				if (nowIndex < talkCount) {
					PrepareTalk();
				} else {
					break;
				}
			}
		}
		CloseMe();
		GameMgr.Me.FlagScripting = false;
	}

	public void Next() {
		if (nowCt < allMsg.Length) {
			// Jumping nowCt to the end stops the typing loop at its next check, and the loop then
			// shows the full line.
			nowCt = allMsg.Length;
			nextPointer.SetActive(true);
		} else {
			flagPressed = true;
		}
	}
}
