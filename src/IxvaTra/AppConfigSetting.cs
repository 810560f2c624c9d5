/*
 * Plain data classes for app settings: a store id, an ads section and a _Umeng section.
 */
using UnityEngine.Events;

namespace IxvaTra
{
    public class Unity
    {
        public string Id_IOS { get; set; }
        public string Id_ANDROID { get; set; }
        public string PlacementId { get; set; }
        public string RewardPlacementId { get; set; }
    }

    public class Google
    {
        public string Id_IOS { get; set; }
        public string BannerID_IOS { get; set; }
        public string InterstitialID_IOS { get; set; }
        public string Id_ANDROID { get; set; }
        public string BannerID_ANDROID { get; set; }
        public string InterstitialID_ANDROID { get; set; }
    }

    /// <summary>
    /// Root settings object; Ads and Umeng stay null until set.
    /// </summary>
    public class AppConfigSetting
    {
        public string AppStoreID { get; set; }
        public Ads Ads { get; set; }
        public _Umeng Umeng { get; set; }
    }

    /// <summary>
    /// Enable switches ads on or off; Unity and Google carry separate iOS and Android ids.
    /// </summary>
    public class Ads
    {
        /// <summary>
        /// 广告功能是否启用
        /// </summary>
        public bool Enable { get; set; }
        public Unity Unity { get; set; }
        public Google Google { get; set; }
    }

    /// <summary>
    /// Holds one id per platform.
    /// </summary>
    public class _Umeng
    {
        public string Id_IOS { get; set; }
        public string Id_ANDROID { get; set; }
    }
}
