// Stand-in for the Google Mobile Ads plug-in: ads load at once and raise their events.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize " + appId);
        }
    }
}
