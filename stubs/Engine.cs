// Stand-in for Unity's engine (objects, transforms, behaviours, coroutines, time, log): not
// Unity's own code. Only the members that the scripts, the tests and the example call, and a
// frame loop, FrameLoop.Run, that plays the engine's part: Start, coroutines, simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates enough of Unity's engine for the scripts to run outside it: each MonoBehaviour
    /// registers with FrameLoop when it is added, and FrameLoop.Run calls each Start once, then
    /// steps simulated time and resumes ready coroutines until none are left. Object has no
    /// overloaded equality, so a destroyed object does not compare equal to null as it does in
    /// Unity.
    /// </summary>
    public class Object
    {
        /// <summary>Takes a GameObject out of the scene: it leaves its parent and its coroutines stop.</summary>
        public static void Destroy(Object obj)
        {
            // Unlike Unity, which destroys any Object and its children at the end of the frame,
            // this stub acts at once, ignores all but a GameObject, and only unparents it and
            // stops its coroutines.
            if (obj is not GameObject go) return;
            go.transform.SetParent(null);
            foreach (var component in go.components)
                if (component is MonoBehaviour behaviour)
                    FrameLoop.Remove(behaviour);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) FrameLoop.Add(behaviour);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    /// <summary>Position and rotation; the world pose goes through the parent chain, scale stays out of it.</summary>
    public class Transform : Component
    {
        Transform m_Parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition;
            set => localPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        /// <summary>Setting it keeps the world pose, as SetParent does.</summary>
        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            m_Parent = p;
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield at once, then on in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        float m_ResumeAt;
        Coroutine m_WaitFor;
        internal bool done;

        internal Coroutine(IEnumerator routine) { m_Stack.Push(routine); }

        internal bool Ready => Time.time >= m_ResumeAt && (m_WaitFor == null || m_WaitFor.done);

        /// <summary>Resumes the innermost routine until it waits: a frame, some seconds, or another coroutine.</summary>
        internal void Step()
        {
            m_WaitFor = null;
            while (!done)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext())
                {
                    m_Stack.Pop();
                    done = m_Stack.Count == 0;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        m_ResumeAt = Time.time + wait.seconds;
                        return;
                    case IEnumerator nested:
                        m_Stack.Push(nested);
                        continue;
                    case Coroutine other when !other.done:
                        m_WaitFor = other;
                        return;
                    case Coroutine:
                        continue;
                    default:
                        m_ResumeAt = Time.time + Time.deltaTime / 2f;
                        return;
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at Step here, while Unity's deltaTime follows each frame's real duration.
        /// </summary>
        public static float deltaTime => FrameLoop.Step;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Empty: no animation runs here.</summary>
    public class Animator : Component { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    /// <summary>The engine's part: each live behaviour's Start once, then frames of simulated time.</summary>
    public static class FrameLoop
    {
        public const float Step = 0.02f;
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();

        internal static void Add(MonoBehaviour behaviour) => s_Behaviours.Add(behaviour);

        internal static void Remove(MonoBehaviour behaviour)
        {
            s_Behaviours.Remove(behaviour);
            foreach (var coroutine in behaviour.coroutines) coroutine.done = true;
        }

        /// <summary>Runs frames until no coroutine is left, or maxSeconds of simulated time have passed.</summary>
        public static void Run(float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            StartBehaviours();
            while (Time.time < end && s_Behaviours.Exists(b => b.coroutines.Count > 0))
            {
                Time.time += Step;
                StartBehaviours();
                foreach (var behaviour in s_Behaviours.ToArray())
                {
                    foreach (var coroutine in behaviour.coroutines.ToArray())
                        if (!coroutine.done && coroutine.Ready) coroutine.Step();
                    behaviour.coroutines.RemoveAll(c => c.done);
                }
            }
        }

        static void StartBehaviours()
        {
            foreach (var behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                // Only Start is called, found by reflection; Awake, OnEnable and Update, which
                // Unity calls, never run here.
                behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                    ?.Invoke(behaviour, null);
            }
        }
    }
}
