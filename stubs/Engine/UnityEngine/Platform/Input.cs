// Stand-in for UnityEngine.Input and Touch: the touch screen, mouse and keys, fed by the player
// program. What it sets between frames is what the game reads in the next frame: SetTouches gives
// the fingers on the screen (kept until set again), SetMouse the pointer and its button, PressKey
// a key that is down for that one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly object s_lock = new object();
        static int s_frame = -1;
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mousePosition, s_pendingMousePosition;
        static bool s_mouseHeld, s_pendingMouseHeld, s_mouseDown, s_mouseUp;
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_pendingKeys = new HashSet<KeyCode>();

        static Input()
        {
            EngineLoop.Resetting += () =>
            {
                lock (s_lock)
                {
                    s_frame = -1;
                    s_touches = new Touch[0];
                    s_mousePosition = s_pendingMousePosition = Vector3.zero;
                    s_mouseHeld = s_pendingMouseHeld = s_mouseDown = s_mouseUp = false;
                    s_keysDown.Clear();
                    s_pendingKeys.Clear();
                }
            };
        }

        public static int touchCount
        {
            get
            {
                lock (s_lock)
                {
                    return s_touches.Length;
                }
            }
        }

        public static Vector3 mousePosition
        {
            get
            {
                lock (s_lock)
                {
                    Update();
                    return s_mousePosition;
                }
            }
        }

        public static Touch GetTouch(int index)
        {
            lock (s_lock)
            {
                return s_touches[index];
            }
        }

        public static bool GetMouseButton(int button)
        {
            lock (s_lock)
            {
                Update();
                return button == 0 && s_mouseHeld;
            }
        }

        public static bool GetMouseButtonDown(int button)
        {
            lock (s_lock)
            {
                Update();
                return button == 0 && s_mouseDown;
            }
        }

        public static bool GetMouseButtonUp(int button)
        {
            lock (s_lock)
            {
                Update();
                return button == 0 && s_mouseUp;
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            lock (s_lock)
            {
                Update();
                return s_keysDown.Contains(key);
            }
        }

        /// <summary>Puts these fingers on the screen from the next frame on.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            lock (s_lock)
            {
                s_touches = touches;
            }
        }

        /// <summary>Moves the pointer, and presses or releases the left button, for the next frame.</summary>
        public static void SetMouse(Vector3 position, bool buttonHeld)
        {
            lock (s_lock)
            {
                s_pendingMousePosition = position;
                s_pendingMouseHeld = buttonHeld;
            }
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (s_lock)
            {
                s_pendingKeys.Add(key);
            }
        }

        // The first read in a frame takes in what the player set since the last frame.
        static void Update()
        {
            if (s_frame == Time.frameCount)
                return;
            s_frame = Time.frameCount;
            s_mouseDown = s_pendingMouseHeld && !s_mouseHeld;
            s_mouseUp = !s_pendingMouseHeld && s_mouseHeld;
            s_mouseHeld = s_pendingMouseHeld;
            s_mousePosition = s_pendingMousePosition;
            HashSet<KeyCode> keys = s_keysDown;
            s_keysDown = s_pendingKeys;
            s_pendingKeys = keys;
            s_pendingKeys.Clear();
        }
    }
}
