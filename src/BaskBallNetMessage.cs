/*
 * Connects the game to the IxvaTra network layer. Init opens a NetworkIO and registers this object
 * as its listener, so incoming messages arrive at Handle, which passes each message type on to a
 * callback property that other code assigns. Room list pushes are handled here: they rebuild the
 * shared BasketBallGame.instance.MyData record of other players, room id, owner and status before
 * RoomUpdateRespAct and ChangePanelRespAct run. Outgoing messages go through SendMsg, which waits
 * for a connection before emitting, and both of its paths use the IO that Init creates.
 */
using IxvaTra;
using IxvaTra.Network;
using System;
using UnityEngine;
using System.Collections.Generic;



public class BaskBallNetMessage : INetworkIOMessageListener
{
    public static BaskBallNetMessage Instance { get { return Singleton<BaskBallNetMessage>.Instance; } }

    /// <summary>
    /// Handle invokes these callbacks by message type. Login, create and join callbacks are checked
    /// for null first. The rest are called directly, and any exception they raise is caught and
    /// logged by Handle.
    /// </summary>
    public Action<string> ConnectRespAct { get; set; }
    public Action<string> RegisterRespAct { get; set; }
    public Action<string> LoginRespAct { get; set; }
    public Action<string> CreatRoomRespAct { get; set; }
    public Action<string> JoinRoomRespAct { get; set; }
    public Action<string> LeaveRoomRespAct { get; set; }
    public Action<string> StopJoinRoomRespAct { get; set; }
    public Action<string> OtherSendMsgRespAct { get; set; }
    public Action<string> RoomUpdateRespAct { get; set; }
    public Action BeTick { get; set; }
    public Action ChangePanelRespAct { get; set; }
    public Action BreakLinePanelAct { get; set; }

    public NetworkIO IO { get; set; }


    /// <summary>
    /// Opens the connection only once: while IO is set, later calls do nothing. The listener is
    /// added before Open, so this object is registered by the time the connection is opened.
    /// </summary>
    public void Init()
    {
        if (IO == null)
        {
            Debug.Log("Start");
            var url = AppConfig.uri;
            var appKey = AppConfig.appKey;
            var appSecret = AppConfig.appSecret;

            IO = new NetworkIO(url, appKey, appSecret, 3000);
            IO.AddListener(this);
            IO.Open();
        }
    }

