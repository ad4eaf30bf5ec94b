// Stand-in for UnityEngine (Unity engine): Input (keys, axes, mouse), Screen and the immediate-mode GUI.
// Input is fed by the host or a test through the stand-in setters (SetKey, SetKeyDown, SetAxis, mousePosition).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        private static readonly HashSet<string> s_Held = new HashSet<string>();
        private static readonly HashSet<string> s_Down = new HashSet<string>();
        private static readonly HashSet<string> s_Up = new HashSet<string>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        // Unity's key name for a KeyCode ("a", "1", "space", "left shift", "up" ...).
        public static string KeyName(KeyCode key)
        {
            if (key >= KeyCode.A && key <= KeyCode.Z)
            {
                return ((char)key).ToString();
            }
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
            {
                return ((char)key).ToString();
            }
            switch (key)
            {
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.RightShift: return "right shift";
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightControl: return "right ctrl";
                case KeyCode.LeftAlt: return "left alt";
                case KeyCode.RightAlt: return "right alt";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case KeyCode.Mouse0: return "mouse 0";
                case KeyCode.Mouse1: return "mouse 1";
                case KeyCode.Mouse2: return "mouse 2";
                default: return key.ToString().ToLowerInvariant();
            }
        }

        // ---- stand-in feeding ----

        // Holds or releases a key; pressing marks it down and releasing marks it up for the next frame.
        public static void SetKey(KeyCode key, bool held)
        {
            SetKey(KeyName(key), held);
        }

        public static void SetKey(string name, bool held)
        {
            if (held && s_Held.Add(name))
            {
                s_Down.Add(name);
            }
            else if (!held && s_Held.Remove(name))
            {
                s_Up.Add(name);
            }
        }

        // Marks a key as pressed during the next frame only (not held).
        public static void SetKeyDown(string name)
        {
            s_Down.Add(name);
        }

        public static void SetKeyDown(KeyCode key)
        {
            s_Down.Add(KeyName(key));
        }

        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        public static void SetMouseButton(int button, bool held)
        {
            SetKey("mouse " + button, held);
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void ResetAll()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Axes.Clear();
            mousePosition = Vector3.zero;
        }

        // ---- Unity API ----

        public static Vector3 mousePosition { get; set; }

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(KeyName(key));
        }

        public static bool GetKey(string name)
        {
            return s_Held.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(KeyName(key));
        }

        public static bool GetKeyDown(string name)
        {
            return s_Down.Contains(name);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(KeyName(key));
        }

        public static bool GetKeyUp(string name)
        {
            return s_Up.Contains(name);
        }

        public static bool GetMouseButton(int button)
        {
            return s_Held.Contains("mouse " + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Down.Contains("mouse " + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_Up.Contains("mouse " + button);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return s_Held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_Down.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return s_Up.Contains(buttonName);
        }
    }

    public static class Screen
    {
        // stand-in: settable screen size
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;

        public static float dpi { get; set; } = 96f;

        public static int sleepTimeout { get; set; }

        public static bool fullScreen { get; set; }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // The immediate-mode GUI. A test injects a click (GUI.InjectClick) and the next OnGUI pass sees it:
    // GUI.Button answers true when the click lies inside its Rect (screen pixels, top-left origin).
    public static class GUI
    {
        private static readonly List<Vector2> s_Pending = new List<Vector2>();
        private static readonly List<Vector2> s_Current = new List<Vector2>();

        public static Color color { get; set; } = Color.white;

        public static bool enabled { get; set; } = true;

        public static void InjectClick(Vector2 screenPosition)
        {
            s_Pending.Add(screenPosition);
        }

        internal static void BeginFrame()
        {
            s_Current.Clear();
            s_Current.AddRange(s_Pending);
            s_Pending.Clear();
        }

        internal static void EndFrame()
        {
            s_Current.Clear();
        }

        internal static void ResetAll()
        {
            s_Pending.Clear();
            s_Current.Clear();
        }

        public static bool Button(Rect position, string text)
        {
            if (!enabled)
            {
                return false;
            }
            for (int i = 0; i < s_Current.Count; i++)
            {
                if (position.Contains(s_Current[i]))
                {
                    s_Current.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Box(Rect position, string text)
        {
        }
    }

    public class GUIElement : Behaviour
    {
    }

    public sealed class GUIText : GUIElement
    {
        public string text { get; set; }

        public Color color { get; set; } = Color.white;

        public int fontSize { get; set; }
    }
}
