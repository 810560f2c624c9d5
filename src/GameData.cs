/*
 * Holds the local player's room and connection state. The Player-taking constructor marks the
 * session connected, resets the player's over flag and status through Init, and starts an empty
 * list of other players.
 */
using System.Collections.Generic;

public class GameData
{
    #region Param                
    /// <summary>
    /// Leaves Self and Other null, so Init does nothing until Self exists.
    /// </summary>
    public GameData() { }
    public GameData(Player _self)
    {
        this.IsConnect = true;
        this.Self = _self;
        this.Init();

        Other = new List<Player>();
    }
    /// <summary>
    /// Resets only Self, to not over and status 0; other players are left as they are.
    /// </summary>
    public void Init()
    {
        if (this.Self != null)
        {
            this.Self.IsOver = false;
            this.Self.Status = 0;
        }
    }

    /// <summary>
    /// 在游戏中服务器断开与主控制游戏的连接
    /// </summary>
    public bool IsConnect
    {
        get;
        private set;
    }
    /// <summary>
    /// 房主是否在服务器进行登录
    /// </summary>
    public bool IsHomeOwner {
        get;
        set;
    }

    /// <summary>
    /// 创建房间是否发生异常
    /// </summary>
    public bool IsCreatRoomDo {
        get;
        set;
    }

    /// <summary>
    /// 加入房间是否发送异常
    /// </summary>
    public bool IsJoinRoomDo {
        get;
        set;
    }
    public Player Self
    {
        get;
        private set;
    }
    public List<Player> Other
    {
        get;
        set;
    }
    /// <summary>
    /// 房间号
    /// </summary>
    public string RoomerID { get; set; }
    /// <summary>
    /// 房间状态
    /// </summary>
    public int RoomStatus { get; set; }
    #endregion




}
