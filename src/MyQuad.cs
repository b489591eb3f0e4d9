/*
 * Lets the player cut a mesh in two with a mouse drag. The press and release rays hit a large flat
 * collider that follows the object's pose. The drag segment is pushed out to the object's bounds
 * to get two cut points, and the vertices are split by which side of the cut line they lie on.
 * Each side becomes a fan-triangulated mesh with UVs mapped into the source UV range, on its own
 * child object. Then the original renderer and this script are disabled, and the higher piece gets
 * a Rigidbody pushed along the drag. OnEnable must create the collider before Update raycasts
 * against it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MyQuad : MonoBehaviour {
	/// <summary>
	/// 当前摄像机引用.
	/// </summary>
	public Camera cam;

	/// <summary>
	/// U /水平方向的偏移翻转.
	/// </summary>
	public bool inverseU = false;

	/// <summary>
	/// V /垂直的偏移翻转	.
	/// </summary>
	public bool inverseV = false;
	
	/// <summary>
	/// 引擎组件属性
	/// </summary>
	private MeshFilter mf;

	/// <summary>
	/// 点网格顶部的阵列.
	/// </summary>
	private Vector3[] meshPoints;

	/// <summary>
	/// 渲染可视化组件属性.
	/// </summary>
	private Renderer render;

	/// <summary>
	/// 表面容积的立方体的大小（表面体）.
	/// </summary>
	private Bounds bd;
	
	/// <summary>
	/// 对象大小网格.
	/// </summary>
	private Vector3 size;

	/// <summary>
	/// 变换组件属性缓存.
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// 第一部分的游戏对象.
	/// </summary>
	public GameObject part1;

	/// <summary>
	/// 第二部分的游戏对象.
	/// </summary>
	public GameObject part2;

	/// <summary>
	/// 最大UV和最小UV
	/// </summary>
	Vector2 maxUV = Vector2.zero;
	/// <summary>
	/// The extremes start inverted so that the first UV read in GetMinMaxUV replaces them.
	/// </summary>
	Vector2 minUV = Vector2.one;

	/// <summary>
	///  开始触摸平面位置
	/// </summary>
	private Vector3 startPos;

	/// <summary>
	/// 终点触摸平面位置
	/// </summary>
	private Vector3 endPos;

	/// <summary>
	/// 的射线碰撞器
	/// </summary>
	private GameObject rayTest;
	/// <summary>
	/// OnEnable creates this 10000 by 10000 box with zero depth on a hidden object, and UpdatePos
	/// keeps that object on the quad's position and rotation, so clicks land on the quad's local XY
	/// plane even outside the mesh. OnDisable destroys it.
	/// </summary>
	private BoxCollider testCol;

	/// <summary>
	/// 第一个切割点
	/// </summary>
	private Vector3 cut1 = Vector3.zero;
	/// <summary>
	/// 第二切割点
	/// </summary>
	private Vector3 cut2 = Vector3.zero;
	
	/// <summary>
	/// Caches the local-space vertices and the mesh size that PartMeshPoint and CreateMesh use
	/// later.
	/// </summary>
	void Start () {
		if (!cam) cam = Camera.main;
		mf = GetComponent<MeshFilter>();
		meshPoints = mf.mesh.vertices;
		render = GetComponent<Renderer>();
		bd = render.bounds;
		size = mf.mesh.bounds.size;
		myTransform = transform;
		GetMinMaxUV();
	}
	
	/// <summary>
	/// Refreshes the collider and bounds before any raycast, so that a moved object is cut where it
	/// now is.
	/// </summary>
	void Update () {
		//更新射线碰撞器位置和包围盒
		UpdatePos();


		//记录起点
		if(Input.GetMouseButtonDown(0)){
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			//检查射线碰撞
			if(testCol.Raycast(ray,out hit,Mathf.Infinity)){
				startPos = hit.point;    //点击的起点
				// Resetting the end point makes a press without a drag give equal points, which
				// CalculateCutPoint rejects.
				endPos = startPos;
			}
		}
		//计算分割
		if(Input.GetMouseButtonUp(0)){
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit0;
			// A release that misses the plane keeps the old end point and does not cut.
			if(testCol.Raycast(ray,out hit0,Mathf.Infinity)){
				endPos = hit0.point;    //鼠标击中
				//调用函数，找到分割点
				CalculateCutPoint();
			}
		}
	}
	
	/// <summary>
	/// 得到最小和最大的UV.
	/// </summary>
	void GetMinMaxUV (){
		Mesh m = mf.mesh;
		Vector2[] uvs = m.uv;
		foreach (Vector2 uv in uvs) {
			if (uv.x < minUV.x) {
				minUV.x = uv.x;
			}
			if (uv.y < minUV.y) {
				minUV.y = uv.y;
			}
			if (uv.x > maxUV.x) {
				maxUV.x = uv.x;
			}
			if (uv.y > maxUV.y) {
				maxUV.y = uv.y;
			}
		}
	}
	
	//找到分割点
	void CalculateCutPoint (){
		// A click with no drag gives a zero-length direction, so nothing is cut.
		if (startPos == endPos) return;

		Vector3 v1 = Vector3.zero;
		Vector3 v2 = Vector3.zero;
		//从起点射向终点
		Vector3 vc = endPos - startPos;
		float dis = vc.magnitude;
		// Casts from each end of the drag toward the other end, so each ray meets the bounds near
		// the opposite end's side of the object. If a ray misses, its local point stays at zero.
		Ray rayFront = new Ray(startPos, vc);
		//从终点射向起点
		Ray rayBack = new Ray(endPos, (-vc));
		
		//射线与包围盒相交
		float t;
		// For a drag from (-2,0,0) to (2,0,0) over bounds spanning x -0.5 to 0.5, t is 1.5, so
		// cut1 is (-0.5,0,0) and cut2 by the same rule is (0.5,0,0).
		if(bd.IntersectRay(rayFront,out t)){
			//防止切第二表面
			if(t > dis) return;
			// A hit farther away than the drag length lies past the other end of the drag, so the
			// cut is abandoned.
			cut1 = rayFront.GetPoint(t);
			//转换到本地坐标
			v1 = myTransform.InverseTransformPoint(cut1);
		}
		float t1;
		if(bd.IntersectRay(rayBack,out t1)){
			//防止切第二表面
			if(t1 > dis) return;
			cut2 = rayBack.GetPoint(t1);
			//转换到本地坐标
			v2 = myTransform.InverseTransformPoint(cut2);
		}
		//调用一个切割曲面响应
		PartMeshPoint(v1,v2);
	}

	/// <summary>
	/// 按切割线把网格顶点分成两组
	/// </summary>
	/// <param name="cut1">第一个切割点.</param>
	/// <param name="cut2">第二切割点.</param>
	void PartMeshPoint(Vector3 cut1, Vector3 cut2){
		//没有切过
		if (cut1 == cut2) return;
			
		//切割点
		List<Vector3> cutV1 = new List<Vector3>();
		List<Vector3> cutV2 = new List<Vector3>();
		// Both pieces start and end with the two cut points, so each piece keeps the shared cut
		// edge as a boundary.
		cutV1.Add(cut1);
		cutV2.Add(cut1);
		//基准方向
		Vector3 benchmarkDir = Vector3.zero;
		//切割线向量
		Vector3 cutPointVC = cut2 - cut1;
		// The normalized cross product of (vertex - cut1) with the cut direction flips sign across
		// the line. With the cut from (-0.5,0,0) to (0.5,0,0), vertex (-0.5,-0.5,0) gives (0,0,1)
		// and vertex (0.5,0.5,0) gives (0,0,-1).
		for(int i = 0, count = meshPoints.Length; i < count; i ++){
			//规范化方向向量
			Vector3 normalVec = Vector3.Cross((meshPoints[i] - cut1), cutPointVC).normalized;
			//判断方向是否相同
			if(i == 0){
				// The first vertex's side is the reference; vertices on its side go to the first
				// piece.
				benchmarkDir = normalVec;
			}
			//不计算在切割线上的点
			if(!IsEqual(normalVec, Vector3.zero)) {
				// A cross product near zero means the vertex lies on the cut line, and it is left
				// out of both pieces.
				if (IsEqual(normalVec, benchmarkDir)){
					//同平面点。
					cutV1.Add(meshPoints [i]);
				}else{			
					//两个平面的相对点。
					cutV2.Add(meshPoints [i]);
				}
			}
		}
		// 最后加点的断面
		cutV1.Add(cut2);
		cutV2.Add(cut2);	
		CreateMesh(cutV1.ToArray(), cutV2.ToArray());
	}

	/// <summary>
	/// 在误差范围内判断两个向量是否相等
	/// </summary>
	/// <returns><c>true</c>, if equal was ised, <c>false</c> otherwise.</returns>
	/// <param name="v1">V1.</param>
	/// <param name="v2">V2.</param>
	bool IsEqual(Vector3 v1, Vector3 v2){
		// Each component must lie strictly within 0.1 of the other vector's component, which
		// easily separates opposite unit vectors.
		float constant = 1e-1F;
		bool xV = (v1.x > v2.x-constant) && (v1.x < v2.x+constant);
		bool yV = (v1.y > v2.y-constant) && (v1.y < v2.y+constant);
		bool zV = (v1.z > v2.z-constant) && (v1.z < v2.z+constant);
		return xV && yV && zV;
	}

	/// <summary>
	/// 获取多边形中最左的点。
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="points">Points.</param>
	Vector3 LeftPoint(Vector3[] points){		
		// Expects a non-empty array. On ties the earlier point is kept.
		Vector3 p0 = points[0];
		for(int i = 0; i < points.Length; i ++){
			if (points[i].x < p0.x) {
				p0 = points[i];
			}
		}			
		return p0;		
	}

	/// <summary>
	/// 排序
	/// </summary>
	/// <param name="points">Points.</param>
	void SortPoints(Vector3[] points){
		// Reorders the points in place by slope from the leftmost point, highest first, so the
		// polygon can be fanned from its first vertex.
		Vector3 p0 = LeftPoint(points);
		//数组变量
		List<MyPoint> myPoints = new List<MyPoint>();
		for(int i = 0; i < points.Length; i ++)
		{
			float k;
			//不进行相同的
			if (points [i] == p0){
				k = Mathf.Infinity;
			}
			//斜率
			k = (points [i].y - p0.y)/(points [i].x - p0.x);
			MyPoint point = new MyPoint();
			point.point = points [i];
			point.k = k;
			myPoints.Add (point);
		}
		//排序
		myPoints.Sort((p1, p2) =>{ return p2.k.CompareTo(p1.k);} );
		for (int i = 0; i < myPoints.Count; i++) {
			points [i] = myPoints [i].point;
		}
	}
		
	/// <summary>
	/// 创造两个部分的网格对象
	/// </summary>
	/// <param name="points1">Points1.</param>
	/// <param name="points2">Points2.</param>
	void CreateMesh(Vector3[] points1, Vector3[] points2){
		SortPoints(points1);
		SortPoints(points2);
		Mesh mesh1 = new Mesh();
		Mesh mesh2 = new Mesh();
		for (int z = 0; z < 2; z ++){
			Vector3[] vertices;
			Mesh mesh;
			//第一层面
			if (z == 0){
				vertices = points1;
				mesh = mesh1;
			}else{
				//第二方的面
				vertices = points2;
				mesh = mesh2;
			}
			int count = vertices.Length;
			// A fan of count vertices has count - 2 triangles; with 4 vertices the indices are
			// 0,1,2 then 0,2,3.
			int[] indices = new int[(count - 2) * 3];
			//UV坐标
			Vector2[] uvs = new Vector2[count];			
			//创造三角形
			for (int i = 1; i < count - 1; i ++){
				indices [(i - 1) * 3] = 0;
				indices [(i - 1) * 3 + 1] = i;
				indices [(i - 1) * 3 + 2] = i + 1;
			}
			for (int i = 0; i < count; i ++){
				// Maps local x from -size/2 to size/2 onto 0 to 1; with size.x 1, x = 0.25 gives
				// 0.75.
				uvs[i].x = (vertices[i].x + size.x * 0.5f) / size.x;
				uvs[i].y = (vertices[i].y + size.y * 0.5f) / size.y;
				if (inverseU){
					uvs[i].x = 1 - uvs[i].x;
				}
				if(inverseV){
					uvs[i].y = 1 - uvs[i].y;
				}
				// Rescales into the source mesh's UV range, so a 0.5 maps to the midpoint of minUV
				// and maxUV.
				uvs[i] = Vector2.Scale(uvs[i], (maxUV - minUV)) + minUV;
			}
			//创造值
			mesh.vertices = vertices;
			mesh.triangles = indices;
			mesh.uv = uvs;
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
		}
		CreateObject(mesh1, mesh2);
	}

	/// <summary>
	/// 创建并设置第一，第二实例
	/// </summary>
	/// <param name="mesh1">Mesh1.</param>
	/// <param name="mesh2">Mesh2.</param>
	void CreateObject(Mesh mesh1, Mesh mesh2){
		//关闭代码
		enabled = false;
		//隐形
		render.enabled = false;
		//创建第一部分
		if(!part1) part1 = new GameObject("Part1");
		// Reuses part1 when it is set in the Inspector; otherwise creates a new object.
		MeshFilter meshFilter1 = part1.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer1 = part1.AddComponent<MeshRenderer>();
		meshFilter1.mesh = mesh1;   
		meshRenderer1.material = render.sharedMaterial;

		// Copies the world pose and scale before parenting, so the piece lines up with the hidden
		// original.
		part1.transform.position = myTransform.position;
		part1.transform.rotation = myTransform.rotation;
		part1.transform.localScale = myTransform.lossyScale;
		 
		part1.transform.parent = myTransform;
		//创建第二部分
		if(!part2) part2 = new GameObject("Part2");
		MeshFilter meshFilter2 = part2.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer2 = part2.AddComponent<MeshRenderer>();
		meshFilter2.mesh = mesh2;   
		meshRenderer2.material = render.sharedMaterial;
		
		part2.transform.position = myTransform.position;
		part2.transform.rotation = myTransform.rotation;
		part2.transform.localScale = myTransform.lossyScale;
		
		part2.transform.parent = myTransform;

		AddRigidbody(meshRenderer1, meshRenderer2);
	}

	/// <summary>
	/// 为较高的部分增加刚体并设置质量的中心
	/// </summary>
	/// <param name="renderer1">Renderer1.</param>
	/// <param name="renderer2">Renderer2.</param>
	void AddRigidbody(Renderer r1, Renderer r2){
		// Only the piece whose bounds centre is higher gets a Rigidbody; the other piece stays
		// put.
		Vector3 center1 = r1.bounds.center;
		Vector3 center2 = r2.bounds.center;
		// Sets the centre of mass at the piece's render-bounds centre, converted into its local
		// space. Then adds an impulse at the world cut1 point equal to 0.2 times the drag; a drag
		// of (4,0,0) gives (0.8,0,0).
		if(r1.bounds.center.y > r2.bounds.center.y){
			//增加刚体组件
			Rigidbody rb = r1.gameObject.AddComponent<Rigidbody>();
			rb.drag = 2;
			rb.angularDrag = 4;
			//重心，即质量的中心
			rb.centerOfMass = r1.transform.InverseTransformPoint(center1);
			//沿滑动方向在第一切割点施加冲量
			rb.AddForceAtPosition((endPos - startPos) * 0.2f, cut1, ForceMode.Impulse);
		}else{
			//增加刚体组件
			Rigidbody rb = r2.gameObject.AddComponent<Rigidbody>();
			rb.drag = 2;
			rb.angularDrag = 4;
			//重心，即质量的中心
			rb.centerOfMass = r2.transform.InverseTransformPoint(center2);
			//沿滑动方向在第一切割点施加冲量
			rb.AddForceAtPosition((endPos - startPos) * 0.2f, cut1, ForceMode.Impulse);
		}
	}
	
	/// <summary>
	/// 更新对象位置
	/// </summary>
	void UpdatePos(){
		rayTest.transform.position = myTransform.position;
		rayTest.transform.rotation = myTransform.rotation;
		//更新包围盒，厚度为零时加厚Z轴
		bd = render.bounds;
		// A flat quad's bounds have no depth, so 0.05 is added on z to give Bounds.IntersectRay a
		// volume to hit.
		if (bd.size.z == 0){
			bd.size += new Vector3(0,0,0.05f);
		}
	}
	
	/// <summary>
	/// Shows the current bounds and the last drag line in the editor.
	/// </summary>
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(bd.center, bd.size);
		Gizmos.color = Color.green;
		Gizmos.DrawLine(startPos, endPos);
	}

	//启用（游戏对象的代码）
	void OnEnable(){
		//创建碰撞对象
		rayTest = new GameObject("_RayTest");
		//创建时、设置图层
		rayTest.layer = 31;
		//边框组件
		testCol = rayTest.AddComponent<BoxCollider>();
		//设置大小
		testCol.size = new Vector3(10000, 10000, 0);
		//隐藏状态、不显示任何
		rayTest.hideFlags = HideFlags.HideAndDontSave;
	}
	//禁用（游戏对象的代码）
	void OnDisable(){
		//释放碰撞对象
		Destroy(rayTest);
	}
	//销毁时
	void OnDestroy(){
		//当对象1时不为空
		if(part1) Destroy(part1);
		//当对象2时不为空
		if(part2) Destroy(part2);
	}
}
