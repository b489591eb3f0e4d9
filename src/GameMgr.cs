/*
 * Acts as the scene-persistent hub of the game: Awake stores the single instance in me and sets up
 * camera and input, and Update drives both each frame. Most gameplay members only forward to
 * StageMgr.Me, so they need a stage manager, which StartLevel and ToGamePage create by
 * instantiating StageMgrObj. Map scripting runs as a queue: the EventList setter fills eventList,
 * ToMapPage builds the actions table, and DoEvents, run first in Update, takes at most one queued
 * event per frame while FlagScripting is false. When the queue is empty, DoEvents opens the node
 * menu. Update also handles debug keys and, on the TimeLine page, drag-to-spawn of enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMgr : MonoBehaviour 
{
    public const int ItemNone = -1;
    public const int ItemChara = 0;
    public const int ItemBlock = 1;

    public string DbName = "data.db";
    public int BaseWidth, BaseHeight;

    /// <summary>
    /// Assigned in Awake; Me stays null until this component has woken.
    /// </summary>
    private static GameMgr me;
    public static GameMgr Me { get { return me; } }

    private CameraNinja myCamera;
    public CameraNinja GameCam { get { return myCamera; } }
    /// <summary>
    /// myCamera is created only when Cam is assigned before Awake, so these accessors need Cam to
    /// be set.
    /// </summary>
    public Camera CamObj { get { return myCamera.CameraObj; } }
    public Vector3 NowCamPos { get { return myCamera.NowPos; } set { myCamera.NowPos = value; } }
    /// <summary>
    /// Moves the camera first, then limits it to MapEvent.Me.MapRect on both axes and turns the
    /// limit on, so MapEvent.Me must exist before this call.
    /// </summary>
    public void SetMapMode(Vector3 pos)
    {
        NowCamPos = pos;
        myCamera.PosxClamp = new Vector2(MapEvent.Me.MapRect.xMin, MapEvent.Me.MapRect.xMax);
        myCamera.PosyClamp = new Vector2(MapEvent.Me.MapRect.yMin, MapEvent.Me.MapRect.yMax);
        myCamera.FlagClamp = true;
    }
    public Camera Cam;

    /// <summary>
    /// A 10000 by 10000 box, 1 unit thick, centred on the origin, which serves as the hit surface
    /// when GD.GetHitWorldPt turns touch points into world points.
    /// </summary>
    private Bounds bbox = new Bounds(Vector3.zero, new Vector3(10000f, 10000f, 1f));

    /// <summary>
    /// These forward to StageMgr.Me and are valid only while a stage manager instance exists.
    /// </summary>
    public bool FlagPlay { get { return StageMgr.Me.FlagPlaying; } }
    public Vector3 PlayerPos { get { return StageMgr.Me.PlayerPos; } }
    public float PlayerCharaState { get { return StageMgr.Me.PlayerState; } }
    public Bounds PlayerBound { get { return StageMgr.Me.PlayerBound; } }
    public void PlayerHit(int damage) { StageMgr.Me.PlayerHit(damage); }
    public void PlayerHit(int damage, Vector3 forceDir) { StageMgr.Me.PlayerHit(damage, forceDir); }
    private List<Cmd> scripts;
    private Dictionary<GameCmd, CmdHandler> cmdList;
    public delegate void CmdHandler(int param);
    
    private int nowEditIndex;
    private int nowEditItem;
    private int calResult;    
    private int nowFrame;
    private int nowEditEvent;

    private Transform tm;
    public Transform RootTm { get { return tm; } }
    public GameObject PlayerInfoObj;
    public GameObject StageMgrObj;
    public GameObject SoundMgrObj;

    public float HpRate { get { return StageMgr.Me.StageHpRate; } }
    public float AtkRate { get { return StageMgr.Me.StageAtkRate; } }
    public float DefRate { get { return StageMgr.Me.StageDefRate; } }

    private bool flagShowGuide;
    public bool FlagShowGuide { get { return flagShowGuide; } }

    public bool flagQuitConfirm;

    /// <summary>
    /// Ranges 1 to 7 when set by the number keys or by the SpawnID setter with 0 to 6.
    /// </summary>
    private int spawnID = 1;    //pos1,2,3,4,5,6,top
    private Vector3 spawnPos, highPos;
    /// <summary>
    /// Same size as bbox; GetTouchScrPt casts its rays against this box.
    /// </summary>
    private Bounds scrBox = new Bounds(Vector3.zero, new Vector3(10000, 10000, 1f));

    private List<DataTransfer.StageAction> stageActList;

    private int nowIndex;

    /// <summary>
    /// me is set before anything else, so code run later in this Awake can already reach
    /// GameMgr.Me; DontDestroyOnLoad keeps this object across scene loads.
    /// </summary>
    private void Awake()
    {
        Debug.Log("*****************************************TD init");
        TalkingDataGA.onStatic("YOUR_TALKINGDATA_APP_ID", "QD360");

        Application.targetFrameRate = 30;
        DontDestroyOnLoad(this.gameObject);
        me = this;
        tm = transform.FindChild("MapRoot");

        cmdList = new Dictionary<GameCmd, CmdHandler>();
        nowEditIndex = -1;
        nowEditItem = -1;

        // BaseWidth and BaseHeight come from the inspector and must be set before Awake to reach
        // the input manager.
        TalroDor.InputMgr.InitMe(3, BaseWidth, BaseHeight);

        if (Cam != null)
        {
            // The camera wrapper exists only when Cam is assigned; SetDisLimit bounds its distance
            // between 5 and 600.
            myCamera = new CameraNinja(Cam);
            myCamera.SetDisLimit(5f, 600f);
            myCamera.FlagLockOperate = true;
        }
    }


    /// <summary>
    /// Start runs after every Awake in the scene, so UiMgr.Me can be used here to load and show the
    /// cover page.
    /// </summary>
    private void Start()
    {
        UiMgr.Me.LoadCover();
        UiMgr.Me.ShowPage(PageTypes.Cover, PageShiftType.Add);
    }

    public void InitGuide()
    {
        // The guide stays active for as long as PlayerPrefs holds no GuideComplete key.
        flagShowGuide = !PlayerPrefs.HasKey("GuideComplete");
        if (flagShowGuide)
        {
            UiMgr.Me.ShowPage(PageTypes.Guide, PageShiftType.Add);
        }
    }
    /// <summary>
    /// PageGuide is consulted only while the guide is active. After a successful step the key is
    /// read again, so once GuideComplete exists, later calls return false without reaching
    /// PageGuide.
    /// </summary>
    public bool ShowGuide(GuideStep step) 
    {
        bool flagSuccess = false;
        if (flagShowGuide)
        {
            flagSuccess = PageGuide.Me.ShowGuide(step);
        }
        if (flagSuccess)
        {
            flagShowGuide = !PlayerPrefs.HasKey("GuideComplete");
        }
        return flagSuccess;
    }
    /// <summary>
    /// Removes both keys but leaves flagShowGuide as it is; the guide returns only after InitGuide
    /// runs again.
    /// </summary>
    public void ResetGuide()
    {
        PlayerPrefs.DeleteKey("GuideComplete");
        PlayerPrefs.DeleteKey("GCompleted");
    }

    /// <summary>
    /// StageMgr.Me is read right after Instantiate, and Unity runs the clone's Awake during
    /// Instantiate.
    /// </summary>
    public void StartLevel()
    {
        Instantiate(StageMgrObj);
        StageMgr.Me.PlayMe();
    }
    /// <summary>
    /// 争取判断攻击
    /// </summary>
    /// <param name="startPos">刚刚落下的点</param>
    /// <param name="endPos">刚刚落下的点</param>
    /// <param name="firstPos">第一次落下的点</param>
    /// <returns></returns>
    public int CheckAttack(Vector3 startPos, Vector3 endPos, Vector3 firstPos)
    {
        return StageMgr.Me.CheckAttack(startPos, endPos, firstPos);
    }
    public void CheckAttackBuff(Vector3 startPos, Vector3 endPos, Vector3 firstPos)
    {
        StageMgr.Me.CheckAttack(startPos, endPos, firstPos);
    }
    /// <summary>
    /// Sound 0 always plays. With hits 0 only 42 follows. With hits 1, 42 and 40 follow. With hits
    /// 3, slow motion also starts through GD.ChangeTimeSpd(0.5, 0.1), its start time is recorded in
    /// GD.TimeChangedFrom, and a restore is scheduled after 0.2.
    /// </summary>
    public void PerformAttack(int hits)
    {
        StageMgr.Me.PerformAttack();
        SoundMnger.Me.PlaySoundEffect(0);

        

        if (hits > 0)
        {
            if (hits > 1)
            {
                // 大于等于2连击才有慢动作
                StartCoroutine(GD.ChangeTimeSpd(0.5f, 0.1f));
                GD.TimeChangedFrom = Time.realtimeSinceStartup;

                BackNormalTime(0.2f);
                
            }
            SoundMnger.Me.PlaySoundEffect(42);
            SoundMnger.Me.PlaySoundEffect(40);
        }
        else
        {            
            SoundMnger.Me.PlaySoundEffect(42);
        }
    }
    // 攻击伤害后 将时间恢复
    void BackNormalTime(float inTime)
    {
        StartCoroutine(GD.CheckTimeTo1(inTime));
    }

    public Bounds ScreenBounds { get { return bbox; } }

    /// <summary>
    /// Order matters: queued map events run first, then debug keys, then input and camera updates.
    /// The two early returns confine the spawn editor to the TimeLine page while no stage is
    /// playing.
    /// </summary>
    public void Update()
    {
        DoEvents();

        if (Input.GetKey(KeyCode.PageUp))
        {
            // Holding PageUp raises timeScale by 0.1 each frame up to 9. Holding PageDown lowers
            // it by 0.01 each frame, never below 0.01. Home restores 1.
            float spd = Time.timeScale;
            spd += 0.1f;
            if (spd > 9f)
            {
                spd = 9f;
            }
            Time.timeScale = spd;
        }
        if (Input.GetKey(KeyCode.PageDown))
        {
            float spd = Time.timeScale;
            spd -= 0.01f;
            if (spd < 0.01f)
            {
                spd = 0.01f;
            }
            Time.timeScale = spd;
        }
        // Escape triggers the SDK quit unless flagQuitConfirm is set. Every frame without such a
        // press clears flagQuitConfirm again.
        if (Input.GetKeyDown(KeyCode.Escape) && !flagQuitConfirm)
        {
            QH_SDK.Instance.QH_Quit();
        }
        else
        {
            flagQuitConfirm = false;
        }

        if (Input.GetKeyUp(KeyCode.Home))
        {
            Time.timeScale = 1f;
        }
        TalroDor.InputMgr.UpdateMe();
        if (myCamera != null)
        {
            myCamera.UpdateMe();
        }

        // F1 starts a new player, F5 saves a backup and F6 loads it.
        if (Input.GetKeyUp(KeyCode.F1))
        {
            PlayerInfo.Me.NewPlayer();
        }
        if (Input.GetKeyUp(KeyCode.F5))
        {
            PlayerInfo.Me.SaveBackup();
        }
        if (Input.GetKeyUp(KeyCode.F6))
        {
            PlayerInfo.Me.LoadBackup();
        }

        // F12 opens the TimeLine page when none exists and closes it otherwise.
        if (Input.GetKeyUp(KeyCode.F12))
        {
            if (PageTimeLine.Me == null)
            {
                UiMgr.Me.ShowPage(PageTypes.TimeLine, PageShiftType.Add);
            }
            else
            {
                PageTimeLine.Me.CloseMe();
            }
        }
        // UiMgr.Me.NowPage must be non-null here, or this line throws.
        if (UiMgr.Me.NowPage.PageEnum != PageTypes.TimeLine) return;

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            spawnID = 1;
        }
        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            spawnID = 2;
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            spawnID = 3;
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            spawnID = 4;
        }
        if (Input.GetKeyUp(KeyCode.Alpha5))
        {
            spawnID = 5;
        }
        if (Input.GetKeyUp(KeyCode.Alpha6))
        {
            spawnID = 6;
        }
        if (Input.GetKeyUp(KeyCode.Alpha7))
        {
            spawnID = 7;
        }
        // StageMgr.Me must exist here; no enemies are spawned while a stage is playing.
        if (StageMgr.Me.FlagPlaying) return;
        
        // A drag that starts outside the UI records its world start point. On release, a nonzero
        // drag offset gives the end point, and both are passed to AddEnemy with the current
        // spawnID. A tap without movement spawns nothing.
        if (!TalroDor.InputMgr.FlagTouchedInUI && TalroDor.InputMgr.SecStep(0) == TalroDor.TouchStep.FirstDown)
        {
            spawnPos = GD.GetHitWorldPt(myCamera.CameraObj, bbox, TalroDor.InputMgr.SecFirstPos(0));
        }
        if (!TalroDor.InputMgr.FlagTouchedInUI && TalroDor.InputMgr.SecStep(0) == TalroDor.TouchStep.LastUp)
        {
            if (TalroDor.InputMgr.SecOffsetVector(0) != Vector3.zero)
            {
                highPos = GD.GetHitWorldPt(myCamera.CameraObj, bbox, TalroDor.InputMgr.SecNowPos(0));
                StageMgr.Me.AddEnemy(spawnID, spawnPos, highPos);
            }
        }
    }

    public void HideAllPanel()
    {
        UiMgr.Me.HideAllPage();
    }

    /// <summary>
    /// Converts a zero-based choice into spawnID, so 0 gives 1 and 6 gives 7.
    /// </summary>
    public int SpawnID { set { spawnID = value + 1; } }

    /// <summary>
    /// Uses Cam directly rather than myCamera and returns the point where the ray meets scrBox.
    /// </summary>
    public Vector3 GetTouchScrPt(Vector3 mPos)
    {
        Ray ray = Cam.ScreenPointToRay(mPos);
        float dis;
        scrBox.IntersectRay(ray, out dis);
        return ray.GetPoint(dis);
    }
    public Ray GetTouchRay(Vector3 mPos)
    {
        return Cam.ScreenPointToRay(mPos);
    }

    public void LoadStage(int index)
    {
        StageMgr.Me.LoadStage(index);
    }
    /// <summary>
    /// The as cast passes null to StageMgr for any Chara that is not an Enemy.
    /// </summary>
    public void RemoveEnemy(Chara eb)
    {
        StageMgr.Me.RemoveEnemy(eb as Enemy);
    }
    public BulletObj AddBullet(Vector3 from, Vector3 to, int bType, int atk)
    {
        return StageMgr.Me.bulletMgr.AddBullet(from,to,bType,atk);
    }

    /// <summary>
    /// InfoTitle is created only when absent and is always locked. Main is added on top, and the
    /// sign-in page is added exclusively when PlayerInfo asks for it.
    /// </summary>
    public void ToMainPage()
    {
        
        UiMgr.Me.HideAllPage();
        if (PageInfoTitle.Me == null)
        {
            UiMgr.Me.ShowPage(PageTypes.InfoTitle, PageShiftType.CloseAll);
        }
        PageInfoTitle.Me.FlagLock = true;
        UiMgr.Me.ShowPage(PageTypes.Main, PageShiftType.Add);
        if (PlayerInfo.Me.FlagShowSign)
        {
            UiMgr.Me.ShowPage(PageTypes.Signin, PageShiftType.AddExclusive);
        }
    }
    public void GameOver(int result)
    {
        StageMgr.Me.GameOver(result);
    }
    public int GameResult { get { return StageMgr.Me.GameResult; } }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the music is track 2 or 3.
    /// </summary>
    public void ToGamePage(int Level)
    {
        SoundMnger.Me.PlayBGM(2 + Random.Range(0, 2), 1);

      
        PageInfoTitle.Me.FlagLock = false;
        UiMgr.Me.ShowPage(PageTypes.Battle, PageShiftType.CloseAll);

        // Instantiate runs before LoadStage, so StageMgr.Me exists when LoadStage is called.
        Instantiate(StageMgrObj);

        StageMgr.Me.LoadStage(Level);
    }
    /// <summary>
    /// The InfoTitle lock is set only when the title is created here.
    /// </summary>
    public void ToMapPage()
    {
        SoundMnger.Me.PlayBGM(1, 1);

        UiMgr.Me.HideAllPage();
        if (PageInfoTitle.Me == null)
        {
            UiMgr.Me.ShowPage(PageTypes.InfoTitle, PageShiftType.Add);
            PageInfoTitle.Me.FlagLock = true;
        }
        // Rewards apply once per win because GameResult is reset to 0 first. When NowCharaGainExp
        // returns true, FlagScripting is set, which holds DoEvents until a caller clears it.
        if (StageMgr.Me != null && StageMgr.Me.GameResult >= (int)GameOverType.Win)
        {
            StageMgr.Me.GameResult = 0;
            PlayerInfo.Me.Money += PageResult.Me.gainMoney;
            if (PlayerInfo.Me.NowCharaGainExp(PageResult.Me.gainExp))
            {
                FlagScripting = true;
            }
        }

        UiMgr.Me.ShowPage(PageTypes.Map, PageShiftType.Add);

        // The actions table is rebuilt on every visit to the map, so its handlers bind to the
        // current MapEvent.Me and PlayerInfo.Me.
        InitActionList();
    }

    public Enemy SelectEnemy { get { return StageMgr.Me.SelectEnemy; } }
    
    List<GameEvent> eventList = new List<GameEvent>();
    /// <summary>
    /// Replacing the queue also arms the node menu, which DoEvents shows once the new queue has
    /// drained.
    /// </summary>
    public List<GameEvent> EventList { set { eventList = value; flagShowNodeMenu = true; } }



    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each EventEnum may appear only once. An event
    /// whose Do has no entry throws KeyNotFoundException in DoEvents.
    /// </summary>
    private Dictionary<EventEnum, DoLogic> actions;
    delegate void DoLogic(int[] para);
    private void InitActionList()
    {
        actions = new Dictionary<EventEnum, DoLogic>();
        actions.Add(EventEnum.OpenNode,new DoLogic(MapEvent.Me.ShowNode));
        actions.Add(EventEnum.OpenWay, new DoLogic(MapEvent.Me.ShowLine));
        actions.Add(EventEnum.ShopWeapon, new DoLogic(MapEvent.Me.ShopAddWeapon));
        actions.Add(EventEnum.Talk,new DoLogic(MapEvent.Me.Talk));
        actions.Add(EventEnum.GetItem,new DoLogic(PlayerInfo.Me.GainItem));
        actions.Add(EventEnum.GetWeapon, new DoLogic(PlayerInfo.Me.GainWeapon));
        actions.Add(EventEnum.GetSkill, new DoLogic(PlayerInfo.Me.AddNewSkill));
        actions.Add(EventEnum.CloseNode, new DoLogic(MapEvent.Me.HideNode));
        actions.Add(EventEnum.CloseWay, new DoLogic(MapEvent.Me.CloseLine));
        actions.Add(EventEnum.ShowParticle, new DoLogic(MapEvent.Me.ShowMapParticle));
        actions.Add(EventEnum.HideParticle, new DoLogic(MapEvent.Me.HideMapParticle));
        actions.Add(EventEnum.LanAwake, new DoLogic(PlayerInfo.Me.LanAwake));
        actions.Add(EventEnum.LostMoney, new DoLogic(PlayerInfo.Me.LostMoney));
        actions.Add(EventEnum.LostItem, new DoLogic(PlayerInfo.Me.LostItem));
        actions.Add(EventEnum.ShopItem, new DoLogic(MapEvent.Me.ShopAddItem));
        actions.Add(EventEnum.TeleportTo, new DoLogic(MapEvent.Me.TeleportTo));
        actions.Add(EventEnum.AddSkillSlot, new DoLogic(PlayerInfo.Me.AddNewSkillSlot));
    }

    /// <summary>
    /// DoEvents sets this before each action; nothing in this class sets it back to false, so the
    /// queue waits until a caller does.
    /// </summary>
    private bool flagScripting;
    public bool FlagScripting { get { return flagScripting; } set { flagScripting = value; } }
    

    bool flagShowNodeMenu;
    public bool FlagShowNodeMenu{set{flagShowNodeMenu = value;}}
    /// <summary>
    /// Only the head event is examined. It is removed whether or not its condition holds, so a
    /// failed event is dropped and never retried. For a queue [A with a false condition, B with a
    /// true one], frame one drops A and frame two runs B.
    /// </summary>
    private void DoEvents()
    {
        if (eventList.Count > 0 && (!FlagScripting))
        {
            bool flagdo = PlayerInfo.Me.CheckCondition(eventList[0].CheckCondition);
            if (flagdo)
            {
                FlagScripting = true;
                Debug.Log("Scrip do : --------" + eventList[0].Do + "  -------- paras: " + eventList[0].p1);
                // GD.GetParas turns the p1 text into the int arguments. A non-repeating event is
                // marked complete right after its action starts.
                actions[eventList[0].Do].Invoke(GD.GetParas(eventList[0].p1).ToArray());
                if (!eventList[0].FlagRepeat)
                {
                    PlayerInfo.Me.CompleteEvent(eventList[0].NodeID, eventList[0].ID);
                }
            }
            eventList.RemoveAt(0);
        }
        // Shown once: flagShowNodeMenu is cleared here and re-armed only by the EventList or
        // FlagShowNodeMenu setters.
        if (eventList.Count == 0 && (!flagScripting) && flagShowNodeMenu)
        {
            MapEvent.Me.ShowNodeMenu();
            flagShowNodeMenu = false;
        }
    }
}
