/*
 * Looks up localized strings in two static tables keyed by text key, one for Chinese and one for
 * English. Constructing an instance loads the language JSON resource into both tables. Because the
 * tables are static, every SetLanguage overload reads them afterwards without needing an instance.
 * Each overload picks the Chinese table when the game's language setting is "Chinese" and the
 * English table otherwise. It then either relabels Text components whose GameObject name is a key,
 * or returns the value for a key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageHelper
{
    public static Dictionary<string, string> allNeedCN = new Dictionary<string, string>();
    public static Dictionary<string, string> allNeedEn = new Dictionary<string, string>();

    /// <summary>
    /// Until this runs, both tables are empty, so the string overload throws KeyNotFoundException
    /// and the others change nothing.
    /// </summary>
    public LanguageHelper()
    {
        SetDic();
    }
    
    /// <summary>
    /// 设置面板语言
    /// </summary>
    /// <param name="obj">面板</param>
    public static void SetLanguage(GameObject obj)
    {
        Dictionary<string, string> dic;
        if (BasketBallGame.instance.mySet.language == "Chinese")
            dic = allNeedCN;
        else
            dic = allNeedEn;

        // Without includeInactive, this finds Text components only on active objects, including
        // obj itself.
        Text[] all = obj.transform.GetComponentsInChildren<Text>();

        Debug.Log(all.Length);
        for(int i = 0; i < all.Length; i++)
        {
            Debug.Log("LanguageHelper<<<<<<---all[i].transform.parent.name---->" + all[i].transform.name);

            // Text objects whose name is not a key keep their current text.
            if (dic.ContainsKey(all[i].transform.name))
            {
                all[i].text = dic[all[i].transform.name];
                Debug.Log("all[i].text--->" + all[i].text);
            }
                

        }
    }

    public static void SetLanguage(params Text[] all)
    {
        Dictionary<string, string> dic;
        if (BasketBallGame.instance.mySet.language == "Chinese")
            dic = allNeedCN;
        else
            dic = allNeedEn;

        for (int i = 0; i < all.Length; i++)
        {
            if (dic.ContainsKey(all[i].transform.name))
                all[i].text = dic[all[i].transform.name];
        }
    }

    public static void SetLanguage(params Transform[] all)
    {
        Dictionary<string, string> dic;
        if (BasketBallGame.instance.mySet.language == "Chinese")
            dic = allNeedCN;
        else
            dic = allNeedEn;

        for (int i = 0; i < all.Length; i++)
        {
            Debug.Log(all[i].name);
            // Assumes that each transform whose name is a key carries a Text component.
            if (dic.ContainsKey(all[i].name))
                all[i].GetComponent<Text>().text = dic[all[i].transform.name];
        }
    }
    /// <summary>
    /// 获取语言
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string SetLanguage(string str)
    {
        Dictionary<string, string> dic;
        if (BasketBallGame.instance.mySet.language == "Chinese")
            dic = allNeedCN;
        else
            dic = allNeedEn;

        // Unlike the other overloads, a missing key here throws KeyNotFoundException instead of
        // being skipped.
        return dic[str];
    }

    /// <summary>
    /// 设置字典
    /// </summary>
    private void SetDic()
    {
        // Expects a TextAsset at Resources/AllJson/Language holding JSON shaped like LanguageTable.
        TextAsset txt = Resources.Load<TextAsset>("AllJson/Language");

        LanguageTable table = JsonUtility.FromJson<LanguageTable>(txt.text);

        // A key repeated in the JSON overwrites its earlier entry in both tables, because the
        // indexer assigns rather than adds.
        for(int i= 0;i< table.All.Count ;i++)
        {
            allNeedEn[table.All[i].Key] = table.All[i].English;
            allNeedCN[table.All[i].Key] = table.All[i].Chinese;
        }
    }

    /// <summary>
    /// JsonUtility needs Serializable classes with public fields, so the JSON root must be an
    /// object whose All field is an array of entries.
    /// </summary>
    [System.Serializable]
    public class LanguageTable
    {
        public List<LanguageEntry> All;
    }

    [System.Serializable]
    public class LanguageEntry
    {
        public string Key;
        public string Chinese;
        public string English;
    }
}
