/*
 * Shows an item sprite with a lock overlay, and makes the image transparent when the sprite is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPic : MonoBehaviour
{
	public Image Pic;
	public GameObject LockImage;

	public void SetupMe(Sprite sprite,bool flagLock)
	{
		Pic.sprite = sprite;
		if (sprite == null)
		{
			Pic.color = GD.ColorTransparent;
		}
		else
		{
			Pic.color = Color.white;
		}
		LockImage.SetActive(flagLock);
	}


}
