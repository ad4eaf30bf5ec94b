// Stand-in for Ultimate Joystick (on-screen joystick plug-in): UltimateJoystick, the per-name axes and pressed state
// that the input sets (SetState, called by the tests or the example in place of touches).
using System.Collections.Generic;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    private struct State
    {
        public float Horizontal;
        public float Vertical;
        public bool Pressed;
    }

    private static readonly Dictionary<string, State> s_States = new Dictionary<string, State>();

    public string joystickName;

    public static float GetHorizontalAxis(string joystickName)
    {
        State state;
        return s_States.TryGetValue(joystickName, out state) ? state.Horizontal : 0f;
    }

    public static float GetVerticalAxis(string joystickName)
    {
        State state;
        return s_States.TryGetValue(joystickName, out state) ? state.Vertical : 0f;
    }

    public static bool GetJoystickState(string joystickName)
    {
        State state;
        return s_States.TryGetValue(joystickName, out state) && state.Pressed;
    }

    /// <summary>
    /// Input injection: the stick named joystickName reports these axes (-1..1) and pressed state until changed.
    /// </summary>
    public static void SetState(string joystickName, float horizontal, float vertical, bool pressed)
    {
        s_States[joystickName] = new State { Horizontal = horizontal, Vertical = vertical, Pressed = pressed };
    }

    /// <summary>
    /// Input injection: every stick back to rest.
    /// </summary>
    public static void ClearStates()
    {
        s_States.Clear();
    }
}
