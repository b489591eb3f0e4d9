using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalroDor;

/// <summary>
/// World map on the map background: builds the nodes and ways from the map table and the saved
/// states, moves the player along open ways, queues node events for GameMgr and opens the node
/// menus. The event handlers take their parameters from Events.P1: node IDs (ShowNode, HideNode,
/// TeleportTo uses p[0]), way IDs (ShowLine, CloseLine), weapon or item IDs (ShopAddWeapon,
/// ShopAddItem), a talk ID (Talk) and ResPool.MapEfxList indices (ShowMapParticle,
/// HideMapParticle).
/// </summary>
public class MapEvent : MonoBehaviour
{
    // The guide points at this node and MoveToGuideLevel walks there.
    public const int GuideNodeID = 1;
    const float StepTime = 0.5f;
    const float WayShowTime = 0.5f;
    // A release further than this from the press (1920x1080 units) is a drag, not a tap.
    const float TapRange = 30f;
    // The camera's z on the map, where PageMap.HideMe puts it back: before the nodes at z = -5.
    const float CamZ = -10f;

    private static MapEvent me;
    public static MapEvent Me { get { return me; } }

    public GameObject NodePrefab;
    public GameObject LinePrefab;
    public GameObject PlayerMarkPrefab;
    public Transform lineRoot;

    private Transform tm;
    private Transform playerTm;
    private Dictionary<int, MapNode> nodes = new Dictionary<int, MapNode>();
    private List<LineCtr> lines = new List<LineCtr>();
    private Dictionary<int, GameObject> particles = new Dictionary<int, GameObject>();

    private MapNode playerAtNode;
    public MapNode PlayerAtNode { get { return playerAtNode; } }

    private Rect mapRect;
    public Rect MapRect { get { return mapRect; } }

    private bool flagLinking;
    public bool FlagLinking { get { return flagLinking; } }

    private int nodeMenuShowCt;
    public int NodeMenuShowCt { get { return nodeMenuShowCt; } }

    private List<int> shopItemList = new List<int>();
    private List<int> shopTypeList = new List<int>();
    public List<int> ShopItemList { get { return shopItemList; } }
    public List<int> ShopTypeList { get { return shopTypeList; } }

    void Awake()
    {
        me = this;
        tm = transform;
    }

    /// <summary>
    /// Nodes go under this object, ways under lineRoot; way IDs count the links in map order, each
    /// pair once. A node is shown when NodeStateList holds its ID, a way when LineStateList holds a
    /// non-zero state for it.
    /// </summary>
    public void SetupNodes(List<DataTransfer.MapNodeInfo> infos)
    {
        PlayerInfo pi = PlayerInfo.Me;
        for (int i = 0; i < infos.Count; i++)
        {
            MapNode node = Instantiate(NodePrefab).GetComponent<MapNode>();
            node.gameObject.name = infos[i].NodeName;
            // The node's icon by type becomes its image, so it is put first.
            if (PageMap.Me.Icons != null && infos[i].TypeCode < PageMap.Me.Icons.Length)
            {
                Transform icon = Instantiate(PageMap.Me.Icons[infos[i].TypeCode]).transform;
                icon.parent = node.transform;
                icon.SetSiblingIndex(0);
                icon.localPosition = Vector3.zero;
            }
            node.InitMe(infos[i], tm, pi.NodeStateList.ContainsKey(infos[i].ID) ? MapNode.stOpen : -1);
            if (pi.newNodeList.Contains(infos[i].ID))
            {
                node.ShowNodeAni();
            }
            else
            {
                node.HideNodeAni();
            }
            nodes.Add(infos[i].ID, node);
            if (infos[i].NodeName == pi.PosNodeName || playerAtNode == null)
            {
                playerAtNode = node;
            }
        }

        for (int i = 0; i < infos.Count; i++)
        {
            MapNode from = nodes[infos[i].ID];
            for (int j = 0; j < infos[i].Links.Length; j++)
            {
                MapNode to;
                if (!nodes.TryGetValue(infos[i].Links[j], out to) || !from.AddLinkNode(to))
                {
                    continue;
                }
                to.AddLinkNode(from);
                int id = lines.Count;
                int state;
                pi.LineStateList.TryGetValue(id, out state);
                LineCtr line = Instantiate(LinePrefab).GetComponent<LineCtr>();
                line.SetupMe(id, from, to, state);
                lines.Add(line);
            }
        }

        for (int i = 0; i < pi.ParticleStateList.Count; i++)
        {
            ShowParticle(pi.ParticleStateList[i]);
        }

        if (playerAtNode == null)
        {
            return;
        }
        playerTm = Instantiate(PlayerMarkPrefab).transform;
        playerTm.parent = tm;
        PlaceMark(playerAtNode);
        pi.PosNode = playerAtNode;

        Vector3 min = playerAtNode.transform.position;
        Vector3 max = min;
        foreach (MapNode n in nodes.Values)
        {
            Vector3 pos = n.transform.position;
            min = new Vector3(Mathf.Min(min.x, pos.x), Mathf.Min(min.y, pos.y), 0);
            max = new Vector3(Mathf.Max(max.x, pos.x), Mathf.Max(max.y, pos.y), 0);
        }
        mapRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        Vector3 camPos = playerAtNode.transform.position;
        camPos.z = CamZ;
        GameMgr.Me.SetMapMode(camPos);

        // Back from a won level: its PassLevel events run, CompleteLevel ones too at three stars,
        // without a node menu.
        if (pi.LastPassLevelID != -1)
        {
            List<GameEvent> evs = GetNodeEvents(playerAtNode, EventCheckTime.PassLevel);
            if (pi.GetLevelScore(playerAtNode.LevelID).Y >= 3)
            {
                evs.AddRange(GetNodeEvents(playerAtNode, EventCheckTime.CompleteLevel));
            }
            pi.LastPassLevelID = -1;
            if (evs.Count > 0)
            {
                GameMgr.Me.EventList = evs;
                GameMgr.Me.FlagShowNodeMenu = false;
            }
        }
    }

