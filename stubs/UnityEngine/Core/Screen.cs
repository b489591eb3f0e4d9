// Part of the Unity engine stand-in: Screen and Application. The device is an Android phone whose
// screen size and data folder the host sets.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int w = 1920, h = 1080;

        public static int width
        {
            get { return w; }
        }

        public static int height
        {
            get { return h; }
        }

        public static float dpi
        {
            get { return 320f; }
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static partial class Engine
    {
        /// <summary>Set when the game asks to quit; the host ends the run.</summary>
        public static bool QuitRequested;

        public static void PressKey(KeyCode key)
        {
            Input.Queue(key, true);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.Queue(key, false);
        }

        /// <summary>The touches the next frame sees.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.SetMouse(position, pressed);
        }
    }
}
