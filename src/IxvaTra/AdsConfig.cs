/*
 * Holds ad identifiers for Unity Ads and Google ads as static strings that stay null until
 * assigned.
 */
using IxvaTra.Network;
using UnityEngine;

namespace IxvaTra
{
    /// <summary>
    /// Every member is static, so each value is shared across the whole app.
    /// </summary>
    public sealed class AdsConfig
    {
        public static string UnityAd_PlacementId
        {
            get;
            set;
        }

        public static string UnityAd_RewardPlacementId
        {
            get;
            set;
        }

        public static string UnityAd_GameId
        {
            get;
            set;
        }

        public static string GoogleAd_GameId
        {
            get;
            set;
        }

        public static string GoogleAd_BannerID
        {
            get;
            set;
        }

        public static string GoogleAd_InterstitialID
        {
            get;
            set;
        }
    }
}
