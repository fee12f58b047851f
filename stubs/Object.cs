// Stand-in for Unity's UnityEngine.Object, GameObject and Component family: a plain replacement that
// lets the project's scripts run outside the Unity engine. It draws, plays and renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. Once destroyed it compares equal to null.
    /// </summary>
    public class Object
    {
        private static int nextId;
        private readonly int id = ++nextId;
        private string objectName;
        internal bool destroyed;

        /// <summary>
        /// Reading or setting the name of a destroyed object still works in this stub, while Unity
        /// throws MissingReferenceException.
        /// </summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal void CheckAlive()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, null, Tuple.Create(position, rotation));
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, null);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    /// <summary>
    /// A scene object: a Transform and the components added to it.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            Engine.FillSerialized(component);
            component.OnAdded();
            if (activeInHierarchy)
            {
                Engine.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Tree().Select(t => t.gameObject)
                .Where(o => includeInactive || o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// This stub finds only an exact match of the whole name, while Unity also reads a name
        /// that holds slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        /// <summary>
        /// What the editor does when the component is first added (a MeshCollider takes its mesh).
        /// </summary>
        internal virtual void OnAdded()
        {
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>
        /// In this stub, setting it only stores the flag, while Unity also sends OnEnable or
        /// OnDisable to a script on an active object.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    /// <summary>
    /// Base of the scripts. The engine finds their messages (Awake, Start, Update...) by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMessage(GetType(), methodName).Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
