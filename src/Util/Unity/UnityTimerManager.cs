using System.Collections.Generic;
using UnityEngine;

namespace Util.Unity
{
    /// <summary>
    /// Keeps one timer GameObject per id; Get creates on first use or once the old one is destroyed
    /// (as by a scene load), and Remove destroys it, so ids act as shared handles across callers.
    /// </summary>
    public class UnityTimerManager
    {
        private static Dictionary<string, UnityTimer> All = new Dictionary<string, UnityTimer>();

        public static bool Contains(string timerId)
        {
            return All.ContainsKey(timerId) && All[timerId] != null;
        }

        public static UnityTimer Get(string timerId)
        {
            UnityTimer timer = null;
            if (Contains(timerId))
            {
                timer = All[timerId];
            }
            else
            {
                // A missing id never returns null here: a new GameObject named after the id is
                // created and registered.
                timer = new GameObject(timerId).AddComponent<UnityTimer>();
                All[timerId] = timer;
            }
            return timer;
        }

        public static void Remove(string timerId)
        {
            if (Contains(timerId))
            {
                // Destroy is deferred by Unity to the end of the frame, but the id is freed at
                // once, so Get with the same id right after builds a fresh timer.
                Object.Destroy(All[timerId].gameObject);
                All.Remove(timerId);
            }
        }
    }
}
