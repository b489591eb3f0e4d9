using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules MapEvent carries, on the map of data/data.sql as a new player sees it (nodes 0 and 1
// shown, way 0 between them open): which nodes a way reaches and what the event handlers record in
// PlayerInfo. Touches, the guide's walk and the events run from the data are in MapTests.
public class MapEventTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>From the main page to the map (the guide, a new player's, points at node 1).</summary>
    static GameRun OpenMap(GameRun game)
    {
        game.ToMain();
        game.Run("tap GameBtn", "wait 30");
        return game;
    }

    static MapNode Node(int id)
    {
        return ((Dictionary<int, MapNode>)typeof(MapEvent).GetField("nodes", Private).GetValue(MapEvent.Me))[id];
    }

    /// <summary>The node IDs of the way from one node to another, or null when no way reaches it.</summary>
    static string Path(int from, int to)
    {
        List<MapNode> path = (List<MapNode>)typeof(MapEvent).GetMethod("FindPath", Private)
            .Invoke(MapEvent.Me, new object[] { Node(from), Node(to) });
        return path == null ? null : string.Join(",", path.ConvertAll(n => n.ID.ToString()));
    }

    [Fact]
    public void AWayReachesOnlyShownNodesOverOpenWays()
    {
        using (GameRun game = OpenMap(new GameRun()))
        {
            Assert.Equal("1", Path(0, 1));
            Assert.Equal("", Path(0, 0));
            Assert.Null(Path(0, 2));

            MapEvent.Me.ShowNode(new[] { 2 });
            Assert.Null(Path(0, 2));
            MapEvent.Me.ShowLine(new[] { 1 });
            Assert.Equal("1,2", Path(0, 2));
            Assert.Equal("1,0", Path(2, 0));

            MapEvent.Me.CloseLine(new[] { 1 });
            Assert.Null(Path(0, 2));
            MapEvent.Me.ShowLine(new[] { 1 });
            MapEvent.Me.HideNode(new[] { 1 });
            Assert.Null(Path(0, 2));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void EventHandlersRecordTheMapStateInPlayerInfoAndEndTheScript()
    {
        using (GameRun game = OpenMap(new GameRun()))
        {
            PlayerInfo pi = PlayerInfo.Me;
            GameMgr.Me.FlagScripting = true;
            MapEvent.Me.ShowNode(new[] { 2, 5 });
            Assert.False(GameMgr.Me.FlagScripting);
            Assert.Equal(0, pi.NodeStateList[2].Y);
            Assert.True(pi.NodeStateList.ContainsKey(5));
            Assert.Equal(new List<int> { 2, 5 }, pi.newNodeList);

            GameMgr.Me.FlagScripting = true;
            MapEvent.Me.HideNode(new[] { 5 });
            Assert.False(GameMgr.Me.FlagScripting);
            Assert.False(pi.NodeStateList.ContainsKey(5));
            Assert.Equal(new List<int> { 2 }, pi.newNodeList);
            MapEvent.Me.ShowNode(new[] { 5 });
            Assert.True(Node(5).BBox.size.x > 0);

            GameMgr.Me.FlagScripting = true;
            MapEvent.Me.ShowLine(new[] { 1 });
            Assert.False(GameMgr.Me.FlagScripting);
            Assert.Equal(LineCtr.LineStateShow, pi.LineStateList[1]);
            MapEvent.Me.CloseLine(new[] { 1 });
            Assert.Equal(LineCtr.LineStateHide, pi.LineStateList[1]);

            GameMgr.Me.FlagScripting = true;
            MapEvent.Me.ShopAddWeapon(new[] { 2, 3 });
            MapEvent.Me.ShopAddItem(new[] { 1000 });
            Assert.False(GameMgr.Me.FlagScripting);
            Assert.Equal(new List<int> { 2, 3, 1000 }, MapEvent.Me.ShopItemList);
            Assert.Equal(new List<int> { 0, 0, 1 }, MapEvent.Me.ShopTypeList);

            GameMgr.Me.FlagScripting = true;
            MapEvent.Me.ShowMapParticle(new[] { 1 });
            Assert.False(GameMgr.Me.FlagScripting);
            Assert.Equal(new List<int> { 1 }, pi.ParticleStateList);
            MapEvent.Me.HideMapParticle(new[] { 1 });
            Assert.Empty(pi.ParticleStateList);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
