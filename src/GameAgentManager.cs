/*
 * Turns game notifications into analytics calls through UmengHelper. Awake registers this
 * component with NotificationManager for each GameAgentEvent name, and Handle routes each
 * notification by its Type to one handler. Most handlers send one GameAgentConfig event id,
 * sometimes with a single key/value pair, and log it. Room-scoped counters live in fields:
 * CreateRoom and JoinRoom call Reset first, which clears the share count when the player's room id
 * changes. OnShareEnd reads the share type that OnShareStart stored, so ShareStart must arrive
 * before its ShareEnd. The component survives scene loads and unregisters itself in OnDestroy.
 */
using UnityEngine;
using System;
using IxvaTra;
using UnityEngine.Events;
using LitJson;

// 统计
public class GameAgentManager : MonoBehaviour, INotificationListener
{
    /// <summary>
    /// Room id seen at the last Reset. It starts empty, so the first Reset with a non-empty room id
    /// clears the share count.
    /// </summary>
    private string LastRoomId = string.Empty;
    /// <summary>
    /// Invite shares made since the room id last changed; OnShareEnd buckets this count.
    /// </summary>
    private long ShareNum = 0;
    /// <summary>
    /// Set to zero on every CreateRoom but not on JoinRoom, and incremented only when the room
    /// owner starts a multiplayer game.
    /// </summary>
    private long PlayNum = 0; // 房间的游戏次数
    /// <summary>
    /// Type of the most recent share started; OnShareEnd keeps using it until another ShareStart
    /// replaces it.
    /// </summary>
    private ShareType LastShareType;

    /// <summary>
    /// Called by NotificationManager.Notify with the event name as Type, and each case forwards
    /// Content, which most handlers ignore. A Type with no case, such as GameRestart, which Awake
    /// also registers, does nothing.
    /// </summary>
    public void Handle(NotificationData data)
    {
        switch (data.Type)
        {
            case GameAgentEvent.Initialze:
                {
                    OnInitialze(data.Content);
                }
                break;
            case GameAgentEvent.SignIn: // 账号登录
                {
                    OnSinIn(data.Content);
                }
                break;
            case GameAgentEvent.SignOff: // 账号登出
                {
                    OnSignOff(data.Content);
                }
                break;
            case GameAgentEvent.CreateRoom:
                {
                    OnCreateRoom(data.Content);
                }
                break;
            case GameAgentEvent.JoinRoom:
                {
                    OnJoinRoom(data.Content);
                }
                break;
            case GameAgentEvent.LeaveRoom:
                {
                    OnLeaveRoom(data.Content);
                }
                break;
            case GameAgentEvent.GameStart:
                {
                    OnGameStart(data.Content);
                }
                break;
            case GameAgentEvent.GameEnd:
                {
                    OnGameEnd(data.Content);
                }
                break;
            case GameAgentEvent.ShareStart:
                {
                    OnShareStart(data.Content);
                }
                break;
            case GameAgentEvent.ShareEnd:
                {
                    OnShareEnd(data.Content);
                }
                break;
            case GameAgentEvent.Invited:
                {
                    OnInvited(data.Content);
                }
                break;
            case GameAgentEvent.AdsPanelShow:
                {
                    OnAdsPanelShow(data.Content);
                }
                break;
            case GameAgentEvent.AdsPanelDisplayAds:
                {
                    OnAdsPanelDisplayAds(data.Content);
                }
                break;
            case GameAgentEvent.MultipStatisPanelShow:
                {
                    OnMultipStatisPanelShow(data.Content);
                }
                break;
        }
    }

    void OnInitialze(object content)
    {
        UmengHelper.Init(AppConfig.IsTestMode);
    }

