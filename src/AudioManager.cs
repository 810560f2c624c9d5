using UnityEngine;
public class AudioManager
{
    /// <summary>
    /// A volume of 0 means full volume, so silence cannot be requested; nothing plays when sound is
    /// turned off in settings.
    /// </summary>
    public static void PlayVoice(AudioData.AudioName em,float v=0f)
    {
        if (!BasketBallGame.instance.mySet.IsCanPlaySound)
        { return; }

        GameObject go = StackManager.GameObjectPop("AudioSource");
        // The pooled source returns itself to the stack once its clip finishes.
        go.GetComponent<Audio>().PushAct = () => { StackManager.GameObjectPush(go); };

        if (v == 0)
        {
            v = 1f;
        }
        go.GetComponent<Audio>().PlayAudio(AudioData.AllAudioClipDic[em], v);
    }

    public static void PhoneShake()
    {
        if (!BasketBallGame.instance.mySet.IsCanShake)
        {
            return;
        }
        Handheld.Vibrate();
    }
}
