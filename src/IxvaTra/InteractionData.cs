/*
 * Defines the messages exchanged with the native plugin: an envelope of Type and Contents strings,
 * the known type names, one serializable payload class per message, and a table mapping numeric
 * result codes to descriptions. Every response and push payload carries a long Code, which
 * InteractionCode.Succeed counts as success only when it equals _0.
 */
using System;
using System.Collections.Generic;
using IxvaTra;

namespace IxvaTra
{
	/// <summary>
	/// Both fields are plain strings, so a payload must be turned into text before it can be placed
	/// in Contents.
	/// </summary>
	[Serializable]
	public class InteractionData
	{
		public string Type;
		public string Contents;
	}


	/// <summary>
	/// Each value is the class-name prefix plus the member name; for example, Request_Share holds
	/// "InteractionType_Request_Share".
	/// </summary>
	public class InteractionType{
		/// <summary>
		/// 插件推送消息: SDK已经启动
		/// </summary>
		public static string Push_SDKStart = "InteractionType_Push_SDKStart";


		/// <summary>
		/// 由端发向插件, 用于插件初始化
		/// </summary>
		public static string Request_Initialize = "InteractionType_Request_Initialize";
		/// <summary>
		/// 由插件发向端, 是 Request_Initialize 的响应消息
		/// </summary>
		public static string Response_Initialize = "InteractionType_Response_Initialize";


		public static string Request_PlatformLogin = "InteractionType_Request_PlatformLogin";
		public static string Response_PlatformLogin = "InteractionType_Response_PlatformLogin";



		/// <summary>
		/// 由端向插件发送, 用于 分字符串
		/// </summary>
		public static string Request_Share = "InteractionType_Request_Share";
		/// <summary>
		/// 响应 分享消息
		/// </summary>
		public static string Response_Share = "InteractionType_Response_Share";
		/// <summary>
		/// 插件推送分享消息: 接收到微信分享消息
		/// </summary>
		public static string Push_Share = "InteractionType_Push_Share";
	}

	[Serializable]
    public class Push_SDKStart{
        public long Code;
    }

    /// <summary>
	/// 初始化请求
	/// </summary>
	[Serializable]
    public class Request_Initialize{
        public bool TestMode;
        public string Uri;
        public string AppKey;
        public string AppSecret;

		/// <summary>
		/// Unity Ads游戏Id
		/// </summary>
		public string GameId;
    }
    [Serializable]
    public class Response_Initialize{
        public long Code;
        public bool ContainVirtualKeyboard;
    }


   [Serializable]
    public class Request_PlatformLogin{
        public string Platform;
    }
    [Serializable]
    public class Response_PlatformLogin{
        public long Code;
        public string Platform;
        public string UserId;
        public string Token;
        public string NickName;
        public string Head;
    }


    /// <summary>
	/// 请求分享
	/// </summary>
	[Serializable]
	public class Request_Share{
        public string Platform;
        public string Title;
        public string Content;
        public string Cover;
        public string Url;
    }

    /// <summary>
	/// 响应分享结果
	/// </summary>
	[Serializable]
    public class Response_Share
    {
        public long Code;
    }

    /// <summary>
	/// 推送分享消息
	/// </summary>
	[Serializable]
    public class Push_Share
    {
        public long Code;
        public string RoomId;
    }


    /// <summary>
	/// 各类代码对应表述, 前端要知道所有消息的含义
	/// </summary>
    public class InteractionCode
    {
        public static long _0 = 0;
        public static long _10001 = 10001;

		private static InteractionCode Inst{ get; set; }

        private Dictionary<long, string> AllCode = new Dictionary<long, string>();
		public InteractionCode() { }

        /// <summary>
        /// Fills the table on the first call from the values _0 and _10001 have at that moment,
        /// then looks up the code. Code2Desc(10001) returns the login-failure text, while
        /// Code2Desc(5) throws because the table holds only those two keys.
        /// </summary>
        public static string Code2Desc(long code)
        {
            if(Inst == null){
                Inst = new InteractionCode();
                Inst.AllCode.Add(_0, "正常");
                Inst.AllCode.Add(_10001, "登录失败");
            }

            if(Inst.AllCode.ContainsKey(code))
                return Inst.AllCode[code];
            else
                throw new Exception(string.Format("There is no desc about code: {0}", code));
        }

        /// <summary>
        /// Compares the code with _0 directly rather than using the table, so it never throws;
        /// 10001 and every other nonzero code count as failure.
        /// </summary>
        public static bool Succeed(long code)
        {
            return code == _0;
        }
       
    }

    public class IOSHelper{
        public IOSHelper(){}
    }
}
