/*
 * Holds the player's settings and progress, built from the loaded config data. The constructor
 * sets defaults and picks Chinese or English from the system language. It shares the level
 * dictionary from AppDatas and sorts every skin into ball, circle and wing arrays by its numeric
 * key. AppDatas.Read must therefore have finished loading before a GameSet is built, or the skin
 * and level data are still empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game set.
/// </summary>
public class GameSet
{

    public Dictionary<string, Skin[]> allSkin { get; set; }


    public Dictionary<string, Skin> allBeUsedSkinDic { get; set; }

    public Dictionary<string, SingleLvConfig> allLevelDic { get; set; }

    public List<int> alReadyUnLockLv { get; set; }

    //是否-播放过音效
    public bool IsCanPlaySound;
    //是否-手机震动
    public bool IsCanShake;
    //语言
    public string language;

    //游戏次数
    public int times;

    //连续空心次数
    public int hollowCountInOnce;

    public int hollowContinuousCountInOnce;

    public int endlessModeTimes;

    public GameSet()
    {
        times = 0;
        IsCanPlaySound = true;
        IsCanShake = true;
        // A system language whose name contains Chinese, such as ChineseSimplified, selects
        // Chinese; any other language selects English.
        language = Application.systemLanguage.ToString().Contains("Chinese") ? "Chinese" : "English";
        hollowCountInOnce = 0;
        hollowContinuousCountInOnce = 0;
        endlessModeTimes = 0;
        alReadyUnLockLv = new List<int>();
        allSkin = new Dictionary<string, Skin[]>();
        allBeUsedSkinDic = new Dictionary<string, Skin>();
        allLevelDic = new Dictionary<string, SingleLvConfig>();
        // allLevelDic becomes the same dictionary object as AppDatas.AllSingleLvConfigDic, so
        // changes made through either one are seen by both.
        allLevelDic = AppDatas.AllSingleLvConfigDic;

        List<Skin> skinItemBoll = new List<Skin>();
        List<Skin> skinItemCircle = new List<Skin>();
        List<Skin> skinItemWing = new List<Skin>();
        List<Skin> skinItemDefault = new List<Skin>();

        int typeSkin = 0;
        foreach (var item in AppDatas.AllSkinDic.Keys)
        {
            // Keys are numeric strings: the thousands part is the category and a remainder of 1
            // marks a default skin. For example, key 2001 is category 2 (circle) and also a
            // default. Any category other than 1 or 2 goes to wing, and a non-numeric key makes
            // int.Parse throw.
            typeSkin = int.Parse(item) / 1000;
            if(int.Parse(item) % 1000 == 1)
            {
                skinItemDefault.Add(AppDatas.AllSkinDic[item]);
            }
            if (typeSkin == 1)
            {
                skinItemBoll.Add(AppDatas.AllSkinDic[item]);
            }
            else if (typeSkin == 2)
            {
                skinItemCircle.Add(AppDatas.AllSkinDic[item]);
            }
            else
            {
                skinItemWing.Add(AppDatas.AllSkinDic[item]);
            }
        }

        // Default skins start unlocked and in use. If two defaults share an itemType, the one
        // enumerated later replaces the earlier one.
        for (int i = 0; i < skinItemDefault.Count; i++)
        {
            skinItemDefault[i].isUnLock = true;
            skinItemDefault[i].isOn = true;
            allBeUsedSkinDic[skinItemDefault[i].itemType] = skinItemDefault[i];
        }

        allSkin["ball"] = skinItemBoll.ToArray();
        allSkin["circle"] = skinItemCircle.ToArray();
        allSkin["wing"] = skinItemWing.ToArray();

    }


}
