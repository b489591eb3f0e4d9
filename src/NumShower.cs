/*
 * UI number display that can set a value at once, show a pair, or count toward a new value over
 * time, with a separate scale pulse. SetNewValue stores the target and restarts NumIE, which moves
 * nowValue by a share of the remaining gap each frame until time runs out. BigAni restarts
 * ScaleIE, which sets the scale to 0.77777 plus maxSize times one minus the eased rate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NumShower : MonoBehaviour {
	
	
	private int nowValue;
	private int tarValue;
	
	private Vector2 timeChange;
	private Vector2 timeSize;
	private Coroutine numCo, scaleCo;
	
	public Text numTex;
	
	public void SetValue(int v) {	
		nowValue = v;
		tarValue = v;
		
		numTex.text = v.ToString();
		// Pushes timeChange past its end, so a running count stops at its next check.
		timeChange.x = timeChange.y + 1f;
	}
	
	private float maxSize;
	
	public void BigAni(float plusSize = 0.6f, float inTime = 0.35f) {
		maxSize = plusSize;
		timeSize.x = 0;
		timeSize.y = inTime;
		
		
		// A new pulse replaces a running one, so only one advances timeSize.
		if (scaleCo != null) StopCoroutine(scaleCo);
		scaleCo = StartCoroutine(ScaleIE());
	}
	
	IEnumerator ScaleIE() {
		while ( timeSize.x < timeSize.y ) {
			timeSize.x += Time.deltaTime;
			float rate = 0.77777f + (1f - GD.GetInterRate( timeSize, 3)) * maxSize;
			transform.localScale = new Vector3(rate, rate, rate);
			yield return null;
		}
	}
	
	public void Clear() {
		numTex.text = string.Empty;
		nowValue = 0;
		tarValue = 0;
	}
	
	public void SetValue(int v1, int v2) {	
		// Only the text changes; Num keeps its old value.
		numTex.text = v1.ToString() + "/" + v2.ToString();
	}
	
	
	
	public int Num {
		get {
			return nowValue;
		}
	}
	
	public void SetNewValue(int v) {
		SetNewValue(v, 1f);
	}
	
	public void SetNewValue(int v, float inTime) {
		if (nowValue == v) {
			return;
		}
		tarValue = v;
		
		if (nowValue != tarValue) {
			timeChange.x = 0f;
			timeChange.y = inTime;
		} 
		
		// On an inactive object no count runs, so nowValue stays behind tarValue.
		if (gameObject.activeSelf ) {
			// Replaces a running count, so only one advances timeChange.
			if (numCo != null) StopCoroutine(numCo);
			numCo = StartCoroutine(NumIE());
		}
		
		
	}
	
	
	IEnumerator NumIE() {
		while (timeChange.x < timeChange.y) {
			timeChange.x += Time.deltaTime;
			float rate = GD.GetInterRate(timeChange, 0);
			if (rate < 1f) {
				// Adds a floored share of the gap; e.g. a gap of 100 at rate 0.25 adds 25. A
				// negative gap floors away from zero.
				nowValue += Mathf.FloorToInt( (tarValue - nowValue) * rate);
			
			} else {
				nowValue = tarValue;
			}
			
			numTex.text = nowValue.ToString();
			yield return null;
		}
	}
	
	
}
