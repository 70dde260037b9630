using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Runs one level on the gameplay screen: it has the level read and the board laid out, keeps the
/// session's state (rescues, score, the boosters chosen before the level, the colour odds), runs
/// the clock of a time level, plays the in-game powers of the power panel, and ends the level:
/// the rescue offer (then the fail screen) when it is lost, the level complete screen when it is
/// won. Added to the gameplay root with GamePlay, CandyGenerator, LevelReader and MatchIndicator
/// when a level starts, and destroyed with them when it ends.
/// </summary>
public class GameProcess : MonoBehaviour
{
	public static GameProcess instance;

	// Seconds a move is worth on a time level (moves given by a rescue or a booster).
	public const float SecondsPerMove = 5f;

	// The camera that shows the board; touches on the board are read through it.
	[HideInInspector]
	public Camera boardCam;
	// The board object ("Board" under the gameplay root) and the holder of its cells and pieces.
	[HideInInspector]
	public GameObject gameBoard;
	[HideInInspector]
	public Transform blockRoot;

	[HideInInspector]
	public int isRescueUsedCount;
	[HideInInspector]
	public bool isRescueUsed, levelResultCalled, introDone, isHighScore;
	[HideInInspector]
	public int TotalLevelScore;

	// Boosters chosen before the level, and those won in the trophy tournament; GamePlay places
	// them on the board when the level starts.
	[HideInInspector]
	public List<PowerDetails> powerDetails = new List<PowerDetails>();
	[HideInInspector]
	public List<PowerDetails> TrophyPowerDetails = new List<PowerDetails>();

	// The colours of this level and their odds in percent (same order); new candies are drawn by
	// them.
	[HideInInspector]
	public List<int> ColorComb = new List<int>();
	[HideInInspector]
	public List<float> ColorCombProb = new List<float>();

	// Time level: seconds left on the clock.
	[HideInInspector]
	public bool isTimeLevel;
	[HideInInspector]
	public float timeLeft;
	private int shownSeconds = -1;

	// The in-game power waiting for the cell it goes on (0: none), whether it is a tutorial's free
	// use, and the first cell of the swap power.
	private int selectedPower;
	private bool isPowerForHelp;
	private BlockManager swapPowerFirst;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Transform board = transform.Find("Board");
		if (board == null)
		{
			board = new GameObject("Board").transform;
			board.SetParent(transform, false);
		}
		gameBoard = board.gameObject;
		blockRoot = board.Find("_BlockRoot");
		if (blockRoot == null)
		{
			blockRoot = new GameObject("_BlockRoot").transform;
			blockRoot.SetParent(board, false);
		}

		// The gameplay screen's canvas camera draws the board.
		Transform canvas = GamePlayUI.instance.transform.Find("Canvas");
		if (canvas != null && canvas.GetComponent<Canvas>() != null)
		{
			boardCam = canvas.GetComponent<Canvas>().worldCamera;
		}
		if (boardCam == null)
		{
			boardCam = Camera.main;
		}

		if (GamePlayInput.instance == null)
		{
			gameObject.AddComponent<GamePlayInput>();
		}
		// The pool of the board's effects comes on with the board (a honey jar's candies fly on it).
		GameUIController.Instance.ActivateParticleSpawner();

		// While the blast tournament runs, the rockets and bombs made by moves count for it.
		GamePlay.instance.ShowTournamentParticle = TournamentController.Instance.isTournamentStarted;
		LevelReader.instance.LoadLevel();

