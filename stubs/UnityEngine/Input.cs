// Stand-in for the Unity engine's Input: keyboard, mouse and axis state that the start or a test sets; the frame loop calls EndFrame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Released = new HashSet<KeyCode>();
        private static readonly bool[] MouseHeld = new bool[7];
        private static readonly bool[] MousePressed = new bool[7];
        private static readonly bool[] MouseReleased = new bool[7];
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly string[] KnownAxes = { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

        public static Vector3 mousePosition { get; private set; }

        /// <summary>True in the frame in which any key or mouse button went down.</summary>
        public static bool anyKeyDown
        {
            get { return Pressed.Count > 0 || Array.IndexOf(MousePressed, true) >= 0; }
        }

        /// <summary>The key codes Mouse0..Mouse6 read the mouse buttons, as in Unity.</summary>
        public static bool GetKey(KeyCode key)
        {
            return IsMouse(key) ? GetMouseButton(key - Mouse0) : Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return IsMouse(key) ? GetMouseButtonDown(key - Mouse0) : Pressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return IsMouse(key) ? GetMouseButtonUp(key - Mouse0) : Released.Contains(key);
        }

        // Unity's KeyCode.Mouse0 (the enum here names only Mouse5 and Mouse6).
        private const KeyCode Mouse0 = (KeyCode)323;

        private static bool IsMouse(KeyCode key) => key >= Mouse0 && key <= KeyCode.Mouse6;

        public static bool GetMouseButton(int button)
        {
            return ValidButton(button) && MouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ValidButton(button) && MousePressed[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return ValidButton(button) && MouseReleased[button];
        }

        /// <summary>
        /// A value set with SetAxis wins; otherwise "Horizontal" is -1/0/1 from A/D and the left/right arrows and
        /// "Vertical" from S/W and down/up (no smoothing). Unknown names throw, as in Unity.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            if (Axes.TryGetValue(axisName, out value))
            {
                return value;
            }
            switch (axisName)
            {
                case "Horizontal":
                    return KeyAxis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return KeyAxis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
            }
            if (Array.IndexOf(KnownAxes, axisName) < 0)
            {
                throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
            return 0f;
        }

        /// <summary>Presses (true) or releases (false) a key; a change also makes GetKeyDown/GetKeyUp true until EndFrame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && Held.Add(key))
            {
                Pressed.Add(key);
            }
            else if (!down && Held.Remove(key))
            {
                Released.Add(key);
            }
        }

        /// <summary>Mouse button 0 left, 1 right, 2 middle; works like SetKey.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (!ValidButton(button))
            {
                throw new ArgumentException("Invalid mouse button index " + button);
            }
            if (down && !MouseHeld[button])
            {
                MousePressed[button] = true;
            }
            else if (!down && MouseHeld[button])
            {
                MouseReleased[button] = true;
            }
            MouseHeld[button] = down;
        }

        /// <summary>Screen position in pixels, (0,0) at the bottom left.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>
        /// Sets an axis value. "Mouse ScrollWheel", "Mouse X" and "Mouse Y" are per-frame deltas that EndFrame
        /// resets; other axes keep their value until ClearAxis.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            Axes[axisName] = value;
        }

        /// <summary>Goes back to the value derived from the keys (or 0).</summary>
        public static void ClearAxis(string axisName)
        {
            Axes.Remove(axisName);
        }

        /// <summary>Called by the frame loop after each frame: clears the Down/Up edges and the mouse deltas.</summary>
        public static void EndFrame()
        {
            Pressed.Clear();
            Released.Clear();
            Array.Clear(MousePressed, 0, MousePressed.Length);
            Array.Clear(MouseReleased, 0, MouseReleased.Length);
            Axes.Remove("Mouse ScrollWheel");
            Axes.Remove("Mouse X");
            Axes.Remove("Mouse Y");
        }

        /// <summary>Releases everything and forgets all set values (for tests).</summary>
        public static void ResetAll()
        {
            Held.Clear();
            Array.Clear(MouseHeld, 0, MouseHeld.Length);
            Axes.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }

        private static bool ValidButton(int button)
        {
            return button >= 0 && button < MouseHeld.Length;
        }

        private static float KeyAxis(KeyCode plus, KeyCode plusAlt, KeyCode minus, KeyCode minusAlt)
        {
            float value = 0f;
            if (Held.Contains(plus) || Held.Contains(plusAlt))
            {
                value += 1f;
            }
            if (Held.Contains(minus) || Held.Contains(minusAlt))
            {
                value -= 1f;
            }
            return value;
        }
    }
}
