using UnityEngine.Events;

namespace IxvaTra
{
    /// <summary>
    /// AddListener, RemoveListener, RemoveAllListeners and Invoke come from UnityEvent.
    /// </summary>
    public class Listener : UnityEvent
    {
    }

    public class Listener<T> : UnityEvent<T>
    {
    }
}
