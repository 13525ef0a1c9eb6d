// Stand-in for Unity's Input and KeyCode: keys and mouse buttons pressed, held and released by the
// driver, the pointer position, its movement as the "Mouse X"/"Mouse Y" axes, and the wheel.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static HashSet<KeyCode> queued_down = new HashSet<KeyCode>();
        static HashSet<KeyCode> queued_up = new HashSet<KeyCode>();
        static HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        static Vector3 last_mouse;
        static Vector2 mouse_delta;
        static float queued_scroll;

        /// <summary>
        /// A writable field here, set by the driver; Unity's is a read-only property that the
        /// platform fills.
        /// </summary>
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta { get; private set; }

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

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X")
            {
                return mouse_delta.x * 0.1f;
            }
            if (axisName == "Mouse Y")
            {
                return mouse_delta.y * 0.1f;
            }
            // Any other axis reads 0 here, even "Horizontal" or "Vertical", which Unity reads from
            // the keys; Unity throws for an axis that is not set up.
            return 0;
        }

        /// <summary>
        /// The Unity key names the scripts use: "a".."z", "up", "down", "left", "right".
        /// </summary>
        static KeyCode KeyFromName(string name)
        {
            switch (name)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z')
            {
                return KeyCode.A + (name[0] - 'a');
            }
            // Names Unity knows beyond these, such as "space", "escape" or the digits, throw here
            // as unknown.
            throw new System.ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void Press(KeyCode key)
        {
            queued_down.Add(key);
            tapped.Add(key);
        }

        internal static void Hold(KeyCode key)
        {
            queued_down.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            queued_up.Add(key);
        }

        internal static void ScrollBy(float delta)
        {
            queued_scroll += delta;
        }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(queued_down);
            up = new HashSet<KeyCode>(queued_up);
            held.UnionWith(down);
            held.ExceptWith(up);
            queued_down.Clear();
            queued_up.Clear();
            mouse_delta = new Vector2(mousePosition.x - last_mouse.x, mousePosition.y - last_mouse.y);
            last_mouse = mousePosition;
            mouseScrollDelta = new Vector2(0, queued_scroll);
            queued_scroll = 0;
        }

        internal static void EndFrame()
        {
            foreach (KeyCode k in down)
            {
                if (tapped.Remove(k))
                {
                    queued_up.Add(k);
                }
            }
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued_down.Clear();
            queued_up.Clear();
            tapped.Clear();
            mousePosition = Vector3.zero;
            last_mouse = Vector3.zero;
            mouse_delta = Vector2.zero;
            queued_scroll = 0;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
