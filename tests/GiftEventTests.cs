using System;
using System.Linq;
using Amazon.DynamoDBv2;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class GiftEventTests : GameTest
{
	/// <summary>A prefab of Resources: a blank object with the component T (inactive unless active).</summary>
	internal static GameObject Prefab<T>(string name, bool active = false) where T : Component
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(active);
		prefab.AddComponent<RectTransform>();
		prefab.AddComponent<T>();
		EngineLoop.SetResource(name, prefab);
		return prefab;
	}

	[Fact]
	public void TheStartPopupDropsTheBoxesOnceAndAWonBoxIsCreditedOnceWhenClaimed()
	{
		MapScreen.SetPrefabs();
		Prefab<LevelGiftEventStart>("LevelGiftEventStart");
		Prefab<LevelGiftEventWinner>("LevelGiftEventWinner");
		foreach (string box in new[] { "Wood", "Silver", "Gold" })
			Prefab<LevelGiftButton>("LevelGiftBox_" + box, true);
		PlayerPrefs.SetInt("userage", 20);
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);
		int totalLevels = UserProfile.TotalLevels;
		UserProfile.SetTotalLevel(UserProfile.EpisodeTotalLevels);
		// The server runs a gift event: boxes after 2, 4 and 6 more won levels.
		AmazonDynamoDBClient.ResetStore();
		DataBaseManager.Instance.Context.SaveAsync(new EpisodeLevelEventDetails { Id = 3, StartDate = Time(-1), EndDate = Time(24),
			Level_CapLimit_1 = "2", Level_CapLimit_2 = "4", Level_CapLimit_3 = "6", Rewards = "Coin_50|Hammer_2|Bomb_3" }, r => { });
		EngineLoop.RunFrames(2);
		DataBaseManager.Instance.GetEpisodeLevelEventDetails();
		EngineLoop.RunFrames(3);

		// The map shows the start popup; closing it drops the boxes on the nodes after their levels.
		StackManager.Instance.SpawnUIScreen("EpisodeScreen", true, 1f, true);
		EngineLoop.RunSeconds(5f);
		Assert.Equal("LevelGiftEventStart", StackManager.Instance.PeekScreen().name);
		StackManager.Instance.PeekScreen().GetComponent<LevelGiftEventStart>().OnClosePressed(null);
		EngineLoop.RunSeconds(6f);
		Transform levels = EpisodeScreenManager.instance._container_episodeLevel;
		Assert.Equal(new[] { 3, 5, 7 }, Enumerable.Range(1, 30).Where(l => levels.Find("Level-" + l).GetComponentInChildren<LevelGiftButton>() != null));
		Assert.Equal("EpisodeScreen", StackManager.Instance.PeekScreen().name);

		// Level 2 is won: the map's next popup is the winner's; claiming it credits the wood box.
		UserProfile.SetLastUnlokedLevel(3);
		EngineLoop.RunFrames(2);
		EpisodeScreenManager.instance.CheckForTournamentPopup();
		LevelGiftEventWinner winner = StackManager.Instance.PeekScreen().GetComponent<LevelGiftEventWinner>();
		int coins = UserProfile.CoinBalance;
		int hammers = UserProfile.instance.GetPowerCount(1);
		EngineLoop.RunSeconds(2f);
		winner.OnClaimPressed(null);
		EngineLoop.RunSeconds(2f);
		winner.OnClaimPressed(null);
		EngineLoop.RunSeconds(2f);

		Assert.Equal(coins + 50, UserProfile.CoinBalance);
		Assert.Equal(hammers, UserProfile.instance.GetPowerCount(1));
		Assert.Equal("EpisodeScreen", StackManager.Instance.PeekScreen().name);
		Assert.False(LevelGiftEventController.Instance.doShowStartScreen);
		UserProfile.SetTotalLevel(totalLevels);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	static string Time(double hoursFromNow)
	{
		return DateTime.UtcNow.AddHours(hoursFromNow).ToString("yyyy-MM-dd HH':'mm':'ss");
	}
}
