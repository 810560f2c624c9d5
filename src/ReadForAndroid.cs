/*
 * Reads a streaming-assets file with WWW inside a coroutine and passes its text to the callback.
 * If the load reports an error, the callback is never called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class ReadForAndroid : MonoBehaviour
{

    public void Read(Action<string> act, string fileName)
    {
        StartCoroutine(IeRead(act, fileName));

    }

    IEnumerator IeRead(Action<string> act, string fileName)
    {

        WWW www = new WWW(Path.Combine(AppDatas.DataPath, fileName));
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            string str = www.text;

            Debug.Log(str);
            act(str);
        }
    }


}
