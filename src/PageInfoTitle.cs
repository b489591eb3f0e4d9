/*
 * Top bar showing the picked character's portrait, name, level and experience, plus action points,
 * money and diamonds. InitMe seeds the counters and subscribes to PlayerInfo change events, HideMe
 * removes the same handlers before the base hide, and RefreshMe reruns whenever the picked
 * character changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageInfoTitle : Page
{
    
    private static PageInfoTitle me;
    public static PageInfoTitle Me
    {
        get{return PageInfoTitle.me;}
    }
    public override PageTypes PageEnum
    {
        get{return PageTypes.InfoTitle;}
    }
    
    public Image CharaPic;
    public Image NamePic;
    public BarFiller ExpBar;
    
    public NumShower NumShoes;
    public NumShower NumMoney;
    public NumShower NumDiamond;

    public NumShower NumLevel;

    public RectTransform Bubble;
    public ParticleSystem LvupEfx;
    

    #region MonoMethods
    protected override void InitMe ()
    {
        base.InitMe ();
        me = this;

        NumShoes.SetValue(PlayerInfo.Me.ActionPt);
        NumMoney.SetValue(PlayerInfo.Me.Money);
        NumDiamond.SetValue(PlayerInfo.Me.Diamond);


        PlayerInfo.Me.ActPtUpdate += NumShoes.SetNewValue;
        PlayerInfo.Me.MoneyUpdate += NumMoney.SetNewValue;
        PlayerInfo.Me.DiamondUpdate += NumDiamond.SetNewValue;
        PlayerInfo.Me.GainExp += UpdateCharaExp;

        PlayerInfo.Me.PickCharaChange += RefreshMe;
    }

    /// <summary>
    /// Rates below 0.01 or above 0.99 hide the bubble; otherwise it is scaled to the rate along x
    /// and moved 130 units per full rate, so 0.5 gives scale 0.5 at x 65.
    /// </summary>
    void SetExpRate(float rate)
    {
        if (rate < 0.01f || rate > 0.99f)
        {
            Bubble.gameObject.SetActive(false);
            return;
        }
        else
        {
            Bubble.gameObject.SetActive(true);
            Bubble.localScale = new Vector3(rate, 1, 1);
            Bubble.localPosition = new Vector3(130 * rate, -12, -1);
        }
    }

    /// <summary>
    /// Portrait and name sprites are indexed by the picked character, so both ResPool arrays need
    /// an entry for it; SetNativeSize resizes the name image to its new sprite.
    /// </summary>
    public override void RefreshMe ()
    {
        rttm.localPosition = new Vector3(0,472,0);

        CharaPic.sprite = ResPool.Me.MapCharaIcons[PlayerInfo.Me.NowPickedChara];
        NamePic.sprite = ResPool.Me.CharaName[PlayerInfo.Me.NowPickedChara];

        NamePic.SetNativeSize();

        NumLevel.SetValue(PlayerInfo.Me.NowCharaLv());
        float rate = PlayerInfo.Me.NowCharaExpRate();
        ExpBar.SetTo(rate);
        SetExpRate(rate);
    }

    /// <summary>
    /// Called through GainExp; the bar animates with FillTo while the bubble and level number
    /// update at once.
    /// </summary>
    void UpdateCharaExp(float newRate,int lv,int fixedLv)
    {
        ExpBar.FillTo(newRate, fixedLv ,1);
        
        SetExpRate(newRate);

        NumLevel.SetValue(lv);
    }

    public override void HideMe ()
    {
        PlayerInfo.Me.ActPtUpdate -= NumShoes.SetNewValue;
        PlayerInfo.Me.MoneyUpdate -= NumMoney.SetNewValue;
        PlayerInfo.Me.DiamondUpdate -= NumDiamond.SetNewValue;
        PlayerInfo.Me.GainExp -= UpdateCharaExp;

        PlayerInfo.Me.PickCharaChange -= RefreshMe;

        base.HideMe();
    }
    #endregion


    public void ShowShop(int tabIndex)
    {
        UiMgr.Me.ShowPage(PageTypes.Shop, PageShiftType.AddExclusive);
        PageShop.Me.ShowTab(tabIndex);
    }

    #region Test
    /// <summary>
    /// Keyboard shortcuts checked on each update: equals adds 1000 exp and 50000 money and
    /// diamonds, minus removes 50000 money, 1 levels up the current character and 2 adds one action
    /// point.
    /// </summary>
    public override void UpdateMe ()
    {
        base.UpdateMe ();
        if (Input.GetKeyUp(KeyCode.Equals))
        {
            PlayerInfo.Me.NowCharaGainExp(1000);

            PlayerInfo.Me.Money += 50000;
            PlayerInfo.Me.Diamond += 50000;
        }

        if (Input.GetKeyUp(KeyCode.Minus))
        {
            PlayerInfo.Me.Money -= 50000;
        }

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            PlayerInfo.Me.NowCharaInstanceLvUp();
        }

        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            PlayerInfo.Me.ActionPt++;
        }
    }
    #endregion
}
