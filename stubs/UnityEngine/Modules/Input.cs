// Stand-in for Unity's Input: keys (mouse buttons are KeyCode.Mouse0 + n), buttons, axes, touches, pointer and tilt, all set by the host.
// A press reported by the host (SetKey(k, true)) reads as "Down" during the first frame that asks for it; a release likewise reads as "Up".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277,
        RightShift = 303, LeftShift = 304, Menu = 319, Mouse0 = 323
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum DeviceOrientation { Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // One pressable thing: held now, plus pending down/up edges and the frame that first saw each edge.
        class Switch
        {
            public bool held, down, up;
            public int downFrame = -1, upFrame = -1;

            public void Set(bool pressed)
            {
                if (pressed && !held) { down = true; downFrame = -1; }
                if (!pressed && held) { up = true; upFrame = -1; }
                held = pressed;
            }

            public bool Down() => Edge(ref down, ref downFrame);
            public bool Up() => Edge(ref up, ref upFrame);

            /// <summary>
            /// Unlike Unity, where GetKeyDown is true only in the frame the key went down, the edge
            /// here lasts from the first frame that asks: a press set at frame 5 and first read at
            /// frame 8 gives true all through frame 8, then false from frame 9.
            /// </summary>
            static bool Edge(ref bool pending, ref int frame)
            {
                if (!pending) return false;
                if (frame < 0) frame = Time.frameCount;
                if (frame == Time.frameCount) return true;
                pending = false;
                return false;
            }
        }

        static readonly Dictionary<KeyCode, Switch> s_Keys = new Dictionary<KeyCode, Switch>();
        static readonly Dictionary<string, bool> s_Buttons = new Dictionary<string, bool>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        static Switch Key(KeyCode key)
        {
            if (!s_Keys.TryGetValue(key, out var s)) s_Keys[key] = s = new Switch();
            return s;
        }

        static KeyCode KeyNamed(string name) =>
            Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");

        public static bool GetKey(KeyCode key) => Key(key).held;
        public static bool GetKeyDown(KeyCode key) => Key(key).Down();
        public static bool GetKeyDown(string name) => GetKeyDown(KeyNamed(name));
        public static bool GetKeyUp(KeyCode key) => Key(key).Up();
        public static bool GetKeyUp(string name) => GetKeyUp(KeyNamed(name));

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// A button the host never set reads as not held here, whereas Unity throws an
        /// ArgumentException for a button not set up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => s_Buttons.TryGetValue(buttonName, out bool held) && held;
        /// <summary>
        /// An axis the host never set reads as 0 here, whereas Unity throws an ArgumentException
        /// for an axis not set up.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;

        // The host's part: the pointer, the device's tilt, the touches of this frame.
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];

        public static void SetKey(KeyCode key, bool pressed) => Key(key).Set(pressed);
        public static void SetButton(string buttonName, bool pressed) => s_Buttons[buttonName] = pressed;
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        public static void Reset()
        {
            s_Keys.Clear(); s_Buttons.Clear(); s_Axes.Clear();
            mousePosition = acceleration = Vector3.zero;
            touches = new Touch[0];
        }
    }
}