    void Update()
    {
        // The guide locks the map through the camera while its hand points at a node.
        if (flagLinking || GameMgr.Me.FlagScripting || !GameMgr.Me.GameCam.FlagCanOperate || UiMgr.Me.NowPage == null)
        {
            return;
        }
        PageTypes top = UiMgr.Me.NowPage.PageEnum;
        if (top != PageTypes.Map && top != PageTypes.InfoTitle)
        {
            return;
        }
        if (InputMgr.FlagTouchedInUI || InputMgr.SecStep(0) != TouchStep.LastUp)
        {
            return;
        }
        if (InputMgr.FixTouchDis(InputMgr.SecOffsetVector(0)).magnitude > TapRange)
        {
            return;
        }
        Ray ray = GameMgr.Me.GetTouchRay(InputMgr.SecNowPos(0));
        foreach (MapNode n in nodes.Values)
        {
            if (FlagNodeOpen(n) && n.BBox.IntersectRay(ray))
            {
                MoveTo(n);
                return;
            }
        }
    }

    bool FlagNodeOpen(MapNode n)
    {
        return PlayerInfo.Me.NodeStateList.ContainsKey(n.ID);
    }

    /// <summary>
    /// Breadth-first search over shown nodes joined by open ways. Returns the nodes after from up
    /// to t, or null when no open way reaches t.
    /// </summary>
    List<MapNode> FindPath(MapNode from, MapNode t)
    {
        List<PathItem> items = new List<PathItem>();
        PathItem item = new PathItem();
        item.NowNode = from;
        item.ParentIndex = -1;
        items.Add(item);
        for (int i = 0; i < items.Count; i++)
        {
            MapNode now = items[i].NowNode;
            if (now == t)
            {
                List<MapNode> path = new List<MapNode>();
                for (int k = i; items[k].ParentIndex != -1; k = items[k].ParentIndex)
                {
                    path.Insert(0, items[k].NowNode);
                }
                return path;
            }
            for (int j = 0; j < now.links.Count; j++)
            {
                MapNode next = now.links[j];
                if (!FlagNodeOpen(next) || !now.CheckWayClear(next) || items.Exists(p => p.NowNode == next))
                {
                    continue;
                }
                item = new PathItem();
                item.NowNode = next;
                item.ParentIndex = i;
                items.Add(item);
            }
        }
        return null;
    }

    /// <summary>
    /// Walks to t node by node; t being the player's node arrives at once. False when no open way
    /// reaches t.
    /// </summary>
    bool MoveTo(MapNode t)
    {
        List<MapNode> path = FindPath(playerAtNode, t);
        if (path == null)
        {
            return false;
        }
        StartCoroutine(MoveAlong(path));
        return true;
    }

