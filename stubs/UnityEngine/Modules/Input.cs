// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (UnityEngine): no device here, so there is no input unless the host or a test sets it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // A press set during frame N (or between N and N+1) reads as "down"/"up" during frame N+1.
        sealed class Press { public bool held; public int downFrame = -9, upFrame = -9; }

        static readonly Dictionary<string, Press> presses = new Dictionary<string, Press>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported { get; set; }
        public static string[] joystickNames = new string[0];

        public static Touch[] touches
        {
            get { return (Touch[])current.Clone(); }
            set { current = value ?? new Touch[0]; }
        }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static bool anyKey
        {
            get
            {
                foreach (Press p in presses.Values) if (p.held) return true;
                return false;
            }
        }

        public static bool GetKey(KeyCode key) { return Held("key " + key); }
        public static bool GetKeyDown(KeyCode key) { return Down("key " + key); }
        public static bool GetKeyUp(KeyCode key) { return Up("key " + key); }
        public static void SetKey(KeyCode key, bool held) { Set("key " + key, held); }

        public static bool GetButton(string buttonName) { return Held(buttonName); }
        public static bool GetButtonDown(string buttonName) { return Down(buttonName); }
        public static bool GetButtonUp(string buttonName) { return Up(buttonName); }
        public static void SetButton(string buttonName, bool held) { Set(buttonName, held); }

        public static bool GetMouseButton(int button) { return Held("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse " + button); }
        public static void SetMouseButton(int button, bool held) { Set("mouse " + button, held); }

        static void Set(string name, bool held)
        {
            Press p;
            if (!presses.TryGetValue(name, out p)) presses[name] = p = new Press();
            if (held && !p.held) p.downFrame = Time.frameCount;
            if (!held && p.held) p.upFrame = Time.frameCount;
            p.held = held;
        }
        static bool Held(string name) { Press p; return presses.TryGetValue(name, out p) && p.held; }
        static bool Down(string name) { Press p; return presses.TryGetValue(name, out p) && p.downFrame + 1 == Time.frameCount; }
        static bool Up(string name) { Press p; return presses.TryGetValue(name, out p) && p.upFrame + 1 == Time.frameCount; }

        // Player.Reset clears every key, button, axis and touch.
        internal static void Clear()
        {
            presses.Clear();
            axes.Clear();
            current = new Touch[0];
            mousePosition = Vector3.zero;
            touchSupported = false;
            joystickNames = new string[0];
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Pause = 19,
        Escape = 27,
        Space = 32,
        C = 99,
        E = 101,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        O = 111,
        P = 112,
        Q = 113,
        U = 117,
        V = 118,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
    }
}
