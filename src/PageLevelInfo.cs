/*
 * Level info page for the map node the player stands on: it lights stars from the saved score,
 * lists stage items as selectable icons with pick circles, and compares the player's attack with
 * the level's requirement. Picking items updates PlayerInfo's stage items and the shown attack.
 * The start and mop buttons are rewired whenever action points change; Fight hands the picked
 * items to the battle load, while Mop opens the mop result page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TalroDor;

public class PageLevelInfo : Page,IPageSelectIcon
{
    /// <summary>
    /// Ids of the ticked items in item-list order; null until the first Select.
    /// </summary>
    [HideInInspector]
    public int[] itemPicked;

    private static PageLevelInfo me;
    public static PageLevelInfo Me
    {
        get{return PageLevelInfo.me;}
    }
    public override PageTypes PageEnum
    {
        get{return PageTypes.LevelInfo;}
    }
    public GameObject[] Stars;

    //AtkRequire
    public Text ReqAtkTxt;
    private int reqAtkValueNum;
    public Text ReqAtkValue;

    public Text NowAtkTxt;
    public Text NowAtkValue;
    public Text LevelDesc;

    public RectTransform itemRoot;
    /// <summary>
    /// 开始关卡
    /// </summary>
    public  Button startLevelBtn;
    /// <summary>
    /// 扫荡关卡
    /// </summary>
    public  Button mopLevelBtn;
    protected override void InitMe ()
    {
        base.InitMe ();
        me = this;

        int nodeParam,_null,requireAtk;
        // nodeParam picks the level description and requireAtk the attack target; the third out
        // value is not used here.
        DataTransfer.ODB.GetStagePassSetting( PlayerInfo.Me.PosNode.LevelID,out nodeParam,out requireAtk,out _null );

        this.reqAtkValueNum = requireAtk;

        int2 stars = PlayerInfo.Me.GetLevelScore(PlayerInfo.Me.PosNode.LevelID);


        // All three stars are cleared first, then as many as the score's Y value are lit, which
        // must be 3 or less; a Y of 2 or more also shows the mop button.
        for (int i = 0; i < 3; i++)
        {
            Stars[i].SetActive(false);
        }

        for (int i = 0; i < stars.Y; i++)
        {
            Stars[i].SetActive(true);
        }
        if (stars.Y >= 2)
        {
            mopLevelBtn.gameObject.SetActive(true);
        }

        Dictionary<int,int> itemList = PlayerInfo.Me.GetItemList(1);
        // Positions, not ids, of items keyed 1000 or 1001 in the list's enumeration order; Select
        // treats them as one pick group.
        samePropsIndex = IsHaveSameProps(itemList);
        ItemIcon item;
        int num = 0;
        itemCheckList = new bool[itemList.Count];
        circleList = new CircleShow[itemList.Count];
        // Past four icons the row widens to 220 per icon plus 33, e.g. six icons give width 1353;
        // each icon sits at 126.5 plus 220 per slot, so the third is at 566.5.
        if (itemList.Count > 4)
        {
            itemRoot.sizeDelta = new Vector2(itemList.Count * 220 + 33, itemRoot.sizeDelta.y);
        }
        CircleShow circle;
        foreach(KeyValuePair<int,int> item_id in itemList)
        {

            item = Object.Instantiate(ResPool.Me.ItemIconObj).GetComponent<ItemIcon>();
            item.InitMe(itemRoot,PageLevelInfo.Me,num,item_id.Key,false);
            item.Pos = new Vector3(126.5f + num * 220,0,0);
            item.ImageSize = 0.85f;
            item.SetCount(PlayerInfo.Me.GetItemCt(item_id.Key));
            item.SetName(DataTransfer.ODB.GetItemName(item_id.Key));

            itemCheckList[num] = false;

            circle = Object.Instantiate(ResPool.Me.CirclePickObj).GetComponent<CircleShow>();
            circle.transform.SetParent(item.transform);
            circle.transform.localPosition = Vector3.zero;
            circle.transform.localScale = Vector3.one;
            circle.HideCircle();
            circleList[num] = circle;

            num++;
        }

        string content = StrRes.LevelDesc[nodeParam];
        LevelDesc.text = content;
        ReqAtkValue.text =  requireAtk.ToString();

        UpdateAtkValue();
        UpdatePlayBtns(PlayerInfo.Me.ActionPt);
        // HideMe removes this handler again; otherwise the destroyed page would still receive
        // action point updates.
        PlayerInfo.Me.ActPtUpdate += new PlayerInfo.ActPtChange(UpdatePlayBtns);
        GameMgr.Me.ShowGuide(GuideStep.GuideGoLevel);
    }


    /// <summary>
    /// Colours the attack by comparison: equal is black, lower red, higher green, so 450 against a
    /// requirement of 500 shows red.
    /// </summary>
    void UpdateAtkValue()
    {

        NowAtkValue.text = PlayerInfo.Me.NowAtkValue.ToString();
        if (PlayerInfo.Me.NowAtkValue == reqAtkValueNum)
        {
            NowAtkValue.color = Color.black;
        }
        else if (PlayerInfo.Me.NowAtkValue < reqAtkValueNum)
        {
            NowAtkValue.color = GD.RedText;
        }
        else
        {
            NowAtkValue.color = GD.GreenText;
        }
    }

    /// <summary>
    /// Listeners are cleared first so repeated updates don't stack handlers; with no action points,
    /// both buttons only show a red notice instead of starting.
    /// </summary>
    public void UpdatePlayBtns(int v)
    {
        startLevelBtn.onClick.RemoveAllListeners();
        mopLevelBtn.onClick.RemoveAllListeners();
        if (v < 1)
        {
            startLevelBtn.onClick.AddListener(() =>
            {
                UiMgr.Me.ShowInfo("我需要休息一会", Color.red, startLevelBtn.transform.localPosition, 1.5f);
            });
            mopLevelBtn.onClick.AddListener(() =>
            {
                UiMgr.Me.ShowInfo("我需要休息一会", Color.red, mopLevelBtn.transform.localPosition, 1.5f);
            });
        }
        else
        {
            startLevelBtn.onClick.AddListener(Fight);
            mopLevelBtn.onClick.AddListener(Mop);
        }

    }

    /// <summary>
    /// 判断是否有相同的道具
    /// </summary>
    /// <param name="itemList"></param>
    private List<int> IsHaveSameProps(Dictionary<int, int> itemList)
    {
        List<int> itemIndex = new List<int>();

        int num = 0;
        // Enumeration stops at the first key of 2000 or more, so matching keys after it are not
        // collected; num counts the positions of the keys seen.
        foreach (int key in itemList.Keys)
        {
            if (key >= 2000)
            {
                break;
            }
            else if (key == 1000 || key == 1001)
            {
                itemIndex.Add(num);
            }

            num++;
        }

        itemIndex.TrimExcess();
        return itemIndex;
    }

    #region Circles

    bool[] itemCheckList;
    CircleShow[] circleList;
    private bool AnyBtnAni()
    {
        foreach (CircleShow item in circleList)
        {
            if (item.FlagAnimate)
            {
                return true;
            }
        }
        return false;
    }

    List<int> samePropsIndex; //验证相同道具
    
    /// <summary>
    /// Taps are ignored while any circle is animating. Ticking one member of the 1000/1001 group
    /// unticks the others, so at most one of them stays picked; the picked ids and the shown attack
    /// are then recomputed.
    /// </summary>
    public void Select(int index)
    {
        if (AnyBtnAni())
            return;
        
        itemCheckList[index] = !itemCheckList[index];

        if (itemCheckList[index])
        {
            //选中
            circleList[index].ShowCircleAni(0.25f);

            //相同道具取消选择
            if (samePropsIndex.Contains(index))
            {
                foreach (int item in samePropsIndex)
                {
                    if (item != index)
                    {
                        itemCheckList[item] = false;
                        circleList[item].HideCircle();
                    }
                }
            }
        }
        else
        {
            //取消选择
            circleList[index].HideCircle();
        }
        itemPicked = CheckItemPicked().ToArray();
        PlayerInfo.Me.UseItemInStage(itemPicked);
        UpdateAtkValue();
    }
    #endregion


    /// <summary>
    /// Unsubscribes the handler that InitMe added, then destroys the page object after the base
    /// hide.
    /// </summary>
    public override void HideMe()
    {
        timeHide = 0;

        PlayerInfo.Me.ActPtUpdate -= UpdatePlayBtns;
        sizeAni.TimeEndDo += HideAniEndCall;
        sizeAni.FromToValue(baseSize, new Vector2(baseSize.x, 1), timeHide);
        flagShown = false;

        base.HideMe();
        Destroy(this.gameObject);
    }

    //返回主页
    public void Close()
    {
        PlayerInfo.Me.UseItemInStage(null);
        UiMgr.Me.HideNowPage();
    }

    /// <summary>
    /// Rereads the item list and maps ticked positions back to ids, so the list must match the one
    /// built in InitMe in count and order; otherwise positions point at other items or past the end
    /// of itemCheckList.
    /// </summary>
    List<int> CheckItemPicked()
    {
        Dictionary<int, int> itemList = PlayerInfo.Me.GetItemList(1);
        List<int> itemIds = new List<int>();
        int j = 0;
        foreach (KeyValuePair<int, int> kv in itemList)
        {
            if (itemCheckList[j])
            {
                itemIds.Add(kv.Key);
            }
            j++;
        }
        return itemIds;
    }
    /// <summary>
    /// 前往战斗
    /// </summary>
    public void Fight()
    {
        PlayerInfo.Me.UseItemInStage(itemPicked);

        PageInfoTitle.Me.FlagLock = false;

        //关闭主页面

        UiMgr.Me.HideAllPage();

        //开始加载
        UiMgr.Me.ShowPage(PageTypes.Loading, PageShiftType.Add);
        PageLoading.Me.Loading(PageLoading.GamePartBattle);

        //移除新地图节点
        PlayerInfo.Me.newNodeList.Remove(PlayerInfo.Me.PosNode.ID);
        PlayerInfo.Me.LostItem(itemPicked);

        //活跃度
        int tmp = PlayerInfo.Me.livenessList[2];
        PlayerInfo.Me.livenessList[2] += itemPicked.Length;

        if (tmp < 3 && PlayerInfo.Me.livenessList[2] >= 3)
        {
            PlayerInfo.Me.livenessList[0] += 10;
        }
    }

    /// <summary>
    /// Opens the mop result over this page and spends one action point; the mop button routes here
    /// only while points are 1 or more.
    /// </summary>
    public void Mop()
    {
        UiMgr.Me.ShowPage(PageTypes.MopResult, PageShiftType.AddExclusive);
        PlayerInfo.Me.ActionPt--;
    }

}
