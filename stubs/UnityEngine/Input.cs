// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Input, Screen and Touch, the
// device. Their state is plain static data: nothing pressed by default; a test or the example sets it with
// the stand-in's own setter SetKeyDown and the property setters, and clears it itself; no mouse button is
// ever pressed. EngineLoop.Reset puts the defaults back.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] _touches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get { return _touches; } set { _touches = value ?? new Touch[0]; } }

        // The stand-in's own setter (not Unity's API).
        public static void SetKeyDown(KeyCode key, bool down) { if (down) keysDown.Add(key); else keysDown.Remove(key); }

        internal static void Reset()
        {
            keysDown.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            _touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }
}
