// Plain stand-in for Unity's Input System package (InputAction and its callbacks), written from
// this game's calls. The host drives controls by path through InputSystem.SetControl.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            internal object value;
            public bool performed { get; internal set; }

            /// <summary>
            /// A value of another type gives default here, where the real CallbackContext.ReadValue
            /// throws an InvalidOperationException.
            /// </summary>
            public T ReadValue<T>() where T : struct => value is T t ? t : default;
        }

        public bool enabled { get; private set; }
        public event System.Action<CallbackContext> performed;
        public event System.Action<CallbackContext> canceled;

        internal readonly List<string> bindings = new List<string>();
        private bool inProgress;

        /// <summary>
        /// The name is ignored, where the real InputAction keeps it as its name.
        /// </summary>
        public InputAction(string name = null, string binding = null)
        {
            if (binding != null) AddBinding(binding);
        }

        public void AddBinding(string path)
        {
            bindings.Add(path);
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            InputSystem.enabledActions.Add(this);
            // Value actions check their controls on enable, so a stick held meanwhile is reported.
            foreach (var path in bindings)
            {
                if (!IsPassThrough(path) && InputSystem.TryGet(path, out var value, out _) && value is Vector2 v && v != Vector2.zero)
                {
                    Perform(value);
                    break;
                }
            }
        }

        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            InputSystem.enabledActions.Remove(this);
            if (inProgress)
            {
                inProgress = false;
                canceled?.Invoke(new CallbackContext());
            }
        }

        public T ReadValue<T>() where T : struct
        {
            if (!enabled) return default;
            object latest = null;
            long latestStamp = -1;
            foreach (var path in bindings)
            {
                // With several bindings set, the most recently set control wins, where the real
                // action follows the control with the greatest actuation.
                if (InputSystem.TryGet(path, out var value, out var stamp) && stamp > latestStamp)
                {
                    latest = value;
                    latestStamp = stamp;
                }
            }
            return latest is T t ? t : default;
        }

        internal void OnControlChanged(string path, object value, bool changed)
        {
            if (IsPassThrough(path))
            {
                if (changed) performed?.Invoke(new CallbackContext { value = value, performed = true });
                return;
            }
            if (!InputSystem.IsZero(value))
            {
                if (!inProgress || (value is Vector2 && changed)) Perform(value);
            }
            else if (inProgress && !AnyActuated())
            {
                inProgress = false;
                canceled?.Invoke(new CallbackContext { value = value });
            }
        }

        private void Perform(object value)
        {
            inProgress = true;
            performed?.Invoke(new CallbackContext { value = value, performed = true });
        }

        private bool AnyActuated()
        {
            foreach (var path in bindings)
            {
                if (InputSystem.TryGet(path, out var value, out _) && !InputSystem.IsZero(value)) return true;
            }
            return false;
        }

        /// <summary>
        /// Pass-through handling is chosen here by the path's ending, not by the action type as in
        /// the real package.
        /// </summary>
        private static bool IsPassThrough(string path) => path.EndsWith("/position");
    }

    /// <summary>
    /// Host side: holds every control's current value and notifies the enabled actions bound to it.
    /// </summary>
    public static class InputSystem
    {
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        private static readonly Dictionary<string, (object value, long stamp)> controls = new Dictionary<string, (object, long)>();
        private static long nextStamp;

        public static void SetControl(string path, float value) => Set(path, value);

        public static void SetControl(string path, Vector2 value) => Set(path, value);

        private static void Set(string path, object value)
        {
            bool changed = !controls.TryGetValue(path, out var old) || !SameValue(old.value, value);
            controls[path] = (value, nextStamp++);
            foreach (var action in enabledActions.ToArray())
            {
                if (action.enabled && action.bindings.Contains(path)) action.OnControlChanged(path, value, changed);
            }
        }

        /// <summary>Forgets every control value and enabled action, for a fresh start of the player.</summary>
        internal static void Reset()
        {
            enabledActions.Clear();
            controls.Clear();
        }

        internal static bool TryGet(string path, out object value, out long stamp)
        {
            bool found = controls.TryGetValue(path, out var entry);
            value = entry.value;
            stamp = entry.stamp;
            return found;
        }

        internal static bool IsZero(object value) => value is Vector2 v ? v == Vector2.zero : (float)value == 0;

        private static bool SameValue(object a, object b)
        {
            if (a is Vector2 va && b is Vector2 vb) return va == vb;
            return a.Equals(b);
        }
    }
}
