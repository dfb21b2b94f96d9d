using System;
using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// The game's access to video ads: rewarded placements and interstitials.
	/// Stand-in: ads are a service that is not rebuilt here. No placement or interstitial is ever ready,
	/// so every ad path of the game takes its "no ad" branch.
	/// </summary>
	public static class AdHelper
	{
		public const string DailyPlacementName = "daily_gems";
		public const string SmallPlacementName = "small_gems";
		public const string WatchAdToFinishEvent = "finish_event";

		public const int DailyPlacementReward = 5;
		public const int SmallPlacementReward = 1;
		public const string DailyPlacementRewardCurrency = "gems";
		public const string SmallPlacementRewardCurrency = "gems";

		public static bool RewardedAdsAvailable
		{
			get { return false; }
		}

		public static bool IsPlacementReady(string placementName)
		{
			return false;
		}

		public static bool IsAnyAdReady()
		{
			return IsPlacementReady(DailyPlacementName) || IsPlacementReady(SmallPlacementName) || IsPlacementReady(WatchAdToFinishEvent);
		}

		public static bool IsInstertitialReady()
		{
			return false;
		}

		public static bool ShouldShowInterstitial()
		{
			return false;
		}

		/// <summary>
		/// Shows the ad of a placement; onWatched runs once it was watched to the end. With no ad ready, nothing is shown.
		/// </summary>
		public static void SetupAndShowPlacement(string placementName, Action onWatched = null, bool pollReward = false)
		{
			Debug.LogWarningFormat("[AdHelper]: No ad ready for placement {0}", placementName);
		}

		/// <summary>
		/// Shows an interstitial; onClosed runs when it is gone, or at once when none is ready.
		/// </summary>
		public static void ShowInterstitial(Action onClosed)
		{
			if (onClosed != null)
			{
				onClosed();
			}
		}
	}
}
