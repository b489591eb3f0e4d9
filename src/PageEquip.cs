/*
 * Equipment page: on init it hands the player's weapon list to a WeaponShower and selects the
 * equipped weapon, then forwards icon picks to that shower. Tab buttons and their pages switch in
 * pairs, the weapon list is refreshed whenever tab 0 is picked, and a draw page can be opened over
 * this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageEquip : Page,IPageSelectIcon
{
    private static PageEquip me;
    public static PageEquip Me
    {
        get{return me;}
    }
    public override PageTypes PageEnum
    {
        get{return PageTypes.Equip;}
    }

    public Button EnhanceBtn;
    public Button EquipBtn;
    public ItemPic itemPic;
    public RectTransform iconArea;
    public RectTransform PickBorder;
    public GameObject ItemIconObj;
    public Text weaponName;
    public Text weaponDesc;

    public WpForceDesc[] wpForces;
    public EquipEnhanceBtn enhanceActionBtn;
    public Transform equipCircle;
    public GameObject enhanceEfx;

    //========================================================
    protected override void InitMe ()
    {
        base.InitMe ();
        me = this;
        wShower.InitMe (this,PlayerInfo.Me.PlayerWeapons);
        wShower.Select(PlayerInfo.Me.EquipWeapon);
    }

    public void Close()
    {
        UiMgr.Me.HideNowPage();
    }

    /// <summary>
    /// Icon callback from IPageSelectIcon; the index goes straight to the weapon shower.
    /// </summary>
    public void Select(int newIndex)
    {
        wShower.Select(newIndex);
    }

    public WeaponShower wShower;

    /// <summary>
    /// 启用布置
    /// </summary>
    public GameObject[] pages;
    public TabBtn[] tabs;
    private int nowTabIndex;
    /// <summary>
    /// nowTabIndex starts at 0, so the first pick closes tab 0 before opening the chosen one;
    /// picking the tab already open closes it and opens it again.
    /// </summary>
    public void PickTab(int index)
    {
        tabs[nowTabIndex].CloseTab();
        pages[nowTabIndex].SetActive(false);

        tabs[index].ShowTab();
        pages[index].SetActive(true);

        nowTabIndex = index; 

        if (index == 0)  //装备页
        {
            wShower.RefreshMe(PlayerInfo.Me.PlayerWeapons);
        }
    }

    public void ShowDraw()
    {
        UiMgr.Me.ShowPage(PageTypes.Draw, PageShiftType.AddExclusive);
    }
}
