using System;
using System.Collections;
using UnityEngine;

namespace IxvaTra
{
    /// <summary>
    /// Runs a WWW request as a coroutine and calls back with the finished WWW and the caller's inputObj.
    /// </summary>
    public static class WWWHelper
    {
        public static void Get(string url, Action<WWW, object> callback, object inputObj = null)
        {
            WWWToDo(url, callback, inputObj);
        }

        public static void Post(string url, WWWForm form, Action<WWW, object> callback)
        {
            CoroutineHelper.Run(Request(new WWW(url, form), callback, null));
        }

        public static void WWWToDo(string url, Action<WWW, object> callback, object inputObj)
        {
            CoroutineHelper.Run(Request(new WWW(url), callback, inputObj));
        }

        static IEnumerator Request(WWW www, Action<WWW, object> callback, object inputObj)
        {
            yield return www;
            if (callback != null)
            {
                callback(www, inputObj);
            }
        }
    }
}
