// Stands in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): calls go to the device stand-in's Java side (Android/JavaSide.cs) instead of a Java VM.
using System;
using UnityEngine.Android;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly JavaObject java;

        internal AndroidJavaObject(JavaObject java)
        {
            this.java = java;
        }

        public void Call(string methodName, params object[] args)
        {
            java.Call(methodName, args ?? new object[0]);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(java.Call(methodName, args ?? new object[0]));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            java.CallStatic(methodName, args ?? new object[0]);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(java.CallStatic(methodName, args ?? new object[0]));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return As<FieldType>(java.GetStatic(fieldName));
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
            java.SetStatic(fieldName, val);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, whose Dispose lets go of the Java reference the object
        /// holds.
        /// </summary>
        public void Dispose()
        {
        }

        static T As<T>(object value)
        {
            if (value == null) return default(T);
            if (value is T) return (T)value;
            JavaObject j = value as JavaObject;
            if (j != null && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(j);
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return java.ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaObject.ForClass(className))
        {
        }
    }
}
