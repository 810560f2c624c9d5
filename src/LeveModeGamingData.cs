/*
 * Static level-mode state shared across the game: the player's transform, whether the player is
 * finished, movement and physics tuning, the score multiplier, the current level, the hollow
 * count, an end-of-level callback and the skin prefabs in use. Values persist until reassigned.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public static class LeveModeGamingData
{
    public static Transform leveModelPlayerTrans { get; set; }

    public static bool isLeveModePlayerOver { get; set; }

    public static float LeveModePlayerSizeX { get; set; }

    public static bool isCanMove { get; set; }

    public static float horizontalSpeed { get; set; }  //左右移速度

    public static int scoreUnits { get; set; }    //得分倍数
    public static bool iSScoreUnits { get; set; }

    public static float gTimes { get; set; }  //重力倍数

    public static float ballForce { get; set; }  //弹力

    public static int lv { get; set; }

    public static Action leveModelPlayerOverAllLeveGamingPanelDo { get; set; }  //结束后做的事情

    public static int hollowCount { get; set; }

    public static Dictionary<string, SkinPrefab> allBeUsedSkinSkinPrefabDic = new Dictionary<string, SkinPrefab>();
}
