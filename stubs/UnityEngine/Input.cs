// Stand-in for Unity's engine (UnityEngine): Input, Touch, TouchPhase and KeyCode. What is pressed comes from
// EngineHost; an edge (GetKeyDown, TouchPhase.Began, ...) lasts until the end of the next frame. As on Android,
// the first touch also drives mouse button 0. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Key, mouse and touch state sit in static sets, arrays and a list. The host's Press, Release,
    /// MouseDown, MouseUp and Touch calls write them, and the public getters read them. EndFrame
    /// clears the edge sets, drops ended or canceled touches and resets the rest to Stationary with
    /// zero delta. It also saves the mouse position that the Mouse X and Mouse Y axes measure from.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        static readonly List<Touch> s_Touches = new List<Touch>();
        internal static Vector3 s_MousePosition;
        static Vector3 s_LastMousePosition;
        static int s_MouseFinger = -1;

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            for (int i = 0; i < 3; i++)
                s_Mouse[i] = s_MouseDown[i] = s_MouseUp[i] = false;
            s_Touches.Clear();
            s_MousePosition = s_LastMousePosition = Vector3.zero;
            s_MouseFinger = -1;
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            for (int i = 0; i < 3; i++)
                s_MouseDown[i] = s_MouseUp[i] = false;
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_Touches.Count; i++)
            {
                Touch t = s_Touches[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                s_Touches[i] = t;
            }
            s_LastMousePosition = s_MousePosition;
        }

        internal static void Press(KeyCode key)
        {
            if (s_Held.Add(key))
                s_Down.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (s_Held.Remove(key))
                s_Up.Add(key);
        }

        internal static void MouseDown(int button, Vector3 position)
        {
            s_MousePosition = position;
            if (!s_Mouse[button])
                s_MouseDown[button] = true;
            s_Mouse[button] = true;
        }

        internal static void MouseUp(int button)
        {
            if (s_Mouse[button])
                s_MouseUp[button] = true;
            s_Mouse[button] = false;
        }

        internal static void TouchBegin(int fingerId, Vector2 position)
        {
            Touch t = new Touch();
            t.fingerId = fingerId;
            t.position = position;
            t.phase = TouchPhase.Began;
            s_Touches.RemoveAll(x => x.fingerId == fingerId);
            s_Touches.Add(t);
            if (s_MouseFinger < 0)
            {
                s_MouseFinger = fingerId;
                MouseDown(0, position);
            }
        }

        internal static void TouchMove(int fingerId, Vector2 position)
        {
            int i = s_Touches.FindIndex(x => x.fingerId == fingerId);
            if (i < 0)
                return;
            Touch t = s_Touches[i];
            t.deltaPosition = t.deltaPosition + (position - t.position);
            t.position = position;
            if (t.phase != TouchPhase.Began)
                t.phase = TouchPhase.Moved;
            s_Touches[i] = t;
            if (fingerId == s_MouseFinger)
                s_MousePosition = position;
        }

        internal static void TouchEnd(int fingerId)
        {
            int i = s_Touches.FindIndex(x => x.fingerId == fingerId);
            if (i < 0)
                return;
            Touch t = s_Touches[i];
            t.phase = TouchPhase.Ended;
            s_Touches[i] = t;
            if (fingerId == s_MouseFinger)
            {
                MouseUp(0);
                s_MouseFinger = -1;
            }
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKey(string name) { return s_Held.Contains(KeyFromName(name)); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetMouseButton(int button) { return s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }

        // Unity's key names: "a", "1", "space", "return", "escape", "up", "[1]" (keypad), "left ctrl", ...
        static KeyCode KeyFromName(string name)
        {
            string n = name.ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
                return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
                return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9')
                return KeyCode.Keypad0 + (n[1] - '0');
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "left alt": return KeyCode.LeftAlt;
                case "[+]": return KeyCode.KeypadPlus;
                case "[-]": return KeyCode.KeypadMinus;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        static float Pair(KeyCode negative, KeyCode negative2, KeyCode positive, KeyCode positive2)
        {
            float v = 0f;
            if (s_Held.Contains(positive) || s_Held.Contains(positive2))
                v += 1f;
            if (s_Held.Contains(negative) || s_Held.Contains(negative2))
                v -= 1f;
            return v;
        }

        // The default axes of a Unity project; keys give -1, 0 or 1 at once (no smoothing).
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
                case "Vertical": return Pair(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
                case "Mouse X": return (s_MousePosition.x - s_LastMousePosition.x) * 0.1f;
                case "Mouse Y": return (s_MousePosition.y - s_LastMousePosition.y) * 0.1f;
                // The scroll wheel always reads 0 in this stub, while Unity reports the wheel's
                // movement.
                case "Mouse ScrollWheel": return 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        /// <summary>
        /// GetAxis returns the raw value here, unlike Unity, which eases key axes toward -1, 0 or 1
        /// over several frames by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static bool GetButton(string buttonName) { return Button(buttonName, s_Held, s_Mouse); }
        public static bool GetButtonDown(string buttonName) { return Button(buttonName, s_Down, s_MouseDown); }

        static bool Button(string buttonName, HashSet<KeyCode> keys, bool[] mouse)
        {
            switch (buttonName)
            {
                case "Fire1": return keys.Contains(KeyCode.LeftControl) || mouse[0];
                case "Fire2": return keys.Contains(KeyCode.LeftAlt) || mouse[1];
                case "Fire3": return keys.Contains(KeyCode.LeftShift) || mouse[2];
                case "Jump": return keys.Contains(KeyCode.Space);
                case "Submit": return keys.Contains(KeyCode.Return) || keys.Contains(KeyCode.Space);
                case "Cancel": return keys.Contains(KeyCode.Escape);
            }
            throw new ArgumentException("Input Button " + buttonName + " is not setup.");
        }
    }
}
