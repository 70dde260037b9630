using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
	[Fact]
	public void NoRewardedVideoLoadsSoWatchingOneGrantsNothing()
	{
		// An adult player online, past the server's level threshold for ads.
		PlayerPrefs.SetInt("userage", 20);
		PlayerPrefs.SetInt("AdLastUnlockedLevel", 0);
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(12f);
		AdMobController ads = AdMobController.Instance;
		Assert.True(ads.CheckIfAdsToBeServed());
		int completed = 0;
		System.Action onCompleted = () => completed++;
		AdMobController.OnAdVideoCompleted += onCompleted;

		bool availableAnywhere = ads.IsAdAvailable(AdMobController.AdPlacement.Rescue)
			|| ads.IsAdAvailable(AdMobController.AdPlacement.LifeScreen)
			|| ads.IsAdAvailable(AdMobController.AdPlacement.BoostScreen);
		bool shown = ads.ShowRewardedVideo(AdMobController.AdPlacement.Rescue)
			| ads.ShowRewardedVideo(AdMobController.AdPlacement.BoostScreen);
		EngineLoop.SendApplicationPause(true);
		EngineLoop.SendApplicationPause(false);
		EngineLoop.RunSeconds(1f);
		AdMobController.OnAdVideoCompleted -= onCompleted;

		Assert.False(availableAnywhere);
		Assert.False(shown);
		Assert.Equal(0, completed);
		Assert.Equal(0, ads.GetTotalAdsShown());
		Assert.Empty(Errors);
	}
}
