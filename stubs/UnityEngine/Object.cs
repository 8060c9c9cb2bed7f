// A stand-in for the Unity engine, not the engine: objects, components and behaviours as src/ calls
// them, with a scene file's levers (new GameObject, AddComponent, parenting, Set, Find).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// As in Unity, the object goes at the end of the frame or of the contact being raised.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }

        internal virtual void Remove()
        {
            destroyed = true;
        }

        /// <summary>
        /// Unity's truth test: a missing or destroyed object is false.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { owner = this, steps = routine });
        }

        /// <summary>
        /// Calls a message such as Update or OnCollisionEnter2D where the script declares it.
        /// </summary>
        internal void Send(string method, object argument)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object[] arguments = info?.GetParameters().Length == 1 ? new[] { argument } : null;
            info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Active here and in every parent, and not destroyed.
        /// </summary>
        internal bool Live => this && activeSelf && (transform.parent == null || transform.parent.gameObject.Live);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The host's way to reach an object, active or not.
        /// </summary>
        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(o => o.name == name);
        }

        internal void Send(string method, object argument)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.enabled && Live)
                {
                    behaviour.Send(method, argument);
                }
            }
        }

        internal override void Remove()
        {
            base.Remove();
            foreach (Transform child in transform)
            {
                child.gameObject.Remove();
            }
            components.ForEach(c => c.destroyed = true);
            transform.parent = null;
            all.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// A scene file's work: sets a component's [SerializeField] field by name.
    /// </summary>
    public static class SceneFile
    {
        public static T Set<T>(this T component, string field, object value) where T : Component
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
            return component;
        }
    }
}
