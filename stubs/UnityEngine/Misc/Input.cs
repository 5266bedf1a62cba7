// Stand-in for Unity's Input: by default nothing is pressed. A program or test presses and releases mouse buttons
// and keys between frames (PressMouseButton, ReleaseKey...); the ...Down/...Up answers hold for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }

    public static class Input
    {
        // For each held key or button: pressed now; the frame of its last press and of its last release.
        private sealed class KeyState
        {
            public bool Held;
            public int DownFrame = -1;
            public int UpFrame = -1;
        }

        private static readonly Dictionary<KeyCode, KeyState> _keys = new Dictionary<KeyCode, KeyState>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        static Input()
        {
            Engine.Resetting += () =>
            {
                _keys.Clear();
                _axes.Clear();
                mousePosition = Vector3.zero;
                multiTouchEnabled = true;
            };
        }

        // ---- what the game reads ----

        public static bool GetKey(KeyCode key)
        {
            KeyState s;
            return _keys.TryGetValue(key, out s) && s.Held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            KeyState s;
            return _keys.TryGetValue(key, out s) && s.DownFrame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            KeyState s;
            return _keys.TryGetValue(key, out s) && s.UpFrame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            return _axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // ---- what a program or test does (stand-in only) ----

        // Pressed from the next frame on; GetKeyDown answers true during that frame.
        public static void PressKey(KeyCode key)
        {
            KeyState s = State(key);
            if (!s.Held)
            {
                s.Held = true;
                s.DownFrame = Time.frameCount + 1;
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            KeyState s = State(key);
            if (s.Held)
            {
                s.Held = false;
                s.UpFrame = Time.frameCount + 1;
            }
        }

        public static void PressMouseButton(int button)
        {
            PressKey(KeyCode.Mouse0 + button);
        }

        public static void ReleaseMouseButton(int button)
        {
            ReleaseKey(KeyCode.Mouse0 + button);
        }

        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        private static KeyState State(KeyCode key)
        {
            KeyState s;
            if (!_keys.TryGetValue(key, out s))
            {
                s = new KeyState();
                _keys[key] = s;
            }
            return s;
        }
    }
}
