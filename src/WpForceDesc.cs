/*
 * Fills one stat row: the label chosen by stat type 0 to 3, and the value with a plus sign when
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class WpForceDesc : MonoBehaviour {
	private static readonly string[] forceStr = new string[]{"攻击力","防御力","体力","耐力"};

	public Text forceName,forceNum;

	public void InitMe(int forceType,int v){
		forceName.text = forceStr[forceType];
		if(v > 0){
			forceNum.text = "+" + v.ToString();
		}else{
			forceNum.text = v.ToString();
		}
	}
}