		GamePlayUI.instance.isGamePlay = true;
		GamePlayUI.instance.isGameLoadedSuccessfully = true;
		GamePlayUI.instance.setPowerStatus();
		GamePlayUI.instance.SetPowerCounts();
	}

	void Update()
	{
		GamePlay gamePlay = GamePlay.instance;
		if (gamePlay == null || levelResultCalled)
		{
			return;
		}
		if (isTimeLevel && introDone)
		{
			UpdateClock(gamePlay);
		}
		if (gamePlay.sugerCrushComplete)
		{
			LevelCompleted(gamePlay);
		}
		else if (gamePlay.gameOver && !gamePlay.isDoneAfterMoveCalled && !gamePlay.askedOnce)
		{
			LevelLost();
		}
	}

	/// <summary>
	/// The clock of a time level runs while the level is played; when it is out and the board is
	/// still, the level is lost (a won level has already started its finish).
	/// </summary>
	void UpdateClock(GamePlay gamePlay)
	{
		if (GamePlayUI.instance.isGamePaused || gamePlay.askedOnce || gamePlay.gameComplete || gamePlay.gameOver)
		{
			return;
		}
		if (timeLeft > 0f)
		{
			timeLeft = Mathf.Max(0f, timeLeft - Time.deltaTime);
			int seconds = Mathf.CeilToInt(timeLeft);
			if (seconds != shownSeconds)
			{
				shownSeconds = seconds;
				GamePlayUI.instance.updateMovesCountText(seconds);
			}
		}
		else if (!gamePlay.isDoneAfterMoveCalled)
		{
			InputController.Instance.DisableInput();
			gamePlay.gameOver = true;
		}
	}

	/// <summary>
	/// Adds seconds to the clock of a time level (extra time candies, rescues).
	/// </summary>
	public void AddTime(float seconds)
	{
		timeLeft += seconds;
	}

	/// <summary>
	/// The level is lost: the rescue offer opens (in the level editor the fail screen at once).
	/// </summary>
	void LevelLost()
	{
		levelResultCalled = true;
		InputController.Instance.DisableInputForDelay(0.7f);
		MatchIndicator.instance.StopHint();
		GamePlayUI.instance.isRescueDone = false;
		if (GamePlayUI.withCreator)
		{
			GamePlayUI.instance.OnLevelFail();
		}
		else
		{
			GamePlayUI.instance.OpenRescueScreen();
		}
	}

	/// <summary>
	/// The level is won and its finish has played: the score and stars go into the level's record
	/// and the level complete screen opens.
	/// </summary>
	void LevelCompleted(GamePlay gamePlay)
	{
		levelResultCalled = true;
		InputController.Instance.DisableInput();
		MatchIndicator.instance.StopHint();
		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
		LevelData levData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, theme);
		TotalLevelScore = gamePlay.levelScore;
		isHighScore = levData.LevelScore > 0 && gamePlay.levelScore > levData.LevelScore;
		if (gamePlay.levelScore > levData.LevelScore)
		{
			levData.LevelScore = gamePlay.levelScore;
		}
		if (gamePlay.starsInLevel > levData.LevelStar)
		{
			levData.LevelStar = gamePlay.starsInLevel;
		}
		levData.RemainingMoves = gamePlay.moveCounterTemp;
		GamePlayUI.instance.StartCoroutine("LevelCompleteAnimation", levData);
	}

	/// <summary>
	/// Clears the board of the level that ended (its cells and pieces), the candy pool, and the
	/// level's reader, so that the next level gets a fresh one.
	/// </summary>
	public void RemoveBoardData()
	{
		if (blockRoot != null)
		{
			Destroy(blockRoot.gameObject);
			blockRoot = null;
		}
		CandySpawner.CandyPool.Clear();
		LevelReader levelReader = GetComponent<LevelReader>();
		if (levelReader != null)
		{
			Destroy(levelReader);
		}
		introDone = false;
		selectedPower = 0;
	}

	#region In-game powers
	/// <summary>
	/// True while an in-game power waits for the cell it goes on.
	/// </summary>
	public bool IsPowerSelected
	{
		get { return selectedPower != 0; }
	}

	/// <summary>
	/// The player chose a power of the power panel (1 hammer, 2 horizontal line, 3 colour, 4
	/// vertical line, 5 swap); the next touch on the board gives it its cell. With none left, the
	/// purchase popup opens instead. Choosing the same power again puts it back.
	/// </summary>
	public void TriggerSelectedPower(int powerId)
	{
		if (GamePlay.instance == null || GamePlay.instance.isDoneAfterMoveCalled)
		{
			return;
		}
		if (selectedPower == powerId)
		{
			CancelSelectedPower();
			return;
		}
		if (UserProfile.instance.GetPowerCount(powerId) <= 0)
		{
			GameObject purchase = StackManager.Instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f, true);
			if (purchase != null && purchase.GetComponent<PowerPurchase_Gameplay>() != null)
			{
				purchase.GetComponent<PowerPurchase_Gameplay>().Power_Id = powerId;
			}
			return;
		}
		SelectPower(powerId, false);
	}

	public void TriggerHammerPowerHelp()
	{
		SelectPower(1, true);
	}

	public void TriggerSwapPowerForHelp()
	{
		SelectPower(5, true);
	}

	public void TriggerVerticleStripeHelp()
	{
		SelectPower(4, true);
	}

	public void TriggerHorizontalStripeHelp()
	{
		SelectPower(2, true);
	}

	void SelectPower(int powerId, bool forHelp)
	{
		selectedPower = powerId;
		isPowerForHelp = forHelp;
		swapPowerFirst = null;
		GamePlayUI.instance.isPowerInUse = true;
		MatchIndicator.instance.StopHint();
	}

	void CancelSelectedPower()
	{
		selectedPower = 0;
		isPowerForHelp = false;
		swapPowerFirst = null;
		GamePlayUI.instance.isPowerInUse = false;
		MatchIndicator.instance.StartHint();
	}

	/// <summary>
	/// The touched cell for the chosen power. The swap power takes two side by side cells, one touch
	/// each. A used power is taken from the player's stock (a tutorial's is free).
	/// </summary>
	public void UseSelectedPowerOn(BlockManager b)
	{
		int powerId = selectedPower;
		if (powerId == 5)
		{
			if (swapPowerFirst == null)
			{
				if (b._Candy != null)
				{
					swapPowerFirst = b;
				}
				return;
			}
			BlockManager first = swapPowerFirst;
			swapPowerFirst = null;
			if (!GamePlay.instance.CanSwap(first, b))
			{
				return;
			}
			PowerUsed(powerId);
			GamePlay.instance.StartCoroutine(GamePlay.instance.PlaySwapPower(first, b));
			return;
		}
		if (b._Candy == null && powerId != 1)
		{
			return;
		}
		PowerUsed(powerId);
		GamePlay.instance.StartCoroutine(GamePlay.instance.PlayInGamePower(powerId, b));
	}

	void PowerUsed(int powerId)
	{
		selectedPower = 0;
		if (!isPowerForHelp)
		{
			UserProfile.instance.SetPowerCount(powerId, UserProfile.instance.GetPowerCount(powerId) - 1, true);
			GamePlayUI.instance.setGamePowerTextCount(powerId);
		}
		isPowerForHelp = false;
		GamePlayUI.instance.InGamePowerUsed++;
	}
	#endregion
}
