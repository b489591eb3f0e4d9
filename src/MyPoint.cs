/*
 * Holds a world position paired with a single float value k.
 */
using UnityEngine;

public struct MyPoint {
	public Vector3 point;
	public float k;
}
