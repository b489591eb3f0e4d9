/*
 * A coroutine reveals a result row after a delay. The background fills over 0.2 s and the label
 * fills between 0.1 and 0.2 s. Then both are set full and the number is set once, and the loop
 * ends at 0.5 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultShower : MonoBehaviour
{
	public Image Bk;
	public Image ItemTxt;
	public NumShower num;

	Vector2 timeShow;

	bool flagAni;
	
	public IEnumerator ShowMe(int value, float delay)
	{
		// Starting at −delay holds every stage back by delay seconds.
		timeShow.x = -delay;
		timeShow.y = 0.5f;
		ItemTxt.fillAmount = 0;
		Bk.fillAmount = 0;
		num.Clear();
		flagAni = true;
		while (timeShow.x < timeShow.y)
		{
			timeShow.x += Time.deltaTime;

			if (timeShow.x > 0 && timeShow.x < 0.2f)
			{
				Bk.fillAmount = GD.GetInterRate(timeShow.x, 0.2f, 0);
			}
			if (timeShow.x > 0.1f && timeShow.x < 0.2f)
			{
				ItemTxt.fillAmount = GD.GetInterRate(timeShow.x - 0.1f, 0.1f, 0);
			}
			// flagAni makes sure the value is set only once.
			if (timeShow.x > 0.2f && flagAni)
			{
				Bk.fillAmount = 1;
				ItemTxt.fillAmount = 1;
				num.SetNewValue(value);
				flagAni = false;
			}

			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
}
