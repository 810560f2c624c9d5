/*
 * Loads the game's static configuration: skins, level configs, circle configs and the app setting,
 * each from a file under the streaming assets folder. Read first resets every dictionary and the
 * app setting, then has a new ReadForAndroid component fetch four files asynchronously. Each
 * callback replaces its value and increments BasketBallGame.instance.isCanNext, so code waiting on
 * that counter knows when all four loads are done. If a file fails to load, its callback never
 * runs, so that value stays at its reset state and the counter does not advance.
 */
using System.Collections.Generic;
using LitJson;
using System.IO;
using UnityEngine;

public class AppDatas
{
    public static string SkinPath
    {
        get
        {
            return "Skin/";
        }
    }

    public static string DataPath
    {
        get
        {
            return Application.streamingAssetsPath;
        }
    }

    public static Dictionary<string, Skin> AllSkinDic { get; private set; }
    public static Dictionary<string, SingleLvConfig> AllSingleLvConfigDic { get; private set; }
    public static Dictionary<string, CircleConfig> AllSingleCircleConfigDic { get; private set; }

    public static void Read()
    {
        // Starting from empty dictionaries means a lookup made before the asynchronous reads
        // finish finds nothing, rather than failing on a null dictionary.
        AllSkinDic = new Dictionary<string, Skin>();
        AllSingleLvConfigDic = new Dictionary<string, SingleLvConfig>();
        AllSingleCircleConfigDic = new Dictionary<string, CircleConfig>();
        BasketBallGame.instance.appConfigSetting = new IxvaTra.AppConfigSetting();
        // Coroutines need a MonoBehaviour, so a new GameObject is created to host the reader; this
        // code does not destroy it.
        ReadForAndroid readA = new GameObject().AddComponent<ReadForAndroid>();

        readA.Read(delegate (string str)
        {
            AllSkinDic = JsonMapper.ToObject<Dictionary<string, Skin>>(str);
            BasketBallGame.instance.isCanNext++;
        }, "AllSkinDic.json");
        readA.Read(delegate (string str)
        {
            AllSingleLvConfigDic = JsonMapper.ToObject<Dictionary<string, SingleLvConfig>>(str);
            BasketBallGame.instance.isCanNext++;
        }, "AllSingleLvConfigDic.json");

        readA.Read(delegate (string str)
        {
            AllSingleCircleConfigDic = JsonMapper.ToObject<Dictionary<string,CircleConfig>>(str);
            BasketBallGame.instance.isCanNext++;
        }, "AllSingleCircleConfigDic.json");



        readA.Read(delegate (string str)
        {
            BasketBallGame.instance.appConfigSetting = JsonMapper.ToObject<IxvaTra.AppConfigSetting>(str);
            BasketBallGame.instance.isCanNext++;
        }, "AppConfig.txt");
    }

    /// <summary>
    /// Reads the whole of DataPath/fileName synchronously; a missing file makes the StreamReader
    /// constructor throw.
    /// </summary>
    static string GetJson(string fileName)
    {
        string path = Path.Combine(DataPath, fileName);
        string text = string.Empty;
        using (var reader = new StreamReader(path))
        {
            text = reader.ReadToEnd();
        }

        return text;
    }
}
