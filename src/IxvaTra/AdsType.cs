namespace IxvaTra
{
    public enum AdsType
    {
        Banner,
        Interstitiwis,
    }

    /// <summary>
    /// Numbered as GoogleMobileAds.Api.AdPosition, since AdsManager casts one to the other.
    /// </summary>
    public enum BannerPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6,
    }
}
