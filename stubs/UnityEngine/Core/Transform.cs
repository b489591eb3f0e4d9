// Part of the Unity engine stand-in: Transform and RectTransform, the hierarchy with local and
// world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTm;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal void CopyPlacement(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
            parentTm = other.parentTm;
            children = other.children;
            if (!ReferenceEquals(parentTm, null))
            {
                int i = parentTm.children.IndexOf(other);
                if (i >= 0) parentTm.children[i] = this;
            }
            foreach (Transform c in children) c.parentTm = this;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentTm, null) ? localPos : parentTm.TransformPoint(localPos); }
            set { localPos = ReferenceEquals(parentTm, null) ? value : parentTm.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTm, null) ? localRot : parentTm.rotation * localRot; }
            set { localRot = ReferenceEquals(parentTm, null) ? value : Quaternion.Inverse(parentTm.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(parentTm, null) ? localScl : Vector3.Scale(parentTm.lossyScale, localScl); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return ReferenceEquals(parentTm, null) ? p : parentTm.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = ReferenceEquals(parentTm, null) ? position : parentTm.InverseTransformPoint(position);
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return parentTm; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return ReferenceEquals(parentTm, null) ? this : parentTm.root; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (ReferenceEquals(p, parentTm)) return;
            for (Transform t = p; !ReferenceEquals(t, null); t = t.parentTm)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform can't be parented under itself");
                    return;
                }
            }
            Vector3 wpos = position;
            Quaternion wrot = rotation;
            Vector3 wscale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (!ReferenceEquals(parentTm, null)) parentTm.children.Remove(this);
            parentTm = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wpos;
                rotation = wrot;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
            }
            Engine.HierarchyChanged(go, wasActive);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (!c.destroyed && c.go.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public int GetSiblingIndex()
        {
            // Root transforms always answer 0 here, while in Unity they report their place among
            // the scene's root objects.
            return ReferenceEquals(parentTm, null) ? 0 : parentTm.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Root transforms are left as they are here, while Unity moves them among the scene's
            // root objects.
            if (ReferenceEquals(parentTm, null)) return;
            List<Transform> list = parentTm.children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Taken straight from the x and y of localPosition here, while in Unity it is measured
            // from the anchor reference point set by the anchors, not from the parent's pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
