// Stand-in for the Unity player loop: the host's part, which Unity's API has no call for. It runs
// frames (Update, coroutines, end-of-frame Destroy), sends focus and quit messages, says where
// Resources reads from, sets serialized fields as the scene loader would, and sets reachability.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour Owner, IEnumerator Routine)> Coroutines =
            new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();

        /// <summary>The folder that Resources.Load reads.</summary>
        public static string ResourcesPath { get; set; } = "Resources";

        public static NetworkReachability InternetReachability
        {
            get => Application.internetReachability;
            set => Application.internetReachability = value;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var routines = Coroutines.ToArray();

            foreach (var behaviour in Live.ToArray())
                Send(behaviour, "Update");

            foreach (var coroutine in routines)
                if (Coroutines.Contains(coroutine) && !coroutine.Routine.MoveNext())
                    Coroutines.Remove(coroutine);

            foreach (var obj in PendingDestroy.ToArray())
                if (obj is GameObject gameObject)
                    DestroyNow(gameObject);
            PendingDestroy.Clear();
        }

        public static void Focus(bool hasFocus)
        {
            foreach (var behaviour in Live.ToArray())
                Send(behaviour, "OnApplicationFocus", hasFocus);
        }

        public static void Quit()
        {
            foreach (var behaviour in Live.ToArray())
                Send(behaviour, "OnApplicationQuit");
        }

        /// <summary>Sets a [SerializeField] field as Unity's loader does from the scene data.</summary>
        public static void SetSerializedField(Component component, string fieldName, object value)
        {
            component.GetType()
                .GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, value);
        }

        public static void Reset()
        {
            Live.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            Resources.Clips.Clear();
            Time.deltaTime = 0;
            Application.internetReachability = NetworkReachability.NotReachable;
        }

        /// <summary>Calls one of Unity's messages, a method found by name, when the object has it.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            behaviour.GetType()
                .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static void DestroyNow(GameObject gameObject)
        {
            foreach (var child in gameObject.transform.Children.ToArray())
                DestroyNow(child.gameObject);

            gameObject.transform.SetParent(null);
            Live.RemoveAll(behaviour => behaviour.gameObject == gameObject);
            Coroutines.RemoveAll(coroutine => coroutine.Owner.gameObject == gameObject);
        }
    }
}
