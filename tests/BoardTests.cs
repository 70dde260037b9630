using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests : GameTest
{
	public BoardTests()
	{
		BoardScene.Lay();
	}

	static string Slot(string name, Transform objectives = null)
	{
		return (objectives ?? GamePlayUI.instance.ObjectiveRoot).Find(name + "/txt-Count").GetComponent<Text>().text;
	}

	void NoErrors()
	{
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ALevelFileGivesTheBoardItsOrdersMovesAndColouredPieces()
	{
		BoardScene.Win(1);
		BoardScene.Win(2);
		GamePlay board = BoardScene.Play(3);

		Assert.True(board.objectives[2]);
		Assert.Equal(new[] { "0:20", "2:20" }, board.OrderDetails.Select(o => o.OrderNo + ":" + o.totalCount));
		Assert.Equal("20", Slot("img-gameobjective-2"));
		Assert.Equal(25, GamePlayUI.instance.moveCount);
		Assert.Equal(5, GameProcess.instance.ColorComb.Count);
		Assert.Equal(81, board.totalUsebleBlockList.Count);
		Assert.All(board.totalUsebleBlockList, b => Assert.Matches("^Candy_[1-5]", b._Candy.name));
		Assert.Equal("3", PlayerPrefs.GetString("lastPlayedLevel"));
		NoErrors();
	}

	[Fact]
	public void TheBoosterScreenShowsTheGoalsOfTheFileTheBoardPlays()
	{
		BoardScene.Win(1);
		// A player who plays well gets the harder variant of level 2 (_MP): a score goal, where the
		// bundled level has jelly. The board wins it with its one move.
		PlayerPrefs.SetString("UserBehaviourPer", "90");
		EngineLoop.SetResource("Xmls/Levels/Level-2_MP", BoardScene.OneMoveLevel());
		BoostScreen boost = BoardScene.OpenBoostScreen(2);
		Assert.Equal("20", Slot("ObjScore", boost.ObjectiveRootContainer));
		BoardScene.Win(boost);

		// Level 3 as the server sent it to the common levels: 7 and 9 pieces to collect.
		string common = Resources.Load<TextAsset>("Xmls/Levels/Level-3").text.Replace("<Counts>20,20<", "<Counts>7,9<");
		XMLParser.SaveXMLToPath(XDocument.Parse(common), DataEncryptor.Encrypt("Level-3.xml").Replace('/', '#'), XMLParser.PersistantDirectory.CommonLevels.ToString(), true);
		boost = BoardScene.OpenBoostScreen(3);
		Assert.Equal("9", Slot("img-gameobjective-2", boost.ObjectiveRootContainer));
		BoardScene.Play(boost);
		Assert.Equal("9", Slot("img-gameobjective-2"));
		NoErrors();
	}

	[Fact]
	public void ASwapThatMatchesScoresUsesAMoveAndClearsJelly()
	{
		// Every plain cell of level 2 gets a jelly layer, so any match clears some.
		BoardScene.Win(1);
		BoardScene.EditLevel(2, "46", "43");
		GamePlay board = BoardScene.Play(2);
		int jelly = board.jellyCounter;

		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);

		Assert.Equal(24, GamePlayUI.instance.moveCount);
		Assert.True(board.levelScore > 0);
		Assert.True(board.jellyCounter < jelly);
		Assert.Equal(board.jellyCounter.ToString(), Slot("ObjJelly"));
		NoErrors();
	}

	/// <summary>
	/// Taps the board's pause button and waits until the pause screen takes taps outside it.
	/// </summary>
	static GamePaused Pause()
	{
		GameObject prefab = BoardScene.Prefab("PausedScreen", typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(GamePaused));
		Transform buttons = BoardScene.Add(BoardScene.Add(prefab.transform, "Paused-Content", typeof(RectTransform)).transform, "Conent").transform;
		BoardScene.Add(buttons, "btn-resume", typeof(RectTransform), typeof(Button), typeof(Animator));
		BoardScene.Add(prefab.transform, "blackbg", typeof(RectTransform), typeof(DG.Tweening.DOTweenAnimation));
		GamePlayUI.instance.btnPause.GetComponent<PauseButton>().PauseGame();
		EngineLoop.RunSeconds(1.2f);
		Assert.True(GamePlayUI.instance.isGamePaused);
		return StackManager.Instance.PeekScreen().GetComponent<GamePaused>();
	}

	[Fact]
	public void ResumeATapOutsideThePauseScreenAndTheBackKeyReturnToTheBoard()
	{
		BoardScene.Play(1);

		GamePaused paused = Pause();
		paused.OnResumeButtonPressed(paused.GetComponentInChildren<Button>());
		EngineLoop.RunSeconds(1f);
		Assert.Equal("GamePlay", StackManager.Instance.PeekScreen().name);
		Assert.False(GamePlayUI.instance.isGamePaused);

		Pause().OnOtherPlaceClicked();
		EngineLoop.RunSeconds(1f);
		Assert.Equal("GamePlay", StackManager.Instance.PeekScreen().name);
		Assert.False(GamePlayUI.instance.isGamePaused);

		Pause();
		Input.PressKey(KeyCode.Escape);
		EngineLoop.RunSeconds(1f);
		Assert.Equal("GamePlay", StackManager.Instance.PeekScreen().name);
		Assert.False(GamePlayUI.instance.isGamePaused);
		NoErrors();
	}

	/// <summary>
	/// Plays level 1 with one move and a target out of reach, and makes that move: the rescue
	/// screen (the one without a video, as no ad loads) comes up over the board.
	/// </summary>
	static RescueScreenNew RunOutOfMoves()
	{
		GameObject prefab = BoardScene.Prefab("Rescue-Objective", typeof(RectTransform), typeof(RescueScreenNew));
		RescueScreenNew rescue = prefab.GetComponent<RescueScreenNew>();
		rescue.LifeButton = BoardScene.Add(prefab.transform, "btn-life").transform;
		rescue.MainContent = BoardScene.Add(prefab.transform, "MainContent").transform;
		rescue.txtCoinValue = BoardScene.Add(prefab.transform, "txt-coin", typeof(Text)).GetComponent<Text>();
		BoardScene.Add(BoardScene.Add(rescue.MainContent, "Tital", typeof(RectTransform)).transform, "Text-title", typeof(Text));
		BoardScene.Add(BoardScene.Add(BoardScene.Add(rescue.MainContent, "Scroll View", typeof(RectTransform)).transform, "Viewport").transform, "Content");
		BoardScene.Add(rescue.MainContent, "Content", typeof(RectTransform));
		Transform content = BoardScene.Add(rescue.MainContent, "Content-withOutObj", typeof(RectTransform)).transform;
		BoardScene.Add(BoardScene.Add(BoardScene.Add(content, "btn-playon").transform, "Reward-Panel").transform, "Text", typeof(Text));
		Transform spin = BoardScene.Add(BoardScene.Add(content, "Spin").transform, "btn-spin").transform;
		BoardScene.Add(spin, "Text-extramove", typeof(Text));
		Transform spinIcon = BoardScene.Add(spin, "spin").transform;
		BoardScene.Add(spinIcon, "Free");
		BoardScene.Add(spinIcon, "Paid");
		BoardScene.Add(content, "SpinTimer");

		BoardScene.EditLevel(1, "<NoOfMoves>20<", "<NoOfMoves>1<", "<TargetScore>2000<", "<TargetScore>900000<");
		GamePlay board = BoardScene.Play(1);
		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);
		Assert.Equal("Rescue", StackManager.Instance.PeekScreen().name);
		return StackManager.Instance.PeekScreen().GetComponent<RescueScreenNew>();
	}

	static bool OnStack(string screen)
	{
		return StackManager.Instance.GameWindowStack.Any(s => s.name == screen);
	}

	[Fact]
	public void RunningOutOfMovesShortOfTheTargetOffersARescueAndDecliningItFailsTheLevelWhichReplayRestarts()
	{
		// The player comes to the level from the map (one section of it).
		MapScreen.SetPrefabs();
		LayLevelFail();
		int totalLevels = UserProfile.TotalLevels;
		UserProfile.SetTotalLevel(UserProfile.EpisodeTotalLevels);
		StackManager.Instance.SpawnUIScreen("EpisodeScreen", true, 1f, true);
		EngineLoop.RunSeconds(5f);
		RescueScreenNew rescue = RunOutOfMoves();
		// The failure screen copies the objective icons, which come from art the stand-in has none of.
		GamePlayUI.instance.ObjectiveRoot.Find("ObjScore/img-objective").GetComponent<Image>().sprite = new Sprite { name = "objScore" };

		rescue.OnCloseButtonPress(rescue.transform);
		EngineLoop.RunSeconds(3f);
		// Replay takes the failure screen and the one under it away, which must be the board.
		Assert.Equal(new[] { "LevelFail", "GamePlay" }, StackManager.Instance.GameWindowStack.Take(2).Select(s => s.name));

		// Replay leads through the map to the level's booster screen, and Play there starts it afresh.
		StackManager.Instance.PeekScreen().GetComponent<LevelFail>().OnReplayButtonPressed(null);
		EngineLoop.RunSeconds(5f);
		Assert.Equal(new[] { "BoostScreen", "EpisodeScreen" }, StackManager.Instance.GameWindowStack.Take(2).Select(s => s.name));
		BoardScene.Play(StackManager.Instance.PeekScreen().GetComponent<BoostScreen>());
		Assert.Equal("GamePlay", StackManager.Instance.PeekScreen().name);
		Assert.False(OnStack("LevelFail"));
		Assert.Equal(1, GamePlayUI.instance.moveCount);
		Assert.False(GamePlay.instance.gameOver);
		UserProfile.SetTotalLevel(totalLevels);
		NoErrors();
	}

	/// <summary>
	/// The level failed screen as its prefab holds it: the heart, the objective template, the title
	/// and the panels its closes look up.
	/// </summary>
	static void LayLevelFail()
	{
		GameObject prefab = BoardScene.Prefab("LevelFail", typeof(RectTransform), typeof(ResetHardLevelDesign), typeof(LevelFail));
		LevelFail fail = prefab.GetComponent<LevelFail>();
		prefab.GetComponent<ResetHardLevelDesign>().txtHardParticle = BoardScene.Add(prefab.transform, "HardParticle");
		BoardScene.Add(prefab.transform, "FacebookContainer", typeof(FacebookPanel));
		Transform main = BoardScene.Add(BoardScene.Add(prefab.transform, "LevelFailed-Content").transform, "MainContent", typeof(RectTransform)).transform;
		BoardScene.Add(BoardScene.Add(BoardScene.Add(main, "Top-Panel").transform, "Image-Header").transform, "Text", typeof(Text));
		fail.ObjectiveTemplate = BoardScene.Add(BoardScene.Add(main, "Objectives").transform, "objective").transform;
		fail.ObjectiveTemplate.gameObject.SetActive(false);
		BoardScene.Add(fail.ObjectiveTemplate, "img-objective", typeof(RectTransform), typeof(Image));
		BoardScene.Add(fail.ObjectiveTemplate, "txt-Count", typeof(Text));
		BoardScene.Add(fail.ObjectiveTemplate, "img-cross");
		BoardScene.Add(fail.ObjectiveTemplate, "img-tick");
		fail.heartRoot = BoardScene.Add(main, "Heart", typeof(Image)).transform;
		BoardScene.Add(fail.heartRoot, "Text", typeof(Text));
		BoardScene.Add(fail.heartRoot, "img-inf-heart");
		Transform heart = BoardScene.Add(fail.heartRoot, "level_fail_heart", typeof(Animator)).transform;
		BoardScene.Add(heart, "heart");
		BoardScene.Add(heart, "heart_break");
		fail.objText = BoardScene.Add(main, "ObjText");
		fail.HeartAnimation = BoardScene.Add(main, "HeartAnimation").transform;
		BoardScene.Add(main, "img-heart");
	}

	[Fact]
	public void PlayOnInTheRescueBuysFiveMovesWithCoinsAndReturnsToTheBoard()
	{
		UserProfile.AddCoins(20, true, "Free");
		RescueScreenNew rescue = RunOutOfMoves();

		rescue.OnPlayOnButtonPress(rescue.transform);
		EngineLoop.RunSeconds(3f);
		Assert.Equal("GamePlay", StackManager.Instance.PeekScreen().name);
		Assert.False(OnStack("Rescue"));
		Assert.Equal(5, GamePlayUI.instance.moveCount);
		Assert.Equal(8, UserProfile.CoinBalance);
		Assert.False(GamePlay.instance.gameOver);
		NoErrors();
	}

	[Fact]
	public void WinningALevelUnlocksTheNextWhichStartsWithItsOwnObjectivesAndStaysUnlockedAfterARelaunch()
	{
		LevelComplete complete = BoardScene.Win(1);

		int score = UserProfile.instance.GetLevelData(1).LevelScore;
		Assert.True(score > 0);
		// The screen counted the score after the board was gone, and Next closed it.
		Assert.Equal(score.ToString(), complete.ScoreText.text);
		Assert.Equal(new Vector2(-800, 1500), ((RectTransform)complete.transform.Find("LevelComplete-Content/MainContent")).anchoredPosition);
		Assert.Equal(2, UserProfile.CurrentLevel);

		BoardScene.Play(2);
		Assert.Equal(new[] { "ObjJelly" }, GamePlayUI.instance.ObjectiveRoot.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		NoErrors();

		EngineLoop.Reset();
		BoardScene.Lay();
		Assert.Equal(2, UserProfile.LastUnlokedLevel);
		NoErrors();
	}

	[Fact]
	public void ATutorialLevelTakesOnlyTheSwapItShowsThenNormalSwaps()
	{
		// Level 1 teaches the first match: swapping the pieces at row 3, columns 2 and 3 (the rows
		// put before the file's own make that swap match).
		HelpLevelManager help = ScriptableObject.CreateInstance<HelpLevelManager>();
		help.lst_HelpDetails.Add(new HelpDetails { HelpDesc = "simplematchhelp", HelpLevel = 1 });
		Resources.Load<GameObject>("GamePlay").GetComponent<GamePlayUI>().HelpDetails = help;
		BoardScene.EditLevel(1, "<Candy>", "<Candy><CandyTag>0</CandyTag><CandyTag>0</CandyTag><CandyTag>0</CandyTag><CandyTag>1,1,2,1,0,0,0</CandyTag>");
		GamePlay board = BoardScene.Play(1);
		Assert.Equal(new[] { board._BlockList[3][2], board._BlockList[3][3] }, GamePlayUI.instance.HelpMatchCandyCount);

		BoardScene.Swipe(board._BlockList[3][2], board._BlockList[3][3]);
		Assert.Null(board.GetComponent<SimpleMatchHelp>());
		Assert.Empty(GamePlayUI.instance.HelpMatchCandyCount);

		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);
		Assert.Equal(18, GamePlayUI.instance.moveCount);
		NoErrors();
	}

	[Fact]
	public void TheTutorialHandStaysPutWhenTheSameOrientationIsReportedAgain()
	{
		HelpLevelManager help = ScriptableObject.CreateInstance<HelpLevelManager>();
		help.lst_HelpDetails.Add(new HelpDetails { HelpDesc = "simplematchhelp", HelpLevel = 1 });
		Resources.Load<GameObject>("GamePlay").GetComponent<GamePlayUI>().HelpDetails = help;
		BoardScene.EditLevel(1, "<Candy>", "<Candy><CandyTag>0</CandyTag><CandyTag>0</CandyTag><CandyTag>0</CandyTag><CandyTag>1,1,2,1,0,0,0</CandyTag>");
		BoardScene.Play(1);
		Transform hand = BlackBgHelp.instance.transform.Find("handParent1");
		Assert.True(hand.gameObject.activeSelf);
		Vector3 shown = hand.localPosition;

		for (int i = 0; i < 2; i++)
		{
			OrientationDetector.Instance.Invoke("callOrientationChangedEvent", 0f);
			EngineLoop.RunSeconds(1f);
		}
		Assert.Equal(shown, hand.localPosition);
		NoErrors();
	}

	[Fact]
	public void PlayOnTheBoosterScreenStartsTheLevelWithTheArmedExtraMovesAndTakesALife()
	{
		// A player who has reached level 8 replays level 1.
		UserProfile.SetLastUnlokedLevel(8);
		UserProfile.instance.SetPowerCount(6, 2);
		int lives = LifeController.Instance.livesCount;
		BoostScreen boost = BoardScene.OpenBoostScreen(1);
		boost.OnPowerClick(6);

		BoardScene.Play(boost);

		Assert.Equal(lives - 1, LifeController.Instance.livesCount);
		Assert.Equal(23, GamePlayUI.instance.moveCount);
		Assert.Equal(1, UserProfile.instance.GetPowerCount(6));
		NoErrors();
	}

	[Fact]
	public void FreeCopiesOfABoosterAreAllPlacedWithoutTouchingTheStock()
	{
		UserProfile.SetLastUnlokedLevel(8);
		UserProfile.instance.SetPowerCount(6, 2);
		BoostScreen boost = BoardScene.OpenBoostScreen(1);
		// Two extra moves boosters earned free (as a watched video grants them), none chosen.
		PowerDetails extraMoves = boost.powerDetails.Find(p => p.power_id == 6);
		extraMoves.isGetFreePower = true;
		extraMoves.GetFreePowerCount = 2;

		BoardScene.Play(boost);

		Assert.Equal(26, GamePlayUI.instance.moveCount);
		Assert.Equal(2, UserProfile.instance.GetPowerCount(6));
		NoErrors();
	}

	[Fact]
	public void ABoosterBoughtAndGivenBackOnTheBoosterScreenKeepsTheCoinLedgerAndClosingReturnsToTheMap()
	{
		UserProfile.AddCoins(30, true, "Free");
		UserProfile.SetLastUnlokedLevel(8);
		BoostScreen boost = BoardScene.OpenBoostScreen(8);

		// None in stock: the first tap buys the extra moves, the second gives them back.
		boost.OnPowerClick(6);
		Assert.Equal(15, UserProfile.CoinBalance);
		Assert.Equal(1, UserProfile.instance.GetPowerCount(6));
		boost.OnPowerClick(6);
		Assert.Equal(30, UserProfile.CoinBalance);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(6));

		boost.OnCloseButtonPressed(boost.transform);
		EngineLoop.RunSeconds(2f);
		Assert.Equal("EpisodeScreen", StackManager.Instance.PeekScreen().name);
		NoErrors();

		EngineLoop.Reset();
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);
		Assert.Equal(30, UserProfile.CoinBalance);
		Assert.Equal(UserProfile.GetFreeCoin() + UserProfile.GetPurchasedCoin() - UserProfile.GetSpentCoin(), UserProfile.CoinBalance);
	}

	[Fact]
	public void AGiftHoneyJarBoxAndWormFromTheLevelFileSitThroughTheStartAndAMatchHitsThem()
	{
		// A swap of 1_2 and 0_2 lines up colour 2 in row 0 with the gift of that colour (56, opened
		// by one hit) on 0_3; beside the line a box (9) and a worm (91), below it a honey jar of
		// colour 2 (22) that takes 30. A target out of reach.
		BoardScene.EditLevel(1, "<TargetScore>2000<", "<TargetScore>900000<", "<NoOfColors>", "<GiftBlast>1</GiftBlast><ColorBlast>30</ColorBlast><NoOfColors>",
			"<Candy>", "<Candy><CandyTag>4,2,3,56,4</CandyTag><CandyTag>0,9,2,91</CandyTag><CandyTag>0,0,22</CandyTag>");
		GamePlay board = BoardScene.Play(1);
		GameObject gift = board._BlockList[0][3]._Candy, box = board._BlockList[1][1]._Candy, worm = board._BlockList[1][3]._Candy, jar = board._BlockList[2][2]._Candy;
		Assert.Equal(new[] { "12", "8", "43", "13" }, new[] { gift, box, worm, jar }.Select(o => o.tag));

		// The gift opens into a power in its cell, the box breaks, the worm loses one of its two
		// lives and the jar takes the line's two candies; a second hit ends the worm.
		BoardScene.Swipe(board._BlockList[1][2], board._BlockList[0][2]);
		Assert.Same(gift, board._BlockList[0][3]._Candy);
		Assert.Contains(gift.tag, new[] { "1", "2", "3", "4" });
		Assert.Equal("0", box.tag);
		Assert.Equal("1", worm.transform.Find("health").GetComponent<TextMesh>().text);
		Assert.Equal(new[] { "28", "28" }, new[] { "main", "hide" }.Select(count => jar.transform.Find(count).GetComponent<TextMesh>().text));
		board.DowngradeBlockEnergy(board.GetBlockFromCandy(worm), false);
		EngineLoop.RunSeconds(1f);
		Assert.Null(board.GetBlockFromCandy(worm));
		NoErrors();
	}

	[Fact]
	public void TheHammerClearsAPieceWithoutUsingAMove()
	{
		// A target out of reach, so that no cascade ends the level.
		BoardScene.EditLevel(1, "<TargetScore>2000<", "<TargetScore>900000<");
		UserProfile.instance.SetPowerCount(1, 3);
		GamePlay board = BoardScene.Play(1);
		BlockManager cell = board._BlockList[4][3];
		GameObject piece = cell._Candy;

		GamePlayUI.instance.OnPowerSelected(GamePlayUI.instance.PowerPanel.transform.Find("Powers-Panel/Power-1"));
		EngineLoop.RunSeconds(0.6f);
		BoardScene.Touch(cell);

		Assert.Equal(20, GamePlayUI.instance.moveCount);
		Assert.Equal(2, UserProfile.instance.GetPowerCount(1));
		Assert.NotSame(piece, cell._Candy);
		NoErrors();
	}
}
