// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): keys and mouse pressed by the host (EngineHost.PressKey / DragMouse).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector3 mouse;
        // A drag's mouse positions, one a frame; the button is held while they last.
        internal static readonly Queue<Vector3> drag = new Queue<Vector3>();
        static bool held;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return mouse; } }

        // A press is down (and held) for one frame and up on the next; a drag holds the mouse while its positions last.
        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
            if (drag.Count > 0)
            {
                mouse = drag.Dequeue();
                if (!held) down.Add(KeyCode.Mouse0);
                held = true;
                up.Remove(KeyCode.Mouse0);
            }
            else if (held)
            {
                held = false;
                up.Add(KeyCode.Mouse0);
            }
        }

        internal static void Clear()
        {
            pending.Clear();
            down.Clear();
            up.Clear();
            mouse = Vector3.zero;
            drag.Clear();
            held = false;
        }

        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return down.Contains(KeyCode.Mouse0 + button) || button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
    }
}
