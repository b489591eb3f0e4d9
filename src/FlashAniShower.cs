/*
 * Shows a combo counter. Play and AddCombo raise the count and turn the object off and on so its
 * effects start again. AddCombo also records the highest count in maxNum and picks color, scale,
 * position and a blood effect by band. Hide clears the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashAniShower : MonoBehaviour
{
	public Text Num;
	public Image pt;
	public Text scoreRate;
	public Text scoreRate2;
	int nowNum;
	public int maxNum;

	public GameObject blood2;
	public GameObject blood3;

	public void Play()
	{
		// When already visible, the count goes up; when hidden, a fresh count starts at 1.
		if (gameObject.activeSelf)
		{
			nowNum++;
			gameObject.SetActive(false);
		}
		else
		{
			nowNum = 1;
		}
		gameObject.SetActive(true);
		Num.text = nowNum.ToString();
	}

	public void AddCombo(int newCt)
	{
		nowNum += newCt;
		if (nowNum > maxNum)
		{
			maxNum = nowNum;
		}

		gameObject.SetActive(false);
		gameObject.SetActive(true);
		// Under 10, 10 to 20, 21 to 30 and over 30 each have their own look.
		if (nowNum < 10)
		{
			// Counts under 10 show no blood effect.
			blood2.SetActive(false);
			blood3.SetActive(false);

			Num.color = Color.white;
			Num.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			Num.transform.localPosition = new Vector3(-6, 24);
		}
		else if (nowNum > 30)
		{
			// Turning it off and then on replays the effect even when it is already active.
			blood3.SetActive(false);
			blood3.SetActive(true);
			Num.color = new Color(0.7f, 0, 0, 1);
			Num.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			Num.transform.localPosition = new Vector3(-25, 24);
		}
		else if (nowNum >= 10 && nowNum <= 20)
		{
			blood2.SetActive(false);
			blood2.SetActive(true);
			Num.color = new Color(1f, 0.5f, 0.5f, 1);
			Num.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			Num.transform.localPosition = new Vector3(-10, 24);
		}
		else if (nowNum > 20)
		{
			blood3.SetActive(false);
			blood3.SetActive(true);
			Num.color = new Color(0.7f, 0, 0, 1);
			Num.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			Num.transform.localPosition = new Vector3(-20, 24);
		}
		Num.text = nowNum.ToString();
	}
	public void Hide()
	{
		gameObject.SetActive(false);
		nowNum = 0;
	}
}
