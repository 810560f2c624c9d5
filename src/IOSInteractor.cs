/*
 * Bridges the game's JSON interaction protocol to the UMSocial SDK on iOS. Send inspects each
 * outgoing envelope by type: a login request starts platform authorization, and a share request
 * opens the share panel. The SDK reports results to OnAuthorize and OnShare, which build response
 * envelopes and pass them to Receive. Receive is also the entry for strings arriving through
 * IOSReceiver, so every result is queued on SystemInteractor.Inst. A successful authorization
 * first calls the backend login_by_open endpoint, and its reply decides the login response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxvaTra;

public class IOSInteractor : ISystemInteractor
{
    /// <summary>
    /// Platform string from the most recent login request, kept exactly as the caller sent it.
    /// OnAuthorize reads it to choose the backend "from" value and to echo the platform back. Being
    /// a single field, it tracks only one login at a time.
    /// </summary>
    private string PlatformForLogin;

    /// <summary>
    /// Reading IOSReceiver.Inst creates the receiver object on first use, and every string it later
    /// delivers is forwarded through Receive.
    /// </summary>
    public IOSInteractor()
    {
        IOSReceiver.Inst.OnReceive.AddListener(Receive);
    }

    public void Send(string contents)
    {
        Debug.Log("IOSInteractor.Send, contents: " + contents);

        // The envelope's Contents is itself a JSON string, so each handled request is parsed
        // twice: once for the envelope and once for its payload. Any other type is ignored.
        var interactionData = JsonHelper.Deserialize<InteractionData>(contents);
        if (interactionData.Type == InteractionType.Request_PlatformLogin)
        {
            var requestContent = JsonHelper.Deserialize<Request_PlatformLogin>(interactionData.Contents);
            var platform = PlatformTypeToEnum(requestContent.Platform);
            // Existing authorization is only logged; authorization is requested either way.
            var isAuthorized = UMSocial.IsAuthorized(platform);

            Debug.LogWarning(string.Format("IOSInteractor.Send, request login, platform: {0}, isAuthorized: {1}", platform, isAuthorized));
            if (isAuthorized)
            {
                Debug.LogWarning("You have authorized " + platform);
            }

            UMSocial.Authorize(platform, OnAuthorize);
            PlatformForLogin = requestContent.Platform;
        }
        else if (interactionData.Type == InteractionType.Request_Share)
        {
            var requestContent = JsonHelper.Deserialize<Request_Share>(interactionData.Contents);

            // The panel always offers the same five targets, whatever the request contains. The
            // result arrives in OnShare.
            UMSocial.OpenShareWithImagePath(
                new Platform[]
                {
                    Platform.QQ,
                    Platform.QZONE,
                    Platform.SINA,
                    Platform.WEIXIN,
                    Platform.WEIXIN_CIRCLE,
                },
                requestContent.Content,
                requestContent.Cover,
                requestContent.Title,
                requestContent.Url,
                OnShare);
        }
    }

    /// <summary>
    /// Reading Inst creates the SystemInteractor on first use. The contents are then queued there
    /// and reach listeners on its next Update.
    /// </summary>
    public void Receive(string contents)
    {
        if (IxvaTra.SystemInteractor.Inst != null)
        {
            IxvaTra.SystemInteractor.Inst.Receive(contents);
        }
    }

    /// <summary>
    /// Wraps a login result in a Response_PlatformLogin envelope and routes it through Receive, so
    /// listeners get it like any native message. Failure paths pass code _10001 with every string
    /// empty except the platform.
    /// </summary>
    private void Login(long code, string platform, string userId, string token, string name, string headUrl)
    {
        var response = new Response_PlatformLogin
        {
            Code = code,
            Platform = platform,
            UserId = userId,
            Token = token,
            NickName = name,
            Head = headUrl,
        };

        var data = new InteractionData
        {
            Type = InteractionType.Response_PlatformLogin,
            Contents = JsonHelper.Serialize(response),
        };
        Receive(JsonHelper.Serialize(data));
    }

    private void OnAuthorize(Platform platform, int stCode, Dictionary<string, string> message)
    {
        Debug.Log(string.Format("IOSInteractor.OnAuthorize, platform: {0}, stCode: {1}", PlatformForLogin, stCode));

        Debug.Log(string.Format("IOSInteractor.OnAuthorize, message: "));
        foreach (var item in message)
        {
            Debug.Log(string.Format("IOSInteractor.OnAuthorize, message, Key: {0}", item.Key));
        }

        // Each value falls back to an empty string when the SDK result lacks its key. For example,
        // a missing "uid" sends an empty openId to the backend.
        var keyUid = "uid";
        var openId = !message.ContainsKey(keyUid) ? string.Empty : message[keyUid];
        var keyAccessToken = "accessToken";
        var accessToken = !message.ContainsKey(keyAccessToken) ? string.Empty : message[keyAccessToken];
        var keyRefreshToken = "refreshToken";
        var refreshToken = !message.ContainsKey(keyRefreshToken) ? string.Empty : message[keyRefreshToken];
        var keyName = "name";
        var name = !message.ContainsKey(keyName) ? string.Empty : message[keyName];
        var keyGender = "gender";
        var gender = !message.ContainsKey(keyGender) ? string.Empty : message[keyGender];
        var keyIconUrl = "iconurl";
        var iconurl = !message.ContainsKey(keyIconUrl) ? string.Empty : message[keyIconUrl];

        Debug.Log(string.Format("IOSInteractor.OnAuthorize, uid: {0}, name: {1}, gender: {2}, iconurl: {3}", openId, name, gender, iconurl));

        var isAuthorizeSucceed = Succeed(stCode);
        if (isAuthorizeSucceed)
        {
            // WeiXin gives "wx", QQ gives "qq", XinLangWeiBo gives "weibo", and any other stored
            // value gives "Unknow".
            var from = PlatformForLogin == PlatformType.WeiXin ? "wx" : PlatformForLogin == PlatformType.QQ ? "qq" : PlatformForLogin == PlatformType.XinLangWeiBo ? "weibo" : "Unknow";
            var form = new WWWForm();
            form.AddField("appKey", AppConfig.appKey);
            form.AddField("openId", openId);
            form.AddField("from", from);
            var uri = AppConfig.WebUrl_Head + "/api/v1/user/login_by_open";
            // The reply decides the outcome. A transport error or a status other than 0 both give
            // code _10001. Status 0 gives _0 with the server's userId and token, plus the name and
            // icon URL taken from the SDK.
            WWWHelper.Post(uri, form, (www, outputObj) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("IOSInteractor.OnAuthorize, On_login_by_open, " + www.text);
                    var response = JsonHelper.Deserialize<Response_login_by_open>(www.text);
                    if (response.status == 0)
                    {
                        Login(InteractionCode._0, PlatformForLogin, response.userId.ToString(), response.token, name, iconurl);
                    }
                    else
                    {
                        Login(InteractionCode._10001, PlatformForLogin, string.Empty, string.Empty, string.Empty, string.Empty);
                    }
                }
                else
                {
                    Debug.LogError("IOSInteractor.OnAuthorize, There is an error occured when OnAuthorize, error: " + www.error);
                    Login(InteractionCode._10001, PlatformForLogin, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            });

            Debug.Log(string.Format("IOSInteractor.OnAuthorize, uri: {0}, appKey: {1}, openId: {2}, from: {3}", uri, AppConfig.appKey, openId, from));
        }
        else
        {
            Login(InteractionCode._10001, PlatformForLogin, string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// On success two envelopes go out in this order: a Response_Share with code _0, then a
    /// Push_Share with RoomId "0". On failure only a Response_Share with code _10001 goes out.
    /// </summary>
    private void OnShare(Platform platform, int stCode, string errorMsg)
    {
        Debug.Log(string.Format("IOSInteractor.OnShare, platform: {0}, stCode: {1}, errorMsg: {2}", platform, stCode, errorMsg));

        var isShareSucceed = Succeed(stCode);

        if (isShareSucceed)
        {
            Response_Share response = new Response_Share
            {
                Code = InteractionCode._0
            };

            var data = new InteractionData
            {
                Type = InteractionType.Response_Share,
                Contents = JsonHelper.Serialize(response),
            };
            Receive(JsonHelper.Serialize(data));

            Push_Share push = new Push_Share
            {
                Code = InteractionCode._0,
                RoomId = "0",
            };
            data = new InteractionData
            {
                Type = InteractionType.Push_Share,
                Contents = JsonHelper.Serialize(push),
            };
            Receive(JsonHelper.Serialize(data));
        }
        else
        {
            Response_Share response = new Response_Share
            {
                Code = InteractionCode._10001,
            };

            var data = new InteractionData
            {
                Type = InteractionType.Response_Share,
                Contents = JsonHelper.Serialize(response),
            };
            Receive(JsonHelper.Serialize(data));
        }
    }

    /// <summary>
    /// All three WEIXIN values map to WeiXin, QQ and QZONE map to QQ, SINA maps to XinLangWeiBo,
    /// and everything else maps to Unknow. PlatformTypeToEnum goes the other way and yields only
    /// the first value of each group.
    /// </summary>
    private string PlatformEnumToType(Platform platform)
    {
        return platform == Platform.WEIXIN
            || platform == Platform.WEIXIN_CIRCLE
            || platform == Platform.WEIXIN_FAVORITE
            ? PlatformType.WeiXin

            : platform == Platform.QQ
            || platform == Platform.QZONE
            ? PlatformType.QQ

            : platform == Platform.SINA
            ? PlatformType.XinLangWeiBo

            : PlatformType.Unknow;
    }

    /// <summary>
    /// Any unrecognized string, including null, maps to Platform.UNKNOWN, which Send then passes to
    /// UMSocial unchanged.
    /// </summary>
    public Platform PlatformTypeToEnum(string platform)
    {
        return platform == PlatformType.WeiXin
            ? Platform.WEIXIN

            : platform == PlatformType.QQ
            ? Platform.QQ

            : platform == PlatformType.XinLangWeiBo
            ? Platform.SINA

            : Platform.UNKNOWN;
    }

    /// <summary>
    /// Only SDK status 200 counts as success. Every other code, including other 2xx values, is a
    /// failure.
    /// </summary>
    private bool Succeed(int stCode)
    {
        return stCode == 200;
    }

    /// <summary>
    /// Shape of the login_by_open reply. Status 0 means success, and userId is converted to a
    /// string before it is passed on.
    /// </summary>
    [Serializable]
    public class Response_login_by_open
    {
        public long status;
        public string userId;
        public string token;
        public string gameId;
    }
}
