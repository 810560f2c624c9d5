/// <summary>
/// 供client端使用的接口appKey和server端进行比较，判断是合法连接。
/// </summary>
public sealed class AppConfig
{
    /// <summary>
    /// 测试模式开关
    /// </summary>
    public static bool IsTestMode = false;

    /// <summary>
    /// 服务器地址，用于socket连接
    /// </summary>
    public static string uri
    {
        // Service address used for the socket connection; IsTestMode picks between the test and
        // live hosts.
        get { return System.Environment.GetEnvironmentVariable("APPCONFIG_URI") ?? (IsTestMode ? "ws://test.server.example" : "http://multi.server.example"); }
    }

    public static string appKey
    {
        get { return IsTestMode ? "TEST_APP_KEY" : "APP_KEY"; }
    }

    public static string appSecret
    {
        get { return IsTestMode ? "TEST_APP_SECRET" : "APP_SECRET"; }
    }

    public static string gameId
    {
        get { return IsTestMode ? "TEST_GAME_ID" : "GAME_ID"; }
    }

    /// <summary>
    /// 服务器按地址.http/xhr可用,用于http下载
    /// </summary>
    public static string WebUrl_Head
    {
        // Base address for HTTP downloads; it also follows IsTestMode.
        get
        {
            return System.Environment.GetEnvironmentVariable("APPCONFIG_WEBURL_HEAD") ?? (IsTestMode ? "https://test2.server.example" : "https://gapi.server.example");
        }
    }

    /// <summary>
    /// Unity SDK Ads需要传入的GameId
    /// </summary>
    public static string UnityAd_GameId
    {
        // Ad identifiers are the same whatever IsTestMode is set to.
        get
        {
            return "UNITY_ADS_GAME_ID";
        }
    }

    /// <summary>
    /// Unity SDK Ads需要传入的PlacementId
    /// </summary>
    public static string UnityAd_PlacementId = "video";

    /// <summary>
    /// Unity SDK Ads需要传入的RewardPlacementId
    /// </summary>
    public static string UnityAd_RewardPlacementId = "rewardedVideo";

    /// <summary>
    /// Google SDK 需要传入的GameId
    /// </summary>
    public static string GoogleAd_GameId
    {
        get
        {
            return "GOOGLE_ADS_APP_ID";
        }
    }

    /// <summary>
    /// Google SDK 需要传入的BannerId
    /// </summary>
    public static string GoogleAd_BannerID
    {
        get
        {
            return "GOOGLE_ADS_BANNER_ID";
        }
    }
    /// <summary>
    /// Google SDK 需要传入的InterstitiwisID
    /// </summary>
    public static string GoogleAd_InterstitiwisID
    {
        get
        {
            return "GOOGLE_ADS_INTERSTITIAL_ID";
        }
    }
}
