using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TournamentTests : GameTest
{
	/// <summary>
	/// Boots the game online with server sync on (an adult player), as a build with a server would.
	/// </summary>
	void Boot(string extraSetting = "", bool withBoard = false)
	{
		PlayerPrefs.SetInt("userage", 20);
		string settings = Resources.Load<TextAsset>("Settings/KeyManager").text;
		EngineLoop.SetResource("Settings/KeyManager", new TextAsset(settings.Replace("</Fields>", extraSetting + "</Fields>")));
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		if (withBoard)
		{
			BoardScene.Lay();
			return;
		}
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);
	}

	static string ServerTime(double hoursFromNow)
	{
		return DateTime.UtcNow.AddHours(hoursFromNow).ToString("yyyy-MM-dd HH':'mm':'ss");
	}

	static void ServerRow(string table, Dictionary<string, AttributeValue> item)
	{
		new AmazonDynamoDBClient(null, null).BatchWriteItemAsync(new Dictionary<string, List<WriteRequest>>
		{
			{ table, new List<WriteRequest> { new WriteRequest { PutRequest = new PutRequest { Item = item } } } }
		}, null);
	}

	static Dictionary<string, AttributeValue> ServerItem(string table, int id)
	{
		Dictionary<string, AttributeValue> found = null;
		new AmazonDynamoDBClient(null, null).ScanAsync(new ScanRequest { TableName = table }, r => found = r.Response.Items.Find(i => i["Id"].N == id.ToString()));
		EngineLoop.RunFrames(1);
		return found;
	}

	/// <summary>
	/// The server runs a level tournament (id 7; five levels unless another type is given) that
	/// started an hour ago, paying 250 coins and 2 hammers unless other rewards are given; the game
	/// looks it up.
	/// </summary>
	void StartLevelTournamentFromServer(double endsInHours, string type = "Level_5", string rewards = "Coin_250,Hammer_2")
	{
		AmazonDynamoDBClient.ResetStore();
		ServerRow("fb_level_tournament", new Dictionary<string, AttributeValue>
		{
			{ "Id", new AttributeValue { N = "7" } },
			{ "EventType", new AttributeValue { S = type } },
			{ "StartDate", new AttributeValue { S = ServerTime(-1) } },
			{ "EndDate", new AttributeValue { S = ServerTime(endsInHours) } },
			{ "Rewards", new AttributeValue { S = rewards } }
		});
		DataBaseManager.Instance.GetLevelTournamentDetails();
		EngineLoop.RunFrames(3);
	}

	/// <summary>
	/// Writes what winning a tournament level leaves behind, without playing it: the level's record in
	/// the running theme (score 1000, one star) and the tournament's started and won marks.
	/// </summary>
	static void WinTournamentLevel(int levelNo)
	{
		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
		LevelData level = UserProfile.instance.GetLevelData(levelNo, theme) ?? new LevelData { LevelNo = levelNo, Theme = theme, EpisodeNumber = 1 };
		level.LevelScore = 1000;
		level.LevelStar = 1;
		UserProfile.instance.UpdateLevelData(level, true, theme);
		LevelTournamentManager.Instance.SetLevelStatus(levelNo, false);
		LevelTournamentManager.Instance.SetLevelStatus(levelNo, true);
	}

	/// <summary>
	/// The level tournament's complete popup as its prefab holds it: a tile per reward kind, the coin
	/// counter and the share buttons.
	/// </summary>
	static void LayCompletePopup(string name)
	{
		GameObject popup = new GameObject(name);
		popup.SetActive(false);
		popup.AddComponent<RectTransform>();
		LevelTournament_Status status = popup.AddComponent<LevelTournament_Status>();
		status.IsCompletePopup = true;
		status.rewardsContainer = Child(popup.transform, "Rewards");
		foreach (string reward in new[] { "Coin", "Hammer" })
		{
			Transform tile = Child(status.rewardsContainer, reward);
			Child(Child(tile, "Image"), "Text").gameObject.AddComponent<Text>();
			tile.Find("Image").gameObject.AddComponent<Image>();
			tile.gameObject.SetActive(false);
			status.PowerContainer.Add(tile.gameObject);
		}
		Child(Child(popup.transform, "btn-coins"), "Text-coins").gameObject.AddComponent<Text>();
		Child(popup.transform.Find("btn-coins"), "Image-coins");
		Transform buttons = Child(Child(popup.transform, "MainContent"), "Bottom-Panel");
		Child(buttons, "btn-TW-share");
		Child(buttons, "btn-share");
		status.coinPaticle = Child(popup.transform, "CoinParticle");
		EngineLoop.SetResource(name, popup);
	}

	static Transform Child(Transform parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.SetParent(parent, false);
		return child;
	}

	/// <summary>
	/// The level tournament's booster screen (the five-level one unless named) as its prefab holds
	/// it, opened as the tournament's map opens it: the objective slots, the three boosters, the
	/// level row, Play and the content panel.
	/// </summary>
	static LevelTournament_Boost OpenTournamentBoost(string screenName = "LevelTournament_5_Boost")
	{
		GameObject screen = new GameObject(screenName);
		screen.SetActive(false);
		screen.AddComponent<RectTransform>();
		LevelTournament_Boost boost = screen.AddComponent<LevelTournament_Boost>();
		boost.powerDetails = new List<PowerDetails>();
		boost.levelTitle = Child(screen.transform, "Title").gameObject.AddComponent<Text>();
		boost.ObjectiveRootContainer = Child(screen.transform, "Objectives");
		for (int i = 1; i <= 4; i++)
		{
			Transform slot = Child(boost.ObjectiveRootContainer, "objective-" + i);
			Child(slot, "img-objective").gameObject.AddComponent<RectTransform>().gameObject.AddComponent<Image>();
			Child(slot, "txt-Count").gameObject.AddComponent<Text>();
			slot.gameObject.SetActive(false);
		}
		boost.powerContainer = Child(screen.transform, "Powers");
		boost.powerContainer.gameObject.AddComponent<HorizontalLayoutGroup>();
		for (int i = 6; i <= 8; i++)
		{
			Transform power = Child(boost.powerContainer, "power-" + i);
			foreach (string name in new[] { "img-locked", "checkmark", "add-button" })
				Child(power, name);
			Child(Child(power, "count-button"), "txt-count").gameObject.AddComponent<Text>();
			Transform particle = Child(power, "particle_power");
			Child(particle, "boost_tap_phone");
			Child(particle, "boost_tap_tablet");
		}
		boost.LevelContainer = Child(screen.transform, "Levels");
		Child(boost.LevelContainer, "Level-Back");
		boost.Maincontent = Child(screen.transform, "Main").gameObject;
		boost.PlayButton = Child(screen.transform, "btn-play").gameObject;
		boost.PlayButton.AddComponent<Image>();
		Child(boost.PlayButton.transform, "Text").gameObject.AddComponent<Text>();
		Child(Child(screen.transform, "BoostScreen-Content"), "MainContent").gameObject.AddComponent<RectTransform>();
		EngineLoop.SetResource(screenName, screen);
		boost = StackManager.Instance.SpawnUIScreen(screenName, false, true).GetComponent<LevelTournament_Boost>();
		EngineLoop.RunSeconds(1f);
		return boost;
	}

	static string OrderCount(LevelTournament_Boost boost)
	{
		return boost.ObjectiveRootContainer.Find("img-gameobjective-0/txt-Count").GetComponent<Text>().text;
	}

	/// <summary>
	/// Plays level n (a one-move copy of level 1) from its booster screen (that of the ten-level
	/// tournament when tournament is set), with the map hidden under the board, and wins it; the
	/// board starts with the given moves. The board's dimmer and the trophy powers' effects are
	/// laid as their prefabs hold them.
	/// </summary>
	void WinOnTheBoard(int n, int moves = 1, bool tournament = false)
	{
		GameObject map = new GameObject("EpisodeScreen");
		map.SetActive(false);
		EpisodeScreenManager.instance = map.AddComponent<EpisodeScreenManager>();
		EpisodeScreenManager.instance.EpisodeData = new EpisodeLevelData();
		GameObject screen = Resources.Load<GameObject>("GamePlay");
		screen.GetComponent<GamePlayUI>().BlackBG = Child(screen.transform, "BlackBG").gameObject;
		GameObject crown = new GameObject("crown_intro");
		Child(Child(crown.transform, "golden_trophy"), "Trophy");
		EngineLoop.SetResource("Particles/crown_intro", crown);
		GameObject movesPlus = new GameObject("+3-moves-animation_Trophy");
		movesPlus.AddComponent<DG.Tweening.DOTweenAnimation>();
		EngineLoop.SetResource("+3-moves-animation_Trophy", movesPlus);
		EngineLoop.SetResource("Xmls/Levels/" + (tournament ? "Level10_1/" : string.Empty) + "Level-" + n, BoardScene.OneMoveLevel());
		string won = tournament ? "LevelTournament_10_LevelComplete" : "LevelComplete";
		if (tournament)
		{
			OpenTournamentBoost("LevelTournament_10_Boost").OnPlayButtonPressed(null);
			EngineLoop.RunSeconds(9f);
		}
		GamePlay board = tournament ? GamePlay.instance : BoardScene.Play(n);
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		for (int swap = 0; swap < moves && StackManager.Instance.PeekScreen().name != won; swap++)
		{
			var move = board.FindPossibleMove();
			BoardScene.Swipe(move[0], move[1]);
		}
		Assert.Equal(won, StackManager.Instance.PeekScreen().name);
	}

	/// <summary>
	/// The ten-level tournament's win screen as its prefab holds it: the stars, the objective icon,
	/// the score and its title.
	/// </summary>
	static void LayLevel10Complete()
	{
		GameObject screen = new GameObject("LevelTournament_10_LevelComplete");
		screen.SetActive(false);
		screen.AddComponent<RectTransform>();
		screen.AddComponent<Canvas>();
		LevelTournament10_LevelComplete complete = screen.AddComponent<LevelTournament10_LevelComplete>();
		Transform main = Child(Child(screen.transform, "LevelComplete-Content"), "MainContent");
		main.gameObject.AddComponent<RectTransform>();
		complete.star1 = Child(main, "star1");
		complete.star2 = Child(main, "star2");
		complete.star3 = Child(main, "star3");
		foreach (Transform star in new[] { complete.star1, complete.star2, complete.star3 })
			Child(star, "star-active");
		complete.displayGameplayMode = Child(main, "GameplayMode");
		Child(complete.displayGameplayMode, "objective-0");
		complete.ScoreText = Child(main, "Score").gameObject.AddComponent<Text>();
		complete.ScoreTitleText = Child(main, "Title").gameObject.AddComponent<Text>();
		EngineLoop.SetResource("LevelTournament_10_LevelComplete", screen);
	}

	[Fact]
	public void ALevelTournamentFromTheServerPlaysItsOwnLevelsPaysItsRewardsWhenAllAreWonAndOpensItsRepeatRoundWhenItsTimerEnds()
	{
		// The repeat round is set to open a minute after the tournament is won.
		string repeatIn60s = "<Field name=\"LT_RepeatModeStartSeconds\" value=\"120\" />";
		Boot(repeatIn60s, true);
		StartLevelTournamentFromServer(24);
		Assert.Contains(TournamentTypes.Level_5, TournamentManager.Instance.CurrentActiveTournaments);
		Assert.Equal("1", ServerItem("fb_level_tournament", 7)["TotalUsers"].N);

		LevelTournamentManager.Instance.StartTournamentLevels();
		// Its booster screen shows the order of the tournament's level 1, and Play puts that same
		// level on the board.
		LevelTournament_Boost boost = OpenTournamentBoost();
		Assert.Equal("11", OrderCount(boost));
		// Its close returns to the screen it was opened from (here the main menu); it is opened
		// again to play.
		boost.OnCloseButtonPressed(null);
		EngineLoop.RunSeconds(1f);
		Assert.Equal("MainMenu", StackManager.Instance.PeekScreen().name);
		Assert.DoesNotContain(StackManager.Instance.GameWindowStack, s => s.name == "LevelTournament_5_Boost");
		boost = OpenTournamentBoost();
		boost.OnPlayButtonPressed(null);
		EngineLoop.RunSeconds(9f);
		Assert.Equal(11, GamePlay.instance.OrderDetails[0].totalCount);
		Assert.Equal(20, GamePlayUI.instance.moveCount);
		for (int level = 1; level <= 3; level++)
			WinTournamentLevel(level);

		// The game is closed and opened again: the tournament resumes at its first level not won.
		EngineLoop.Reset();
		Boot(repeatIn60s);
		Assert.Equal(4, LevelTournamentManager.Instance.CurrentLevelProgress);
		LevelTournamentManager.Instance.StartTournamentLevels();
		Assert.Equal(4, UserProfile.CurrentLevel);
		WinTournamentLevel(4);
		WinTournamentLevel(5);

		int coins = UserProfile.CoinBalance;
		int hammers = UserProfile.instance.GetPowerCount(1);
		// All five are won: the map opens the tournament's complete popup.
		LayCompletePopup("LevelTournament_5_Complete");
		StackManager.Instance.SpawnUIScreen("LevelTournament_5_Complete");
		EngineLoop.RunSeconds(3f);

		Assert.Equal(coins + 250, UserProfile.CoinBalance);
		Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(1));
		Assert.Equal("1", ServerItem("fb_level_tournament", 7)["Total_Completed"].N);
		Assert.False(TournamentManager.Instance.IsTournamentLevelRunning);

		// OK on the popup, and the tournament's button before the minute is over: the repeat round
		// waits for its timer.
		StackManager.Instance.PeekScreen().GetComponent<LevelTournament_Status>().OnOkPressed(null);
		EngineLoop.RunSeconds(30f);
		LevelTournamentManager.Instance.StartTournamentLevels();
		Assert.False(TournamentManager.Instance.isRepeatMode);
		Assert.False(TournamentManager.Instance.IsTournamentLevelRunning);

		// Once it has run out, the repeat round starts from level 1 with the harder "upper" levels.
		EngineLoop.RunSeconds(31f);
		LevelTournamentManager.Instance.StartTournamentLevels();
		Assert.True(TournamentManager.Instance.isRepeatMode);
		Assert.Equal(1, UserProfile.CurrentLevel);
		Assert.Equal("21", OrderCount(OpenTournamentBoost()));
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ACompletePopupWithoutALifeTileStillPaysEveryRewardOnce()
	{
		Boot();
		StartLevelTournamentFromServer(24, rewards: "Coin_250,Hammer_2,InfiniteLife_1");
		int coins = UserProfile.CoinBalance;
		int hammers = UserProfile.instance.GetPowerCount(1);

		// The popup's prefab has tiles for coins and hammers only.
		LayCompletePopup("LevelTournament_5_Complete");
		StackManager.Instance.SpawnUIScreen("LevelTournament_5_Complete");
		EngineLoop.RunSeconds(5f);

		Assert.Equal(coins + 250, UserProfile.CoinBalance);
		Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(1));
		Assert.Equal("1", ServerItem("fb_level_tournament", 7)["Total_Completed"].N);
		Assert.True(LifeController.Instance.isInfiniteTimer);
		DateTime lifeEnds = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("InfiniteLifeEndTime")));
		Assert.InRange((lifeEnds - UnbiasedTime.Instance.Now()).TotalMinutes, 50, 60);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void TwoLevel10TournamentLevelsWonInARowEachOpenTheWinScreenAndKeepTheirProgressAfterARestart()
	{
		Boot(withBoard: true);
		StartLevelTournamentFromServer(24, "Level_10");
		LevelTournamentManager.Instance.StartTournamentLevels();
		LayLevel10Complete();
		// The map's tournament button gave level 1 its record; level 2 is opened from the win screen.
		for (int level = 1; level <= 2; level++)
		{
			WinOnTheBoard(level, tournament: true);
			StackManager.Instance.PeekScreen().GetComponent<LevelTournament10_LevelComplete>().OnNextButtonPressed(null);
			EngineLoop.RunSeconds(1f);
		}
		Assert.Equal(3, UserProfile.CurrentLevel);

		EngineLoop.Reset();
		Boot();
		Assert.Equal(3, LevelTournamentManager.Instance.CurrentLevelProgress);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ALevel5TournamentLevelLeftUnwonLosesTheTournamentsProgress()
	{
		Boot();
		StartLevelTournamentFromServer(24);
		LevelTournamentManager.Instance.StartTournamentLevels();
		WinTournamentLevel(1);
		WinTournamentLevel(2);
		// Level 3 is started from the tournament's booster screen, and the game is closed during it.
		LevelTournamentManager.Instance.SetLevelStatus(3, false);

		EngineLoop.Reset();
		Boot();

		Assert.Equal(1, LevelTournamentManager.Instance.CurrentLevelProgress);
		LevelTournamentManager.Instance.StartTournamentLevels();
		Assert.Equal(1, UserProfile.CurrentLevel);
		Assert.DoesNotContain(UserProfile.ThemelevelDetails, level => level.LevelScore > 0);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ALevelTournamentWhoseEndTimeHasPassedCannotBeEntered()
	{
		Boot();
		StartLevelTournamentFromServer(0.26);
		Assert.Contains(TournamentTypes.Level_5, TournamentManager.Instance.CurrentActiveTournaments);

		// The end time passes while the player is on the main map.
		EngineLoop.RunSeconds(0.26f * 3600 + 5);
		LevelTournamentManager.Instance.StartTournamentLevels();

		Assert.DoesNotContain(TournamentTypes.Level_5, TournamentManager.Instance.CurrentActiveTournaments);
		Assert.False(TournamentManager.Instance.IsTournamentLevelRunning);
		Assert.Equal(string.Empty, UserProfile.instance.GetCurrentRunningSpecialTheme());
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ATrophyTournamentFromTheServerKeepsItsTiersAcrossARestartAndWinsOnConsecutiveNewLevelsMoveItsBarAndBringItsPowers()
	{
		Boot();
		AmazonDynamoDBClient.ResetStore();
		ServerRow("fb_trophy_tournament", new Dictionary<string, AttributeValue>
		{
			{ "Id", new AttributeValue { N = "5" } },
			{ "StartDate", new AttributeValue { S = ServerTime(-1) } },
			{ "EndDate", new AttributeValue { S = ServerTime(24) } },
			{ "Rewards", new AttributeValue { S = "MovesPlus_1|MovesPlus_1,Bomb_1|MovesPlus_1,Bomb_1,Rainbow_1" } }
		});
		DataBaseManager.Instance.GetTrophyTournamentDetails();
		EngineLoop.RunFrames(3);

		EngineLoop.Reset();
		Boot(withBoard: true);

		Assert.Contains(TournamentTypes.TrophyTournament, TournamentManager.Instance.CurrentActiveTournaments);
		Assert.InRange(Trophy_Timer.Instance.TrophyTime, 23 * 3600, 24 * 3600);
		List<List<RewardDetails>> tiers = TrophyTournamentManager.Instance.CurrentTournamentDetails.reward;
		Assert.Equal(new[] { 1, 2, 3 }, tiers.ConvertAll(tier => tier.Count));
		Assert.Equal(GameRewardType.Rainbow, tiers[2][2].Id);

		// The player is at level 21, past the tournament's minimum level, and has seen the
		// tournament's popup. Level 21 is won with its one swap.
		UserProfile.SetLastUnlokedLevel(21);
		UserProfile.instance.CreatenodeWithDefaultValue(21, string.Empty);
		PlayerPrefs.SetInt("TrophyTournamentPopup", 1);
		WinOnTheBoard(21);
		Assert.Equal(1, TrophyTournamentManager.Instance.GetTrophyStatus());

		// Next leads on to level 22: the bronze trophy's extra moves are on its board, and its win
		// moves the bar on.
		StackManager.Instance.PeekScreen().GetComponent<LevelComplete>().OnNextButtonPressed(null);
		EngineLoop.RunSeconds(1f);
		WinOnTheBoard(22, 1 + 3);
		Assert.Equal(2, TrophyTournamentManager.Instance.GetTrophyStatus());
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void AStarTournamentIsNotEnteredAndScoresNothingWhileItsServerCannotBeReached()
	{
		Boot();
		StarTournamentController.Instance.InitTournament();
		EngineLoop.RunSeconds(1f);

		Assert.False(StarTournamentController.Instance.isTournamentStarted);
		Assert.Equal(0, StarTournamentTimerController.Instance.TournamentRemainingTime);
		StarTournamentController.Instance.IncreamentTournamentScore(2);
		Assert.Equal(0, StarTournamentController.Instance.TournamentTotalScore);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ABlastTournamentTheServerAdmitsScoresWonBlastsAndIsWonByTheSlotsTopPlayerWhenItsTimeIsOver()
	{
		// The tournament server, on this machine: it admits the player for 30 seconds.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		List<string> posts = new List<string>();
		using (HttpListener server = new HttpListener())
		{
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			Task.Run(() =>
			{
				while (server.IsListening)
				{
					HttpListenerContext call;
					try { call = server.GetContext(); } catch (HttpListenerException) { return; }
					string path = call.Request.Url.AbsolutePath;
					lock (posts) posts.Add(path + "?" + new StreamReader(call.Request.InputStream).ReadToEnd());
					string answer = path.EndsWith("tournamentchk.php")
						? "{\"Message\":\"true\",\"CompletionTime\":\"00:00:30\",\"Tournament_Id\":\"9\",\"SlotNo\":\"2\",\"Score\":\"0\",\"isClaim\":\"0\",\"StartTime\":\"" + ServerTime(0) + "\"}"
						: "{\"data\":[]}";
					byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
					call.Response.OutputStream.Write(body, 0, body.Length);
					call.Response.Close();
				}
			});
			Boot("<Field name=\"TournamentApiUrl\" value=\"http://127.0.0.1:" + port + "/\" />", true);

			TournamentController.Instance.InitTournament();
			for (int i = 0; i < 300 && !TournamentController.Instance.isTournamentStarted; i++)
			{
				EngineLoop.RunFrames(1);
				Thread.Sleep(10);
			}
			Assert.True(TournamentController.Instance.isTournamentStarted);
			// Level 1 is won with its one swap, which lines up five pieces: the rocket it makes scores.
			BoardScene.Prefab("Particles/tournament_collection", typeof(AudioSource));
			BoardScene.EditLevel(1, "<NoOfMoves>20<", "<NoOfMoves>1<", "<TargetScore>2000<", "<TargetScore>1000<",
				"<Candy>", "<Candy><CandyTag>0</CandyTag><CandyTag>0</CandyTag><CandyTag>2,3,4,2,3,0,0</CandyTag><CandyTag>1,1,2,1,1,3,0</CandyTag><CandyTag>3,4,1,4,3,0,0</CandyTag>");
			GamePlay board = BoardScene.Play(1);
			BoardScene.Swipe(board._BlockList[4][2], board._BlockList[3][2]);
			Assert.Equal("1", StackManager.Instance.PeekScreen().transform.Find("LevelComplete-Content/MainContent/TournamentContent/txt-blastCount").GetComponent<Text>().text);

			EngineLoop.RunSeconds(31f);
			for (int i = 0; i < 300 && !TournamentController.Instance.doShowRewardScreen; i++)
			{
				EngineLoop.RunFrames(1);
				Thread.Sleep(10);
			}
			Assert.True(TournamentController.Instance.isTournamentCompleted);
			Assert.True(TournamentController.Instance.doShowRewardScreen);
			Assert.Equal(1, TournamentController.Instance.UserRank);
			lock (posts) Assert.Contains(posts, p => p.StartsWith("/tournament_scoreudp.php") && p.Contains("score=1"));
			server.Stop();
		}
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}
}
