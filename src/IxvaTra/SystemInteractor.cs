/*
 * Singleton MonoBehaviour between game code and the platform-specific interactor. Awake picks
 * IOSInteractor on iPhone and AndroidInteractor everywhere else. Send forwards JSON to the chosen
 * interactor, while Receive only queues incoming JSON under a lock. Update drains that queue on
 * the main thread each frame, parses each entry as InteractionData and calls every registered
 * handler in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IxvaTra
{
    public class SystemInteractor : MonoBehaviour, ISystemInteractor
    {
        static SystemInteractor inst;

        Queue<string> AllContents = new Queue<string>();
        List<ISystemInteractorMessageHandler> AllListener = new List<ISystemInteractorMessageHandler>();

        public static SystemInteractor Inst
        {
            get
            {
                // First access creates a persistent "SystemInteractor" object. AddComponent runs
                // Awake immediately, so Interactor is already set when Inst returns.
                if (inst == null)
                {
                    GameObject go = new GameObject();
                    go.name = "SystemInteractor";
                    inst = go.AddComponent<SystemInteractor>();
                }
                return inst;
            }
        }

        private ISystemInteractor Interactor;
        public void AddListener(ISystemInteractorMessageHandler handler)
        {
            AllListener.Add(handler);
        }
        public void RemoveListener(ISystemInteractorMessageHandler handler)
        {
            AllListener.Remove(handler);
        }

        public void Send(InteractionData data)
        {
            Send(JsonHelper.Serialize(data));
        }

		public virtual void Send(string contents)
		{
            if (Interactor != null)
            {
                Interactor.Send(contents);
            }
		}

		/// <summary>
		/// May be called from any thread; nothing reaches listeners until the next Update.
		/// </summary>
		public virtual void Receive(string contents)
		{
			Debug.Log("Receive: " + contents);

			lock (this)
			{
				AllContents.Enqueue(contents);
			}
		}

		void Awake()
		{
            Interactor = Application.platform == RuntimePlatform.IPhonePlayer ? (ISystemInteractor)new IOSInteractor() : new AndroidInteractor();

            DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
		}

		void Update()
		{
			lock (this)
			{
				while (AllContents.Count > 0)
				{
					var contents = AllContents.Dequeue();
                    // Null or empty entries are dropped without notifying anyone.
                    if (!string.IsNullOrEmpty(contents))
                    {
                        var interactionData = JsonHelper.Deserialize<InteractionData>(contents);
                        for (int j = 0; j < AllListener.Count; j++)
                        {
                            var listener = AllListener[j];
                            if (listener != null)
                            {
                                listener.OnInteract(interactionData);
                            }
                        }
                    }
				}
			}
		}
    }
}
