/*
 * Loading screen that waits half a second, starts the loading coroutine for the chosen part and
 * fills a progress bar from UiMgr's load rate. Once the rate passes 99 it switches to the main or
 * battle page and sets loadPart to LoadEventEnd, so the switch happens only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageLoading : Page
{
    private static PageLoading me;
    public static PageLoading Me
    {
        get{return me;}
    }

    List<PartLoad> Loadings;
    public Text LoadRateNum;
    public Image LoadProgress;

    public const int LoadEventEnd = -1;
    public const int GamePartMain = 0;
    public const int GamePartBattle = 1;


    delegate IEnumerator PartLoad();
    void Awake()
    {
        InitMe();
        me = this;

        // List order must match GamePartMain 0 and GamePartBattle 1, since loadPart indexes this
        // list.
        Loadings = new List<PartLoad>();
        Loadings.Add(new PartLoad(UiMgr.Me.LoadMainPages));
        Loadings.Add(new PartLoad(UiMgr.Me.LoadBattlePages));

        timeLoad.x = 0;
        timeLoad.y = .5f;
    }
    
    /// <summary>
    /// x is elapsed time and y the 0.5 second delay before loading starts; loadPart defaults to 0,
    /// so without a Loading call the main pages load.
    /// </summary>
    Vector2 timeLoad;

    //加载部分类别
    int loadPart;
    public override void UpdateMe()
    {
        if (timeLoad.x < timeLoad.y)
        {
            timeLoad.x += Time.deltaTime;
            // This check sits inside the x < y branch, so the coroutine starts only on the frame
            // that crosses the delay.
            if (timeLoad.x > timeLoad.y)
            {
                StartCoroutine(Loadings[loadPart].Invoke());
            }
        }

        if (timeLoad.x > timeLoad.y)
        {
            LoadRateNum.text = string.Format("玩命加载中...{0}%", UiMgr.Me.LoadRate);
            LoadProgress.fillAmount =  UiMgr.Me.LoadRate / 100.0f;

            if (UiMgr.Me.LoadRate > 99)
            {
                if (loadPart == GamePartMain)
                {
                    GameMgr.Me.InitGuide();
                    GameMgr.Me.ToMainPage();
                    loadPart = LoadEventEnd;
                }
                else if (loadPart == GamePartBattle)
                {
                    GameMgr.Me.ToGamePage(PlayerInfo.Me.PosNode.ID);
                    loadPart = LoadEventEnd;
                }
            }
        }
    }

    /// <summary>
    /// Resetting elapsed time restarts the delay, so the chosen part starts loading half a second
    /// later.
    /// </summary>
    public void Loading(int partType)
    {
        timeLoad.x = 0;
        LoadProgress.fillAmount = 0;
        LoadRateNum.text = string.Format("玩命加载中...{0}%",0);
        loadPart = partType;
    }
}
