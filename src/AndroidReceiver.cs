/*
 * Lazily created singleton component that survives scene loads, logs each string passed to Receive
 * and raises OnReceive for subscribers such as AndroidInteractor.
 */
using IxvaTra;

public class AndroidReceiver:UnityEngine.MonoBehaviour  {
	private static AndroidReceiver _Inst;
	public static AndroidReceiver Inst
	{
		get{
			if(_Inst == null){
				UnityEngine.GameObject go = new UnityEngine.GameObject("AndroidReceiver");
				// AddComponent runs Awake before returning, so OnReceive already exists when a
				// caller first reads Inst and subscribes.
				_Inst = go.AddComponent<AndroidReceiver>();
			}
			return _Inst;
		}
	}

    public Listener<string> OnReceive
    {
        get;
        private set;
    }


    void Awake()
    {
        OnReceive = new Listener<string>();
        DontDestroyOnLoad(this.gameObject);
    }

    public void Receive(string contents)
	{
		UnityEngine.Debug.Log("AndroidReceiver.Receive, contents: " + contents);
		if (OnReceive != null)
		{
			OnReceive.Invoke(contents);
		}
	}
}
