/*
 * Static wrappers around the backend HTTP API for room matching, user profiles, rankings and the
 * ad query. Initi must run first, because every URL is built from Url_Head. Each call sends a GET
 * or POST through WWWHelper and handles the reply in a lambda. On success the body is parsed into
 * one of the serializable classes below and passed to the caller's callback. On a transport error
 * only an error is logged, and the callback is never invoked.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace IxvaTra.Network
{
    public class MatchHelper
    {
        public static string Url_Head { get; private set; }

        /// <summary>
        /// Until this runs, Url_Head is null, which string.Format and concatenation turn into an
        /// empty prefix, so requests go to a bare path.
        /// </summary>
        public static void Initi(string urlHead)
        {
            Url_Head = urlHead;
        }

        /// <summary>
        /// A null callback skips parsing, but the request is still sent and its body logged.
        /// </summary>
        public static void Match(string userId, string token, Action<MatchData> callback)
        {
            var uri = string.Format("{0}/api/v1/room/roomNum?userId={1}&token={2}", Url_Head, userId, token);
            WWWHelper.Get(uri, (www, obj) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    var text = www.text;
                    Debug.Log(text);
                    if (callback != null)
                    {
                        var matchData = JsonHelper.Deserialize<MatchData>(text);
                        callback(matchData);
                    }
                }
                else
                {
                    Debug.LogError("There is an erro occured when match. error: " + www.error);
                }
            });
        }

        /// <summary>
        /// Profile fields go as a form, and no callback is taken. The reply text is logged whether
        /// or not an error occurred.
        /// </summary>
        public static void SetUser(string userId, string token, string nickName, string pic)
        {
            Debug.LogWarning("userId--" + userId + "--nickName--" + nickName + "--pic--" + pic);
            WWWForm form = new WWWForm();
            form.AddField("nickName", nickName);
            form.AddField("pic", pic);
            form.AddField("userId", userId);
            form.AddField("token", token);
            WWWHelper.Post(Url_Head + "/api/v1/user/update", form, (www, obj) =>
            {
                Debug.LogWarning("WWW请求" + www.text);
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("There is an erro occured when SetUser. error: " + www.error);
                }
            });
        }

        /// <summary>
        /// userId is a path segment rather than a query parameter, and no token is sent for this
        /// read.
        /// </summary>
        public static void GetUser(string userId, Action<UserData> callback)
        {
            Debug.LogWarning("userId" + userId);
            var uri = string.Format("{0}/api/v1/user/{1}", Url_Head, userId);
            WWWHelper.Get(uri, (www, obj) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    var text = www.text;
                    Debug.Log(text);
                    if (callback != null)
                    {
                        var userData = JsonHelper.Deserialize<UserData>(text);
                        callback(userData);
                    }
                }
                else
                {
                    Debug.LogError("There is an erro occured when GetUser. error: " + www.error);
                }
            });
        }

        /// <summary>
        /// Score travels as a string form field. Failures are only logged, so callers cannot tell
        /// whether the update was stored.
        /// </summary>
        public static void SetRank(string userId, string token, string score)
        {
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            form.AddField("score", score);
            form.AddField("token", token);
            WWWHelper.Post(Url_Head + "/api/v1/rank/update", form, (www, obj) =>
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("There is an erro occured when SetRank. error: " + www.error);
                }
            });
        }

        /// <summary>
        /// For example, userId "7", page 1 and pageSize 20 request
        /// {Url_Head}/api/v1/rank/list?userId=7&amp;page=1&amp;pageSize=20&amp;token={token}.
        /// </summary>
        public static void GetRank(string userId, string token, long page, long pageSize, Action<RankData> callback)
        {
            var uri = string.Format("{0}/api/v1/rank/list?userId={1}&page={2}&pageSize={3}&token={4}", Url_Head, userId, page, pageSize, token);
            WWWHelper.Get(uri, (www, obj) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    var text = www.text;
                    if (callback != null)
                    {
                        var rankData = JsonHelper.Deserialize<RankData>(text);
                        callback(rankData);
                    }
                }
                else
                {
                    Debug.LogError("There is an erro occured when GetRank. error: " + www.error);
                }
            });
        }

        public static void GetUserRanking(string userId, string token, Action<UserRankingData> callback)
        {
            var uri = string.Format("{0}/api/v1/rank/rank?userId={1}&token={2}", Url_Head, userId, token);

            // The logged URL leaves out the token that the real request carries.
            Debug.Log(string.Format("GetUserRanking:{0}/api/v1/rank/rank?userId={1}", Url_Head, userId));
            WWWHelper.Get(uri, (www, obj) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    var text = www.text;
                    if (callback != null)
                    {
                        var rankData = JsonHelper.Deserialize<UserRankingData>(text);
                        callback(rankData);
                    }
                }
                else
                {
                    Debug.LogError("There is an erro occured when GetUserRanking. error: " + www.error);
                }
            });
        }

        /// <summary>
        /// The reply wraps the payload in InquireHostData, and only its ad member reaches the
        /// callback, so callers never see the outer status.
        /// </summary>
        public static void InquireHost(string appKey, Action<InquireHost_Data> callback)
        {
            var uri = string.Format("{0}/api/v1/info/game/ad?appKey={1}", Url_Head, appKey);
            WWWHelper.Get(uri, (www, obj) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    var text = www.text;
                    Debug.Log("--MatchHelper-->InquireHost--->" + text);
                    if (callback != null)
                    {
                        var inquireHostData = JsonHelper.Deserialize<InquireHostData>(text);
                        Debug.Log("------->>---" + inquireHostData.ad);
                        callback(inquireHostData.ad);
                    }
                }
                else
                {
                    Debug.LogError("There is an erro occured when InquireHost. error: " + www.error);
                }
            });
        }
    }

    /// <summary>
    /// These classes are filled from reply bodies by JsonHelper.Deserialize, and their public field
    /// names correspond to the reply keys. MatchData keeps status and roomNum as strings.
    /// </summary>
    [Serializable]
    public class MatchData
    {
        public string status;
        public string roomNum;
    }

    [Serializable]
    public class UserData
    {
        public string status;
        public UserData_User user;
    }

    [Serializable]
    public class UserData_User
    {
        public string userId;
        public string pic;
        public string nickName;
    }

    /// <summary>
    /// One page of ranked users, as requested by GetRank's page and pageSize.
    /// </summary>
    [Serializable]
    public class RankData
    {
        public string status;
        public List<RankData_Data> data;
    }

    /// <summary>
    /// rank is numeric while score stays a string, matching the string SetRank sends.
    /// </summary>
    [Serializable]
    public class UserRankingData
    {
        public string status;
        public string score;
        public long rank;
    }

    [Serializable]
    public class RankData_Data
    {
        public string userId;
        public string score;
        public string nickName;
        public string pic;
    }

    [Serializable]
    public class InquireHostData
    {
        public string status;
        public InquireHost_Data ad;
    }

    /// <summary>
    /// The ad payload handed to InquireHost's callback.
    /// </summary>
    [Serializable]
    public class InquireHost_Data
    {
        public bool open;
        public string url;
        public string gameId;
    }

}
