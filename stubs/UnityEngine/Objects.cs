// A plain stand-in for the Unity engine, not the engine: the objects, components and the frame
// loop that the project's scripts and its example call, and nothing that draws or plays. The host
// (the example or a test) runs the frames through Engine.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>()
        {
            return GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().FirstOrDefault();
        }

        /// <summary>Destroys a GameObject with its children, or removes one component.</summary>
        public static void Destroy(Object obj)
        {
            // Destruction happens at once here, unlike Unity, which destroys objects at the end of
            // the current frame.
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children.ToList())
                    Destroy(child.gameObject);
                if (go.activeInHierarchy)
                    go.Components.ForEach(c => c.Deactivate());
                go.Components.ForEach(c => c.Call("OnDestroy"));
                GameObject.All.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                    c.Deactivate();
                c.Call("OnDestroy");
                c.gameObject.Components.Remove(c);
            }
        }
    }

    public class Component : Object
    {
        private bool _awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal bool IsEnabled => !(this is Behaviour b) || b.enabled;

        // Runs a message method (Awake, Start, Update...) declared on the component's class or a
        // base class, public or private, as the engine does.
        internal object Call(string message)
        {
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                    return method.Invoke(this, null);
            }
            return null;
        }

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                Call("Awake");
            }
            if (IsEnabled)
                Call("OnEnable");
        }

        internal virtual void Deactivate()
        {
            if (IsEnabled)
                Call("OnDisable");
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (gameObject.activeInHierarchy)
                    Call(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;
        private readonly List<IEnumerator> _coroutines = new List<IEnumerator>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // As in the engine, the routine runs up to its first yield at once.
            if (routine.MoveNext())
                _coroutines.Add(routine);
            return new Coroutine();
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            _coroutines.Clear();
        }

        internal void StepCoroutines(float deltaTime)
        {
            foreach (var routine in _coroutines.ToList())
            {
                // Only WaitForSeconds delays a routine here; any other yielded value resumes it on
                // the next frame. Unity differs: a yielded Coroutine makes the routine wait until
                // that coroutine finishes.
                if (routine.Current is WaitForSeconds wait && (wait.Remaining -= deltaTime) > 0)
                    continue;
                if (!routine.MoveNext())
                    _coroutines.Remove(routine);
            }
        }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal float Remaining;

        public WaitForSeconds(float seconds)
        {
            Remaining = seconds;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        private bool _active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every transform is a RectTransform here, so UI and scene objects share one kind.
            transform = new RectTransform { gameObject = this };
            Components.Add(transform);
            All.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            if (activeInHierarchy)
                component.Activate();
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null)
                return own;
            return transform.Children.Where(c => c.gameObject.activeInHierarchy).Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            _active = value;
            foreach (var go in Subtree().Where(g => g.activeInHierarchy != before.Contains(g)))
                go.Components.ForEach(c => { if (value) c.Activate(); else c.Deactivate(); });
        }

        private IEnumerable<GameObject> Subtree() => new[] { this }.Concat(transform.Children.SelectMany(c => c.gameObject.Subtree()));

        public static GameObject Find(string name) => All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            // Every primitive gets a BoxCollider here. Unity gives a sphere a SphereCollider, a
            // capsule a CapsuleCollider and a plane a MeshCollider.
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    /// <summary>The host's side of the engine: it runs the frames.</summary>
    public static class Engine
    {
        /// <summary>
        /// One frame: Start for each enabled script not yet started, then Update for each, then
        /// the scripts' coroutines; inactive objects and disabled scripts are passed over.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var scripts = GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts.Where(s => s.enabled && !s.Started))
            {
                script.Started = true;
                script.Call("Start");
            }
            foreach (var script in scripts.Where(s => s.isActiveAndEnabled))
                script.Call("Update");
            foreach (var script in scripts.Where(s => s.gameObject.activeInHierarchy))
                script.StepCoroutines(deltaTime);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpURLAttribute : Attribute
    {
        /// <summary>
        /// The url is dropped here, unlike Unity, whose HelpURLAttribute keeps it in its url
        /// property.
        /// </summary>
        public HelpURLAttribute(string url)
        {
        }
    }
}
