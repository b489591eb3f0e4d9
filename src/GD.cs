using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game-wide values and helpers: game speed, frame rate, text colours, interpolation rates, time
/// scale changes, picking and the comma-separated text forms of the save data.
/// </summary>
public static class GD
{
    /// <summary>
    /// Multiplied into the battle time steps; 1.5 while a stage runs, 0 while it is paused.
    /// </summary>
    public static float GlobleSpd = 1.5f;

    /// <summary>
    /// Stage frames per second: a 60-second stage has 1800 frames.
    /// </summary>
    public const int FrameRate = 30;

    /// <summary>
    /// Real time (Time.realtimeSinceStartup) of the last slow-motion start; CheckTimeTo1 counts
    /// from it.
    /// </summary>
    public static float TimeChangedFrom;

    public static readonly Color RedText = new Color(1f, 0.2f, 0.2f, 1f);
    public static readonly Color GreenText = new Color(0.215f, 0.88f, 0.575f, 1f);
    public static readonly Color YellowText = new Color(1f, 0.9f, 0.2f, 1f);
    /// <summary>
    /// Transparent white, so a Color.Lerp from it to white only fades the alpha in.
    /// </summary>
    public static readonly Color ColorTransparent = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// time.x is the time passed and time.y the duration.
    /// </summary>
    public static float GetInterRate(Vector2 time, int interType)
    {
        return GetInterRate(time.x, time.y, interType);
    }

    /// <summary>
    /// The rate of nowTime through inTime, clamped to 0..1, then shaped by interType:
    /// 0 linear; 1 smoothstep (float2.HermitDelta); 2 up and back down, 1 at the midpoint and 0 at
    /// both ends (float2.ParaDelta); 3 eases out, fast then slow; EaseCurve.InOutCubic slow, fast,
    /// slow. A duration of zero or less counts as over, e.g. 1 for type 0.
    /// </summary>
    public static float GetInterRate(float nowTime, float inTime, int interType)
    {
        float d = 1f;
        if (inTime > 0f)
        {
            d = Mathf.Clamp(nowTime / inTime, 0f, 1f);
        }
        switch (interType)
        {
            case 1:
                return d * d * (3 - 2 * d);
            case 2:
                return 1 - Mathf.Abs(2 * d - 1);
            case 3:
                return d * (2 - d);
            case (int)EaseCurve.InOutCubic:
                if (d < 0.5f)
                {
                    return 4 * d * d * d;
                }
                return 1 - 4 * (1 - d) * (1 - d) * (1 - d);
            default:
                return d;
        }
    }

    /// <summary>
    /// A float between the bounds, given in either order: (3, -3.5f) gives -3.5 to 3.
    /// </summary>
    public static float RandomFloat(float min, float max)
    {
        if (min > max)
        {
            float t = min;
            min = max;
            max = t;
        }
        return Random.Range(min, max);
    }

    /// <summary>
    /// Moves Time.timeScale from its value to spd over inTime seconds of real time, as scaled time
    /// slows with the change.
    /// </summary>
    public static IEnumerator ChangeTimeSpd(float spd, float inTime)
    {
        float fromSpd = Time.timeScale;
        float start = Time.realtimeSinceStartup;
        float passed = 0f;
        while (passed < inTime)
        {
            Time.timeScale = fromSpd + (spd - fromSpd) * GetInterRate(passed, inTime, 0);
            yield return null;
            passed = Time.realtimeSinceStartup - start;
        }
        Time.timeScale = spd;
    }

    /// <summary>
    /// Sets Time.timeScale back to 1 once inTime seconds of real time have passed since
    /// TimeChangedFrom, or since this started if TimeChangedFrom is older. A slow motion started
    /// meanwhile restamps TimeChangedFrom and so puts the return off.
    /// </summary>
    public static IEnumerator CheckTimeTo1(float inTime)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - Mathf.Max(start, TimeChangedFrom) < inTime)
        {
            yield return null;
        }
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Advances time.x by Time.deltaTime; true while it is still below time.y.
    /// </summary>
    public static bool TimePass(ref Vector2 time)
    {
        time.x += Time.deltaTime;
        return time.x < time.y;
    }

    /// <summary>
    /// The whole number shown at time on the way from from to to, linear, ending exactly at to.
    /// </summary>
    public static int ShowNumAni(int from, int to, Vector2 time)
    {
        return from + Mathf.RoundToInt((to - from) * GetInterRate(time, 0));
    }

    /// <summary>
    /// Where the camera ray through screenPos enters box; the ray's origin if it misses.
    /// </summary>
    public static Vector3 GetHitWorldPt(Camera cam, Bounds box, Vector3 screenPos)
    {
        Ray ray = cam.ScreenPointToRay(screenPos);
        float dis;
        if (!box.IntersectRay(ray, out dis))
        {
            dis = 0f;
        }
        return ray.GetPoint(dis);
    }

    /// <summary>
    /// Reads comma-separated ints, e.g. "1,-1,3" gives 1, -1, 3. Empty pieces are skipped, so ""
    /// gives an empty list and "5," gives 5 alone.
    /// </summary>
    public static List<int> GetParas(string s)
    {
        List<int> paras = new List<int>();
        if (string.IsNullOrEmpty(s))
        {
            return paras;
        }
        string[] ss = s.Split(',');
        for (int i = 0; i < ss.Length; i++)
        {
            string p = ss[i].Trim();
            if (p.Length > 0)
            {
                paras.Add(int.Parse(p));
            }
        }
        return paras;
    }

    /// <summary>
    /// Joins the ints with commas and no trailing comma, e.g. "1,-1,3"; an empty list gives "".
    /// GetParas reads it back.
    /// </summary>
    public static string GetListStr(List<int> l)
    {
        string str = string.Empty;
        for (int i = 0; i < l.Count; i++)
        {
            if (i > 0)
            {
                str += ",";
            }
            str += l[i].ToString();
        }
        return str;
    }

    /// <summary>
    /// Reads "key,value,key,value", e.g. "1,5,2,3" gives 1 -> 5 and 2 -> 3; "" gives an empty
    /// dictionary. A key without a value is dropped, and a repeated key keeps its last value.
    /// </summary>
    public static Dictionary<int, int> GetDicParas(string s)
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();
        List<int> paras = GetParas(s);
        for (int i = 0; i + 1 < paras.Count; i += 2)
        {
            dic[paras[i]] = paras[i + 1];
        }
        return dic;
    }

    /// <summary>
    /// Writes the pairs as "key,value,key,value" in the dictionary's order; GetDicParas reads it
    /// back.
    /// </summary>
    public static string GetDicStr(Dictionary<int, int> d)
    {
        List<int> paras = new List<int>();
        foreach (KeyValuePair<int, int> pair in d)
        {
            paras.Add(pair.Key);
            paras.Add(pair.Value);
        }
        return GetListStr(paras);
    }

    /// <summary>
    /// An event's parameters as stored in the Events table's P1 column: the same comma-separated
    /// ints, tidied, e.g. " 1, 2,3," gives "1,2,3"; null or "" gives "". GetParas reads it back.
    /// </summary>
    public static string GetAsceParas(string s)
    {
        return GetListStr(GetParas(s));
    }
}
