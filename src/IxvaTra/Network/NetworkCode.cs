/*
 * Maps numeric server result codes to readable descriptions and tests whether a code means
 * success. The public static fields hold the code values so callers can compare against names
 * instead of raw numbers. The description table is built lazily: the first Code2Desc call creates
 * a private instance and fills its dictionary, and later calls reuse it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxvaTra.Network
{
    public sealed class NetworkCode
    {
        /// <summary>
        /// Filled once, on the instance that Code2Desc creates. Each code may appear only once,
        /// since Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<long, string> AllCode = new Dictionary<long, string>();

        public static long _0 = 0;
        public static long _500 = 500;
        public static long _422 = 422;
        public static long _423 = 423;
        public static long _424 = 424;
        public static long _425 = 425;
        public static long _426 = 426;
        public static long _427 = 427;
        public static long _428 = 428;
        public static long _429 = 429;
        public static long _430 = 430;
        public static long _431 = 431;
        public static long _432 = 432;
        public static long _433 = 433;
        public static long _434 = 434;
        public static long _2041 = 2041;
        public static long _4031 = 4031;
        public static long _4032 = 4032;
        public static long _4033 = 4033;
        public static long _4034 = 4034;
        public static long _4035 = 4035;
        public static long _4036 = 4036;
        public static long _4037 = 4037;
        public static long _701 = 701;
        public static long _702 = 702;
        public static long _801 = 801;

        private static NetworkCode Inst { get; set; }
        /// <summary>
        /// A code missing from the table throws an Exception naming the code instead of returning a
        /// default. For example, Code2Desc(422) returns its entry, while Code2Desc(999) throws.
        /// </summary>
        public static string Code2Desc(long code)
        {
            if (Inst == null)
            {
                Inst = new NetworkCode();

                Inst.AllCode.Add(_0, "正常");
                Inst.AllCode.Add(_500, "服务器错误");
                Inst.AllCode.Add(_422, "参数错误");
                Inst.AllCode.Add(_423, "token验证不通过");
                Inst.AllCode.Add(_424, "房间人已满");
                Inst.AllCode.Add(_425, "房间不存在");
                Inst.AllCode.Add(_426, "不在房间中，无法重新加入");
                Inst.AllCode.Add(_427, "没有正在参与的房间");
                Inst.AllCode.Add(_428, "加入密码房间，密码不正确");
                Inst.AllCode.Add(_429, "不能加入其它游戏创建的房间");
                Inst.AllCode.Add(_430, "改openId已经被其他用户绑定");
                Inst.AllCode.Add(_431, "不能重复加入房");
                Inst.AllCode.Add(_432, "更新用户资料失败，请确认userId跟token正确");
                Inst.AllCode.Add(_433, "第三方登录，找不到appKey对应的游戏");
                Inst.AllCode.Add(_434, "第三方登录，用户已存在，但是用户的gameId，不属于所传appKey");
                Inst.AllCode.Add(_2041, "没有正在进行中的游戏");
                Inst.AllCode.Add(_4031, "不是房主，没有权限停止加人");
                Inst.AllCode.Add(_4032, "不能踢自己");
                Inst.AllCode.Add(_4033, "你不是房主，没有权限踢人");
                Inst.AllCode.Add(_4034, "该用户不属于连接所属的appKey");
                Inst.AllCode.Add(_4035, "不是房主，没有权限重启加人");
                Inst.AllCode.Add(_4036, "房间人已满，无法再加人");
                Inst.AllCode.Add(_4037, "你不是房主，没有权限结束房间");
                Inst.AllCode.Add(_701, "没有登录，链接断开");
                Inst.AllCode.Add(_702, "你被房主踢出房间");
                Inst.AllCode.Add(_801, "发送消息的对象不存在或者没登录");
            }

            if (Inst.AllCode.ContainsKey(code))
            {
                return Inst.AllCode[code];
            }
            else
            {
                throw new Exception(string.Format("There is no desc about code: {0}", code));
            }
        }

        /// <summary>
        /// Only 0 is success; every other value, including all listed codes, is a failure.
        /// </summary>
        public static bool Succeed(long code)
        {
            return code == 0;
        }
    }
}
