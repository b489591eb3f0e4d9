/*
 * Puts a character portrait under a parent and makes its button select that character's index on
 * the character page.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaIcon : MonoBehaviour
{
	public RectTransform rttm;
	public Image pic;
	public Button iconBtn;

	public Vector3 Pos
	{
		get { return rttm.localPosition; }
	}
	public void SetMe(int index,RectTransform p, Vector3 pos)
	{
		rttm.SetParent(p);
		rttm.localPosition = pos;
		rttm.localScale = Vector3.one;
		// index must be within ResPool.Me.CharaIcons.
		pic.sprite = ResPool.Me.CharaIcons[index];
		iconBtn.onClick.AddListener(() => {
			PageChara.Me.SelectChara(index);
		});
	}
}
