// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour): only what the project calls, driven by UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Takes effect at the end of the current frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            Host.PendingDestroy.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform) Add(typeof(Transform));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) Add(typeof(T));
        }

        private Component Add(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!Components.Any(required.Type.IsInstanceOfType))
                    Add(required.Type);

            var component = (Component) Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);

            if (component is MonoBehaviour behaviour)
            {
                Host.Live.Add(behaviour);
                Host.Send(behaviour, "Awake");
            }

            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>This object's components first, then each child's, depth first, in child order.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.Components.OfType<T>()
                .Concat(transform.Children.SelectMany(child => child.GetComponentsInChildren<T>()))
                .ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.Children.Remove(this);
            parent = newParent;
            newParent?.Children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs to the first yield now; the host steps it once a frame after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Host.Coroutines.Add((this, routine));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Host.Coroutines.Remove((this, routine));
        }
    }
}
