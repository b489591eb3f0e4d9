/*
 * Plays a stat-gain sequence with Invoke timers. After wt seconds the arrow appears, and 0.35 s
 * later the gain number shows. 0.4 s after that the old number counts to the new value with a
 * green flash while the gain counts to zero. After another 0.35 s the plus label fades.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GrowNumShower : MonoBehaviour
{
	const float showTime = 0.35f;

	public NumShower lastNum;
	public NumShower newNum;
	public Text plusNum;
	public GameObject arrowRoot;
	public GameObject flashEfx;

	int newValue;
	
	public void ShowGrow(int bValue, int nValue,float wt)
	{
		newValue = nValue;
		lastNum.SetValue(bValue);
		newNum.SetValue(nValue-bValue);
		// Going from 12 to 15, this reads "+3".
		plusNum.text = "+" + (nValue - bValue).ToString();
		newNum.gameObject.SetActive(false);
		Invoke("ShowArrow", wt);
		Invoke("ShowUpValue", showTime+wt);
	}
	void ShowArrow()
	{
		arrowRoot.SetActive(true);
	}
	public void ShowUpValue()
	{
		newNum.gameObject.SetActive(true);
		Invoke("ShowGrowResult", 0.4f);
	}
	public void ShowGrowResult()
	{
		flashEfx.SetActive(true);
		newNum.gameObject.SetActive(false);
		plusNum.gameObject.SetActive(true);
		lastNum.SetNewValue(newValue,showTime);

		lastNum.BigAni(0.6f, showTime);
		lastNum.numTex.color = GD.GreenText;
		newNum.SetNewValue(0, showTime);
		Invoke("HidePlusNum", showTime);
	}
	void HidePlusNum()
	{
		StartCoroutine("ChangeBaseSize");
	}
	IEnumerator ChangeBaseSize()
	{
		float r = 1;
		while (r > 0)
		{
			r -= Time.deltaTime;
			// r falls from 1 to 0 over about a second, so the label goes from a quarter of the way
			// toward green down to black.
			plusNum.color = Color.Lerp(Color.black, GD.GreenText,r*0.25f);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
}
