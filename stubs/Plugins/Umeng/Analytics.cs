// Stand-in for the Umeng analytics plug-in: each call is written to the log with its event id and values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void Start()
        {
            Debug.Log("Umeng.Analytics.Start");
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("Umeng.Analytics.SetLogEnabled " + value);
        }

        public static void Event(string eventId)
        {
            Debug.Log("Umeng.Analytics.Event " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("Umeng.Analytics.Event " + eventId + " " + Format(attributes));
        }

        public static void Event(string eventId, Dictionary<string, string> attributes, int value)
        {
            Debug.Log("Umeng.Analytics.Event " + eventId + " " + Format(attributes) + " value=" + value);
        }

        static string Format(Dictionary<string, string> attributes)
        {
            return "{" + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)) + "}";
        }
    }

    public class GA : Analytics
    {
        public static void ProfileSignIn(string userId, string provider)
        {
            Debug.Log("Umeng.GA.ProfileSignIn " + userId + " " + provider);
        }

        public static void ProfileSignOff()
        {
            Debug.Log("Umeng.GA.ProfileSignOff");
        }
    }
}
