// Stand-in for UnityEngine.Input: what the host feeds in (keys, mouse, touches, gamepads and
// their axes) as the scripts read it. Down and up edges last one frame. Also KeyCode (Unity's
// numbering: joystick buttons from 330, Joystick1Button0 = 350, 20 codes a joystick), Touch and
// TouchPhase.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32, P = 112,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<int> held = new HashSet<int>();
        internal static readonly HashSet<int> down = new HashSet<int>();
        internal static readonly HashSet<int> up = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static string[] joystickNames = new string[0];
        /// <summary>The frame in which ResetInputAxes was called: input reads as released until it ends.</summary>
        internal static int resetFrame = -1;

        private const int MOUSE = 1000;

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; }

        private static bool Reset
        {
            get { return resetFrame == Engine.FrameCount; }
        }

        private static bool IsJoystickButton(int code)
        {
            return code >= 330 && code < 350;
        }

        /// <summary>JoystickButtonN (330 + N) stands for that button on any joystick.</summary>
        private static bool Has(HashSet<int> set, int code)
        {
            if (Reset) { return false; }
            if (!IsJoystickButton(code)) { return set.Contains(code); }
            for (int j = 1; j <= 8; j++)
            {
                if (set.Contains(code + j * 20)) { return true; }
            }
            return false;
        }

        public static bool GetKey(KeyCode key) { return Has(held, (int)key); }
        public static bool GetKeyDown(KeyCode key) { return Has(down, (int)key); }
        public static bool GetKeyUp(KeyCode key) { return Has(up, (int)key); }

        public static bool GetMouseButton(int button) { return Has(held, MOUSE + button); }
        public static bool GetMouseButtonDown(int button) { return Has(down, MOUSE + button); }
        public static bool GetMouseButtonUp(int button) { return Has(up, MOUSE + button); }

        /// <summary>0 for an axis the host never set.</summary>
        public static float GetAxisRaw(string axisName)
        {
            float v;
            return !Reset && axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static string[] GetJoystickNames()
        {
            return (string[])joystickNames.Clone();
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>Every key, button and axis reads as released for the rest of this frame.</summary>
        public static void ResetInputAxes()
        {
            resetFrame = Engine.FrameCount;
        }

        internal static int MouseCode(int button)
        {
            return MOUSE + button;
        }
    }
}
