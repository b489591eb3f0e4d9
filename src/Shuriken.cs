/*
 * Spins a bullet on a plane tilted 45 degrees, at a speed chosen randomly in Awake, pausing while
 * global speed is zero.
 */
using UnityEngine;

public class Shuriken : BulletObj {

	float nowRot;
	// Use this for initialization
	void Awake () 
	{  tm=transform;
	   rotZ=Random.Range(minRotZ,maxRotZ)*10;
	}
	
	public override void InitMe(Transform p,Vector3 stPos,Vector3 stHigh,int dealAtk,int typeCode)
    {  base.InitMe(p,stPos,stHigh,dealAtk,typeCode);
       nowRot=0;
    }

    protected override void UpdateMe() 
    {  if(GD.GlobleSpd==0) return;
        nowRot+=rotZ*GD.GlobleSpd*Time.deltaTime;
	    // Wrapping keeps the angle below 360.
	    if(nowRot>360)nowRot-=360;
		tm.localRotation=Quaternion.Euler(45,0,0)*Quaternion.Euler(0,0,nowRot); 
    }
}
