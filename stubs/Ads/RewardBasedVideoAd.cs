// Stand-in for the Google Mobile Ads Unity plugin's RewardBasedVideoAd (GoogleMobileAds.Api): no ad
// ever loads. LoadAd raises OnAdFailedToLoad on a later frame; IsLoaded is false, so Show shows
// nothing and OnAdRewarded, OnAdLoaded and OnAdClosed are never raised.
using System;
using StandIns;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			SdkCallbacks.Post(() =>
			{
				if (OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
			});
		}

		public bool IsLoaded()
		{
			return false;
		}

		public void Show()
		{
		}
	}

	public class Reward : EventArgs
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}
}
