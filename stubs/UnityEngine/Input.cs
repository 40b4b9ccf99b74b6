// Stand-in for the Unity engine: Input (keys, one finger, the mouse it simulates), fed frame by frame by the Player.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, JoystickButton0 = 330, JoystickButton14 = 344, JoystickButton15 = 345 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held_ = new HashSet<KeyCode>(), down_ = new HashSet<KeyCode>(), up_ = new HashSet<KeyCode>();
        static readonly List<KeyCode> pressed_ = new List<KeyCode>();
        static Touch[] touches_ = new Touch[0];
        static bool fingerDown_, fingerWasDown_;
        static Vector2 finger_, lastFinger_;

        /// <summary>The key goes down on the next frame and up on the one after.</summary>
        public static void PressKey(KeyCode key) { pressed_.Add(key); }
        /// <summary>The finger is on the screen at this point from the next frame on.</summary>
        public static void SetFinger(Vector2 position) { finger_ = position; fingerDown_ = true; }
        /// <summary>The finger leaves the screen on the next frame.</summary>
        public static void ReleaseFinger() { fingerDown_ = false; }

        internal static void NextFrame()
        {
            down_.Clear(); up_.Clear();
            foreach (KeyCode k in held_) up_.Add(k);
            held_.Clear();
            foreach (KeyCode k in pressed_) { down_.Add(k); held_.Add(k); up_.Remove(k); }
            pressed_.Clear();
            if (fingerDown_)
            {
                TouchPhase phase = !fingerWasDown_ ? TouchPhase.Began : ((finger_ - lastFinger_).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary);
                // Only finger 0 exists in this stub, so there is at most one touch per frame,
                // whereas Unity reports every finger on the screen.
                touches_ = new[] { new Touch { fingerId = 0, position = finger_, deltaPosition = fingerWasDown_ ? finger_ - lastFinger_ : Vector2.zero, phase = phase } };
            }
            else touches_ = fingerWasDown_ ? new[] { new Touch { fingerId = 0, position = lastFinger_, phase = TouchPhase.Ended } } : new Touch[0];
            fingerWasDown_ = fingerDown_;
            lastFinger_ = finger_;
        }

        internal static void Reset() { held_.Clear(); down_.Clear(); up_.Clear(); pressed_.Clear(); touches_ = new Touch[0]; fingerDown_ = fingerWasDown_ = false; }

        public static bool GetKey(KeyCode key) { return held_.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down_.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up_.Contains(key); }
        public static int touchCount { get { return touches_.Length; } }
        public static Touch GetTouch(int index) { return touches_[index]; }
        public static Vector3 mousePosition { get { return lastFinger_; } }
        /// <summary>
        /// Only button 0 answers in this stub, taken from whether the finger was down at the last
        /// frame; Unity reads the mouse's own buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && fingerWasDown_; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches_.Length > 0 && touches_[0].phase == TouchPhase.Began; }
    }
}
