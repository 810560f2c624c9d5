/*
 * A coroutine countdown component: Run restarts the countdown from Duration, and each running
 * frame reports the remaining time to OnElaps, then subtracts Time.deltaTime. At zero, OnElaps
 * gets 0 and OnFinish fires. Pause and Resume only toggle IsRunning, which freezes the remaining
 * time without stopping the coroutine.
 */
using System.Collections;
using IxvaTra;
using Util.Interface;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Util.Unity
{
    public class UnityTimer : MonoBehaviour, ITimer
    {
        public Listener<float> OnElaps { get; private set; }
        public Listener OnFinish { get; private set; }

        public float Duration
        {
            get;
            set;
        }

        public bool IsRunning
        {
            get;
            private set;
        }

        public UnityTimer()
        {
            OnElaps = new Listener<float>();
            OnFinish = new Listener();
        }

        public void Wait(float duration, UnityAction callback)
        {
            Duration = duration;
            // Callbacks accumulate on OnFinish; nothing in this class removes them.
            OnFinish.AddListener(callback);
            Run();
        }

        public void Run()
        {
            // Stop ends any previous countdown and leaves IsRunning false, so the coroutine's
            // first step, which StartCoroutine runs at once, skips elapsed reporting until Resume
            // below.
            Stop();
            StartCoroutine(DoTime());
            Resume();
        }

        public void Stop()
        {
            StopAllCoroutines();
            Pause();
        }

        public void Pause()
        {
            IsRunning = false;
        }

        public void Resume()
        {
            IsRunning = true;
        }

        IEnumerator DoTime()
        {
            // Duration is read once at the start. A Duration of 0 or less finishes inside
            // StartCoroutine, before Resume runs.
            float remaining = Duration;
            while (remaining > 0)
            {
                if (IsRunning)
                {
                    if (OnElaps != null) OnElaps.Invoke(remaining);
                    remaining -= Time.deltaTime;
                }
                yield return null;
            }
            if (OnElaps != null) OnElaps.Invoke(0);
            if (OnFinish != null) OnFinish.Invoke();
        }

        void Awake()
        {
        }
    }
}
