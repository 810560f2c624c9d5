namespace IxvaTra
{
    /// <summary>
    /// Sign-in platform names sent to the native side in Request_PlatformLogin.Platform.
    /// </summary>
    public static class PlatformType
    {
        public const string WeiXin = "WeiXin";
        public const string QQ = "QQ";
        public const string XinLangWeiBo = "XinLangWeiBo";
        public const string Unknow = "Unknow";
    }
}