    IEnumerator MoveAlong(List<MapNode> path)
    {
        flagLinking = true;
        GameMgr.Me.GameCam.StickTo(playerTm);
        for (int i = 0; i < path.Count; i++)
        {
            Vector3 from = playerTm.localPosition;
            Vector3 to = path[i].Pos + Vector3.back;
            Vector2 timeMove = new Vector2(0, StepTime);
            while (timeMove.x < timeMove.y)
            {
                yield return null;
                timeMove.x += Time.deltaTime;
                playerTm.localPosition = MoveMgr.MoveHermit(ref from, ref to, ref timeMove);
            }
            PlaceMark(path[i]);
        }
        GameMgr.Me.GameCam.StickTo(null);
        flagLinking = false;
        ArriveAt(playerAtNode);
    }

    void PlaceMark(MapNode node)
    {
        playerAtNode = node;
        playerTm.localPosition = node.Pos + Vector3.back;
    }

    /// <summary>
    /// The node becomes PosNode, its shop starts empty for its ShopWeapon and ShopItem events, and
    /// its GetinNode events not yet completed go to GameMgr, which then asks for the node menu. A
    /// village or event node is no longer new once reached; a battle node is when its fight starts.
    /// </summary>
    void ArriveAt(MapNode node)
    {
        PlaceMark(node);
        PlayerInfo.Me.PosNode = node;
        shopItemList.Clear();
        shopTypeList.Clear();
        if (node.TypeCode != MapNode.typeBattle && node.TypeCode != MapNode.typeBoss)
        {
            PlayerInfo.Me.newNodeList.Remove(node.ID);
            node.HideNodeAni();
        }
        GameMgr.Me.EventList = GetNodeEvents(node, EventCheckTime.GetinNode);
    }

    List<GameEvent> GetNodeEvents(MapNode node, EventCheckTime when)
    {
        List<GameEvent> evs = new List<GameEvent>();
        for (int i = 0; i < node.nodeEvents.Count; i++)
        {
            GameEvent ev = node.nodeEvents[i];
            if (ev.When == when && !PlayerInfo.Me.FlagEventComplete(node.ID, ev.ID))
            {
                evs.Add(ev);
            }
        }
        return evs;
    }

    public void ShowNodeMenu()
    {
        if (flagLinking || playerAtNode == null)
        {
            return;
        }
        if (playerAtNode.TypeCode == MapNode.typeVillage)
        {
            UiMgr.Me.ShowPage(PageTypes.Village, PageShiftType.AddExclusive);
        }
        else if (playerAtNode.TypeCode == MapNode.typeBattle || playerAtNode.TypeCode == MapNode.typeBoss)
        {
            UiMgr.Me.ShowPage(PageTypes.LevelInfo, PageShiftType.AddExclusive);
        }
        else
        {
            return;
        }
        nodeMenuShowCt++;
    }

    /// <summary>
    /// The node's position on the 1920x1080 UI canvas, centre at zero, as the guide places its hand.
    /// </summary>
    public Vector3 GetNodeUiPosition(int nodeIndex)
    {
        MapNode node;
        if (!nodes.TryGetValue(nodeIndex, out node))
        {
            return Vector3.zero;
        }
        Vector3 vp = GameMgr.Me.CamObj.WorldToViewportPoint(node.transform.position);
        return new Vector3((vp.x - 0.5f) * GameMgr.Me.BaseWidth, (vp.y - 0.5f) * GameMgr.Me.BaseHeight, 0);
    }

    public void MoveToGuideLevel()
    {
        MapNode node;
        if (nodes.TryGetValue(GuideNodeID, out node) && !MoveTo(node))
        {
            ArriveAt(node);
        }
    }

    #region Event handlers
    public void ShowNode(int[] p)
    {
        for (int i = 0; i < p.Length; i++)
        {
            MapNode node;
            if (!nodes.TryGetValue(p[i], out node) || FlagNodeOpen(node))
            {
                continue;
            }
            PlayerInfo.Me.NodeStateList.Add(p[i], new int2(0, 0));
            PlayerInfo.Me.newNodeList.Add(p[i]);
            node.NodePopOut();
            node.ShowNodeAni();
        }
        GameMgr.Me.FlagScripting = false;
    }

