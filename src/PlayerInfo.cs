/*
 * Serializable record of a player's id, display name and head image URL.
 */
using System;

[Serializable]
public class PlayerInfo
{

    public string userId;
    public string name;
    public string headUrl;
}
