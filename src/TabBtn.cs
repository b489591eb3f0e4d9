/*
 * Switches a tab image between the open sprite, states[0], and the closed sprite, states[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class TabBtn : MonoBehaviour
{
	public Image btnImage;
	public Sprite[] states;

	public void ShowTab()
	{
		btnImage.sprite = states[0];
	}
	public void CloseTab()
	{
		btnImage.sprite = states[1];
	}


}
