/*
 * Builds an Input System action asset in code, with one map holding one space-bar action and five
 * named control schemes, and exposes it through members that forward to that asset. The
 * PlayActions struct is a small view over the wrapper: it reads the cached map and action fields
 * and manages a callback list stored on the wrapper, so every copy of the struct shares that list.
 * Each control-scheme property finds its scheme by name on first read and caches it in a nullable
 * field.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public partial class @InputSystem_Actions : IInputActionCollection2, IDisposable
{
    public InputActionAsset asset { get; }

    /// <summary>
    /// Builds the asset: the map Play with its one action, and the five control schemes.
    /// </summary>
    public @InputSystem_Actions()
    {
        // The map, the action and the schemes are all created here, and the later FindActionMap,
        // FindAction and scheme lookups depend on the exact names used in these lines.
        asset = new InputActionAsset();
        // The action is bound to the space key by control path, and "New action" is the name
        // looked up again below.
        asset.AddActionMap("Play").AddAction("New action", "<Keyboard>/space");
        foreach (var scheme in new[] { "Keyboard&Mouse", "Gamepad", "Touch", "Joystick", "XR" })
            asset.AddControlScheme(scheme);
        // Play
        m_Play = asset.FindActionMap("Play", throwIfNotFound: true);
        // throwIfNotFound makes a mismatch between these names and the ones added above fail
        // during construction instead of leaving null fields.
        m_Play_Newaction = m_Play.FindAction("New action", throwIfNotFound: true);
    }
    public void Dispose()
    {
    }

    /// <summary>
    /// Setting a mask limits which bindings the asset's actions use, and null removes the limit.
    /// </summary>
    public InputBinding? bindingMask
    {
        get => asset.bindingMask;
        set => asset.bindingMask = value;
    }

    /// <summary>
    /// Restricts which devices the actions may bind to, and null allows any device.
    /// </summary>
    public ReadOnlyArray<InputDevice>? devices
    {
        get => asset.devices;
        set => asset.devices = value;
    }

    public ReadOnlyArray<InputControlScheme> controlSchemes => asset.controlSchemes;
    public bool Contains(InputAction action)
    {
        return asset.Contains(action);
    }

    public IEnumerator<InputAction> GetEnumerator()
    {
        return asset.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    public void Enable()
    {
        asset.Enable();
    }

    public void Disable()
    {
        asset.Disable();
    }
    public IEnumerable<InputBinding> bindings => asset.bindings;

    public InputAction? FindAction(string actionNameOrId, bool throwIfNotFound = false)
    {
        return asset.FindAction(actionNameOrId, throwIfNotFound);
    }

    /// <summary>
    /// Returns the index of the first binding that matches the mask, or -1 when none matches.
    /// </summary>
    public int FindBinding(InputBinding bindingMask, out InputAction? action)
    {
        return asset.FindBinding(bindingMask, out action);
    }

    // Play
    private readonly InputActionMap m_Play;
    /// <summary>
    /// Holds the registered receivers so that AddCallbacks can refuse duplicates and SetCallbacks
    /// can unsubscribe all of them.
    /// </summary>
    private List<IPlayActions> m_PlayActionsCallbackInterfaces = new List<IPlayActions>();
    private readonly InputAction m_Play_Newaction;
    /// <summary>
    /// Holds only a reference to the wrapper, so it is cheap to create, as play does on every read,
    /// and every copy sees the same map and callback list.
    /// </summary>
    public struct PlayActions
    {
        private @InputSystem_Actions m_Wrapper;
        public PlayActions(@InputSystem_Actions wrapper) { m_Wrapper = wrapper; }
        public InputAction @Newaction => m_Wrapper.m_Play_Newaction;
        public InputActionMap Get() { return m_Wrapper.m_Play; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        /// <summary>
        /// Lets a PlayActions value be passed wherever an InputActionMap is expected.
        /// </summary>
        public static implicit operator InputActionMap(PlayActions set) { return set.Get(); }
        public void AddCallbacks(IPlayActions instance)
        {
            // A null or already registered instance is ignored, so each receiver is subscribed at
            // most once per phase.
            if (instance == null || m_Wrapper.m_PlayActionsCallbackInterfaces.Contains(instance)) return;
            m_Wrapper.m_PlayActionsCallbackInterfaces.Add(instance);
            // One handler gets all three phases; it can tell them apart through the context's
            // phase.
            @Newaction.started += instance.OnNewaction;
            @Newaction.performed += instance.OnNewaction;
            @Newaction.canceled += instance.OnNewaction;
        }

        /// <summary>
        /// Only detaches the handlers, so callers must update the list themselves.
        /// </summary>
        private void UnregisterCallbacks(IPlayActions instance)
        {
            @Newaction.started -= instance.OnNewaction;
            @Newaction.performed -= instance.OnNewaction;
            @Newaction.canceled -= instance.OnNewaction;
        }

        public void RemoveCallbacks(IPlayActions instance)
        {
            // Handlers are detached only when the instance was in the list; an unknown instance
            // changes nothing.
            if (m_Wrapper.m_PlayActionsCallbackInterfaces.Remove(instance))
                UnregisterCallbacks(instance);
        }

        public void SetCallbacks(IPlayActions instance)
        {
            // Every registered receiver is detached before the list is cleared, so no old handler
            // stays on the action; passing null leaves no receiver registered.
            foreach (var item in m_Wrapper.m_PlayActionsCallbackInterfaces)
                UnregisterCallbacks(item);
            m_Wrapper.m_PlayActionsCallbackInterfaces.Clear();
            AddCallbacks(instance);
        }
    }

    /// <summary>
    /// Provides a new <see cref="PlayActions"/> instance referencing this action asset.
    /// </summary>
    public PlayActions play => new PlayActions(this);

    // Keyboard&Mouse
    InputControlScheme? m_KeyboardMouseScheme;
    /// <summary>
    /// The name lookup runs only on the first read; later reads return the cached scheme even if
    /// the asset's schemes change afterwards.
    /// </summary>
    public InputControlScheme KeyboardMouseScheme
    {
        get
        {
            if (!m_KeyboardMouseScheme.HasValue)
            {
                var index = asset.FindControlSchemeIndex(@"Keyboard&Mouse");
                // -1 means the asset has no scheme with that name.
                if (index == -1)
                    throw new Exception("Cannot find control scheme 'Keyboard&Mouse' in asset '" + asset + "'");
                m_KeyboardMouseScheme = asset.controlSchemes[index];
            }
            return m_KeyboardMouseScheme.Value;
        }
    }

    // Gamepad
    InputControlScheme? m_GamepadScheme;
    /// <summary>
    /// Same lazy lookup and caching as KeyboardMouseScheme, for the Gamepad scheme.
    /// </summary>
    public InputControlScheme GamepadScheme
    {
        get
        {
            if (!m_GamepadScheme.HasValue)
            {
                var index = asset.FindControlSchemeIndex(@"Gamepad");
                if (index == -1)
                    throw new Exception("Cannot find control scheme 'Gamepad' in asset '" + asset + "'");
                m_GamepadScheme = asset.controlSchemes[index];
            }
            return m_GamepadScheme.Value;
        }
    }

    // Touch
    InputControlScheme? m_TouchScheme;
    public InputControlScheme TouchScheme
    {
        get
        {
            if (!m_TouchScheme.HasValue)
            {
                var index = asset.FindControlSchemeIndex(@"Touch");
                if (index == -1)
                    throw new Exception("Cannot find control scheme 'Touch' in asset '" + asset + "'");
                m_TouchScheme = asset.controlSchemes[index];
            }
            return m_TouchScheme.Value;
        }
    }

    // Joystick
    InputControlScheme? m_JoystickScheme;
    public InputControlScheme JoystickScheme
    {
        get
        {
            if (!m_JoystickScheme.HasValue)
            {
                var index = asset.FindControlSchemeIndex(@"Joystick");
                if (index == -1)
                    throw new Exception("Cannot find control scheme 'Joystick' in asset '" + asset + "'");
                m_JoystickScheme = asset.controlSchemes[index];
            }
            return m_JoystickScheme.Value;
        }
    }

    // XR
    InputControlScheme? m_XRScheme;
    /// <summary>
    /// Same lazy lookup and caching, for the XR scheme, which is the last of the five added in the
    /// constructor.
    /// </summary>
    public InputControlScheme XRScheme
    {
        get
        {
            if (!m_XRScheme.HasValue)
            {
                var index = asset.FindControlSchemeIndex(@"XR");
                if (index == -1)
                    throw new Exception("Cannot find control scheme 'XR' in asset '" + asset + "'");
                m_XRScheme = asset.controlSchemes[index];
            }
            return m_XRScheme.Value;
        }

    }

    /// <summary>
    /// Implemented by receivers passed to AddCallbacks or SetCallbacks.
    /// </summary>
    public interface IPlayActions
    {
        void OnNewaction(InputAction.CallbackContext context);
    }
}
