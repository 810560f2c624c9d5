// Stand-in for the UMSocial plug-in (iOS sign-in and share): the sign-in answers 200 with
// STANDIN_USER and the server stand-in's avatar URL; a share answers 200. Answers come on the next
// frame, as the native side's would.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum Platform
{
    UNKNOWN,
    SINA,
    WEIXIN,
    WEIXIN_CIRCLE,
    WEIXIN_FAVORITE,
    QQ,
    QZONE,
}

public class UMSocial
{
    public delegate void AuthDelegate(Platform platform, int stCode, Dictionary<string, string> message);

    public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

    static readonly HashSet<Platform> Authorized = new HashSet<Platform>();
    static Host host;

    class Host : MonoBehaviour
    {
    }

    static void Later(Action answer)
    {
        if (host == null)
        {
            host = new GameObject("UMSocial").AddComponent<Host>();
            UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
        }
        host.StartCoroutine(NextFrame(answer));
    }

    static IEnumerator NextFrame(Action answer)
    {
        yield return null;
        answer();
    }

    public static bool IsAuthorized(Platform platform)
    {
        return Authorized.Contains(platform);
    }

    public static void Authorize(Platform platform, AuthDelegate callback)
    {
        var user = Environment.GetEnvironmentVariable("STANDIN_USER");
        var signedIn = !string.IsNullOrEmpty(user) && platform != Platform.UNKNOWN;
        var message = new Dictionary<string, string>();
        if (signedIn)
        {
            Authorized.Add(platform);
            message["uid"] = user;
            message["name"] = user;
            message["iconurl"] = Environment.GetEnvironmentVariable("APPCONFIG_WEBURL_HEAD") + "/avatar/" + user + ".png";
        }
        Debug.Log("UMSocial.Authorize " + platform + " uid=" + user + (signedIn ? "" : " failed"));
        Later(() => callback(platform, signedIn ? 200 : 0, message));
    }

    public static void OpenShareWithImagePath(Platform[] platforms, string text, string imagePath, string title, string targeturl, ShareDelegate callback)
    {
        Debug.Log(string.Format("UMSocial.OpenShareWithImagePath {0} title={1} text={2} image={3} url={4}", platforms[0], title, text, imagePath, targeturl));
        Later(() => callback(platforms[0], 200, string.Empty));
    }
}
