/*
 * Shows one frame per frameTime on a SpriteRenderer, an Image or both, then restarts if flagLoop
 * is set or destroys the object. Disabling stops it and shows frame 0; enabling starts it over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpriteFrameAni : MonoBehaviour {
	
	public SpriteRenderer pic;
	public Image pic2;
	public Sprite[] frames;
	public float frameTime;
	public bool flagLoop;
	
	void OnDisable() {
		StopAllCoroutines();
		if (pic) {
			pic.sprite = frames[0];
		}
		if (pic2) {
			pic2.sprite = frames[0];
		}
	}
	
	void OnEnable() {
		StartCoroutine(FrameAni());
	}
	
	IEnumerator FrameAni() {
		WaitForSeconds wfs = new WaitForSeconds(frameTime);
		for (int i = 0; i < frames.Length; i++) {
			if (pic) {
				pic.sprite = frames[i];
			}
			if (pic2) {
				pic2.sprite = frames[i];
			}
			yield return wfs;
		}
		if (flagLoop) {
			// A new coroutine replays the frames from index 0.
			StartCoroutine(FrameAni());
		} else {
			Destroy(gameObject);
		}
	}
}
