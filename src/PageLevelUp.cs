/*
 * Level-up popup: it shows the from and to levels and, on each grow display, one stat's value at
 * both levels. Opening it bumps liveness entry 3, and hiding it ends scripting and moves the guide
 * to its return-to-main step.
 */
using UnityEngine.UI;

public class PageLevelUp : Page 
{
    private static PageLevelUp me;
    public static PageLevelUp Me
    {
        get { return PageLevelUp.me; }
    }

    public override PageTypes PageEnum
    {
        get { return PageTypes.LevelUp; }
    }

    public GrowNumShower[] nums; 
    int[] colList = {DataTransfer.CharaTable.ColHP,DataTransfer.CharaTable.ColAtk,DataTransfer.CharaTable.ColDef,DataTransfer.CharaTable.ColStamina};

    public Text fromLvTxt, toLvTxt;

    protected override void InitMe()
    {
        base.InitMe();
        me = this;

        // Entry 3 counts openings; only the opening that brings it to 1 adds 30 to entry 0.
        PlayerInfo.Me.livenessList[3]++;
        if (PlayerInfo.Me.livenessList[3] == 1)
        {
            PlayerInfo.Me.livenessList[0] += 30;
        }
    }

    public void SetMe(int charaIndex,int fromLv, int toLv)
    {
        fromLvTxt.text = fromLv.ToString();
        toLvTxt.text = toLv.ToString();

        int[] from = DataTransfer.ODB.GetCharaData(charaIndex, fromLv);
        int[] to = DataTransfer.ODB.GetCharaData(charaIndex, toLv);

        for (int i = 0; i < nums.Length; ++ i)
        {
            // The HP, Atk, Def and Stamina columns of the character data feed the four displays in
            // order; nums must not exceed four.
            nums[i].ShowGrow(from[colList[i]], to[colList[i]],i);
        }
    }

    public override void HideMe()
    {
        base.HideMe();
        GameMgr.Me.FlagScripting = false;
        GameMgr.Me.ShowGuide(GuideStep.GuideReturnMain);
    }
}
