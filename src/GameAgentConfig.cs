// 游戏统计项
public sealed class GameAgentConfig
{
    /// <summary>
    /// 事件: 统计，登录次数
    /// 参数: 平台
    /// </summary>
    public const string _100001 = "100001";

    /// <summary>
    /// 事件: 统计, 创建房间次数
    /// 参数: null
    /// </summary>
    public const string _200001 = "200001";

    /// <summary>
    /// 事件: 统计, 多人游戏总次数
    /// 参数: null
    /// </summary>
    public const string _200002 = "200002";

    /// <summary>
    /// 事件: 统计, 创建房间的使用率
    /// 参数: 使用率
    /// </summary>
    public const string _200003 = "200003";

    /// <summary>
    /// 事件: 统计, 加入房间方式
    /// 参数: 受邀加入/自主加入
    /// </summary>
    public const string _200004 = "200004";

    /// <summary>
    /// 事件: 统计, 单人游戏的次数
    /// 参数: null
    /// </summary>
    public const string _200005 = "200005";

    /// <summary>
    /// 事件: 统计, 每局人数分布
    /// 参数: 人数
    /// </summary>
    public const string _200006 = "200006";

    /// <summary>
    /// 事件: 统计, 分享次数
    /// 参数: 次数
    /// </summary>
    public const string _200007 = "200007";

    /// <summary>
    /// 事件: 统计, 房间的游戏次数
    /// 参数: 局数（1, 2-3, 4-6, 7-10,11-15,15以上）
    /// </summary>
    public const string _200008 = "200008";

    /// <summary>
    /// Unlike its neighbours this id carries no description of what it counts.
    /// </summary>
    public const string _200009 = "200009";

    /// <summary>
    /// 事件: 统计, 复活界面显示次数
    /// 参数: null
    /// </summary>
    public const string _200011 = "200011";

    /// <summary>
    /// 事件: 统计, 复活按钮点击次数
    /// 参数: null
    /// </summary>
    public const string _200010 = "200010";

    /// <summary>
    /// 事件: 统计, 分享成绩功能的使用率
    /// 参数: null
    /// </summary>
    public const string _200012 = "200012";

    /// <summary>
    /// 事件: 统计, 多人结算界面显示次数
    /// 参数: null
    /// </summary>
    public const string _200013 = "200013";
}
