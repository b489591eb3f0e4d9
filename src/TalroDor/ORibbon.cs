/*
 * Builds a flat ribbon mesh that trails a tracked Transform, one quad per part, with part 0 at the
 * newest end. AddPart pushes a new head quad at the tracked object's position. It reuses a spare
 * buffer slot when earlier parts were dropped and grows the vertex, UV and index lists otherwise.
 * On each Update, ShrinkMe pulls the tail quad's older edge toward its newer one and drops the
 * part once it closes, UpdateUv spreads U along the trail by length, and the lists are copied into
 * the MeshFilter. FixCutLine mitres a joint from line crossings in a 2D plane where world Z is
 * stored in Y.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalroDor
{
	public class ORibbon : MonoBehaviour 
	{
		/// <summary>
		/// Four vertices per part in buffer order: part i owns indices 4i to 4i + 3, with even ones
		/// offset by minus the right vector and odd ones by plus it.
		/// </summary>
		public List<Vector3> ribbonVertices;
		/// <summary>
		/// Six indices per part, forming triangles (4i, 4i+1, 4i+2) and (4i+2, 4i+1, 4i+3); the
		/// list is sized for maxPart parts.
		/// </summary>
		public List<int> ribbonIndices;
		public List<Vector2> ribbonUvs;
		
		private List<Vector3> posList;
		private List<Vector3> rightList;
		
		private Vector3 nowPos;
		private Vector3 lastPos;
		
		/// <summary>
		/// Distance from the centre line to each edge; every right vector is scaled by it, so the
		/// ribbon is twice this wide.
		/// </summary>
		public float halfWidth;
		
		// 以下用來做突進運算
		private List<Vector3> Rights;		// 向右的量
		private List<float> Distances;		// 相連的點之間的距離
		private float totalDistance;		// 整段路的總長
		/// <summary>
		/// Far-off point that Dead moves every stored position to.
		/// </summary>
		private static Vector3 cemeteryPosition = new Vector3(0, 0, 4096);
		
		/// <summary>
		/// Compared with the Acos result in FixCutLine, which is in radians.
		/// </summary>
		private static float	Degree90 = 90 * Mathf.Deg2Rad;
		
		// 是否要縮短
		private bool flagShrink;
		
		/// <summary>
		/// Path points with index 0 as the newest; AddPart inserts at the front, so this list grows
		/// by one on every accepted call.
		/// </summary>
		private List<Vector3> Positions;
		/// <summary>
		/// Returns the most recently inserted path point.
		/// </summary>
		public Vector3 LastPosition
		{
			get{ return Positions[0]; }
		}
		
		private float lastSliceDis;	// 上次拉開的量
		private int nowPart;		// 總共被分出來的部分
		private int maxPart;		// 目前歷史上最多分出來的部分
		private float firstLength;	// 前一個動量下來的距離
		/// <summary>
		/// Distance the tail edge moves on each Update call, not scaled by frame time.
		/// </summary>
		public float shrinkDis;
		
		/// <summary>
		/// Shifts the first nowPart entries of Rights, Positions and Distances one slot toward the
		/// end, dropping entry nowPart - 1 and leaving slot 0 duplicated in slot 1.
		/// </summary>
		private void MoveNextNode()
		{
			for(int i = nowPart - 1 ; i > 0 ; i --)
			{
				Rights[i] = Rights[i - 1];
				Positions[i] = Positions[i - 1];
				Distances[i] = Distances[i - 1];
			}
		}
		
		private MeshFilter mf;
		private MeshRenderer mr;
		
		public Transform trackObj;
		
		private Bounds bounceBox;
		private Vector3 bounceLineP1;
		private Vector3 bounceLineP2;
		
		// true up:  0, 2, 4, 6, 8,  10, 12, 14
		// true low: 1, 3, 5, 7, 9, 11, 13, 15
		// index:	 0  1  2  3  4   5   6   7
		private void Awake()
		{
			// trackObj and halfWidth must be set before Awake runs. The ribbon starts as one part
			// whose four vertices sit on the two edge points at the tracked position, so it has
			// zero area until a second part is added.
			nowTurnPt = trackObj.localPosition;
			lastTurnPt = nowTurnPt;
			
			transform.localPosition = Vector3.zero;
			
			mf = gameObject.AddComponent<MeshFilter>();
			mr = gameObject.AddComponent<MeshRenderer>();
			mr.material = new Material(Resources.Load("MatLib/RibbonMat01") as Material);
			
			nowPos = trackObj.position;
			lastPos = nowPos;
			
			nowPart = 1;
			maxPart = 1;
			
			Rights = new List<Vector3>();
			Vector3 initRight = trackObj.right;
			Rights.Add(initRight);
			
			Positions = new List<Vector3>();
			Positions.Add(nowPos);
			
			Distances = new List<float>();
			Distances.Add(0);
			
			totalDistance = 0;
			
			flagShrink = false;
		
			ribbonVertices = new List<Vector3>();
			initRight *= halfWidth;
			ribbonVertices.Add(nowPos - initRight);
			ribbonVertices.Add(nowPos + initRight);
			ribbonVertices.Add(nowPos - initRight);
			ribbonVertices.Add(nowPos + initRight);
			
			ribbonUvs = new List<Vector2>();
			ribbonUvs.Add(new Vector2(0, 0));
			ribbonUvs.Add(new Vector2(0, 1));
			ribbonUvs.Add(new Vector2(1, 0));
			ribbonUvs.Add(new Vector2(1, 1));
			
			ribbonIndices = new List<int>();
			ribbonIndices.Add(0);
			ribbonIndices.Add(1);
			ribbonIndices.Add(2);
			ribbonIndices.Add(2);
			ribbonIndices.Add(1);
			ribbonIndices.Add(3);
			
			lastRight = initRight;
		}
		
		/// <summary>
		/// Rebuilds live quads 0 to nowPart - 2 from consecutive Positions and Rights, so quad i
		/// spans path points i and i + 1. Each quad from nowPart - 1 up to maxPart - 2 collapses
		/// onto one point, the right edge of path point nowPart - 1. For example, with nowPart 2
		/// and maxPart 4, quad 0 is rebuilt and quads 1 and 2 collapse.
		/// </summary>
		private void UpdateVertices()
		{
			int index;
			for(int i = 0 ; i < nowPart - 1 ; i ++)
			{
				index = i * 4;
				ribbonVertices[index + 0] = Positions[i] - Rights[i] * halfWidth;
				ribbonVertices[index + 1] = Positions[i] + Rights[i] * halfWidth;
				ribbonVertices[index + 2] = Positions[i + 1] - Rights[i + 1] * halfWidth;
				ribbonVertices[index + 3] = Positions[i + 1] + Rights[i + 1] * halfWidth;
				
				// For live parts these UVs are replaced by UpdateUv on the next Update.
				ribbonUvs[index + 0] = new Vector2(0, 0);
				ribbonUvs[index + 1] = new Vector2(1, 0);
				ribbonUvs[index + 2] = new Vector2(0, 1);
				ribbonUvs[index + 3] = new Vector2(1, 1);
			}
			
			int posCase = nowPart - 1;
			for(int i = posCase ; i < maxPart - 1 ; i ++)
			{
				index = i * 4;
				ribbonVertices[index + 0] = Positions[posCase] + Rights[posCase] * halfWidth;
				ribbonVertices[index + 1] = Positions[posCase] + Rights[posCase] * halfWidth;
				ribbonVertices[index + 2] = Positions[posCase] + Rights[posCase] * halfWidth;
				ribbonVertices[index + 3] = Positions[posCase] + Rights[posCase] * halfWidth;
			}
		}
		
		public void SetFrameTexture()
		{
			
		}
		
		// 1 --> 0
		public Ray Side1Ray
		{
			// Ray along quad 0's minus-right edge, from its older vertex 2 toward vertex 0.
			get
			{
				return new Ray(ribbonVertices[2], (ribbonVertices[0] - ribbonVertices[2]).normalized);
			}
		}
		// 3 --> 1
		public Ray Side2Ray
		{
			get
			{
				return new Ray(ribbonVertices[3], (ribbonVertices[1] - ribbonVertices[3]).normalized);
			}
		}
		
		// 1 --> 0
		public Ray LastSide1Ray
		{
			get
			{
				// Reads quad 1, so the buffers must hold at least two parts; with only one, vertex
				// 6 is out of range and this throws.
				return new Ray(ribbonVertices[6], (ribbonVertices[4] - ribbonVertices[6]).normalized);
			}
		}
		// 3 --> 1
		public Ray LastSide2Ray
		{
			get
			{
				return new Ray(ribbonVertices[7], (ribbonVertices[5] - ribbonVertices[7]).normalized);
			}
		}
		
		public void SetBounceArea(Bounds box, Vector3 p1, Vector3 p2)
		{
			bounceBox = box;
			bounceLineP1 = p1;
			bounceLineP2 = p2;
		}
		
		/// <summary>
		/// Starts a new head part at the tracked object's local position. Later calls are ignored
		/// until FixCutLine clears flagNewDivide, so at most one joint waits for mitring.
		/// </summary>
		public void AddPart(Vector3 normal, Vector3 hitPt)
		{
			if(flagNewDivide)
				return;
			
			if( trackObj == null )
				return;
			
			// trackObj.right 會粒子自己在轉過去後改變，因此要重存一下，但不確定它如何改變
			lastRight = trackObj.right; 	
			// Moves the right vector into the 2D plane FixCutLine works in, where world X stays X
			// and world Z becomes Y.
			lastRight.y = lastRight.z;
			lastRight.z = 0;
			
			contactNormal = normal;
			lastTurnPt = nowTurnPt;
			nowTurnPt = hitPt;
			
			
			nowPart ++;
			
			// A new high-water mark grows every buffer by one part at the front. The new quad has
			// both edges at nowPos, so it starts with zero area, and the old quad 0 becomes quad
			// 1.
			if(nowPart > maxPart)
			{
				maxPart = nowPart;
				Vector3[] newArray = new Vector3[4];
				Vector2[] newUv = new Vector2[4];
				nowPos = trackObj.localPosition;
				
				Positions.Insert(0, nowPos);
				Rights.Insert(0, trackObj.right);
				
				// down4
				Vector3 initRight = trackObj.right * halfWidth;
				newArray[0] = nowPos - initRight;
				newArray[1] = nowPos + initRight;
				newArray[2] = newArray[0];
				newArray[3] = newArray[1];
				ribbonVertices.InsertRange(0, newArray);
				// New UVs are zero here; UpdateUv fills them before the mesh is copied.
				ribbonUvs.InsertRange(0, newUv);
				
				// tri6
				int[] newTri = new int[6];
				newTri[0] = 0;
				newTri[1] = 1;
				newTri[2] = 2;
				newTri[3] = 2;
				newTri[4] = 1;
				newTri[5] = 3;
				ribbonIndices.InsertRange(0, newTri);
			}
			else
			{
				// Reusing a spare slot moves quads 0 to nowPart - 2 back by one, overwriting the
				// first spare quad, then resets quad 0 to zero area at the new head. For example,
				// with nowPart now 3, quad 2 takes quad 1 and quad 1 takes quad 0.
				for(int i = nowPart ; i > 1 ; i --)
				{
					ribbonVertices[i * 4 - 4] = ribbonVertices[(i - 1) * 4 - 4];
					ribbonVertices[i * 4 - 3] = ribbonVertices[(i - 1) * 4 - 3];
					ribbonVertices[i * 4 - 2] = ribbonVertices[(i - 1) * 4 - 2];
					ribbonVertices[i * 4 - 1] = ribbonVertices[(i - 1) * 4 - 1];
				}
				
				nowPos = trackObj.localPosition;
				
				// Positions and Rights still grow here, even though the vertex buffers keep their
				// size.
				Positions.Insert(0, nowPos);
				Rights.Insert(0, trackObj.right);
				
				Vector3 initRight = trackObj.right * halfWidth;
				ribbonVertices[0] = nowPos - initRight;
				ribbonVertices[1] = nowPos + initRight;
				ribbonVertices[2] = nowPos - initRight;
				ribbonVertices[3] = nowPos + initRight;
				
				ribbonIndices[0] = 0;
				ribbonIndices[1] = 1;
				ribbonIndices[2] = 2;
				ribbonIndices[3] = 2;
				ribbonIndices[4] = 1;  
				ribbonIndices[5] = 3;
			}
			
			// Re-points every part after the head at its own four vertices, because earlier
			// entries refer to slots that have moved. For example, part 2 gets entries 12 to 17
			// set to 8, 9, 10, 10, 9, 11.
			for(int i = 1 ; i < nowPart ; i ++)
			{
				int index = i << 2;
				ribbonIndices[i * 6] 	= index;
				ribbonIndices[i * 6+ 1] = index + 1;
				ribbonIndices[i * 6+ 2] = index + 2;
				ribbonIndices[i * 6+ 3] = index + 2;
				ribbonIndices[i * 6+ 4] = index + 1;
				ribbonIndices[i * 6+ 5] = index + 3;				
			}
			UpdateUv();
			
			Debug.Log("Add part");
			
			flagNewDivide = true;
		}
		
		/// <summary>
		/// Order matters: ShrinkMe edits tail vertices before UpdateUv measures lengths, and both
		/// finish before the lists are copied into the mesh.
		/// </summary>
		private void Update ()
		{
			ShrinkMe();
			
			UpdateUv();
			
			mf.mesh.vertices = ribbonVertices.ToArray();
			mf.mesh.uv = ribbonUvs.ToArray();
			mf.mesh.triangles = ribbonIndices.ToArray();
			mf.mesh.RecalculateBounds();
			
			lastPos = nowPos;
			
			// While no joint is pending, nowTurnPt2 follows the tracked object, so FixCutLine gets
			// the position sampled before the split was flagged.
			if(flagNewDivide == false && trackObj != null)
			{
				nowTurnPt2 = trackObj.localPosition;
			}
		}
		
		/// <summary>
		/// Mitres the joint between quads 0 and 1. It builds edge lines for the new direction
		/// (nowVel offset by vN) and for the previous segment (lastTurnPt to nowTurnPt offset by
		/// lastRight) and intersects them in 2D. Each crossing is written back, at height
		/// lastPos.y, into the shared corner vertices.
		/// </summary>
		private void FixCutLine()
		{
			flagNewDivide = false;
			nowTurnPt = nowTurnPt2;
			// Twice the angle between the movement direction and contactNormal, which is not
			// normalised here; for example, a direction 30 degrees off the normal gives 60 degrees
			// and takes the first branch.
			float angHandled = Mathf.Acos( Vector3.Dot(nowVel.normalized, contactNormal) ) * 2;
			if(Mathf.Abs(angHandled) < Degree90)
			{
				// 兩者角度小於90商不需要特別。
				
				Vector3 ptB, ptC, ptF, ptG, ptN, ptR, ptP, ptT;
				Vector2 IntersectPt;
				Vector3 vN;
				// Perpendicular to the movement in the XZ plane, then moved into the 2D plane like
				// lastRight.
				vN = -Vector3.Cross(nowVel.normalized, Vector3.up);
				vN.y = vN.z; vN.z = 0;
				
				ptC.x = nowTurnPt.x + nowVel.x;
				ptC.y = nowTurnPt.z + nowVel.z;
				ptC.z = 0;
				ptC = ptC +  vN * halfWidth;
				
				ptG.x = nowTurnPt.x + nowVel.x;
				ptG.y = nowTurnPt.z + nowVel.z;
				ptG.z = 0;
				ptG = ptG - vN * halfWidth;
				
				ptF.x = nowTurnPt.x;
				ptF.y = nowTurnPt.z;
				ptF.z = 0;
				ptF = ptF + vN * halfWidth;
				
				ptB.x = nowTurnPt.x;
				ptB.y = nowTurnPt.z;
				ptB.z = 0;
				ptB = ptB - vN * halfWidth;
				
				ptN.x = nowTurnPt.x;
				ptN.y = nowTurnPt.z;
				ptN.z = 0;
				ptN = ptN + lastRight * halfWidth;
				
				ptR.x = nowTurnPt.x;
				ptR.y = nowTurnPt.z;
				ptR.z = 0;
				ptR = ptR - lastRight * halfWidth;
				
				ptP.x = lastTurnPt.x;
				ptP.y = lastTurnPt.z;
				ptP.z = 0;
				ptP = ptP + lastRight * halfWidth;
				
				ptT.x = lastTurnPt.x;
				ptT.y = lastTurnPt.z;
				ptT.z = 0;
				ptT = ptT - lastRight * halfWidth;
				
				// The C–F edge crossing the R–T edge becomes vertex 3 and its copy 4; when those
				// lines are near parallel, vertices 2 and 3 take the values of 5 and 4 instead.
				if(GetIntersectPoint(ptC, ptF, ptR, ptT, out IntersectPt))
				{
					ribbonVertices[3] = new Vector3(IntersectPt.x, lastPos.y, IntersectPt.y);
					ribbonVertices[4] = ribbonVertices[3];
					
					Vector2 IntersectPt2;
					if(GetIntersectPoint(ptN, ptP, ptG, ptB, out IntersectPt2))
					{
						ribbonVertices[2] = new Vector3(IntersectPt2.x, lastPos.y, IntersectPt2.y);
						ribbonVertices[5] = ribbonVertices[2];
					}
					else
					{
						Debug.Log("Fuck!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
					}
				}
				else
				{
					ribbonVertices[2] = ribbonVertices[5];
					ribbonVertices[3] = ribbonVertices[4];
				}
				
			}
			else  //90度
			{
				Vector3 ptA, ptB, ptC, ptG, ptN, ptR, ptP, ptT;
				Vector2 IntersectPt;
				Vector3 vN;
				vN = -Vector3.Cross(nowVel.normalized, Vector3.up);
				vN.y = vN.z; vN.z = 0;
				
				ptC.x = nowTurnPt.x + nowVel.x;
				ptC.y = nowTurnPt.z + nowVel.z;
				ptC.z = 0;
				ptC = ptC +  vN * halfWidth;
				
				ptG.x = nowTurnPt.x + nowVel.x;
				ptG.y = nowTurnPt.z + nowVel.z;
				ptG.z = 0;
				ptG = ptG - vN * halfWidth;
				
				
				ptA.x = nowTurnPt.x;
				ptA.y = nowTurnPt.z;
				ptA.z = 0;
				ptA = ptA + vN * halfWidth;
				
				ptB.x = nowTurnPt.x;
				ptB.y = nowTurnPt.z;
				ptB.z = 0;
				ptB = ptB - vN * halfWidth;
				
				
				ptN.x = nowTurnPt.x;
				ptN.y = nowTurnPt.z;
				ptN.z = 0;
				ptN = ptN + lastRight * halfWidth;
				
				ptR.x = nowTurnPt.x;
				ptR.y = nowTurnPt.z;
				ptR.z = 0;
				ptR = ptR - lastRight * halfWidth;
				
				
				ptP.x = lastTurnPt.x;
				ptP.y = lastTurnPt.z;
				ptP.z = 0;
				ptP = ptP + lastRight * halfWidth;
				
				ptT.x = lastTurnPt.x;
				ptT.y = lastTurnPt.z;
				ptT.z = 0;
				ptT = ptT - lastRight * halfWidth;
				
				// Here the C–A edge meets the N–P edge and the R–T edge meets the G–B edge, with
				// copies going to 5 and 4.
				if(GetIntersectPoint(ptC, ptA, ptN, ptP, out IntersectPt))
				{
					ribbonVertices[3] = new Vector3(IntersectPt.x, lastPos.y, IntersectPt.y);
					ribbonVertices[5] = ribbonVertices[3];
					
					Vector2 IntersectPt2;
					if(GetIntersectPoint(ptR, ptT, ptG, ptB, out IntersectPt2))
					{
						ribbonVertices[2] = new Vector3(IntersectPt2.x, lastPos.y, IntersectPt2.y);
						ribbonVertices[4] = ribbonVertices[2];
					}
					else
					{
						Debug.Log("Fuck!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
					}
				}
				else
				{
					ribbonVertices[2] = ribbonVertices[5];
					ribbonVertices[3] = ribbonVertices[4];
				}
			}
		}
		
		//
		// Use distance to cut last edge
		//
		private void ShrinkMe()
		{
			if(nowPart == 0)
			{
				return;
			}
			
			// The buffers hold 4 × maxPart vertices, so index is 4 × nowPart, one past the tail
			// quad. For example, maxPart 3 and nowPart 2 give 12 - 4 = 8, and the tail quad is
			// vertices 4 to 7.
			int index = ribbonVertices.Count - (maxPart - nowPart) * 4;
			
			// Each side runs from the older vertex (index - 2, index - 1) to the newer one, so
			// adding the step moves the older end toward the head.
			Vector3 dstVt = ribbonVertices[index - 4] - ribbonVertices[index - 2];
			float remainLength = dstVt.magnitude;
			
			Vector3 dstVt2 = ribbonVertices[index - 3] - ribbonVertices[index - 1];
			float remainLength2 = dstVt2.magnitude;
			
			// Cut miss match angle
			float fRatio, fRatio2;
			// The longer side moves faster in proportion, so both sides of a mitred corner reach
			// zero together. For example, with sides 4 and 2, side one moves shrinkDis*2 per
			// frame. If the shorter side has length zero, the ratio is infinite and both snap shut.
			if(remainLength > remainLength2)
			{
				fRatio = remainLength / remainLength2;
				fRatio2 = 1f;
			}
			else
			{
				fRatio = 1f;
				// When both sides are zero, 0/0 gives NaN, both comparisons below fail, and the
				// part is dropped.
				fRatio2 = remainLength2 / remainLength;
			}
			
			bool flagNeedZero = false;
			// The tail edge moves toward the head by shrinkDis (times its ratio) each frame. Once a
			// side is shorter than its step, it snaps shut and the part is dropped.
			if(remainLength > shrinkDis * fRatio)
			{
				ribbonVertices[index - 2] += dstVt.normalized * shrinkDis * fRatio;
			}
			else
			{
				flagNeedZero = true;
				ribbonVertices[index - 2] = ribbonVertices[index - 4];
			}
			
			if(remainLength2 > shrinkDis * fRatio2)
			{
				ribbonVertices[index - 1] += dstVt2.normalized * shrinkDis * fRatio2;
			}
			else
			{
				flagNeedZero = true;
				ribbonVertices[index - 1] = ribbonVertices[index - 3];
			}
			
			// Dropping a part only lowers nowPart; its vertices stay in the buffers at zero area
			// as the spare slot AddPart reuses, and the floor of 1 keeps the head quad.
			if(flagNeedZero)
			{
				nowPart --;
				if(nowPart == 0)
				{
					nowPart = 1;
				}
			}
		}
		
		private void UpdateUv()
		{
			float totalLength = 0;
			Vector3 diffV;
			// U runs 0 to 1 along the whole trail, split by each part's length along its left
			// edge. For example, parts of length 3 and 1 get U ranges 0–0.75 and 0.75–1. If the
			// total length is zero, U stays 0.
			float[] lengthArray = new float[nowPart];
			// 加總整條 trail 長度 
			for(int i = 0 ; i < nowPart ; i ++)
			{
				// Length is measured only along the minus-right edge, from vertex 4i to 4i + 2.
				diffV = ribbonVertices[i * 4] - ribbonVertices[i * 4 + 2];
				lengthArray[i] = diffV.magnitude;
				totalLength += lengthArray[i];
			}
			
			float sumRatio = 0;
			{
				Vector2 newUV;
				// Only live parts are rewritten; spare quads keep whatever UVs they had.
				for(int i = 0 ; i < nowPart ; i ++)
				{
					newUV.x = sumRatio;
					newUV.y = 0;
					ribbonUvs[i * 4] = newUV;
					newUV.y = 1;
					ribbonUvs[i * 4 + 1] = newUV;
					
					sumRatio += totalLength > 0 ? lengthArray[i] / totalLength : 0;
					
					newUV.x = sumRatio;
					newUV.y = 0;
					ribbonUvs[i * 4 + 2] = newUV;
					newUV.y = 1;
					ribbonUvs[i * 4 + 3] = newUV;
				}
			}
		}
		
		/// <summary>
		/// Intersects the infinite lines through p1–p2 and p3–p4, using only x and y, by Cramer's
		/// rule on the CalParam coefficients. A determinant below 2 × Deg2Rad, about 0.035, counts
		/// as parallel and returns false with a zero point. For example, the line through (0,2) and
		/// (1,2) gives (0,1,-2), the line through (3,0) and (3,1) gives (1,0,-3), k is -1, and the
		/// result is (3,2).
		/// </summary>
		bool GetIntersectPoint(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, out Vector2 rval)
		{
			Vector3 line1 = CalParam(p1, p2);
			Vector3 line2 = CalParam(p3, p4);
			
			float k = line1.x*line2.y - line2.x*line1.y;
			if(Mathf.Abs(k) < 2.0f*Mathf.Deg2Rad)
			{
				Debug.Log("Debug erooooooooooooooooooooooooooor-----------------------k value:" + k);
				rval = Vector2.zero;
				return false;
			}
			
			rval.x = (line2.z*line1.y-line1.z*line2.y)/k;   
			rval.y = (line1.z*line2.x-line2.z*line1.x)/k;
			
			return true;
		}
		
		/// <summary>
		/// Returns the coefficients (a, b, c) of a·x + b·y + c = 0 through p1 and p2. Flipping all
		/// signs leaves the line unchanged, so the sign is normalised to b &gt; 0, or to a &gt; 0
		/// for a vertical line. Two equal points give all zeros, which GetIntersectPoint then
		/// rejects.
		/// </summary>
		Vector3 CalParam(Vector3 p1, Vector3 p2)
		{
	        // y = ax + b  
	        // ax - y + b = 0;
	        Vector3 line;
	        line.x = p2.y - p1.y;
	        line.y = p1.x - p2.x;
	        line.z = (p2.x - p1.x) * p1.y - (p2.y - p1.y) * p1.x;
			
			// 換邊
			if(line.y < 0)
			{
				line = -line;
			}
			else if(line.y == 0 && line.x < 0)
			{
				line.x = -line.x;
				line.z = -line.z;
			}
			
	        return line;
		}
		
		// 因為粒子運動會把jet的right往粒子本身轉
		// Dot(jetLastRight, jetRight) < 0
		// 因而導致fuck~
		private Vector3 lastTurnPt;
		/// <summary>
		/// Joint points in local space: nowTurnPt is the latest contact and lastTurnPt the one
		/// before, while nowTurnPt2 follows the object until a split is pending.
		/// </summary>
		private Vector3 nowTurnPt;
		private Vector3 nowTurnPt2;
		private Vector3 lastRight;
		
		/// <summary>
		/// Surface normal from the last AddPart, used for the mitre angle.
		/// </summary>
		private Vector3 contactNormal;
		
		/// <summary>
		/// Set by AddPart and cleared by FixCutLine; while it is set, further splits are ignored
		/// and nowTurnPt2 stops following the object.
		/// </summary>
		private bool flagNewDivide;
		
		/// <summary>
		/// After detaching, AddPart returns early and Update stops sampling, but ShrinkMe keeps
		/// running, so the trail keeps closing from its tail.
		/// </summary>
		public void DetachMe()
		{
			trackObj = null;
		}
		
		
		/// <summary>
		/// Read by FixCutLine both as the new direction and as an offset added to nowTurnPt.
		/// </summary>
		private Vector3 nowVel;
		//
		// 以下是針對CrazyFlyer的補救
		//	
		public void Dead()
		{
			// Moves every path point, spare entries included, to cemeteryPosition and rebuilds
			// from them, so live and spare quads alike end up at that point.
			for(int i = 0 ; i < Positions.Count ; i ++)
			{
				Positions[i] = cemeteryPosition;
			}
			UpdateVertices();
		}
		
		public void Reset(Vector3 Origin, Quaternion rot)
		{
			// After a reset, two parts are live (one while the buffers hold only one) and every
			// stored position sits at Origin, so the mesh collapses to a point until the object moves.
			nowPart = maxPart < 2 ? maxPart : 2;
			for(int i = 0 ; i < Positions.Count ; i ++)
			{
				Positions[i] = Origin;
				Rights[i] = rot * Vector3.right;
			}
			totalDistance = 0;
			UpdateVertices();
		}
	}
}
