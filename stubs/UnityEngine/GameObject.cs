// Stand-in for the Unity engine's object model, not the engine: objects, components, the
// lifecycle (Awake and OnEnable when a component wakes on an active object, Start on the next
// frame) and the one frame loop that the host drives with EngineLoop.RunFrame().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destroys at once and calls no OnDisable or OnDestroy method, unlike Unity, which
        /// destroys after the current frame's update and calls both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var components = obj is GameObject go ? go.GetComponentsInChildren<Component>() : new[] { obj as Component };
            foreach (var component in components) component?.OnDestroyed();
            obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing here; Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// Includes inactive children here, while Unity's GetComponentInChildren skips inactive
        /// objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();

        internal virtual void OnDestroyed() => destroyed = true;
    }

    public class MonoBehaviour : Component
    {
        private bool _awoken, _started;
        internal readonly CancellationTokenSource destroyCancellation = new CancellationTokenSource();

        internal void Wake()
        {
            if (destroyed) return;
            if (!_awoken) { _awoken = true; Call("Awake"); }
            Call("OnEnable");
            if (_started) return;
            _started = true;
            EngineLoop.Later(1, () => { if (!destroyed) Call("Start"); });
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            destroyCancellation.Cancel();
        }

        private void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                Type.EmptyTypes)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.gameObject = this;
            component.name = name;
            _components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Wake();
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        internal IEnumerable<T> GetComponentsInChildren<T>() =>
            _components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()));

        /// <summary>
        /// Deactivating calls no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive || !activeInHierarchy) return;
            foreach (var behaviour in GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList())
                behaviour.Wake();
        }
    }

    /// <summary>The frame loop: the host calls RunFrame once a frame, on its own thread.</summary>
    public static class EngineLoop
    {
        private static readonly List<(int frame, Action action)> _queue = new List<(int, Action)>();

        private static int _frame;

        internal static void Later(int frames, Action action) => _queue.Add((_frame + frames, action));

        public static void RunFrame()
        {
            _frame++;
            var due = _queue.FindAll(q => q.frame <= _frame);
            _queue.RemoveAll(q => q.frame <= _frame);
            foreach (var item in due) item.action();
        }
    }
}
