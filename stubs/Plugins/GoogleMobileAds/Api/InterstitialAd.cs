// Stand-in for the Google Mobile Ads plug-in: an interstitial loads at once; Show opens and closes it.
// As in the plug-in, an interstitial is used once: after Show, LoadAd fails.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        readonly string adUnitId;
        bool loaded;
        bool shown;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("InterstitialAd.LoadAd " + adUnitId);
            if (shown)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Interstitial already shown" });
                }
                return;
            }
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Raises OnAdClosed right after OnAdOpening, before returning, while the plug-in raises
        /// OnAdClosed only once the user dismisses the ad.
        /// </summary>
        public void Show()
        {
            Debug.Log("InterstitialAd.Show " + adUnitId);
            loaded = false;
            shown = true;
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            Debug.Log("InterstitialAd.Destroy " + adUnitId);
            loaded = false;
        }
    }
}
