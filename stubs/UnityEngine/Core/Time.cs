// Part of the Unity engine stand-in: Time, stepped by the host one frame of 1/30 s at a time.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        static float now, real, delta;
        static int frame;

        internal static void Reset()
        {
            scale = 1f;
            now = real = delta = 0f;
            frame = 0;
        }

        internal static void Advance()
        {
            frame++;
            delta = Engine.FrameTime * scale;
            now += delta;
            real += Engine.FrameTime;
        }

        public static float deltaTime
        {
            get { return delta; }
        }

        public static float unscaledDeltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float time
        {
            get { return now; }
        }

        public static float realtimeSinceStartup
        {
            // Advances by the fixed frame time on each step here, while Unity's value follows the
            // real clock.
            get { return real; }
        }

        public static int frameCount
        {
            get { return frame; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }
}
