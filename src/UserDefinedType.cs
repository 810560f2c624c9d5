using System;
/// <summary>
/// 结构体
/// </summary>
public class UserDefinedType
{
    /// <summary>
    /// 從准备 跳到进行游戏
    /// </summary>
    public const string changeGamePanel = "changeGamePanel";

    /// <summary>
    /// 倒数
    /// </summary>
    public const string timeDown = "timeDown";

    /// <summary>
    /// 开始游戏
    /// </summary>
    public const string startGame = "startGame";

    /// <summary>
    /// 准备
    /// </summary>
    public const string prepareGame = "prepareGame";
    /// <summary>
    /// 敌人位置
    /// </summary>
    public const string enemyPosition = "enemyPosition";
    /// <summary>
    /// 敌人状态
    /// </summary>
    public const string enemyState = "enemyState";
    /// <summary>
    /// 玩家位置
    /// </summary>
    public const string playerPos = "playerPos";
    /// <summary>
    /// 玩家上方法圈圈
    /// </summary>
    public const string playerPlusScore = "playerPlusScore";
    /// <summary>
    /// 玩家死亡
    /// </summary>
    public const string playerOver = "playerOver";
    /// <summary>
    /// 游戏一开始发送昵称和头像
    /// </summary>
    public const string playerInfo = "PlayerInfo";

    /// <summary>
    /// 再来一局
    /// </summary>
    public const string againGame = "againGame";

}

/// <summary>
/// Message type names and payloads exchanged between players in a room.
/// </summary>
[Serializable]
/// <summary>
/// 准备游戏
/// </summary>
public class PrepareGame
{
    //谁发送的准备
    public string UserID;
    //房间的状态
    public string status;
}
//关卡模式
[Serializable]
/// <summary>
/// 关卡敌人状态
/// </summary>
public class AllEnemyState
{
    //速度向量
    public float vy;
    //是否移动
    public bool move;
    //圈圈角度
    public float angle;
}

/// <summary>
/// 关卡圈圈类
/// </summary>
public class Circle
{
    /// <summary>
    /// Runtime handle of one level hoop: its id, root, circle transform and enemy.
    /// </summary>
    public int id;
    public UnityEngine.Transform thisTrans;
    public UnityEngine.Transform thiscircle;
    public Enemy thisEnemy;


    private bool isRotate;
    private bool moving;
    public Circle(int _id, UnityEngine.Transform _thisTrans,
        UnityEngine.Transform _thiscircle, Enemy _thisEnemy)
    {
        id = _id;
        thisTrans = _thisTrans;
        thiscircle = _thiscircle;
        thisEnemy = _thisEnemy;
    }
}
