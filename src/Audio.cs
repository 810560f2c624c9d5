/*
 * A pooled sound object: it activates itself, plays one clip at the given volume, waits until the
 * clip ends, runs PushAct once, then deactivates.
 */
using System;
using System.Collections;
using UnityEngine;

public class Audio : MonoBehaviour {

    AudioSource aus;
    public System.Action PushAct;

    public void PlayAudio(AudioClip clip,float v)
    {
        gameObject.SetActive(true);
        StartCoroutine(PlayAu(clip, v));
    }
	IEnumerator PlayAu(AudioClip _clip,float v)
    {
        if (aus == null)
        {
            aus = transform.GetComponent<AudioSource>();
        }
        aus.volume = v;
        aus.clip = _clip;
        aus.Play();
        yield return new WaitUntil(() => !aus.isPlaying);
        if (PushAct != null)
        {
            PushAct();
            // Cleared after use so the callback fires for one playback only.
            PushAct = null;
        }

        gameObject.SetActive(false);
    }
}
