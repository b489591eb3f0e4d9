// Part of the Unity engine stand-in: GameObject, the node that carries a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool inScene;
        Transform tm;
        bool active = true;

        /// <summary>
        /// Any int is accepted as it is, whereas Unity rejects a layer outside 0 to 31 with an
        /// error and keeps the old value.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be stored here, with no check; Unity throws when the assigned tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            tm = rect ? new RectTransform() : new Transform();
            Attach(tm);
            Engine.Created(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tm = rect ? new RectTransform() : new Transform();
            Attach(tm);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform
        {
            get { return tm; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active) return false;
                Transform p = tm.parentTm;
                return ReferenceEquals(p, null) || p.go.activeInHierarchy;
            }
        }

        internal bool ActiveFlag
        {
            set { active = value; }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            Engine.ChangeActive(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        internal void ReplaceTransform(RectTransform rt)
        {
            Transform old = tm;
            rt.CopyPlacement(old);
            int i = components.IndexOf(old);
            components[i] = rt;
            rt.go = this;
            tm = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(tm, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            list.AddRange(t.go.GetComponents<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, list);
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false, true);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true, true);
        }
    }
}
