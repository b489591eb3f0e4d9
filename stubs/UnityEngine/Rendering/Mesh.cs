// Stands in for Unity's Mesh and MeshFilter: vertex data held as arrays, bounds computed from them.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] cols = new Color32[0];
        int[] tris = new int[0];
        Bounds box;

        public Mesh()
        {
        }

        /// <summary>A copy of the mesh data under the same name, as a renderer's own instance.</summary>
        internal Mesh Duplicate()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.verts = (Vector3[])verts.Clone();
            m.norms = (Vector3[])norms.Clone();
            m.uvs = (Vector2[])uvs.Clone();
            m.cols = (Color32[])cols.Clone();
            m.tris = (int[])tris.Clone();
            m.box = box;
            return m;
        }

        // Like Unity, the arrays are copied in and out: changing a returned array changes nothing
        // until it is assigned back.

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get { return (Color32[])cols.Clone(); }
            set { cols = value == null ? new Color32[0] : (Color32[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { tris = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return verts.Length; }
        }

        public Bounds bounds
        {
            get { return box; }
            set { box = value; }
        }

        /// <summary>The smallest axis-aligned box holding every vertex (a zero box when there are none).</summary>
        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                box = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (Vector3 v in verts)
            {
                lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
            }
            box = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        /// <summary>Per-vertex normals: the normalized sum of the face normals of the triangles that
        /// use the vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                if (a < 0 || b < 0 || c < 0 || a >= n.Length || b >= n.Length || c >= n.Length) continue;
                Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool ownsMesh;

        /// <summary>The mesh as assets and other filters may share it.</summary>
        public Mesh sharedMesh
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsMesh = false;
            }
        }

        /// <summary>This filter's own mesh: the first read copies a shared mesh (or makes an empty one
        /// when there is none) so changes don't reach other users; an assigned mesh is taken as this
        /// filter's own.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh || IsNull(shared))
                {
                    shared = IsNull(shared) ? new Mesh() : shared.Duplicate();
                    if (shared.name.Length > 0 && !shared.name.EndsWith(" Instance", StringComparison.Ordinal))
                    {
                        shared.name = shared.name + " Instance";
                    }
                    ownsMesh = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMesh = true;
            }
        }
    }
}
