/*
 * Shows a base stat and a modifier that count from their last values to new targets, colored
 * against the value given to InitMe. SetMe resets the shared timer and starts a coroutine;
 * GD.TimePass advances that timer and GD.ShowNumAni steps both numbers each frame. When the timer
 * ends, the targets are shown exactly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AbilityShower : MonoBehaviour
{
	public Text baseNum;
	int nBaseNum;
	int tBaseNum;

	Vector2 timeNumAni;

	public Text fixNum;
	int nFixNum;
	int tFixNum;

	int originValue;
	
	public void InitMe(int num, int fix, float inTime)
	{
		originValue = num;
		ShowNum(num, fix);
		SetMe(num, fix, inTime);
	}
	public void SetMe(int num, int fix, float inTime)
	{
		// Targets that match the current animation's targets leave it running untouched.
		if (tBaseNum == num && tFixNum == fix) return;
		// Stops an older animation, so only the new one advances the shared timer.
		StopAllCoroutines();
		timeNumAni.x = 0;
		timeNumAni.y = inTime;
		tBaseNum = num;
		tFixNum = fix;
		StartCoroutine(RefreshNum());
	}
	
	void ShowNum(int num, int fix)
	{
		baseNum.text = num.ToString();
		// The color follows the target value, not the number being shown, so it stays the same for
		// the whole animation.
		if (tBaseNum > originValue)
		{
			baseNum.color = new Color(0.215f, 0.88f, 0.575f, 1f);
		}
		else if (tBaseNum == originValue)
		{
			baseNum.color= Color.black;
		}
		else
		{
			baseNum.color = GD.RedText;
		}
		if (fix > 0)
		{
			fixNum.text = "+" + fix.ToString();
			fixNum.color = new Color(0.215f, 0.88f, 0.575f, 1f);
		}
		else if (fix < 0)
		{
			fixNum.color = GD.RedText;
			fixNum.text = fix.ToString();
		}
		else
		{
			fixNum.text = string.Empty;
		}
	}
	IEnumerator RefreshNum()
	{
		while (GD.TimePass(ref timeNumAni))
		{
			ShowNum(GD.ShowNumAni(nBaseNum,tBaseNum,timeNumAni), GD.ShowNumAni(nFixNum,tFixNum,timeNumAni));
			yield return new WaitForSeconds(Time.deltaTime);
		}
		ShowNum(tBaseNum,tFixNum);
		// The reached values become the start of the next animation.
		nBaseNum = tBaseNum;
		nFixNum = tFixNum;
	}

}
