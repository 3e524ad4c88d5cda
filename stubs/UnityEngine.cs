// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): only the members that the
// scripts call, and Engine.Play, which plays frames as the engine's loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            transform.parent = parent;
            parent?.children.Add(transform);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Sends Awake at once; Start comes before the next frame.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is sent here even when the object or a parent is inactive. Unity defers Awake
            // until the object first becomes active.
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Send(behaviour, "Awake");
                Engine.starts.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>The components of type T on this object and every object under it, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            void Walk(Transform node)
            {
                if (!includeInactive && !node.gameObject.activeInHierarchy) return;
                found.AddRange(node.gameObject.components.OfType<T>());
                foreach (Transform child in node) Walk(child);
            }
            Walk(transform);
            return found.ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; internal set; }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Behaviour : Component { }

    public class Animator : Behaviour
    {
        public string PlayedState { get; private set; }

        /// <summary>
        /// Only records the state name. Unity's Animator starts playing that state.
        /// </summary>
        public void Play(string stateName) => PlayedState = stateName;
    }

    public class AudioSource : Behaviour
    {
        public int PlayCount { get; private set; }

        /// <summary>
        /// Only counts the call, with no sound played as Unity's AudioSource would.
        /// </summary>
        public void Play() => PlayCount++;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield before it returns.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal float wakeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) => (this.owner, this.routine) = (owner, routine);

        internal void Step()
        {
            if (!routine.MoveNext()) Engine.coroutines.Remove(this);
            else wakeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored in this stub. Unity's AddComponent also adds the components
        /// that a class requires.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>The engine's frame loop, which the host drives.</summary>
    public static class Engine
    {
        public const int FramesPerSecond = 100;
        static long frames;
        internal static readonly List<MonoBehaviour> starts = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(float due, Action then)> timers = new();

        /// <summary>Calls the message method by name on the class or its base classes, private included.</summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, flags, Type.EmptyTypes);
                if (method == null) continue;
                method.Invoke(behaviour, null);
                return;
            }
        }

        /// <summary>
        /// Plays frames until that much game time has passed, calling afterFrame after each. Pending Start
        /// messages are sent first, so Play(0) only starts what was added.
        /// </summary>
        public static void Play(float seconds, Action afterFrame = null)
        {
            for (var left = (long)Math.Round(seconds * FramesPerSecond); ; left--)
            {
                var starting = starts.ToList();
                starts.Clear();
                // Start is sent to every queued behaviour whether or not its object is active.
                // Unity sends Start only to enabled behaviours on active objects, once they become
                // so.
                starting.ForEach(behaviour => Send(behaviour, "Start"));
                if (left == 0) return;

                Time.time = ++frames / (float)FramesPerSecond;
                var due = timers.FindAll(timer => timer.due <= Time.time);
                timers.RemoveAll(due.Contains);
                due.ForEach(timer => timer.then());
                // As in Unity, the coroutines of a behaviour whose object is no longer active are stopped.
                foreach (var coroutine in coroutines.ToList().Where(coroutines.Contains))
                {
                    if (!coroutine.owner.gameObject.activeInHierarchy) coroutines.Remove(coroutine);
                    else if (coroutine.wakeAt <= Time.time) coroutine.Step();
                }
                afterFrame?.Invoke();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}
