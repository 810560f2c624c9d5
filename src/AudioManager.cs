/*
 * Plays a named sound on a pooled AudioSource object and vibrates the device, each only when the
 * matching saved setting allows.
 */
using UnityEngine;
public class AudioManager
{
    public static void PlayVoice(AudioData.AudioName audioName, float volume = 0f)
    {
        if (!BasketBallGame.instance.mySet.IsCanPlaySound)
        { return; }

        GameObject go = StackManager.GameObjectPop("AudioSource");
        go.GetComponent<Audio>().PushAct = () => { StackManager.GameObjectPush(go); };

        // A volume of 0, the default, means full volume 1, so 0 cannot mute.
        if (volume == 0)
        {
            volume = 1f;
        }
        go.GetComponent<Audio>().PlayAudio(AudioData.AllAudioClipDic[audioName], volume);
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
