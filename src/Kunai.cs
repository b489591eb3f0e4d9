/*
 * Kunai bullet that faces back along its flight and hides its trail once the collider is off,
 * which base UpdateMe does on hitting the ground.
 */
using UnityEngine;

public class Kunai : BulletObj {
	
	public GameObject trackObj;
	
	// Use this for initialization
	public override void InitMe (Transform p, Vector3 sPos, Vector3 direction, int dealAtk, int typeCode) {
		Debug.Log("Init kunai one!!!");
		base.InitMe(p, sPos, direction, dealAtk, typeCode);
		
		tm.localRotation = Quaternion.LookRotation(-direction, Vector3.back);
		baseRot = tm.localRotation;
		FlagCanHitGround = true;
		box.enabled = true;

	}
	
	
	protected override void UpdateMe () {
		
		base.UpdateMe();
		if (!box.enabled && trackObj.activeSelf) {
			trackObj.SetActive(false);
		}
		// This tests spd, the set speed, not nowSpd, so only a kunai set to zero speed slides by
		// the ground drag here.
		if (spd == 0) {
			Pos -= MoveMgr.GetGroundDragOffset();
		}
	}
}
