// Part of the Unity engine stand-in: Input, fed by the host (keys, touches, mouse) before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        static Touch[] frameTouches = new Touch[0];
        static Touch[] nextTouches = new Touch[0];
        static Vector3 mouse;
        static bool mouseHeld, mouseDown, mouseUp, nextMouseHeld;

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            frameTouches = new Touch[0];
            nextTouches = new Touch[0];
            mouseHeld = mouseDown = mouseUp = nextMouseHeld = false;
        }

        internal static void Queue(KeyCode key, bool press)
        {
            queued.Add(new KeyValuePair<KeyCode, bool>(key, press));
        }

        internal static void SetTouches(Touch[] touches)
        {
            nextTouches = touches ?? new Touch[0];
        }

        internal static void SetMouse(Vector3 position, bool pressed)
        {
            mouse = position;
            nextMouseHeld = pressed;
        }

        internal static void BeginFrame()
        {
            foreach (KeyValuePair<KeyCode, bool> kv in queued)
            {
                if (kv.Value && held.Add(kv.Key)) down.Add(kv.Key);
                if (!kv.Value && held.Remove(kv.Key)) up.Add(kv.Key);
            }
            queued.Clear();
            frameTouches = nextTouches;
            nextTouches = new Touch[0];
            mouseDown = nextMouseHeld && !mouseHeld;
            mouseUp = !nextMouseHeld && mouseHeld;
            mouseHeld = nextMouseHeld;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static Touch[] touches
        {
            get { return (Touch[])frameTouches.Clone(); }
        }

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        /// <summary>
        /// Only the left button (0) is modelled, so any other button gives false in this stub;
        /// Unity also reports the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Only a subset of Unity's KeyCode members; Unity also defines modifier, keypad, mouse and
    /// joystick codes, which cannot be queued or queried here.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Minus = 45,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Equals = 61,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
