// Stand-in for the Unity engine: a plain object tree with components and messages, and a frame
// call in place of the engine's loop. Only what the text box module and the other stand-ins call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only a prefab from Resources.Load can be instantiated in this stub; any other object
        /// fails the cast, unlike Unity, which clones it.
        /// </summary>
        public static Object Instantiate(Object original) => ((Resources.Prefab)original).Build();

        /// <summary>
        /// Only a GameObject is destroyed in this stub; a component passed here is left as it is,
        /// unlike Unity, which destroys it.
        /// </summary>
        public static void DestroyImmediate(Object obj) => (obj as GameObject)?.Destroy();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new();

        private readonly List<Component> _components = new();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            foreach (var type in components) AddComponent(type);
            All.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> Behaviours => _components.OfType<MonoBehaviour>().ToArray();

        internal void Destroy()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.Destroy();
            foreach (var behaviour in Behaviours) behaviour.Send("OnDestroy");
            transform.SetParent(null);
            _components.ForEach(c => c.destroyed = true);
            destroyed = true;
            All.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        /// <summary>Finds a descendant by an "a/b/c" path of names; null when there is none.</summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
                if ((found = found.children.Find(c => c.gameObject.name == part)) == null) return null;
            return found;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private bool _started;

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        /// <summary>Runs one frame: Start once, then Update, on each enabled behaviour of an active, live object.</summary>
        public static void RunFrame()
        {
            foreach (var obj in GameObject.All.ToArray())
            foreach (var behaviour in obj.Behaviours)
            {
                // Only the object's own active flag is checked, so a behaviour under an inactive
                // parent still runs here, unlike Unity, which updates only objects active in the
                // hierarchy.
                if (!behaviour || !behaviour.enabled || !obj.activeSelf) continue;
                if (!behaviour._started)
                {
                    behaviour._started = true;
                    behaviour.Send("Start");
                }

                behaviour.Send("Update");
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Texture2D : Object
    {
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);

        /// <summary>
        /// Math.Clamp throws when min exceeds max, unlike Unity's Mathf.Clamp, which does not
        /// throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Builders of the prefabs, by resource path.</summary>
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new();

        public static Object Load(string path) =>
            Prefabs.TryGetValue(path, out var build) ? new Prefab { name = path, Build = build } : null;

        internal class Prefab : Object
        {
            public Func<GameObject> Build;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Scrollbar : Selectable
    {
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; } = new();

        public class ButtonClickedEvent
        {
            private Action _listeners;

            public void AddListener(Action listener) => _listeners += listener;

            public void Invoke() => _listeners?.Invoke();
        }
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public FitMode horizontalFit { get; set; }

        public FitMode verticalFit { get; set; }

        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize,
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new();

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// The selection is only stored here; Unity also sends deselect and select events to the
        /// objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
