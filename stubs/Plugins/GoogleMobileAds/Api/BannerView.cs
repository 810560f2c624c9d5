// Stand-in for the Google Mobile Ads plug-in: a banner loads at once, raising OnAdLoaded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        readonly string adUnitId;
        readonly AdSize size;
        readonly string where;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            where = position.ToString();
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            where = x + "," + y;
        }

        /// <summary>
        /// Raises OnAdLoaded before returning and never OnAdFailedToLoad, while the plug-in raises
        /// one of them only after the request completes.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Debug.Log("BannerView.LoadAd " + adUnitId);
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public void Show()
        {
            Debug.Log("BannerView.Show " + adUnitId + " at " + where);
        }

        public void Destroy()
        {
            Debug.Log("BannerView.Destroy " + adUnitId);
        }

        public float GetWidthInPixels()
        {
            return size.Width;
        }

        public float GetHeightInPixels()
        {
            return size.Height;
        }
    }
}
