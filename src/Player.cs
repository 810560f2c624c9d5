using IxvaTra;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Plain data for one player; the NonSerialized fields hold sprite and colour state used only
/// locally.
/// </summary>
public class Player
{
    public static class ePlayerStatus { public const int Ready = 1; }
    #region Paramenter
    /// <summary>
    /// 玩家名
    /// </summary>
    public string Name;
    /// <summary>
    /// 玩家UserId
    /// </summary>
    public string UserId;
    /// <summary>
    /// 你访问服务器接口时，客户端所能得到的凭证
    /// </summary>
    public string Token;
    /// <summary>
    /// 游戏ID,由云平台提供。
    /// </summary>
    public string GameId;
    /// <summary>
    /// 房间号
    /// </summary>
    public string RoomId;
    /// <summary>
    /// 上一个房间号
    /// </summary>
    public string LastRoomId;
    /// <summary>
    /// 该玩家 游戏结束后 战绩
    /// </summary>
    public int ThisScore;
    /// <summary>
    /// 玩家当前的玩家状态
    /// </summary>
    public int Status {
        get;
        set;
    }
    /// <summary>
    /// 玩家进房间次数
    /// </summary>
    public int RoomCnt;
    /// <summary>
    /// 玩家最佳分数
    /// </summary>
    public int BestScore;
    /// <summary>
    /// 玩家是否游戏结束
    /// </summary>
    public bool IsOver;
    /// <summary>
    ///  玩家头像
    /// </summary>
    public string MyIcon;
    /// <summary>
    /// 玩家头像的Sprite
    /// </summary>
    [NonSerialized]
    public Sprite myIconSprite;
    /// <summary>
    /// 玩家头像的边框颜色
    /// </summary>
    [NonSerialized]
    public Color border;
    /// <summary>
    /// 玩家在本地的头像
    /// </summary>
    [NonSerialized]
    public Sprite myPlayerImage;
    /// <summary>
    /// 玩家平台
    /// </summary>
    public string Platform;
    #endregion
}

/// <summary>
/// 玩家类扩展
/// </summary>
public static class PlayerExtend
{
    /// <summary>
    /// 将玩家昵称刷新
    /// </summary>
    /// <param name="p"></param>
    /// <param name="text"></param>
    public static void FlushName(this Player p, Text text)
    {
        text.text = p.Name;
    }

    /// <summary>
    /// 将玩家头像刷新
    /// </summary>
    /// <param name="p"></param>
    /// <param name="img"></param>
    public static void FlushHead(this Player p, Image img)
    {
        if (img != null)
        {
            // The image is set asynchronously when the download finishes; nothing happens on
            // failure beyond the error log.
            PlayerHelper.GetHead(p.MyIcon,
                delegate (Sprite sprite, object outputObj)
                {
                    img.sprite = sprite;
                }, null);
        }
    }
}


/// <summary>
/// 处理玩家事件，如获取头像
/// </summary>
public class PlayerHelper
{
    /// <summary>
    /// 将玩家头像换成Sprite类型
    /// </summary>
    /// <param name="headUrl"></param>
    /// <param name="callback"></param>
    /// <param name="inputObj"></param>
    public static void GetHead(string headUrl, UnityAction<Sprite, object> callback, object inputObj = null)
    {
        if (!string.IsNullOrEmpty(headUrl))
        {
            // The callback is never invoked on an empty URL or a download error, so callers must
            // not wait on it.
            WWWHelper.WWWToDo(headUrl,
            delegate (WWW www, object obj)
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    // GIF data is detected by its header text and only the first frame is used as
                    // the sprite.
                    if (www.text.Contains("GIF89"))
                    {
                        CoroutineHelper.Run(UniGif.GetTextureListCoroutine(www.bytes, delegate (List<UniGif.GifTexture> gtList, int loop, int w, int h)
                        {
                            if (gtList != null && gtList.Count > 0)
                            {
                                UniGif.GifTexture gif = gtList[0];
                                if (gif.texture2d != null && callback != null)
                                {
                                    // The sprite spans the full GIF size w by h and is pivoted at
                                    // its centre.
                                    callback(Sprite.Create(gif.texture2d, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f)), obj);
                                }
                            }
                        }, FilterMode.Bilinear, TextureWrapMode.Clamp));
                    }
                    else if (callback != null)
                    {
                        Texture2D texture = www.texture;
                        callback(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)), obj);
                    }
                }
                else
                {
                    Debug.LogError("PlayerHelper.GetHead, an error occur while get head.");
                }
            }, inputObj);
        }
        else
        {
            Debug.LogError("PlayerHelper.GetHead, headUrl == null or empty.");
        }
    }
}
