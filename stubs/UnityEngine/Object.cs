// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // A destroyed object equals null and is false, as in the engine.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            if (!aLive || !bLive)
            {
                return aLive == bLive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && !this;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        // Host-side: the live components of a type on active objects.
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in World.objects)
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            World.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            World.ActivityChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            World.ApplySerializerDefaults(component);
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                World.behaviours.Add(behaviour);
                if (activeInHierarchy)
                {
                    World.Awake(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match && !component.destroyed)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                CollectInChildren(this, found, includeInactive);
            }
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> found, bool includeInactive)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    CollectInChildren(child.gameObject, found, includeInactive);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null && !found.Equals(null))
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.objects)
            {
                // Compares the whole name only, while Unity also reads a name that contains '/' as
                // a path through the hierarchy.
                if (go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in World.objects)
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }
    }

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

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so changing it calls no OnEnable or OnDisable, which Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            // Stops matching coroutines of every behaviour in World.coroutines, while Unity stops
            // only those started on this behaviour.
            foreach (Coroutine coroutine in World.coroutines)
            {
                if (coroutine.routine == routine)
                {
                    coroutine.done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            World.StopCoroutines(this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The repetition runs as a coroutine here, so StopAllCoroutines ends it, while in
            // Unity invokes are separate from coroutines and only CancelInvoke stops them.
            MethodInfo method = World.FindMessage(GetType(), methodName);
            StartCoroutine(Repeat(method, time, repeatRate));
        }

        IEnumerator Repeat(MethodInfo method, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                World.Call(this, method, null);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }
}
