// Stand-in for Unity's InputAction and InputAction.CallbackContext (UnityEngine.InputSystem): bindings read from the devices, phases and callbacks.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private enum Phase
        {
            Waiting,
            Started,
            Performed
        }

        internal readonly List<ActionBinding> bindings = new List<ActionBinding>();
        private readonly bool isVector;
        private Phase phase;
        private object value;

        internal InputAction(string name, string type, string expectedControlType, InputActionMap map)
        {
            this.name = name;
            this.type = type;
            actionMap = map;
            isVector = string.Equals(expectedControlType, "Vector2", StringComparison.OrdinalIgnoreCase);
            value = Zero;
        }

        public string name { get; }
        public InputActionMap actionMap { get; }
        internal string type { get; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        private object Zero => isVector ? (object)Vector2.zero : 0f;

        /// <summary>
        /// A value of a type other than the one held gives default in this stub, where Unity's
        /// ReadValue throws.
        /// </summary>
        public T ReadValue<T>() where T : struct => value is T t ? t : default;

        /// <summary>The first binding's key as a label (`E`, `Left Shift`, `LMB`); a composite joins its parts' labels with '/'.</summary>
        public string GetBindingDisplayString()
        {
            if (bindings.Count == 0) return "";
            ActionBinding first = bindings[0];
            if (!first.isComposite) return KeyLabel(first.path);
            List<string> labels = new List<string>();
            foreach (ActionBinding part in first.parts) labels.Add(KeyLabel(part.path));
            return string.Join("/", labels);
        }

        private static string KeyLabel(string path)
        {
            string control = path.Substring(path.LastIndexOf('/') + 1);
            switch (control)
            {
                case "leftButton": return "LMB";
                case "rightButton": return "RMB";
                case "middleButton": return "MMB";
            }
            // camelCase control names become capitalised words: leftShift -> Left Shift.
            StringBuilder label = new StringBuilder();
            for (int i = 0; i < control.Length; i++)
            {
                char c = control[i];
                if (i > 0 && char.IsUpper(c)) label.Append(' ');
                label.Append(i == 0 ? char.ToUpperInvariant(c) : c);
            }
            return label.ToString();
        }

        internal bool Uses(string control)
        {
            foreach (ActionBinding binding in bindings)
            {
                if (binding.Uses(control)) return true;
            }
            return false;
        }

        /// <summary>Reads the bindings (the most actuated wins) and moves the phase: started+performed, performed on change, canceled at zero.</summary>
        internal void Refresh()
        {
            Vector2 raw = Vector2.zero;
            foreach (ActionBinding binding in bindings)
            {
                Vector2 v = binding.Read();
                if (v.sqrMagnitude > raw.sqrMagnitude) raw = v;
            }
            if (raw.sqrMagnitude == 0f)
            {
                Cancel();
                return;
            }

            object newValue = isVector ? (object)raw : raw.magnitude;
            if (phase == Phase.Waiting)
            {
                value = newValue;
                phase = Phase.Started;
                Fire(started, CallbackPhase.Started);
                // A callback may have disabled the map, which canceled the action.
                if (phase != Phase.Started) return;
                phase = Phase.Performed;
                Fire(performed, CallbackPhase.Performed);
            }
            else if (!value.Equals(newValue))
            {
                value = newValue;
                Fire(performed, CallbackPhase.Performed);
            }
        }

        /// <summary>Ends an action in progress with a zero value and the canceled callback.</summary>
        internal void Cancel()
        {
            if (phase == Phase.Waiting) return;
            phase = Phase.Waiting;
            value = Zero;
            Fire(canceled, CallbackPhase.Canceled);
        }

        /// <summary>Back to waiting without callbacks (the host's reset).</summary>
        internal void ResetSilently()
        {
            phase = Phase.Waiting;
            value = Zero;
        }

        private void Fire(Action<CallbackContext> callbacks, CallbackPhase callbackPhase)
        {
            if (callbacks == null) return;
            CallbackContext context = new CallbackContext(this, callbackPhase, value);
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try
                {
                    callback(context);
                }
                catch (Exception e)
                {
                    // As in Unity, an exception in a callback is logged and the other callbacks still run.
                    Debug.LogException(e);
                }
            }
        }

        public struct CallbackContext
        {
            private readonly CallbackPhase phase;
            private readonly object value;

            internal CallbackContext(InputAction action, CallbackPhase phase, object value)
            {
                this.action = action;
                this.phase = phase;
                this.value = value;
            }

            public InputAction action { get; }
            public bool started => phase == CallbackPhase.Started;
            public bool performed => phase == CallbackPhase.Performed;
            public bool canceled => phase == CallbackPhase.Canceled;

            /// <summary>
            /// As in the action's ReadValue, a type that does not match gives default here, while
            /// Unity throws.
            /// </summary>
            public T ReadValue<T>() where T : struct => value is T t ? t : default;
        }
    }

    internal enum CallbackPhase
    {
        None,
        Started,
        Performed,
        Canceled
    }

    /// <summary>One binding of an action: a control path, or a composite (2DVector) with its parts.</summary>
    internal class ActionBinding
    {
        internal readonly string name;
        internal readonly string path;
        internal readonly string control;
        internal readonly bool isComposite;
        internal readonly List<ActionBinding> parts = new List<ActionBinding>();

        internal ActionBinding(string name, string path, bool isComposite)
        {
            this.name = name;
            this.path = path;
            this.isComposite = isComposite;
            control = path.ToLowerInvariant();
        }

        internal bool Uses(string control)
        {
            if (this.control == control) return true;
            foreach (ActionBinding part in parts)
            {
                if (part.control == control) return true;
            }
            return false;
        }

        internal Vector2 Read()
        {
            if (!isComposite) return InputDevices.Read(control);
            // Only 2DVector and Dpad composites read here; any other composite, such as Unity's
            // 1DAxis or modifier composites, stays at zero in this stub.
            if (!control.StartsWith("2dvector") && !control.StartsWith("dpad")) return Vector2.zero;
            // 2D vector: up/down/left/right add a unit each way; the sum is normalised (digital normalised mode).
            Vector2 sum = Vector2.zero;
            foreach (ActionBinding part in parts)
            {
                if (InputDevices.Read(part.control).sqrMagnitude == 0f) continue;
                switch (part.name.ToLowerInvariant())
                {
                    case "up": sum.y += 1f; break;
                    case "down": sum.y -= 1f; break;
                    case "left": sum.x -= 1f; break;
                    case "right": sum.x += 1f; break;
                }
            }
            return sum.normalized;
        }
    }
}
