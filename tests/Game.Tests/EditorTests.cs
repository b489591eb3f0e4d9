/*
 * Tests that drive a GameRun through typed commands (key, tap, hold, drag, touch, set, wait) and
 * then check the game's singletons, PlayerPrefs, Time.timeScale and the Stage1 and Settings
 * tables. Battle and Paused bring a run into a fight and then into a stopped editor. EnemyOfRow
 * and FindPick turn a row ID or button index into the live object, and Rows reads tables back as
 * text. Each test owns its run in a using block, so its data folder goes when the test ends.
 * Several tests end by requiring Engine.ExceptionCount to be zero.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J21 developer keys and the F12 stage editor, through the player's scene and prefabs: a
// returning player starts Stage1 from node 1's briefing (BattleTests), whose row 1 sends a
// BlueNinja at frame 30 from (10,-8) towards (3,1). Rows are read back from the run's data.db.
public class EditorTests
{
    /// <summary>
    /// The caller gets the run undisposed and must dispose it; Returning marks the folder as owned,
    /// so Dispose deletes it.
    /// </summary>
    static GameRun Battle()
    {
        GameRun game = GameRun.Returning();
        BattleTests.Fight(game, 1);
        return game;
    }

    /// <summary>The rows a query gives, each as its columns joined by '|' (as sqlite3 prints them).</summary>
    static List<string> Rows(GameRun game, string sql)
    {
        List<string> rows = new List<string>();
        // The connection opens read-only, so a check cannot change the stage data, and it is not
        // pooled, so closing it releases data.db before GameRun.Dispose deletes the folder; each
        // call sees what the game has written so far.
        using (SqliteConnection con = new SqliteConnection("Data Source=" + Path.Combine(game.Dir, "data.db") + ";Mode=ReadOnly;Pooling=False"))
        {
            con.Open();
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    string[] cols = new string[r.FieldCount];
                    // ToString follows CultureInfo.CurrentCulture, so a fractional REAL would
                    // print with a comma under de-DE; the culture test therefore reads only whole
                    // values or resets the culture first.
                    for (int i = 0; i < cols.Length; i++) cols[i] = r.GetValue(i).ToString();
                    rows.Add(string.Join("|", cols));
                }
            }
        }
        return rows;
    }

    /// <summary>
    /// Only live enemies count, so a deleted enemy gives null; so does row 1 before frame 30, which
    /// is why its tests run to frame 40 first.
    /// </summary>
    static Enemy EnemyOfRow(int id)
    {
        foreach (List<Enemy> list in BattleTests.Enemies.Values)
        {
            foreach (Enemy e in list)
            {
                if (e.ActionID == id && e.Live) return e;
            }
        }
        return null;
    }

    /// <summary>F12, then StagePlay: the stage stands still for editing.</summary>
    static void Paused(GameRun game)
    {
        // The battle is playing when F12 opens the timeline, so one StagePlay tap stops it; the
        // assert catches a toggle that went the other way.
        game.Run("key F12", "tap StagePlay");
        Assert.False(StageMgr.Me.FlagPlaying);
    }

    [Fact]
    public void TheMenuKeysBackUpAndRestoreTheSaveStartANewPlayerAndScaleTime()
    {
        using (GameRun game = GameRun.Returning())
        {
            int money = PlayerInfo.Me.Money;
            // F6 before any backup leaves the player as it is
            game.Run("key F6");
            Assert.Equal(money, PlayerInfo.Me.Money);
            Assert.Equal(0, Engine.ExceptionCount);
            // F5 writes the backup into PlayerPrefs, here under the slot 1 keys, and F6 then rolls
            // the +500 back to it.
            game.Run("key F5");
            Assert.Equal(money, PlayerPrefs.GetInt("s1Money"));
            PlayerInfo.Me.Money += 500;
            game.Run("key F6");
            Assert.Equal(money, PlayerInfo.Me.Money);
            // F1: a new player, saved in slot 0, with the guide to come again
            PlayerInfo.Me.Money += 500;
            game.Run("key F1");
            Assert.Equal(100, PlayerInfo.Me.Money);
            Assert.Equal(100, PlayerPrefs.GetInt("s0Money"));
            Assert.False(PlayerPrefs.HasKey("GuideComplete"));
            // +0.1 a held frame up to 9, -0.01 down to 0.01, Home back to 1
            game.Run("hold PageUp 5");
            // From 1, five frames up give 1 + 5 × 0.1 = 1.5; ten down give 1.5 − 10 × 0.01 = 1.4,
            // checked to three places since the steps are float sums.
            Assert.Equal(1.5f, Time.timeScale, 3);
            game.Run("hold PageDown 10");
            Assert.Equal(1.4f, Time.timeScale, 3);
            game.Run("hold PageDown 200");
            // Two hundred more frames would reach −0.6, so the floor holds; after Home, a hundred
            // up would reach 11, so the cap of 9 holds.
            Assert.Equal(0.01f, Time.timeScale);
            game.Run("key Home", "hold PageUp 100");
            Assert.Equal(9f, Time.timeScale);
            game.Run("key Home");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheBattleKeysToggleEditModeFireAHookAndWinTheStage()
    {
        using (GameRun game = Battle())
        {
            game.Run("key F2");
            Assert.True(BattleTests.Field<bool>(StageMgr.Me, "flagEditMode"));
            // Space: a bullet of type 6 (the hook) and a message to the rage image, which has no
            // receiver (Unity logs it and goes on)
            string printed = game.Run("key Space");
            // The bullet lists are keyed by type; the indexer throws if no type 6 list exists, and
            // Single requires exactly one bullet.
            Assert.Single(BattleTests.Field<Dictionary<int, List<BulletObj>>>(StageMgr.Me.bulletMgr, "bulletList")[6]);
            Assert.Contains("SendMessage Run has no receiver", printed);
            // F8: a win, tiered by the score (0, under Star2Score): one star
            game.Run("key F8");
            Assert.StartsWith("  Result", game.Pages());
            Assert.Equal(11, StageMgr.Me.GameResult);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void F12ShowsTheTimeLineWhosePickButtonsAndNumberKeysChooseTheEnemyType()
    {
        using (GameRun game = Battle())
        {
            game.Run("key F12");
            Assert.StartsWith("  TimeLine", game.Pages());
            // a button per Enemy row, labelled with its name's first three letters and its HP
            Assert.Equal("Kai400", FindPick(7).transform.GetChild(0).GetComponent<Text>().text);
            game.Run("tap Pick#3");
            // Pick#3 leaves spawnID 4, one higher, whereas Alpha7 leaves 7, the key's own digit.
            Assert.Equal(4, BattleTests.Field<int>(GameMgr.Me, "spawnID"));
            game.Run("key Alpha7");
            Assert.Equal(7, BattleTests.Field<int>(GameMgr.Me, "spawnID"));
            // The second F12 closes the timeline, and the wait lets the page change land before
            // the stack is read.
            game.Run("key F12", "wait 1");
            Assert.StartsWith("  Battle", game.Pages());
        }
    }

    static PickClick FindPick(int index)
    {
        // GetComponentsInChildren skips inactive objects here, so a hidden button is not found;
        // the first match wins.
        foreach (PickClick p in PageTimeLine.Me.GetComponentsInChildren<PickClick>())
        {
            if (p.Index == index) return p;
        }
        return null;
    }

    [Fact]
    public void ADragOnThePausedStagePlacesTheEnemyAndInsertsItsRow()
    {
        using (GameRun game = Battle())
        {
            Paused(game);
            // The stage is paused, so the frame read here is the one the new row must carry.
            int frame = StageMgr.Me.NowFrame;
            // press = where it comes from, release = the top of its arc; a Gui (type 3)
            game.Run("key Alpha3", "drag " + BattleTests.At(-3f, -1f) + " " + BattleTests.At(-1f, 2f));
            // Stage1 holds rows 1 to 5, so the placed enemy gets row 6.
            Assert.Equal(3, EnemyOfRow(6).TypeID);
            List<string> rows = Rows(game, "select ID,Frame,Action,round(StartPtX,2),round(StartPtY,2),round(HighPtX,2),round(HighPtY,2),EnemyType,HP,Atk,Def,GType from Stage1 where ID > 5");
            // The press point (−3, −1) becomes StartPt and the release (−1, 2) becomes HighPt; a
            // one-element array also proves that only one row was added.
            Assert.Equal(new[] { "6|" + frame + "|0|-3|-1|-1|2|3|3|1|2|1" }, rows);
        }
    }

    [Fact]
    public void ATouchSelectsAPausedEnemyAndTheArrowsMoveItAndItsRow()
    {
        using (GameRun game = Battle())
        {
            BattleTests.Until(game, 40);
            Paused(game);
            Enemy ninja = EnemyOfRow(1);
            // Touching the centre of the ninja's box hits it wherever it has flown by frame 40.
            Vector3 c = ninja.BBox.center;
            game.Run("touch " + BattleTests.At(c.x, c.y));
            Assert.Same(ninja, StageMgr.Me.SelectEnemy);
            // 0.1 a held frame, the whole arc with it
            game.Run("hold UpArrow 5", "hold LeftArrow 2");
            // From (10, −8), five Up frames give −8 + 0.5 = −7.5 and two Left frames give 10 − 0.2
            // = 9.8; z stays 22.
            Assert.Equal(new Vector3(9.8f, -7.5f, 22f).ToString(), ninja.StartPos.ToString());
            // The high point (3, 1) moves by the same (−0.2, +0.5) to (2.8, 1.5).
            Assert.Equal(new[] { "9.8|-7.5|2.8|1.5" }, Rows(game, "select round(StartPtX,2),round(StartPtY,2),round(HighPtX,2),round(HighPtY,2) from Stage1 where ID = 1"));
        }
    }

    [Fact]
    public void UnderACommaDecimalCultureThePlacedAndMovedPointsAreStoredWhole()
    {
        using (GameRun game = Battle())
        {
            BattleTests.Until(game, 40);
            Paused(game);
            Vector3 c = EnemyOfRow(1).BBox.center;
            // The commands are built before the culture changes, so only the game's own code runs
            // under de-DE.
            string drag = "drag " + BattleTests.At(-3f, -1f) + " " + BattleTests.At(-1f, 2f), touch = "touch " + BattleTests.At(c.x, c.y);
            // a device whose locale writes 1,5 (the player starts in the invariant culture)
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            game.Run("key Alpha3", drag);
            // These values round to whole numbers, so Rows prints them the same under de-DE.
            Assert.Equal(new[] { "-3|-1|-1|2" }, Rows(game, "select round(StartPtX,2),round(StartPtY,2),round(HighPtX,2),round(HighPtY,2) from Stage1 where ID = 6"));
            // Only Up is held, so X stays 10 and 3 while Y gains 0.5; −7.5 and 1.5 show the
            // fraction kept under the comma culture.
            game.Run(touch, "hold UpArrow 5");
            // The reset comes before the read, since Rows would otherwise print −7,5.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(new[] { "10|-7.5|3|1.5" }, Rows(game, "select round(StartPtX,2),round(StartPtY,2),round(HighPtX,2),round(HighPtY,2) from Stage1 where ID = 1"));
        }
    }

    [Fact]
    public void DeleteRemovesTheSelectedEnemyAndItsRow()
    {
        using (GameRun game = Battle())
        {
            BattleTests.Until(game, 40);
            Paused(game);
            Enemy ninja = EnemyOfRow(1);
            Vector3 c = ninja.BBox.center;
            game.Run("touch " + BattleTests.At(c.x, c.y), "key Delete");
            Assert.False(ninja.Live);
            Assert.Null(StageMgr.Me.SelectEnemy);
            // Row 1 is gone and rows 2 to 5 are untouched, in ID order.
            Assert.Equal(new[] { "2", "3", "4", "5" }, Rows(game, "select ID from Stage1 order by ID"));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void TheTimeLineWritesTheStageTimeToSettingsAndStepsAndPlaysTheStage()
    {
        using (GameRun game = Battle())
        {
            Paused(game);
            Assert.Equal("Play", PageTimeLine.Me.playBtnText.text);
            game.Run("set timeCt 30");
            // 30 seconds of stage time become 30 × 30 = 900 frames, and the slider's range
            // follows.
            Assert.Equal(900, StageMgr.Me.MaxFrame);
            Assert.Equal(900f, PageTimeLine.Me.frameSlider.maxValue);
            Assert.Equal(new[] { "30" }, Rows(game, "select Time from Settings where StageID = 1"));
            game.Run("set frameSlider 120");
            Assert.Equal(120, StageMgr.Me.NowFrame);
            game.Run("tap NextFrame");
            Assert.Equal(121, StageMgr.Me.NowFrame);
            game.Run("tap PrevFrame", "tap PrevFrame");
            // From 121, two steps back give 119.
            Assert.Equal(119, StageMgr.Me.NowFrame);
            game.Run("tap StagePlay", "wait 30");
            Assert.Equal("Stop", PageTimeLine.Me.playBtnText.text);
            // Thirty frames of play from 119 land near 149; the range allows a few frames either
            // way.
            Assert.InRange(StageMgr.Me.NowFrame, 145, 155);
        }
    }

    [Fact]
    public void LoadLevelRestartsStage1WithASinglePlayer()
    {
        using (GameRun game = Battle())
        {
            BattleTests.Until(game, 40);
            game.Run("key F12", "tap LoadLevel");
            // The stage stood past frame 40, so a frame under 5 shows that it restarted.
            Assert.True(StageMgr.Me.NowFrame < 5);
            int players = 0;
            // Counting PlayerCharaV2 over every scene object catches an old player left beside the
            // reloaded one.
            foreach (GameObject g in Engine.SceneObjects)
            {
                if (g.GetComponent<PlayerCharaV2>() != null) players++;
            }
            Assert.Equal(1, players);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
