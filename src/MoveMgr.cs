/*
 * Provides static motion helpers. Most take a time pair and turn it into a rate through
 * GD.GetInterRate. The drag helpers and UpdateFall scale their per-frame steps by GD.GlobleSpd.
 * Every call that computes a rate overwrites the shared rate field.
 */
using UnityEngine;

public static class MoveMgr
{
    private static float rate;

    public static float UpdateFall(float startY, float nowY,float floorY, float spdRate)
    {
        // Returning early avoids dividing by a zero fall height.
        if (startY == floorY) return nowY;
        
        if (nowY > startY)
        {
            nowY = startY;
        }
        float h = Mathf.Abs(startY - floorY);
        // f is the fraction of the fall done, so speed grows as the fall proceeds. Example: startY
        // 10, floorY 0, nowY 5 gives f = 0.5 and a step of deltaTime·spdRate·1.5·GlobleSpd.
        float f = startY - nowY;
        f /= h;
        float spdF = Time.deltaTime * spdRate * (1 + f) * GD.GlobleSpd;
        nowY -= spdF;

        if (nowY < floorY)
        {
            nowY = floorY;
        }
        return nowY;
    }

    /// <summary>
    /// 两端点和一最高点共定一条抛物线 结束点保持与startP相同等y
    /// </summary>
    /// <param name="startP">起始点</param>
    /// <param name="highP">最高点</param>
    /// <param name="p">参数</param>
    /// <param name="time">控制时间</param>
    public static Vector3 EvaParabola(ref Vector3 startP, ref Vector3 highP, ref float p, ref Vector2 time)
    {
        // The curve is y = highP.y + x²/(2p) around highP. For startP (4,0) and highP (0,2), p is
        // -4: rate 0 gives (4,0), rate 0.5 gives (2,1.5) and rate 1 reaches the apex (0,2). When
        // startP is higher, x instead runs from highP.x toward startP.x.
        rate = GD.GetInterRate(time, 0);
        bool looksMore = false;
        int flagOtherSidePoint = 1;
        Vector3 newPos;

        if (startP.y > highP.y)
        {
            looksMore = true;
            newPos = startP - highP;
            if (newPos.x < 0)
            {
                flagOtherSidePoint = -1;
            }
        }
        else
        {
            looksMore = false;
            newPos = startP - highP;
            if (newPos.x > 0)
            {
                flagOtherSidePoint = -1;
            }
        }

        float stepX = Mathf.Abs(startP.x - highP.x);
        float offsetZ = Mathf.Abs(highP.z - startP.z);

        stepX *= rate; offsetZ *= rate;
        if (!looksMore)
        {
            if (newPos.x > 0)
            {
                stepX -= newPos.x;
            }
            else
            {
                stepX += newPos.x;
            }
        }
        stepX *= flagOtherSidePoint;
        newPos = highP + new Vector3(stepX, stepX * stepX * 0.5f / p, 0);
        // z always moves downward from startP.z, by rate times the absolute z gap.
        newPos.z = startP.z - offsetZ;
        return newPos;
    }
    /// <summary>
    /// 两端点和一最高点共定一条抛物线 结束点保持与startP相同等y
    /// </summary>
    /// <param name="startP">起始点</param>
    /// <param name="highP">最高点</param>
    public static float GetParabolaP(ref Vector3 startP, ref Vector3 highP)
    {
        Vector3 newPos;

        newPos = startP - highP;

        // p = dx²/(2dy), so the curve passes through startP. Equal y values make dy zero and give
        // an infinite or NaN p.
        return (newPos.x * newPos.x * 0.5f / newPos.y);
    }

    /// <summary>
    /// 起始点和终点之间的三次方s型 （移动模式一)
    /// </summary>
    /// <param name="time">时间进度值 Vector2(当前，最大)</param>
    /// <returns>当前位移</returns>
    public static Vector3 MoveHermit(ref Vector3 from, ref Vector3 to, ref Vector2 time)
    {
        rate = GD.GetInterRate(time, 0);
        // Smoothstep 3r² - 2r³: for r = 0.25 this gives 0.15625, and for r = 0.5 it gives 0.5.
        rate = rate * rate * (3 - 2 * rate);
        return from + (to - from) * rate;
    }
    /// <summary>
    /// 起始点和终点之间的匀速平滑 (移动模式二)
    /// </summary>
    /// <param name="time">时间进度值 Vector2(当前，最大)</param>
    /// <returns>当前位移</returns>
    public static Vector3 MoveLinear(ref Vector3 from, ref Vector3 to, ref Vector2 time)
    {
        rate = GD.GetInterRate(time, 0);
        return from + (to - from) * rate;
    }
    public static Vector3 GetAirDragOffset()
    {
        // Pushes +x at 2.5 units per second in the air and at 5 on the ground, both times
        // GlobleSpd.
        return new Vector3(Time.deltaTime * 2.5f * GD.GlobleSpd, 0, 0);
    }
    public static Vector3 GetGroundDragOffset()
    {
        return new Vector3(Time.deltaTime * 5 * GD.GlobleSpd, 0, 0);
    }
}
