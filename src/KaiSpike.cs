/*
 * Spike bullet that keeps the base flight but faces along its direction and can always hit the
 * ground.
 */
using UnityEngine;

public class KaiSpike : BulletObj {
	
	// Use this for initialization
	public override void InitMe (Transform p, Vector3 sPos, Vector3 direction, int dealAtk, int typeCode) {
		Debug.Log("Init spike one!!!");
		base.InitMe(p, sPos, direction, dealAtk, typeCode);
		
		tm.localRotation = Quaternion.LookRotation(direction, Vector3.up);
		baseRot = tm.localRotation;
		
		FlagCanHitGround = true;
		
	}
		
}
