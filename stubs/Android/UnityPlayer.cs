// Stand-in for the Java side's com.unity3d.player.UnityPlayer and its activity: every ad is ready,
// a played interstitial or video answers UnityRecive.AndroidToUnity on a later frame.
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Java.com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        public static void UnitySendMessage(string o, string m, string msg)
        {
            NativeBridge.UnitySendMessage(o, m, msg);
        }
    }

    public class UnityPlayerActivity
    {
        public bool BannerHasReady()
        {
            return true;
        }

        public bool InterstitiwisHasReady()
        {
            return true;
        }

        public bool ShortVideoHasReady()
        {
            return true;
        }

        public bool LongVideoHasReady()
        {
            return true;
        }

        public void PlayBanner()
        {
            Debug.Log("Activity.PlayBanner");
        }

        public void PlayInterstitiwis()
        {
            Played("InterstitiwisResp");
        }

        public void PlayShortVideo()
        {
            Played("ShortVideoResp");
        }

        public void PlayLongVideo()
        {
            Played("LongVideoResp");
        }

        static void Played(string androidType)
        {
            Debug.Log("Activity played " + androidType);
            var answer = new JObject { ["androidType"] = androidType, ["data"] = true };
            UnityPlayer.UnitySendMessage("UnityRecive", "AndroidToUnity", answer.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
