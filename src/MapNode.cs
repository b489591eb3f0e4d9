/*
 * Represents one node on a level map. InitMe copies its data from a MapNodeInfo, places it under a
 * parent and sets its visible state, while links and ways record neighbouring nodes and the lines
 * joining them. Awake must run before InitMe because tm is cached there. A state of -1 hides the
 * node, and NodePopOut grows it back to full size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MapNode : MonoBehaviour
{
	public const int stHide = 0;
	public const int stOpen = 1;
	public const int stCleared = 2;
	public const int stComplete = 3;
	public const int typeVillage = 0;
	public const int typeBattle = 1;
	public const int typeBoss = 2;
	public const int typeEvent = 3;
	public int LevelID;
	public int ID;
	int typeCode;

	public string NodeName;
	public string NodeDesc;
	int nodeState;
	public List<MapNode> links;
	public List<GameEvent> nodeEvents;
	List<LineCtr> ways;

	public int TypeCode {get{return typeCode;}set{typeCode=value;}}

	/// <summary>
	/// Rejects the node itself and nodes already linked, returning false, so links holds each
	/// neighbour once.
	/// </summary>
	public bool AddLinkNode(MapNode newNode)
	{
		if(links.Contains(newNode)){return false;}
		if(newNode==this){ return false;}
		links.Add(newNode);
		return true;
	}
	public void AddLinePt(LineCtr newLine)
	{
		if(ways.Contains(newLine)){return;}
		ways.Add(newLine);
	}
	Transform tm;
	Transform imageTm;
	
	public Vector3 Pos{ get{return tm.localPosition;}}

	void Awake()
	{
		tm = transform;
	}
	Bounds bbox;
	public Bounds BBox{get{return bbox;}}
	/// <summary>
	/// The first child not named NewSmall_jump becomes the image that later scaling acts on; the
	/// node sits 5 units toward negative z from the info position.
	/// </summary>
	public void InitMe(DataTransfer.MapNodeInfo info,Transform parent,int state)
	{
		ID = info.ID;
		nodeState = state;
		tm.parent = parent;
		foreach(Transform t in tm)
		{
			if(t.name != "NewSmall_jump")
			{
				imageTm = t;break;	
			}	
		}
		tm.localPosition = info.Pos+new Vector3(0,0,-5f);
		LevelID = info.LevelID;
		NodeName = info.NodeName;
		NodeDesc = info.NodeDesc;
		TypeCode = info.TypeCode;
		nodeEvents = DataTransfer.ODB.GetNodeEvents(ID);
		// bbox is a copy of the collider bounds, so later size changes leave the collider
		// unchanged.
		bbox = GetComponent<BoxCollider>().bounds;

		SetNodeState(state);
		ways = new List<LineCtr>();
	}
	float BaseSize = 2f;
	public void SetNodeState(int newState)
	{
		nodeState = newState;
		// -1 shrinks the image to 0.001 and zeroes bbox; any other state shows it at BaseSize with
		// a 1.5 by 1.5 box.
		if(newState == -1)
		{
			imageTm.localScale = new Vector3(0.001f,0.001f,0.001f);
			bbox.size = Vector3.zero;
		}
		else
		{
			imageTm.localScale = new Vector3(BaseSize,BaseSize,BaseSize);
			bbox.size = new Vector3(1.5f,1.5f,0.1f);
		}
	}
	public bool FlagInAni{get{return timeSizeAni.x < timeSizeAni.y;}}
	Vector2 timeSizeAni;
	public void NodePopOut()
	{
		// Pops out only a node whose state is -1 (hidden).
		if(nodeState != -1){return;}
		// x counts elapsed time and y holds the duration, so FlagInAni stays true for 0.5 seconds.
		timeSizeAni.x = 0;
		timeSizeAni.y = 0.5f;
		bbox.size = new Vector3(1.5f,1.5f,0.1f);
		StartCoroutine(UpdateNodeSize());
	}
	IEnumerator UpdateNodeSize()
	{
		while(timeSizeAni.x < timeSizeAni.y)
		{
			timeSizeAni.x += Time.deltaTime;
			float r = GD.GetInterRate(timeSizeAni, 1);
			r *= BaseSize;
			imageTm.localScale = new Vector3(r,r,r);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Space))
		{
			NodePopOut();
		}
	}
	/// <summary>
	/// Only the first line joining this node and t counts; with no such line the way is not clear.
	/// </summary>
	public bool CheckWayClear(MapNode t)
	{
		for(int i=0;i<ways.Count;i++)
		{
			if(ways[i].IsThisWay(this,t))
			{
				return !ways[i].FlagBlocked;
			}
		}
		return false;
	}
    public void Dislink(MapNode n)
    {
        this.links.Remove(n);
        // Removes only the first matching line; n leaves links even when no line matches.
        for (int i = 0; i < ways.Count; i++)
        {
            if(ways[i].IsThisWay(this,n))
            {
                ways.RemoveAt(i);
                return;
            }
        }
    }

    public void ShowNodeAni()
    {
        Transform tmp = tm.Find("NewSmall_jump");
        if(tmp)
        {
            tmp.gameObject.SetActive(true);
        }
    }
    public void HideNodeAni()
    {
        Transform tmp = tm.Find("NewSmall_jump");
        if (tmp)
        {
            tmp.gameObject.SetActive(false);
        }
    }
}
