using System;
/// <summary>
/// Score increase for a given user, sent over the network.
/// </summary>
[Serializable]
/// <summary>
/// 加分
/// </summary>
public class PlusScore
{
    //谁
    public string userId;
    //加多少分
    public int needPlus;
}
