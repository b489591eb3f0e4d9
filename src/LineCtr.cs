/*
 * Draws a link between two map nodes as a flat four-vertex strip whose visible length can be
 * animated. SetupMe must run first: it registers the line with both nodes, places it at the start
 * node, sizes the collider to the full length and draws it either fully or at zero length. ShowWay
 * and HideLink act only when the blocked flag is in the opposite state. They start UpdateWay,
 * which advances a tick each frame and redraws through SetWay, reversing the rate when hiding.
 */
using UnityEngine;
using System.Collections;

public class LineCtr : MonoBehaviour
{
    /// <summary>
    /// SetupMe blocks the line only for this value; any other state, LineStateBlock included, draws
    /// it fully.
    /// </summary>
    public const int LineStateHide = 0;
    public const int LineStateShow = 1;
    public const int LineStateBlock = 2;

    public MeshFilter mf;
    public Transform tm;
    public BoxCollider bbox;
    public MapNode startNode, endNode;

    public int LineID;										// link ID
    public bool FlagBlocked
    {
        get { return flagBlocked; }
        set { flagBlocked = value; }
    }

    private float lineWidth = 0.1f;
    private float lineLength;								// link path length
    private Vector3 lineDir;								// link path direction
    private bool flagBlocked = false;						// link not shown
    private Vector2 timeWay;								// draw path time(x:tick, y:totalTime)
    private Vector3 startPos, endPos;						// starting and ending point for Dia animation
    private bool flagHide = false;							// hide way when dislink


    public void SetupMe(int id, MapNode f, MapNode t, int lineState)
    {
        LineID = id;
        startNode = f;
        endNode = t;
        this.startNode.AddLinePt(this);
        this.endNode.AddLinePt(this);

        Vector3 pos = f.Pos;
        Vector3 pos2 = t.Pos;

        lineDir = pos2 - pos;
        lineLength = this.lineDir.magnitude;

        tm.parent = PageMap.Me.LineRoot;
        // LookRotation points local +Z along lineDir, which is why the mesh and collider extend
        // along Z.
        tm.localRotation = Quaternion.LookRotation(lineDir, Vector3.forward);
        tm.localPosition = pos + new Vector3(0, 0, 2.5f);
        tm.localScale = Vector3.one;

        // Centring at half the length makes the box span from the local origin to the far node;
        // its width matches the strip's two lineWidth halves.
        bbox.center = new Vector3(0, 0, lineLength * 0.5f);
        bbox.size = new Vector3(lineWidth * 2, 0.1f, lineLength);

        flagBlocked = (lineState == LineStateHide);

        if (flagBlocked)
            SetWay(0);
        else
            SetWay(1);
    }


    public void ShowWay(MapNode beginNode, float inTime)
    {
        if (!flagBlocked)    // if this link is established, don't need to appear again
            return;

        timeWay.x = 0;
        timeWay.y = inTime;

        flagHide = false;
        flagBlocked = false;

        // With no begin node the line appears at full length at once, without animating.
        if (beginNode == null)
            SetWay(1);
        else
        {
            // A begin node that is neither endpoint falls to the else branch and is treated as the
            // end node.
            if (beginNode == startNode)                     // grow the link from the node it starts at
            {
                tm.localPosition = startNode.Pos + new Vector3(0, 0, 2.5f);
                lineDir = endNode.Pos - startNode.Pos;
            }
            else
            {
                tm.localPosition = endNode.Pos + new Vector3(0, 0, 2.5f);
                lineDir = startNode.Pos - endNode.Pos;
            }
            tm.localRotation = Quaternion.LookRotation(lineDir, Vector3.forward);

            StartCoroutine(UpdateWay());
        }
    }
    public void Dislink()
    {
        startNode.Dislink(endNode);
        endNode.Dislink(startNode);             // both links should be broken
        Destroy(gameObject);
    }
    /// <summary>
    /// The fade lasts a fixed 0.5 seconds and shrinks toward whichever end the line last grew from,
    /// since the origin is not moved.
    /// </summary>
    public void HideLink()
    {
        if (flagBlocked)
            return;

        flagBlocked = true;

        timeWay.x = 0;
        timeWay.y = 0.5f;
        flagHide = true;

        StartCoroutine(UpdateWay());
    }
    private void SetWay(float rate)
    {			// rate: shown part of the link length
        Vector3[] verts = mf.mesh.vertices;
        Vector2[] uvs = mf.mesh.uv;

        // The far edge sits at lineLength times rate, e.g. length 4 and rate 0.5 put it at z 2;
        // rate 0 collapses the strip.
        Vector3 zMove = Vector3.forward * lineLength * rate;
        Vector3 right = Vector3.left * lineWidth;

        verts[0] = -right;
        verts[1] = right + zMove;
        verts[2] = right;
        verts[3] = -right + zMove;

        // The u coordinate follows the drawn length, e.g. length 4 at full rate runs u from 0 to
        // 5.
        float uvMoveZ = lineLength * rate * 1.25f;
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(uvMoveZ, 1);
        uvs[2] = new Vector2(0, 1);
        uvs[3] = new Vector2(uvMoveZ, 0);

        mf.mesh.vertices = verts;
        mf.mesh.uv = uvs;
        mf.mesh.RecalculateBounds();
    }
    private IEnumerator UpdateWay()
    {
        while (timeWay.x < timeWay.y)  // until tick equals to time
        {
            timeWay.x += Time.deltaTime;

            float r = GD.GetInterRate(timeWay, 1);
            if (flagHide)
            {
                r = 1 - r;
            }
            SetWay(r);

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
    public bool IsThisWay(MapNode f, MapNode t)
    {
        // Direction does not matter: both node orders match.
        if (this.startNode == f && this.endNode == t || this.startNode == t && this.endNode == f)
            return true;
        return false;
    }
}
