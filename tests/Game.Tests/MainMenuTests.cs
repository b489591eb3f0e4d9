/*
 * Plays each job through GameRun with tap, key and wait commands. It reads the results back
 * through Show paths, the page list and the last floating notice, and each test ends with the
 * engine's exception count at 0. Several tests quit and start a new GameRun on the same folder,
 * setting PlayerPrefs in between to give an earlier date, a finished tutorial or completed guide
 * steps. "key Equals" is the header key these tests press when later steps need more coins than a
 * new player has.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The main-menu jobs through the pages as the player builds them: J2 sign-in, J4 equipment, J5 draw,
// J6 shop, J7 character and skills, J8 setup, J9 activity, J10 packs, J17 level-up and the main-menu
// steps of the J19 tutorial. A new player has 100 coins, 100 diamonds and 10 action points.
public class MainMenuTests
{
    /// <summary>The floating notice shown last (UiMgr.ShowInfo).</summary>
    static string Info()
    {
        // The overlay's last child is the notice added most recently.
        Transform o = UiMgr.Me.overlayTm;
        return o.GetChild(o.childCount - 1).GetComponent<InfoTxt>().txt.text;
    }

    /// <summary>
    /// n copies of one tap command, for repeated enhances or steps.
    /// </summary>
    static string[] Taps(string name, int n)
    {
        return Enumerable.Repeat("tap " + name, n).ToArray();
    }

    [Fact]
    public void SignInPaysOnceADayAndANewDayPaysTheNextDayWrappingAfterSeven()
    {
        using (GameRun game = new GameRun())
        {
            // A new player opens on the sign-in page; day 1 raises Money from 100 to 300.
            Assert.Contains("Signin", game.ToMain().Pages());
            game.Run("tap GainReward", "wait 5");
            Assert.Equal(300, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(new[] { 1, 1 }, game.Show<int[]>("PlayerInfo.Me.signIn"));
            Assert.Contains("Gain", game.Pages());
            // Quitting lets the next GameRun on the same folder load this save.
            game.Run("quit");
            using (GameRun sameDay = new GameRun(game.Dir))
            {
                // On the same day the page does not open again.
                Assert.DoesNotContain("Signin", sameDay.ToMain().Pages());
                sameDay.Run("quit");
            }
            // An earlier stored date and a count of 6 make the next start a new day, the seventh.
            PlayerPrefs.SetString("s0Dt", "2020,1,1");
            PlayerPrefs.SetString("s0sign", "6,1");
            PlayerPrefs.Save();
            using (GameRun nextDay = new GameRun(game.Dir))
            {
                Assert.Contains("Signin", nextDay.ToMain().Pages());
                nextDay.Run("tap GainReward", "wait 5");
                // Day 7: 30 diamonds and item 1001; the count wraps to 0.
                Assert.Equal(new[] { 0, 1 }, nextDay.Show<int[]>("PlayerInfo.Me.signIn"));
                // 100 diamonds plus day 7's 30.
                Assert.Equal(130, nextDay.Show<int>("PlayerInfo.Me.Diamond"));
                Assert.Equal(1, nextDay.Show<Dictionary<int, int>>("PlayerInfo.Me.itemList")[1001]);
                Assert.Equal(0, Engine.ExceptionCount);
            }
        }
    }

    [Fact]
    public void AWeaponIsEquippedAndEnhancedUntilTheCoinsOrTheLevelsRunOut()
    {
        using (GameRun game = new GameRun())
        {
            // weapon 1 shows four stats, weapon 0 its attack alone
            game.ToMain().Run("tap ShowEquip", "wait 10", "tap IconButton#1");
            Assert.True(PageEquip.Me.wShower.wpForces[3].gameObject.activeSelf);
            game.Run("tap IconButton#0");
            Assert.False(PageEquip.Me.wShower.wpForces[1].gameObject.activeSelf);
            Assert.False(PageEquip.Me.wShower.wpForces[3].gameObject.activeSelf);
            game.Run("tap IconButton#1", "tap EquipItem");
            Assert.Equal(1, game.Show<int>("PlayerInfo.Me.EquipWeapon"));
            // Equipping weapon 1 sets attack to 18. Two enhances take it from Lv 1 to 3, spend all
            // 100 coins and raise attack to 22.
            Assert.Equal(18, game.Show<int>("PlayerInfo.Me.NowAtkValue"));
            game.Run("tap EnhanceItem", "tap EnhanceItem");
            Assert.Equal(3, game.Show<int>("PlayerInfo.Me.PlayerWeapons[1].Lv"));
            Assert.Equal(0, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(22, game.Show<int>("PlayerInfo.Me.NowAtkValue"));
            // Index 4 counts the two enhances; index 0 holds 20, the same as after the single
            // enhance in the activity test.
            Assert.Equal(new[] { 20, 0, 0, 0, 2, 0, 0 }, game.Show<int[]>("PlayerInfo.Me.livenessList"));

            game.Run("tap EnhanceItem");
            // With Money at 0 the third enhance only shows this notice, and the level stays 3.
            Assert.Equal("金币不足", Info());
            Assert.Equal(3, game.Show<int>("PlayerInfo.Me.PlayerWeapons[1].Lv"));

            // With the added coins, two more enhances reach Lv 5. There the label changes and the
            // button stops taking taps.
            game.Run("key Equals", "tap EnhanceItem", "tap EnhanceItem");
            Assert.Equal("满级", game.Show<string>("PageEquip.Me.wShower.enhanceActionBtn.enhanceText.text"));
            Assert.Contains("not interactable", game.Run("tap EnhanceItem"));
            Assert.Equal(5, game.Show<int>("PlayerInfo.Me.PlayerWeapons[1].Lv"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheDrawGivesWeapon9WhoseEnhanceCostsItsOwnRow()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain().Run("tap ShowEquip", "wait 10", "tap PickTab(1)", "tap ShowDraw", "wait 5");
            game.Run(Taps("NextStep", 4));
            game.Run("wait 30");
            // Four NextStep taps and a wait finish the draw: weapon 9 becomes the third weapon and
            // the Draw page closes.
            Assert.Equal(9, game.Show<int>("PlayerInfo.Me.PlayerWeapons[2].ID"));
            Assert.DoesNotContain("Draw", game.Pages());

            game.Run("key Equals", "tap PickTab(0)", "tap IconButton#2");
            // Selected through icon 2, weapon 9 shows an enhance cost of 200, and the tap takes
            // exactly that, leaving 49900.
            Assert.Equal("200", game.Show<string>("PageEquip.Me.wShower.enhanceActionBtn.moneyNum.text"));
            game.Run("tap EnhanceItem");
            Assert.Equal(2, game.Show<int>("PlayerInfo.Me.PlayerWeapons[2].Lv"));
            Assert.Equal(49900, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void EachShopTabSellsForItsCurrencyAndRefusesWhatCannotBePaid()
    {
        using (GameRun game = new GameRun())
        {
            // Tab 0: 2003 costs 500 coins, 2000 costs 10 diamonds for 5 action points.
            game.ToMain().Run("tap ShowShop", "wait 10", "tap IconButton#3", "tap Buy");
            // 2003 costs 500 against 100 coins, so it is refused and action points stay 10.
            Assert.Equal("金币不足", Info());
            Assert.Equal(10, game.Show<int>("PlayerInfo.Me.ActionPt"));
            game.Run("tap IconButton#0", "tap Buy");
            // 2000 takes diamonds from 100 to 90 and action points from 10 to 15.
            Assert.Equal(15, game.Show<int>("PlayerInfo.Me.ActionPt"));

            // Tab 1: 3002 gives 3500 coins for 50 diamonds, affordable once.
            game.Run("tap ShowTab(1)", "tap IconButton#2", "tap Buy", "tap Buy");
            // After one buy, diamonds are 90 - 50 = 40, short of a second; coins are 100 + 3500 =
            // 3600.
            Assert.Equal("钻石不足", Info());
            Assert.Equal(3600, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(40, game.Show<int>("PlayerInfo.Me.Diamond"));

            game.Run("tap ShowTab(0)", "tap IconButton#3", "tap Buy");
            // Now 2003 is affordable: 3600 - 500 = 3100 coins and 15 + 3 = 18 points.
            Assert.Equal(3100, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(18, game.Show<int>("PlayerInfo.Me.ActionPt"));

            // Tab 2, opened from the header: 4001 gives 300 diamonds for 30.
            game.Run("tap CloseMe", "wait 10", "tap ShowShop(2)", "tap IconButton#1", "tap Buy");
            // 40 - 30 + 300 = 310.
            Assert.Equal(310, game.Show<int>("PlayerInfo.Me.Diamond"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheCharacterIsPickedAndEnhancedUntilTheCoinsOrTheLevelsRunOut()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain().Run("tap ShowChara", "wait 10", "tap iconBtn", "tap PickChara", "tap EnhanceChara");
            // One enhance costs 50 of the 100 coins, the label shows 1/10, and max HP reads 110.
            Assert.Equal(0, game.Show<int>("PlayerInfo.Me.NowPickedChara"));
            Assert.Equal(50, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal("1/10", game.Show<string>("PageChara.Me.enhanceText.text"));
            Assert.Equal(110, game.Show<int>("PlayerInfo.Me.NowMhpValue"));

            game.Run("tap EnhanceChara");
            // Refused with 50 coins left, so the label keeps 1/10.
            Assert.Equal("金币不足", Info());
            Assert.Equal("1/10", game.Show<string>("PageChara.Me.enhanceText.text"));

            game.Run("key Equals");
            game.Run(Taps("EnhanceChara", 9));
            // Nine more from 1 reach the cap of 10, after which the button stops taking taps.
            Assert.Equal("10/10", game.Show<string>("PageChara.Me.enhanceText.text"));
            Assert.Contains("not interactable", game.Run("tap EnhanceChara"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheSkillTabEquipsSkillsAndEnhancesALearnedOneToItsTop()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain();
            // The skill is added through PlayerInfo before the page opens, so the tab lists it.
            PlayerInfo.Me.AddNewSkill(new[] { 5001 });
            // Icons: the two slots, then the skills 5000, 5001, ...
            game.Run("tap ShowChara", "wait 10", "tap ShowTab(1)", "tap EquipSkill", "tap IconButton#3");
            // EquipSkill was tapped before any icon, so it equipped 5000. The tap on icon 3 then
            // selects 5001, whose next level costs 200.
            Assert.Equal(new List<int> { 5000 }, game.Show<List<int>>("PlayerInfo.Me.skillSlots"));
            Assert.Equal("200", game.Show<string>("PageChara.Me.skillUpgrade.moneyNum.text"));
            game.Run("tap EnhanceSkill");
            Assert.Equal("金币不足", Info());

            game.Run("key Equals", "tap EnhanceSkill", "tap EnhanceSkill", "tap EquipSkill");
            // Two enhances take 5001 to level 3, its top, and the later EquipSkill puts 5001 in
            // place of 5000.
            Assert.Equal(3, game.Show<Dictionary<int, int>>("PlayerInfo.Me.skillLearned")[5001]);
            Assert.Equal(49400, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Contains("not interactable", game.Run("tap EnhanceSkill"));
            Assert.Equal(new List<int> { 5001 }, game.Show<List<int>>("PlayerInfo.Me.skillSlots"));
            // back to the tab: one icon a skill and a slot, as before
            game.Run("tap ShowTab(0)", "tap ShowTab(1)", "wait 1");
            // Re-entering the tab must rebuild the icons rather than add to them: still 7 in the
            // list and 2 slots.
            Assert.Equal(7, PageChara.Me.skillListRoot.GetComponentsInChildren<ItemIcon>().Length);
            Assert.Equal(2, PageChara.Me.skillSlotRoot.GetComponentsInChildren<ItemIcon>().Length);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void SoundSwitchesAreSavedAndResetSaveStartsOverWithoutAGuidePage()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain().Run("tap ShowSetup", "wait 10", "tap SwitchMusic", "tap SwitchEffect");
            // Both switches take their volume multipliers to 0.
            Assert.Equal(0f, SoundMnger.Me.BgmVolumeMultiply);
            Assert.Equal(0f, SoundMnger.Me.SeVolumeMultiply);
            game.Run("key Equals", "quit");
            // Marking the tutorial done keeps the guide page from opening on the next start.
            PlayerPrefs.SetInt("GuideComplete", 1);
            PlayerPrefs.Save();
            using (GameRun again = new GameRun(game.Dir))
            {
                again.ToMain();
                // The switches survived the restart: SoundState 0 and music still at 0.
                Assert.Equal(0, again.Show<int>("PlayerInfo.Me.SoundState"));
                Assert.Equal(0f, SoundMnger.Me.BgmVolumeMultiply);
                Assert.Null(again.Show<object>("PageGuide.Me"));
                again.Run("tap ShowSetup", "wait 10", "tap ResetSave");
                // ResetSave restores the new player's coins and sound state and removes
                // GuideComplete.
                Assert.Equal(100, again.Show<int>("PlayerInfo.Me.Money"));
                Assert.Equal(1, again.Show<int>("PlayerInfo.Me.SoundState"));
                Assert.False(PlayerPrefs.HasKey("GuideComplete"));
                Assert.Equal(0, Engine.ExceptionCount);
            }
        }
    }

    [Fact]
    public void TheActivityChestOpensOnceAndOnlyAtAHundredPoints()
    {
        using (GameRun game = new GameRun())
        {
            // show prints these three, so wealth is compared as text before and after each tap.
            string[] wealth = { "show PlayerInfo.Me.Money", "show PlayerInfo.Me.Diamond", "show PlayerInfo.Me.itemList" };
            game.ToMain().Run("tap ShowEquip", "wait 10", "tap EnhanceItem", "tap Close", "wait 10", "tap ShowActive", "wait 10");
            string before = game.Run(wealth);
            game.Run("tap GainRewards");
            // At 20 points the chest stays shut: only the enhance count is set, and the wealth is
            // unchanged.
            Assert.Equal(new[] { 20, 0, 0, 0, 1, 0, 0 }, game.Show<int[]>("PlayerInfo.Me.livenessList"));
            Assert.Equal(before, game.Run(wealth));

            // Forcing 100 points opens it. Index 6 records the opening, so the next tap pays
            // nothing.
            PlayerInfo.Me.livenessList[0] = 100;
            game.Run("tap GainRewards", "wait 5");
            Assert.Equal(1, game.Show<int[]>("PlayerInfo.Me.livenessList")[6]);
            Assert.Contains("Gain", game.Pages());
            string paid = game.Run(wealth);
            Assert.NotEqual(before, paid);
            game.Run("tap GainRewards");
            Assert.Equal(paid, game.Run(wealth));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheFirstPackGivesWayToTheSecondAndBothGrantTheirItems()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain().Run("tap GetPacks(true)", "wait 10", "tap Buy", "wait 5");
            Assert.True(game.Show<bool>("PlayerInfo.Me.isBuyFirstPacks"));
            // 100 + 60 diamonds and two of item 1000.
            Assert.Equal(160, game.Show<int>("PlayerInfo.Me.Diamond"));
            Assert.Equal(2, game.Show<Dictionary<int, int>>("PlayerInfo.Me.itemList")[1000]);
            // Once bought, the first pack has no active button.
            Assert.Contains("no active button", game.Run("tap GetPacks(true)"));

            game.Run("tap GetPacks(false)", "wait 10", "tap Buy", "wait 5");
            // The second pack adds 5000 coins and 200 diamonds.
            Assert.Equal(5100, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(360, game.Show<int>("PlayerInfo.Me.Diamond"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void ExpFromTheHeaderKeysFillsTheBarThenShowsTheLevelUp()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain().Run("key Equals", "wait 200");
            Assert.Contains("LevelUp", game.Pages());
            // One batch of exp from level 1 lands on 9 in a single level-up page, and the header
            // shows 9 too.
            Assert.Equal("1", game.Show<string>("PageLevelUp.Me.fromLvTxt.text"));
            Assert.Equal("9", game.Show<string>("PageLevelUp.Me.toLvTxt.text"));
            Assert.Equal(260, game.Show<int>("PlayerInfo.Me.NowMhpValue"));
            Assert.Equal("9", game.Show<string>("PageInfoTitle.Me.NumLevel.numTex.text"));
            // The level-up adds 30 activity points, and max HP reads 260 at level 9.
            Assert.Equal(30, game.Show<int[]>("PlayerInfo.Me.livenessList")[0]);

            game.Run("tap CloseMe", "wait 10");
            Assert.DoesNotContain("LevelUp", game.Pages());
            // Closing the page leaves no script running before the next key press.
            Assert.False(GameMgr.Me.FlagScripting);
            game.Run("key Alpha1", "wait 60");
            Assert.Equal("10", game.Show<string>("PageLevelUp.Me.toLvTxt.text"));
            // A second level-up adds no more activity points: still 30.
            Assert.Equal(30, game.Show<int[]>("PlayerInfo.Me.livenessList")[0]);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheTutorialLeadsANewSaveToTheMapAndAfterTheBattleEnhancesTheCharacter()
    {
        using (GameRun game = new GameRun())
        {
            game.ToMain();
            // A new save starts the guide at its scenario step with the hand showing.
            Assert.Equal(GuideStep.GuideScenario, PageGuide.Me.NowStep);
            Assert.True(PageGuide.Me.Hand.gameObject.activeSelf);
            game.Run("tap OnClick", "wait 30");
            Assert.Contains("Map", game.Pages());
            Assert.Equal(GuideStep.GuideMapMove, PageGuide.Me.NowStep);
            game.Run("quit");

            // The battle's steps (1-6) done, as the first battle saves them.
            PlayerPrefs.SetString("GCompleted", "1,2,3,4,5,6");
            PlayerPrefs.Save();
            using (GameRun again = new GameRun(game.Dir))
            {
                again.ToMain();
                // With steps 1 to 6 saved as done, the guide resumes at enhancing the character.
                Assert.Equal(GuideStep.GuideEnhanceChara, PageGuide.Me.NowStep);
                again.Run("tap OnClick", "wait 10");
                Assert.Contains("Chara", again.Pages());
                again.Run("tap OnClick", "tap OnClick", "wait 10");
                // Two guided taps enhance once: level 1 in the list, 50 of the 100 coins spent,
                // and the guide page gone.
                Assert.Equal(1, again.Show<List<int>>("PlayerInfo.Me.charaEnhanceList")[0]);
                Assert.Equal(50, again.Show<int>("PlayerInfo.Me.Money"));
                Assert.DoesNotContain("Guide", again.Pages());
                // the guide floated over the character page and the sign-in page under it, which
                // keeps its mask when the character page closes
                again.Run("tap CloseMe", "wait 10");
                // Signin is now first in the page list, its mask still on, and the tutorial is
                // marked complete.
                Assert.StartsWith("  Signin", again.Pages());
                Assert.True(UiMgr.Me.mask.activeSelf);
                Assert.True(PlayerPrefs.HasKey("GuideComplete"));
                Assert.Equal(0, Engine.ExceptionCount);
            }
        }
    }
}
