/*
 * Wraps a Socket.IO client connection and hands its events to listeners on whatever thread calls
 * Dispatch. Socket callbacks only append messages under a lock. Dispatch drains them and offers
 * each one to every registered listener whose filter accepts its type. Open must be called to
 * create and connect a socket, and Emit does nothing before that or after Close. Message and
 * listener collections are guarded by locking on this instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Quobject.SocketIoClientDotNet.Client;

namespace IxvaTra.Network
{
    public class NetworkIO
    {
        /// <summary>
        /// Messages pushed by socket events. Dispatch moves them into AllMsgs_Buffer and clears
        /// this list, so each message is delivered once.
        /// </summary>
        protected List<NetworkMessage> AllMsgs                                                      = new List<NetworkMessage>();
        protected List<NetworkMessage> AllMsgs_Buffer                                               = new List<NetworkMessage>();
        /// <summary>
        /// Each listener maps to itself cast to INetworkIOMessageFilter, or to null when it does
        /// not implement that interface. A null filter means the listener receives every type.
        /// Adding the same listener twice throws, because Dictionary.Add rejects duplicate keys.
        /// </summary>
        protected Dictionary<INetworkIOMessageListener, INetworkIOMessageFilter> AllMsgListener     = new Dictionary<INetworkIOMessageListener, INetworkIOMessageFilter>();
        /// <summary>
        /// Snapshot taken at the start of each Dispatch. Handlers that add or remove listeners
        /// during Handle (the lock is re-entrant on the same thread) therefore do not disturb the
        /// enumeration.
        /// </summary>
        protected Dictionary<INetworkIOMessageListener, INetworkIOMessageFilter> AllMsgListener_Buffer;
        protected Socket _Socket { get; private set; }

        private string URI { get; set; }
        private string AppKey { get; set; }
        private string AppSecret { get; set; }
        private long Timeout { get; set; }

        /// <summary>
        /// Stores connection settings only; no socket exists until Open.
        /// </summary>
        public NetworkIO(string uri, string appKey, string appSecret, long timeout = 3000)
        {
            URI = uri;
            AppKey = appKey;
            AppSecret = appSecret;
            Timeout = timeout;
        }

        public void AddListener(INetworkIOMessageListener listener)
        {
            lock (this)
            {
                AllMsgListener.Add(listener, listener as INetworkIOMessageFilter);
            }
        }
        public void RemoveListener(INetworkIOMessageListener listener)
        {
            lock (this)
            {
                AllMsgListener.Remove(listener);
            }
        }
        public void ClearListener()
        {
            AllMsgListener.Clear();
        }

        /// <summary>
        /// Reopening first removes every handler from the old socket with Off and then closes it,
        /// so its late events cannot reach the buffer. A fresh socket is built and all event types
        /// registered before it is opened, since AutoConnect is off.
        /// </summary>
        public void Open()
        {
            Debug.Log("Socket Open!");
            if (_Socket != null)
            {
                _Socket.Off();
                _Socket.Close();
            }
            _Socket = GetSocket();
            RegisterEvents(_Socket);
            _Socket.Open();
        }

        public void Close()
        {
            Debug.Log("Socket Close!");
            if (_Socket != null)
            {
                _Socket.Close();
            }
            _Socket = null;
        }

        /// <summary>
        /// Messages are delivered in arrival order. A filtered listener gets Handle only if the
        /// message type is in the array from Filt, and a Filt returning null blocks everything.
        /// With no listeners registered, each message is logged as a warning and discarded.
        /// </summary>
        public void Dispatch()
        {
            lock (this)
            {
                AllMsgListener_Buffer = new Dictionary<INetworkIOMessageListener, INetworkIOMessageFilter>(AllMsgListener);
                AllMsgs_Buffer.AddRange(AllMsgs);
                AllMsgs.Clear();
                while (AllMsgs_Buffer.Count > 0)
                {
                    var eve = AllMsgs_Buffer[0];
                    AllMsgs_Buffer.RemoveAt(0);
                    var msgType = eve.MsgType;
                    var msg = eve.MsgContents;

                    if (msgType == "connect"
                        ||
                        msgType == "disconnect")
                    {
                        Debug.Log(msgType);
                    }

                    if (AllMsgListener_Buffer.Count > 0)
                    {
                        foreach (var pair in AllMsgListener_Buffer)
                        {
                            var receiver = pair.Key;
                            if (receiver != null)
                            {
                                var filter = pair.Value;
                                if (filter != null)
                                {
                                    var msgTypes = filter.Filt();
                                    if (msgTypes != null)
                                    {
                                        bool isHandled = false;
                                        for (int j = 0; j < msgTypes.Length; j++)
                                        {
                                            if (msgTypes[j] == msgType)
                                            {
                                                isHandled = true;
                                                break;
                                            }
                                        }
                                        if (isHandled)
                                        {
                                            receiver.Handle(msgType, msg);
                                        }
                                    }
                                }
                                else
                                {
                                    receiver.Handle(msgType, msg);
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("There is no handle, msgType: {0}, msg: {1}", msgType, msg));
                    }
                }
                AllMsgs_Buffer.Clear();
            }
        }

        /// <summary>
        /// Object payloads are stored as their ToString text, and a null payload stays null.
        /// </summary>
        public void PushMsgToBuffer(string msgType, object data)
        {
            PushMsgToBuffer(msgType, data == null ? null : data.ToString());
        }

        public void PushMsgToBuffer(string msgType, string msgContents)
        {
            lock (this)
            {
                AllMsgs.Add(new NetworkMessage { MsgType = msgType, MsgContents = msgContents });
            }
        }

        /// <summary>
        /// Objects are serialized to JSON, and a null object is sent as an empty string.
        /// </summary>
        public void Emit(string cmd, object obj = null)
        {
            Emit(cmd, obj == null ? string.Empty : JsonHelper.Serialize(obj));
        }

        public void Emit(string cmd, string str)
        {
            if (_Socket != null)
            {
                _Socket.Emit(cmd, str);
            }
        }

        /// <summary>
        /// Each socket uses a new connection (ForceNew) and sends appKey and appSecret as query
        /// parameters. It neither connects on creation nor reconnects after a drop, so Open must be
        /// called again to reconnect.
        /// </summary>
        private Socket GetSocket()
        {
            var mapQuery = new Dictionary<string, string>();
            mapQuery.Add("appKey", AppKey);
            mapQuery.Add("appSecret", AppSecret);
            return IO.Socket(URI, new IO.Options
            {
                Query = mapQuery,
                ForceNew = true,
                AutoConnect = false,
                Reconnection = false,
                Timeout = Timeout,
            });
        }

        private void RegisterEvents(Socket socket)
        {
            if (socket == null)
            {
                return;
            }

            // Every public field of NetworkIOEventType is read statically as a string event name.
            // msgType is a fresh variable on each iteration, so each handler tags its messages
            // with its own event name.
            var fields = typeof(NetworkIOEventType).GetFields();
            foreach (var field in fields)
            {
                var msgType = (string)field.GetValue(null);
                socket.On(msgType, (data) =>
                {
                    PushMsgToBuffer(msgType, data);
                });
            }
        }
    }
}
