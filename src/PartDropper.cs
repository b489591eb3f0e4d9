/*
 * Drifts and spins an effect object while the stage is playing. Awake gets a vertical velocity
 * from GD.RandomFloat within ±yFix, and a spin rate from GD.RandomFloat between half of RotValue
 * and RotValue. The spin uses all three axes when flagAllRot is set, and only z otherwise.
 * UpdateMe moves the object by the velocity on every call, not scaled by time, and rotates it by
 * rotAdd degrees per second.
 */
using UnityEngine;

public class PartDropper : EfxObj
{

    /// <summary>
    /// 是否全轴向旋转 (8字飞行：前后翻滚)
    /// </summary>
    public bool flagAllRot = false;

#region 移动力度、旋转力度
    /// <summary>
    /// 移动偏差
    /// </summary>
    public float yFix = 0.05f;

    /// <summary>
    /// 旋转力度
    /// </summary>
    public float RotValue = 5;
#endregion

    /// <summary>
    /// 滑落速度
    /// </summary>
    Vector3 velocity;
    Vector3 rotAdd;

    public void VelocityUp()
    {
        // Forces the motion upward at double speed, so -0.03 becomes 0.06.
        velocity.y = Mathf.Abs(velocity.y) * 2;
    }
    public void VelocityDown()
    {
        velocity.y = -Mathf.Abs(velocity.y) * 2;
    }

    public void ChangeVelocity(Vector3 nVelocity)
    {
        velocity = nVelocity;
    }

    //↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓
    //继承系统响应实现↓

    // Use this for initialization
    void Awake()
    {
        // Runs before velocity and spin are set.
        InitMe();

        //受力方向
        velocity = new Vector3(0, GD.RandomFloat(-yFix, yFix), 0);

        //旋转方式
        var lRot = GD.RandomFloat(RotValue * 0.5f, RotValue);

        if (flagAllRot)
        {
            //向前翻滚 
            rotAdd = new Vector3(lRot, lRot, lRot);
        }
        else
        {
            rotAdd = new Vector3(0, 0, lRot); //2Dの両方向用
        }
    }

    public override void UpdateMe()
    {
		if(!StageMgr.Me.FlagPlaying) return;

        base.UpdateMe();

        //存活判定
        if (flagLive)
        {
            //变换位置
            tm.localPosition += velocity;
            //旋转
            tm.rotation *= Quaternion.Euler(rotAdd * Time.deltaTime);
        }
    }
}
