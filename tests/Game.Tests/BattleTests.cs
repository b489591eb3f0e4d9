using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// J16 battle and J17 level-up after a won battle, through the stage as player/ builds it: a
// returning player (past the tutorial) goes over the map to node 1's briefing and starts Stage1
// with its start button; Stage1 sends BlueNinjas at frames 30 (to 3,1), 60 (5,2), 190 (0,-0.8),
// 200 (3,-0.8) and 300 (3,2), each hovering there about 25 frames after 45 frames of flight.
public class BattleTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>The map, node 1 and its briefing, then the start button; for another stage the
    /// player is put on its node before the start.</summary>
    internal static void Fight(GameRun game, int node)
    {
        if (PageMap.Me == null) game.Run("tap GameBtn", "wait 30");
        Vector3 ui = MapEvent.Me.GetNodeUiPosition(1);
        game.Run("touch " + (ui.x + 960f) + " " + (ui.y + 540f), "wait 30");
        if (node != 1)
        {
            PlayerInfo.Me.PosNode = ((Dictionary<int, MapNode>)typeof(MapEvent).GetField("nodes", Private).GetValue(MapEvent.Me))[node];
        }
        Assert.Contains("LevelInfo", game.Pages());
        game.Run("tap startLevelBtn");
        Until(game, 1);
    }

    internal static void Until(GameRun game, int frame)
    {
        for (int i = 0; i < 3000 && (StageMgr.Me == null || StageMgr.Me.NowFrame < frame); i++) game.Run("wait 1");
    }

    /// <summary>The screen point of a point of the battle plane (z = 15).</summary>
    internal static string At(float x, float y)
    {
        Vector3 v = GameMgr.Me.CamObj.WorldToViewportPoint(new Vector3(x, y, 15f));
        return (v.x * 1920f) + " " + (v.y * 1080f);
    }

    static string Swipe(float x1, float y1, float x2, float y2)
    {
        return "drag " + At(x1, y1) + " " + At(x2, y2);
    }

    internal static T Field<T>(object o, string name)
    {
        for (System.Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Private | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new System.ArgumentException(name);
    }

    static int PlayerHp
    {
        get { return Field<int[]>(PlayerCharaV2.Me, "data")[0]; }
    }

    internal static Dictionary<int, List<Enemy>> Enemies
    {
        get { return Field<Dictionary<int, List<Enemy>>>(StageMgr.Me, "enemyList"); }
    }

    /// <summary>Gui (type 3), spawned by the stage's own spawn action on the battle plane.</summary>
    static Enemy SpawnGui()
    {
        DataTransfer.StageAction spawn = new DataTransfer.StageAction();
        spawn.ID = 99;
        spawn.TypeCode = 3;
        spawn.HighPt = new Vector3(0f, -1f, 15f);
        StageMgr.Me.SpawnEnemy(spawn);
        return Enemies[3][0];
    }

    [Fact]
    public void TheTutorialsDemoSlashesKillOneNinjaThenTwoAtOnceAndTheStageIsWon()
    {
        using (GameRun game = new GameRun())
        {
            // the map guide to node 1's briefing and its start, then a tap for each guide step
            game.ToMain().Run("tap OnClick", "wait 30", "tap OnClick", "wait 30", "tap OnClick", "wait 60");
            for (int i = 0; i < 30 && PageGuide.Me.NowStep != GuideStep.GuideDemoDoubleKill; i++) game.Run("tap OnClick", "wait 30");
            Assert.Equal(250, StageMgr.Me.NowFrame);
            Assert.Equal(1, StageMgr.Me.KillCounter);
            game.Run("tap OnClick", "wait 20");
            Assert.Equal(3, StageMgr.Me.KillCounter);
            game.Run("wait 400");
            Assert.StartsWith("  Result", game.Pages());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void ASwipeAcrossAHoveringNinjaKillsItAndCostsStamina()
    {
        using (GameRun game = GameRun.Returning())
        {
            Fight(game, 1);
            Until(game, 82);
            float stamina = Field<Vector2>(PlayerCharaV2.Me, "charaEn").x;
            game.Run(Swipe(0f, 1f, 5f, 1f));
            Assert.Equal(1, StageMgr.Me.KillCounter);
            Assert.Equal(100, StageMgr.Me.StageScore);
            Assert.Equal("1", PageBattle.Me.killItem.Num.text);
            Assert.Equal("1", PageBattle.Me.comboItem.Num.text);
            // 5 on the touch, 10 on the release, while it comes back at Recover / 1000 each 0.025 s
            float spent = stamina - Field<Vector2>(PlayerCharaV2.Me, "charaEn").x;
            Assert.InRange(spent, 15f - 9 * PlayerInfo.Me.NowStaminaRecover * 0.001f, 15f);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void ASwipeThroughTwoNinjasSlowsTimeDown()
    {
        using (GameRun game = GameRun.Returning())
        {
            Fight(game, 1);
            // the first two flew off, and their pooled bodies come back standing higher
            Until(game, 250);
            game.Run(Swipe(-2f, 1f, 5f, 1f), "wait 3");
            Assert.Equal(2, StageMgr.Me.KillCounter);
            Assert.Equal(2, StageMgr.Me.MaxCombo);
            Assert.Equal(0.5f, Time.timeScale);
            game.Run("wait 10");
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void ANinjasAttackBoxLandingOnThePlayerHurtsHimOnce()
    {
        using (GameRun game = GameRun.Returning())
        {
            Fight(game, 1);
            Until(game, 90);
            int hp = PlayerHp;
            // a tap under the ninja at (3, 1): the player stands there as its attack box opens
            game.Run("touch " + At(3f, -3f), "wait 20");
            int damage = 5 - PlayerInfo.Me.NowDefValue;
            Assert.Equal(hp - damage, PlayerHp);
            Assert.Equal((hp - damage) / (float)PlayerInfo.Me.NowMhpValue, PageBattle.Me.hpBar.Bar.fillAmount, 3);
            Assert.Equal("stGetHit", Field<CharaState>(PlayerCharaV2.Me, "nowState").ToString());
            game.Run("wait 20");
            Assert.Equal(hp - damage, PlayerHp);
        }
    }

    [Fact]
    public void TheInvincibleSkillFromTheBattlePageKeepsHitsOff()
    {
        using (GameRun game = GameRun.Returning())
        {
            PlayerInfo.Me.GetSkillList()[5001] = 1;
            PlayerInfo.Me.EquipSkill(PlayerInfo.Me.GetAllSkillList().IndexOf(5001), 0);
            Fight(game, 1);
            int hp = PlayerHp;
            game.Run("tap UseSkill(0)", "wait 30");
            GameMgr.Me.PlayerHit(50);
            Assert.Equal(hp, PlayerHp);
            Assert.True(PageBattle.Me.skillMask[0].gameObject.activeSelf);
            Assert.Equal(1, StageMgr.Me.SkillCounter);
            // 3 s of invincibility (Duration 300), then hits land again
            game.Run("wait 70");
            GameMgr.Me.PlayerHit(50);
            Assert.Equal(hp - 50 + PlayerInfo.Me.NowDefValue, PlayerHp);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void ASkillEndingLeavesAnotherSkillsEffectRunning()
    {
        using (GameRun game = GameRun.Returning())
        {
            PlayerInfo.Me.GetSkillList()[5001] = 1;
            PlayerInfo.Me.GetSkillList()[5007] = 1;
            PlayerInfo.Me.GetSkillSlotInfo().Add(-1);
            PlayerInfo.Me.EquipSkill(PlayerInfo.Me.GetAllSkillList().IndexOf(5001), 0);
            PlayerInfo.Me.EquipSkill(PlayerInfo.Me.GetAllSkillList().IndexOf(5007), 1);
            Fight(game, 1);
            // the outline for 3 s, then from 1 s on the score bonus for 5 s
            game.Run("tap UseSkill(0)", "wait 30", "tap UseSkill(1)", "wait 75");
            Assert.False(Field<bool>(PageBattle.Me, "isOutLine"));
            Assert.Equal(0.2f, Field<float>(PageBattle.Me, "skillAddition"), 3);
            game.Run("wait 90");
            Assert.Equal(0f, Field<float>(PageBattle.Me, "skillAddition"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void PauseHoldsTheStageResumeGoesOnAndQuitLosesAnActionPoint()
    {
        using (GameRun game = GameRun.Returning())
        {
            int points = PlayerInfo.Me.ActionPt;
            Fight(game, 1);
            game.Run("tap Pause");
            int frame = StageMgr.Me.NowFrame;
            game.Run("wait 30");
            Assert.StartsWith("  PauseMenu", game.Pages());
            Assert.Equal(frame, StageMgr.Me.NowFrame);
            game.Run("tap ResumeBtn", "wait 30");
            Assert.StartsWith("  Battle", game.Pages());
            Assert.True(StageMgr.Me.NowFrame > frame + 25);
            game.Run("tap Pause", "tap QuitBtn", "wait 5");
            Assert.StartsWith("  Map", game.Pages());
            Assert.Equal(points - 1, PlayerInfo.Me.ActionPt);
            Assert.Equal(1.5f, GD.GlobleSpd);
        }
    }

    [Fact]
    public void AKilledPlayerRevivesOnceThenEndsTheGameWithoutRewards()
    {
        using (GameRun game = GameRun.Returning())
        {
            int points = PlayerInfo.Me.ActionPt, money = PlayerInfo.Me.Money;
            Fight(game, 1);
            GameMgr.Me.PlayerHit(1000);
            // a second of slow motion (time scale 0.6 down to 0.3) before the revive page
            game.Run("wait 90");
            Assert.StartsWith("  Village  [Revive", game.Pages());
            game.Run("tap Revive", "wait 5");
            Assert.Equal(PlayerInfo.Me.NowMhpValue, PlayerHp);
            Assert.Equal(1f, Time.timeScale);
            game.Run("wait 60");
            GameMgr.Me.PlayerHit(1000);
            game.Run("wait 90", "tap EndGame", "wait 5");
            Assert.StartsWith("  Result", game.Pages());
            Assert.Equal(2, StageMgr.Me.GameResult);
            Assert.Equal(points - 1, PlayerInfo.Me.ActionPt);
            game.Run("tap GoMainPage", "wait 5");
            Assert.StartsWith("  Map", game.Pages());
            Assert.Equal(money, PlayerInfo.Me.Money);
            Assert.Equal(1, PlayerInfo.Me.NowCharaLv());
        }
    }

    [Fact]
    public void KillingAllFiveNinjasWinsThreeStarsAndTheRewardsLevelUpOnTheWayToTheMap()
    {
        using (GameRun game = GameRun.Returning())
        {
            int money = PlayerInfo.Me.Money;
            Fight(game, 1);
            Until(game, 82);
            game.Run(Swipe(0f, 1f, 5f, 1f));
            Until(game, 110);
            game.Run(Swipe(3f, 2f, 7f, 2f));
            Until(game, 250);
            game.Run(Swipe(-2f, 0f, 5f, 0f));
            Until(game, 350);
            game.Run(Swipe(0f, 2f, 5f, 2f));
            Assert.Equal(5, StageMgr.Me.KillCounter);
            // the stage ends a second after its 20 s, with no enemy left
            Until(game, 600);
            Assert.StartsWith("  Battle", game.Pages());
            game.Run("wait 40");
            Assert.StartsWith("  Result", game.Pages());
            Assert.Equal(13, StageMgr.Me.GameResult);
            Assert.True(PageResult.Me.stars[2].gameObject.activeSelf);
            // exp = GainExp 100 x 5 kills / 10; money = GainMoney 50 x combo 5 (all four swipes hit) / 10
            Assert.Equal(50, PageResult.Me.gainExp);
            Assert.Equal(25, PageResult.Me.gainMoney);
            // an earned star spins on a tap once the page has played in
            game.Run("wait 120");
            Quaternion still = PageResult.Me.stars[2].transform.localRotation;
            game.Run("tap AddStarRotSpd(2)");
            Assert.InRange(Vector3.Angle(still * Vector3.right, PageResult.Me.stars[2].transform.localRotation * Vector3.right), 5f, 10f);
            game.Run("tap GoMainPage", "wait 60");
            Assert.Equal(money + 25, PlayerInfo.Me.Money);
            Assert.Equal(2, PlayerInfo.Me.NowCharaLv());
            Assert.StartsWith("  LevelUp", game.Pages());
            Assert.Equal("2", PageLevelUp.Me.toLvTxt.text);
            Assert.Equal(3, PlayerInfo.Me.GetLevelScore(1).Y);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void EveryEnemyClassOfTheStagesComesOnAttacksAndShootsItsBullets()
    {
        HashSet<string> acts = new HashSet<string>();
        HashSet<int> bullets = new HashSet<int>();
        // Stage2: BlueNinja, Gui, Juli, TrashObj, GoldNinja, Lang; Stage3: Lang, KuangRe, NvRen,
        // PangDun; Stage4: Kai
        foreach (int[] stage in new[] { new[] { 2, 1350 }, new[] { 3, 900 }, new[] { 4, 600 } })
        {
            using (GameRun game = GameRun.Returning())
            {
                Fight(game, stage[0]);
                for (int f = 0; f < stage[1]; f++)
                {
                    game.Run("wait 1");
                    foreach (List<Enemy> list in Enemies.Values)
                    {
                        foreach (Enemy e in list)
                        {
                            if (e.Live) acts.Add(e.GetType().Name + " " + Field<CharaState>(e, "nowState"));
                        }
                    }
                }
                foreach (KeyValuePair<int, List<BulletObj>> kv in Field<Dictionary<int, List<BulletObj>>>(StageMgr.Me.bulletMgr, "bulletList"))
                {
                    if (kv.Value.Count > 0) bullets.Add(kv.Key);
                }
                Assert.True(PlayerHp < PlayerInfo.Me.NowMhpValue);
                Assert.Equal(0, Engine.ExceptionCount);
            }
        }
        foreach (string act in new[] { "BlueNinja stAttack1", "GoldNinja stGetIn", "Gui stAttack2", "Juli stAttack2",
            "TrashObj stIdle", "Lang stAttack1", "KuangRe stBao", "NvRen stAttack1", "PangDun stAttack1", "Kai stAttack2", "Kai stAttack3" })
        {
            Assert.Contains(act, acts);
        }
        // maces, stones, bombs, NvRen's marks and kunai, Kai's spikes
        Assert.Equal(new[] { 0, 1, 2, 3, 5, 7 }, new SortedSet<int>(bullets));
    }

    [Fact]
    public void KaisHookCatchesThePlayerAndLetsGoSoHisExitSwingBringsHimBack()
    {
        using (GameRun game = GameRun.Returning())
        {
            // Stage4's Kai: a round of grab throws at the player, then the exit (swings to the
            // left, a wait, a swing back in from the right); each released hook reels in.
            Fight(game, 4);
            bool caught = false, waited = false, back = false;
            for (int f = 0; f < 900 && !back; f++)
            {
                game.Run("wait 1");
                string s = Enemies.ContainsKey(8) ? Field<CharaState>(Enemies[8][0], "nowState").ToString() : "";
                caught |= s == "stGrabAtk";
                waited |= s == "stWait";
                back = waited && s == "stKaiSwitch";
            }
            Assert.True(caught);
            Assert.True(back);
            game.Run("wait 20");
            KaiHook hook = Field<KaiHook>(Enemies[8][0], "hookObj");
            Assert.False(hook.FlagGrabbed);
            Assert.Equal(KaiHook.StateIdle, hook.State);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void DamageIsAttackTripledOnTheWeakPointLessDefenceAndAtLeastOne()
    {
        using (GameRun game = GameRun.Returning())
        {
            Fight(game, 1);
            Enemy e = SpawnGui();
            // Gui: HP 40, Def 3 (Stage1 scales by 100 %); hits pool until GetHits takes them off
            Assert.Equal(3, e.NowDef);
            Assert.Equal(10 - 3, e.AddPreHit(10, false, Vector3.left, 1f));
            Assert.Equal(1, e.AddPreHit(2, false, Vector3.left, 1f));
            e.GetHits();
            Assert.Equal(40 - 7 - 1, Field<int[]>(e, "data")[0]);
            Assert.Equal(10 * 3 - 3, e.AddPreHit(10, true, Vector3.left, 1f));
            // the parry skill's factor scales the damage of a hit on armour
            Assert.Equal(14, e.AddPreHit(10, true, Vector3.left, 0.5f));
            e.GetHits();
            Assert.False(e.Live);
        }
    }

    [Fact]
    public void ATouchNeedsTheMoveCostAndATapWithoutASlashPaysOnlyIt()
    {
        using (GameRun game = GameRun.Returning())
        {
            Fight(game, 1);
            Until(game, 60);
            FieldInfo en = typeof(PlayerCharaV2).GetField("charaEn", Private);
            en.SetValue(PlayerCharaV2.Me, new Vector2(PlayerInfo.Me.MoveSpCost - 1, 100f));
            game.Run("touch " + At(0f, 0f));
            Assert.NotEqual("stAttack1", Field<CharaState>(PlayerCharaV2.Me, "nowState").ToString());
            Assert.True(PlayerCharaV2.Me.NowPos.x < -4f);
            en.SetValue(PlayerCharaV2.Me, new Vector2(50f, 100f));
            game.Run("touch " + At(0f, 0f));
            Assert.Equal("stAttack1", Field<CharaState>(PlayerCharaV2.Me, "nowState").ToString());
            Assert.Equal(0.5f, PlayerCharaV2.Me.NowPos.x, 3);
            // 5 for the move; the release of a tap is no slash; two frames of recovery
            Assert.Equal(50f - 5f + 2 * PlayerInfo.Me.NowStaminaRecover * 0.001f, ((Vector2)en.GetValue(PlayerCharaV2.Me)).x, 3);
        }
    }

    [Fact]
    public void AStageLeftAloneEndsAfterItsTimeOnceTheNinjasHaveFlownWithOneStar()
    {
        using (GameRun game = GameRun.Returning())
        {
            int points = PlayerInfo.Me.ActionPt;
            Fight(game, 1);
            Until(game, 620);
            Assert.StartsWith("  Battle", game.Pages());
            game.Run("wait 30");
            Assert.StartsWith("  Result", game.Pages());
            // score 0 is under Star2Score 200
            Assert.Equal(11, StageMgr.Me.GameResult);
            Assert.True(PageResult.Me.stars[0].gameObject.activeSelf);
            Assert.False(PageResult.Me.stars[1].gameObject.activeSelf);
            Assert.Equal(points, PlayerInfo.Me.ActionPt);
        }
    }

    [Fact]
    public void AShotOnGuisHandArmourKicksHimUpBeforeHeFalls()
    {
        using (GameRun game = GameRun.Returning())
        {
            Fight(game, 1);
            Gui gui = (Gui)SpawnGui();
            game.Run("wait 1");
            float y = gui.NowPos.y;
            // a slash across the armour box standing on his left hand
            Vector3 hand = gui.handsTm[0].position;
            Assert.True(gui.HitArmor(new Ray(new Vector3(hand.x - 2f, hand.y + 1f, 15f), Vector3.right), 10f, Vector3.right));
            game.Run("wait 10");
            Assert.Equal("stDef", Field<CharaState>(gui, "nowState").ToString());
            Assert.True(gui.NowPos.y > y + 0.8f);
        }
    }

    [Fact]
    public void KaisModelStaysOneAnchorOffAfterHisExitWaitAndReturn()
    {
        using (GameRun game = GameRun.Returning())
        {
            // Stage4's Kai anchors at his arm for each attack and for the exit; the model is set
            // back by that one offset, through the wait off screen and the swing back in, until
            // his next attack has anchored again.
            Fight(game, 4);
            bool waited = false, again = false;
            for (int f = 0; f < 1000 && !again; f++)
            {
                game.Run("wait 1");
                if (!Enemies.ContainsKey(8)) continue;
                Kai kai = (Kai)Enemies[8][0];
                string s = Field<CharaState>(kai, "nowState").ToString();
                waited |= s == "stWait";
                again = waited && (s == "stAttack3" || s == "stKaiMove");
                if (s == "stGetIn" || s == "stNone") continue;
                Vector3 off = kai.transform.localPosition + Field<Vector3>(kai, "anchorFix");
                Assert.True(off.magnitude < 0.01f, s + " " + off);
            }
            Assert.True(again);
        }
    }
}
