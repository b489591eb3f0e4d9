using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules MapEvent carries, on the map of data/data.sql as a new player sees it (nodes 0 and 1
// shown, way 0 between them open): which nodes a way reaches, what the event handlers record in
// PlayerInfo, and a touch or the guide that walks the player to a node.
public class MapEventTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>The map background with its node, line and player marker prefabs, as the
    /// catalogue would hold them, on the map page.</summary>
    static void UseMapPrefabs()
    {
        Engine.MakingAssets = true;
        try
        {
            GameObject node = new GameObject("MapNode");
            node.AddComponent<BoxCollider>();
            node.AddComponent<MapNode>();
            Prefabs.Child(node, "Image", false);
            Prefabs.Child(node, "NewSmall_jump", false);

            GameObject line = new GameObject("Line");
            LineCtr lc = line.AddComponent<LineCtr>();
            lc.mf = line.AddComponent<MeshFilter>();
            lc.mf.sharedMesh = Prefabs.Quad();
            lc.tm = line.transform;
            lc.bbox = line.AddComponent<BoxCollider>();

            GameObject bg = new GameObject("MapBg");
            MapEvent map = bg.AddComponent<MapEvent>();
            bg.AddComponent<MapBgCtr>().mf = bg.AddComponent<MeshFilter>();
            bg.GetComponent<MeshFilter>().sharedMesh = Prefabs.Quad();
            map.lineRoot = Prefabs.Child(bg, "LineRoot", false).transform;
            map.NodePrefab = node;
            map.LinePrefab = line;
            map.PlayerMarkPrefab = new GameObject("PlayerMark");

            Resources.Load<GameObject>("Pages/Map").GetComponent<PageMap>().mapBg = bg;
        }
        finally
        {
            Engine.MakingAssets = false;
        }
    }

    /// <summary>From the main page to the map (the guide, a new player's, points at node 1).</summary>
    static GameRun OpenMap(GameRun game)
    {
        game.ToMain();
        UseMapPrefabs();
        game.Run("tap GameBtn", "wait 30");
        return game;
    }

    /// <summary>A touch on the screen where the node is.</summary>
    static string Touch(GameRun game, int node)
    {
        Vector3 ui = MapEvent.Me.GetNodeUiPosition(node);
        return game.Run("touch " + (ui.x + 960f) + " " + (ui.y + 540f));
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

    [Fact]
    public void TheGuideWalksToNode1AndATouchWaitsWhileItsPageIsOnTop()
    {
        using (GameRun game = OpenMap(new GameRun()))
        {
            Assert.False(GameMgr.Me.GameCam.FlagCanOperate);
            Touch(game, 1);
            game.Run("wait 30");
            Assert.Equal(0, PlayerInfo.Me.PosNode.ID);

            game.Run("tap OnClick", "wait 2");
            Assert.True(MapEvent.Me.FlagLinking);
            game.Run("wait 30");
            Assert.False(MapEvent.Me.FlagLinking);
            Assert.Equal(1, PlayerInfo.Me.PosNode.ID);
            Assert.Contains("LevelInfo", game.Pages());
            Assert.Equal(1, MapEvent.Me.NodeMenuShowCt);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void ATouchOnANodeAnOpenWayReachesWalksThereAndOpensItsMenu()
    {
        using (GameRun first = new GameRun())
        {
            first.ToMain();
            PlayerPrefs.SetInt("GuideComplete", 1);
            first.Run("quit");
            using (GameRun game = OpenMap(new GameRun(first.Dir)))
            {
                Assert.StartsWith("  Map", game.Pages());
                Touch(game, 2);
                game.Run("wait 30");
                Assert.Equal(0, PlayerInfo.Me.PosNode.ID);

                Touch(game, 1);
                game.Run("wait 2");
                Assert.True(MapEvent.Me.FlagLinking);
                Assert.Equal(0, PlayerInfo.Me.PosNode.ID);
                game.Run("wait 30");
                Assert.False(MapEvent.Me.FlagLinking);
                Assert.Equal(1, PlayerInfo.Me.PosNode.ID);
                Assert.Equal("S1Level1", PlayerInfo.Me.PosNodeName);
                Assert.StartsWith("  LevelInfo", game.Pages());
                Assert.Equal(1, MapEvent.Me.NodeMenuShowCt);
                Assert.Equal(0, Engine.ExceptionCount);
            }
        }
    }
}
