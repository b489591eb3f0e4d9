// Stands in for Unity's trigger detection: enabled BoxColliders whose world boxes start to overlap send OnTriggerEnter(Collider) to both objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Pairs of collider ids whose boxes overlapped at the last physics step.</summary>
        static HashSet<long> overlapping = new HashSet<long>();

        /// <summary>
        /// Unlike Unity, which needs one collider of a pair to be a trigger and one of the objects
        /// to carry a Rigidbody, this step ignores isTrigger and Rigidbody. It considers
        /// BoxColliders only and tests their world axis-aligned boxes rather than the rotated
        /// shapes. It sends only OnTriggerEnter, never OnTriggerStay or OnTriggerExit.
        /// </summary>
        static partial void PhysicsStep()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            List<Bounds> worlds = new List<Bounds>();
            foreach (GameObject g in scene)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    BoxCollider b = c as BoxCollider;
                    if (b == null || b.destroyed || !b.enabled) continue;
                    boxes.Add(b);
                    worlds.Add(b.bounds);
                }
            }
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<BoxCollider, BoxCollider>> entered = new List<KeyValuePair<BoxCollider, BoxCollider>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (ReferenceEquals(boxes[i].go, boxes[j].go) || !Overlap(worlds[i], worlds[j])) continue;
                    int a = boxes[i].id, b = boxes[j].id;
                    long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                    now.Add(key);
                    if (!overlapping.Contains(key)) entered.Add(new KeyValuePair<BoxCollider, BoxCollider>(boxes[i], boxes[j]));
                }
            }
            overlapping = now;
            foreach (KeyValuePair<BoxCollider, BoxCollider> kv in entered)
            {
                SendTrigger(kv.Key, kv.Value);
                SendTrigger(kv.Value, kv.Key);
            }
        }

        static void SendTrigger(Collider to, Collider other)
        {
            GameObject g = to.go;
            if (to.destroyed || g.destroyed || !g.inScene || !g.activeInHierarchy) return;
            SendMessage(g, "OnTriggerEnter", other, true, false);
        }

        /// <summary>Boxes overlap when they share some volume on every axis (touching faces don't count).</summary>
        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && bmin.x < amax.x
                && amin.y < bmax.y && bmin.y < amax.y
                && amin.z < bmax.z && bmin.z < amax.z;
        }
    }
}
