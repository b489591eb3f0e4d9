/*
 * Starts the Rigidbody spinning about x at init, and each update shifts the object opposite the
 * ground drag offset.
 */
using UnityEngine;

public class PartGravity : EfxObj
{
    public Rigidbody ctrl;

    public override void InitMe()
    {
        base.InitMe();

        //力
        ctrl.angularVelocity = new Vector3(3, 0, 0);
    }

    public override void UpdateMe()
    {
        transform.localPosition -= MoveMgr.GetGroundDragOffset();
    }
}
