/*
 * Unity finds OnApplicationFocus and OnApplicationQuit by name, even though they are private, and
 * each one forwards to a C# event. The hasFocus flag picks FocusRestore or FocusLost, and an event
 * with no subscribers is skipped.
 */
using System;
using UnityEngine;

namespace Infra.Observers
{
    /// <summary>
    /// Turns Unity's focus and quit messages into events.
    /// </summary>
    public class ApplicationEvents : MonoBehaviour
    {
        public event Action FocusLost;
        public event Action FocusRestore;
        public event Action ApplicationQuitting;

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
                FocusRestore?.Invoke();
            else
                FocusLost?.Invoke();
        }

        private void OnApplicationQuit()
        {
            ApplicationQuitting?.Invoke();
        }
    }
}
