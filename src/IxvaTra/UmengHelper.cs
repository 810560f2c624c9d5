/*
 * Wraps the Umeng analytics SDK in static helpers. Init starts analytics and sets its logging,
 * SignIn and SignOff bind or clear a user profile, and the Event overloads turn GameAgentData
 * key/value pairs into the string dictionary the SDK takes.
 */
using System.Collections.Generic;
using UnityEngine;
using Umeng;

namespace IxvaTra
{
    /// <summary>
    /// Holds the application id in a static auto-property, so one value is shared across the whole
    /// process.
    /// </summary>
    public class UmengConfig
    {
        public static string AppID
        {
            get;set;
        }
    }

    /// <summary>
    /// 友盟
    /// </summary>
    public sealed class UmengHelper
    {
        ///<summary>
        /// 初始化
        ///</summary>
        public static void Init(bool logEnabled)
        {
            Umeng.Analytics.Start();
            Umeng.Analytics.SetLogEnabled(logEnabled);
        }

        #region 用户登录

        public static void SignIn(string userId, string platform)
        {
            Umeng.GA.ProfileSignIn(userId, platform);
        }

        public static void SignOff()
        {
            Umeng.GA.ProfileSignOff();
        }

        #endregion

        #region 事件统计

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="kvps"></param>
        public static void Event(string eventName, params GameAgentData[] kvps)
        {
            // When there are no extra pairs, the plain event call is used with no attribute
            // dictionary; the params array is empty unless a caller passes null explicitly.
            if(kvps == null || kvps.Length == 0)
            {
                Umeng.Analytics.Event(eventName);
                return;
            }
            Dictionary<string, string> dicPs = new Dictionary<string, string>();
            foreach(var ps in kvps)
            {
                // A repeated key overwrites the earlier value, so pairs (lvl,1) and (lvl,2) send
                // lvl=2.
                dicPs[ps.Key] = ps.Value;
            }
            Umeng.Analytics.Event(eventName, dicPs);
        }

        /// <summary>
        /// Unlike the overload above, this one always builds a dictionary, possibly empty, and
        /// passes value to the SDK as the event's numeric value.
        /// </summary>
        public static void Event(string eventName, int value, params GameAgentData[] kvps)
        {
            Dictionary<string, string> dicPs = new Dictionary<string, string>();
            foreach (var ps in kvps)
            {
                dicPs[ps.Key] = ps.Value;
            }
            Umeng.Analytics.Event(eventName, dicPs, value);
        }

        /// <summary>
        /// 自定义行为统计事件
        /// </summary>
        /// <param name="eventName">EventName.</param> 事件ID
        /// <param name="kvps">Kvps.</param>
        public static void Track(string eventName, params GameAgentData[] kvps)
        {
        }

        #endregion
    }

    /// <summary>
    /// A single string key/value pair attached to an analytics event.
    /// </summary>
    public class GameAgentData
    {
        public string Key;
        public string Value;
    }
}
