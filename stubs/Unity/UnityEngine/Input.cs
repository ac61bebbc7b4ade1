// Stand-in for UnityEngine.Input: keys, mouse and axes as the player's device input sets them, rolled per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private const float MouseSensitivity = 0.1f;

        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<KeyCode> keysPressed = new List<KeyCode>();
        private static readonly bool[] buttonsHeld = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];
        private static readonly List<(int button, bool pressed)> buttonChanges = new List<(int, bool)>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> axesSet = new Dictionary<string, float>();
        private static Vector3 nextMousePosition;
        private static Vector3 lastMousePosition;

        static Input()
        {
            EngineLoop.BeforeFrame += Roll;
            EngineLoop.Resetting += Reset;
        }

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Always 0 in this stub, so no touch is ever reported, unlike Unity, where it counts the
        /// fingers touching the screen.
        /// </summary>
        public static int touchCount => 0;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetMouseButton(int button) => buttonsHeld[button];

        public static bool GetMouseButtonDown(int button) => buttonsDown[button];

        public static bool GetMouseButtonUp(int button) => buttonsUp[button];

        /// <summary>
        /// An axis name that has not been set gives 0 here, unlike Unity, which throws when the
        /// axis is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        // Player/tests: the key goes down in the next frame.
        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        // Player/tests: a mouse button goes down or up in the next frame.
        public static void SetMouseButton(int button, bool pressed) => buttonChanges.Add((button, pressed));

        // Player/tests: the mouse is there from the next frame on ("Mouse X"/"Mouse Y" follow the move).
        public static void SetMousePosition(Vector3 position) => nextMousePosition = position;

        // Player/tests: an axis (e.g. "Mouse ScrollWheel") holds this value for the next frame only.
        public static void SetAxis(string axisName, float value) => axesSet[axisName] = value;

        private static void Reset()
        {
            keysDown.Clear();
            keysPressed.Clear();
            Array.Clear(buttonsHeld);
            Array.Clear(buttonsDown);
            Array.Clear(buttonsUp);
            buttonChanges.Clear();
            axes.Clear();
            axesSet.Clear();
            mousePosition = lastMousePosition = nextMousePosition = Vector3.zero;
        }

        private static void Roll()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();

            Array.Clear(buttonsDown);
            Array.Clear(buttonsUp);
            foreach ((int button, bool pressed) in buttonChanges)
            {
                if (pressed && !buttonsHeld[button])
                {
                    buttonsDown[button] = true;
                }
                else if (!pressed && buttonsHeld[button])
                {
                    buttonsUp[button] = true;
                }
                buttonsHeld[button] = pressed;
            }
            buttonChanges.Clear();

            lastMousePosition = mousePosition;
            mousePosition = nextMousePosition;
            axes.Clear();
            axes["Mouse X"] = (mousePosition.x - lastMousePosition.x) * MouseSensitivity;
            axes["Mouse Y"] = (mousePosition.y - lastMousePosition.y) * MouseSensitivity;
            foreach (KeyValuePair<string, float> axis in axesSet)
            {
                axes[axis.Key] = axis.Value;
            }
            axesSet.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Unity's TouchPhase also has Canceled, which this stub lacks.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    /// <summary>
    /// Only five of Unity's key codes exist here.
    /// </summary>
    public enum KeyCode
    {
        Return = 13,
        UpArrow = 273,
        DownArrow = 274,
        F3 = 284,
        F10 = 291
    }
}
