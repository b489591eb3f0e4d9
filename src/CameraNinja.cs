/*
 * Drives a camera that can follow a target transform, pan from the keyboard and from one-finger
 * drags, and play a short roll-and-zoom effect. BaseUpdate derives the goal position
 * camPos.ToValue from the followed transform. UpdateOperate advances the effect timer, reads
 * W/A/S/D and touch input, and pans through MoveAlignViewPlane. When clamping is on, both the
 * follow path and the touch path keep x and y inside the same xClamp and yClamp ranges.
 */
using UnityEngine;
using TalroDor;

public class CameraNinja : CameraBase
{
    private Transform tarTm;
   
    /// <summary>
    /// Each range is (min, max) as passed to Mathf.Clamp, so .x must not exceed .y.
    /// </summary>
    private Vector2 xClamp;
    private Vector2 yClamp;
    private bool flagClamp;

    private bool flagCanOperate;

    /// <summary>
    /// Elapsed time in .x and duration in .y; the effect runs only while .x is below .y.
    /// </summary>
    private Vector2 timeRot;
    private Vector2 rotValue;    
    private Vector2 sizeValue;

    /// <summary>
    /// Touch panning starts enabled; FlagCanOperate can switch it off without affecting keyboard
    /// panning.
    /// </summary>
    public CameraNinja(Camera CameraObj) : base(CameraObj)
    {
        flagCanOperate = true;
    }

    public void StickTo(Transform target)
    {
        tarTm = target;
    }


    public Vector2 PosxClamp
    {
        set { xClamp = value; }
    }
    public Vector2 PosyClamp
    {
        set { yClamp = value; }
    }
    public bool FlagClamp
    {
        get { return flagClamp; }
        set { flagClamp = value; }
    }
    public bool FlagCanOperate
    {
        get { return flagCanOperate; }
        set { flagCanOperate = value; }
    }

    protected override void BaseUpdate()
    {
        base.BaseUpdate();

        var nP = camPos.ToValue;
        if (tarTm != null)
        {
            // Places the camera camDis back along its view direction from the target, so the
            // target stays centred at that distance.
            nP = tarTm.localPosition - camDis.Value * camDir;
        }

        if (flagClamp)
        {
            nP.x = Mathf.Clamp(nP.x, xClamp.x, xClamp.y);
            nP.y = Mathf.Clamp(nP.y, yClamp.x, yClamp.y);
        }

        camPos.ToValue = nP;
    }

    public void ShowRotEffect()
    {
        // Restarts the effect with a 0.5 second duration, scaled by GD.GlobleSpd as it advances.
        timeRot.x = 0;
        timeRot.y = 0.5f;

        rotValue.x = 0;
        rotValue.y = 1;

        sizeValue.x = 5;
        sizeValue.y = 6;
    }

    protected override void UpdateOperate()
    {
        if (timeRot.x < timeRot.y)
        {
            timeRot.x += Time.deltaTime * GD.GlobleSpd;

            // Once the elapsed time passes the duration the weight drops to 0, so roll ends at
            // rotValue.x and size at sizeValue.x; for example, a weight of 0.5 gives a size of 5 +
            // (6 - 5) * 0.5 = 5.5.
            var mrotValue = timeRot.x > timeRot.y ? 0 : 1 - GD.GetInterRate(timeRot, 1);

            cameraTm.localRotation = Quaternion.Euler(0, 0, rotValue.x + (rotValue.y - rotValue.x) * mrotValue);
            CameraObj.orthographicSize = sizeValue.x + (sizeValue.y - sizeValue.x) * mrotValue;
        }

        var hValue = 0f;
        var vValue = 0f;
        //键盘操作
        if (Input.GetKey(KeyCode.W))
        {
            // W wins over S and A over D because of the else branches.
            vValue = 0.1f;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            vValue = -0.1f;
        }

        if (Input.GetKey(KeyCode.A))
        {
            hValue = -0.1f;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            hValue = 0.1f;
        }

        // Keyboard pans while a vertical or a horizontal key is held, diagonally with both.
        if(0 != hValue || 0 != vValue)
            MoveAlignViewPlane(hValue, vValue, 0.1f);

        // Touch panning needs exactly one touch outside the UI, an existing PageMap.Me that is not
        // linking, and flagCanOperate; the early returns below only skip the rest of this method.
        if (InputMgr.NowTouchCount == 1 && !InputMgr.FlagTouchedInUI && null != PageMap.Me && !PageMap.Me.FlagLinking && flagCanOperate)
        {
            var tid = InputMgr.GetFirstTouch();
            if (tid == -1) return;
            var offset = InputMgr.SecLastOffset(tid);
            if (offset == Vector3.zero) return;
            // Scales the per-frame touch offset down a hundredfold before panning, so a 50-unit
            // drag pans 0.5.
            offset *= 0.01f;

            MoveAlignViewPlane(offset.x, offset.y, 0.1f);
            // Applies the same bounds as BaseUpdate to the goal position after the drag pan.
            if (flagClamp)
            {
                var nPos = camPos.ToValue;
                nPos.x = Mathf.Clamp(nPos.x, xClamp.x, xClamp.y);
                nPos.y = Mathf.Clamp(nPos.y, yClamp.x, yClamp.y);
                camPos.ToValue = nPos;
            }
        }
    }
}
