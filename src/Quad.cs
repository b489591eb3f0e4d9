/*
 * Builds textured quads from a Sprite and splits them along a line. InitMe turns the sprite's
 * pixel rect into texture UVs and tests the line against the four edges of a centred quad. On a
 * full top-to-bottom or left-to-right crossing, it writes the split meshes into the oneMf and
 * otherMf filters. It then adds its own MeshFilter and MeshRenderer that show the whole sprite.
 * CutMe later reads that mesh's vertices, repeats the edge tests and swaps in the two-piece,
 * eight-vertex mesh, so InitMe must run before CutMe or the Space key in Update. Every
 * intersection comes from CalParam's line coefficients, solved in GetIntersectPoint.
 */
using UnityEngine;

// vertex array:
// 0, 1, 2, 1, 3, 2

public class Quad : MonoBehaviour {
	protected MeshFilter mf;
	protected MeshRenderer mr;

	private Rect rtSp;
	private Vector2 uvSize;
	private Texture tex;

	private Vector3 off;

	// test
	public Transform oneTm, otherTm;
	public MeshFilter oneMf, otherMf;
	public MeshRenderer oneMr, otherMr;

	public void InitMe (Sprite sp, Vector3 start, Vector3 end)
	{
		uvSize = sp.rect.size;
		// Half the sprite's size in world units: for example, 200×100 px at 100 pixels per unit
		// gives 1×0.5.
		uvSize *= 0.5f / sp.pixelsPerUnit;

		tex = sp.texture;
		Vector2 texSize = tex.texelSize;
		rtSp = sp.rect;
		// texelSize is one over the texture's width and height, so these lines turn pixel units
		// into 0–1 UVs: x = 256 on a 512-wide texture becomes 0.5.
		rtSp.x *= texSize.x;
		rtSp.y *= texSize.y;
		rtSp.width *= texSize.x;
		rtSp.height *= texSize.y;

		// 0, 1, 2, 1, 3, 2
		Vector3 [] v = { new Vector3 (-uvSize.x, uvSize.y, 0),
						 new Vector3 (uvSize.x, uvSize.y, 0),
						 new Vector3 (-uvSize.x, -uvSize.y, 0),
						 new Vector3 (uvSize.x, -uvSize.y, 0)};

		// 交点检测
		Vector3 cut1, cut2, cut3, cut4;
		bool b12, b34, b13, b24;
		// Corners of v are top-left, top-right, bottom-left and bottom-right, so these tests are
		// the top, bottom, left and right edges in that order.
		b12 = GetIntersectPoint (v [0], v [1], start, end, out cut1);
		b34 = GetIntersectPoint (v [2], v [3], start, end, out cut2);
		b13 = GetIntersectPoint (v [0], v [2], start, end, out cut3);
		b24 = GetIntersectPoint (v [1], v [3], start, end, out cut4);
		// The top-and-bottom case is tested first, so a line that crosses all four edges takes the
		// up-down branch.
		bool bUpDown = b12 && b34;
		bool bLeftRight = b13 && b24;
		bool bOneCut = bUpDown || bLeftRight;
		if (bOneCut) {
			if (bUpDown) {
                // This is the left piece. Its UVs run from yMax at the top, because v[0] is the
                // top corner, and cut points are placed by their fraction along the edge.
                Mesh m1 = GetQuadMesh (v [0], cut1, v [2], cut2);
				Vector2 [] uv = { new Vector2 (rtSp.xMin, rtSp.yMax),
								new Vector2 (rtSp.xMin + rtSp.width * GetRate (v [0].x, v [1].x, cut1.x),
												rtSp.yMin + rtSp.height * (1f - GetRate (v [0].y, v [2].y, cut1.y))),
								new Vector2 (rtSp.xMin, rtSp.yMin),
								new Vector2 (rtSp.xMin + rtSp.width * GetRate (v [0].x, v [1].x, cut2.x),
									rtSp.yMin + rtSp.height * (1f - GetRate (v [0].y, v [2].y, cut2.y)))
							      };
                m1.uv = uv;
				oneMf.mesh = m1;
				
				// The right piece keeps this overload's fixed 0–1 UVs, not the sprite rect.
				Mesh m2 = GetQuadMesh (cut1, v [1], cut2, v [3]);
				otherMf.mesh = m2;
			} else if (bLeftRight) {
				oneMf.mesh = GetQuadMesh (v [0], v [1], v [2], v [3], cut3, cut4);
			}
		} else {
		}

		mf = gameObject.AddComponent<MeshFilter> ();
		mr = gameObject.AddComponent<MeshRenderer> ();
		// Traced through SetVertPt with uvSize 1×0.5: the quad spans x 0.5..1.5 and y
		// −0.75..−0.25.
		mf.mesh = GetMesh (uvSize, -uvSize * 0.5f);
		// These UVs replace GetMesh's 0–1 values with the sprite rect, in SetVertPt's corner
		// order: bottom-left, bottom-right, top-right, top-left.
		mf.mesh.uv = new Vector2[] { new Vector2 (rtSp.xMin, rtSp.yMin),
									 new Vector2 (rtSp.xMax, rtSp.yMin),
									 new Vector2 (rtSp.xMax, rtSp.yMax),
									 new Vector2 (rtSp.xMin, rtSp.yMax)
		};
		// Reading Renderer.material makes a per-renderer copy, so the texture change affects only
		// this object.
		mr.material.mainTexture = tex;
	}

