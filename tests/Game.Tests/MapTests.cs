/*
 * Plays the map by scripted GameRun commands and checks what they leave in PlayerInfo, MapEvent,
 * GameMgr and the page list. The helpers build on each other. Touch turns a node's UI position
 * into a screen touch. Settle answers talks and gain popups and waits while anything is still
 * pending. Go is Touch followed by Settle. Won stands in for a finished battle and goes back to
 * the map. Ran pulls the node events that ran out of the printed text. ToVillage2 chains these to
 * reach node 5, which several tests start from, and each test ends by checking that
 * Engine.ExceptionCount is still zero.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TalroDor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The map jobs through the map as player/ builds it: J11 travel and node menus, J12 node events,
// J13 talk, J14 village shop, J15 stage briefing, J18 mop-up, the guide's map steps (J19), the
// return to the main page and the save of the map. Map of data/data.sql: 0 S1Village1 - 1 S1Level1
// - 2 S1Level2 - 5 S1Village2 (shop) - 3 S1Level3 - 4 S1Boss; ways 0:0-1 1:1-2 2:2-5 3:3-5 4:3-4.
public class MapTests
{
    /// <summary>A player past the guide (its first battle), on the map at S1Village1.</summary>
    static GameRun OnMap()
    {
        GameRun game = GameRun.Returning();
        // The wait lets the map page open before any test touches a node or reads MapEvent.Me.
        game.Run("tap GameBtn", "wait 30");
        return game;
    }

    /// <summary>A touch on the screen where the node is.</summary>
    static string Touch(GameRun game, int node)
    {
        // The node's UI position is shifted by (960, 540) to make the touch point: a node at UI
        // (-200, 100) is touched at (760, 640).
        Vector3 ui = MapEvent.Me.GetNodeUiPosition(node);
        return game.Run("touch " + (ui.x + 960f) + " " + (ui.y + 540f));
    }

    /// <summary>A touch on the node, then what its events open answered (a talk read to its end,
    /// a gain popup closed once it can be) until the walk and the events are done.</summary>
    static string Go(GameRun game, int node)
    {
        // Touch's output comes first so that Ran also sees events printed while the walk begins.
        return Touch(game, node) + Settle(game);
    }

    /// <summary>
    /// Runs at most 200 rounds and reads the top page each round. A talk gets a Next tap, and a
    /// gain popup gets a Gain tap once its button is interactable. Otherwise it waits 5 while a
    /// locked popup, a walk (FlagLinking), a running script, queued GameMgr events or a pending
    /// node menu remain. It stops at the first round where none of these holds, so on an idle map
    /// it returns "" at once.
    /// </summary>
    static string Settle(GameRun game)
    {
        string printed = "";
        for (int i = 0; i < 200; i++)
        {
            // The StartsWith checks expect the top page as the first line of Pages(), indented by
            // two spaces.
            string top = game.Pages();
            if (top.StartsWith("  Talk")) printed += game.Run("tap Next");
            else if (top.StartsWith("  Gain") && PageGain.Me.GetComponent<Button>().interactable) printed += game.Run("tap Gain");
            else if (top.StartsWith("  Gain") || MapEvent.Me.FlagLinking || GameMgr.Me.FlagScripting || game.Show<int>("GameMgr.Me.eventList.Count") > 0
                || game.Show<bool>("GameMgr.Me.flagShowNodeMenu")) printed += game.Run("wait 5");
            else break;
        }
        return printed;
    }

    /// <summary>What a battle won with these stars at the player's node leaves for the map:
    /// StageMgr's LevelStart, PageResult's SetLevelScore, then GoMainPage's ToMapPage.</summary>
    static string Won(GameRun game, int stars)
    {
        // The level comes from the node the player stands on, so Won only makes sense after Go has
        // walked to a level node; with 2 stars the score is int2(200, 2).
        int level = PlayerInfo.Me.PosNode.LevelID;
        PlayerInfo.Me.LevelStart(level);
        PlayerInfo.Me.SetLevelScore(level, new int2(stars * 100, stars));
        // Everything printed so far stays in game.Output, so only the part after this length is
        // returned.
        int start = game.Output.Length;
        GameMgr.Me.ToMapPage();
        game.Run("wait 1");
        // Settle then answers what the won stage triggers on the map, for example "OpenNode
        // 2|OpenWay 1" after S1Level1.
        return game.Output.Substring(start) + Settle(game);
    }

    /// <summary>The node events that ran, "Action P1" each, from what GameMgr printed.</summary>
    static string Ran(string printed)
    {
        List<string> ran = new List<string>();
        // Group 1 is the action name and group 2 its parameter text; the line "Scrip do :
        // --------Talk  -------- paras: 2" becomes "Talk 2", and Trim drops the space when there
        // are no parameters.
        foreach (Match m in Regex.Matches(printed, "Scrip do : --------(\\w+)  -------- paras: (.*)"))
        {
            ran.Add((m.Groups[1].Value + " " + m.Groups[2].Value).Trim());
        }
        // Joins the events with "|" and gives "" when none ran.
        return string.Join("|", ran);
    }

    /// <summary>S1Level1 won, S1Level2 reached and won, then S1Village2 reached.</summary>
    static string ToVillage2(GameRun game)
    {
        Go(game, 1);
        // Winning S1Level1 opens node 2 and way 1, which the next Go needs in order to reach node
        // 2.
        Won(game, 2);
        Go(game, 2);
        Won(game, 2);
        // Only the last Go's output is returned, so Ran of the result lists node 5's arrival
        // events alone.
        return Go(game, 5);
    }

    /// <summary>
    /// The camera, a refused touch, a walk to node 1 with its briefing, a village menu and leaving
    /// to the main page.
    /// </summary>
    [Fact]
    public void ATouchWalksOverOpenWaysToAShownNodeAndOpensItsMenuAndBackMainLeavesTheMap()
    {
        using (GameRun game = OnMap())
        {
            Assert.Equal(0, PlayerInfo.Me.PosNode.ID);
            Vector3 cam = GameMgr.Me.NowCamPos;
            // A drag from (900, 540) to (1200, 700) must raise both camera coordinates and must
            // not count as a touch on a node.
            game.Run("drag 900 540 1200 700", "wait 10");
            Assert.True(GameMgr.Me.NowCamPos.x > cam.x && GameMgr.Me.NowCamPos.y > cam.y);
            Assert.Equal(0, PlayerInfo.Me.PosNode.ID);

            // S1Level2 is hidden and no open way leads there yet.
            Go(game, 2);
            // No way reaches hidden node 2, so the player stays on node 0 and the map stays on
            // top.
            Assert.Equal(0, PlayerInfo.Me.PosNode.ID);
            Assert.StartsWith("  Map", game.Pages());

            Touch(game, 1);
            // Without Settle, the short wait catches MapEvent mid-walk with FlagLinking set;
            // Settle then waits until it clears.
            game.Run("wait 2");
            Assert.True(MapEvent.Me.FlagLinking);
            Settle(game);
            Assert.Equal("S1Level1", PlayerInfo.Me.PosNodeName);
            Assert.StartsWith("  LevelInfo", game.Pages());

            game.Run("tap Close");
            Go(game, 0);
            Assert.StartsWith("  Village", game.Pages());
            Assert.Equal("山脚下的小村子。\n村长在等你回来。", game.Show<string>("UiMgr.Me.NowPage.descTxt.text"));
            Assert.False(game.Show<bool>("UiMgr.Me.NowPage.shopBtn.activeSelf"));
            // Two node menus have been shown so far: node 1's briefing and node 0's village.
            Assert.Equal(2, MapEvent.Me.NodeMenuShowCt);

            // CloseMe shuts the village page and BackMain leaves the map, so the page list no
            // longer holds Map.
            game.Run("tap CloseMe", "tap BackMain", "wait 2");
            Assert.StartsWith("  Main", game.Pages());
            Assert.DoesNotContain("Map", game.Pages());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void ArrivalEventsRunWhenTheirConditionsPassAndOnceDoneNotAgain()
    {
        using (GameRun game = OnMap())
        {
            Go(game, 1);
            game.Run("tap Close");
            // The elder waits for a star on S1Level1; S1Boss, not played yet, has none either.
            Assert.Equal("", Ran(Go(game, 0)));
            // The condition is checked directly, outside any event, and is false on its own as
            // well.
            Assert.False(PlayerInfo.Me.CheckCondition(new[] { new OCondition("2,4,3,1") }));
            Assert.StartsWith("  Village", game.Pages());
            game.Run("tap CloseMe");
            Go(game, 1);
            // Two stars on S1Level1 let node 1's events run, and with no talk among them the map
            // ends on top.
            Assert.Equal("OpenNode 2|OpenWay 1", Ran(Won(game, 2)));
            Assert.StartsWith("  Map", game.Pages());

            // The gift wants 50 coins: it is left out, not done.
            PlayerInfo.Me.Money = 40;
            // With 40 coins only the talk runs; the gift event is skipped but not recorded as
            // done, so it can still run on a later arrival.
            Assert.Equal("Talk 2", Ran(Go(game, 2)));
            Assert.StartsWith("  LevelInfo", game.Pages());
            game.Run("tap Close");
            PlayerInfo.Me.Money = 100;
            // With 100 coins the gift runs and the talk, already done, does not come again.
            Assert.Equal("GetItem 1000,1001", Ran(Go(game, 2)));
            Assert.Equal(1, PlayerInfo.Me.GetItemCt(1001));
            game.Run("tap Close");

            // The elder's talk runs now that S1Level1 has a star; the second arrival runs nothing
            // because the event is recorded as done.
            Assert.Equal("Talk 1", Ran(Go(game, 0)));
            game.Run("tap CloseMe");
            Assert.Equal("", Ran(Go(game, 0)));
            Assert.StartsWith("  Village", game.Pages());
            // Keyed by node, each holding the events done there: two on node 1, two on node 2 and
            // one on node 0.
            Assert.Equal("{1:[2, 3], 2:[4, 5], 0:[1]}", Player.Format(game.Show<object>("PlayerInfo.Me.completeEventList")));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    /// <summary>
    /// Runs every event kind of the map, from the first arrival at S1Village2 through the boss and
    /// back.
    /// </summary>
    [Fact]
    public void EveryEventKindOfTheMapDoesItsPartOnItsNode()
    {
        using (GameRun game = OnMap())
        {
            // Master (Lv 2), slot (a node menu shown before) and awake (a boss event done) wait.
            Assert.Equal("Talk 3|ShopWeapon 2,3|ShopItem 1000,1002,1003|OpenNode 3|OpenWay 3|ShowParticle 1", Ran(ToVillage2(game)));
            // That first arrival ran the talk, both shop lists, opened node 3 and way 3 and showed
            // particle 1.
            game.Run("tap CloseMe");
            // The shop lists come again on every arrival; the menu shown lets the slot in.
            Assert.Equal("ShopWeapon 2,3|ShopItem 1000,1002,1003|AddSkillSlot 1", Ran(Go(game, 5)));
            // The AddSkillSlot 1 event leaves two slots, each -1.
            Assert.Equal(new List<int> { -1, -1 }, PlayerInfo.Me.GetSkillSlotInfo());
            // the count is its parameter: two more slots
            PlayerInfo.Me.AddNewSkillSlot(new[] { 2 });
            Assert.Equal(new List<int> { -1, -1, -1, -1 }, PlayerInfo.Me.GetSkillSlotInfo());
            game.Run("tap CloseMe");

            Assert.Equal("Talk 4|LostMoney 30|LostItem 1", Ran(Go(game, 3)));
            // Node 3's arrival leaves Money at 70 and 4 of item 1.
            Assert.Equal(70, PlayerInfo.Me.Money);
            Assert.Equal(4, PlayerInfo.Me.GetItemCt(1));
            // Three stars on S1Level3 open the boss node and its way.
            Assert.Equal("OpenNode 4|OpenWay 4", Ran(Won(game, 3)));
            Assert.Equal("Talk 5", Ran(Go(game, 4)));
            // Winning the boss runs a chain that ends with TeleportTo 0 and Talk 1, so the player
            // lands on node 0 with the village open; GetWeapon 4 puts weapon 4 third in
            // PlayerWeapons.
            Assert.Equal("Talk 6|GetWeapon 4|HideParticle 1|CloseWay 4|CloseNode 4|TeleportTo 0|Talk 1", Ran(Won(game, 3)));
            Assert.Equal(0, PlayerInfo.Me.PosNode.ID);
            Assert.StartsWith("  Village", game.Pages());
            Assert.Equal(4, PlayerInfo.Me.PlayerWeapons[2].ID);
            game.Run("tap CloseMe");

            // S1Boss is closed, with its way.
            Go(game, 3);
            game.Run("tap Close");
            Go(game, 4);
            // Going to node 4 leaves the player on node 3, because CloseWay 4 and CloseNode 4
            // removed the route.
            Assert.Equal(3, PlayerInfo.Me.PosNode.ID);

            // The 100 experience lets the Lv 2 condition at node 5 pass, and the wait and CloseMe
            // clear the screen before walking there.
            PlayerInfo.Me.NowCharaGainExp(100);
            game.Run("wait 60", "tap CloseMe");
            // GetSkill and LanAwake now run on node 5 as well, the latter because a boss event is
            // done.
            Assert.Equal("ShopWeapon 2,3|ShopItem 1000,1002,1003|GetSkill 5001,5003|LanAwake", Ran(Go(game, 5)));
            Assert.True(PlayerInfo.Me.GetSkillList().ContainsKey(5003));
            Assert.True(PlayerInfo.Me.LanAwaked);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    /// <summary>
    /// Typing, finishing and stepping through the scout's talk on node 2, and the event that
    /// follows it.
    /// </summary>
    [Fact]
    public void ATalkTypesItsLinesNextFinishesALineThenMovesOnAndTheLastOneEndsTheScript()
    {
        using (GameRun game = OnMap())
        {
            Go(game, 1);
            Won(game, 2);
            // A plain Touch and wait, without Settle, so the talk stays open for the taps below.
            Touch(game, 2);
            game.Run("wait 20");
            Assert.StartsWith("  Talk", game.Pages());
            PageTalk talk = PageTalk.Me;
            Assert.Equal("斥候", talk.name.text);
            Assert.NotEqual("竹林里有忍者埋伏。", talk.msg.text);
            // The first line is still typing, so its text is incomplete and the next pointer is
            // hidden.
            Assert.False(talk.nextPointer.activeSelf);

            // The first Next only finishes the typed line and shows the pointer; it does not move
            // on.
            game.Run("tap Next");
            Assert.Equal("竹林里有忍者埋伏。", talk.msg.text);
            Assert.True(talk.nextPointer.activeSelf);
            game.Run("tap Next", "tap Next", "tap Next", "tap Next");
            Assert.Equal("岚", talk.name.text);
            Assert.Same(ResPool.Me.CharaIcons[0], talk.portrail.sprite);
            Assert.Equal("多谢。", talk.msg.text);
            // The last line is shown but the script is still running until it is tapped.
            Assert.True(GameMgr.Me.FlagScripting);

            // The last Next closes the talk and the node's next event, GetItem, runs.
            Assert.Contains("Scrip do : --------GetItem", game.Run("tap Next", "wait 2"));
            Assert.DoesNotContain("Talk", game.Pages());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheVillageShopSellsAWeaponForDiamondsAndAnItemForCoinsAndRefusesWhatCantBePaid()
    {
        using (GameRun game = OnMap())
        {
            // The village shop button shows only on S1Village2, after the events that fill the
            // shop lists.
            ToVillage2(game);
            game.Run("tap ShowVillageShop");
            Assert.StartsWith("  VillageShop", game.Pages());
            WeaponShower shower = ((PageVillageShop)UiMgr.Me.NowPage).wpShower;

            game.Run("tap IconButton#1");
            Assert.Equal("铁甲刀", shower.weaponName.text);
            // Item 1 of the shop is a weapon priced at 20.
            Assert.Equal("20", shower.enhanceActionBtn.moneyNum.text);
            Assert.Equal("买入", shower.enhanceActionBtn.enhanceText.text);
            game.Run("tap EnhanceBtn", "wait 60", "tap Gain");
            // The weapon costs diamonds, so buying it leaves Diamond at 80 and the new weapon
            // third in PlayerWeapons.
            Assert.Equal(80, PlayerInfo.Me.Diamond);
            Assert.Equal(3, PlayerInfo.Me.PlayerWeapons[2].ID);

            // 300 coins for 疾风刃, with 100.
            game.Run("tap IconButton#0", "tap EnhanceBtn");
            // A purchase that can't be paid only shows an overlay text, and WeaponCount stays at
            // 3.
            Assert.Equal("金币不足", UiMgr.Me.overlayTm.GetComponentInChildren<InfoTxt>().txt.text);
            Assert.Equal(3, PlayerInfo.Me.WeaponCount);

            game.Run("tap IconButton#2", "tap EnhanceBtn", "wait 60", "tap Gain");
            // Item 2 is paid for in coins, which leaves Money at 50 and two of item 1000; the shop
            // stays open for more purchases.
            Assert.Equal(50, PlayerInfo.Me.Money);
            Assert.Equal(2, PlayerInfo.Me.GetItemCt(1000));
            Assert.StartsWith("  VillageShop", game.Pages());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheBriefingTakesThePickedBoostsIntoTheBattleAndWantsAnActionPoint()
    {
        using (GameRun game = OnMap())
        {
            Go(game, 1);
            Won(game, 2);
            Go(game, 2);
            PageLevelInfo info = PageLevelInfo.Me;
            Assert.Equal("在体力消耗完前击杀{0}名敌人", info.LevelDesc.text);
            Assert.Equal("15", info.ReqAtkValue.text);
            // atk is read before any pick, so the boost below is measured from it.
            int atk = PlayerInfo.Me.NowAtkValue;

            // 大攻击丸 (1001) puts 攻击丸 (1000) back.
            game.Run("tap IconButton#0", "wait 30", "tap IconButton#1", "wait 30");
            // Picking 1001 after 1000 leaves only 1001 picked.
            Assert.Equal(new[] { 1001 }, info.itemPicked);
            // The boost multiplies attack by 1.5 and rounds down: 15 gives 22.
            Assert.Equal(Mathf.FloorToInt(atk * 1.5f), PlayerInfo.Me.NowAtkValue);
            Assert.Equal(PlayerInfo.Me.NowAtkValue.ToString(), info.NowAtkValue.text);

            PlayerInfo.Me.ActionPt = 0;
            // With no action point the start is refused with an overlay text and the briefing
            // stays open.
            game.Run("tap startLevelBtn");
            Assert.Equal("我需要休息一会", UiMgr.Me.overlayTm.GetComponentInChildren<InfoTxt>().txt.text);
            Assert.StartsWith("  LevelInfo", game.Pages());
            PlayerInfo.Me.ActionPt = 1;
            game.Run("tap startLevelBtn");
            Assert.Contains("[Loading(Clone)]", game.Pages());
            // The start uses up the picked 1001, while the 1000 put back stays in the bag.
            Assert.Equal(0, PlayerInfo.Me.GetItemCt(1001));
            Assert.Equal(1, PlayerInfo.Me.GetItemCt(1000));
            // livenessList[2] counts the stage start, and node 2 stops counting as new.
            Assert.Equal(1, PlayerInfo.Me.livenessList[2]);
            Assert.DoesNotContain(2, PlayerInfo.Me.newNodeList);
            Assert.Equal(0, Engine.ExceptionCount);
            // Loading the battle pages ends in GameMgr.ToGamePage, the battle's part.
            game.Run("wait 60");
            Assert.StartsWith("  Battle", game.Pages());
        }
    }

    /// <summary>
    /// Mop-up shows only from two stars and pays a stage's reward without a battle.
    /// </summary>
    [Fact]
    public void AStageOfTwoOrMoreStarsCanBeMoppedUpForItsRewardAndAnActionPoint()
    {
        using (GameRun game = OnMap())
        {
            Go(game, 1);
            // With no score on S1Level1 the mop button is hidden.
            Assert.False(PageLevelInfo.Me.mopLevelBtn.gameObject.activeSelf);
            game.Run("tap Close");
            // A score of 300 with 2 stars is enough to show the mop button.
            PlayerInfo.Me.SetLevelScore(1, new int2(300, 2));
            Go(game, 1);
            PageLevelInfo info = PageLevelInfo.Me;
            Assert.True(info.Stars[1].activeSelf && !info.Stars[2].activeSelf);

            game.Run("tap mopLevelBtn", "wait 60");
            PageMopResult mop = UiMgr.Me.mountTm.GetComponentInChildren<PageMopResult>();
            Assert.Equal("100", mop.stageExp.num.numTex.text);
            Assert.Equal("50", mop.stageMoney.num.numTex.text);
            // The mop pays 100 experience and 50 coins, bringing Money to 150, and takes one
            // action point, leaving 9.
            Assert.Equal(150, PlayerInfo.Me.Money);
            Assert.Equal(100, PlayerInfo.Me.NowCharaExp());
            Assert.Equal(9, PlayerInfo.Me.ActionPt);
            // livenessList[5] counts the mop-up.
            Assert.Equal(1, PlayerInfo.Me.livenessList[5]);
            game.Run("tap ConfirmBtn");
            Assert.DoesNotContain("MopResult", game.Pages());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void AQuitKeepsTheMapStateForTheNextStart()
    {
        // Each command prints one part of the map state, so the saved text can be compared whole
        // after the restart.
        string[] state = { "show PlayerInfo.Me.PosNodeName", "show PlayerInfo.Me.NodeStateList", "show PlayerInfo.Me.LineStateList",
            "show PlayerInfo.Me.ParticleStateList", "show PlayerInfo.Me.newNodeList", "show PlayerInfo.Me.completeEventList" };
        using (GameRun game = OnMap())
        {
            ToVillage2(game);
            string saved = game.Run(state);
            game.Run("quit");
            // Using the first run's Dir makes the second run load the save written by the quit.
            using (GameRun again = new GameRun(game.Dir))
            {
                again.ToMain().Run("tap GameBtn", "wait 30");
                Assert.Equal(saved, again.Run(state));
                Assert.Contains("S1Village2", saved);
                Assert.Equal(5, PlayerInfo.Me.PosNode.ID);
                // The map rebuilds an EfxBeacon under MapEvent from the loaded state.
                Assert.NotNull(MapEvent.Me.transform.Find("EfxBeacon(Clone)"));
                // Node 3's events, not done before the quit, still run after the reload.
                Assert.Equal("Talk 4|LostMoney 30|LostItem 1", Ran(Go(again, 3)));
                Assert.Equal(0, Engine.ExceptionCount);
            }
        }
    }

    /// <summary>
    /// A new player's guide points at node 1, leads the walk there and starts the battle from the
    /// briefing.
    /// </summary>
    [Fact]
    public void TheGuidePointsAtNode1WalksThereAndStartsItsBattleFromTheBriefing()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain().Run("tap GameBtn", "wait 30");
            PageGuide guide = PageGuide.Me;
            // The guide's circle sits at node 1's UI position, the same point Touch uses.
            Assert.Equal(MapEvent.Me.GetNodeUiPosition(1), guide.Circle.transform.localPosition);
            Touch(game, 1);
            game.Run("wait 30");
            // A touch on the node itself does not move the player while the guide is up; only the
            // guide's OnClick does.
            Assert.Equal(0, PlayerInfo.Me.PosNode.ID);

            game.Run("tap OnClick", "wait 30");
            Assert.Equal(1, PlayerInfo.Me.PosNode.ID);
            Assert.StartsWith("  LevelInfo", game.Pages());

            // The second OnClick, on the briefing, starts loading the battle.
            game.Run("tap OnClick");
            Assert.Contains("[Loading(Clone)]", game.Pages());
            Assert.Equal(0, Engine.ExceptionCount);
            game.Run("wait 60");
            Assert.Contains("  Battle", game.Pages());
        }
    }
}
