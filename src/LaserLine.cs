/*
 * Draws a laser bullet as a four-vertex quad mesh. InitMe points the transform along the firing
 * direction and finds where that line crosses the horizontal line y = -4.5. It places the
 * transform at that crossing and sets the quad's length to the distance back to the start. The
 * ShrinkLine coroutine then widens the quad while scrolling its UVs over StopTime and narrows it
 * back to zero over twice that time. StopMove, also triggered by releasing Space, restarts that
 * animation.
 */
using UnityEngine;
using System.Collections;

public class LaserLine : BulletObj
{
    public MeshFilter mf;
    

    public Renderer mr;
    public float lineWidth;
    public int maxLength;
    private float lineLength;
    public float StopTime;

    void Awake()
    {
        tm = transform;
        lineLength = maxLength;
    }
    public override void InitMe(Transform p, Vector3 sPos, Vector3 direction, int dealAtk, int typeCode)
    {
        base.InitMe(p, sPos, direction, dealAtk, typeCode);

        dir = direction;
        
        // LookRotation makes local +z follow direction, so the quad, which runs along local -z,
        // reaches back from the crossing toward sPos.
        tm.localRotation = Quaternion.LookRotation(direction,Vector3.forward);

        Vector2 interPoint;
        // For sPos (0,0) and direction (1,-1) the crossing is (4.5,-4.5), giving a length of about
        // 6.36. When the lines count as parallel, interPoint is zero and the laser ends at the
        // origin.
        GetIntersectPoint(sPos, sPos + direction, new Vector3(0, -4.5f, 0), new Vector3(1, -4.5f, 0), out interPoint);

        Vector3 wayEnd = new Vector3(interPoint.x, interPoint.y, 0);
        lineLength = (wayEnd - sPos).magnitude;

        tm.localPosition = wayEnd;

        SetWay();
        StartCoroutine(ShrinkLine());
    }

    // rval is 直线与直线的交点
    // 前一条由p1-p2 后一条由p3-p4
    private bool GetIntersectPoint(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, out Vector2 rval)
    {
        // Solves both line equations, a·x + b·y + c = 0, by Cramer's rule; d is their determinant
        // and must not be near zero.
        Vector3 ab1 = CalParam(p1, p2);
        Vector3 ab2 = CalParam(p3, p4);
        float d = ab1.x * ab2.y - ab2.x * ab1.y;
        if (Mathf.Abs(d) < 2 * Mathf.Deg2Rad) // 小于2度认为是平行的
        {
            rval = Vector2.zero;
            return false;
        }
        rval.x = (ab2.z * ab1.y - ab1.z * ab2.y) / d;
        rval.y = (ab1.z * ab2.x - ab2.z * ab1.x) / d;
        return true;
    }
    // 利用公式化简为 	   a = y2-y1
    //						b = x1-x2
    //						c = (x2-x1)*y1 - (y2-y1)*x1
    private Vector3 CalParam(Vector3 p1, Vector3 p2)
    {
        // The signs are normalised so that b is not negative, with a not negative when b is 0. For
        // (0,-4.5) to (1,-4.5) the raw (0,-1,-4.5) becomes (0,1,4.5), which is y + 4.5 = 0.
        Vector3 ac;
        ac.x = p2.y - p1.y;
        ac.y = p1.x - p2.x;
        ac.z = (p2.x - p1.x) * p1.y - (p2.y - p1.y) * p1.x;
        if (ac.y < 0)
        {
            ac = -ac;
        }
        else if (ac.y == 0)
        {
            if (ac.x < 0)
            {
                ac.x = -ac.x;
                ac.z = -ac.z;
            }
        }
        return ac;
    }

    private void SetWay()
    {
        // update vertices
        Vector3[] v = mf.mesh.vertices;
        Vector2[] uv = mf.mesh.uv;
        Vector3 end = Vector3.forward * lineLength;
        Vector3 dw = Vector3.right * lineWidth;
        v[0] = -dw;
        v[1] = dw - end;
        v[2] = dw;
        v[3] = -dw - end;

        uv[0] = new Vector2(-2, 0);
        uv[1] = new Vector2(1, 1);
        uv[2] = new Vector2(-2, 1);
        uv[3] = new Vector2(1, 0);

        mf.mesh.vertices = v;
        mf.mesh.uv = uv;
        mf.mesh.RecalculateBounds();
    }
    
    public void StopMove()
    {
        // StopAllCoroutines also ends a running ShrinkLine, so the animation restarts from width
        // zero.
        spd = 0;
        StopAllCoroutines();
        StartCoroutine(ShrinkLine());
    }

    

    private IEnumerator ShrinkLine()
    {
        Vector2 timeShrink;
        timeShrink.x = 0;
        timeShrink.y = StopTime;

        // Clamping x to y makes the last frame use the full duration; a StopTime of 0 skips both
        // loops.
        while (timeShrink.x < timeShrink.y)
        {
            timeShrink.x += Time.deltaTime;
            if (timeShrink.x > timeShrink.y)
            {
                timeShrink.x = timeShrink.y;
            }
            // Width is 0.25 times the rate GD.GetInterRate returns, overwriting the inspector
            // lineWidth.
            lineWidth = 0.25f * GD.GetInterRate(timeShrink, 1);
            UpdateMeshUv(GD.GetInterRate(timeShrink, 1));
            UpdateMesh();
            yield return null;
        }
        

        timeShrink.x = 0;
        timeShrink.y = StopTime * 2;

        while (timeShrink.x < timeShrink.y)
        {
            timeShrink.x += Time.deltaTime;
            if (timeShrink.x > timeShrink.y)
            {
                timeShrink.x = timeShrink.y;
            }
            lineWidth = 0.25f * (1-GD.GetInterRate(timeShrink, 1));
            UpdateMesh();
            yield return null;
        }
    }
    private void UpdateMeshUv(float r)
    {
        // Shifts every u by twice r, so r = 1 scrolls the texture two units.
        r *= 2;
        Vector2[] uv = mf.mesh.uv;
        uv[0] = new Vector2(-2 + r, 0);
        uv[1] = new Vector2(1 + r, 1);
        uv[2] = new Vector2(-2 + r, 1);
        uv[3] = new Vector2(1 + r, 0);

        mf.mesh.uv = uv;
    }

    private void UpdateMesh()
    {
        Vector3[] v = mf.mesh.vertices;
        Vector3 end = Vector3.forward * lineLength;
        Vector3 dw = Vector3.right * lineWidth;
        v[0] = -dw;
        v[1] = dw - end;
        v[2] = dw;
        v[3] = -dw - end;
        mf.mesh.vertices = v;
        mf.mesh.RecalculateBounds();
    }
    private void Update()
    {
        // Releasing Space stops every live laser at once.
        if(Input.GetKeyUp(KeyCode.Space))
        {
            StopMove();
        }
    }
}
