/*
 * Destroys its object CountDownTime seconds after Awake.
 */
using UnityEngine;

public class SelfDestroyObj : MonoBehaviour {
	public float CountDownTime;
	
	void Awake() {
		Destroy(gameObject, CountDownTime);
	}
}
