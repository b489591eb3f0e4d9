// Stands in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer, SpriteRenderer): data holders, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool isEnabled = true;
        Material shared;
        [NonSerialized] bool ownsMaterial;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        /// <summary>This renderer's own material: the first read copies the shared material (or makes a
        /// blank one when there is none) so changes don't reach other users; an assigned material is
        /// taken as this renderer's own.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial || IsNull(shared))
                {
                    if (IsNull(shared)) shared = Material.Blank("Default-Material");
                    else
                    {
                        Material copy = new Material(shared);
                        copy.name = shared.name + " (Instance)";
                        shared = copy;
                    }
                    ownsMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMaterial = true;
            }
        }

        /// <summary>The world-space box around what is drawn: the mesh's bounds taken through the
        /// object's transform (position, rotation and scale), or a zero box at the position when the
        /// object has no mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh m = LocalMesh();
                Transform t = go.transform;
                if (IsNull(m)) return new Bounds(t.position, Vector3.zero);
                Bounds local = m.bounds;
                Vector3 lo = local.min, hi = local.max;
                Vector3 wlo = Vector3.zero, whi = Vector3.zero;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
                    Vector3 w = t.TransformPoint(corner);
                    if (i == 0)
                    {
                        wlo = w;
                        whi = w;
                        continue;
                    }
                    wlo = new Vector3(Math.Min(wlo.x, w.x), Math.Min(wlo.y, w.y), Math.Min(wlo.z, w.z));
                    whi = new Vector3(Math.Max(whi.x, w.x), Math.Max(whi.y, w.y), Math.Max(whi.z, w.z));
                }
                return new Bounds((wlo + whi) * 0.5f, whi - wlo);
            }
        }

        Mesh LocalMesh()
        {
            MeshFilter mf = go.GetComponent<MeshFilter>();
            return mf == null ? null : mf.sharedMesh;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite shown;

        public Sprite sprite
        {
            get { return shown; }
            set { shown = value; }
        }
    }
}
