// Stand-in for the Unity engine (the host, not rebuilt): objects, components and their lifetime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }

        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        // Keeps the root of the target's hierarchy across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Dead;
            return aNull ? b is null || b.Dead : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o && this == o; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool active = true, kept;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        // As in the engine, new GameObject(name, typeof(RectTransform)) makes a UI object.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Engine.Wake(this);
            return component;
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            // Only a whole-name match counts here, unlike Unity, which also takes a
            // slash-separated path.
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, unlike Unity, which throws a
            // UnityException.
            return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        // Calls the named method on every component that has it, as physics does for its messages.
        public void SendMessage(string methodName, object value)
        {
            // If no component has the method, nothing happens here, unlike Unity, whose default
            // RequireReceiver option logs an error.
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool Dead => destroyed || gameObject.destroyed;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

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

        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>
        /// Only direct children are searched, by whole name, unlike Unity, where a slash-separated
        /// path reaches deeper descendants.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }
}
