// Stand-in of the Unity engine: Input (keys, mouse and touches fed by the host through internal setters) and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Tab = 9, Space = 32, Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
        A = 97, C = 99, D = 100, W = 119, UpArrow = 273, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304
    }

    public struct Touch
    {
        internal Touch(int fingerId, Vector2 position, TouchPhase phase, int tapCount = 1)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
            this.tapCount = tapCount;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
        public int tapCount { get; }
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static int touchCount => touchList.Length;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        /// <summary>
        /// Always 0 for any axis name, so no input ever moves it. Unity returns the axis value and
        /// throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;

        internal static void SetTouches(params Touch[] touches) => touchList = touches ?? new Touch[0];
        internal static void SetMousePosition(Vector3 p) => mousePosition = p;

        internal static void SetMouseButton(int button, bool down)
        {
            if (buttons[button] == down) return;
            buttons[button] = down;
            (down ? buttonsDown : buttonsUp)[button] = true;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down ? !keys.Add(key) : !keys.Remove(key)) return;
            (down ? keysDown : keysUp).Add(key);
        }

        // Down and Up are true for the one frame after the change.
        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            System.Array.Clear(buttonsDown, 0, 3);
            System.Array.Clear(buttonsUp, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            keys.Clear();
            System.Array.Clear(buttons, 0, 3);
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// These stay 1080 by 1920 until the host calls SetSize, not the size of a real display as
        /// in Unity.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        internal static void SetSize(int w, int h) { width = w; height = h; }
        internal static void Reset() => SetSize(1080, 1920);
    }
}
