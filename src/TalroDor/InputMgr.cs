using UnityEngine;

namespace TalroDor
{
	/// <summary>
	/// Touch section.
	/// only used by inputManager, this one section can track one touch's state.
	/// </summary>
	public class TouchSection
	{
		/// <summary>
		/// The whole touches' groupList.
		/// All touch sections are using one type of array, so this is static.
		/// </summary>
		public static Touch[] Touches;

		/// <summary>
		/// Index into Touches, fixed at construction; section i always follows the i-th entry of
		/// the touch array.
		/// </summary>
		int flagWhichOne;
		TouchStep flagState;
		Vector3 nowTouchPos;
		Vector3 lastTouchPos;
		Vector3 StartTouch=Vector3.zero;
		Vector3 LastStep = Vector3.zero;
		bool flagMoved;
		float downTime;

		#region Properties

		public Vector3 StartDownPos { get { return StartTouch; } }
		public Vector3 NowTouchPos { get { return nowTouchPos; } }
		public Vector3 LastTouchPos { get { return lastTouchPos; } }
		public Vector3 LastMovedStep { get { return LastStep; } }
		public Vector3 OffsetPosToStart { get { return (nowTouchPos - StartTouch); } }
		public bool FlagMoved { get { return flagMoved; } }
		public float DownTime { get { return downTime; } }
		public TouchStep TouchState { get { return flagState; } }
		#endregion
		/// <summary>
		/// Called once per frame. A Stationary or Canceled phase leaves the state at None, so such
		/// a finger is not counted by InputMgr.
		/// </summary>
		public void UpdateTouch()
		{
			flagState = TouchStep.None;
			if (Touches == null)
			{
				return;
			}
			// Fewer active touches than this section's index means no touch for it this frame.
			if (Touches.Length <= flagWhichOne)
			{
				return;
			}

			downTime += Time.deltaTime;
			// Began resets every field so offsets are measured from the press point; LastStep is
			// zero because no move has happened yet.
			if (Touches[flagWhichOne].phase == TouchPhase.Began)
			{
				flagState = TouchStep.FirstDown;
				lastTouchPos = Touches[flagWhichOne].position;
				nowTouchPos = lastTouchPos;
				StartTouch = nowTouchPos;
				downTime = 0;
				LastStep = Vector3.zero;
				flagMoved = false;
				return;
			}
			else
				if (Touches[flagWhichOne].phase == TouchPhase.Ended)
				{
					// Ended keeps StartTouch and flagMoved, so callers can still read the total
					// offset and whether it was a drag on the release frame.
					flagState = TouchStep.LastUp;
					lastTouchPos = nowTouchPos;
					nowTouchPos = Touches[flagWhichOne].position;
					LastStep = Vector3.zero;
					return;
				}
				else
					if (Touches[flagWhichOne].phase == TouchPhase.Moved)
					{
						flagMoved = true;
						flagState = TouchStep.Moving;
						lastTouchPos = nowTouchPos;
						nowTouchPos = Touches[flagWhichOne].position;
						// Per-frame movement, e.g. from (100,200) to (104,195) gives (4,-5).
						LastStep = nowTouchPos - lastTouchPos;
						return;
					}

		}

		public TouchSection(int whichSection)
		{
			flagWhichOne = whichSection;
		}
	}

	/// <summary>
	/// Input manager.
	/// Need no classes to store touch attribute,just need a couple functions when use touch.
	/// but this script try to fix the touch attribute for different devices
	/// 
	/// usage:
	/// 1. Call 
	///     InitMe(Max Touch Count, screenX, screenY);
	///     to make inital.
	///     
	/// 2. Call 
	///     UpdateMe();
	///     every frame to fresh recording
	///     
	/// 3. Besides, you can get which section's touch attribute from static functions:
	///     SecStep(int whichSection);
	///     SecFirstPos(int whichSection);
	///     SecNowPos(int whichSection);
	///     SecOffsetVector(int whichSection);
	///     
	/// </summary>
	public static class InputMgr
	{
		static bool flagAcceptInput = false;
		public static bool FlagAcceptInput
		{
			set { flagAcceptInput = value; }
			get { return flagAcceptInput; }
		}
		/// <summary>
		/// Builds the text only.
		/// </summary>
		public static string ShowDebugGUI()
		{
			string debugStr = string.Empty;
			debugStr += "Now have touched: " + NowHaveTouch + " TouchCount: " + NowTouchCount + "\r\n";
			debugStr += "ScreenFix x: " + scrFix.x + " y: " + scrFix.y;
			for (int i = 0; i < touchSections.Length; i++)
			{
				debugStr += "    Section " + (i + 1) + " state\r\n";
				debugStr += "        SectionState: " + touchSections[i].TouchState+"\r\n";
				debugStr += "        NowTouchPos: " + touchSections[i].NowTouchPos+"\r\n";
				debugStr += "        StartTouchPos: " + touchSections[i].StartDownPos+"\r\n";
				debugStr += "        LastMovedStep: " + touchSections[i].LastMovedStep+"\r\n";
				debugStr += "        OffsetToFirstPos: " + touchSections[i].OffsetPosToStart+"\r\n";
				debugStr += "        DownTime: " + touchSections[i].DownTime+"\r\n";
			}
			debugStr += "ZoomValue: "+GetTwoTouchZoom()+"\r\n";
			if (nowTouchCount > 1)
			{
				debugStr += "One:" + touchSections[0].OffsetPosToStart + "\r\n";
				debugStr += "Two:" + touchSections[1].OffsetPosToStart + "\r\n";
			}
			return debugStr;
		}

