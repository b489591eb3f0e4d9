/*
 * Spins its transform each frame by a fixed rotation built once from RotSpd in Awake, but only
 * between calls to Run and Stop.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
		
		public Vector3 RotSpd;
	
		private Quaternion rotQuat;
	private bool flagActive;
	
	private Transform tm;
	
	void Awake() {
		tm = transform;
		rotQuat = Quaternion.Euler(RotSpd);
	}
	
	public void Run() {
		flagActive = true;
	}
	public void Stop() {
		flagActive = false;
	} 
	
	// Update is called once per frame
	void Update () {
		if (flagActive) {
			tm.rotation *= rotQuat;
		}
	}
}
