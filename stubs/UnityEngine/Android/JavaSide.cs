// Stands in for the Java side of the Android device: the UnityPlayer class with its current activity, the activity's methods and the analytics SDK class.
using System;
using System.Collections.Generic;

namespace UnityEngine.Android
{
    /// <summary>A Java object or class as the device stand-in answers for it.</summary>
    internal class JavaObject
    {
        internal readonly string className;

        internal JavaObject(string className)
        {
            this.className = className;
        }

        internal static JavaObject ForClass(string className)
        {
            switch (className)
            {
                case "com.unity3d.player.UnityPlayer": return new UnityPlayerClass();
                case AnalyticsService.ClassName: return new AnalyticsClass();
                default:
                    // A class that is not found is logged and still gives an object here, unlike
                    // Unity, where the AndroidJavaClass constructor throws an AndroidJavaException
                    // for the ClassNotFoundException.
                    Debug.LogError("AndroidJavaClass: java.lang.ClassNotFoundException: " + className);
                    return new JavaObject(className);
            }
        }

        internal virtual object Call(string method, object[] args)
        {
            return Missing("method " + method);
        }

        internal virtual object CallStatic(string method, object[] args)
        {
            return Missing("static method " + method);
        }

        internal virtual object GetStatic(string field)
        {
            return Missing("static field " + field);
        }

        internal virtual void SetStatic(string field, object value)
        {
            Missing("static field " + field);
        }

        object Missing(string what)
        {
            // A missing method or field is only logged here and answers null, which As turns into
            // null or the type's default for the caller, unlike Unity, which throws an
            // AndroidJavaException.
            Debug.LogError("AndroidJavaObject: no " + what + " on " + className);
            return null;
        }

        public override string ToString()
        {
            return className;
        }
    }

    /// <summary>com.unity3d.player.UnityPlayer: its static currentActivity is the game's activity.</summary>
    sealed class UnityPlayerClass : JavaObject
    {
        internal UnityPlayerClass() : base("com.unity3d.player.UnityPlayer")
        {
        }

        internal override object GetStatic(string field)
        {
            if (field == "currentActivity") return Activity.Current;
            return base.GetStatic(field);
        }
    }

    /// <summary>The game's Android activity. Its QH_* methods reach the sign-in SDK stand-in; the
    /// analytics methods (and any other) reach the analytics stand-in.</summary>
    sealed class Activity : JavaObject
    {
        internal static readonly Activity Current = new Activity();

        Activity() : base("activity")
        {
        }

        internal override object Call(string method, object[] args)
        {
            switch (method)
            {
                case "QH_GetLogin":
                    SignInService.Login("QH_LoginCallback");
                    return null;
                case "QH_SwitchLogin":
                    SignInService.Login("QH_SwitchLoginCallBack");
                    return null;
                case "QH_Out":
                    SignInService.Quit();
                    return null;
                case "QH_Pay":
                    SignInService.Pay(args);
                    return null;
                case "QH_RealName":
                    SignInService.RealName(args);
                    return null;
                case "QH_AntAddtion":
                    SignInService.AntiAddiction(args);
                    return null;
                case "GetDeviceId":
                    AnalyticsService.Record(method, args);
                    return AnalyticsService.DeviceId;
            }
            if (method.StartsWith("QH_", StringComparison.Ordinal)) return base.Call(method, args);
            AnalyticsService.Record(method, args);
            return null;
        }
    }

    /// <summary>The analytics SDK's Java class: its static calls and fields are logged.</summary>
    sealed class AnalyticsClass : JavaObject
    {
        static readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        internal AnalyticsClass() : base(AnalyticsService.ClassName)
        {
        }

        internal override object CallStatic(string method, object[] args)
        {
            AnalyticsService.Record(method, args);
            return null;
        }

        internal override void SetStatic(string field, object value)
        {
            lock (fields) fields[field] = value;
            AnalyticsService.Record("set " + field, new object[] { value });
        }

        internal override object GetStatic(string field)
        {
            object v;
            lock (fields) return fields.TryGetValue(field, out v) ? v : null;
        }
    }
}
