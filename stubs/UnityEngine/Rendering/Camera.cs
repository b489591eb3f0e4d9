// Stands in for Unity's Camera: projection settings and the screen/viewport/world mapping of an orthographic or perspective view; nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>The camera looks along its transform's forward (+z) with its up (+y) as screen up.
    /// Screen points are pixels from the bottom-left corner; viewport points run 0..1 across the
    /// screen, with z the distance along the view direction.</summary>
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera", or else the
        /// first enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject g in Engine.SceneObjects)
                {
                    if (g.destroyed || !g.activeInHierarchy) continue;
                    foreach (Camera c in g.GetComponents<Camera>())
                    {
                        if (!c.enabled) continue;
                        if (g.tag == "MainCamera") return c;
                        if (first == null) first = c;
                    }
                }
                return first;
            }
        }

        /// <summary>Half the view's height and width at distance 1 (perspective) or in world units
        /// (orthographic).</summary>
        void HalfExtents(out float halfW, out float halfH)
        {
            halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfW = halfH * aspect;
        }

        Ray ViewportRay(float vx, float vy)
        {
            Transform t = transform;
            Quaternion rot = t.rotation;
            Vector3 pos = t.position;
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            float sx = vx * 2f - 1f, sy = vy * 2f - 1f;
            if (orthographic)
            {
                Vector3 local = new Vector3(sx * halfW, sy * halfH, nearClipPlane);
                return new Ray(pos + rot * local, rot * Vector3.forward);
            }
            Vector3 dir = new Vector3(sx * halfW, sy * halfH, 1f);
            return new Ray(pos + rot * (dir * nearClipPlane), rot * dir);
        }

        /// <summary>The ray from the near plane through a screen point (pixels; z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            return ViewportRay(w == 0f ? 0f : position.x / w, h == 0f ? 0f : position.y / h);
        }

        /// <summary>Where a world point appears: x, y 0..1 across the view, z its distance along the
        /// view direction.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            float sx, sy;
            if (orthographic)
            {
                sx = local.x / halfW;
                sy = local.y / halfH;
            }
            else
            {
                float d = local.z == 0f ? 1e-7f : local.z;
                sx = local.x / (d * halfW);
                sy = local.y / (d * halfH);
            }
            return new Vector3((sx + 1f) * 0.5f, (sy + 1f) * 0.5f, local.z);
        }
    }
}
