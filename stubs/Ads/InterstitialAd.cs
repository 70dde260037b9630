// Stand-in for the Google Mobile Ads Unity plugin's InterstitialAd (GoogleMobileAds.Api): no ad ever
// loads. LoadAd raises OnAdFailedToLoad on a later frame; IsLoaded is false, so Show shows nothing.
using System;
using StandIns;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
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

		public void Destroy()
		{
		}
	}
}