    void OnSinIn(object content)
    {
        Debug.Log("OnSinIn");
        // The platform comes from the player's own data, not from the notification content.
        var platform = BasketBallGame.instance.MyData.Self.Platform;
        // A null or empty platform is replaced by PlatformType.Unknow, so SignIn and the 100001
        // event both receive that value instead.
        if (string.IsNullOrEmpty(platform))
        {
            Debug.Log("Unknow login platform!");
            platform = PlatformType.Unknow;
        }
        else
        {
            Debug.Log("Login platform: " + platform);
        }

        UmengHelper.SignIn(BasketBallGame.instance.MyData.Self.UserId, platform);

        {
            var eventId = GameAgentConfig._100001;
            UmengHelper.Event(eventId, new GameAgentData()
            {
                Key = "平台",
                Value = platform,
            });
            Debug.Log(string.Format("统计, 登录次数，事件IdD：{0}，参数：{1}", GameAgentConfig._100001, platform));
        }
    }

    public void OnSignOff(object content)
    {
        UmengHelper.SignOff();
    }

    void OnCreateRoom(object content)
    {
        // Reset reads MyData.Self.RoomId, so the new room's id must already be set when CreateRoom
        // is notified; otherwise the share count of the previous room is kept.
        Reset();
        // Unlike ShareNum, the game count restarts on every room creation, even if the room id is
        // unchanged.
        PlayNum = 0;
        // 创建房间次数
        {
            var eventId = GameAgentConfig._200001;
            UmengHelper.Event(eventId);
            Debug.Log(string.Format("统计, 创建房间次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200001, string.Empty));
        }
        // The query string carries the key and AppConfig.gameId, and the base address is
        // AppConfig.WebUrl_Head.
        var url = string.Format("{0}/api/v1/gameData/createRoomPercent?key={1}&gameId={2}", AppConfig.WebUrl_Head, "YOUR_GAME_AGENT_KEY", AppConfig.gameId);
        // The request is asynchronous, so the 200003 rate event, if sent at all, follows the
        // 200001 count event sent above; nothing is retried on failure.
        WWWHelper.Get(url, (WWW www, object outputObj) =>
        {
            if (string.IsNullOrEmpty(www.error))
            {
                var data = JsonHelper.Deserialize<PercentData>(www.text);
                // Only status 0 counts as success, and per is forwarded as the string the server
                // sent, without parsing.
                if (data.status == 0)
                {
                    // 创建房间的使用率
                    {
                        var eventId = GameAgentConfig._200003;
                        UmengHelper.Event(eventId, new GameAgentData()
                        {
                            Key = "创建率",
                            Value = data.per,
                        });
                        Debug.Log(string.Format("统计, 创建房间的使用率，事件IdD：{0}，参数：{1}", GameAgentConfig._200003, data.per));
                    }
                }
                else
                {
                    Debug.LogError("The response of getting rate of room created is error. content: " + www.text);
                }
            }
            else
            {
                Debug.LogError("There is an error occured when get rate of room created. content: " + www.error);
            }
        }, null);
    }

    void OnJoinRoom(object content)
    {
        // Reset runs here too, so joining a different room clears ShareNum, while PlayNum is left
        // as it was.
        Reset();
        // IsShare picks the join method label: true gives the invited value and false the
        // self-joined value.
        bool isShare = BasketBallGame.instance.IsShare;
        // 加入房间方式
        {
            var eventId = GameAgentConfig._200004;
            UmengHelper.Event(eventId, new GameAgentData()
            {
                Key = "加入方式",
                Value = isShare ? "受邀加入" : "自主加入",
            });
            Debug.Log(string.Format("统计, 加入房间方式，事件IdD：{0}，参数：{1}", GameAgentConfig._200004, isShare ? "受邀加入" : "自主加入"));
        }
    }

    void OnLeaveRoom(object content)
    {

    }

    void OnGameStart(object content)
    {
        // Single-player starts always send 200005. Multiplayer starts send their events only from
        // the room owner's client, so other players in the same game add nothing.
        if (!BasketBallGame.instance.IsAlone)
        {
            if (BasketBallGame.instance.MyData.IsHomeOwner)
            {
                // Counts the local player plus the others; with three other players the 200006
                // value is "4".
                var playerNum = BasketBallGame.instance.MyData.Other.Count + 1;
                // 多人游戏总次数
                {
                    var eventId = GameAgentConfig._200002;
                    UmengHelper.Event(eventId);
                    Debug.Log(string.Format("统计, 多人游戏总次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200002, string.Empty));
                }
                // 每局人数分布
                {
                    var eventId = GameAgentConfig._200006;
                    UmengHelper.Event(eventId, new GameAgentData()
                    {
                        Key = "人数分布",
                        Value = playerNum.ToString(),
                    });
                    Debug.Log(string.Format("统计, 每局人数分布，事件IdD：{0}，参数：{1}", GameAgentConfig._200006, playerNum.ToString()));
                }
                // 房间的游戏次数
                PlayNum++;
                // Buckets the owner's game count since the last CreateRoom: 1 gives "1", 5 gives
                // "4-6", 12 gives "11-15", and 16 or more falls to the last label. Each start
                // reports its current bucket, so the second and third games both send "2-3".
                string playNum = (PlayNum == 1 ? "1" :
                    (2 <= PlayNum && PlayNum <= 3) ? "2-3" :
                    (4 <= PlayNum && PlayNum <= 6) ? "4-6" :
                    (7 <= PlayNum && PlayNum <= 10) ? "7-10" :
                    (11 <= PlayNum && PlayNum <= 15) ? "11-15" :
                    "15以上"
                    );
                {
                    var eventId = GameAgentConfig._200008;
                    UmengHelper.Event(eventId, new GameAgentData()
                    {
                        Key = "游戏次数布局",
                        Value = playNum,
                    });
                    Debug.Log(string.Format("统计, 房间的游戏次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200008, playNum));
                }
            }
        }
        else
        {
            // 单人游戏（单机）的次数
            {
                var eventId = GameAgentConfig._200005;
                UmengHelper.Event(eventId);
                Debug.Log(string.Format("统计, 单人游戏的次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200005, string.Empty));
            }
        }
    }

    void OnGameEnd(object content)
    {

    }

    void OnShareStart(object content)
    {
        // Content must be a ShareData; anything else makes the cast null, and reading type then
        // throws, leaving LastShareType unchanged.
        var data = content as ShareData;
        LastShareType = data.type;
    }

    void OnShareEnd(object content)
    {
        // Acts on the type stored by the latest ShareStart and ignores content. Types other than
        // Invited and Score send nothing.
        switch (LastShareType)
        {
            case ShareType.Invited:
                {
                    ShareNum++; // 分享（邀请）的次数
                   
                    // ShareNum is at least 1 after the increment, so early shares land in the
                    // first bucket. For example, the fifth invite share in a room sends "4-6" and
                    // the twenty-first sends the last label.
                    string num = (1 <= ShareNum && ShareNum <= 3) ? "1-3" :
                    (4 <= ShareNum && ShareNum <= 6) ? "4-6" :
                    (7 <= ShareNum && ShareNum <= 10) ? "7-10" :
                    (11 <= ShareNum && ShareNum <= 20) ? "11-20" :
                    "20以上"
                    ;
                    // 分享次数
                    var eventId = GameAgentConfig._200007;
                    UmengHelper.Event(eventId, new GameAgentData()
                    {
                        Key = "分享(邀请)分布",
                        Value = num,
                    });
                    Debug.Log(string.Format("统计, 分享次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200007, num));
                }
                break;
            case ShareType.Score:
                {
                    var eventId = GameAgentConfig._200012;
                    UmengHelper.Event(eventId);
                    Debug.Log(string.Format("统计, 分享成绩功能的使用率，事件IdD：{0}，参数：{1}", GameAgentConfig._200012, string.Empty));
                }
                break;
            default:
                break;
        }
    }

    void OnInvited(object content)
    {

    }

    void OnAdsPanelShow(object content)
    {
        // 复活界面显示次数
        {
            var eventId = GameAgentConfig._200011;
            UmengHelper.Event(eventId);
            Debug.Log(string.Format("统计, 复活界面显示次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200011, string.Empty));
        }
    }

    void OnAdsPanelDisplayAds(object content)
    {
        // 复活按钮点击次数
        {
            var eventId = GameAgentConfig._200010;
            UmengHelper.Event(eventId);
            Debug.Log(string.Format("统计, 复活按钮点击次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200010, string.Empty));
        }
    }

    void OnMultipStatisPanelShow(object content)
    {
        // 多人结算界面显示次数
        {
            var eventId = GameAgentConfig._200013;
            UmengHelper.Event(eventId);
            Debug.Log(string.Format("统计, 多人结算界面显示次数，事件IdD：{0}，参数：{1}", GameAgentConfig._200013, string.Empty));
        }
    }

    /// <summary>
    /// Clears share counting only when the player's current room id differs from the one last seen;
    /// calling it again for the same room keeps ShareNum. PlayNum is not touched here.
    /// </summary>
    void Reset()
    {
        var roomId = BasketBallGame.instance.MyData.Self.RoomId;
        if (LastRoomId != roomId)
        {
            LastRoomId = roomId;
            // 重置此局游戏的参数
            ShareNum = 0;
        }
    }

    void Awake()
    {
        // Keeps this listener alive across scene loads so its counters and registrations persist.
        GameObject.DontDestroyOnLoad(gameObject);
        // NotificationManager keeps a static reference to this component until OnDestroy
        // unregisters it.
        NotificationManager.Regist(GameAgentEvent.Initialze, this);
        NotificationManager.Regist(GameAgentEvent.SignIn, this);
        NotificationManager.Regist(GameAgentEvent.SignOff, this);
        NotificationManager.Regist(GameAgentEvent.CreateRoom, this);
        NotificationManager.Regist(GameAgentEvent.JoinRoom, this);
        NotificationManager.Regist(GameAgentEvent.LeaveRoom, this);
        NotificationManager.Regist(GameAgentEvent.GameStart, this);
        NotificationManager.Regist(GameAgentEvent.GameEnd, this);
        NotificationManager.Regist(GameAgentEvent.GameRestart, this);
        NotificationManager.Regist(GameAgentEvent.ShareStart, this);
        NotificationManager.Regist(GameAgentEvent.ShareEnd, this);
        NotificationManager.Regist(GameAgentEvent.Invited, this);
        NotificationManager.Regist(GameAgentEvent.AdsPanelShow, this);
        NotificationManager.Regist(GameAgentEvent.AdsPanelDisplayAds, this);
        NotificationManager.Regist(GameAgentEvent.MultipStatisPanelShow, this);
    }

    void OnDestroy()
    {
        // Every name registered in Awake is removed here, so Notify stops calling this component
        // after it is destroyed. A name left out would keep the destroyed component in its list.
        NotificationManager.UnRegist(GameAgentEvent.Initialze, this);
        NotificationManager.UnRegist(GameAgentEvent.SignIn, this);
        NotificationManager.UnRegist(GameAgentEvent.SignOff, this);
        NotificationManager.UnRegist(GameAgentEvent.CreateRoom, this);
        NotificationManager.UnRegist(GameAgentEvent.JoinRoom, this);
        NotificationManager.UnRegist(GameAgentEvent.LeaveRoom, this);
        NotificationManager.UnRegist(GameAgentEvent.GameStart, this);
        NotificationManager.UnRegist(GameAgentEvent.GameEnd, this);
        NotificationManager.UnRegist(GameAgentEvent.GameRestart, this);
        NotificationManager.UnRegist(GameAgentEvent.ShareStart, this);
        NotificationManager.UnRegist(GameAgentEvent.ShareEnd, this);
        NotificationManager.UnRegist(GameAgentEvent.Invited, this);
        NotificationManager.UnRegist(GameAgentEvent.AdsPanelShow, this);
        NotificationManager.UnRegist(GameAgentEvent.AdsPanelDisplayAds, this);
        NotificationManager.UnRegist(GameAgentEvent.MultipStatisPanelShow, this);
    }
}