		static TouchSection[] touchSections;

		static bool flagTouchedInUI;

		public static bool FlagTouchedInUI
		{
			set { flagTouchedInUI = value; }
			get { return flagTouchedInUI; }
		}

		static Vector2 scrFix;

		public static Vector2 ScrFix
		{
			get { return scrFix; }
		}

		/// <summary>
		/// Scales a screen-space delta by the per-axis ratio set in InitMe, so distances match the
		/// reference resolution.
		/// </summary>
		public static Vector3 FixTouchDis(Vector3 dis)
		{
			dis.x *= scrFix.x;
			dis.y *= scrFix.y;
			return dis;
		}
		static float oneUnitSize;
		public static float OneUnitSize
		{
			get { return oneUnitSize; }
		}

		/// <summary>
		/// Must run before UpdateMe or any Sec* call, since those index touchSections. Fewer than
		/// one requested touch is raised to one.
		/// </summary>
		public static void InitMe(int maxTouches, float scrWidth, float scrHeight)
		{
			flagAcceptInput = true;
			if (maxTouches < 1)
				maxTouches = 1;
			touchSections = new TouchSection[maxTouches];
			for (int i = 0; i < maxTouches; i++)
			{
				touchSections[i] = new TouchSection(i);
			}
			float dpi = Screen.dpi;
			scrFix.x = scrWidth / Screen.width;
			scrFix.y = scrHeight / Screen.height;
			if (dpi == 0f)
				oneUnitSize = 1f;
			else
			{
				// Points per inch: a 326 dpi screen gives about 4.53. Screen.dpi of 0 means
				// unknown, so 1 is used.
				dpi /= 72f;
				oneUnitSize = dpi;
			}
		}

		//own:
		static bool flagHaveTouch = false;
		//counter:
		static int nowTouchCount;
		static float zoomValue;
		public static void UpdateMe()
		{
			if (flagAcceptInput)
			{
				//update touches
				flagHaveTouch = false;
				nowTouchCount = 0;
				// Touches is refreshed only on Android and iOS; elsewhere it stays null or as last
				// set, and every section reads None when null.
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					TouchSection.Touches = Input.touches;
				}
				// Counts sections in any state but None, including the LastUp frame.
				for (int i = 0; i < touchSections.Length; i++)
				{
					touchSections[i].UpdateTouch();
					if (touchSections[i].TouchState != TouchStep.None)
					{
						nowTouchCount++;
					}
				}
				if (nowTouchCount > 0)
					flagHaveTouch = true;
			}
		}
		
		public static bool NowHaveTouch { get { return flagHaveTouch; } }
		public static int NowTouchCount { get { return nowTouchCount; } }
		/// <summary>
		/// Returns the lowest section index with a touch this frame, or -1 when none.
		/// </summary>
		public static int GetFirstTouch()
		{
			if (nowTouchCount == 0)
				return -1;
			for (int i = 0; i < touchSections.Length; i++)
			{
				if (touchSections[i].TouchState != TouchStep.None)
				{
					return i;
				}
			}
			return -1;
			
		}
		
		//2. touch challenge:
		#region section state
		public static TouchStep SecStep(int whichOne)//Which one is touch section's id
		{
			return touchSections[whichOne].TouchState;
		}
		public static Vector3 SecFirstPos(int whichOne)
		{
			return touchSections[whichOne].StartDownPos;
		}
		public static Vector3 SecNowPos(int whichOne)
		{
			return touchSections[whichOne].NowTouchPos;
		}
		public static Vector3 SecOffsetVector(int whichOne)
		{
			return touchSections[whichOne].OffsetPosToStart;
		}
		public static Vector3 SecLastOffset(int whichOne)
		{
			return touchSections[whichOne].LastMovedStep;
		}
		public static bool SecMoved(int whichOne)
		{
			return touchSections[whichOne].FlagMoved;
		}
		public static float SecDownTime(int whichOne)
		{
			return touchSections[whichOne].DownTime;
		}
		#endregion
		
		//3. extention:
		//zoom test:
		public static float GetTwoTouchZoom()
		{
			if (nowTouchCount > 1)
			{
				float nowDiss = FixTouchDis(touchSections[0].NowTouchPos - touchSections[1].NowTouchPos).magnitude;
				float lastDiss = FixTouchDis(touchSections[0].LastTouchPos - touchSections[1].LastTouchPos).magnitude;
				return nowDiss - lastDiss;//+-
			}
			return 0f;
		}
	}
}
