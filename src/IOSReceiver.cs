/*
 * Singleton that relays incoming strings to subscribers. Inst creates a persistent "IOSReceiver"
 * object on first access, and Receive invokes OnReceive.
 */
using UnityEngine;
using IxvaTra;

public class IOSReceiver : MonoBehaviour
{
    private static IOSReceiver _Inst;

    public static IOSReceiver Inst
    {
        get
        {
            // AddComponent runs Awake immediately, so OnReceive already exists when Inst returns.
            if (_Inst == null)
            {
                var go = new GameObject("IOSReceiver");
                _Inst = go.AddComponent<IOSReceiver>();
            }
            return _Inst;
        }
    }

    public Listener<string> OnReceive { get; private set; }

    void Awake()
    {
        OnReceive = new Listener<string>();

        DontDestroyOnLoad(gameObject);
    }

    public void Receive(string contents)
    {
        if (OnReceive != null)
        {
            OnReceive.Invoke(contents);
        }
    }
}
