// Stands in for the analytics SDK on the device: each call the game makes to it is written as one Debug.Log line.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace UnityEngine.Android
{
    public static class AnalyticsService
    {
        /// <summary>The SDK's Java class, reached through AndroidJavaClass.</summary>
        public const string ClassName = "com.tendcloud.tenddata.TalkingDataGA";

        /// <summary>Host side: what GetDeviceId answers.</summary>
        public static string DeviceId = "android-device-0001";

        internal static void Record(string method, object[] args)
        {
            Debug.Log("[analytics] " + method + "(" + Format(args) + ")");
        }

        internal static string Format(object[] args)
        {
            StringBuilder sb = new StringBuilder();
            if (args == null) return "";
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0) sb.Append(", ");
                Append(sb, args[i]);
            }
            return sb.ToString();
        }

        static void Append(StringBuilder sb, object v)
        {
            if (v == null)
            {
                sb.Append("null");
                return;
            }
            if (v is string)
            {
                sb.Append('"').Append((string)v).Append('"');
                return;
            }
            IEnumerable list = v as IEnumerable;
            if (list != null)
            {
                sb.Append('[');
                bool first = true;
                foreach (object e in list)
                {
                    if (!first) sb.Append(", ");
                    first = false;
                    Append(sb, e);
                }
                sb.Append(']');
                return;
            }
            IFormattable f = v as IFormattable;
            sb.Append(f != null ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString());
        }
    }
}
