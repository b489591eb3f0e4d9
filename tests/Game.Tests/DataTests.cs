/*
 * Each test runs the game in a fresh folder and reads or changes rows through ODB's static calls
 * while that run is alive. The first test checks values that the map, stages, rewards, characters,
 * weapons, sign-in, activity and skills read. The second applies the stage editor's add, move,
 * time and delete calls, then reloads stage 1 to see them.
 */
using System.Collections.Generic;
using DataTransfer;
using UnityEngine;
using Xunit;

// The database the start makes from data/data.sql, read and written through the game's own ODB.
public class DataTests
{
    [Fact]
    public void OdbReadsTheRowsTheJobsRestOn()
    {
        // The run owns its new folder, so disposing it deletes the database along with the player.
        using (GameRun game = new GameRun())
        {
            List<MapNodeInfo> map = ODB.GetMapData();
            Assert.Equal("S1Village1", map[0].NodeName);
            foreach (MapNodeInfo node in map)
            {
                // Nodes of type 1 and 2 must carry their own ID as their level ID.
                if (node.TypeCode == 1 || node.TypeCode == 2) Assert.Equal(node.ID, node.LevelID);
            }
            Assert.NotEmpty(ODB.GetNodeEvents(2));
            Assert.Equal(4, ODB.NowStageCount);

            int lastID;
            // After loading stage 1, NowStageTime and NowStageBg hold that stage's values, and
            // lastID holds its last action ID.
            List<StageAction> stage = ODB.LoadStage(1, out lastID);
            Assert.Equal(30, stage[0].Frame);
            Assert.Equal(1, stage[0].TypeCode);
            Assert.Equal(20, ODB.NowStageTime);
            Assert.Equal("Level1", ODB.NowStageBg);
            Assert.Equal("BlueNinja", ODB.GetEnemyModName(1));

            int exp, money;
            ODB.GetStageReward(1, out exp, out money);
            Assert.Equal(100, exp);
            Assert.Equal(50, money);

            // With the same first argument, 0 gives level 1 and 10 gives level 2.
            Assert.Equal(1, ODB.GetCharaLevel(0, 0));
            Assert.Equal(2, ODB.GetCharaLevel(0, 10));
            Assert.Equal(50, ODB.GetCharaData(0, 1, 12));
            Assert.Equal(20, ODB.GetWeaponData(9, 1));
            // Sign-in days count from 0, so 6 is the seventh day; its second item is 1001.
            List<ItemInfo> day7 = ODB.GetSigninItem(6);
            Assert.Equal(1001, day7[1].itemID);
            Assert.NotEmpty(ODB.GetActiveRewards(2));
            Assert.Equal(3, ODB.GetSkillDatas(5000, 3)[2]);
        }
    }

    [Fact]
    public void TheStageEditorsStatementsChangeTheStageTable()
    {
        using (GameRun game = new GameRun())
        {
            int lastID;
            // Loading first supplies the last ID, so the added row takes the next one.
            ODB.LoadStage(1, out lastID);
            StageAction added = new StageAction();
            added.ID = lastID + 1;
            added.Frame = 90;
            added.StartPt = new Vector3(1f, 2f, 0f);
            added.HighPt = new Vector3(3f, 4f, 0f);
            added.TypeCode = 2;
            ODB.AddStageEnemy(added);
            ODB.MoveStageEnemy(added.ID, new Vector3(5f, 6f, 0f), new Vector3(7f, 8f, 0f));
            // ChangeStageTime takes no stage number; the reload below shows 33 for stage 1, the
            // stage loaded here.
            ODB.ChangeStageTime(33);

            // The reload must report the added ID as the last one, and the positions from the move
            // rather than from the add.
            List<StageAction> stage = ODB.LoadStage(1, out lastID);
            StageAction row = stage.Find(delegate(StageAction a) { return a.ID == added.ID; });
            Assert.Equal(added.ID, lastID);
            Assert.Equal(90, row.Frame);
            Assert.Equal(2, row.TypeCode);
            Assert.Equal(new Vector3(5f, 6f, 0f), row.StartPt);
            Assert.Equal(new Vector3(7f, 8f, 0f), row.HighPt);
            Assert.Equal(33, ODB.NowStageTime);

            // Deleting by ID must drop the row from the next load.
            ODB.DeleteStageEnemy(added.ID);
            Assert.DoesNotContain(ODB.LoadStage(1, out lastID), delegate(StageAction a) { return a.ID == added.ID; });
        }
    }
}