    public void HideNode(int[] p)
    {
        for (int i = 0; i < p.Length; i++)
        {
            MapNode node;
            if (!nodes.TryGetValue(p[i], out node))
            {
                continue;
            }
            PlayerInfo.Me.NodeStateList.Remove(p[i]);
            PlayerInfo.Me.newNodeList.Remove(p[i]);
            node.SetNodeState(-1);
            node.HideNodeAni();
        }
        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// The way grows from the player's node when it is one of its ends.
    /// </summary>
    public void ShowLine(int[] p)
    {
        for (int i = 0; i < p.Length; i++)
        {
            if (p[i] < 0 || p[i] >= lines.Count)
            {
                continue;
            }
            PlayerInfo.Me.LineStateList[p[i]] = LineCtr.LineStateShow;
            LineCtr line = lines[p[i]];
            line.ShowWay(line.endNode == playerAtNode ? line.endNode : line.startNode, WayShowTime);
        }
        GameMgr.Me.FlagScripting = false;
    }

    public void CloseLine(int[] p)
    {
        for (int i = 0; i < p.Length; i++)
        {
            if (p[i] < 0 || p[i] >= lines.Count)
            {
                continue;
            }
            PlayerInfo.Me.LineStateList[p[i]] = LineCtr.LineStateHide;
            lines[p[i]].HideLink();
        }
        GameMgr.Me.FlagScripting = false;
    }

    public void ShopAddWeapon(int[] p)
    {
        AddShopItems(p, 0);
    }

    public void ShopAddItem(int[] p)
    {
        AddShopItems(p, 1);
    }

    void AddShopItems(int[] p, int type)
    {
        for (int i = 0; i < p.Length; i++)
        {
            shopItemList.Add(p[i]);
            shopTypeList.Add(type);
        }
        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// PageTalk clears FlagScripting when the talk ends.
    /// </summary>
    public void Talk(int[] p)
    {
        UiMgr.Me.ShowPage(PageTypes.Talk, PageShiftType.AddExclusive);
        PageTalk.Me.ShowTalk(p[0]);
    }

    public void ShowMapParticle(int[] p)
    {
        for (int i = 0; i < p.Length; i++)
        {
            if (!PlayerInfo.Me.ParticleStateList.Contains(p[i]))
            {
                PlayerInfo.Me.ParticleStateList.Add(p[i]);
            }
            ShowParticle(p[i]);
        }
        GameMgr.Me.FlagScripting = false;
    }

    public void HideMapParticle(int[] p)
    {
        for (int i = 0; i < p.Length; i++)
        {
            PlayerInfo.Me.ParticleStateList.Remove(p[i]);
            GameObject obj;
            if (particles.TryGetValue(p[i], out obj))
            {
                Destroy(obj);
                particles.Remove(p[i]);
            }
        }
        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// A map effect keeps the local position its prefab has under the map.
    /// </summary>
    void ShowParticle(int id)
    {
        if (particles.ContainsKey(id))
        {
            return;
        }
        GameObject obj = AddMapEfx(id, Vector3.zero);
        if (obj != null)
        {
            obj.transform.localPosition = ResPool.Me.MapEfxList[id].transform.localPosition;
            particles.Add(id, obj);
        }
    }

    GameObject AddMapEfx(int id, Vector3 localPos)
    {
        GameObject[] efxs = ResPool.Me.MapEfxList;
        if (efxs == null || id < 0 || id >= efxs.Length)
        {
            return null;
        }
        GameObject obj = Instantiate(efxs[id]);
        obj.transform.parent = tm;
        obj.transform.localPosition = localPos;
        return obj;
    }

    /// <summary>
    /// p[0] is the node. The move waits a frame so that GameMgr has finished the teleport event;
    /// arriving then replaces the rest of the old node's events with the new node's.
    /// </summary>
    public void TeleportTo(int[] p)
    {
        MapNode node;
        if (!nodes.TryGetValue(p[0], out node))
        {
            GameMgr.Me.FlagScripting = false;
            return;
        }
        StartCoroutine(Teleport(node));
    }

    IEnumerator Teleport(MapNode node)
    {
        flagLinking = true;
        GameObject efx = AddMapEfx(ResPool.EfxMapTeleport, playerTm.localPosition);
        if (efx != null)
        {
            Destroy(efx, 1f);
        }
        yield return null;
        efx = AddMapEfx(ResPool.EfxMapTeleport, node.Pos + Vector3.back);
        if (efx != null)
        {
            Destroy(efx, 1f);
        }
        Vector3 camPos = node.transform.position;
        camPos.z = CamZ;
        GameMgr.Me.NowCamPos = camPos;
        flagLinking = false;
        ArriveAt(node);
        GameMgr.Me.FlagScripting = false;
    }
    #endregion
}
