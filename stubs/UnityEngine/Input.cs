// Stands in for the Unity engine: Input (mouse and touches), set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3], wasHeld = new bool[3], down = new bool[3], up = new bool[3];
        static Vector3 lastMouse;
        static Vector2 mouseDelta;
        static List<Touch> touchList = new List<Touch>();

        // Host side: set these between frames; a button press is seen as "down" in the next frame.
        public static Vector3 mousePosition { get; set; }
        public static void SetMouseButton(int button, bool pressed) { held[button] = pressed; }
        public static void SetTouches(params Touch[] touches) { touchList = new List<Touch>(touches); }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        /// <summary>
        /// Fixed at false; Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return false; } }
        public static bool anyKey { get { return held[0] || held[1] || held[2]; } }
        /// <summary>
        /// Gives false for every name; Unity reports the key's state and throws an
        /// ArgumentException for an unknown name.
        /// </summary>
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        /// <summary>
        /// Other axes give 0 here; Unity throws for an axis not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
            if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
            return 0;
        }

        internal static Vector2 MouseDelta { get { return mousePosition - lastMouse; } }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                down[i] = held[i] && !wasHeld[i];
                up[i] = !held[i] && wasHeld[i];
                wasHeld[i] = held[i];
            }
            mouseDelta = mousePosition - lastMouse;
            lastMouse = mousePosition;
        }

        internal static void Reset()
        {
            for (int i = 0; i < held.Length; i++) held[i] = wasHeld[i] = down[i] = up[i] = false;
            mousePosition = lastMouse = Vector3.zero;
            mouseDelta = Vector2.zero;
            touchList = new List<Touch>();
        }
    }
}
