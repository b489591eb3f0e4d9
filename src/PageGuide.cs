/*
 * Runs the step-by-step new-player guide: each GuideStep maps to a handler that reads subStep and
 * shows a pointing hand, a dialog or the mask, or moves the game on. ShowGuide enters a step, or
 * advances it when asked again, and returns whether it is done; OnClick advances the current step
 * by one substep. Finished steps live in CompletedMission and are saved to PlayerPrefs as a
 * comma-separated string, while a separate GuideComplete key marks the whole guide as finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageGuide : Page
{
    delegate bool GuideProcess();

    private static PageGuide me;
    public static PageGuide Me
    {
        get { return me; }
    }

    public override PageTypes PageEnum
    {
        get{return PageTypes.Guide;}
    }

    public Image Hand;
    public Image Circle;
    public Image Mask;
    public Text DialogMsg;
    public Image Dialog;

    /// <summary>
    /// Key into GuideLogic for both ShowGuide and OnClick; a step with no registered handler makes
    /// the dictionary lookup throw.
    /// </summary>
    GuideStep nowStep;
    public GuideStep NowStep{get{return nowStep;}}


    List<GuideStep> CompletedMission = new List<GuideStep>();

    //是否完成新手引导
    bool flagGuideEnd;
    public bool FlagGuideEnd{get{return flagGuideEnd;}}

    //引导流程
    Dictionary<GuideStep,GuideProcess> GuideLogic;

    /// <summary>
    /// 关卡模拟
    /// </summary>
    public GameObject DemoSlideHand;
    public GameObject DemoTouch;

    //子步骤
    int subStep;

    /// <summary>
    /// The step-to-handler table is built before saved progress is loaded; GuideStep values without
    /// an entry here cannot be run.
    /// </summary>
    void Awake()
    {
        InitMe();
        me = this;
        
        FlagLock = true;

        GuideLogic = new Dictionary<GuideStep,GuideProcess>();
        GuideLogic.Add(GuideStep.GuideScenario,
            new GuideProcess(GuideScenario));
        GuideLogic.Add(GuideStep.GuideMapMove,
            new GuideProcess(GuideMapMove));
        GuideLogic.Add(GuideStep.GuideGoLevel,
            new GuideProcess(GuideGoLevel));
        GuideLogic.Add(GuideStep.GuideBattleMove,
            new GuideProcess(GuideBattleMove));
        GuideLogic.Add(GuideStep.GuideDemoSlide,
            new GuideProcess(GuideDemoSlide));
        GuideLogic.Add(GuideStep.GuideDemoDoubleKill,
            new GuideProcess(GuideDemoDoubleKill));
        GuideLogic.Add(GuideStep.GuideEnhanceChara,
            new GuideProcess(GuideEnhanceChara));
        GuideLogic.Add(GuideStep.GuideReturnMain,
            new GuideProcess(GuideReturnMain));

        GetCompletedMission();
    }


    #region methods
    /// <summary>
    /// Turns on the mask, hand and circle, places the circle at pos in local UI space and rotates
    /// the hand rot degrees about Z; HideHands leaves the mask on.
    /// </summary>
    public void ShowHands(Vector3 pos,float rot)
    {
        Mask.gameObject.SetActive(true);
        Hand.gameObject.SetActive(true);
        Circle.gameObject.SetActive(true);
        Circle.transform.localPosition = pos;
        Hand.transform.localRotation = Quaternion.Euler(0,0,rot);
    }

    public void HideHands()
    {
        Hand.gameObject.SetActive(false);
        Circle.gameObject.SetActive(false);
    }

    /// <summary>
    /// With GuideComplete present the saved step list is not read at all. Otherwise GCompleted is
    /// split on commas with empty parts skipped, so an empty saved string yields no steps and "0,3"
    /// yields steps 0 and 3; a non-numeric part makes int.Parse throw.
    /// </summary>
    public void GetCompletedMission()
    {
        if(PlayerPrefs.HasKey("GuideComplete"))
        {
            flagGuideEnd = true;
        }
        else
        {
            if (PlayerPrefs.HasKey("GCompleted"))
            {
                string[] ms = PlayerPrefs.GetString("GCompleted").Split(',');
                for (int i = 0; i < ms.Length; ++i)
                {
                    if(ms[i] != string.Empty)
                        CompletedMission.Add((GuideStep)int.Parse(ms[i]));
                }
            }
            flagGuideEnd = false;
        }
  
    }

    void CompleteGuide()
    {
        CloseMe();
        PlayerPrefs.SetInt("GuideComplete",1);
    }

    /// <summary>
    /// Writes steps as their int values joined by commas, then drops the trailing comma: steps 0
    /// and 3 build "0,3," and save "0,3". Entries are written as they are, including repeated ones.
    /// </summary>
    void SaveStep()
    {
        if (CompletedMission.Count > 0)
        {
            string compl = (string.Empty);
            for (int i = 0; i < CompletedMission.Count; ++i)
            {
                compl += ((int)CompletedMission[i]).ToString() + ",";
            }
            compl = compl.Substring(0, compl.Length - 1);

            PlayerPrefs.SetString("GCompleted", compl);
        }
        else
        {
            PlayerPrefs.SetString("GCompleted",string.Empty);
        }
    }

    #endregion

    #region Logics

    /// <summary>
    /// Handlers return true only when their step is finished; subStep 0 sets the step up, and later
    /// values come from OnClick or a repeated ShowGuide.
    /// </summary>
    bool GuideScenario()
    {
        if (subStep == 0)
        {
            ShowHands(PageMain.Me.GameBtn.GetComponent<RectTransform>().localPosition,0);
        }
        else
        {
            HideHands();
            GameMgr.Me.ToMapPage();
            return true;
        }
        return false;
    }

    /// <summary>
    /// subStep 0 points at the guide map node and freezes the camera, subStep 1 finishes, and any
    /// higher value does nothing and returns false.
    /// </summary>
    bool GuideMapMove()
    {
        if (subStep == 0)
        {
            ShowHands(MapEvent.Me.GetNodeUiPosition(MapEvent.GuideNodeID),0);
            GameMgr.Me.GameCam.FlagCanOperate = false;
        }
        else if (subStep == 1)
        {
            HideHands();
            
            MapEvent.Me.MoveToGuideLevel();
            return true;
        }
		
        return false;
    }

    bool GuideGoLevel()
    {
        if (subStep == 0)
        {
            ShowHands(PageLevelInfo.Me.startLevelBtn.transform.localPosition,0);
        }
        else
        {
            HideHands();
            UiMgr.Me.ShowPage(PageTypes.Loading,PageShiftType.Add);
            PageLoading.Me.Loading(PageLoading.GamePartBattle);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Never returns true; the battle steps are recorded as finished by GuideDemoDoubleKill.
    /// Substeps 0 to 2 show GMsgBattle entries 0 to 2, substep 3 lets the character move and
    /// resumes the stage, and later substeps show entry 3.
    /// </summary>
    bool GuideBattleMove()
    {
        if (subStep == 0)
        {
            StageMgr.Me.PlayMe();
        }

        if (subStep < 3)
        {
            ShowTalk(StrRes.GMsgBattle[subStep]);
            if (subStep == 2)
            {
                ShowHands(new Vector3(0, 0, 0), 0);
            }
        }
        else if (subStep == 3)
        {
            PlayerCharaV2.Me.FlagDemoMove = true;
            StageMgr.Me.PlayMe();
            HideHands();
        }
        else
        {
            ShowTalk(StrRes.GMsgBattle[3]);
        }
        return false;
    }

    bool GuideDemoSlide()
    {
        if (subStep == 0)
        {
            StageMgr.Me.PlayMe();
            ShowTalk(StrRes.GMsgBattle[4]);
            DemoSlideHand.SetActive(true);
        }

        if (subStep == 1)
        {
            PlayerCharaV2.Me.FlagDemoSlide = true;
            DemoSlideHand.SetActive(false);
            HideHands();
            Mask.gameObject.SetActive(true);
            StageMgr.Me.PlayMe();
        }
        else if (subStep == 2)
        {
            ShowTalk(StrRes.GMsgBattle[5]);
            StageMgr.Me.PlayMe();
        }

        return false;
    }

    /// <summary>
    /// Substep 1 records all six battle-related steps at once, including ones whose handlers never
    /// return true, and saves them, so later ShowGuide calls for any of them return true without
    /// running.
    /// </summary>
    bool GuideDemoDoubleKill()
    {
        if (subStep == 0)
        {
            ShowTalk(StrRes.GMsgBattle[8]);
            DemoSlideHand.SetActive(true);
            StageMgr.Me.PlayMe();
        }
        else if(subStep == 1)
        {
            PlayerCharaV2.Me.FlagDemoDoubleKill = true;
            DemoSlideHand.SetActive(false);
            Dialog.gameObject.SetActive(false);
            StageMgr.Me.PlayMe();

            CompletedMission.Add(GuideStep.GuideScenario);
            CompletedMission.Add(GuideStep.GuideMapMove);
            CompletedMission.Add(GuideStep.GuideGoLevel);
            CompletedMission.Add(GuideStep.GuideBattleMove);
            CompletedMission.Add(GuideStep.GuideDemoSlide);
            CompletedMission.Add(GuideStep.GuideDemoDoubleKill);

            SaveStep();
        }
        return false;
    }

    /// <summary>
    /// This step is not added to CompletedMission, so ShowGuide runs it again each time it is asked
    /// for.
    /// </summary>
    bool GuideReturnMain()
    {
        if (subStep == 0)
        {
            ShowHands(new Vector3(-867,-451,0),0);
            GameMgr.Me.GameCam.FlagCanOperate = false;
        }
        else
        {
            HideHands();
            GameMgr.Me.ToMainPage();
        }
        return false;
    }


    /// <summary>
    /// Final step: substep 1 opens the character page and calls FloatMe again before pointing at
    /// its enhance button, substep 2 enhances, and substep 3 records the step, saves and writes
    /// GuideComplete through CompleteGuide.
    /// </summary>
    bool GuideEnhanceChara()
    {
        if (subStep == 0)
        {
            ShowHands(new Vector3(824,-440,0),0);
        }
        else if (subStep == 1)
        {
            UiMgr.Me.ShowPage(PageTypes.Chara, PageShiftType.AddExclusive);
            FloatMe();
            ShowHands(PageChara.Me.EnhanceBtn.GetComponent<RectTransform>().localPosition,0);
            ShowTalk(StrRes.GMsgEnhanceDesc);
        }
        else if(subStep == 2)
        {
            PageChara.Me.EnhanceChara();
            HideHands();
            ShowTalk(StrRes.GMsgEnhance);
        }
        else if(subStep == 3)
        {
            Dialog.gameObject.SetActive(false);
            Mask.gameObject.SetActive(false);

            CompletedMission.Add(GuideStep.GuideEnhanceChara);
            SaveStep();

            CompleteGuide();

            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Advances the current step by one substep; the handler's result is discarded, so a step
    /// finished here reports completion to no caller.
    /// </summary>
    public void OnClick()
    {
        subStep ++;
        GuideLogic[nowStep].Invoke();
    }

    public bool CheckStepPassed(GuideStep StepNum)
    {
        return CompletedMission.Contains(StepNum);
    }

    public void ShowTalk(string msg)
    {
        Dialog.gameObject.SetActive(true);
        DialogMsg.text = msg;
    }

    /// <summary>
    /// 进行新手引导
    /// </summary>
    /// <returns>是否完成这一部分</returns>
    public bool ShowGuide(GuideStep step)
    {
        if (CompletedMission.Contains(step)) 
            return true;

        if (nowStep != step)
        {
            nowStep = step;
            FloatMe();
            subStep = 0;
        }
        else
        {
            subStep++;
        }
        return GuideLogic[nowStep].Invoke();
    }

    /// <summary>
    /// Clears the in-memory list and the GuideComplete key; the saved GCompleted string is left, so
    /// a reload reads those steps back unless SaveStep overwrites it first.
    /// </summary>
    public void NeedGuide()
    {
        CompletedMission.Clear();
        PlayerPrefs.DeleteKey("GuideComplete");
    }
}
