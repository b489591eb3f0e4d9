/*
 * Timeline page that mirrors StageMgr's stage length and current frame into a slider and input
 * fields, and lets the user set the length, scrub, step and play frames. Awake also clones one
 * pick button per enemy into a grid. Setters push values into StageMgr, and RefreshMe reads them
 * back.
 */
using UnityEngine;
using DataTransfer;

public class PageTimeLine : Page
{
    static PageTimeLine me;
    public UnityEngine.UI.Slider frameSlider;
    public UnityEngine.UI.InputField timeCt;
    public UnityEngine.UI.InputField nowFrame;
    public UnityEngine.UI.Text playBtnText;
    public UnityEngine.UI.Text nowSecInfo;
    public GameObject PickBtn;

    public static PageTimeLine Me
    {
        get { return me; }
    }

    public override PageTypes PageEnum
    {
        get { return PageTypes.TimeLine; }
    }

    void Awake()
    {
        me = this;
        InitMe();
        SetStageTime(StageMgr.Me.StageTime.ToString());

        int enemyCount = ODB.GetEnemyCount();
        for (int i = 0; i < enemyCount; ++i)
        {
            GameObject btn = Instantiate<GameObject>(PickBtn);
            RectTransform rt = btn.GetComponent<RectTransform>();
            rt.SetParent(rttm);
            rt.localScale = Vector3.one;
            // Seven buttons per row, 130 apart, with rows 40 lower: i = 9 is column 2, row 1, at
            // (-170, -60).
            rt.anchoredPosition = new Vector2(-430 + i % 7 * 130, -20 - 40 * (i / 7));
            UnityEngine.UI.Text label = btn.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>();
            // Enemy data is looked up by 1-based ID while the button keeps the 0-based index;
            // Substring throws if a model name has fewer than three characters.
            label.text = ODB.GetEnemyModName(i + 1).Substring(0, 3) + ODB.GetEnemyData(i + 1, EnemyTable.ColHP);
            btn.GetComponent<PickClick>().Index = i;
        }

        // The template is removed once every clone exists.
        Destroy(PickBtn);
    }

    void Update()
    {
        SizeUpdate();
    }

    public override void RefreshMe()
    {
        // rttm is unset before the page is initialized, so a refresh then does nothing.
        if (rttm == null)
        {
            return;
        }

        rttm.localPosition = new Vector3(-67f, 478f, 0f);
        string stageTime = StageMgr.Me.StageTime.ToString();
        timeCt.text = stageTime;
        nowFrame.text = StageMgr.Me.NowFrame.ToString();
        // Divides by 30 frames per second here, so frame 45 shows 1.5.
        nowSecInfo.text = "当前秒: " + (StageMgr.Me.NowFrame / 30f).ToString();
        frameSlider.value = StageMgr.Me.NowFrame;
    }

    public void SetStageTime(string newTime)
    {
        int time;
        // Unparsable text is ignored, leaving the stage time and slider as they were.
        if (int.TryParse(newTime, out time))
        {
            StageMgr.Me.StageTime = time;
            frameSlider.minValue = 0f;
            // The slider range is in frames: 10 seconds at a rate of 30 gives 0 to 300.
            frameSlider.maxValue = time * GD.FrameRate;
            timeCt.text = newTime;
        }
    }

    public void SetFrame(float frameCt)
    {
        // Slider values are floored, so 12.8 selects frame 12.
        int frame = Mathf.FloorToInt(frameCt);
        nowFrame.text = frame.ToString();
        StageMgr.Me.NowFrame = frame;
    }

    public void LoadLevel()
    {
        GameMgr.Me.LoadStage(1);
    }

    public void StagePlay()
    {
        StageMgr.Me.PlayMe();
        // The label follows StageMgr's playing flag as it is after PlayMe.
        if (StageMgr.Me.FlagPlaying)
        {
            playBtnText.text = "Stop";
        }
        else
        {
            playBtnText.text = "Play";
        }
    }

    public void NextFrame()
    {
        StageMgr.Me.NowFrame++;
    }

    public void PrevFrame()
    {
        StageMgr.Me.NowFrame--;
    }
}
