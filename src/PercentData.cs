/*
 * Payloads for ShareStart and for the room-creation-rate response.
 */
using System;
using LitJson;

[Serializable]
public class ShareData
{
    public ShareType type;
}

[Serializable]
public class PercentData
{
    public long status;
    public string per;
}
