using UnityEngine;

/// <summary>
/// String keys for NotificationManager; these values, not the field names, are what listeners
/// register under, so two constants must never share a value.
/// </summary>
public class GameAgentEvent
{
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string Initialze = "UmengHelperEvent_Initialze";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// 登录次数的统计
    /// </summary>
    public const string SignIn = "UmengHelperEvent_SignIn";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// 退出登录的统计
    /// @内容 null
    /// </summary>
    public const string SignOff = "UmengHelperEvent_SignOff";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string CreateRoom = "UmengHelperEvent_CreateRoom";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string JoinRoom = "UmengHelperEvent_JoinRoom";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string LeaveRoom = "UmengHelperEvent_LeaveRoom";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string GameStart = "UmengHelperEvent_GameStart";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string GameEnd = "UmengHelperEvent_GameEnd";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string GameTest = "UmengHelperEvent_GameTest";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string GameRestart = "UmengHelperEvent_GamePlayerReborn";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @ShareData
    /// </summary>
    public const string ShareStart = "UmengHelperEvent_ShareStart";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string ShareEnd = "UmengHelperEvent_ShareEnd";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string Invited = "UmengHelperEvent_Invited";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string AdsPanelShow = "UmengHelperEvent_AdsPanelShow";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string AdsPanelDisplayAds = "UmengHelperEvent_AdsPanelDisplayAds";
    /// <summary>
    /// @自定义类型事件，发送统计服务商准备数据需求。
    /// @内容 null
    /// </summary>
    public const string MultipStatisPanelShow = "UmengHelperEvent_MultipStatisPanelShow";
}
