/*
 * Copies a path, puts the object at its first point, then jumps to the next point each frame until
 * the path runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackMover : MonoBehaviour
{
	public List<Vector3> strokePath;
	public TrailRenderer tr;
	public Material[] matList;
	Transform tm;
	public void InitPath(List<Vector3> path)
	{
		strokePath = new List<Vector3>();
		for (int i = 0; i < path.Count; i++)
		{
			strokePath.Add(path[i]);
		}
		tm.localPosition = strokePath[0];
		strokePath.RemoveAt(0);
		// The int overload of Random.Range excludes 3, so one of the first three materials is
		// chosen.
		tr.material = matList[Random.Range(0, 3)];
	}
	void Awake()
	{
		tm = transform;
	}
	void Update()
	{
		if (strokePath.Count > 0)
		{
			tm.localPosition = strokePath[0];
			strokePath.RemoveAt(0);
		}
	}
}
