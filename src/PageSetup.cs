/*
 * Settings page with two sliding on/off switches, one for music and one for sound effects, plus a
 * save reset. InitMe places each knob at the xPos for the stored state. A toggle flips that state
 * between 0 and 1, sets the matching volume multiplier to the same value, and restarts a 0.3 s
 * Hermite slide that UpdateMe advances each frame.
 */
using UnityEngine;

public class PageSetup : Page {
	const float switchTime = 0.3f;
	public Transform soundSwitch;
	Vector3 soundSwitchNowPos;
	Vector3 soundSwitchTarPos;
	public Transform soundEffectSwitch;
	Vector3 sfxSwitchNowPos;
	Vector3 sfxSwitchTarPos;

	//---x為已經過時間
	Vector2 timeSoundSwitch = new Vector2(switchTime, switchTime);
	/// <summary>
	/// Both timers start complete, with x equal to y, so no slide runs until a toggle resets x to
	/// 0.
	/// </summary>
	Vector2 timeSfxSwitch = new Vector2(switchTime, switchTime);
	/// <summary>
	/// Index 0 is the off position and 1 the on position; the stored states must be 0 or 1 to index
	/// it.
	/// </summary>
	readonly float[] xPos = new float[] { -67.4f, 68.7f };

	public override PageTypes PageEnum {
		get { return PageTypes.Setup; }
	}

	protected override void InitMe() {
		base.InitMe();

		Vector3 pos = soundSwitch.localPosition;
		pos.x = xPos[PlayerInfo.Me.SoundState];
		soundSwitch.localPosition = pos;

		pos = soundEffectSwitch.localPosition;
		pos.x = xPos[PlayerInfo.Me.SoundEffectState];
		soundEffectSwitch.localPosition = pos;
	}


	public void SwitchMusic() {
		timeSoundSwitch.x = 0;
		if (PlayerInfo.Me.SoundState == 0) {
			PlayerInfo.Me.SoundState = 1;
			SoundMnger.Me.BgmVolumeMultiply = 1;
		} else {
			PlayerInfo.Me.SoundState = 0;
			SoundMnger.Me.BgmVolumeMultiply = 0;
		}
		soundSwitchNowPos = soundSwitch.localPosition;
		soundSwitchTarPos = soundSwitchNowPos;
		soundSwitchTarPos.x = xPos[PlayerInfo.Me.SoundState];
	}

	public void SwitchEffect() {
		Debug.Log("se edited");
		timeSfxSwitch.x = 0;
		if (PlayerInfo.Me.SoundEffectState == 0) {
			PlayerInfo.Me.SoundEffectState = 1;
			SoundMnger.Me.SeVolumeMultiply = 1;
		} else {
			PlayerInfo.Me.SoundEffectState = 0;
			SoundMnger.Me.SeVolumeMultiply = 0;
		}
		sfxSwitchNowPos = soundEffectSwitch.localPosition;
		sfxSwitchTarPos = sfxSwitchNowPos;
		sfxSwitchTarPos.x = xPos[PlayerInfo.Me.SoundEffectState];
		Debug.Log("se edited");
	}

	public void ResetSave() {
		PlayerInfo.Me.NewPlayer();
		PlayerInfo.Me.SavePlayer();
		// The guide is re-armed only when its page instance exists.
		if (PageGuide.Me != null) PageGuide.Me.NeedGuide();
	}

	public override void UpdateMe() {
		base.UpdateMe();
		if (timeSoundSwitch.x < timeSoundSwitch.y) {
			timeSoundSwitch.x += Time.deltaTime;
			// Clamping x to the duration keeps the last evaluation at the end of the slide rather
			// than past it.
			if (timeSoundSwitch.x > timeSoundSwitch.y) {
				timeSoundSwitch.x = timeSoundSwitch.y;
			}
			soundSwitch.localPosition = MoveMgr.MoveHermit(ref soundSwitchNowPos, ref soundSwitchTarPos, ref timeSoundSwitch);
		}
		if (timeSfxSwitch.x < timeSfxSwitch.y) {
			timeSfxSwitch.x += Time.deltaTime;
			if (timeSfxSwitch.x > timeSfxSwitch.y) {
				timeSfxSwitch.x = timeSfxSwitch.y;
			}
			soundEffectSwitch.localPosition = MoveMgr.MoveHermit(ref sfxSwitchNowPos, ref sfxSwitchTarPos, ref timeSfxSwitch);
		}
	}


}
