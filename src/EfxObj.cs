/*
 * A pooled effect that drifts left by MoveMgr.GetAirDragOffset times SpdRate each frame. It clears
 * flagLive once it passes x = -30 or once LiveTime has elapsed. It does not deactivate itself: Die
 * hides it, and Respawn reuses it.
 */
using UnityEngine;

public class EfxObj : MonoBehaviour
{
    protected bool flagLive;
    protected Transform tm;
    public ParticleSystem ps;

    public int SpdRate = 1;
    public float LiveTime = 3f;
    /// <summary>
    /// x holds the elapsed seconds and y the lifetime limit.
    /// </summary>
    protected Vector3 timeSelfDestroy;

    public bool FlagLive
    {
        get { return flagLive; }
        set { flagLive = value; }
    }

    public void Die()
    {
        // Moves the object far off screen before deactivating it.
        tm.localPosition = new Vector3(-50f, -2000f, 0f);
        gameObject.SetActive(false);
        flagLive = false;
    }

    public virtual void InitMe()
    {
        flagLive = true;
        tm = transform;
        tm.SetParent(ResPool.Me.EfxRoot);

        // A LiveTime of zero or less leaves y at 0, so the timer in UpdateMe never runs.
        if (LiveTime > 0f)
        {
            timeSelfDestroy.x = 0f;
            timeSelfDestroy.y = LiveTime;
        }
    }

    void Awake()
    {
        InitMe();
    }

    void Update()
    {
        UpdateMe();
    }

    public virtual void Respawn(Vector3 pos)
    {
        gameObject.SetActive(false);
        tm.SetParent(ResPool.Me.EfxRoot);

        gameObject.SetActive(true);
        tm.localPosition = pos;
        flagLive = true;
        // Only the elapsed time is reset; the limit set in InitMe is kept.
        timeSelfDestroy.x = 0f;
    }

    public virtual void UpdateMe()
    {
        if (!flagLive)
            return;

        if (SpdRate > 0)
        {
            tm.localPosition -= MoveMgr.GetAirDragOffset() * (SpdRate);

            if (tm.localPosition.x < -30f)
            {
                flagLive = false;
            }
        }

        if (timeSelfDestroy.x < timeSelfDestroy.y)
        {
            timeSelfDestroy.x += Time.deltaTime;
            // With LiveTime 3 the effect ends on the first frame after more than 3 seconds.
            if (timeSelfDestroy.x > timeSelfDestroy.y)
                flagLive = false;
        }
    }

    public void Stop()
    {
        ps.Stop(true);
    }
}
