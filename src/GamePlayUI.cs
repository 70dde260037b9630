/*
 * Runs the in-level HUD: the objective intro, the power panel that slides by screen orientation,
 * the move counter and star bar, and the choice of rescue, fail, complete and quit screens. One
 * live instance is reached through the static instance property, and Awake destroys any other
 * copy. OnEnable calls InitGameplay, which schedules ShowGameObjective. That method starts timers
 * that end in RemoveGameObjective, which hands control to GamePlay.SetGamePlay. A level ends
 * through OnLevelFail or LevelCompleteAnimation and OnLevelComplete, and each path calls
 * ResetLevel to clear board data and destroy the gameplay components. Several methods are started
 * by name through Invoke and StartCoroutine, so renaming them stops those calls without any
 * compile error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// As an INavigationController, the back button is answered by OnBackButton, which pauses the game
/// through the pause button.
/// </summary>
public class GamePlayUI : MonoBehaviour, INavigationController
{
	/// <summary>
	/// When true, OnApplicationPause never pauses the game on its own.
	/// </summary>
	public static bool withCreator;

	public GameObject PowerPanel;

	public GameObject TopPanel;

	public GameObject videoHelp;

	public GameObject PrefabBlackBgHelp;

	public GameObject PrefabHelpBox1;

	public GameObject PrefabbtnSkip;

	public GameObject candyBackGlow;

	public GameObject HelpStripe;

	public GameObject topLeftPoint;

	public GameObject topRightPoint;

	public GameObject bottomLeftPoint;

	public GameObject bottomRightPoint;

	public Text txtMoves;

	public GameObject GamePlayRootPanel;

	public GameObject GamePlayUICanvas;

	public Transform ScoreContainer;

	public Transform MovesPanel;

	public Transform StarPanel;

	/// <summary>
	/// Cleared in OnEnable; nothing here sets it back to true.
	/// </summary>
	[HideInInspector]
	public bool isGameLoadedSuccessfully;

    public List<Sprite> DragSprite;

	public Transform ObjectiveRoot;

	public Transform BossObjectiveContainer;

	public Transform dustbinContainer;

	public AudioSource gameplayBG;

	public GameObject btnPause;

	public GameObject PrefabBlock;

	public GameObject PrefabBgBox;

	public GameObject PrefabBlackBg;

	public GameObject PrefabhandParent;

	public GameObject PrefabBlackBgBlock;

	public GameObject PrefabBorderLine;

	public GameObject PrefabBorderAngle;

	public GameObject PrefabStick;

	public GameObject PrefabJellyTime;

	public GameObject Prefablevel_complete;

	public GameObject Prefablevel_complete_Other;

	public GameObject PrefabCandyStripe_joint;

	public GameObject PrefabTextContainer;

	public GameObject PrefablevelCompleteLoop;

	public GameObject PrefabTextMeshProContainer;

	public GameObject PrefabTextMeshProContainer1;

	public GameObject HelpForInGamePower;

	public List<GameObject> PrefabCandy;

	[HideInInspector]
	public int helpPowerID = -1;

	/// <summary>
	/// Starts true; dohelponScreeenFalse clears it after its delay and may then start match hints.
	/// </summary>
	[HideInInspector]
	public bool isHelpOnScreen = true;

	[NonSerialized]
	public List<BlockManager> HelpMatchCandyCount = new List<BlockManager>();

	/// <summary>
	/// Guards OnGameRescueFinished so a rescue result is handled once; no method here sets it back
	/// to false.
	/// </summary>
	[HideInInspector]
	public bool isRescueDone;

	[HideInInspector]
	public bool isGamePaused;

	/// <summary>
	/// While true, OpenRescueScreen skips the video rescue screen. Both tournament branches, in
	/// OnLevelComplete and OnLevelFail, set it back to false.
	/// </summary>
	[HideInInspector]
	public bool HasWatchedVideoInRescue;

	[HideInInspector]
	public bool isSPLLoaded;

	[HideInInspector]
	public bool isGamePlay;

	/// <summary>
	/// While true, OnPowerSelected plays neither the click sound nor the "Pressed" trigger. The
	/// tournament branches of OnLevelComplete set it back to false.
	/// </summary>
	[HideInInspector]
	public bool isPowerInUse;

	/// <summary>
	/// The per-level counters from here through InitialLevelStar are zeroed by
	/// ResetLevelPowersVars, which OnDisable calls.
	/// </summary>
	[HideInInspector]
	public int TapBlasts;

	[HideInInspector]
	public int PowersCreated;

	[HideInInspector]
	public int RainbowTapCounts;

	[HideInInspector]
	public int DiagonalStripesCreated;

	[HideInInspector]
	public int TwoRainbowCombined;

	[HideInInspector]
	public int PowerCombinationsWithRainbow;

	[HideInInspector]
	public int PowerCombinationsWithoutRainbow;

	[HideInInspector]
	public int MovesLessThanIdeal;

	[HideInInspector]
	public int TotalSpentGold;

	[HideInInspector]
	public int BoostPowerUsed;

	[HideInInspector]
	public int InGamePowerUsed;

	[HideInInspector]
	public int TotalRescueCount;

	[HideInInspector]
	public int TotalMultiRescueCount;

	/// <summary>
	/// When set, ResetLevel destroys the "cage" child of TopPanel.
	/// </summary>
	[HideInInspector]
	public bool IsCageMode;

	[HideInInspector]
	public int InitialLevelStar;

	[HideInInspector]
	public int CageModeMoveCount;

	[HideInInspector]
	public int totalMoves = -1;

	/// <summary>
	/// updateMovesCountText shows this value minus one, clamped at zero, so the default -1 displays
	/// as "0".
	/// </summary>
	[HideInInspector]
	public int moveCount = -1;

	[HideInInspector]
	public string LevelObjectiveName = string.Empty;

	/// <summary>
	/// InitGameplay replaces this with a fresh object each time the component is enabled.
	/// </summary>
	[HideInInspector]
	public RescueSpawnDetails Rescuedetails = new RescueSpawnDetails();

	private static GamePlayUI _instance;

	public LevelDifficulty currentLevelDifficulty;

	[NonSerialized]
	public List<int> HelpLevelNoList = new List<int>
	{
		1, 2, 3, 4, 7, 30
	};

	public List<Sprite> butterFlySprites = new List<Sprite>();

	public List<GameObject> FishCharacter = new List<GameObject>();

	public string levelType = string.Empty;

	public string levelTypeForRemainingObj = string.Empty;

	/// <summary>
	/// OnDisable uses this to restore the local position of each object moved back from the "Empty"
	/// container, keyed by object name.
	/// </summary>
	private Dictionary<string, Vector3> ObjectPosition = new Dictionary<string, Vector3>();

	public Dictionary<string, Vector3> BoardPosition = new Dictionary<string, Vector3>();

	public float ydifference = -1.2f;

	private GameObject Go_Level_Objective;

	public ObjectiveMode thisLevelObjective;

	public GameObject Power_Active_Sky;

	public GameObject BlackBG;

	public HelpLevelManager HelpDetails;

	[HideInInspector]
	public bool doShowTournamentRescue;

	public Sprite[] fruitSprites;

	public GameObject StarTournamentPrefab;

	public bool onFireHelpViewFlag;

	public float xdifference;

	/// <summary>
	/// Makes OnRemoveObjective act once per objective display. ShowGameObjective clears it, and
	/// either exit path sets it.
	/// </summary>
	private bool isExitAnimationCalled;

	/// <summary>
	/// True while a power hint animation runs. StartInGamePowerAnim sets it and StopInGamePowerAnim
	/// clears it.
	/// </summary>
	private bool ispowerAnim;

	public static bool enableSortFlow;

	public static bool localPath = true;

	/// <summary>
	/// Looks the instance up lazily when the cached one is null, so it can still return null if the
	/// scene has no GamePlayUI.
	/// </summary>
	public static GamePlayUI instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<GamePlayUI>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// A second GamePlayUI destroys its own GameObject and stops. Otherwise the help list takes its
	/// HelpLevel values from the profile, matching entries by HelpDesc, and the unlock list takes
	/// its Level_obj values, matching by Id_obj. Profile entries with no match are ignored, and
	/// Find updates only the first match when there are duplicates.
	/// </summary>
	private void Awake()
	{
		if ((bool)_instance && _instance.gameObject != base.gameObject)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		_instance = UnityEngine.Object.FindObjectOfType<GamePlayUI>();
		if ((bool)HelpDetails)
		{
			UserProfile.instance.levelSequenceDetails.helpOrderDetails.ForEach(delegate(HelpDetails o)
			{
				if (HelpDetails.lst_HelpDetails.Exists((HelpDetails a) => a.HelpDesc == o.HelpDesc))
				{
					HelpDetails.lst_HelpDetails.Find((HelpDetails a) => a.HelpDesc == o.HelpDesc).HelpLevel = o.HelpLevel;
				}
			});
		}
		if (!(UserProfile.instance.ObjUnlockDetails == null) && UserProfile.instance.ObjUnlockDetails.lst_ObjectUnlock.Count >= 0)
		{
			UserProfile.instance.levelSequenceDetails.objectSequence.ForEach(delegate(ObjectSequence o)
			{
				if (UserProfile.instance.ObjUnlockDetails.lst_ObjectUnlock.Exists((ObjectSequence a) => a.Id_obj == o.Id_obj))
				{
					UserProfile.instance.ObjUnlockDetails.lst_ObjectUnlock.Find((ObjectSequence a) => a.Id_obj == o.Id_obj).Level_obj = o.Level_obj;
				}
			});
		}
	}

	public bool OnBackButton()
	{
		// The return value's meaning comes from INavigationController; this method always pauses
		// and returns false.
		btnPause.GetComponent<PauseButton>().PauseGame();
		return false;
	}

	/// <summary>
	/// Resets the tournament-rescue and loaded flags, then starts the intro. It calls the
	/// orientation handler once by hand, so the mask matches the current orientation even if no
	/// change event fires.
	/// </summary>
	private void OnEnable()
	{
		doShowTournamentRescue = true;
		isGameLoadedSuccessfully = false;
		InitGameplay();
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		OrientationDetector_OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
	}

	private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
	{
		// Invoke with zero delay runs OnOrientationChange later rather than inside the event
		// callback. It is called by name, so the method name must not change.
		Invoke("OnOrientationChange", 0f);
	}

	private void OnApplicationPause(bool isPaused)
	{
		// Auto-pauses only when the app is backgrounded, the top screen is "GamePlay", the level
		// is neither complete nor over, and input is enabled.
		if (!withCreator && isPaused && Singleton<StackManager>.Instance.PeekScreen().name == "GamePlay" && !GamePlay.instance.gameComplete && !GamePlay.instance.gameOver && InputController.canInput)
		{
			btnPause.GetComponent<PauseButton>().PauseGame();
		}
	}

	private void OnOrientationChange()
	{
		GameObject gameObject = instance.TopPanel.transform.Find("MaskObject").gameObject;
		// The top panel's mask is shown only in portrait and hidden in every other orientation.
		gameObject.gameObject.SetActive((Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) ? true : false);
	}

	/// <summary>
	/// Sets the UI canvas to the "particle" sorting layer, which OnDisable restores to "Default".
	/// It disables input and schedules ShowGameObjective after 1.1 seconds. If no background music
	/// source is assigned, it falls back to the object named "GameplayBGSound".
	/// </summary>
	private void InitGameplay()
	{
		TopPanel.transform.Find("txt-LevelNo").gameObject.SetActive(true);
		Rescuedetails = new RescueSpawnDetails();
		Singleton<GameUIController>.Instance.UICanvas.sortingLayerName = "particle";
		Singleton<GameUIController>.Instance.UICanvas.sortingOrder = 0;
		Invoke("ShowGameObjective", 1.1f);
		Singleton<InputController>.Instance.DisableInput();
		HidePowerPanel();
		if (gameplayBG == null)
		{
			gameplayBG = GameObject.Find("GameplayBGSound").GetComponent<AudioSource>();
		}
	}

	public void SpawnOnFirehelp()
	{
		GameObject gameObject = Singleton<StackManager>.Instance.SpawnUIScreen("OnfireHelp", false, true);
		// The screen is pushed to z -650 in its anchored position.
		gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -650f);
	}

	public void ResetLevelPowersVars()
	{
		TapBlasts = 0;
		PowersCreated = 0;
		RainbowTapCounts = 0;
		DiagonalStripesCreated = 0;
		TwoRainbowCombined = 0;
		PowerCombinationsWithRainbow = 0;
		PowerCombinationsWithoutRainbow = 0;
		MovesLessThanIdeal = 0;
		TotalSpentGold = 0;
		BoostPowerUsed = 0;
		InGamePowerUsed = 0;
		TotalRescueCount = 0;
		TotalMultiRescueCount = 0;
		InitialLevelStar = 0;
	}

	/// <summary>
	/// flag permits the star-tournament rescue only when stars can still be gained. It turns false
	/// if the saved level already has a score and the current stars do not exceed the saved stars,
	/// if the current stars are zero, or if a special theme is running. For example, with a saved
	/// LevelStar of 2 and a score above 0, a current starsInLevel of 2 gives 2 - 2 = 0, so flag is
	/// false. With a saved LevelScore of 0, only the other two checks apply.
	/// </summary>
	public void OpenRescueScreen()
	{
		bool flag = true;
		LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, string.Empty);
		if (levelData != null && levelData.LevelScore > 0 && GamePlay.instance.starsInLevel - levelData.LevelStar <= 0)
		{
			flag = false;
		}
		if (GamePlay.instance.starsInLevel <= 0)
		{
			flag = false;
		}
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
		{
			flag = false;
		}
		// Priority runs star-tournament rescue, then blast-tournament rescue, then the video
		// rescue, then the plain rescue. Clearing doShowTournamentRescue limits the tournament
		// screens to one showing per enable, because OnEnable sets it back to true.
		if (doShowTournamentRescue && PlayerPrefs.GetInt("StarTournamentShowRescue", 0) == 0 && flag && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0.0)
		{
			doShowTournamentRescue = false;
			Singleton<StackManager>.Instance.SpawnUIScreen("StarTournamentRescueScreen", false, true);
		}
		else if (doShowTournamentRescue && PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0 && GamePlay.instance.TournamentBlastCounter > 0 && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0.0)
		{
			doShowTournamentRescue = false;
			Singleton<StackManager>.Instance.SpawnUIScreen("TournamentRescueScreen", false, true);
		}
		else if (Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video) && !HasWatchedVideoInRescue)
		{
			// The video and plain variants are both renamed "Rescue", so either one answers to the
			// same object name.
			GameObject gameObject = Singleton<StackManager>.Instance.SpawnUIScreen("Rescue-Objective-Video", false, 0.7f, true);
			gameObject.name = "Rescue";
		}
		else
		{
			GameObject gameObject2 = Singleton<StackManager>.Instance.SpawnUIScreen("Rescue-Objective", false, 0.7f, true);
			gameObject2.name = "Rescue";
		}
		Girl_Character.instance.OnRescue(false);
		HidePowerPanel();
	}

	/// <summary>
	/// Does nothing unless more than 20 levels are unlocked, the trophy timer is running and the
	/// manager exists. On a first trophy with no saved status, it stores "1_levelNo" and drops the
	/// pending level key.
	/// </summary>
	private void SetTrophyLevelSatus(int levelNo)
	{
		if (UserProfile.LastUnlokedLevel <= 20 || !(Singleton<Trophy_Timer>.Instance.TrophyTime > 0.0) || !(Singleton<TrophyTournamentManager>.Instance != null))
		{
			return;
		}
		if (Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount == 0 && !PlayerPrefs.HasKey("TrophyStatus") && levelNo >= UserProfile.LastUnlokedLevel)
		{
			PlayerPrefs.SetString("TrophyStatus", "1_" + levelNo);
			PlayerPrefs.DeleteKey("TrophyLevelStatus");
			return;
		}
		// The status string is stored as "count_level". With fewer than two parts the values
		// default to 1 and 20, and a part that fails to parse becomes 1.
		string @string = PlayerPrefs.GetString("TrophyStatus", "1_" + levelNo);
		int num = 1;
		int num2 = 20;
		if (@string.Split('_').Length >= 2)
		{
			num = @string.Split('_')[0].TryParseInt(1);
			num2 = @string.Split('_')[1].TryParseInt(1);
		}
		int @int = PlayerPrefs.GetInt("TrophyLevelStatus");
		// The count rises only when the pending key matches this level, and the level is above the
		// stored level and at least the last unlocked level. The count is capped at 5. For
		// example, "2_35" with levelNo 36 and LastUnlokedLevel 36 becomes "3_36".
		if (@int == levelNo)
		{
			PlayerPrefs.DeleteKey("TrophyLevelStatus");
			if (levelNo >= num2 + 1 && levelNo >= UserProfile.LastUnlokedLevel && levelNo >= UserProfile.LastUnlokedLevel)
			{
				num = ((num + 1 < 5) ? (num + 1) : 5);
				PlayerPrefs.SetString("TrophyStatus", num + "_" + levelNo);
			}
		}
	}

	/// <summary>
	/// Adds this level's tournament blasts to the tournament score. It hands levData to whichever
	/// complete screen will read it and hides the pause button. The trophy status is updated only
	/// for normal episode levels when the popup key exists. After 0.2 seconds it finishes in
	/// OnLevelComplete.
	/// </summary>
	private IEnumerator LevelCompleteAnimation(LevelData levData)
	{
		Singleton<TournamentController>.Instance.IncreamentTournamentScore(GamePlay.instance.TournamentBlastCounter);
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || (UnityEngine.Object)EpisodeScreenManager.instance != (UnityEngine.Object)null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		{
			LevelComplete.levData = levData;
		}
		else
		{
			LevelTournament10_LevelComplete.levData = levData;
		}
		HideObjectivePanel();
		if ((UnityEngine.Object)EpisodeScreenManager.instance != (UnityEngine.Object)null && !Singleton<TournamentManager>.Instance.IsTournamentLevelRunning && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && PlayerPrefs.HasKey("TrophyTournamentPopup"))
		{
			SetTrophyLevelSatus(levData.LevelNo);
		}
		yield return new WaitForSeconds(0.2f);
		OnLevelComplete();
	}

	/// <summary>
	/// Outside a tournament it shows LevelComplete and resets the level. In a Level_10 tournament
	/// with levels still to play, it shows the between-levels screen. For example, with totalLevels
	/// 10, CurrentLevel 9 takes that branch, while CurrentLevel 10 takes the final branch below.
	/// </summary>
	private void OnLevelComplete()
	{
		if (!Singleton<TournamentManager>.Instance.IsTournamentLevelRunning)
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("LevelComplete", false, 0.7f, true);
			ResetLevel();
		}
		else
		{
			HasWatchedVideoInRescue = false;
			if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10) && UserProfile.CurrentLevel < Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels)
			{
				ResetLevel();
				Singleton<StackManager>.Instance.SpawnUIScreen("LevelTournament_10_LevelComplete", false, 0.7f, true);
				isPowerInUse = false;
			}
			else
			{
				if (instance != null)
				{
					instance.ResetLevel();
				}
				// The final branch returns the level-complete fireworks to the particle pool and
				// re-parents them under the pool root.
				GameObject gameObject = GameObject.Find("FireworksLevelComplete");
				if (gameObject != null)
				{
					Transform parent = gameObject.transform;
					ParticleSpawner.ParticlePool.Despawn(parent, 0f);
					parent.SetParent(ParticleSpawner.PartiplePoolRoot);
				}
				// The popped screen is kept and only deactivated at the end, after the episode
				// screen has been spawned.
				GameObject gameObject2 = Singleton<StackManager>.Instance.PopScreeen();
				isPowerInUse = false;
				UserProfile.instance.UpdateLevelData(LevelTournament10_LevelComplete.levData, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
				// Progress advances only when the finished level is the theme's last unlocked
				// level and the tournament has levels left. The boost screen and unlock flags are
				// then set for the episode screen.
				if (UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel)
				{
					Singleton<LevelTournamentManager>.Instance.SetLevelStatus(UserProfile.CurrentLevel, true);
					if (Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress < Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels)
					{
						Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress++;
						UserProfile.SetCurrentLevel(Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress);
						UserProfile.SetThemeLastUnlokedLevel(Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress);
						EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
						EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
					}
				}
				instance.gameplayBG.Stop();
				Singleton<LifeController>.Instance.AddLife(1, false);
				Singleton<StackManager>.Instance.SpawnUIScreen("EpisodeScreen", true, 1f, true);
				Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
				gameObject2.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Undoes the layout changes made for gameplay. It hides the top panel and pause button and
	/// sets the canvas camera to clear depth only.
	/// </summary>
	private void OnDisable()
	{
		doShowTournamentRescue = false;
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
		instance.TopPanel.gameObject.SetActive(false);
		HideObjectivePanel();
		Canvas component = instance.transform.Find("Canvas").GetComponent<Canvas>();
		GameObject gameObject = instance.transform.Find("GamePlay").gameObject;
		Camera worldCamera = component.worldCamera;
		if (worldCamera != null)
		{
			worldCamera.clearFlags = CameraClearFlags.Depth;
		}
		// Children of the "Empty" container whose names contain "Path_" are destroyed. The rest
		// are moved back under the canvas and repositioned from ObjectPosition. They are first
		// copied into lists because re-parenting or destroying children while enumerating a
		// Transform changes that same child list.
		Transform transform = component.transform.Find("Empty");
		if (transform != null)
		{
			transform.transform.Find("Background").GetComponent<Canvas>().sortingOrder = 0;
			transform.transform.Find("Background").GetComponent<Canvas>().overrideSorting = false;
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
			List<Transform> list = new List<Transform>();
			List<Transform> list2 = new List<Transform>();
			foreach (Transform item in transform)
			{
				if (item.name.Contains("Path_"))
				{
					list2.Add(item);
				}
				else
				{
					list.Add(item);
				}
			}
			foreach (Transform item2 in list2)
			{
				UnityEngine.Object.Destroy(item2.gameObject);
			}
			foreach (Transform item3 in list)
			{
				item3.SetParent(component.transform);
				if (ObjectPosition.ContainsKey(item3.name))
				{
					item3.transform.localPosition = ObjectPosition[item3.name];
				}
			}
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		// Puts the gameplay root back at the origin and makes the background fill its parent again
		// with zero offsets.
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		RectTransform component2 = component.transform.Find("Background").GetComponent<RectTransform>();
		component2.offsetMax = new Vector2(0f, 0f);
		component2.offsetMin = new Vector2(0f, 0f);
		ResetLevelPowersVars();
		// Returns the shared UI canvas to the "Default" layer when the controller and its canvas
		// still exist.
		if ((bool)Singleton<GameUIController>.Instance && (bool)Singleton<GameUIController>.Instance.UICanvas)
		{
			Singleton<GameUIController>.Instance.UICanvas.sortingLayerName = "Default";
			Singleton<GameUIController>.Instance.UICanvas.sortingOrder = 0;
		}
	}

	/// <summary>
	/// On a failed level, drops the pending trophy level key. If the level is past the last trophy
	/// level and at the newest unlocked level, it marks the trophy as lost and deletes the saved
	/// status.
	/// </summary>
	private void ResetTrophyLevelSatus(int levelNo)
	{
		if (UserProfile.LastUnlokedLevel > 20 && Singleton<Trophy_Timer>.Instance.TrophyTime > 0.0 && Singleton<TrophyTournamentManager>.Instance != null && Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount > 0 && PlayerPrefs.HasKey("TrophyStatus"))
		{
			int lastTrophyLevel = Singleton<TrophyTournamentManager>.Instance.GetLastTrophyLevel();
			PlayerPrefs.DeleteKey("TrophyLevelStatus");
			if (levelNo >= lastTrophyLevel + 1 && levelNo >= UserProfile.LastUnlokedLevel && levelNo >= UserProfile.LastUnlokedLevel)
			{
				Singleton<TrophyTournamentManager>.Instance.isLossTrophy = true;
				PlayerPrefs.DeleteKey("TrophyStatus");
			}
		}
	}

	/// <summary>
	/// Records rescue statistics unless the running theme is Level_5. MaxRescueCount keeps the
	/// larger value, the total grows by this level's uses, and more than one use counts as a
	/// multi-rescue. For example, with a stored max of 1 and 2 uses, the max becomes 2, the total
	/// rises by 2 and the multi count by 1. A running Level_5 tournament has its progress deleted
	/// instead.
	/// </summary>
	public void OnLevelFail()
	{
		StarPanel.gameObject.SetActive(false);
		HideObjectivePanel();
		if ((UnityEngine.Object)EpisodeScreenManager.instance != (UnityEngine.Object)null && !Singleton<TournamentManager>.Instance.IsTournamentLevelRunning && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && PlayerPrefs.HasKey("TrophyTournamentPopup"))
		{
			ResetTrophyLevelSatus(UserProfile.CurrentLevel);
		}
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() != TournamentTypes.Level_5.ToString())
		{
			LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
			if (levelData != null)
			{
				if (GameProcess.instance.isRescueUsedCount > 0)
				{
					levelData.MaxRescueCount = ((levelData.MaxRescueCount <= GameProcess.instance.isRescueUsedCount) ? GameProcess.instance.isRescueUsedCount : levelData.MaxRescueCount);
					levelData.TotalRescueCount += GameProcess.instance.isRescueUsedCount;
					if (GameProcess.instance.isRescueUsedCount > 1)
					{
						levelData.TotalMultiRescueCount++;
					}
				}
				UserProfile.instance.UpdateLevelData(levelData, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
			}
		}
		if (Singleton<TournamentManager>.Instance.IsTournamentLevelRunning && Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
		{
			UserProfile.instance.DeleteLevelProgress_Tournament(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType, true);
		}
		// The use count is zeroed after it is recorded, so the next attempt starts at 0.
		GameProcess.instance.isRescueUsedCount = 0;
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || (UnityEngine.Object)EpisodeScreenManager.instance != (UnityEngine.Object)null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("LevelFail", false, 0.7f, true);
		}
		else
		{
			instance.HasWatchedVideoInRescue = false;
			if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
			{
				Singleton<StackManager>.Instance.SpawnUIScreen("LevelTournament_5_LevelFailed", false, 0.7f, true);
			}
			else
			{
				Singleton<StackManager>.Instance.SpawnUIScreen("LevelTournament_10_LevelFailed", false, 0.7f, true);
			}
		}
		// ResetLevel runs after the statistics above because it destroys the GameProcess component
		// that holds them.
		HidePowerPanel();
		ResetLevel();
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
	}

	private void setBottomBoarder()
	{
		GamePlay.instance.setBottomBoarder();
	}

	/// <summary>
	/// Snaps the top panel to y 0 and blocks input for 4 seconds while the objective screen plays.
	/// It schedules gameplaystartValue at 3.3 seconds. RemoveGameObjectiveAnim is started by name
	/// so that OnRemoveObjective and RemoveGameObjective can stop it by the same name.
	/// </summary>
	public void ShowGameObjective()
	{
		TopPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(TopPanel.GetComponent<RectTransform>().anchoredPosition.x, 0f);
		Singleton<InputController>.Instance.DisableInputForDelay(4f);
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audio_play();
			if (thisLevelObjective.Equals(ObjectiveMode.Boss1) || thisLevelObjective.Equals(ObjectiveMode.Boss2) || thisLevelObjective.Equals(ObjectiveMode.Boss3))
			{
				base.Invoke("fun", GetComponent<AudioSource>().clip.length + 1.5f);
			}
		}
		Singleton<FlurryController>.Instance.LogFlurryScreen("GameLevelObjective", false, true, "Flurry;GoogleAnalytics;Firebase");
		GameObject gameObject = Singleton<StackManager>.Instance.SpawnUIScreen("Level-Objective-00", false, 0f, true);
		isExitAnimationCalled = false;
		RectTransform component = gameObject.GetComponent<RectTransform>();
		Invoke("gameplaystartValue", 3.3f);
		StartCoroutine("RemoveGameObjectiveAnim", false);
	}

	/// <summary>
	/// Runs the same panel steps as the timed exit, then ends the intro right away.
	/// </summary>
	public void OnObjectiveRemoved()
	{
		EnableObjective();
		InitPowerPanel(0.3f);
		ShowObjectivePanel(0.2f);
		RemoveGameObjective();
	}

	/// <summary>
	/// Early exit from the intro, ignored once either exit has begun. It cancels the timers from
	/// ShowGameObjective, runs the immediate exit coroutine and moves gameplaystartValue to 0.6
	/// seconds from now.
	/// </summary>
	public void OnRemoveObjective()
	{
		if (!isExitAnimationCalled)
		{
			isExitAnimationCalled = true;
			CancelInvoke("gameplaystartValue");
			CancelInvoke("RemoveGameObjective");
			StopCoroutine("RemoveGameObjectiveAnim");
			StartCoroutine("RemoveGameObjectiveAnim1");
			Invoke("gameplaystartValue", 0.6f);
		}
	}

	private void fun()
	{
	}

	public void ObjectiveRootAnim()
	{
	}

	private void EnableTouch()
	{
		Singleton<InputController>.Instance.EnableInput();
		isGamePaused = false;
	}

	/// <summary>
	/// After 2.5 seconds it marks the exit as begun, which makes later OnRemoveObjective calls do
	/// nothing. It then reveals the objective icons, slides in the power panel and shows the pause
	/// button. This coroutine does not itself call RemoveGameObjective.
	/// </summary>
	private IEnumerator RemoveGameObjectiveAnim(bool isHelpLevel = false)
	{
		yield return new WaitForSeconds(2.5f);
		isExitAnimationCalled = true;
		EnableObjective();
		InitPowerPanel(0.3f);
		ShowObjectivePanel(0.2f);
		yield return new WaitForSeconds(0.1f);
		Go_Level_Objective = null;
	}

	/// <summary>
	/// Same panel steps with no initial wait. About 0.2 seconds later it removes the objective and
	/// starts gameplay.
	/// </summary>
	private IEnumerator RemoveGameObjectiveAnim1()
	{
		EnableObjective();
		InitPowerPanel(0.3f);
		ShowObjectivePanel(0.2f);
		yield return new WaitForSeconds(0.1f);
		Go_Level_Objective = null;
		yield return new WaitForSeconds(0.1f);
		RemoveGameObjective();
	}

	private void resetScale(GameObject go)
	{
		if ((bool)go)
		{
			go.transform.localScale = new Vector2(1.3f, 1.3f);
		}
	}

	private void resetScale1(GameObject go)
	{
		if ((bool)go)
		{
			go.transform.localScale = new Vector2(1.3f, 1.3f);
		}
	}

	/// <summary>
	/// Shows every active objective's icon, and its count text only when no boss is set, then
	/// destroys the small candy carried by the collect effect.
	/// </summary>
	private void decorativeCollect(collectCandyComplete ccc)
	{
		foreach (Transform item in ObjectiveRoot)
		{
			if (item.gameObject.activeSelf)
			{
				item.Find("img-objective").gameObject.SetActive(true);
				if (GamePlay.instance.bossNo == 0)
				{
					item.Find("txt-Count").gameObject.SetActive(true);
				}
			}
		}
		UnityEngine.Object.Destroy(ccc.candySmall);
	}

	/// <summary>
	/// For each active objective it shows the icon and resets any tint to opaque white. The count
	/// text appears only when bossNo is 0.
	/// </summary>
	private void EnableObjective()
	{
		foreach (Transform item in ObjectiveRoot)
		{
			if (item.gameObject.activeSelf)
			{
				item.Find("img-objective").gameObject.SetActive(true);
				if (item.Find("img-objective").GetComponent<Image>() != null)
				{
					item.Find("img-objective").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				}
				if (GamePlay.instance.bossNo == 0)
				{
					item.Find("txt-Count").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Stops every pending intro timer so nothing fires a second time. It pops the objective screen
	/// only if it is still the top screen. SetGamePlay runs as a coroutine on this component, so
	/// disabling this object stops it.
	/// </summary>
	private void RemoveGameObjective()
	{
		CancelInvoke("gameplaystartValue");
		CancelInvoke("RemoveGameObjective");
		StopCoroutine("RemoveGameObjectiveAnim");
		StopCoroutine("RemoveGameObjectiveAnim1");
		if ((bool)Singleton<StackManager>.Instance.PeekScreen() && Singleton<StackManager>.Instance.PeekScreen().name == "Level-Objective-00")
		{
			Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		}
		StartCoroutine(GamePlay.instance.SetGamePlay());
	}

	private void ShowPanel()
	{
		if (!GamePlay.instance.helpLevel)
		{
			ShowPowerPanel(0.5f);
		}
	}

	private void ShowObjectivePanel(float Delay)
	{
		btnPause.GetComponent<PauseButton>().ShowPauseButton();
	}

	private void HideObjectivePanel()
	{
		btnPause.GetComponent<PauseButton>().HidePauseButton();
	}

	/// <summary>
	/// Only in LandscapeLeft, it lowers the board to y -0.7. Other orientations leave it where it
	/// is.
	/// </summary>
	private void gameplaystartValue()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			GameObject gameObject = instance.GamePlayRootPanel.transform.Find("Board").gameObject;
			if (gameObject != null)
			{
				gameObject.transform.localPosition = new Vector3(0f, -0.7f, 0f);
			}
		}
	}

	/// <summary>
	/// Covers powers 1 to 4. A Power_i_Status of 0, or a missing key, counts as locked: the lock
	/// shows and the count, image and enable button hide. The disable button is always hidden here;
	/// setGamePowerTextCount turns it on when a count is zero.
	/// </summary>
	public void setPowerStatus()
	{
		for (int i = 1; i <= 4; i++)
		{
			bool flag = (PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0) ? true : false;
			Transform transform = PowerPanel.transform.Find("Powers-Panel").Find("Power-" + i);
			transform.Find("power-count-bg").gameObject.SetActive(!flag);
			transform.Find("power-count-plus").gameObject.SetActive(!flag);
			transform.Find("power-img").gameObject.SetActive(!flag);
			transform.Find("btn-power-enable").gameObject.SetActive(!flag);
			transform.Find("btn-power-disable").gameObject.SetActive(false);
			transform.Find("power-lock").gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// Waits 3 seconds and checks the flag again. Of several overlapping calls, only the first to
	/// finish waiting enables the power image's Animator, and only if that power's slot is active.
	/// </summary>
	public IEnumerator StartInGamePowerAnim(int powerId = 1)
	{
		if (!ispowerAnim)
		{
			yield return new WaitForSeconds(3f);
			if (!ispowerAnim)
			{
				ispowerAnim = true;
				Transform power = PowerPanel.transform.Find("Powers-Panel").Find("Power-" + powerId);
				if (power.gameObject.activeSelf)
				{
					power.Find("power-img").GetComponent<Animator>().enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// For each active slot among 1 to 4, it stops the animator and tweens the bottom child back to
	/// the origin over 0.3 seconds. It also hides the highlight that the animation may have left
	/// on.
	/// </summary>
	public void StopInGamePowerAnim()
	{
		if (ispowerAnim)
		{
			for (int i = 1; i <= 4; i++)
			{
				Transform transform = PowerPanel.transform.Find("Powers-Panel").Find("Power-" + i);
				if (transform.gameObject.activeSelf)
				{
					transform.Find("power-img").GetComponent<Animator>().enabled = false;
					transform.Find("power-img").Find("power-bottom_child").GetComponent<RectTransform>()
						.DOAnchorPos3D(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.Linear);
					transform.Find("power-img").Find("power-enable_highlight").gameObject.SetActive(false);
				}
			}
			ispowerAnim = false;
		}
	}

	/// <summary>
	/// Refreshes ids 1 to 8 except 5, and only while isGamePlay is set. setGamePowerTextCount
	/// returns without effect when no "Power-id" child exists.
	/// </summary>
	public void SetPowerCounts()
	{
		for (int i = 1; i <= 8; i++)
		{
			if (instance != null && instance.isGamePlay && i != 5)
			{
				instance.setGamePowerTextCount(i);
			}
		}
	}

	/// <summary>
	/// For an unlocked power, a count of 0 shows the plus icon and the disable button, and any
	/// other count shows the count badge. The count text is written even when the power is locked.
	/// </summary>
	public void setGamePowerTextCount(int powerId)
	{
		int powerCount = UserProfile.instance.GetPowerCount(powerId);
		Transform transform = PowerPanel.transform.Find("Powers-Panel").Find("Power-" + powerId);
		if (transform != null)
		{
			Transform transform2 = transform.Find("power-count-bg");
			Transform transform3 = transform.Find("power-count-plus");
			bool flag = (PlayerPrefs.GetInt("Power_" + powerId + "_Status", 0) == 0) ? true : false;
			if (!flag)
			{
				if (powerCount == 0)
				{
					transform2.gameObject.SetActive(false);
					transform3.gameObject.SetActive(true);
					transform.Find("btn-power-disable").gameObject.SetActive(true);
				}
				else
				{
					transform2.gameObject.SetActive(true);
					transform3.gameObject.SetActive(false);
					transform.Find("btn-power-disable").gameObject.SetActive(false);
				}
			}
			transform2.Find("count").GetComponent<Text>().text = powerCount.ToString();
		}
	}

	/// <summary>
	/// A successful rescue brings back the power panel and raises RescueUseCountInLevel, capped at
	/// 6 (5 becomes 6, and 6 stays 6). A declined rescue fails the level after 0.4 seconds. Either
	/// way, later calls are ignored.
	/// </summary>
	public void OnGameRescueFinished(bool rescueStatus)
	{
		if (!isRescueDone)
		{
			if (rescueStatus)
			{
				ShowPowerPanel(0.4f);
				Girl_Character.instance.OnRescueComplete();
				if (GamePlay.instance.RescueUseCountInLevel < 6)
				{
					GamePlay.instance.RescueUseCountInLevel++;
				}
			}
			else
			{
				Invoke("OnLevelFail", 0.4f);
			}
			isRescueDone = true;
		}
	}

	/// <summary>
	/// Snaps the panel off-screen and then slides it in after Delay. In landscape it goes from x
	/// 200 to 38, and in portrait from y -250 to -25. ShowPowerPanel and HidePowerPanel use these
	/// same two positions, and other orientations leave the panel alone.
	/// </summary>
	public void InitPowerPanel(float Delay)
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			PowerPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f, -30f);
			PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(38f, -30f), 0.3f).SetDelay(Delay);
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			PowerPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(30f, -250f);
			PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(30f, -25f), 0.3f).SetDelay(Delay);
		}
	}

	public void ShowPowerPanel(float Delay = 0f)
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(38f, -30f), 0.3f).SetDelay(Delay);
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(30f, -25f), 0.3f).SetDelay(Delay);
		}
	}

	public void HidePowerPanel()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(200f, -30f), 0.3f);
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			PowerPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(30f, -250f), 0.3f);
		}
	}

	public void PauseGame()
	{
		HidePowerPanel();
	}

	public void ResumeGame()
	{
		ShowPowerPanel();
	}

	public void ShowPauseButton()
	{
		btnPause.GetComponent<PauseButton>().ShowPauseButton();
	}

	public void HidePauseButton()
	{
		btnPause.GetComponent<PauseButton>().HidePauseButton();
	}

	/// <summary>
	/// The power id is the last character of the slot name, so "Power-4" gives 4 and only
	/// single-digit ids work. Powers 1, 2, 4 and 5 start their help flow when the matching help
	/// counter or stage equals 1, and otherwise trigger normally. Any other digit, or a failed
	/// parse, triggers nothing, but input is still locked for 0.5 seconds.
	/// </summary>
	public void OnPowerSelected(Transform powerParent)
	{
		instance.StopInGamePowerAnim();
		if (InputController.canInput)
		{
			string text = powerParent.name;
			int result = 0;
			bool flag = int.TryParse(text.Substring(text.Length - 1, 1), out result);
			if (flag)
			{
				if (AudioManager.isSoundEnabled && !isPowerInUse)
				{
					Singleton<GameUIController>.Instance.transform.audioSource().Play();
				}
				switch (result)
				{
				case 1:
					if (GamePlay.instance.powerLevelHammerHelpCount == 1)
					{
						GameProcess.instance.TriggerHammerPowerHelp();
					}
					else
					{
						GameProcess.instance.TriggerSelectedPower(result);
					}
					break;
				case 5:
					if (GamePlay.instance.helpSwapPowerStage == 1)
					{
						GameProcess.instance.TriggerSwapPowerForHelp();
					}
					else
					{
						GameProcess.instance.TriggerSelectedPower(result);
					}
					break;
				case 4:
					if (GamePlay.instance.powerLevelVStripeHelpCount == 1)
					{
						GameProcess.instance.TriggerVerticleStripeHelp();
					}
					else
					{
						GameProcess.instance.TriggerSelectedPower(result);
					}
					break;
				case 2:
					if (GamePlay.instance.powerLevelHStripeHelpCount == 1)
					{
						GameProcess.instance.TriggerHorizontalStripeHelp();
					}
					else
					{
						GameProcess.instance.TriggerSelectedPower(result);
					}
					break;
				case 3:
					GameProcess.instance.TriggerSelectedPower(result);
					break;
				}
			}
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			if ((bool)powerParent.GetComponent<Animator>() && !isPowerInUse)
			{
				powerParent.GetComponent<Animator>().SetTrigger("Pressed");
			}
		}
	}

	public void OnQuitButtonPressed()
	{
		// Pops the current top screen before spawning the confirmation screen for a normal level,
		// a Level_5 tournament or a Level_10 tournament.
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || (UnityEngine.Object)EpisodeScreenManager.instance != (UnityEngine.Object)null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("QuitConfirm-Level", false, 0.7f, true);
		}
		else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("LevelTournament_5_QuitConfirm", false, 0.7f, true);
		}
		else
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("LevelTournament_10_QuitConfirm", false, 0.7f, true);
		}
	}

	public void OnLevelQuit(float delay)
	{
		// Quitting counts as a failure, run by name after the delay.
		Invoke("OnLevelFail", delay);
	}

	/// <summary>
	/// Shows moveCount minus one, clamped at 0. For example, moveCount 4 shows "3", which starts
	/// the low-moves animation and the character's afraid animation. moveCount 1 shows "0", which
	/// stops the animation and hides the power panel and pause button. The animator is touched only
	/// while the text is active in the hierarchy.
	/// </summary>
	public void updateMovesCountText(bool doHighLight = false)
	{
		int num = ((moveCount - 1 < 0) ? 0 : (moveCount - 1));
		if (num <= 3 && num > 0)
		{
			if (txtMoves.gameObject.activeInHierarchy)
			{
				txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", true);
				Girl_Character.instance.StartAfraidAnimation();
			}
		}
		else if (num == 0 && txtMoves.gameObject.activeInHierarchy)
		{
			txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
		}
		txtMoves.text = num.ToString();
		if (int.Parse(txtMoves.text) == 0)
		{
			HidePowerPanel();
			HidePauseButton();
		}
	}

	/// <summary>
	/// Shows the given count directly after clamping negatives to 0. Unlike the other overload, it
	/// neither plays the afraid animation nor hides panels at zero.
	/// </summary>
	public void updateMovesCountText(int MovesCount, bool doHighLight = false)
	{
		MovesCount = ((MovesCount < 0) ? 0 : MovesCount);
		if (MovesCount <= 3 && MovesCount > 0)
		{
			if (txtMoves.gameObject.activeInHierarchy)
			{
				txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", true);
			}
		}
		else if (MovesCount == 0 && txtMoves.gameObject.activeInHierarchy)
		{
			txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
		}
		txtMoves.text = MovesCount.ToString();
	}

	/// <summary>
	/// Kills the "BarFill" tween first so a running fill cannot refill the star bar after it is
	/// zeroed. Object.Destroy takes effect at the end of the frame, so the gameplay components
	/// removed at the end are still reachable for the rest of this frame.
	/// </summary>
	public void ResetLevel()
	{
		if (DOTween.IsTweening("BarFill"))
		{
			DOTween.Kill("BarFill");
		}
		Image component = instance.StarPanel.Find("barfill").GetComponent<Image>();
		component.fillAmount = 0f;
		if (txtMoves.gameObject.activeInHierarchy)
		{
			txtMoves.gameObject.GetComponent<Animator>().SetBool("RemainingMove", false);
		}
		if (FishCharacter.Count > 0)
		{
			foreach (GameObject item in FishCharacter)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item);
				}
			}
		}

		if (instance.IsCageMode)
		{
			Transform transform = instance.TopPanel.transform.Find("cage");
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		GameProcess.instance.RemoveBoardData();
		TopPanel.SetActive(true);
		if (TopPanel.transform.Find("bossObj") != null)
		{
			UnityEngine.Object.Destroy(TopPanel.transform.Find("bossObj").gameObject);
		}
		StarPanel.Find("barfill").GetComponent<Image>().fillAmount = 0f;
		StarPanel.Find("barfill").GetComponent<Image>().fillAmount = 0f;
		StarPanel.Find("star-panel-1").gameObject.SetActive(true);
		StarPanel.Find("star-panel-2").gameObject.SetActive(true);
		StarPanel.Find("star-panel-3").gameObject.SetActive(true);
		StarPanel.Find("star-panel-1/star-enable").gameObject.SetActive(false);
		StarPanel.Find("star-panel-2/star-enable").gameObject.SetActive(false);
		StarPanel.Find("star-panel-3/star-enable").gameObject.SetActive(false);
		txtMoves.setText(string.Empty);
		UnityEngine.Object.Destroy(GamePlayRootPanel.GetComponent<MatchIndicator>());
		UnityEngine.Object.Destroy(GamePlayRootPanel.GetComponent<GamePlay>());
		UnityEngine.Object.Destroy(GamePlayRootPanel.GetComponent<GameProcess>());
		UnityEngine.Object.Destroy(GamePlayRootPanel.GetComponent<CandyGenerator>());
	}

	[HideInInspector]
	public void SetObjectiveMode(ObjectiveMode type)
	{
		thisLevelObjective = type;
	}

	private IEnumerator PortalSound(GameObject TreasureBox, float Delay)
	{
		yield return new WaitForSeconds(Delay);
		if (AudioManager.isSoundEnabled)
		{
			TreasureBox.GetComponent<AudioSource>().loop = true;
			TreasureBox.audio_play();
		}
	}

	/// <summary>
	/// Scans rows 0 to 8 and returns the first row that holds any block with _BlockType above 1, or
	/// 0 when none does. For example, if rows 0 and 1 hold only types 0 and 1 and row 2 holds a 3,
	/// it returns 2. The board list needs at least nine rows.
	/// </summary>
	private int getFirstRowID()
	{
		int num = 0;
		int num2 = num + 9;
		for (int i = num; i < num2; i++)
		{
			bool flag = true;
			for (int j = 0; j < GamePlay.instance.TotalColumnCount; j++)
			{
				if (GamePlay.instance._BlockList[i][j]._BlockType > 1)
				{
					flag = false;
					break;
				}
			}
			if (!flag)
			{
				return i;
			}
		}
		return num;
	}

	public void disablehelpOnScreen()
	{
		// Started by name through StartCoroutine.
		StartCoroutine("dohelponScreeenFalse");
	}

	/// <summary>
	/// Waits 7.5 seconds on level 4 and 1.5 seconds on other levels, then clears isHelpOnScreen.
	/// Match hints start afterwards, except on level 1, when no MatchIndicator exists, or while the
	/// game is paused.
	/// </summary>
	private IEnumerator dohelponScreeenFalse()
	{
		if (UserProfile.CurrentLevel == 4)
		{
			yield return new WaitForSeconds(7.5f);
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
		}
		instance.isHelpOnScreen = false;
		if (UserProfile.CurrentLevel != 1 && MatchIndicator.instance != null && !instance.isGamePaused)
		{
			MatchIndicator.instance.StartHint();
		}
	}
}
