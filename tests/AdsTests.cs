/*
 * Two xUnit tests lay LoadingScene, run game time through EngineLoop and then call the ad code
 * directly, each ending by checking that Errors stayed empty. The first checks that when no
 * rewarded video has loaded, no placement reports or shows one and no completion is counted. The
 * second checks the spot ad sprites loaded from images written under DataPath.
 */
using System.Collections.Generic;
using System.IO;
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
		// This precondition makes sure that the later false results come from no video having
		// loaded, not from ads being turned off for this player.
		Assert.True(ads.CheckIfAdsToBeServed());
		int completed = 0;
		System.Action onCompleted = () => completed++;
		AdMobController.OnAdVideoCompleted += onCompleted;

		bool availableAnywhere = ads.IsAdAvailable(AdMobController.AdPlacement.Rescue)
			|| ads.IsAdAvailable(AdMobController.AdPlacement.LifeScreen)
			|| ads.IsAdAvailable(AdMobController.AdPlacement.BoostScreen);
		// The single | evaluates both ShowRewardedVideo calls even if the first returns true.
		bool shown = ads.ShowRewardedVideo(AdMobController.AdPlacement.Rescue)
			| ads.ShowRewardedVideo(AdMobController.AdPlacement.BoostScreen);
		// Pausing, resuming and running one more second gives any completion event raised on the
		// return from a video time to reach the counter.
		EngineLoop.SendApplicationPause(true);
		EngineLoop.SendApplicationPause(false);
		EngineLoop.RunSeconds(1f);
		// The handler is static, so it is removed before the asserts; otherwise a failing assert
		// would leave it attached for later tests.
		AdMobController.OnAdVideoCompleted -= onCompleted;

		Assert.False(availableAnywhere);
		Assert.False(shown);
		Assert.Equal(0, completed);
		Assert.Equal(0, ads.GetTotalAdsShown());
		Assert.Empty(Errors);
	}

	[Fact]
	public void SavedSpotAdsKeepTheirGamesWhenOneImageIsStillToDownload()
	{
		// Offline, with two games' spot ads saved and three of their four images downloaded.
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(3f);
		UserProfile.instance.AddDataToSpotAdXML(new List<OtherGamesBanner>
		{
			new OtherGamesBanner { ID = 1, GameName = "GameA", IconName = "GameA_icon.png", BannerName = "GameA_banner.png" },
			new OtherGamesBanner { ID = 2, GameName = "GameB", IconName = "GameB_icon.png", BannerName = "GameB_banner.png" }
		});
		string banners = Path.Combine(DataPath, "Banners");
		Directory.CreateDirectory(banners);
		// GameB_icon.png is not written, so one of the four images counted on the next line is
		// still to download.
		foreach (string name in new[] { "GameA_icon.png", "GameA_banner.png", "GameB_banner.png" })
			File.WriteAllBytes(Path.Combine(banners, name), new Texture2D(4, 2).EncodeToPNG());
		DataBaseManager.Instance.numberOfImagesToDownload = 4;

		CrossPromotionBannerManager.Instance.LoadSpotAdSprites("Banners");

		Assert.Equal(new[] { "GameA", "GameB" }, UserProfile.SpotAdPriorityList.ConvertAll(g => g.GameName));
		List<SpotAdIconAndBanner> sprites = CrossPromotionBannerManager.Instance.spotAdSpriteList;
		// Each asserted entry holds exactly one image; GameB's icon entry is not checked.
		Assert.Single(sprites.Find(s => s.GameName == "GameA" && s.ImageType == "Icon").ImageList);
		Assert.Single(sprites.Find(s => s.GameName == "GameA" && s.ImageType == "Banner").ImageList);
		Assert.Single(sprites.Find(s => s.GameName == "GameB" && s.ImageType == "Banner").ImageList);
		Assert.Empty(Errors);
	}
}
