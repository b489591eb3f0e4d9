/*
 * Mop-up result page: looks up the reward for the current node's level, animates the exp and money
 * values, and credits them to the current character and the wallet.
 */
using UnityEngine.UI;

public class PageMopResult : Page {
	public Button ConfirmBtn;
	public ResultShower stageExp;
	public ResultShower stageMoney;

	public override PageTypes PageEnum {
		get { return PageTypes.MopResult; }
	}

	protected override void InitMe() {
		base.InitMe();

		int levelID = PlayerInfo.Me.PosNode.LevelID;

		int gainExp, gainMoney;
		DataTransfer.ODB.GetStageReward(levelID, out gainExp, out gainMoney);
		//---經驗值
		StartCoroutine(stageExp.ShowMe(gainExp, 0.4f));
		//---獎勵金額
		StartCoroutine(stageMoney.ShowMe(gainMoney, 0.6f));

		PlayerInfo.Me.NowCharaGainExp(gainExp);
		PlayerInfo.Me.Money += gainMoney;


		PlayerInfo.Me.livenessList[5]++;
		// The 20-point activity bonus is added only when this counter reaches exactly 1, so only
		// the first counted mop-up earns it.
		if (PlayerInfo.Me.livenessList[5] == 1) {
			PlayerInfo.Me.livenessList[0] += 20;
		}
	}
}
