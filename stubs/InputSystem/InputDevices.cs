// Stand-in for the keyboard and mouse of Unity's Input System (UnityEngine.InputSystem): the host's API to press keys and move the mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>The stand-in's own devices: the host presses, releases and moves, and the enabled maps hear it at once.</summary>
    public static class InputDevices
    {
        // Short names a console host may use instead of a path; any other plain name is a keyboard key.
        private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "mouseLeft", "<Mouse>/leftButton" },
            { "mouseRight", "<Mouse>/rightButton" },
            { "mouseMiddle", "<Mouse>/middleButton" },
            { "shift", "<Keyboard>/leftShift" },
            { "ctrl", "<Keyboard>/leftCtrl" },
            { "esc", "<Keyboard>/escape" },
        };

        private const string DeltaPath = "<mouse>/delta";
        private const string PositionPath = "<mouse>/position";

        private static readonly HashSet<string> pressed = new HashSet<string>();
        /// <summary>The mouse movement of this frame (back to zero at the end of the frame).</summary>
        private static Vector2 delta;
        private static Vector2 position;

        /// <summary>A binding path for a key: a path as it is (`&lt;Keyboard&gt;/w`), an alias (`mouseLeft`), or a keyboard key name (`w`, `leftShift`).</summary>
        public static string PathOf(string key)
        {
            if (key.Contains("/")) return key;
            return aliases.TryGetValue(key, out string path) ? path : "<Keyboard>/" + key;
        }

        public static void Press(string key)
        {
            string control = PathOf(key).ToLowerInvariant();
            if (pressed.Add(control)) Changed(control);
        }

        public static void Release(string key)
        {
            string control = PathOf(key).ToLowerInvariant();
            if (pressed.Remove(control)) Changed(control);
        }

        /// <summary>Moves the mouse: the frame's delta grows by it and the pointer position follows.</summary>
        public static void MoveMouse(Vector2 amount)
        {
            delta += amount;
            position += amount;
            Changed(DeltaPath);
            Changed(PositionPath);
        }

        internal static Vector2 Read(string control)
        {
            if (control == DeltaPath) return delta;
            if (control == PositionPath) return position;
            return pressed.Contains(control) ? new Vector2(1f, 0f) : Vector2.zero;
        }

        /// <summary>Every action of every enabled map that binds the control reads it again.</summary>
        private static void Changed(string control)
        {
            foreach (InputActionMap map in InputActionMap.enabledMaps.ToArray())
            {
                foreach (InputAction action in map.actionList.ToArray())
                {
                    if (map.enabled && action.Uses(control)) action.Refresh();
                }
            }
        }

        internal static void EndFrame()
        {
            if (delta.x == 0f && delta.y == 0f) return;
            delta = Vector2.zero;
            Changed(DeltaPath);
        }

        internal static void Reset()
        {
            pressed.Clear();
            delta = Vector2.zero;
            position = Vector2.zero;
            foreach (InputActionMap map in InputActionMap.enabledMaps)
            {
                foreach (InputAction action in map.actionList) action.ResetSilently();
            }
        }
    }
}

namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void EndFrameInput() => InputSystem.InputDevices.EndFrame();
        static partial void ResetInput() => InputSystem.InputDevices.Reset();
    }
}
