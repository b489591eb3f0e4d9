/*
 * Sets up an enhance or buy button from a currency type and a cost. A cost of zero disables the
 * button and shows the max-level text. Any other cost is shown in red when the player has too
 * little money or diamonds, with a buy or enhance label chosen by flagBuy.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipEnhanceBtn : MonoBehaviour
{
	public GameObject moneyIcon;
	public Image mIconImg;
	public Text moneyNum;
	public Text enhanceText;
	public bool flagBuy;
	public Button btnMsg;

	public void SetMe(int spendType,int enhanceCost)
	{
		if (enhanceCost==0)
		{
			GetComponent<Button>().interactable = false;
			moneyIcon.SetActive(false);
			moneyNum.gameObject.SetActive(true);
			moneyNum.text = "----";
			enhanceText.text = "满级";
		}
		else
		{
			GetComponent<Button>().interactable = true;
			moneyIcon.SetActive(true);
			moneyNum.gameObject.SetActive(true);
			moneyNum.text = enhanceCost.ToString();
			int has = 0;
			// Type 0 checks Money and type 1 checks Diamond; any other type leaves has at 0, so
			// any positive cost shows red.
			if (spendType == 0)
			{
				has = PlayerInfo.Me.Money;
			}
			else if(spendType==1)
			{
				has = PlayerInfo.Me.Diamond;
			}

			if (has < enhanceCost)
			{
				moneyNum.color = GD.RedText;
			}
			else
			{
				moneyNum.color = Color.black;
			}
			if (flagBuy)
			{
				enhanceText.text = "买入";
			}
			else
			{
				enhanceText.text = "强化";
			}
		}
	}
	public void ChangeSpendType(int typeCode)
	{
		// Looks up the Image on moneyIcon the first time, when none was assigned.
		if (mIconImg == null)
		{
			mIconImg=moneyIcon.GetComponent<Image>();
		}
		mIconImg.sprite = ResPool.Me.ResIcons[typeCode];
		print("金钱类型："+typeCode);
	}
}
