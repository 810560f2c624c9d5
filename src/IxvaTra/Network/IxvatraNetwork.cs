/*
 * Defines the string names of the socket events the client receives and emits, and the
 * serializable classes whose public fields give the JSON shape of each request, response and
 * server push. Callers pair an event name from NetworkIOEventType or NetworkIOEmitType with one of
 * these payload classes. Most payload classes are parsed field by field. Push_f_sync is the
 * exception: its attribute routes it to Push_f_sync_Builder, because its payload arrives as a JSON
 * array of strings, each of which holds one f_sync_data object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ADT;
using LitJson;

namespace IxvaTra.Network {
    /// <summary>
    /// Names of events the client listens for, compared as exact strings, so each value must match
    /// the server's spelling character for character.
    /// </summary>
    public class NetworkIOEventType
    {
        public const string connect = "connect";
        public const string connect_error = "connect_error";
        public const string connect_timeout = "connect_timeout";
        public const string disconnect = "disconnect";
        public const string error = "error";
        public const string reconnect = "reconnect";
        public const string reconnect_attempt = "reconnect_attempt";
        public const string reconnecting = "reconnecting";
        public const string reconnect_error = "reconnect_error";
        public const string reconnect_failed = "reconnect_failed";
        public const string ping = "ping";
        public const string pong = "pong";

        /// <summary>
        /// Game-level events; note that several values such as register, login, tick, echo and p2p
        /// are also used as emit names, so the same string can travel in both directions.
        /// </summary>
        public const string register = "register";
        public const string login = "login";
        public const string tick = "tick";
        public const string create_rst = "create_rst";
        public const string join_rst = "join_rst";
        public const string online = "online";
        public const string offline = "offline";
        public const string plist = "plist";
        public const string room_enough = "room_enough";
        public const string echo = "echo";
        public const string leave_rst = "leave_rst";
        public const string tick_rst = "tick_rst";
        public const string tick_room = "tick_room";
        public const string stop_rst = "stop_rst";
        public const string open_rst = "open_rst";
        public const string rejoin_rst = "rejoin_rst";
        public const string cache = "cache";
        public const string p2p_rst = "p2p_rst";
        public const string p2p = "p2p";
        public const string end_rst = "end_rst";
        public const string frame_sync = "frame_sync";
    }

    /// <summary>
    /// Names of events the client sends to the server.
    /// </summary>
    public class NetworkIOEmitType
    {
        public const string register = "register";
        public const string login = "login";
        public const string login_by_openId = "login_by_openId";
        public const string create = "create";
        public const string join = "join";
        public const string leave = "leave";
        public const string tick = "tick";
        public const string echo = "echo";
        public const string echo_all = "echo_all";
        public const string stop_join = "stop_join";
        public const string open_join = "open_join";
        public const string rejoin = "rejoin";
        public const string room_end = "room_end";
        public const string cache_set = "cache_set";
        public const string cache_get = "cache_get";
        public const string p2p = "p2p";
        public const string cStatus = "cStatus";
        public const string f_sync = "f_sync";
    }

    /// <summary>
    /// Keeps the message body as unparsed text in MsgContents, so a receiver must deserialize it
    /// separately once MsgType tells it which payload class applies.
    /// </summary>
    [Serializable]
    public class NetworkMessage
    {
        public string MsgType;
        public string MsgContents;

    }
    /// <summary>
    /// Empty request classes carry no fields; the emitted event name alone identifies the request.
    /// </summary>
    [Serializable]
    public class Request_Regist {}
    [Serializable]
    public class Response_Regist
    {
        public long status;
        public string userId;
        public string token; //重新regist时，服务器会下发新的token。客户端可自动使用新token继续login。
        public long gameId; //战局ID
    }

    [Serializable]
    public class Request_Login
    {
        public string userId;
        public string token;
    }
    [Serializable]
    public class Request_Login_By_OpenId
    {
        public string from;
        public string openId;
    }
    [Serializable]
    public class Response_Login
    {
        public long status;
        public string roomId;
    }

    [Serializable]
    public class Request_CreateRoom
    {
        /// <summary>
        /// Both the room size and the game type are sent as JSON integers.
        /// </summary>
        public long cnt; //房间人数
        public long type; //战局类型
    }
    [Serializable]
    public class Response_CreateRoom
    {
        public long status;
        public string roomId;
        public string pwd;
    }

    [Serializable]
    public class Request_JoinRoom
    {
        public string roomId; //房间号(RoomId)
        public string pwd; //当房间设置了密码时，使用该密码(为空时，不设置)
    }
    [Serializable]
    public class Response_JoinRoom
    {
        public long status;
    }

    [Serializable]
    public class Request_RejoinRoom
    {
        public string roomId;
    }
    [Serializable]
    public class Response_RejoinRoom{
        public long status;
    }

    [Serializable]
    public class Request_StopJoinRoom
    {
    }
    [Serializable]
    public class Response_StopJoinRoom
    {
        public long status;
    }

    [Serializable]
    public class Request_OpenJoinRoom { }
    [Serializable]
    public class Response_OpenJoinRoom
    {
        public long status;
    }

    [Serializable]
    public class Request_LeaveRoom { }
    [Serializable]
    public class Response_LeaveRoom
    {
        public long status;
        public string userId;
    }

    /// <summary>
    /// One entry per player in a room; idx, status and cStatus are numeric codes taken as they come
    /// from the server.
    /// </summary>
    [Serializable]
    public class PList
    {
        public string userId;
        public long status;
        public long cStatus;
        public long idx;
        public string pic;
        public string nickName;
    }
    /// <summary>
    /// A full snapshot of a room pushed on change, with pList holding one PList entry per player
    /// and separate counts for online and joined players.
    /// </summary>
    [Serializable]
    public class Push_RoomChange
    {
        public string roomId;
        public long roomCnt;
        public long roomStatus;
        public string roomer;
        public string gameId;
        public long onlineCnt;
        public long joinCnt;
        public List<PList> pList;
        public long type;
        public long createAt;
        public long status;
    }

    //游戏开始
    [Serializable]
    public class Push_FullRoom
    {
        public long status;
    }

    [Serializable]
    public class Push_OnLine
    {
        public string userId;
    }
    [Serializable]
    public class Push_OffLine
    {
        public string userId;
    }
    [Serializable]
    public class Push_BeTickOff
    {
        public string contents;
    }

    [Serializable]
    public class Request_Echo
    {
        public string type;
        public string content;
    }
    [Serializable]
    public class Response_Echo
    {
        public string type;
        public string content;
    }

    /// <summary>
    /// Names the user that the tick request targets.
    /// </summary>
    [Serializable]
    public class Request_Tick{
        public string userId;
    }

    [Serializable]
    public class Response_Tick
    {
        public long status;
    }

    [Serializable]
    public class Request_Cache_Set
    {
        public string msg;
    }

    [Serializable]
    public class Request_Cache_Get
    { }
    [Serializable]
    public class Response_Cache_Get
    {
        public string msg;
    }

    /// <summary>
    /// Because msg is a plain string, any structured payload such as Content_P2P must be encoded to
    /// text before it is placed here.
    /// </summary>
    [Serializable]
    public class Request_P2P
    {
        public string userId;
        public string msg;
    }
    [Serializable]
    public class Content_P2P
    {
        public string type;
        public string Content;
    }
    [Serializable]
    public class Response_P2P
    {
        public long status;
    }
    [Serializable]
    public class Push_P2P
    {
        public long status;
        public string from;
        public string msg;
    }

    [Serializable]
    public class Request_CStatus
    {
        public long status;
    }

    /// <summary>
    /// Carries five integer values for a frame sync, without a player id; the pushed f_sync_data
    /// adds pid to show which player each set of values belongs to.
    /// </summary>
    [Serializable]
    public class Request_f_sync
    {
        public long x;
        public long y;
        public long a;
        public long b;
        public long c;
    }
    [Serializable]
    public class f_sync_data
    {
        public string pid;
        public long x;
        public long y;
        public long a;
        public long b;
        public long c;
    }
    /// <summary>
    /// The attribute makes the JSON layer use Push_f_sync_Builder instead of mapping datas
    /// directly.
    /// </summary>
    [Serializable]
    [JsonDeserializeAttribute(typeof(Push_f_sync_Builder))]
    public class Push_f_sync
    {
        public List<f_sync_data> datas;
    }

    public class Push_f_sync_Builder : IJsonDeserializer<Push_f_sync>
    {
        /// <summary>
        /// Parses in two stages, first the outer array of strings and then each string as its own
        /// f_sync_data. For example, content ["{\"pid\":\"a\",\"x\":1}","{\"pid\":\"b\",\"x\":2}"]
        /// yields two entries, in order, with pid a and b.
        /// </summary>
        public Push_f_sync Deserialize(string content) {
            Push_f_sync ret = new Push_f_sync();

            var entries = JsonHelper.Deserialize<List<string>>(content);
            // datas is created before the loop, so an empty outer array still gives an empty list
            // rather than null.
            ret.datas = new List<f_sync_data>();
            foreach (var entry in entries)
            {
                // Each entry is a complete JSON document in its own right, so it is deserialized
                // independently and appended in array order.
                ret.datas.Add(JsonHelper.Deserialize<f_sync_data>(entry));
            }
            return ret;
        }
    }
}
