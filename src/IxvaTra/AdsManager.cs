/*
 * Gives the game one static entry point for ads. Initialize sets up the Unity Ads and Google
 * helpers from AdsConfig, and the Play methods show a banner, an interstitial, or a short or
 * rewarded video, then report back through the caller's onClose action. Banners and interstitials
 * share GoogleAdsHelper's three listeners, so each kind subscribes its own handler, filters on
 * AdsType and unsubscribes after the first matching event. Videos do the same on UnityAdsHelper's
 * listeners with a per-call lambda. Initialize must run before any banner or interstitial call,
 * since GoogleAdsHelper.Init creates the listeners those calls subscribe to.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Util.Unity;

namespace IxvaTra {
    public static class AdsManager {
        /// <summary>
        /// Defaults to false, so ads stay off until a caller sets it; it is checked by each Play
        /// method and readiness query, not by Initialize.
        /// </summary>
        public static bool Enable { get; set; }
        
        /// <summary>
        /// Holds only the latest caller's onClose; a new PlayInterstitial overwrites it, so an
        /// earlier caller is no longer notified.
        /// </summary>
        static Action InterstitialCallback;
        
        static Action BannerCallback;
        
        public static void Initialize() {
            Debug.Log("AdsManager.Awake");
            UnityAdsHelper.InitAds(AdsConfig.UnityAd_GameId);
            GoogleAdsHelper.Init(AdsConfig.GoogleAd_GameId, AdsConfig.GoogleAd_BannerID, AdsConfig.GoogleAd_InterstitialID);
        }
        
        public static void Close() {
        }
        
#region Banner Ads
        /// <summary>
        /// Stops any current banner first, so the old view and handler are dropped before the new
        /// callback is stored; when disabled it returns without calling onClose, unlike the other
        /// Play methods.
        /// </summary>
        public static void PlayBanner(BannerPosition position, Action onClose) {
            if (!Enable) {
                return;
            }
            
            
            BannerStop();
            BannerCallback = onClose;
            BannerStart(position);
        }
        
        /// <summary>
        /// Same steps as the BannerPosition overload; a point such as (0, 100) is used as pixels,
        /// while (-1, 100) falls back to the helper's last anchored position.
        /// </summary>
        public static void PlayBanner(Vector2 position, Action onClose) {
            if (!Enable) {
                return;
            }
            
            BannerStop();
            BannerCallback = onClose;
            BannerStart(position);
        }
        
        /// <summary>
        /// Only destroys the view; the OnBanner handler and BannerCallback stay in place until the
        /// next PlayBanner or banner event.
        /// </summary>
        public static void StopBanner() {
            GoogleAdsHelper.HideBanner();
        }
        
        /// <summary>
        /// True only after the current view has loaded; the helper clears it on a new show, a close
        /// or a hide.
        /// </summary>
        public static bool BannerHasReady() {
            return Enable? GoogleAdsHelper.BannerIsReady(): false;
        }
        
        /// <returns>The <see cref="UnityEngine.Vector2"/> of the _BannerView size.</returns>
        public static Vector2 GetBannerSize() {
            // Returns Vector2.zero when no banner view exists, for example after StopBanner.
            return GoogleAdsHelper.GetBannerSize();
        }
        
        /// <summary>
        /// The helper builds, loads and shows the banner at this position when both coordinates
        /// are non-negative.
        /// </summary>
        static void BannerStart(Vector2 position) {
            GoogleAdsHelper.OnFailed.AddListener(OnBanner);
            GoogleAdsHelper.OnFinished.AddListener(OnBanner);
            GoogleAdsHelper.OnSkipped.AddListener(OnBanner);
            
            GoogleAdsHelper.ShowBanner(position);
        }
        
        /// <summary>
        /// The cast maps by underlying value, so BannerPosition must keep the same numbering as
        /// AdPosition.
        /// </summary>
        static void BannerStart(BannerPosition position) {
            GoogleAdsHelper.OnFailed.AddListener(OnBanner);
            GoogleAdsHelper.OnFinished.AddListener(OnBanner);
            GoogleAdsHelper.OnSkipped.AddListener(OnBanner);
            
            GoogleAdsHelper.ShowBanner((GoogleMobileAds.Api.AdPosition) position);
        }
        
        /// <summary>
        /// Removing the handler here is what lets BannerStart add it again without registering it
        /// twice and running onClose twice.
        /// </summary>
        static void BannerStop() {
                GoogleAdsHelper.OnFailed.RemoveListener(OnBanner);
                GoogleAdsHelper.OnFinished.RemoveListener(OnBanner);
                GoogleAdsHelper.OnSkipped.RemoveListener(OnBanner);
                
                GoogleAdsHelper.HideBanner();
        }
        
        /// <summary>
        /// Runs for every event on the shared listeners, so interstitial events must be ignored
        /// here; the callback runs first, then BannerStop unsubscribes and destroys the view.
        /// </summary>
        static void OnBanner(AdsType adsType) {
            if (adsType != AdsType.Banner) {
                return;
            }
            if (BannerCallback != null) {
                BannerCallback();
            }
            
            BannerStop();
        }
#endregion
        
#region Interstitial Ads
        /// <summary>
        /// A disabled manager still calls onClose at once, so a caller waiting on it can carry on.
        /// </summary>
        public static void PlayInterstitial(Action onClose) {
            if (!Enable) {
                if (onClose != null) {
                    onClose();
                }
                return;
            }
            
            InterstitialStop();
            InterstitialCallback = onClose;
            InterstitialStart();
        }
        
        /// <summary>
        /// Filtering on Interstitiwis keeps a banner failure from ending the interstitial wait; the
        /// handler unsubscribes after the callback, so each PlayInterstitial is answered at most
        /// once.
        /// </summary>
        static void OnInterstitial(AdsType adsType) {
            if (adsType != AdsType.Interstitiwis) {
                return;
            }
            if (InterstitialCallback != null) {
                InterstitialCallback();
            }
            
            InterstitialStop();
        }
        
        /// <summary>
        /// Subscribes before showing, so the close event is received; if the ad is not loaded, the
        /// helper only logs and raises no event.
        /// </summary>
        static void InterstitialStart() {
            GoogleAdsHelper.OnFailed.AddListener(OnInterstitial);
            GoogleAdsHelper.OnFinished.AddListener(OnInterstitial);
            GoogleAdsHelper.OnSkipped.AddListener(OnInterstitial);
            
            GoogleAdsHelper.ShowInterstitial();
        }
        
        /// <summary>
        /// Nothing is hidden here, since the helper itself destroys and reloads the interstitial
        /// after each close.
        /// </summary>
        static void InterstitialStop() {
            GoogleAdsHelper.OnFailed.RemoveListener(OnInterstitial);
            GoogleAdsHelper.OnFinished.RemoveListener(OnInterstitial);
            GoogleAdsHelper.OnSkipped.RemoveListener(OnInterstitial);
        }
        
        public static bool InterstitialHasReady() {
            return Enable? GoogleAdsHelper.InterstitialIsReady(): false;
        }
#endregion
        
        public static void PlayShortVideo(Action onClose) {
            if (!Enable) {
                if (onClose != null) {
                    onClose();
                }
                return;
            }
            
            if (ShortVideoHasReady()) {
                // Failure, finish and skip all run onClose once, then clear the listeners, so this
                // lambda cannot fire for a later ad.
                UnityAction<AdsType> OnVideo = (AdsType adsType) => {
                    if (onClose != null) {
                        onClose();
                    }
                    
                    UnityAdsHelper.OnFailed.RemoveAllListeners();
                    UnityAdsHelper.OnFinished.RemoveAllListeners();
                    UnityAdsHelper.OnSkipped.RemoveAllListeners();
                };
                
                // RemoveAllListeners drops every subscriber on these events, not just an earlier
                // OnVideo.
                UnityAdsHelper.OnFailed.RemoveAllListeners();
                UnityAdsHelper.OnFinished.RemoveAllListeners();
                UnityAdsHelper.OnSkipped.RemoveAllListeners();
                UnityAdsHelper.OnFailed.AddListener(OnVideo);
                UnityAdsHelper.OnFinished.AddListener(OnVideo);
                UnityAdsHelper.OnSkipped.AddListener(OnVideo);
                
                UnityAdsHelper.ShowAds(AdsConfig.UnityAd_PlacementId);
            } else {
                if (onClose != null) {
                    onClose();
                }
            }
        }
        
        public static bool ShortVideoHasReady() {
            return Enable? UnityAdsHelper.IsReady(AdsConfig.UnityAd_PlacementId) : false;
        }
        
        /// <summary>
        /// Same flow as PlayShortVideo, but it uses the rewarded placement id.
        /// </summary>
        public static void PlayLongVideo(Action onClose) {
            if (!Enable) {
                if (onClose != null) {
                    onClose();
                }
                return;
            }
            
            if (LongVideoHasReady()) {
                UnityAction<AdsType> OnVideo = (AdsType adsType) => {
                    if (onClose != null) {
                        onClose();
                    }
                    
                    UnityAdsHelper.OnFailed.RemoveAllListeners();
                    UnityAdsHelper.OnFinished.RemoveAllListeners();
                    UnityAdsHelper.OnSkipped.RemoveAllListeners();
                };
                
                UnityAdsHelper.OnFailed.RemoveAllListeners();
                UnityAdsHelper.OnFinished.RemoveAllListeners();
                UnityAdsHelper.OnSkipped.RemoveAllListeners();
                UnityAdsHelper.OnFailed.AddListener(OnVideo);
                UnityAdsHelper.OnFinished.AddListener(OnVideo);
                UnityAdsHelper.OnSkipped.AddListener(OnVideo);
                
                UnityAdsHelper.ShowAds(AdsConfig.UnityAd_RewardPlacementId);
            } else {
                if (onClose != null) {
                    onClose();
                }
            }
        }
        
        public static bool LongVideoHasReady() {
            return Enable? UnityAdsHelper.IsReady(AdsConfig.UnityAd_RewardPlacementId) : false;
        }
        
        public static void Query() {
        }
    }
}
