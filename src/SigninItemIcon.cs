/*
 * One sign-in reward cell. InitMe creates an ItemIcon inside it with the reward's ID and count,
 * passing itself as the page, so clicks go to its empty Select. FlagCheck shows or hides the check
 * mark, and ShowCheckAni grows it in over 0.35 s.
 */
using System.Collections;
using UnityEngine;

public class SigninItemIcon : MonoBehaviour,IPageSelectIcon
{
	ItemIcon icon;

	RectTransform rttm;

	public GameObject check;
	public Transform checkTm;

	Vector2 timeCheckShow;

	public void InitMe(int index, int itemID, int itemCount)
	{
		rttm = gameObject.GetComponent<RectTransform>();
		icon = Instantiate(ResPool.Me.ItemIconObj).GetComponent<ItemIcon>();
		icon.InitMe(rttm,this, index, itemID,false);
		icon.SetCount(itemCount);
		icon.ImageSize = 0.9f;
		icon.Pos = Vector3.zero;
		// Moves the check after the new icon so it draws on top.
		checkTm.SetAsLastSibling();
	}


	public void Select(int index)
	{
		
	}
	public bool FlagCheck
	{
		set
		{
			check.SetActive(value);
		}
	}
	public void ShowCheckAni()
	{
		timeCheckShow.x = 0;
		timeCheckShow.y = 0.35f;
		check.SetActive(true);
		StartCoroutine(CheckShow());
	}
	IEnumerator CheckShow()
	{
		while (timeCheckShow.x < timeCheckShow.y)
		{
			timeCheckShow.x += Time.deltaTime;
			float size = GD.GetInterRate(timeCheckShow, 1);
			checkTm.localScale =new Vector3(size,size,1);
			yield return new WaitForSeconds(Time.deltaTime);
		}
		// Ends at full scale even if the last step fell short.
		checkTm.localScale = Vector3.one;
	}



}
