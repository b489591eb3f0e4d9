/*
 * Fills a red circle from empty to full, adding 0.01 to elapsed time every 0.01 s; FlagAnimate
 * reports whether the fill is still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CircleShow : MonoBehaviour
{
	public RectTransform rttm;
	public Image redCircle;

	Vector2 timeAni;

	public void SetupParent(RectTransform p)
	{
		rttm.SetParent(p);
		rttm.localPosition = Vector3.zero;
		rttm.localScale = Vector3.one;
	}
	public void HideCircle()
	{
		redCircle.fillAmount = 0;
	}
	public bool FlagAnimate
	{
		get { return timeAni.x < timeAni.y; }
	}
	public void ShowCircleAni(float time = 0.25f)
	{
		timeAni.x = 0;
		timeAni.y = time;
		// A new call restarts the fill from zero.
		StopAllCoroutines();
		StartCoroutine(UpdateCircle());
	}

	IEnumerator UpdateCircle()
	{
		while (timeAni.x < timeAni.y)
		{
			timeAni.x += 0.01f;
			redCircle.fillAmount = GD.GetInterRate(timeAni, 1);
			yield return new WaitForSeconds(0.01f);
		}
		// Ends exactly full, since the last step can fall short.
		redCircle.fillAmount = 1;
	}
}
