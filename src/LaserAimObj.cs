/*
 * Starts each laser at -60 plus 24 per index, jittered by up to 4 either way; FlagAimOK always
 * reports true.
 */
using UnityEngine;

public class LaserAimObj : EfxObj {
	
	public LaserMatCtrl[] lasers;
	
	public override void InitMe () {
		base.InitMe();
		
		for (int i = 0; i < lasers.Length; i++) {
			lasers[i].InitMe(-60 + i * 24+ GD.RandomFloat(-4f, 4f));
		}
	}
	public bool FlagAimOK {
		get {
			return true;
		}
	}
	private float rotSpd;
	private Vector3 nowDir;
}
