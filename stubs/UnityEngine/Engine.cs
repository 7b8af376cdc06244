// Stand-in for the rest of UnityEngine that the project calls: Debug, Mathf, Time, AnimationCurve,
// Application with NetworkReachability, and the inspector attributes (no behaviour).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            // In this stub the message is written to standard output, whereas Unity's Debug.Log
            // sends it to the Unity log and console.
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            // Math.Clamp throws when min is greater than max, whereas Unity's Mathf.Clamp returns
            // a value without throwing.
            return Math.Clamp(value, min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>A straight line between two keys, held at the end values outside them.</summary>
    public class AnimationCurve
    {
        private float _timeStart, _valueStart, _timeEnd, _valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve
                { _timeStart = timeStart, _valueStart = valueStart, _timeEnd = timeEnd, _valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            var part = Math.Clamp((time - _timeStart) / (_timeEnd - _timeStart), 0f, 1f);
            return _valueStart * (1 - part) + _valueEnd * part;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>Set by the host (Host.InternetReachability).</summary>
        public static NetworkReachability internetReachability { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type Type { get; }

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }
}
