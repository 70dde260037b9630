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

	/// <summary>
	/// Starts the game online for an adult player, with the map's and the gift event's popups in
	/// Resources and room on the map for every box.
	/// </summary>
	static void Launch()
	{
		MapScreen.SetPrefabs();
		Prefab<LevelGiftEventStart>("LevelGiftEventStart");
		Prefab<LevelGiftEventWinner>("LevelGiftEventWinner");
		Prefab<LevelGiftEventClose>("LevelGiftEventClose");
		foreach (string box in new[] { "Wood", "Silver", "Gold" })
			Prefab<LevelGiftButton>("LevelGiftBox_" + box, true);
		PlayerPrefs.SetInt("userage", 20);
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);
		UserProfile.SetTotalLevel(UserProfile.EpisodeTotalLevels);
	}

	/// <summary>The server runs a gift event (boxes after 2, 4 and 6 more won levels) and the game fetches it.</summary>
	static void ServerGiftEvent()
	{
		AmazonDynamoDBClient.ResetStore();
		DataBaseManager.Instance.Context.SaveAsync(new EpisodeLevelEventDetails { Id = 3, StartDate = Time(-1), EndDate = Time(24),
			Level_CapLimit_1 = "2", Level_CapLimit_2 = "4", Level_CapLimit_3 = "6", Rewards = "Coin_50|Hammer_2|Bomb_3" }, r => { });
		EngineLoop.RunFrames(2);
		DataBaseManager.Instance.GetEpisodeLevelEventDetails();
		EngineLoop.RunFrames(3);
	}

	static GameObject OpenMap()
	{
		StackManager.Instance.SpawnUIScreen("EpisodeScreen", true, 1f, true);
		EngineLoop.RunSeconds(5f);
		return StackManager.Instance.PeekScreen();
	}

	/// <summary>The game gets the server's event; the map shows the start popup and closing it drops the boxes.</summary>
	static void StartEventOnTheMap()
	{
		Launch();
		ServerGiftEvent();
		OpenMap().GetComponent<LevelGiftEventStart>().OnClosePressed(null);
		EngineLoop.RunSeconds(6f);
	}

	[Fact]
	public void TheStartPopupDropsTheBoxesOnceAndAWonBoxIsCreditedOnceWhenClaimed()
	{
		int totalLevels = UserProfile.TotalLevels;
		StartEventOnTheMap();
		// The boxes are on the nodes after their levels.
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
		// The server counts the player once among the event's winners.
		int winners = 0;
		DataBaseManager.Instance.Context.LoadAsync<EpisodeLevelEventDetails>(3, r => winners = r.Result.TotalUsers);
		EngineLoop.RunFrames(2);
		Assert.Equal(1, winners);
		UserProfile.SetTotalLevel(totalLevels);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void TheClosePopupShowsOnceWhenTheEventsTimeIsOver()
	{
		int totalLevels = UserProfile.TotalLevels;
		Launch();
		ServerGiftEvent();
		OpenMap().GetComponent<LevelGiftEventStart>().OnClosePressed(null);

		// The event's time runs out on the map while the boxes drop: its close popup shows.
		LevelGiftEventTimerController.Instance.RemainingTime = 2;
		EngineLoop.RunSeconds(6f);
		StackManager.Instance.PeekScreen().GetComponent<LevelGiftEventClose>().OnClosePressed(null);
		EngineLoop.RunSeconds(2f);
		// The next level's board hides the map; back from it, the map goes through its popups again.
		StackManager.Instance.PeekScreen().SetActive(false);
		Assert.Equal("EpisodeScreen", OpenMap().name);
		UserProfile.SetTotalLevel(totalLevels);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ABoxWonBeforeARelaunchIsCreditedOnceAfterIt()
	{
		int totalLevels = UserProfile.TotalLevels;
		Launch(); // the first start; the map checks the game's identity on the second
		EngineLoop.Reset();
		Launch();
		ServerGiftEvent();
		UserProfile.SetLastUnlokedLevel(UserProfile.LastUnlokedLevel + 2);
		EngineLoop.RunFrames(2); // the wood box is won, and the game closes before the map shows it
		EngineLoop.Reset();
		Launch();
		int coins = UserProfile.CoinBalance;

		LevelGiftEventWinner winner = OpenMap().GetComponent<LevelGiftEventWinner>();
		winner.OnClaimPressed(null);
		EngineLoop.RunSeconds(2f);
		winner.OnClaimPressed(null);
		EngineLoop.RunSeconds(2f);

		Assert.Equal(coins + 50, UserProfile.CoinBalance);
		UserProfile.SetTotalLevel(totalLevels);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	static string Time(double hoursFromNow)
	{
		return DateTime.UtcNow.AddHours(hoursFromNow).ToString("yyyy-MM-dd HH':'mm':'ss");
	}
}
