// Stands in for Unity's Collider and BoxCollider: a box in the object's space, its world bounds and ray tests against it.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int nextId;
        [NonSerialized] internal readonly int id = ++nextId;
        bool isEnabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>The world-space axis-aligned box around the collider.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Casts a ray against this collider only (its world box), up to maxDistance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            if (!isEnabled || !bounds.IntersectRay(ray, out distance) || distance > maxDistance) return false;
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.distance = distance;
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        Vector3 boxCenter = Vector3.zero;
        Vector3 boxSize = Vector3.one;

        /// <summary>The box's centre in the object's local space.</summary>
        public Vector3 center
        {
            get { return boxCenter; }
            set { boxCenter = value; }
        }

        /// <summary>The box's size in the object's local space.</summary>
        public Vector3 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        /// <summary>The box taken through the transform (scale, rotation, position) and wrapped in a
        /// world axis-aligned box.</summary>
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector3 e = Vector3.Scale(boxSize * 0.5f, scale);
                e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
                Quaternion r = t.rotation;
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                Vector3 ext = new Vector3(
                    Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                    Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                    Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
                Vector3 c = t.position + r * Vector3.Scale(boxCenter, scale);
                return new Bounds(c, ext * 2f);
            }
        }
    }
}
