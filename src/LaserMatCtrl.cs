/*
 * Drives a beam that aims at the player when InitMe is called, scrolls its texture, and turns
 * toward a target point. The target follows the player only briefly and then stays fixed. Once the
 * beam lines up with the target, it narrows to nothing and stops updating. Update does nothing
 * until InitMe sets flagLive.
 */
using UnityEngine;
using System.Collections;

public class LaserMatCtrl : MonoBehaviour 
{	public MeshRenderer[] mr;
	public Transform tm;
	public float StartXOffset,Alpha;
	Vector3 nowDir;
	float rotAngle;
	Vector2 timeTracing; 
	Vector3 tarPos;
	bool flagLive;
	Vector3 toDir;

	public void InitMe(float a)
	{  nowDir=GameMgr.Me.PlayerPos-tm.position;
       nowDir.z=0;
       tm.rotation=Quaternion.LookRotation(nowDir,Vector3.forward)*Quaternion.Euler(90,-90,a);
       timeTracing.x=0;
	   timeTracing.y=1;  //tracks the player until this time
	   tm.localScale=new Vector3(100,1,1);
       flagLive=true;
	}
	
	// Use this for initialization
	void Awake () 
	{  StartCoroutine("RunAni");
	}
	
   IEnumerator RunAni()
   {  yield return null;
   }


	// Update is called once per frame
	void Update () 
	{ if(!flagLive) return;

         // The target copies the player position only while the elapsed time is under
         // timeTracing.y, so for the first second; after that tarPos stays frozen.
         timeTracing.x+=Time.deltaTime;
		  if(timeTracing.x<timeTracing.y)
          tarPos=GameMgr.Me.PlayerPos; 
		  // Scrolls the texture 3 units per second, scaled by GD.GlobleSpd. Subtracting 1 past 1
		  // wraps it, so 1.02 becomes 0.02.
		  StartXOffset+=Time.deltaTime*3*GD.GlobleSpd;
	      mr[0].material.mainTextureOffset=new Vector2(StartXOffset,0);
	      if(StartXOffset>1) StartXOffset--;
		  
		  toDir=tarPos-tm.position; toDir.z=0;
		  // Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's z picks the
		  // turning direction.
		  Vector3 cross=Vector3.Cross(toDir.normalized,tm.right);
		  rotAngle=Vector3.Angle(toDir.normalized,tm.right);
		  if(cross.z<0)rotAngle=-rotAngle; 
		  // Each second it turns about five times the remaining angle. Within 0.01 degrees, width
		  // drops 0.1 per frame, so about ten frames from 1 to zero.
		  if(Mathf.Abs(rotAngle)>0.01f) 
		     tm.rotation*=Quaternion.Euler(0,0,rotAngle*Time.deltaTime*5);
          else
          {  Vector3 v3=tm.localScale;
             v3.y-=0.1f;
             tm.localScale=v3;
             // Clamping at zero and clearing flagLive ends all further updates.
             if(v3.y<0){v3.y=0;flagLive=false;}
             tm.localScale=v3;
          }
	}


	
   IEnumerator RotateAim(float angle)
   {  rotAngle=angle; tm.localRotation=Quaternion.LookRotation(Vector3.left,Vector3.up);
	  
	  while(Mathf.Abs(rotAngle)>0.01f) 
	  {  toDir=GameMgr.Me.PlayerPos-tm.position;  
	     float abAng=Vector3.Angle(nowDir,toDir);
	     if(abAng>3)abAng=3;
         if(abAng<-3)abAng=-3;
	     tm.rotation*=Quaternion.Euler(0,0,abAng);
	     nowDir=tm.forward;
	     yield return null;
	  }
   }
}
