/*
 * Loads page prefabs from Resources into an array indexed by PageTypes and instantiates one when
 * ShowPage asks for it. Open pages sit on a stack with a parallel stack of the shift types they
 * were opened with, and every push, pop or reorder moves both together. A shared mask is shown
 * beneath the top page whenever that page was opened as AddExclusive. The load coroutines report
 * progress in LoadRate as a percent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void RequestHttpCallBack (string text);

/// <summary>
/// Values index PageList and name the prefabs under Pages/; MainUiEnd, BattleUiEnd and TotalCount
/// mark group ends, with main pages below MainUiEnd and battle pages above it.
/// </summary>
public enum PageTypes
{
    None = -1,
    Loading,
    Cover,
    Guide,

    Draw,
    Main,
    Signin,
    InfoTitle,
    Equip,
    Shop,
    Chara,

    Setup,
    Active,
    Gain,
    Map,

    Talk,
    Village,
    MopResult,
    VillageShop,
    LevelUp,
    LevelInfo,

    FPacks,
    BPacks,

    MainUiEnd,

    //--------------

    Revive,

    Battle,

    TimeLine,

    Result,
    PauseMenu,

    BattleUiEnd,

    TotalCount
}

/// <summary>
/// ShowPage has no branch for AlwaysTop, so that value shows no page.
/// </summary>
public enum PageShiftType
{
    Add, //AddOnly
    AddExclusive, //add and hide others
    CloseNow,
    CloseAll,
    AlwaysTop,
}

public class UiMgr : MonoBehaviour {
    public const int PtypeRoot = 0;
    public const int PtypeAdd = 1;
    public const int PtypeSwift = 2;
    public const int PtypeUnique = 3;
    public const int PtypeLock = 4;
    public const int PtypeSubPage = 5;
	public const int PageCastle = 0;
	public const int PagePerson = 1;
	public const int PagePersonDetail = 2;
    static UiMgr me;
    public GameObject mask;
	public Transform mountTm;
    public Transform overlayTm;
    public GameObject infoTxt;

    public UnityEngine.Camera uiCamera;

    /// <summary>
    /// Prefabs, not instances, sized by TotalCount and filled by the load methods.
    /// </summary>
    GameObject[] PageList;

    private PageTypes newPageEnum;
    private PageShiftType newPageShiftType;
    /// <summary>
    /// Open pages with the top as NowPage; shiftFlags holds each page's shift type at the same
    /// depth.
    /// </summary>
    private Stack<IPage> pageStack;

    /// <summary>
    /// Percent from 0 to 100 during the coroutines, though LoadPages adds one per page.
    /// </summary>
    private int loadRate;

    Stack<PageShiftType> shiftFlags;

    #region attribute

    public static UiMgr Me
    {
        get { return me; }
    }

    /// <summary>
    /// Null when no page is open.
    /// </summary>
    public IPage NowPage
    {
        get
        {
            if (pageStack.Count == 0)
            {
                return null;
            }
            return pageStack.Peek();
        }

        set
        {
            pageStack.Push(value);
        }
    }
    #endregion

    void Awake()
    {
        me = this;
        pageStack = new Stack<IPage>();
        shiftFlags = new Stack<PageShiftType>();

        int pageCt = (int)PageTypes.TotalCount;
        // Slots start empty; LoadCover, LoadPages or the coroutines fill them.
        PageList = new GameObject[pageCt];
    }

    /// <summary>
    /// Only the two pages needed before the rest are loaded.
    /// </summary>
    public void LoadCover()
    {
        PageList[(int)PageTypes.Loading] = Resources.Load<GameObject>("Pages/Loading");
        PageList[(int)PageTypes.Cover] = Resources.Load<GameObject>("Pages/Cover");
    }

    public void LoadPages()
    {
        int pageCount = (int)PageTypes.TotalCount;
        // Starts at Cover, so the Loading slot is left as LoadCover set it.
        for (int i = 1; i < pageCount; ++i)
        {
            Debug.Log("LoadPage:" + ((PageTypes)i).ToString());
            PageList[i] = Resources.Load<GameObject>("Pages/" + ((PageTypes)i).ToString());
            loadRate++;
        }
    }

    public IEnumerator LoadMainPages()
    {
        int pageCount = (int)PageTypes.MainUiEnd;
        loadRate = 0;
        // 100 / 22 gives 4 per step.
        int loadPer = 100 / (pageCount);

        Instantiate(Resources.Load<GameObject>("Prefabs/ResPool"));
        loadRate += loadPer;
        yield return null;

        Instantiate(Resources.Load<GameObject>("Prefabs/PlayerInfo"));
        loadRate += loadPer;
        yield return null;

        Instantiate(Resources.Load<GameObject>("Prefabs/SoundMgr"));
        loadRate += loadPer;
        yield return null;

        // Starts at Guide, because Loading and Cover come from LoadCover; this covers Guide to
        // BPacks.
        for (int i = 2; i < pageCount; ++i)
        {
            Debug.Log("LoadPage:" + ((PageTypes)i).ToString());
            PageList[i] = Resources.Load<GameObject>("Pages/" + ((PageTypes)i).ToString());

            loadRate += loadPer;
            if (loadRate > 100) loadRate = 100;
            yield return null;
        }
        // 23 steps of 4 reach only 92, so the end is forced to 100.
        loadRate = 100;
    }

    public IEnumerator LoadBattlePages()
    {
        int pageCount = (int)PageTypes.TotalCount;
        loadRate = 0;
        // With 29 page types and MainUiEnd at 22 this is 100 / 3 = 33 per page.
        int loadPer = 100 / (pageCount - ((int)PageTypes.MainUiEnd + 1) - 3);
        
        // Starts at Revive, the first page after MainUiEnd.
        for (int i = (int)PageTypes.MainUiEnd + 1; i < pageCount; ++i)
        {

            Debug.Log("LoadPage:" + ((PageTypes)i).ToString());

            // A filled slot means the battle pages were loaded earlier, so progress jumps to 100
            // and loading stops.
            if (PageList[i] != null)
            {
                loadRate = 100;
                yield return null;
                break;
            }

            PageList[i] = Resources.Load<GameObject>("Pages/" + ((PageTypes)i).ToString());

            loadRate += loadPer;
            if (loadRate > 100) loadRate = 100;
            yield return null;
        }

        loadRate = 100;
    }

    public int LoadRate
    {
        get { return loadRate; }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void ShowPage(PageTypes p, PageShiftType shift)
    {
        if (p == PageTypes.None) return;
        // Asking for the page already on top refreshes it instead of making a second instance.
        if (NowPage != null && NowPage.PageEnum == p)
        {
            NowPage.RefreshMe();
            return;
        }
        // ShowNewPage and ShowMask read the request from these fields, so they are set before the
        // switch.
        this.newPageEnum = p;
        this.newPageShiftType = shift;
        switch (shift)
        {
            case PageShiftType.Add:
            case PageShiftType.AddExclusive:
                ShowNewPage();
                break;
            case PageShiftType.CloseNow:
                HideNowPage();
                ShowNewPage();
                break;
            case PageShiftType.CloseAll:
                HideAllPage();
                ShowNewPage();
                break;
        }
    }

    void ShowMask()
    {
        mask.SetActive(true);
        mask.transform.SetParent(mountTm);
        mask.transform.localPosition = Vector3.zero;
        // Last among mountTm's children, at its origin.
        mask.transform.SetAsLastSibling();
    }

    void ShowNewPage()
    {
        if (SoundMnger.Me)
        {
            // 42 is an index into the sound effect list, also played by HideAllPage.
            SoundMnger.Me.PlaySoundEffect(42);
        }

        if (newPageShiftType == PageShiftType.AddExclusive)
        {
            ShowMask();
        }
		var pageObj = GameObject.Instantiate(PageList[(int)newPageEnum]);
		var page = pageObj.GetComponent<IPage>();
        // A prefab without an IPage component is still instantiated, but neither stack changes.
        if (page == null)
        {
            return;
        }

        page.ShowMe();
        page.RefreshMe();
        
        // Both stacks are pushed together to keep them the same depth.
        pageStack.Push(page);
        shiftFlags.Push(newPageShiftType);
    }

    /// <summary>
    /// Moves the given page and its flag to the top while the others keep their order: with A, B, C
    /// (C on top), FloatMe(A) gives B, C, A. The mask is not touched.
    /// </summary>
    public void FloatMe(IPage pageObj)
    {
        Stack<IPage> tmp = new Stack<IPage>();
        Stack<PageShiftType> sTmp = new Stack<PageShiftType>();
        // Throws if pageObj is not on the stack; shiftFlags move with their pages, so each page
        // keeps its own flag.
        while (pageStack.Peek() != pageObj)
        {
            tmp.Push(pageStack.Pop());
            sTmp.Push(shiftFlags.Pop());
        }

        pageStack.Pop();
        PageShiftType flag = shiftFlags.Pop();

        while (tmp.Count > 0)
        {
            pageStack.Push(tmp.Pop());
            shiftFlags.Push(sTmp.Pop());
        }

        // Pushed last so it becomes NowPage.
        pageStack.Push(pageObj);
        shiftFlags.Push(flag);
    }

    public void HideNowPage()
    {
        SoundMnger.Me.PlaySoundEffect(52);
        // With no page nothing closes, and a locked top page stays open, though the close sound
        // still plays.
        if (NowPage == null || NowPage.FlagLock) return;
        // Popping the flag first keeps the stacks in step for the pop below.
        if (shiftFlags.Pop() == PageShiftType.AddExclusive)
        {
            mask.SetActive(false);
        }
        pageStack.Pop().HideMe();

        // The mask then follows the new top page: shown if it was opened as AddExclusive, hidden
        // otherwise.
        if (shiftFlags.Count > 0 && shiftFlags.Peek() == PageShiftType.AddExclusive)
        {
            mask.SetActive(true);
            mask.transform.SetSiblingIndex(mountTm.childCount - 3);
        }
        else
        {
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the given page wherever it is on the stack, ignoring FlagLock, and puts the pages
    /// above it back in order. Peek throws once the stack empties if p is not on it.
    /// </summary>
    public void HidePage(IPage p)
    {
        Stack<IPage> tmp = new Stack<IPage>();
        Stack<PageShiftType> sTmp = new Stack<PageShiftType>();
        while (pageStack.Peek() != p)
        {
            tmp.Push(pageStack.Pop());
            sTmp.Push(shiftFlags.Pop());
        }

        // Only this page gets HideMe; the pages above it stay open.
        pageStack.Pop().HideMe();
        shiftFlags.Pop();

        while (tmp.Count > 0)
        {
            pageStack.Push(tmp.Pop());
            shiftFlags.Push(sTmp.Pop());
        }

        // Same mask rule as HideNowPage, judged by the new top.
        if (shiftFlags.Count > 0 && shiftFlags.Peek() == PageShiftType.AddExclusive)
        {
            mask.SetActive(true);
            mask.transform.SetSiblingIndex(mountTm.childCount - 3);
        }
        else
        {
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every unlocked page and keeps locked ones in their original order: with A locked under
    /// B and C, only A stays open. The mask follows the remaining top but is not re-ordered here.
    /// </summary>
    public void HideAllPage()
    {
        if (SoundMnger.Me != null)
        {
            SoundMnger.Me.PlaySoundEffect(42);
        }
        Stack<IPage> tmp = new Stack<IPage>();
        Stack<PageShiftType> sTmp = new Stack<PageShiftType>();
        while (pageStack.Count > 0)
        {
            // Locked pages are set aside with their flags rather than hidden.
            if (!pageStack.Peek().FlagLock)
            {
                pageStack.Pop().HideMe();
                shiftFlags.Pop();
            }
            else
            {
                tmp.Push(pageStack.Pop());
                sTmp.Push(shiftFlags.Pop());
            }
        }

        // Popping tmp restores the locked pages bottom to top.
        while (tmp.Count > 0)
        {
            pageStack.Push(tmp.Pop());
            shiftFlags.Push(sTmp.Pop());
        }

        if (shiftFlags.Count > 0 && shiftFlags.Peek() == PageShiftType.AddExclusive)
        {
            mask.SetActive(true);
        }
        else
        {
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns a floating text object at p and passes it the text, color, an offset of 150 up and
    /// inTime.
    /// </summary>
    public void ShowInfo(string str, Color c, Vector3 p, float inTime)
    {
        var txtObj = GameObject.Instantiate(infoTxt);
		var info = txtObj.GetComponent<InfoTxt>();
        info.Pos = p;
		info.SetMe(str, c, new Vector3(0,150,0) , inTime);
    }
}