    /// <summary>
    /// Rebuilds MyData.Other from a pushed player list. The local user's own entry only sets
    /// IsHomeOwner, and only when that user is the roomer. A known player keeps its existing Player
    /// object, and an unknown id gets a new Player built from the pushed id, nickname and picture.
    /// Example: Other holds A and B and the push lists self, B and C; Other becomes B (the same
    /// object), then a new C, and A is dropped.
    /// </summary>
    private void RoomDataUpdateRespAct(string obj)
    {

        Debug.Log(obj);

        var data = JsonHelper.Deserialize<Push_RoomChange>(obj);

        Debug.Log("房间信息有变" + data.roomer);



        var list = data.pList;


        Debug.Log("BasketBallGame.instance.MyData.Self.UserId------------>" + BasketBallGame.instance.MyData.Self.UserId);



        // A separate list lets the inner loop keep searching the old Other list until it is
        // replaced.
        List<Player> tempOther = new List<Player>();


        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].userId == BasketBallGame.instance.MyData.Self.UserId)
            {
                if (data.roomer == BasketBallGame.instance.MyData.Self.UserId)
                {
                    BasketBallGame.instance.MyData.IsHomeOwner = true;
                }
            }
            else
            {
                var isOne = false;

                for (int j = 0; j < BasketBallGame.instance.MyData.Other.Count; j++)
                {
                    Debug.Log("-----------i" + i + "j" + j);
                    if (BasketBallGame.instance.MyData.Other[j].UserId == list[i].userId)
                    {
                        tempOther.Add(BasketBallGame.instance.MyData.Other[j]);
                        isOne = true;
                        break;
                    }

                }
                //在此处添加ID 进入房间就会执行 
                if (!isOne)
                {
                    tempOther.Add(new Player {UserId = list[i].userId, Name = list[i].nickName, MyIcon = list[i].pic });
                }

            }
        }


        // Clear followed by AddRange keeps the same list instance, so code holding a reference to
        // MyData.Other sees the new players.
        BasketBallGame.instance.MyData.Other.Clear();
        BasketBallGame.instance.MyData.Other.AddRange(tempOther);


        Debug.Log("tempOtherCount" + tempOther.Count);
        Debug.Log("Count" + BasketBallGame.instance.MyData.Other.Count);
        // The pushed count and status are cast to int, and the room id is turned into a string by
        // appending an empty string.
        BasketBallGame.instance.MyData.Self.RoomCnt = (int)data.roomCnt;
        BasketBallGame.instance.MyData.Self.RoomId = data.roomId + "";
        Debug.Log(BasketBallGame.instance.MyData.Self.RoomId);
        BasketBallGame.instance.MyData.RoomerID = data.roomer;


        BasketBallGame.instance.MyData.RoomStatus = (int)data.roomStatus;


        // Listeners run only after MyData is fully updated, so they read the new room state.
        if (RoomUpdateRespAct != null)
        {
            RoomUpdateRespAct(string.Empty);
        }
        if (ChangePanelRespAct != null)
        {
            ChangePanelRespAct();
        }
    }



    /// <summary>
    /// When BasketBallGame reports no connection, the emit is wrapped in a delegate and handed to
    /// WaitConnect instead of being sent now; otherwise it is sent at once.
    /// </summary>
    public void SendMsg(string _type, string _datas)
    {
        if (!BasketBallGame.instance.IsCon)
        {
            BasketBallGame.instance.WaitConnect(delegate
            {
                IO.Emit(_type, _datas);
            });
            return;
        }
        IO.Emit(_type, _datas);
    }

    /// <summary>
    /// 消息处理方法
    /// </summary>
    /// <param name="msgType">消息类型，请查看客户端消息类型和服务端通知消息类型。</param>
    /// <param name="msgContent">消息内容</param>
    public void Handle(string msgType, string msgContent)
    {
        // Exceptions thrown inside any callback are logged here instead of propagating back into
        // NetworkIO.
        try
        {
            if (msgType != null)
            {
                switch (msgType)
                {
                    case NetworkIOEventType.connect:
                        ConnectRespAct(msgContent);
                        break;
                    case NetworkIOEventType.disconnect:
                        // The connection flag is cleared before the panel callback runs, so any
                        // SendMsg call made from that callback is routed through WaitConnect.
                        BasketBallGame.instance.IsCon = false;
                        BreakLinePanelAct();
                        break;
                    case NetworkIOEventType.register:
                        RegisterRespAct(msgContent);
                        break;
                    case NetworkIOEventType.login:
                        Debug.Log(this + "<----------------------------------------------->" + msgType + " " + msgContent);
                        // A successful login clears the broken-line flag before the login callback
                        // runs.
                        BasketBallGame.instance.isBreakLine = false;
                        if (LoginRespAct != null)
                        {
                            LoginRespAct(msgContent);
                        }
                        break;
                    case NetworkIOEventType.create_rst:
                        if (CreatRoomRespAct != null)
                        {
                            CreatRoomRespAct(msgContent);
                        }
                        break;
                    case NetworkIOEventType.join_rst:
                        if (JoinRoomRespAct == null)
                        {
                            return;
                        }
                        JoinRoomRespAct(msgContent);
                        break;
                    case NetworkIOEventType.leave_rst:
                        LeaveRoomRespAct(msgContent);
                        break;
                    case NetworkIOEventType.stop_rst:
                        StopJoinRoomRespAct(msgContent);
                        break;
                    case NetworkIOEventType.echo:
                        OtherSendMsgRespAct(msgContent);
                        break;
                    // Player list pushes are handled internally instead of being forwarded.
                    case NetworkIOEventType.plist:
                        RoomDataUpdateRespAct(msgContent);
                        break;
                    // Online and p2p messages are only logged.
                    case NetworkIOEventType.online:
                        UnityEngine.Debug.Log("Check, BaskBallNetMessage.Handle, NetworkIOEventType.online, content: " + msgContent);
                        break;
                    case NetworkIOEventType.p2p:
                        UnityEngine.Debug.Log("Check, BaskBallNetMessage.Handle, NetworkIOEventType.p2p, content: " + msgContent);
                        break;
                    case NetworkIOEventType.tick_room:
                        UnityEngine.Debug.Log("Check, BaskBallNetMessage.Handle, NetworkIOEventType.p2p, content: " + msgContent);
                        BeTick();
                        break;
                    default:
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("BaskBallNetMessage-->Handle-->" + ex);
        }
    }

    /// <summary>
    /// Detaches this listener if IO exists. The connection is not closed and IO stays set, so a
    /// later Init call will not reconnect.
    /// </summary>
    public void RemoveListener()
    {
        if (IO == null)
        {
            return;
        }
        IO.RemoveListener(this);
    }
}
