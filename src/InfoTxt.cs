/*
 * Floating text that parents itself to the overlay on Awake. Each frame it moves from its start
 * toward start plus offset and fades out, then destroys itself once the time set in SetMe has
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoTxt : MonoBehaviour
{
	public Text txt;

	Vector2 timeShow;

	Vector3 sPos;
	Vector3 tPos;

	RectTransform rttm;

	Color TxtColor;

	void Awake()
	{
		rttm = gameObject.GetComponent<RectTransform>();
		rttm.SetParent(UiMgr.Me.overlayTm);
		rttm.localScale = Vector3.one;
	}
	public Vector3 Pos
	{
		set
		{
			rttm.localPosition = value;
			sPos = value;
			tPos = value;
		}
	}

	public void SetMe(string str, Color c,Vector3 offset, float inTime)
	{
		timeShow.x = 0;
		timeShow.y = inTime;
		TxtColor = c;
		// The offset is added to the target, so Pos must be set before SetMe.
		tPos += offset;
		txt.text = str;
	}
	
	void Update()
	{
		if (timeShow.x < timeShow.y)
		{
			timeShow.x += Time.deltaTime;
			rttm.localPosition = MoveMgr.MoveLinear(ref sPos, ref tPos, ref timeShow);
			txt.color = new Color(TxtColor.r,TxtColor.g, TxtColor.b, 1 - GD.GetInterRate(timeShow, 3));
		}
		else
		{
			// This is also reached if a frame runs before SetMe, since both timer values start at
			// zero.
			Destroy(gameObject);
		}
	}
}
