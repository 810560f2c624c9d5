/*
 * Receives strings sent from the Android side, parses them as JSON into AndroidReceiveData and
 * passes the result to every listener in AllAndroidReceive. Jo lazily fetches the current Android
 * activity from UnityPlayer for calls the other way.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using IxvaTra;

public class UnityRecive : MonoBehaviour {

    #region 处理安卓互动数据
    static AndroidJavaClass jc;
    static AndroidJavaObject jo;
    public static Action InterstitiwisResp { get; set; }
    public static Action ShortVideoResp { get; set; }
    public static Action LongVideoResp { get; set; }
    public static AndroidJavaObject Jo {
        get {
            if (jo == null) {
                jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            Debug.Log("-----------JO---------------");
            return jo;
        }
    }
    static List<IAndroidReceive> allAndroidReceive;
    public static List<IAndroidReceive> AllAndroidReceive {
        get {
            if (allAndroidReceive == null) {
                allAndroidReceive = new List<IAndroidReceive>();
            }
            return allAndroidReceive;
        }
    }
    #endregion

    void Awake() {
        // Keeps this receiver alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public void AndroidToUnity(string str) {
        Debug.Log("AndroidToUnity----->str--->" + str);
        AndroidReceiveData mAndroidReceiveData = JsonUtility.FromJson<AndroidReceiveData>(str);
        Debug.Log("androidHelp.andooidType---------->" + mAndroidReceiveData.androidType);
        // A snapshot array lets listeners add or remove themselves while being notified.
        foreach (var item in AllAndroidReceive.ToArray()) {
            item.AndroidReceive(mAndroidReceiveData);
        }
    }
}

[Serializable]
public class AndroidReceiveData {
    public string androidType;
    /// <summary>
    /// JsonUtility matches fields by name, so the JSON keys must be androidType and data.
    /// </summary>
    public bool data;
}

[Serializable]
public class AndroidType {
    /// <summary>
    /// Known androidType values.
    /// </summary>
    public const string InterstitiwisResp = "InterstitiwisResp";
    public const string ShortVideoResp = "ShortVideoResp";
    public const string LongVideoResp = "LongVideoResp";
}
