// Stand-in for Unity's Input: keys and the mouse are driven by the typed commands (a key press
// lasts one frame; the pointer has a position, a button and a wheel).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int fingerId;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> queuedDown = new HashSet<KeyCode>(), queuedUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        private static float scrollQueued, scroll;
        /// <summary>The scroll wheel turns for one frame (the `scroll` command); other axes rest.</summary>
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scroll : 0f;
        public static void QueueScroll(float amount) => scrollQueued += amount;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch { position = mousePosition };

        /// <summary>Queues a key going down (at the next frame) or up.</summary>
        public static void Queue(KeyCode key, bool pressed)
        {
            if (pressed) queuedDown.Add(key); else queuedUp.Add(key);
        }

        internal static void BeginFrame()
        {
            foreach (KeyCode k in queuedDown) { down.Add(k); held.Add(k); }
            foreach (KeyCode k in queuedUp) { up.Add(k); held.Remove(k); }
            queuedDown.Clear();
            queuedUp.Clear();
            scroll = scrollQueued;
            scrollQueued = 0;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            scroll = 0;
        }
    }
}
