// Part of the Unity engine stand-in: the frame loop and the object model behind it. This is the
// host-facing entry: the start (player/) and the tests build the scene, register prefabs, feed
// input and step frames through it. Messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy, ...) are found by reflection on the most-derived class, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>One frame lasts 1/30 s of unscaled time, and a microsecond: a device's frames
        /// never land exactly on the target rate, and the game's timers, which test with '>',
        /// would stall on a sum that hits their limit exactly.</summary>
        public const float FrameTime = 1f / 30f + 1e-6f;

        /// <summary>Where Debug.Log lines go.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Exceptions thrown by scripts, which Unity logs and survives.</summary>
        public static int ExceptionCount;
        public static Exception LastException;

        /// <summary>While set, new GameObjects are assets: no messages until instantiated.</summary>
        public static bool MakingAssets;

        static List<GameObject> scene = new List<GameObject>();
        static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static List<string> resourceOrder = new List<string>();
        static Queue<Action> posted = new Queue<Action>();
        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static partial void PhysicsStep();
        static partial void AnimatorStep();

        // ---------------------------------------------------------------- host side

        /// <summary>Drops the scene, the prefabs and the clock, as a fresh start of the player.</summary>
        public static void Reset(int seed)
        {
            foreach (GameObject g in scene.ToArray()) MarkDestroyed(g);
            scene.Clear();
            pendingDestroy.Clear();
            resources.Clear();
            resourceOrder.Clear();
            posted.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Random.Seed(seed);
            ExceptionCount = 0;
            LastException = null;
            MakingAssets = false;
        }

        public static string PersistentDataPath = ".";

        public static void SetScreen(int width, int height)
        {
            Screen.w = width;
            Screen.h = height;
        }

        /// <summary>Registers an asset for Resources.Load under its path, e.g. "Pages/Cover".</summary>
        public static void Register(string path, Object asset)
        {
            GameObject g = asset as GameObject;
            if (g != null) MarkAsset(g.transform);
            if (!resources.ContainsKey(path)) resourceOrder.Add(path);
            resources[path] = asset;
        }

        static void MarkAsset(Transform t)
        {
            t.go.isAsset = true;
            if (t.go.inScene)
            {
                t.go.inScene = false;
                scene.Remove(t.go);
            }
            foreach (Transform c in t.children) MarkAsset(c);
        }

        /// <summary>Brings an object built as an asset into the scene, as loading a scene does:
        /// its fields are set, then Awake and OnEnable run.</summary>
        public static void Activate(GameObject root)
        {
            AddToScene(root.transform);
            Awaken(root.transform);
        }

        static void AddToScene(Transform t)
        {
            t.go.isAsset = false;
            if (!t.go.inScene)
            {
                t.go.inScene = true;
                scene.Add(t.go);
            }
            foreach (Transform c in t.children) AddToScene(c);
        }

        /// <summary>Runs an action at the start of the next frame, as a message from the Java side
        /// (UnitySendMessage) arrives on the main thread.</summary>
        public static void Post(Action action)
        {
            lock (posted) posted.Enqueue(action);
        }

        /// <summary>UnitySendMessage: calls a method by name on the scene object of that name.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Post(delegate
            {
                GameObject g = Find(objectName);
                if (g == null) Debug.LogError("UnitySendMessage: no object named " + objectName);
                else SendMessage(g, methodName, message, true, true);
            });
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string objectName)
        {
            foreach (GameObject g in scene)
            {
                if (!g.destroyed && g.activeInHierarchy && g.name == objectName) return g;
            }
            return null;
        }

        /// <summary>Every scene object, in creation order.</summary>
        public static List<GameObject> SceneObjects
        {
            get { return new List<GameObject>(scene); }
        }

        /// <summary>Runs one frame of 1/30 s.</summary>
        public static void Step()
        {
            Time.Advance();
            RunPosted();
            Input.BeginFrame();
            PhysicsStep();
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && Alive(mb) && mb.awoken)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && Alive(mb)) Call(mb, "Update");
            }
            RunCoroutines();
            AnimatorStep();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && Alive(mb)) Call(mb, "LateUpdate");
            }
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>OnApplicationQuit on every object, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>The application loses or regains focus.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnApplicationFocus", focus);
        }

        // ---------------------------------------------------------------- frame parts

        static void RunPosted()
        {
            while (true)
            {
                Action a;
                lock (posted)
                {
                    if (posted.Count == 0) return;
                    a = posted.Dequeue();
                }
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static bool Alive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.EnabledFlag && mb.go.inScene && mb.go.activeInHierarchy;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in scene)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.EnabledFlag) list.Add(mb);
                }
            }
            return list;
        }

        static void RunCoroutines()
        {
            foreach (GameObject g in scene.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    foreach (Coroutine co in mb.coroutines.ToArray())
                    {
                        if (co.Ready && !mb.destroyed && g.activeInHierarchy) co.Step();
                    }
                    mb.coroutines.RemoveAll(delegate(Coroutine co) { return co.done; });
                    for (int i = 0; i < mb.invokes.Count; i++)
                    {
                        if (mb.invokes[i].Value > Time.time || mb.destroyed) continue;
                        string n = mb.invokes[i].Key;
                        mb.invokes.RemoveAt(i);
                        i--;
                        // If the name has no parameterless method, Call returns false and the
                        // invoke is dropped silently. Unity instead logs an error that the invoked
                        // method couldn't be called.
                        Call(mb, n);
                    }
                }
            }
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            foreach (KeyValuePair<Object, float> kv in pendingDestroy)
            {
                if (kv.Value <= Time.time) due.Add(kv);
            }
            foreach (KeyValuePair<Object, float> kv in due)
            {
                pendingDestroy.Remove(kv);
                DestroyNow(kv.Key);
            }
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return false;
            Invoke(m, mb, args.Length == 0 ? null : args);
            return true;
        }

        static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void SendMessage(GameObject g, string name, object value, bool hasValue, bool requireReceiver)
        {
            bool received = false;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = hasValue ? FindMethod(mb.GetType(), name, 1) : null;
                if (m != null)
                {
                    Invoke(m, mb, new object[] { value });
                    received = true;
                    continue;
                }
                m = FindMethod(mb.GetType(), name, 0);
                if (m != null)
                {
                    Invoke(m, mb, null);
                    received = true;
                }
            }
            if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled || !mb.EnabledFlag || mb.destroyed) return;
            mb.onEnableCalled = true;
            Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.go.inScene || !mb.go.activeInHierarchy || !mb.awoken) return;
            if (mb.EnabledFlag) Enable(mb);
            else Disable(mb);
        }

        /// <summary>Awake then OnEnable on every script of an active subtree.</summary>
        static void Awaken(Transform t)
        {
            GameObject g = t.go;
            if (!g.activeInHierarchy || g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Awake(mb);
                if (g.activeInHierarchy) Enable(mb);
            }
            foreach (Transform child in t.children.ToArray()) Awaken(child);
        }

        static void Deactivate(Transform t)
        {
            GameObject g = t.go;
            if (!g.activeSelf) return;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Disable(mb);
                mb.StopAllCoroutines();
            }
            foreach (Transform child in t.children.ToArray()) Deactivate(child);
        }

        internal static void ChangeActive(GameObject g, bool value)
        {
            bool was = g.activeInHierarchy;
            if (!value && was && g.inScene)
            {
                Deactivate(g.transform);
                g.ActiveFlag = false;
                return;
            }
            g.ActiveFlag = value;
            HierarchyChanged(g, was);
        }

        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            if (!g.inScene || g.destroyed) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) Awaken(g.transform);
            else if (!now && wasActive)
            {
                // Reparented under an inactive object.
                g.ActiveFlag = true;
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
                foreach (Transform child in g.transform.children.ToArray()) Deactivate(child);
            }
        }

        // ---------------------------------------------------------------- creation

        internal static void Created(GameObject g)
        {
            if (MakingAssets)
            {
                g.isAsset = true;
                return;
            }
            g.inScene = true;
            scene.Add(g);
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == typeof(Transform)) return g.transform;
            if (type == typeof(RectTransform))
            {
                RectTransform existing = g.transform as RectTransform;
                if (existing != null) return existing;
                RectTransform rt = new RectTransform();
                g.ReplaceTransform(rt);
                return rt;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type.Name + " is not a component that can be added");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && g.GetComponent(req.m_Type0) == null) AddComponent(g, req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            g.Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && g.inScene && g.activeInHierarchy)
            {
                Awake(mb);
                Enable(mb);
            }
            return c;
        }

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            Component srcComp = original as Component;
            if (srcRoot == null && srcComp != null) srcRoot = srcComp.go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (srcRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = CloneTree(srcRoot, null, map);
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
            {
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            }
            if (!ReferenceEquals(srcRoot.transform.parentTm, null))
            {
                clone.transform.localPosition = srcRoot.transform.position;
                clone.transform.localRotation = srcRoot.transform.rotation;
                clone.transform.localScale = srcRoot.transform.lossyScale;
            }
            clone.name = srcRoot.name + "(Clone)";
            AddToScene(clone.transform);
            Awaken(clone.transform);
            return srcComp != null ? map[srcComp] : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, src.transform is RectTransform, false);
            g.layer = src.layer;
            g.tag = src.tag;
            g.ActiveFlag = src.activeSelf;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)copy).EnabledFlag = b.EnabledFlag;
                g.Attach(copy);
                map[c] = copy;
            }
            if (parent != null)
            {
                g.transform.parentTm = parent;
                parent.children.Add(g.transform);
            }
            foreach (Transform child in src.transform.children)
            {
                if (!child.destroyed) CloneTree(child.go, g.transform, map);
            }
            return g;
        }

        static bool EngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = EngineType(t);
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (!Serialized(f, engine)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, engine, 0));
                }
            }
        }

        static bool Serialized(FieldInfo f, bool engine)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (engine) return true;
            if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            if (EngineType(t)) return true;
            return t.IsSerializable;
        }

        static object CloneValue(object v, Type type, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (v == null)
            {
                // Unity's serializer never leaves a serialized array, list, string or plain class null.
                if (engine || depth > 7) return null;
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (type == typeof(string)) return "";
                if (!typeof(Object).IsAssignableFrom(type) && type.IsClass) return Activator.CreateInstance(type, true);
                return null;
            }
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (v is string || type.IsValueType || v.GetType().IsValueType) return v;
            IInstantiateCopy ic = v as IInstantiateCopy;
            if (ic != null) return ic.CopyFor(delegate(Object x)
            {
                Object mapped;
                return !ReferenceEquals(x, null) && map.TryGetValue(x, out mapped) ? mapped : x;
            });
            Array a = v as Array;
            if (a != null)
            {
                Type et = a.GetType().GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), et, map, engine, depth + 1), i);
                return copy;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) copy.Add(CloneValue(e, et, map, engine, depth + 1));
                return copy;
            }
            if (engine || !vt.IsSerializable || depth > 7) return v;
            object obj = Activator.CreateInstance(vt, true);
            for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (Serialized(f, false)) f.SetValue(obj, CloneValue(f.GetValue(v), f.FieldType, map, false, depth + 1));
                }
            }
            return obj;
        }

        // ---------------------------------------------------------------- destruction

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            GameObject g = obj as GameObject;
            Component c = obj as Component;
            if ((g != null && g.isAsset) || (c != null && c.go.isAsset))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, delay <= 0f ? float.MinValue : Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject g = obj as GameObject;
            if (g != null)
            {
                if (g.activeInHierarchy) Deactivate(g.transform);
                CallDestroy(g.transform);
                Transform p = g.transform.parentTm;
                if (!ReferenceEquals(p, null)) p.children.Remove(g.transform);
                g.transform.parentTm = null;
                MarkDestroyed(g);
                return;
            }
            Component c = obj as Component;
            if (c == null)
            {
                obj.destroyed = true;
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        static void CallDestroy(Transform t)
        {
            foreach (Component c in t.go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken) Call(mb, "OnDestroy");
            }
            foreach (Transform child in t.children.ToArray()) CallDestroy(child);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            g.inScene = false;
            scene.Remove(g);
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                    mb.invokes.Clear();
                }
            }
            foreach (Transform child in g.transform.children.ToArray()) MarkDestroyed(child.go);
        }

        // ---------------------------------------------------------------- resources

        internal static Object LoadResource(string path, Type type)
        {
            Object o;
            if (!resources.TryGetValue(path, out o)) return null;
            return AsType(o, type);
        }

        static Object AsType(Object o, Type type)
        {
            if (type == null || type.IsInstanceOfType(o)) return o;
            GameObject g = o as GameObject;
            if (g != null && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }

        internal static List<Object> LoadAllResources(string folder, Type type)
        {
            List<Object> list = new List<Object>();
            string prefix = folder.TrimEnd('/') + "/";
            foreach (string path in resourceOrder)
            {
                if (path != folder && !path.StartsWith(prefix, StringComparison.Ordinal)) continue;
                Object o = AsType(resources[path], type);
                if (!ReferenceEquals(o, null)) list.Add(o);
            }
            return list;
        }
    }

    /// <summary>A serialized value that Instantiate copies itself, pointing references into the
    /// copied tree at their copies (a UnityEvent's persistent calls).</summary>
    internal interface IInstantiateCopy
    {
        object CopyFor(Func<Object, Object> remap);
    }
}
