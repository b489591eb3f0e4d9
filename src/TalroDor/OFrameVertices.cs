/*
 * Holds one array of vertex positions as a plain public field.
 */
using UnityEngine;

namespace TalroDor{
	public class OFrameVertices{
		
		public Vector3[] vertices;
		
	}
}
