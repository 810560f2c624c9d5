/*
 * Wraps the Google Mobile Ads banner and interstitial objects behind static methods and reports
 * each ad's outcome as an AdsType through three listeners that all callers share. Init creates
 * those listeners, stores the ids and schedules the first interstitial load, so it must run before
 * the listeners are used. A banner is rebuilt on every ShowBanner call and shown as soon as it
 * loads. The interstitial is loaded in advance and shown on request, then destroyed on close and
 * reloaded after a timer delay. HasReceiveBanner and the interstitial's loaded state drive the two
 * readiness queries.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;

namespace IxvaTra {
    public class GoogleAdsHelper {
        public static Listener<AdsType> OnFinished { get; private set; }
        
        /// <summary>
        /// Created in Init but never invoked in this class; callers subscribe to it alongside the
        /// other two.
        /// </summary>
        public static Listener<AdsType> OnSkipped { get; private set; }
        
        public static Listener<AdsType> OnFailed { get; private set; }
        
        private static BannerView _BannerView;
        private static InterstitialAd _Interstitial;
        
        private static string AppId;
        private static string BannerId;
        private static string InterstitiwisID;
        /// <summary>
        /// Anchored position that LoadBanner uses whenever BannerUserDefinePos has a negative
        /// coordinate.
        /// </summary>
        private static AdPosition BannerPos;
        /// <summary>
        /// (-1, -1) marks "no pixel position"; a negative x or y on its own also selects BannerPos.
        /// </summary>
        private static Vector2 BannerUserDefinePos;
        
        /// <summary>
        /// Set true only in the banner's OnAdLoaded handler; cleared by ShowBanner, the close
        /// handler and HideBanner.
        /// </summary>
        private static bool HasReceiveBanner;
        
        public static void Init(string appId, string bannerId, string interstitiwisID){
            OnFinished = new Listener<AdsType>();
            OnSkipped = new Listener<AdsType>();
            OnFailed = new Listener<AdsType>();

            AppId = appId;
            BannerId = bannerId;
            InterstitiwisID = interstitiwisID;
            
            BannerUserDefinePos = new Vector2(-1, -1);
            MobileAds.Initialize(AppId);
            // The first interstitial load goes through the timer rather than loading directly, so
            // it starts after the delay.
            DelayToLoadInterstitial();
        }
        
        public static void ShowBanner(Vector2 position) {
            BannerUserDefinePos = position;
            // Cleared before loading, since the new view has not received an ad yet.
            HasReceiveBanner = false;
            LoadBanner();
        }
        
        public static bool BannerIsReady(){
            return HasReceiveBanner;
        }
        
        /// <summary>
        /// Builds a new view on each call and attaches every handler before LoadAd; for example,
        /// (20, 40) places the banner at x=20, y=40, while (20, -1) uses BannerPos.
        /// </summary>
        private static void LoadBanner() {
            if (BannerUserDefinePos.x >= 0 && BannerUserDefinePos.y >= 0) {
                _BannerView = new BannerView(BannerId, AdSize.Banner, (int) BannerUserDefinePos.x, (int) BannerUserDefinePos.y);
            } else {
                _BannerView = new BannerView(BannerId, AdSize.Banner, BannerPos);
            }
            
            // Called when an ad request has successfully loaded.
            _BannerView.OnAdLoaded += (sender, args) => {
                Debug.Log("Banner, HandleAdLoaded");
                // The banner is shown only once it has loaded, and only then reports ready.
                HasReceiveBanner = true;
                _BannerView.Show();
            };
            // Called when an ad request failed to load.
            _BannerView.OnAdFailedToLoad += (sender, args) => {
                Debug.Log("Banner, HandleFailedToReceiveAd, message: " + args.Message);
                // The null check covers a load started before Init; the failed view stays in place
                // until HideBanner.
                if (OnFailed != null) {
                    OnFailed.Invoke(AdsType.Banner);
                }
            };
            // Called when an ad is shown.
            _BannerView.OnAdOpening += (sender, args) => {
                Debug.Log("Banner, HandleAdOpened");
            };
            // Called when the ad is closed.
            _BannerView.OnAdClosed += (sender, args) =>{
                Debug.Log("Banner, HandleAdClosed");
                
                HasReceiveBanner = false;
                
                if (OnFinished != null) {
                    OnFinished.Invoke(AdsType.Banner);
                }
            };
            // Called when the ad click caused the user to leave the application.
            _BannerView.OnAdLeavingApplication += (sender, args) => {
                Debug.Log("Banner, HandleAdLeavingApplication");
            };
            // Load a banner ad.
            AdRequest request = new AdRequest.Builder().Build();
            _BannerView.LoadAd(request);
        }
        
        /// <summary>
        /// Resets the pixel position to the marker, so this anchored position wins in LoadBanner.
        /// </summary>
        public static void ShowBanner(AdPosition position){
            BannerPos = position;
            BannerUserDefinePos = new Vector2(-1, -1);
            HasReceiveBanner = false;
            LoadBanner();
        }
        
        public static void HideBanner() {
            // With no view this does nothing, so a repeated call leaves the state unchanged.
            if (_BannerView != null) {
                _BannerView.Destroy();
                _BannerView = null;
                
                HasReceiveBanner = false;
            }
        }
        
        public static Vector2 GetBannerSize() {
            if (_BannerView != null) {
                // Reads the live view's size in pixels; with no view, for example before
                // ShowBanner or after HideBanner, the result is (0, 0).
                return new Vector2(_BannerView.GetWidthInPixels(), _BannerView.GetHeightInPixels());
            } else {
                return Vector2.zero;
            }
        }
        
        public static void ShowInterstitial(){
           if (_Interstitial != null) {
                // When the ad is not loaded, this only logs, and no listener event is raised on
                // that path.
                if (InterstitialIsReady()) {
                    _Interstitial.Show();
                }
                else{
                    UnityEngine.Debug.Log("Google Interstitial is not ready!");
                }
            }
        }
        
        public static void HideInterstitial(){
            if (_Interstitial != null) {
                _Interstitial.Destroy();
                _Interstitial = null;
            }
        }
        
        public static bool InterstitialIsReady(){
            // False while the object is missing, for example between a close and the delayed
            // reload.
            return _Interstitial != null && _Interstitial.IsLoaded();
        }
        
        public static void ShowVideo(){
        }
        
        public static void HideVideo(){
        }

        static void InitInterstitial(string interstitiwisID) {
            InterstitiwisID = interstitiwisID;

            // Replaces _Interstitial with a fresh object and wires its handlers; a load still has
            // to be requested afterwards, as LoadInterstitial does.
            _Interstitial = new InterstitialAd(InterstitiwisID);

            // Called when an ad request has successfully loaded.
            _Interstitial.OnAdLoaded += (sender, args) => {
                Debug.Log("Interstitial, HandleAdLoaded");
            };
            // Called when an ad request failed to load.
            _Interstitial.OnAdFailedToLoad += (sender, args) => {
                Debug.Log("Interstitial, HandleFailedToReceiveAd, message: " + args.Message);
                
                // A load failure is reported but schedules no new load; the next load comes from
                // Init or a later close.
                if (OnFailed != null) {
                    OnFailed.Invoke(AdsType.Interstitiwis);
                }
            };
            // Called when an ad is shown.
            _Interstitial.OnAdOpening += (sender, args) => {
                Debug.Log("Interstitial, HandleAdOpened");
            };
            // Called when the ad is closed.
            _Interstitial.OnAdClosed += (sender, args) =>{
                Debug.Log("Interstitial, HandleAdClosed");
                if (OnFinished != null) {
                    OnFinished.Invoke(AdsType.Interstitiwis);
                }
                // An interstitial is used once, so the shown object is destroyed, and
                // LoadInterstitial builds a new one after every close.
                HideInterstitial();
                DelayToLoadInterstitial();
            };
            // Called when the ad click caused the user to leave the application.
            _Interstitial.OnAdLeavingApplication += (sender, args) => {
                Debug.Log("Interstitial, HandleAdLeavingApplication");
            };
        }
        
        static void DelayToLoadInterstitial() {
            // The fixed id lets Contains collapse repeated requests into one pending load; the
            // timer is removed after loading, so the next close can schedule again.
            string timerId = "Timer_GoogleAds_Interstitial";
            if (!Util.Unity.UnityTimerManager.Contains(timerId)) {
                Util.Unity.UnityTimerManager.Get(timerId).Wait(1f,  () => {
                    Debug.Log("Load Interstitial!");
                    LoadInterstitial();
                    Util.Unity.UnityTimerManager.Remove(timerId);
                });
            }
        }
        
        static void LoadInterstitial() {
            // An existing object that has not loaded is asked to load again, a loaded one is left
            // alone, and a missing one is built first.
            if (_Interstitial != null) {
                if (!InterstitialIsReady()) {
                    AdRequest request = new AdRequest.Builder().Build();
                    _Interstitial.LoadAd(request);
                }
            } else {
                InitInterstitial(InterstitiwisID);
                
                AdRequest request = new AdRequest.Builder().Build();
                _Interstitial.LoadAd(request);
            }
        }
    }
}
