// Stand-in for UnityEngine (Unity engine): Input (keys), Screen and the immediate-mode GUI.
// Input is fed through the stand-in setters SetKey (held keys) and SetKeyDown (a press for one frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        A = 97,
        C = 99,
        D = 100,
        S = 115,
        W = 119,
        LeftShift = 304
    }

    public static class Input
    {
        private static readonly HashSet<string> s_Down = new HashSet<string>();
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();

        // Stand-in: holds or releases a key.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_Held.Add(key);
            }
            else
            {
                s_Held.Remove(key);
            }
        }

        // Stand-in: marks a key as pressed during the next frame.
        public static void SetKeyDown(string name)
        {
            s_Down.Add(name);
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void ResetAll()
        {
            s_Down.Clear();
            s_Held.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return s_Down.Contains(name);
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1280;

        public static int height { get; } = 720;
    }

    // The immediate-mode GUI. A test injects a click (GUI.InjectClick) and the next OnGUI pass sees it:
    // GUI.Button answers true when the click lies inside its Rect (screen pixels, top-left origin).
    public static class GUI
    {
        private static readonly List<Vector2> s_Pending = new List<Vector2>();
        private static readonly List<Vector2> s_Current = new List<Vector2>();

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
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; }
    }
}
