using System.Collections;
using UnityEngine;

namespace IxvaTra
{
    /// <summary>
    /// Runs coroutines for code that is not a MonoBehaviour, on one host object kept across scenes.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        static CoroutineHelper host;

        public static Coroutine Run(IEnumerator routine)
        {
            if (host == null)
            {
                var go = new GameObject("CoroutineHelper");
                DontDestroyOnLoad(go);
                host = go.AddComponent<CoroutineHelper>();
            }
            return host.StartCoroutine(routine);
        }
    }
}
