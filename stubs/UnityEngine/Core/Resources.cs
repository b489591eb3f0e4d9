// Part of the Unity engine stand-in: Resources, answering from the prefab catalogue the host
// registers with Engine.Register, and Debug, printing through Engine.Log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadResource(path, null);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.LoadResource(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Engine.LoadResource(path, typeof(T)) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.LoadAllResources(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            // Unlike Unity, which logs this at warning level, this stub prints it as a plain Log
            // message with no warning marker.
            Log(message);
        }

        public static void LogError(object message)
        {
            Exception e = message as Exception;
            Engine.Log("Error: " + (message == null ? "Null" : e != null ? e.GetType().Name + ": " + e.Message : message.ToString()));
        }

        public static void LogException(Exception exception)
        {
            Engine.ExceptionCount++;
            Engine.LastException = exception;
            Engine.Log("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
