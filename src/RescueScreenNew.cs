/*
 * Shows the rescue offer when a level runs out of moves: the player can buy five extra moves with
 * coins, watch a rewarded video, spin, minimize or give up. OnEnable builds the screen by
 * totalling the remaining objective items, loading the level's saved record, filling event rows in
 * SetEventData, choosing a content panel, reading the spin state in SetSpinUI and positioning
 * panels in SetPossion; Start then prices the coin option. Coins lead through CheckForCoinValue to
 * RescueComplete, the video through the AdMobController completion event to WatchAdPlay, and
 * closing through OnCloseOnFail; all three report back to GamePlayUI.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RescueScreenNew : MonoBehaviour
{
	/// <summary>
	/// Shown only when a LifeController exists and its livesCount is exactly 1; OnEnable hides it
	/// for any other count.
	/// </summary>
	public Transform LifeButton;

	public Transform CoinButton;

	/// <summary>
	/// Root of the child lookups in OnEnable; its children named "Tital", "Scroll View", "Content"
	/// and "Content-withOutObj" must exist, or the Find calls return null and the later accesses
	/// fail.
	/// </summary>
	public Transform MainContent;

	/// <summary>
	/// Found under MainContent in OnEnable, so SetPossion must not run before the first OnEnable.
	/// </summary>
	private Transform TitalBar;

	private Transform ScrollBar;

	private Transform ScrollContent;

	/// <summary>
	/// Reset to MainContent/Content on each OnEnable and possibly swapped for Content-withOutObj;
	/// the coin label, spin parts and objective list are all looked up through whichever panel it
	/// holds.
	/// </summary>
	private Transform Content;

	/// <summary>
	/// The serialized reference is overwritten in OnEnable with the label inside the active Content
	/// panel.
	/// </summary>
	public Text txtCoinValue;

	public AudioClip EnableSound;

	public AudioClip icon_Puff_Sound;

	[Header("Event fields")]
	public Transform LevelContainer;

	/// <summary>
	/// These sprites replace the "enable" image of each level marker: the two checkmarks for levels
	/// before the last unlocked one, the two icons for the last unlocked one, and the hard variants
	/// when the level number is in the tournament's hard list.
	/// </summary>
	public Sprite icon_HardLevel;

	public Sprite icon_CurrentLevel;

	public Sprite icon_CompletedLevel;

	public Sprite hardLevelSprite_Checkmark;

	public Sprite completeLevelSprite_Checkmark;

	/// <summary>
	/// Saved record of the current level in the running theme; a LevelScore above zero hides the
	/// trophy row and, in a star tournament, limits the star row to stars beyond the saved
	/// LevelStar.
	/// </summary>
	private LevelData data;

	/// <summary>
	/// Set by SetEventData when at least one event row is shown; SetPossion then shows the scroll
	/// bar and moves the title and content to make room for it.
	/// </summary>
	private bool isThereAnyEvent;

	/// <summary>
	/// True once more than five objective items remain and the panel without the objective list is
	/// in use; it changes offsets in SetPossion and button positions in OnWatchButtonPress.
	/// </summary>
	private bool isWithOutObjective;

	/// <summary>
	/// Coin price for five extra moves. OnEnable and Start set it to 12 plus the per-level
	/// surcharge.
	/// </summary>
	private int coinsToRescue = 12;

	/// <summary>
	/// Set by SetSpinUI: false only while a saved paid-spin end time still lies in the future.
	/// </summary>
	private bool isFreeSpin = true;

	/// <summary>
	/// Tells OnClose to open the minimized rescue screen.
	/// </summary>
	private bool isMinimizaPressed;

	/// <summary>
	/// Event rows made visible by SetEventData, in the order they were shown; OnCloseOnFail plays a
	/// lose animation on each one before leaving.
	/// </summary>
	private List<Transform> DestroyCollection = new List<Transform>();

	/// <summary>
	/// Unity runs this after the first OnEnable, so the price set here stays in the price. It
	/// also writes into the txtCoinValue that OnEnable has already swapped for the label in the
	/// active content panel. With RescueUseCountInLevel = 2 the price is 12 + 2 * 3 = 18.
	/// </summary>
	private void Start()
	{
		coinsToRescue = 12 + GamePlay.instance.RescueUseCountInLevel * 3;
		txtCoinValue.text = coinsToRescue.ToString();
		// Pause is set only when the gameplay UI exists and reports active play; RescueComplete
		// and WatchAdPlay clear it again.
		if ((bool)GamePlayUI.instance && GamePlayUI.instance.isGamePlay)
		{
			GamePlayUI.instance.isGamePaused = true;
		}
	}

	private void OnEnable()
	{
		// Analytics screen name: the plain rescue name with no special theme, otherwise the one
		// matching an active level-10 or level-5 tournament; with a theme and neither tournament
		// nothing is logged here.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
		{
			FirebaseController.analytics.LogScreenName(ScreenName.rescue.ToString());
		}
		else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
		{
			FirebaseController.analytics.LogScreenName(ScreenName.level_10_rescue.ToString());
		}
		else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			FirebaseController.analytics.LogScreenName(ScreenName.level_5_rescue.ToString());
		}
		// The four subscriptions made in OnEnable are removed in OnDisable, so disabling and
		// enabling the screen does not add handlers twice.
		AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		// num totals the items still needed across visible objectives; more than five selects the
		// out-of-moves title and the panel without objectives.
		int num = 0;
		foreach (Transform objectiveRoot in GamePlayUI.instance.ObjectiveRoot)
		{
			if (!objectiveRoot.gameObject.activeSelf)
			{
				continue;
			}
			if (objectiveRoot.name.Contains("img-gameobjective"))
			{
				// Substring(18) drops the 17-character prefix plus one separator, so a name like
				// img-gameobjective-3 looks up order 3; that order's remaining count is used, with
				// the label text as fallback when no order matches. int.Parse throws if the tail
				// or the label is not a number.
				OrderManager orderManager = GamePlay.instance.OrderDetails.Find((OrderManager o) => o.OrderNo == int.Parse(objectiveRoot.name.Substring(18)));
				if (orderManager != null)
				{
					num += orderManager.totalCount - orderManager.TotalCompletedCount;
				}
				else
				{
					num += int.Parse(objectiveRoot.Find("txt-Count").GetComponent<Text>().text);
				}
			}
			else
			{
				num += int.Parse(objectiveRoot.Find("txt-Count").GetComponent<Text>().text);
			}
		}
		// These children must be found before SetEventData, which fills ScrollContent, and before
		// SetPossion, which moves them.
		TitalBar = MainContent.Find("Tital");
		ScrollBar = MainContent.Find("Scroll View");
		ScrollContent = ScrollBar.Find("Viewport/Content");
		Content = MainContent.Find("Content");
		// Both branches pass the current theme, since the else runs only when it is empty; data
		// must be loaded here because SetEventData reads its score and stars.
		if (!(UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty))
		{
			data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
		}
		else
		{
			data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, string.Empty);
		}
		SetEventData();
		if ((bool)Singleton<LifeController>.Instance)
		{
			int livesCount = Singleton<LifeController>.Instance.livesCount;
			if (livesCount == 1)
			{
				LifeButton.gameObject.SetActive(true);
			}
			else
			{
				LifeButton.gameObject.SetActive(false);
			}
		}
		// This runs before Start on the first enable, and Start then sets the same price again.
		coinsToRescue = 12 + GamePlay.instance.RescueUseCountInLevel * 3;
		GamePlayUI.instance.isRescueDone = false;
		// Input stays blocked for half a second so the buttons of the opening screen cannot be hit
		// right away.
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		// The gameplay background is faded to 0.3 over 0.5 s and then stopped; the rescue paths
		// play it again and fade it back to 1.
		GamePlayUI.instance.gameplayBG.DOFade(0.3f, 0.5f).OnComplete(delegate
		{
			GamePlayUI.instance.gameplayBG.Stop();
		});
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audio_playOneShot(EnableSound);
		}
		DataBaseManager.OnUserCoinDetailFetched += OnUserCoinReceived;
		Singleton<GoogleAnalyticsManager>.Instance.GoogleAnalyticsLogScreens("RescueScreen");
		if (num > 5)
		{
			MainContent.Find("Tital/Text-title").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_outmoves");
		}
		else
		{
			MainContent.Find("Tital/Text-title").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_soclose");
		}
		// With no special theme, or in a special episode: the trophy panel if a trophy tournament
		// is running and the level has no score, else the no-objective panel if more than five
		// items remain, else the common panel with its objective list. In other themes the level-5
		// panel wins while that tournament is active.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode))
		{
			if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && (bool)Singleton<TrophyTournamentManager>.Instance && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart() && data.LevelScore <= 0)
			{
				Transform transform = Content.Find("Top-Content/Trophy-Content/Trophy");
				foreach (Transform item in transform)
				{
					if (item.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(false).ToString())
					{
						item.gameObject.SetActive(true);
					}
					else
					{
						item.gameObject.SetActive(false);
					}
				}
				Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
				Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(true);
				Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
			}
			else if (num > 5)
			{
				isWithOutObjective = true;
				Content.gameObject.SetActive(false);
				// From here on Content refers to the alternate panel, so the coin label, spin
				// parts and layout below all come from it.
				Content = MainContent.Find("Content-withOutObj");
				Content.gameObject.SetActive(true);
			}
			else
			{
				Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
				Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
				Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
				ShowLevelObjective();
			}
		}
		else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
			Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
			Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(true);
			DisplayLevelStatus();
		}
		else if (num > 5)
		{
			isWithOutObjective = true;
			Content.gameObject.SetActive(false);
			Content = MainContent.Find("Content-withOutObj");
			Content.gameObject.SetActive(true);
			print("2 Content Name  : " + Content.name);
		}
		else
		{
			Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
			Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
			Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
			ShowLevelObjective();
		}
		// Must follow the panel choice so the price label is the one in the panel actually shown.
		txtCoinValue = Content.Find("btn-playon/Reward-Panel/Text").GetComponent<Text>();
		// SetSpinUI sets isFreeSpin, which the next branch reads to show the free or paid spin
		// look and the spin timer.
		SetSpinUI();
		if (!isFreeSpin)
		{
			Content.Find("Spin/btn-spin/Text-extramove").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txtWinMoves");
			Content.Find("Spin/btn-spin/spin/Free").gameObject.SetActive(false);
			Content.Find("Spin/btn-spin/spin/Paid").gameObject.SetActive(true);
			Content.Find("SpinTimer").gameObject.SetActive(true);
		}
		else
		{
			Content.Find("Spin/btn-spin/Text-extramove").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txtFreeMoves");
			Content.Find("Spin/btn-spin/spin/Free").gameObject.SetActive(true);
			Content.Find("Spin/btn-spin/spin/Paid").gameObject.SetActive(false);
			Content.Find("SpinTimer").gameObject.SetActive(false);
		}
		// Layout is applied last because it depends on isThereAnyEvent, isWithOutObjective and the
		// final Content.
		SetPossion(Singleton<OrientationDetector>.Instance.currentOrientation);
	}

	/// <summary>
	/// The argument is not used; the detector's currentOrientation is read again instead.
	/// </summary>
	private void OnOrientationChanged(ScreenOrientation orientation)
	{
		SetPossion(Singleton<OrientationDetector>.Instance.currentOrientation);
	}

	/// <summary>
	/// Positions come from a fixed table keyed by the screen's tag, whether event rows are shown,
	/// portrait or LandscapeLeft, and isWithOutObjective. For example, tag Rescue-Video with events
	/// in portrait and objectives shown puts the title at y 370, the scroll bar at 245 and the
	/// content at -160. Other orientations only set the scroll bar's visibility.
	/// </summary>
	private void SetPossion(ScreenOrientation orientation)
	{
		if (base.transform.tag == "Rescue-Video")
		{
			if (!isThereAnyEvent)
			{
				// Without event rows the scroll bar is hidden and the content keeps a smaller
				// downward offset than the -160 used with events.
				ScrollBar.gameObject.SetActive(false);
				if (orientation == ScreenOrientation.Portrait)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 230f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -80f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 300f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f);
					}
				}
				else if (orientation == ScreenOrientation.LandscapeLeft)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 120f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -80f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 210f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -80f);
					}
				}
			}
			else
			{
				ScrollBar.gameObject.SetActive(true);
				if (orientation == ScreenOrientation.Portrait)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 270f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 370f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 245f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
				}
				else if (orientation == ScreenOrientation.LandscapeLeft)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 175f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 50f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 250f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 128f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
				}
			}
		}
		else
		{
			// Only the Rescue-Video and Rescue tags have layouts; any other tag returns with all
			// positions untouched.
			if (!(base.transform.tag == "Rescue"))
			{
				return;
			}
			if (!isThereAnyEvent)
			{
				ScrollBar.gameObject.SetActive(false);
				if (orientation == ScreenOrientation.Portrait)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 240f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f);
					}
				}
				else if (orientation == ScreenOrientation.LandscapeLeft)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 175f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f);
					}
				}
			}
			else
			{
				ScrollBar.gameObject.SetActive(true);
				if (orientation == ScreenOrientation.Portrait)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 205f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 80f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 325f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 200f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
				}
				else if (orientation == ScreenOrientation.LandscapeLeft)
				{
					if (isWithOutObjective)
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 205f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 80f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
					else
					{
						TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 257f);
						ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 135f);
						Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -160f);
					}
				}
			}
		}
	}

	/// <summary>
	/// num counts the rows shown and decides isThereAnyEvent at the end; num2 is the star count
	/// reported in the star row.
	/// </summary>
	private void SetEventData()
	{
		int num = 0;
		int num2 = GamePlay.instance.starsInLevel;
		// In a running star tournament a level scored before counts only stars beyond its saved
		// best: 3 stars now and 2 saved gives 1.
		if ((bool)Singleton<StarTournamentController>.Instance && Singleton<StarTournamentController>.Instance.isTournamentStarted && data != null && data.LevelScore > 0)
		{
			num2 = GamePlay.instance.starsInLevel - data.LevelStar;
		}
		// Trophy row: plain theme, trophy progress started and level never scored; only the child
		// named after the current trophy number stays active.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && (bool)Singleton<TrophyTournamentManager>.Instance && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart() && data.LevelScore <= 0 && data.LevelScore <= 0)
		{
			num++;
			Transform transform = ScrollContent.Find("Trophy");
			foreach (Transform item in transform.Find("bg/Trophy"))
			{
				if (item.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(true).ToString())
				{
					item.gameObject.SetActive(true);
				}
				else
				{
					item.gameObject.SetActive(false);
				}
			}
			transform.gameObject.SetActive(true);
			DestroyCollection.Add(transform);
		}
		// The star row needs time left on the star tournament timer.
		if (Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0.0)
		{
			if (UserProfile.instance.GetCurrentRunningSpecialTheme() != TournamentTypes.Level_5.ToString())
			{
				if (num2 > 0)
				{
					num++;
					ScrollContent.Find("Star").gameObject.SetActive(true);
					DestroyCollection.Add(ScrollContent.Find("Star"));
					// Each star is shown as 5, so 1 extra star displays 5; with zero or fewer
					// stars the row stays hidden.
					ScrollContent.Find("Star/bg/Text").GetComponent<Text>().text = (num2 * 5).ToString();
				}
			}
			else
			{
				// In the level-5 theme the row shows a running total: the dash-separated saved
				// values are summed, anything unparseable counting as 0, and this level's stars
				// times 5 are added. With "5-10-0-0-0" and 1 star the total is 20.
				string[] array = PlayerPrefs.GetString("Level-5-Event-StarsCnt", "0-0-0-0-0").Split('-');
				int num3 = 0;
				for (int i = 0; i < array.Length; i++)
				{
					int result = 0;
					int.TryParse(array[i], out result);
					num3 += result;
				}
				num3 += num2 * 5;
				if (num3 > 0)
				{
					num++;
					ScrollContent.Find("Star").gameObject.SetActive(true);
					DestroyCollection.Add(ScrollContent.Find("Star"));
					ScrollContent.Find("Star/bg/Text").GetComponent<Text>().text = num3.ToString();
				}
			}
		}
		// The blast row needs the tournament controller to exist and its timer to have time left.
		if ((bool)Singleton<TournamentController>.Instance && Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0.0)
		{
			if (UserProfile.instance.GetCurrentRunningSpecialTheme() != TournamentTypes.Level_5.ToString())
			{
				if (GamePlay.instance.TournamentBlastCounter > 0f)
				{
					num++;
					ScrollContent.Find("Blast").gameObject.SetActive(true);
					DestroyCollection.Add(ScrollContent.Find("Blast"));
					// The float counter is rounded up, so 2.3 shows as 3.
					ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = Mathf.CeilToInt(GamePlay.instance.TournamentBlastCounter).ToString();
				}
			}
			else
			{
				// Same summing as the star total, using the saved blast values plus this level's
				// rounded-up counter.
				string[] array2 = PlayerPrefs.GetString("Level-5-Event-BlastCnt", "0-0-0-0-0").Split('-');
				int num4 = 0;
				for (int j = 0; j < array2.Length; j++)
				{
					int result2 = 0;
					int.TryParse(array2[j], out result2);
					num4 += result2;
				}
				num4 += Mathf.CeilToInt(GamePlay.instance.TournamentBlastCounter);
				if (num4 > 0)
				{
					num++;
					ScrollContent.Find("Blast").gameObject.SetActive(true);
					DestroyCollection.Add(ScrollContent.Find("Blast"));
					ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = num4.ToString();
				}
			}
		}
		// Gift row: all box images are hidden and the one for the next box type is shown, any type
		// other than Gold or Silver showing Wood; with None the images are left as they are, but
		// the row still appears and counts.
		if ((bool)Singleton<LevelGiftEventController>.Instance && Singleton<LevelGiftEventController>.Instance.CheckIfGiftLevel(UserProfile.CurrentLevel))
		{
			Transform transform2 = ScrollContent.Find("Gift");
			LevelGiftEventController.GiftboxType nextGiftBoxType = Singleton<LevelGiftEventController>.Instance.GetNextGiftBoxType(UserProfile.CurrentLevel);
			if (nextGiftBoxType != LevelGiftEventController.GiftboxType.None)
			{
				Transform transform3 = transform2.Find("bg/GiftBoxes");
				foreach (Transform item2 in transform3)
				{
					item2.gameObject.SetActive(false);
				}
				if (nextGiftBoxType == LevelGiftEventController.GiftboxType.Gold)
				{
					transform3.Find("Gold").gameObject.SetActive(true);
				}
				else if (nextGiftBoxType == LevelGiftEventController.GiftboxType.Silver)
				{
					transform3.Find("Silver").gameObject.SetActive(true);
				}
				else
				{
					transform3.Find("Wood").gameObject.SetActive(true);
				}
			}
			num++;
			transform2.gameObject.SetActive(true);
			DestroyCollection.Add(transform2);
		}
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
		{
			// 5_Level row: level-5 tournament active and not on level 1; ### in txt_level becomes
			// the completed count out of five, so level 3 shows 2/5.
			if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5) && UserProfile.CurrentLevel != 1)
			{
				num++;
				ScrollContent.Find("5_Level").gameObject.SetActive(true);
				DestroyCollection.Add(ScrollContent.Find("5_Level"));
				ScrollContent.Find("5_Level/bg/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID("txt_level", new TextFormation("###", (UserProfile.CurrentLevel - 1) + "/5"));
			}
		}
		if (num > 0)
		{
			isThereAnyEvent = true;
		}
	}

	/// <summary>
	/// Clones the template once per visible objective in the gameplay objective bar, copying its
	/// sprite and remaining count; a clone is activated only when its count is above zero. Without
	/// a template nothing is built.
	/// </summary>
	private void ShowLevelObjective()
	{
		Transform transform = Content.Find("Top-Content/Comman-Content/Objectives-Content/Objective_Template");
		if (!(transform != null))
		{
			return;
		}
		foreach (Transform objectiveRoot in GamePlayUI.instance.ObjectiveRoot)
		{
			if (!objectiveRoot.gameObject.activeSelf)
			{
				continue;
			}
			Transform transform2 = UnityEngine.Object.Instantiate(transform);
			transform2.SetParent(transform.parent);
			transform2.localScale = Vector3.one;
			transform2.localPosition = Vector3.one;
			transform2.Find("Image").GetComponent<Image>().sprite = objectiveRoot.Find("img-objective").GetComponent<Image>().sprite;
			// Known sprite names get fixed sizes; any other sets native size on the clone's first
			// child Image.
			if (transform2.Find("Image").GetComponent<Image>().sprite.name.Equals("bird-1"))
			{
				transform2.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(89f, 69f);
			}
			else if (transform2.Find("Image").GetComponent<Image>().sprite.name.Contains("worm"))
			{
				transform2.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f, 68f);
			}
			else if (transform2.Find("Image").GetComponent<Image>().sprite.name.Equals("objLayer"))
			{
				transform2.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f, 74f);
			}
			else if (transform2.Find("Image").GetComponent<Image>().sprite.name.Equals("objFish"))
			{
				transform2.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f, 74f);
			}
			else if (transform2.Find("Image").GetComponent<Image>().sprite.name.Contains("popsicle"))
			{
				transform2.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(75f, 75f);
			}
			else
			{
				transform2.GetChild(0).GetComponent<Image>().SetNativeSize();
			}
			// Same count rule as in OnEnable: the matching order's remaining count, else the label
			// text.
			if (objectiveRoot.name.Contains("img-gameobjective"))
			{
				OrderManager orderManager = GamePlay.instance.OrderDetails.Find((OrderManager o) => o.OrderNo == int.Parse(objectiveRoot.name.Substring(18)));
				if (orderManager != null)
				{
					transform2.Find("Text").GetComponent<Text>().text = (orderManager.totalCount - orderManager.TotalCompletedCount).ToString();
				}
				else
				{
					transform2.Find("Text").GetComponent<Text>().text = objectiveRoot.Find("txt-Count").GetComponent<Text>().text;
				}
			}
			else
			{
				transform2.Find("Text").GetComponent<Text>().text = objectiveRoot.Find("txt-Count").GetComponent<Text>().text;
			}
			// int.Parse throws here if the copied label is not a number.
			if (int.Parse(transform2.Find("Text").GetComponent<Text>().text) > 0)
			{
				transform2.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Does nothing unless the level-5 tournament is active. Each marker named like level-3 is
	/// parsed from the part after the first dash; a result of 0 is skipped. Earlier levels than the
	/// last unlocked get a checkmark, the last unlocked gets the current icon, later ones hide the
	/// image; hard levels share one outline colour in both visible states.
	/// </summary>
	public void DisplayLevelStatus()
	{
		if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			return;
		}
		foreach (Transform item in LevelContainer.Find("Level-Back"))
		{
			if (!item.name.Contains("level-"))
			{
				continue;
			}
			int num = ExtentionMenthods.TryParseInt(item.name.Split('-')[1]);
			if (num == 0)
			{
				continue;
			}
			bool flag = false;
			if (Singleton<TournamentManager>.Instance.HardLevels.Contains(num))
			{
				flag = true;
			}
			if (num < UserProfile.Theme_LastUnlokedLevel)
			{
				item.Find("enable").gameObject.SetActive(true);
				if (flag)
				{
					item.Find("enable").GetComponent<Image>().sprite = hardLevelSprite_Checkmark;
					item.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.5137255f, 0.13725491f, 0.7647059f);
				}
				else
				{
					item.Find("enable").GetComponent<Image>().sprite = completeLevelSprite_Checkmark;
					item.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.5137255f, 0.2509804f, 0f);
				}
			}
			else if (num == UserProfile.Theme_LastUnlokedLevel)
			{
				item.Find("enable").gameObject.SetActive(true);
				if (flag)
				{
					item.Find("enable").GetComponent<Image>().sprite = icon_HardLevel;
					item.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.5137255f, 0.13725491f, 0.7647059f);
				}
				else
				{
					item.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
					item.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.22352941f, 0.40392157f, 0f);
				}
			}
			else
			{
				// Locked markers hide the image and get an outline with equal colour channels.
				item.Find("enable").gameObject.SetActive(false);
				item.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.37254903f, 0.37254903f, 0.37254903f);
			}
		}
	}

	/// <summary>
	/// isFreeSpin ends false only when a saved end time lies in the future; a missing key, "0", an
	/// unparseable date or a past date all delete the key and make the spin free. Dates are written
	/// with DateTime.ToString and read with TryParse, both using the current culture.
	/// </summary>
	private void SetSpinUI()
	{
		if (PlayerPrefs.HasKey("PaidSpinEndTime"))
		{
			isFreeSpin = false;
			string text = PlayerPrefs.GetString("PaidSpinEndTime", "0");
			if (text != "0")
			{
				DateTime result = UnbiasedTime.Instance.Now().ToUniversalTime();
				// A failed parse sets result to DateTime.MinValue, so the difference is negative
				// and the spin becomes free.
				DateTime.TryParse(PlayerPrefs.GetString("PaidSpinEndTime", result.ToString()), out result);
				DateTime dateTime = UnbiasedTime.Instance.Now().ToUniversalTime();
				TimeSpan timeSpan = result - dateTime;
				// Remaining time is capped at spin_timer hours from remote config: with spin_timer
				// 4 and a saved end 10 hours away, the end is rewritten to now plus 4 hours.
				if (timeSpan.TotalHours > (double)FirebaseController.remoteConfig.spin_timer)
				{
					result = dateTime.AddHours(FirebaseController.remoteConfig.spin_timer);
					PlayerPrefs.SetString("PaidSpinEndTime", result.ToString());
					timeSpan = result - UnbiasedTime.Instance.Now().ToUniversalTime();
				}
				if (timeSpan.TotalSeconds > 0.0)
				{
					isFreeSpin = false;
					// The remaining seconds are handed to the shared spin timer, which is started
					// here.
					Singleton<Spin_Timer>.Instance.SpinTimer = timeSpan.TotalSeconds;
					Singleton<Spin_Timer>.Instance.StartSpinTimer();
				}
				else
				{
					PlayerPrefs.DeleteKey("PaidSpinEndTime");
					isFreeSpin = true;
				}
			}
			else
			{
				PlayerPrefs.DeleteKey("PaidSpinEndTime");
				isFreeSpin = true;
			}
		}
		else
		{
			PlayerPrefs.DeleteKey("PaidSpinEndTime");
			isFreeSpin = true;
		}
	}

	/// <summary>
	/// Runs on the rewarded video completion event: counts the ad and the free rescue, resumes play
	/// through WatchAdPlay, marks the rescue as the source of the gift animation and opens the
	/// reward screen.
	/// </summary>
	private void SupersonicAds_OnAdVideoCompleted()
	{
		UserProfile.instance.UpdateTotalAdSeenInLevel();
		UserProfile.instance.UpdateFreeRescueInLevel();
		OnPlay(CallWatchAdPlay: true);
		UserProfile.instance.isGiftAnimFromLifeRefill = false;
		UserProfile.instance.isGiftAnimFromRescue = true;
		UserProfile.instance.isGiftAnimFromBoost = false;
		Singleton<StackManager>.Instance.SpawnUIScreen("WatchVideoReward");
	}

	private void SupersonicAds_OnAdVideoFailed()
	{
	}

	/// <summary>
	/// Video rescues resume at once; coin rescues wait 0.5 s through Invoke by method name, so
	/// renaming RescueComplete breaks this path.
	/// </summary>
	private void OnPlay(bool CallWatchAdPlay)
	{
		if (CallWatchAdPlay)
		{
			WatchAdPlay();
		}
		else
		{
			Invoke("RescueComplete", 0.5f);
		}
	}

	/// <summary>
	/// Coin-path counterpart of WatchAdPlay; this one also sets isRescueUsed and passes true to
	/// OnBackButtonPressed. Both clear the game-over flags, unpause, bring the music back from the
	/// 0.3 fade and restart hints.
	/// </summary>
	private void RescueComplete()
	{
		GamePlayUI.instance.HasWatchedVideoInRescue = true;
		GamePlayUI.instance.doShowTournamentRescue = true;
		GameProcess.instance.isRescueUsed = true;
		GameProcess.instance.isRescueUsedCount++;
		GamePlayUI.instance.OnGameRescueFinished(true);
		GamePlay.instance.gameOver = false;
		GamePlay.instance.gameComplete = false;
		GamePlay.instance.askedOnce = false;
		GamePlay.instance.sugerCrushComplete = false;
		GameProcess.instance.levelResultCalled = false;
		GamePlayUI.instance.isGamePaused = false;
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		if (AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.Play();
			GamePlayUI.instance.gameplayBG.DOFade(1f, 1f);
		}
		GamePlayUI.instance.ShowPowerPanel(0f);
		GamePlayUI.instance.ShowPauseButton();
		MatchIndicator.instance.StopHint();
		MatchIndicator.instance.StartHint();
	}

	public void OnSpinHelpButtonClick()
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<StackManager>.Instance.SpawnUIScreen("Spin_Help");
		}
	}

	/// <summary>
	/// Replaces this screen with the spin screen; destroying the object runs OnDisable, which
	/// removes its event handlers.
	/// </summary>
	public void OnSpinButtonPress(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<StackManager>.Instance.PopScreeen();
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1);
			Singleton<StackManager>.Instance.SpawnUIScreen("SpinScreen");
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void OnCloseButtonPress(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			// The 2 s block covers the lose animations; OnCloseOnFail adds another second of
			// blocking before the screen closes.
			Singleton<InputController>.Instance.DisableInputForDelay(2f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			StartCoroutine(OnCloseOnFail());
		}
	}

	/// <summary>
	/// Each event row gets the puff sound and its LooseEvent trigger 0.15 s apart, then a 1 s
	/// pause, so three rows wait 1.45 s. With no rows the screen closes at once and reports a
	/// failed rescue.
	/// </summary>
	private IEnumerator OnCloseOnFail()
	{
		if (DestroyCollection != null && DestroyCollection.Count > 0)
		{
			foreach (Transform item in DestroyCollection)
			{
				base.transform.audio_playOneShot(icon_Puff_Sound);
				item.GetComponent<Animator>().SetTrigger("LooseEvent");
				yield return new WaitForSeconds(0.15f);
			}
			yield return new WaitForSeconds(1f);
		}
		Singleton<InputController>.Instance.DisableInputForDelay(1f);
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		GamePlayUI.instance.OnGameRescueFinished(false);
	}

	public void OnMinimizeButtonPress(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(1f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			isMinimizaPressed = true;
			// On the video variant of the screen, a watched-video mark is cleared before
			// minimizing.
			if ((bool)GamePlayUI.instance && GamePlayUI.instance.HasWatchedVideoInRescue && base.transform.tag == "Rescue-Video")
			{
				GamePlayUI.instance.HasWatchedVideoInRescue = false;
			}
			// OnClose is invoked by name after half a second.
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose()
	{
		if (isMinimizaPressed)
		{
			// The object is renamed before the stack pops and the RescueMinimize screen is
			// spawned.
			base.name = "RescueMinimize";
			Singleton<StackManager>.Instance.OnBackButtonPressed(true);
			Singleton<StackManager>.Instance.SpawnUIScreen("RescueMinimize");
		}
		else
		{
			Singleton<StackManager>.Instance.OnBackButtonPressed(true);
			GamePlayUI.instance.OnGameRescueFinished(false);
		}
	}

	public void OnWatchButtonPress(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1);
			// With a connection and a ready rescue video, the watch button is hidden and the
			// play-on and spin siblings are moved into its place, offsets depending on panel and
			// orientation; the reward arrives later through SupersonicAds_OnAdVideoCompleted.
			// Otherwise this screen is replaced by a rescue popup.
			if (UserProfile.instance.isInternetAvailable() && Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video))
			{
				clickedButton.gameObject.SetActive(value: false);
				if (isWithOutObjective)
				{
					if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
					{
						clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 70f);
					}
					else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
					{
						clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 75f);
						clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);
					}
				}
				else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
				{
					clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -45f);
				}
				else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
				{
					clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -10f);
					clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 40f);
				}
				Singleton<AdMobController>.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
			}
			else
			{
				Singleton<StackManager>.Instance.PopScreeen();
				Singleton<StackManager>.Instance.SpawnUIScreen("CommonPopup_rescue");
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	public void OnPlayOnButtonPress(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			// The two-second input block covers the coin deduction and the 0.5 s delayed
			// RescueComplete.
			Singleton<InputController>.Instance.DisableInputForDelay(2f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
			CheckForCoinValue();
		}
	}

	/// <summary>
	/// With server sync on, it starts the threshold timer, enables sync and requests the full
	/// profile before the first sync or only the coins after it; the reply arrives through
	/// OnUserCoinDetailFetched. With sync off and direct coin use allowed, the handler is called at
	/// once.
	/// </summary>
	private void CheckCoinOnServer()
	{
		if (Constants.AWSSync)
		{
			Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
			Singleton<DataBaseManager>.Instance.EnableCommonSync();
			if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
			{
				Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
			}
			else
			{
				Singleton<DataBaseManager>.Instance.GetUserCoin();
			}
		}
		else if (UserProfile.allowToUseCoinDirectly)
		{
			OnUserCoinReceived(isReceived: true);
		}
	}

	private void OnUserCoinReceived(bool isReceived)
	{
	}

	/// <summary>
	/// Runs after DefaultThresoldTime seconds: turns sync off again and shows the internet error
	/// message.
	/// </summary>
	private void StartThresholdTimer()
	{
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
	}

	/// <summary>
	/// The price is checked against the local balance: at a price of 18 and a balance of 20 the
	/// player keeps 2 and gains five moves; at a balance of 17 the coin shop opens and this screen
	/// is destroyed.
	/// </summary>
	private void CheckForCoinValue()
	{
		if (UserProfile.CoinBalance >= coinsToRescue)
		{
			UserProfile.DeductCoins(coinsToRescue, true);
			UserProfile.UpdateCoinBalance();
			StartCoroutine(GamePlay.instance.IncreaseMoveByRescue(5));
			FirebaseController.analytics.LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Rescue, coinsToRescue);
			// Lifetime count of coin rescues kept in PlayerPrefs, starting from 0; the user
			// property is set from the third one onward.
			int num = PlayerPrefs.GetInt("RescueUsingGems");
			num++;
			PlayerPrefs.SetInt("RescueUsingGems", num);
			if (num > 2)
			{
				FirebaseController.analytics.SetUserProperty(UserProperty.RescueUser, ">2");
			}
			OnPlay(CallWatchAdPlay: false);
		}
		else
		{
			Singleton<StackManager>.Instance.PopScreeen();
			Singleton<StackManager>.Instance.OpenCoinShopScreen("Rescue");
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Resumes play after a video; RescueComplete lists how the coin path differs.
	/// </summary>
	private void WatchAdPlay()
	{
		GamePlayUI.instance.HasWatchedVideoInRescue = true;
		GamePlayUI.instance.doShowTournamentRescue = true;
		GameProcess.instance.isRescueUsedCount++;
		GamePlayUI.instance.OnGameRescueFinished(true);
		GamePlay.instance.gameOver = false;
		GamePlay.instance.gameComplete = false;
		GamePlay.instance.askedOnce = false;
		GamePlay.instance.sugerCrushComplete = false;
		GameProcess.instance.levelResultCalled = false;
		GamePlayUI.instance.isGamePaused = false;
		Singleton<StackManager>.Instance.OnBackButtonPressed();
		if (AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.Play();
			GamePlayUI.instance.gameplayBG.DOFade(1f, 1f);
		}
		GamePlayUI.instance.ShowPowerPanel(0f);
		GamePlayUI.instance.ShowPauseButton();
		MatchIndicator.instance.StopHint();
		MatchIndicator.instance.StartHint();
	}

	/// <summary>
	/// Removes the four handlers that OnEnable adds, so a hidden or destroyed screen receives no
	/// ad, coin or orientation callbacks.
	/// </summary>
	private void OnDisable()
	{
		AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
		DataBaseManager.OnUserCoinDetailFetched -= OnUserCoinReceived;
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}
}
