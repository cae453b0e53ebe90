// Stand-in for UnityEngine.Input: the keys, buttons, axes, mouse and touches that the host sets for the current frame;
// an Xbox 360 pad is reported plugged in once its buttons (JoystickButton0..9) or axes are used.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0], nextTouches = new Touch[0];

        // The buttons and axes of Unity's default input settings.
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
            { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
            { "Jump", new[] { KeyCode.Space } },
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 } },
            { "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
        };
        static readonly Dictionary<string, KeyCode[]> axisKeys = new Dictionary<string, KeyCode[]>
        {
            { "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D } },
            { "Vertical", new[] { KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W } },
        };
        // The game's own axes of the pad (its input settings): the sticks (up and right positive) and the triggers.
        static readonly string[] padAxes = { "LeftStickX", "LeftStickY", "RightStickX", "RightStickY", "LeftTrigger", "RightTrigger" };
        // A pad is plugged in from the first frame one of its buttons or axes is used.
        static bool padPlugged;

        /// <summary>The host: the keys held during the next frame (keys down/up follow from the frame before).</summary>
        public static void SetKeys(IEnumerable<KeyCode> keys) { next = new HashSet<KeyCode>(keys); }
        /// <summary>The host: an axis value for the next frames (e.g. a stick).</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>The host: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches) { nextTouches = touches ?? new Touch[0]; }
        /// <summary>The host: the mouse position from the next frame on.</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        internal static void BeginFrame()
        {
            before = held;
            held = next;
            touchList = nextTouches;
            float v;
            padPlugged |= held.Any(k => k >= KeyCode.JoystickButton0 && k <= KeyCode.JoystickButton9)
                || padAxes.Any(a => axes.TryGetValue(a, out v) && v != 0f);
        }
        internal static void EndFrame() { }
        internal static void Reset()
        {
            held = new HashSet<KeyCode>(); before = new HashSet<KeyCode>(); next = new HashSet<KeyCode>();
            axes.Clear(); touchList = nextTouches = new Touch[0];
            padPlugged = false;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        /// <summary>
        /// A name that does not match a KeyCode member, once spaces are removed and case is
        /// ignored, gives KeyCode.None, so the key reads as not held. Unity throws for an unknown
        /// key name. Unity's own names such as "left ctrl" or "up" do not parse here.
        /// </summary>
        static KeyCode Parse(string name) { KeyCode k; return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None; }

        static KeyCode[] Button(string name)
        {
            KeyCode[] keys;
            if (buttons.TryGetValue(name, out keys)) return keys;
            throw new ArgumentException("Input Button " + name + " is not setup.");
        }
        public static bool GetButton(string name) { return Button(name).Any(GetKey); }
        public static bool GetButtonDown(string name) { return Button(name).Any(GetKeyDown); }
        public static bool GetButtonUp(string name) { return Button(name).Any(GetKeyUp); }

        /// <summary>
        /// The raw value is returned without the sensitivity and gravity smoothing Unity applies.
        /// Keyboard axes therefore jump straight between -1, 0 and 1.
        /// </summary>
        public static float GetAxis(string name) { return GetAxisRaw(name); }
        public static float GetAxisRaw(string name)
        {
            float v;
            if (axes.TryGetValue(name, out v)) return v;
            KeyCode[] keys;
            // An axis that is neither set by the host nor a keyboard axis reads 0 here. Unity
            // throws for an axis that is not set up.
            if (!axisKeys.TryGetValue(name, out keys)) return 0f;
            float neg = GetKey(keys[0]) || GetKey(keys[2]) ? 1f : 0f, pos = GetKey(keys[1]) || GetKey(keys[3]) ? 1f : 0f;
            return pos - neg;
        }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// The wheel is never reported: this stub is fixed at zero.
        /// </summary>
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return held.Any(k => !before.Contains(k)); } }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// This stub is fixed at zero. Unity reports the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static string[] GetJoystickNames() { return padPlugged ? new[] { "Controller (XBOX 360 For Windows)" } : new string[0]; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }
}
