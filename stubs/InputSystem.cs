// Stand-in for Unity's Input System: not Unity's own code. Only the members that the
// InputSystem_Actions wrapper, its constructor and the tests call; InputAction.PressAndRelease
// plays the device's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public interface IInputActionCollection2 : IEnumerable<InputAction>
    {
        InputBinding? bindingMask { get; set; }
        ReadOnlyArray<InputDevice>? devices { get; set; }
        ReadOnlyArray<InputControlScheme> controlSchemes { get; }
        IEnumerable<InputBinding> bindings { get; }
        bool Contains(InputAction action);
        void Enable();
        void Disable();
        InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false);
        int FindBinding(InputBinding bindingMask, out InputAction action);
    }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public struct InputBinding
    {
        public string path;
        public InputBinding(string path) { this.path = path; }
    }

    public struct InputControlScheme
    {
        public string name;
        public InputControlScheme(string name) { this.name = name; }
    }

    public class InputDevice { }

    public class InputAction
    {
        public readonly string name;
        public readonly InputBinding binding;
        public bool enabled { get; internal set; }

        public event Action<CallbackContext> started, performed, canceled;

        internal InputAction(string name, string bindingPath)
        {
            this.name = name;
            binding = new InputBinding(bindingPath);
        }

        public struct CallbackContext
        {
            public InputActionPhase phase { get; internal set; }
            public InputAction action { get; internal set; }
        }

        /// <summary>The device's part: a press raises started then performed, the release canceled; nothing while disabled.</summary>
        public void PressAndRelease()
        {
            if (!enabled) return;
            started?.Invoke(new CallbackContext { phase = InputActionPhase.Started, action = this });
            performed?.Invoke(new CallbackContext { phase = InputActionPhase.Performed, action = this });
            canceled?.Invoke(new CallbackContext { phase = InputActionPhase.Canceled, action = this });
        }
    }

    public class InputActionMap
    {
        public readonly string name;
        internal readonly List<InputAction> actions = new List<InputAction>();
        public bool enabled { get; private set; }

        internal InputActionMap(string name) { this.name = name; }

        public InputAction AddAction(string name, string binding)
        {
            var action = new InputAction(name, binding);
            actions.Add(action);
            return action;
        }

        public void Enable() => SetEnabled(true);
        public void Disable() => SetEnabled(false);

        void SetEnabled(bool value)
        {
            enabled = value;
            foreach (var action in actions) action.enabled = value;
        }

        /// <summary>
        /// Only names are compared in this stub; Unity's InputActionMap.FindAction also finds an
        /// action by its ID.
        /// </summary>
        public InputAction FindAction(string actionName, bool throwIfNotFound = false)
        {
            var action = actions.Find(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionName}' in map '{name}'");
            return action;
        }
    }

    /// <summary>Holds action maps and control schemes.</summary>
    public class InputActionAsset : IInputActionCollection2
    {
        readonly List<InputActionMap> m_Maps = new List<InputActionMap>();
        readonly List<InputControlScheme> m_Schemes = new List<InputControlScheme>();

        /// <summary>
        /// Setting bindingMask or devices only stores the value in this stub; in Unity the asset
        /// passes them to its action maps, limiting which bindings resolve and which devices they
        /// use.
        /// </summary>
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }
        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(m_Schemes.ToArray());
        public IEnumerable<InputBinding> bindings => this.Select(a => a.binding);

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            m_Maps.Add(map);
            return map;
        }

        public void AddControlScheme(string name) => m_Schemes.Add(new InputControlScheme(name));

        public IEnumerator<InputAction> GetEnumerator() => m_Maps.SelectMany(m => m.actions).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Contains(InputAction action) => Enumerable.Contains(this, action);
        public void Enable() => m_Maps.ForEach(m => m.Enable());
        public void Disable() => m_Maps.ForEach(m => m.Disable());

        public InputActionMap FindActionMap(string name, bool throwIfNotFound = false)
        {
            var map = m_Maps.Find(m => string.Equals(m.name, name, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
                throw new ArgumentException($"No action map '{name}'");
            return map;
        }

        /// <summary>"Action" in any map, or "Map/Action"; case is ignored.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // Only names and "Map/Action" are handled here; Unity's InputActionAsset.FindAction
            // also accepts an action's ID.
            int slash = actionNameOrId.IndexOf('/');
            InputAction action = slash < 0
                ? this.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase))
                : FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            if (action == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}'");
            return action;
        }

        /// <summary>Index of the first binding whose path matches the mask's, with its action; else -1 and null.</summary>
        public int FindBinding(InputBinding bindingMask, out InputAction action)
        {
            action = this.FirstOrDefault(a => string.Equals(a.binding.path, bindingMask.path, StringComparison.OrdinalIgnoreCase));
            return action == null ? -1 : this.ToList().IndexOf(action);
        }

        public int FindControlSchemeIndex(string name) => m_Schemes.FindIndex(s => s.name == name);
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<T> : IEnumerable<T>
    {
        readonly T[] m_Array;
        public ReadOnlyArray(T[] array) { m_Array = array; }
        public int Count => m_Array?.Length ?? 0;
        public T this[int index] => m_Array[index];
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)(m_Array ?? Array.Empty<T>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
