/*
 * Static Unity Ads facade whose IsReady always warns and returns false, so ShowAds only logs that
 * the placement is not ready. InitAds creates the three AdsType listeners once, guarded by
 * HasInit, and warns on every call. OnFinished, OnSkipped and OnFailed stay null until InitAds has
 * run.
 */
using UnityEngine;

namespace IxvaTra
{
	public sealed class UnityAdsHelper
	{
		public static Listener<AdsType> OnFinished { get; private set; }

		public static Listener<AdsType> OnSkipped { get; private set; }

		public static Listener<AdsType> OnFailed { get; private set; }

		public static string GameId { get; set; }



		private static bool HasInit { get; set; }

		private static string CurrentPlacementId { get; set; }

		public UnityAdsHelper()
		{

		}

		/// <summary>
		/// 广告是否可用
		/// </summary>
		/// <returns><c>true</c> if this instance is ready; otherwise, <c>false</c>.</returns>
		public static bool IsReady(string placementId = null)
		{
            Debug.LogWarning("Unity Ads does not opened!");
            return false;
		}


		/// <summary>
		/// 显示广告
		/// </summary>
		public static void ShowAds(string placementId = null)
		{
			if (IsReady(placementId))
			{
				Debug.LogWarning("Unity Ads does not opened!");
			}
			else
			{
				Debug.Log(placementId + " is not ready.");
			}
		}


		public static void InitAds(string gameId = null)
		{
			if (!HasInit)
			{
				OnFinished = new Listener<AdsType>();
				OnSkipped = new Listener<AdsType>();
				OnFailed = new Listener<AdsType>();

				HasInit = true;
			}
            Debug.LogWarning("Unity Ads does not opened!");
		}


    }
}
