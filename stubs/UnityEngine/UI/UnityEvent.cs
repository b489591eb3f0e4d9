// Stands in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents with persistent (editor-wired) calls and runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>An event with two kinds of handler, called in this order: persistent calls (wired in
    /// the editor, stored with the prefab: Instantiate copies them, pointing at the copies of their
    /// targets) and runtime listeners (AddListener: not copied by Instantiate).</summary>
    public abstract class UnityEventBase : IInstantiateCopy
    {
        sealed class PersistentCall
        {
            internal Object target;
            internal string methodName;
            internal object[] args;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>Host side: wires a handler as the editor would, calling the method of that name on
        /// target. With arguments, the method taking that many parameters gets them, each int, float,
        /// string or bool converted to the parameter's type; without, a method taking no parameters,
        /// or one taking the event's own arguments.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] args)
        {
            PersistentCall call = new PersistentCall();
            call.target = target;
            call.methodName = methodName;
            call.args = args ?? new object[0];
            persistent.Add(call);
        }

        /// <summary>Removes the runtime listeners; persistent calls stay.</summary>
        public void RemoveAllListeners()
        {
            runtime.Clear();
        }

        internal void AddDelegate(Delegate d)
        {
            if (d != null) runtime.Add(d);
        }

        internal void RemoveDelegate(Delegate d)
        {
            if (d != null) runtime.Remove(d);
        }

        /// <summary>Calls the persistent calls, then the runtime listeners, as they were when the call
        /// began. A handler's exception is logged and the rest still run.</summary>
        internal void InvokeAll(object[] eventArgs)
        {
            PersistentCall[] calls = persistent.ToArray();
            Delegate[] listeners = runtime.ToArray();
            foreach (PersistentCall call in calls)
            {
                try
                {
                    CallPersistent(call, eventArgs);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (Delegate d in listeners)
            {
                try
                {
                    UnityAction action = d as UnityAction;
                    if (action != null) action();
                    else d.DynamicInvoke(eventArgs);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static void CallPersistent(PersistentCall call, object[] eventArgs)
        {
            // A destroyed or missing target is skipped, as Unity does.
            if (call.target == null) return;
            object[] given = call.args.Length > 0 ? call.args : eventArgs;
            MethodInfo m = FindMethod(call.target.GetType(), call.methodName, given.Length);
            if (m == null && call.args.Length == 0 && eventArgs.Length > 0)
            {
                given = new object[0];
                m = FindMethod(call.target.GetType(), call.methodName, 0);
            }
            if (m == null)
            {
                Debug.LogError("UnityEvent: no method " + call.methodName + " taking " + given.Length
                    + " argument(s) on " + call.target.GetType().Name);
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = Convert(given[i], ps[i].ParameterType);
            m.Invoke(call.target, values.Length == 0 ? null : values);
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length == argCount) return m;
                }
            }
            return null;
        }

        static object Convert(object value, Type to)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            if (to.IsEnum) return Enum.ToObject(to, System.Convert.ToInt32(value, CultureInfo.InvariantCulture));
            if (to == typeof(string)) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (to == typeof(bool) && value is string) return bool.Parse((string)value);
            return System.Convert.ChangeType(value, to, CultureInfo.InvariantCulture);
        }

        object IInstantiateCopy.CopyFor(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistent)
            {
                PersistentCall c = new PersistentCall();
                c.target = remap(call.target);
                c.methodName = call.methodName;
                c.args = new object[call.args.Length];
                for (int i = 0; i < call.args.Length; i++)
                {
                    Object o = call.args[i] as Object;
                    c.args[i] = ReferenceEquals(o, null) ? call.args[i] : remap(o);
                }
                copy.persistent.Add(c);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokeAll(new object[0]);
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}