	protected Mesh GetMesh (Vector2 size, Vector3 anchorOffset)
	{
		Mesh mesh = new Mesh ();
		Vector3 [] vertPt = new Vector3[4];
		Vector2 [] uvPt = new Vector2[4];

		// The corners come out as bottom-left, bottom-right, top-right and top-left, which the
		// triangles 0,2,1 and 0,3,2 below rely on.
		SetVertPt (ref vertPt, ref size, anchorOffset, 0);
		SetVertUv (ref uvPt, 0);

		// 赋值给mesh
		mesh.vertices = vertPt;
		mesh.uv = uvPt;
		// triangles为vertices数组点的索引，就相当于画图
		mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		mesh.colors32 = new Color32[] { Color32s.White, Color32s.White, Color32s.White, Color32s.White };
		// Bounds are recomputed after the vertices change so that culling uses the new extent.
		mesh.RecalculateBounds ();
		return mesh;
	}

	/// <summary>
	/// By its UVs and triangles, p1..p4 are top-left, top-right, bottom-left and bottom-right.
	/// </summary>
	protected Mesh GetQuadMesh (Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
	{
		Mesh m = new Mesh ();
        m.vertices = new Vector3[] { p1, p2, p3, p4 };
        Vector2 [] u = {new Vector2(0,1), new Vector2(1,1), 
                        new Vector2(0,0), new Vector2(1,0)};
        m.uv = u;
        m.triangles = new int[] { 0, 1, 2, 1, 3, 2 };
		m.colors32 = new Color32[] { Color32s.White, Color32s.White, Color32s.White, Color32s.White };
        m.RecalculateBounds();
		return m;
	}

	protected Mesh GetQuadMesh (Vector2 size, Vector3 off, Rect uvRect)
	{
		Mesh m = new Mesh ();

		// 0, 1, 2, 1, 3, 2
		size *= 0.5f;
		// Corners are top-left, top-right, bottom-left and bottom-right around off, at half of
		// size.
		m.vertices = new Vector3[] { new Vector3(-size.x, size.y, 0) + off,
									 new Vector3(size.x, size.y, 0) + off,
									 new Vector3(-size.x, -size.y, 0) + off,
									 new Vector3(size.x, -size.y, 0) + off};
		m.uv = new Vector2[4];
		return m;
	}

	/// <summary>
	/// Gives the unclamped fraction of who between min and max: min −1, max 1 and who 0 give 0.5.
	/// When max equals min, float division yields infinity or NaN, not an exception.
	/// </summary>
	private float GetRate (float min, float max, float who)
	{
		who -= min;
		return who / (max - min);
	}

	// 两点假设，原来是三角
	protected Mesh GetQuadMesh (Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 cutP1, Vector3 cutP2)
	{
		Mesh m = new Mesh ();
		// The lower piece is moved down by this many world units, which opens a gap between the
		// two pieces.
		float width = 0.1f;
		
		// 0, 1, 2, 1, 3, 2, 4, 5, 6, 5, 7, 6
		m.vertices = new Vector3[] { p1, p2, cutP1, cutP2,
									 cutP1 + new Vector3 (0, -width, 0), cutP2 + new Vector3 (0, -width, 0),
									 p3 + new Vector3 (0, -width, 0), p4 + new Vector3 (0, -width, 0)};

		// Vertices 4 and 5 reuse the UVs of cut points 2 and 3, so the texture stays continuous
		// across the gap.
		Vector2 [] u = {new Vector2 (rtSp.xMin, rtSp.yMax), 
						new Vector2 (rtSp.xMax, rtSp.yMax), 
						new Vector2 (rtSp.xMin + rtSp.width * GetRate (p1.x, p2.x, cutP1.x),
										rtSp.yMin + rtSp.height * (1f - GetRate (p1.y, p3.y, cutP1.y))),
						new Vector2 (rtSp.xMin + rtSp.width * GetRate (p1.x, p2.x, cutP2.x),
										rtSp.yMin + rtSp.height * (1f - GetRate (p1.y, p3.y, cutP2.y))),
						new Vector2 (rtSp.xMin + rtSp.width *  GetRate (p1.x, p2.x, cutP1.x),
										rtSp.yMin + rtSp.height * (1f - GetRate (p1.y, p3.y, cutP1.y))),
						new Vector2 (rtSp.xMin + rtSp.width * GetRate (p1.x, p2.x, cutP2.x),
										rtSp.yMin + rtSp.height * (1f - GetRate (p1.y, p3.y, cutP2.y))),
						new Vector2 (rtSp.xMin, rtSp.yMin), 
						new Vector2 (rtSp.xMax, rtSp.yMin)};
		m.uv = u;
		// Triangles 0–3 make the upper piece and 4–7 the lower piece.
		m.triangles = new int[] {0, 1, 2, 1, 3, 2, 4, 5, 6, 5, 7, 6};
		m.colors32 = new Color32[] { Color32s.White, Color32s.White, Color32s.White, Color32s.White, 
									 Color32s.White, Color32s.White, Color32s.White, Color32s.White 
		};
		m.RecalculateBounds ();
		return m;
	}

	/// <summary>
	/// Writes four corners from startPos onward, so several quads can share one array.
	/// </summary>
	protected static void SetVertPt (ref Vector3 [] vertPt, ref Vector2 nowSize, Vector3 offset, int startPos)
	{
		offset.x -= nowSize.x * 0.5f;
		offset.y = -offset.y + nowSize.y * 0.5f;

		Bounds bound;
		bound = new Bounds (-offset, new Vector3 (nowSize.x, nowSize.y, offset.z));

		vertPt [startPos + 0] = bound.min;
		vertPt [startPos + 1] = new Vector3 (bound.max.x, bound.min.y, offset.z);
		vertPt [startPos + 2] = bound.max;
		vertPt [startPos + 3] = new Vector3 (bound.min.x, bound.max.y, offset.z);
	}

	protected static void SetVertUv (ref Vector2 [] uvPt, int startPos)
	{
		uvPt [startPos + 0] = new Vector2 (0, 0);
		uvPt [startPos + 1] = new Vector2 (1, 0);
		uvPt [startPos + 2] = new Vector2 (1, 1);
		uvPt [startPos + 3] = new Vector2 (0, 1);
	}

	private void GetCutPts (Vector3 start, Vector3 end)
	{
	}

	// 边  斜线与4边各有一个交点

	// 角 斜线与4边各有2个交点
	public void CutMe (Vector3 start, Vector3 end)
	{
		// These vertices are in GetMesh order, with 0 bottom-left and 3 top-left, so p[3]–p[2] is
		// the top edge and p[0]–p[1] the bottom.
		Vector3 [] p = mf.mesh.vertices;
		// 交点
		Vector3 cut1, cut2, cut3, cut4;
		bool b12, b34, b13, b24;
		b12 = GetIntersectPoint (p [3], p [2], start, end, out cut1);
		b34 = GetIntersectPoint (p [0], p [1], start, end, out cut2);
		b13 = GetIntersectPoint (p [3], p [0], start, end, out cut3);
		b24 = GetIntersectPoint (p [2], p [1], start, end, out cut4);
		bool bUpDown = b12 && b34;
		bool bLeftRight = b13 && b24;
		bool bOneCut = bUpDown || bLeftRight;
		if (bOneCut) {
			// 要剪开，并且只剪开1刀
			if (bUpDown) {
				// 产生两片：上短下长；左短右长(顶上无交点，被割的2点+与地面的2个交点)
				mf.mesh = GetQuadMesh (p [0], p [3], p [1], p [2], cut2, cut1);
			} else if (bLeftRight) {
				// 产生两片：左短右长(无交点，上面割的2点+与右侧的2个交点)
				mf.mesh = GetQuadMesh (p [3], p [2], p [0], p [1], cut3, cut4);
			}
		} else {
			// 在2端各有一个交点
		}
	}

	/// <summary>
	/// Computes the same fraction as GetRate.
	/// </summary>
	private float GetUvValue (float min, float max, float v)
	{
		v -= min;
		return v / (max - min);
	}

	/// <summary>
	/// Returns (a, b, c) for a·x + b·y + c = 0 through both points. For (0,−1) to (0,1) it gives
	/// (2, 0, 0), the line x = 0. Signs are flipped so that b ≥ 0, or a ≥ 0 when b is 0.
	/// </summary>
	private Vector3 CalParam (Vector3 p1, Vector3 p2)
	{
		Vector3 ab;
		//因为屏幕坐标系化后，Y值与空间数学坐标系Z值相反，所以y1-y2
		ab.x = p2.y - p1.y;
		ab.y = p1.x - p2.x;
		//因为屏幕坐标系化后，Y值与空间数学坐标系Z值相反，所以x1*y2--x2*y1
		ab.z = (p2.x - p1.x) * p1.y - (p2.y - p1.y) * p1.x;
		//y恒正
		if (ab.y < 0) {
			ab = -ab;
		} else if (ab.y == 0.0f && ab.x < 0) {
			ab.x = -ab.x;
			ab.z = -ab.z;
		}

		return ab;
	}

	private bool GetIntersectPoint (Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, out Vector3 rval)
	{
		Vector3 ab = CalParam (p1, p2);
		Vector3 cd = CalParam (p3, p4);

		// The determinant grows with both segments' lengths, so this fixed threshold for treating
		// lines as parallel depends on scale.
		float fDivider = ab.x * cd.y - cd.x * ab.y;
		
		//平行
		if (Mathf.Abs (fDivider) < 0.034906585f) {
			rval = Vector3.zero;
			return false;
		}
		// Cramer's rule solves the two line equations together.
		rval.x = (cd.z * ab.y - ab.z * cd.y) / fDivider;//x
		rval.y = (ab.z * cd.x - cd.z * ab.x) / fDivider;//y
		rval.z = 0;

		//由于直线会延长所以要判断是不是在线段范围内
		if (rval.x >= Mathf.Min (p1.x, p2.x)
			&& rval.x <= Mathf.Max (p1.x, p2.x)
			&& rval.y >= Mathf.Min (p1.y, p2.y)
			&& rval.y <= Mathf.Max (p1.y, p2.y)) {
			return true;
		}
		return false;
	}

	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Space)) {
			// Cuts along the vertical line x = 0; mf is set only by InitMe.
			CutMe (new Vector3 (0, -1, 0), new Vector3 (0, 1, 0));
		}
	}
}
