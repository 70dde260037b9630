/*
 * Drives the episode map screen. Each time it is enabled it hooks tournament, gift, trophy and
 * orientation events, shows the tournament buttons that match the running tournaments, and starts
 * the StateManager coroutine. StateManager loads level data if it is missing, loads or swaps the
 * episode content prefab for the regular, special-event or level-tournament map, and places the
 * moving frame on the last unlocked level, with an unlock animation when one is due. It then hands
 * off to one popup chain: OpenTrophyTournamentScreen, OnCallBoostEnable, OtherPopupCode or
 * CheckForTournamentPopup. The EpisodeData flags and isEventLevel decide which branches run, and
 * Resetdata clears those flags at the end of a pass.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most popup checks in this class compare StackManager.Instance.PeekScreen() with this screen's
/// name, so a chain only spawns a screen while the episode map is on top of the stack.
/// </summary>
public class EpisodeScreenManager : MonoBehaviour
{
    //======================================== Declarations start ========================================
    public static EpisodeScreenManager instance = null;
    /// <summary>
    /// Becomes true once the first-episode intro wait has run or is judged not needed. Together
    /// with the PlayerPrefs key "introDone_Episode", it keeps StateManager from waiting 2.5 s for
    /// the intro again.
    /// </summary>
    private bool IntroDone = false;

    /// <summary>
    /// Flags for the current StateManager pass. Awake replaces them with a fresh object, and
    /// LoadEpisodeDataIfNull does the same when level data has to be loaded or the episode number
    /// is 0.
    /// </summary>
    public EpisodeLevelData EpisodeData;
    [HideInInspector]
    public Transform _container_episodeLevel = null;
     /// <summary>
     /// The instantiated episode content prefab. Its name is split on '-' and the third part is
     /// read as the episode number, so "EpisodeScreen-Content-1-SPL" gives 1. A "-SPL" or
     /// tournament-type suffix marks the special and tournament variants.
     /// </summary>
     Transform _container_episodeContent = null;
    /// <summary>
    /// The frame marker found at LevelContainer/MovingObject inside the current content.
    /// SetRefrencesForEpsiodeContainer reassigns it after each load or swap, and the unlock,
    /// rollback and completion coroutines move it.
    /// </summary>
    [HideInInspector]
    public EpisodeScreenFrameMove _movingObject;
    /// <summary>
    /// Set to false when a StateManager pass starts, and to true by Resetdata and OtherPopupCode.
    /// </summary>
    bool MoveFrameToPosition = false;
    /// <summary>
    /// Hidden in OnDisable, on tournament and special maps, and when the shown episode is not the
    /// one holding the last unlocked level.
    /// </summary>
    public Transform MovingObject_Episode;
    /// <summary>
    /// CallBoostOnLevelFailed is for retry from gameplay and click start after noo. from episodelevel
    /// </summary>
    public static bool CallBoostOnLevelFailed = false;

    public bool isFromLevelComplete = false;
    /// <summary>
    /// OtherPopupCode reads this flag to decide on the spot-ad banner popup, and clears it each
    /// time it runs with this screen on top.
    /// </summary>
    public bool isSpotAdVisible = false;
    ScrollRect currentScrollrect;
    Transform CurrentScrollContent;
    /// <summary>
    /// Copied from TournamentManager.Instance.IsTournamentLevelRunning at the start of each
    /// StateManager pass. When true, the screen shows the level-tournament map and most popups and
    /// gift boxes are suppressed.
    /// </summary>
    public bool isEventLevel = false;
    public GameObject btn_5LevelTournament;
    public GameObject btn_10LevelTournament;
    public GameObject btn_TrophyTournament;
    /// <summary>
    /// True until the first StateManager pass after an enable. Its negation goes to
    /// ShowLoadingScreen, so only later passes within the same enable pass true there. OnDisable
    /// sets it back.
    /// </summary>
    bool calledFromEnable = true;
    /// <summary>
    /// True while SetLevelGiftboxesWithDelay is placing boxes, and both tournament status handlers
    /// ignore events during that time. OnEnable clears it in case a disable interrupted the
    /// coroutine.
    /// </summary>
    bool isGiftAnimationRunning = false;
    /// <summary>
    /// Number of tournament levels to roll back. When it is above 0 on a tournament map,
    /// StateManager takes the rollback path (ResetLevelProgressForEvent) instead of the normal
    /// unlock path. AfterResetLevelProgress sets it back to 0.
    /// </summary>
    public int ResetEventProgress = 0;

    public AudioClip EventCheckMarkLevelAudio;
    public AudioClip LifeParticleSound;
    public AudioClip LifeParticleSound_1;

    GameObject RegularEpisode;

    [SerializeField]
    private AudioClip FreeCoinBoxSound;

    /// <summary>
    /// Filled once in OnEnable with six 0/1 entries; FirstPhaseTotalLevel matches that count of 6.
    /// </summary>
    List<int> FirstPhase = new List<int>();
    int FirstPhaseTotalLevel = 6;
    [NonSerialized, HideInInspector]
    public int Episode1TreasreIntroLevel = 9;
    /// <summary>
    /// Cleared after the sale or offer popup is spawned, so DisplaySalePopup shows its popup at
    /// most once for this component.
    /// </summary>
    bool DisplayEpisodePopup = true;
    /// <summary>
    /// Gift boxes spawned by SetLevelGiftboxesWithDelay. SetLevelGiftboxes destroys them before a
    /// new placement so a repeat call does not stack boxes on the same nodes.
    /// </summary>
    List<GameObject> levelGiftBoxes = new List<GameObject>();
    public GameObject starTournamentContainer;
    public GameObject StarAnimationPrefab;
    //======================================== Declarations end ========================================

    //======================================== Unity life cycle events start ========================================
    private void Awake()
    {
        
        // Only the first instance becomes the singleton. Code that reads instance.EpisodeData or
        // instance._container_episodeLevel reaches that one.
        if (instance == null)
        {
            instance = this;
        }
        // Every Awake starts with empty flags. The real episode number is filled in later by
        // LoadEpisodeDataIfNull or SetReferencesForEpisodeOnFirstLaunch.
        EpisodeData = new EpisodeLevelData();
    }
    /// <summary>
    /// Each event hooked here is unhooked in OnDisable, so a disabled screen stops reacting to
    /// tournament, gift, trophy and orientation events.
    /// </summary>
    private void OnEnable()
    {
        isGiftAnimationRunning = false;
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        TournamentController.OnTournamentScreenStatus += TournamentController_OnTournamentScreenStatus;
        StarTournamentController.OnTournamentScreenStatus += StarTournamentController_OnTournamentScreenStatus;
        LevelGiftEventController.OnLevelGiftEventStarted += LevelGiftEventController_OnLevelGiftEventStarted;
        LevelGiftEventController.OnLevelGiftEventCompleted += HandleOnLevelGiftEventCompleted;
        LevelTournamentManager.OnTournamentStartEvent += LevelTournamentManager_OnTournamentStartEvent;
        TrophyTournamentManager.TrophyTournamentStartStopEvent += TrophyTournamentManager_TrophyEvent; 

        // The background clip is switched to EpisodeBG before the UI background sound is enabled,
        // so the map plays its own music each time it is shown.
        UIAudioController.Instance.UIBGSound.clip = UIAudioController.Instance.EpisodeBG;
        UIAudioController.Instance.EnableBGSoundForUI();

        // StateManager is started by name; AfterUnlockAnimation and callStatemanager start it the
        // same way to run another full pass.
        StartCoroutine("StateManager");
        // The Count check keeps a re-enable from appending the six entries again.
        if (FirstPhase.Count == 0)
        {
            FirstPhase.Add(0);
            FirstPhase.Add(1);
            FirstPhase.Add(1);
            FirstPhase.Add(0);
            FirstPhase.Add(0);
            FirstPhase.Add(1);
        }
        // A level-tournament button shows only while a tournament is listed and its timer has time
        // left. If Level_5 and Level_10 are both listed, Level_5 wins. StateManager repeats this
        // selection at the start of every pass.
        if (TournamentManager.Instance.CurrentActiveTournaments.Count > 0 && LevelTournamentTimer.Instance.RemainingTime > 0)
        {
            if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {

                btn_5LevelTournament.gameObject.SetActive(true);
                btn_10LevelTournament.gameObject.SetActive(false);
            }
            else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            {
                btn_5LevelTournament.gameObject.SetActive(false);
                btn_10LevelTournament.gameObject.SetActive(true);
            }
            else
            {
                btn_5LevelTournament.gameObject.SetActive(false);
                btn_10LevelTournament.gameObject.SetActive(false);
            }
        }
        else
        {
            btn_5LevelTournament.gameObject.SetActive(false);
            btn_10LevelTournament.gameObject.SetActive(false);
        }
        // The trophy button needs both the TrophyTournament entry and a positive Trophy_Timer
        // value.
        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && Trophy_Timer.Instance.TrophyTime > 0)
        {
            btn_TrophyTournament.gameObject.SetActive(true);
        }
        else
        {
            btn_TrophyTournament.gameObject.SetActive(false);
        }
        // Below the age gate the special-event button is hidden; StateManager hides it again on
        // each pass.
        if(!Constants.isAgeAbove13)
        {
            transform.Find("btn-SpecialEvent").gameObject.SetActive(false);
        }
    }
    #region Tournament Popups
    /// <summary>
    /// Scales the singleton's starTournamentContainer up to 1.25 over 0.25 s, then eases it back to
    /// 1 over another 0.25 s, so one call lasts about 0.5 s.
    /// </summary>
    public void StarButtonAnimation()
    {
        instance.starTournamentContainer.transform.DOScale(Vector3.one * 1.25f, 0.25f).SetEase(Ease.InElastic).OnComplete(() =>
        {
            instance.starTournamentContainer.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBounce);
        });
    }
    /// <summary>
    /// Acts only when the episode screen is on top, no tournament level is running and no boost
    /// screen is pending. It clears doShowCloseScreen before spawning, so the popup chains do not
    /// show the close screen a second time.
    /// </summary>
    private void HandleOnLevelGiftEventCompleted()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen" && !isEventLevel && !EpisodeData._callBoostScreen)
        {
            InputController.Instance.DisableInputForDelay(1f);
            LevelGiftEventController.Instance.doShowCloseScreen = false;
            StackManager.Instance.SpawnUIScreen("LevelGiftEventClose");
        }
    }

    /// <summary>
    /// Uses the same gate as the completion handler. Input is re-enabled so the start popup can be
    /// used at once; doShowStartScreen is left as it is.
    /// </summary>
    private void LevelGiftEventController_OnLevelGiftEventStarted()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen" && !isEventLevel && !EpisodeData._callBoostScreen)
        {
            InputController.Instance.EnableInput();
            StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");
        }
    }

    /// <summary>
    /// CheckOrientation runs 0.2 s after the change rather than inside the event.
    /// </summary>
    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        Invoke("CheckOrientation", 0.2f);
    }

    /// <summary>
    /// With no scroll tween running and no special theme, the scroll is clamped and the content's
    /// anchored y set to 0. BringThisLevelToCenter is then called when the episode holds the last
    /// unlocked level. Otherwise EventEpisodeScroll re-aligns the tournament map for the new
    /// orientation.
    /// </summary>
    private void CheckOrientation()
    {
        if (!isAnimationRunning() && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            CheckNormalizedPosition();
            CurrentScrollContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(CurrentScrollContent.GetComponent<RectTransform>().anchoredPosition.x, 0f);
            if (EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
            {
                int LevelNumber = 0;
                if (instance.EpisodeData._currentEpisodeNumber == 1)
                {
                    LevelNumber = UserProfile.LastUnlokedLevel;
                }
                BringThisLevelToCenter(instance._container_episodeLevel.Find("Level-" + LevelNumber), true, 0.2f);
            }
        }
        else
            StartCoroutine("EventEpisodeScroll");
    }

    /// <summary>
    /// Keeps the scroll in range by clamping y to 0..1 and forcing x to 0. For example, (0.2, 1.3)
    /// becomes (0, 1), while (0, 0.4) is left alone.
    /// </summary>
    private void CheckNormalizedPosition()
    {
        Vector2 val = currentScrollrect.normalizedPosition;
        if (val.y > 1 || val.y < 0 || val.x != 0)
        {
            currentScrollrect.normalizedPosition = new Vector2(0, val.y < 0 ? 0 : val.y >= 1 ? 1 : val.y);
        }
    }

    private void DailyBonusAvailable(int obj)
    {
        if (UserProfile.instance.isInternetAvailable() && StackManager.Instance.PeekScreen().name == transform.name && InputController.canInput && !GameUIController.Instance.isGetLocalnotificationReward)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            callDailyrewardspopup();
        }
        else if(GameUIController.Instance.isGetLocalnotificationReward)
        {
            InputController.Instance.DisableInputForDelay(1f);
            GameUIController.Instance.CheckLocalNotificationReward();
        }
    }

    /// <summary>
    /// Hides the content and the frame so the next enable starts from a hidden map. It also resets
    /// calledFromEnable, so the next StateManager pass counts as the first.
    /// </summary>
    private void OnDisable()
    {
        if (DOTween.IsTweening(CurrentScrollContent != null && CurrentScrollContent.transform))
        {
            DOTween.Kill(CurrentScrollContent, false);
        }
        calledFromEnable = true;
        if (_container_episodeContent != null)
            _container_episodeContent.gameObject.SetActive(false);
        MovingObject_Episode.gameObject.SetActive(false);
        TournamentController.OnTournamentScreenStatus -= TournamentController_OnTournamentScreenStatus;
        StarTournamentController.OnTournamentScreenStatus -= StarTournamentController_OnTournamentScreenStatus;
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        LevelTournamentManager.OnTournamentStartEvent -= LevelTournamentManager_OnTournamentStartEvent;
        TrophyTournamentManager.TrophyTournamentStartStopEvent -= TrophyTournamentManager_TrophyEvent;
        LevelGiftEventController.OnLevelGiftEventStarted -= LevelGiftEventController_OnLevelGiftEventStarted;
        LevelGiftEventController.OnLevelGiftEventCompleted -= HandleOnLevelGiftEventCompleted;
    }

    /// <summary>
    /// Shares its gate with the handler below: not a tournament level, episode screen on top, no
    /// boost pending and no gift animation running. The spot-ad container is hidden before the
    /// matching start, close or win screen is shown.
    /// </summary>
    private void StarTournamentController_OnTournamentScreenStatus(StarTournamentController.TournamentScreen obj)
    {
        if (!isEventLevel && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen" && !EpisodeData._callBoostScreen && !isGiftAnimationRunning)
        {
            EpisodeScreen.instance.SpotAdContainer.SetActive(false);
            if (obj == StarTournamentController.TournamentScreen.Start)
                ShowStarTournamentStartScreen();
            else if (obj == StarTournamentController.TournamentScreen.Close)
                ShowStarTournamentCloseScreen();
            else if (obj == StarTournamentController.TournamentScreen.Win)
                ShowStarTournamentCompleteScreen();
        }
    }
    /// <summary>
    /// Same flow for the regular tournament controller's start, close and win statuses.
    /// </summary>
    private void TournamentController_OnTournamentScreenStatus(TournamentController.TournamentScreen obj)
    {

        if (!isEventLevel && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen" && !EpisodeData._callBoostScreen && !isGiftAnimationRunning)
        {
            EpisodeScreen.instance.SpotAdContainer.SetActive(false);
            if (obj == TournamentController.TournamentScreen.Start)
                ShowTournamentStartScreen();
            else if (obj == TournamentController.TournamentScreen.Close)
                ShowTournamentCloseScreen();
            else if (obj == TournamentController.TournamentScreen.Win)
                ShowTournamentCompleteScreen();
        }
    }

    /// <summary>
    /// The six Show...Screen methods share one gate: no episode unlock in progress, not a
    /// tournament level, and MainMenu or EpisodeScreen on top of the stack. The winner and closed
    /// variants reset isRewardpopupViewed before spawning.
    /// </summary>
    public void ShowStarTournamentCompleteScreen()
    {
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {


            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                StarTournamentController.Instance.isRewardpopupViewed = false;
                StackManager.Instance.SpawnUIScreen("StarTournament_Winner");
            }
        }
    }

    /// <summary>
    /// The start variants spawn their screen without touching isRewardpopupViewed.
    /// </summary>
    public void ShowStarTournamentStartScreen()
    {
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {


            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                StackManager.Instance.SpawnUIScreen("StarTournamentStartScreen");
            }
        }
    }
    /// <summary>
    /// Like the winner screen, the closed screen resets isRewardpopupViewed first.
    /// </summary>
    public void ShowStarTournamentCloseScreen()
    {
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {


            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                StarTournamentController.Instance.isRewardpopupViewed = false;
                StackManager.Instance.SpawnUIScreen("StarTournamentClosedScreen");
            }
        }
    }

    private void ShowTournamentCompleteScreen()
    {
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {
            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                TournamentController.Instance.isRewardpopupViewed = false;
                StackManager.Instance.SpawnUIScreen("Tournament_Winner");
            }
        }
    }
    public void ShowTournamentStartScreen()
    {
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {


            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                StackManager.Instance.SpawnUIScreen("TournamentStartScreen");
            }
        }
    }
    public void ShowTournamentCloseScreen()
    {
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {


            if (StackManager.Instance.PeekScreen().name == "MainMenu" || StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                TournamentController.Instance.isRewardpopupViewed = false;
                StackManager.Instance.SpawnUIScreen("TournamentClosedScreen");
            }

        }
    }
    #endregion
    /// <summary>
    /// Transform.Find returns null when the panel is absent, so SyncCompleted runs only when a
    /// child named right-side-panel-main exists.
    /// </summary>
    public void RemoveRightPanel()
    {
        if (transform.Find("right-side-panel-main"))
        {
            transform.Find("right-side-panel-main").GetComponent<RightSide_Panel>().SyncCompleted();
        }
    }

    /// <summary>
    /// One full pass of the map: set the buttons and loading screen, load data, set up the content
    /// for the current mode, decide on intro and completion states, run the unlock animation, then
    /// start one popup chain. The order matters. SetEpisodeEnvironment uses the episode number
    /// LoadEpisodeDataIfNull settles, and LevelUnlockAnimation needs the references
    /// SetEpisodeEnvironment sets.
    /// </summary>
    IEnumerator StateManager()
    {
        if(!Constants.isAgeAbove13)
        {
           transform.Find("btn-SpecialEvent").gameObject.SetActive(false);
        }
        MoveFrameToPosition = false;
        // Input stays off for the whole pass. It comes back through the EnableInput calls or the
        // timed DisableInputForDelay calls at the end of the chosen branch.
        InputController.Instance.DisableInput();
        // The loading screen lasts 3 s while FirstLevelOnLaunch is still 0 or 1, and 2 s after
        // that. The second argument is false only on the first pass after an enable.
        GameUIController.Instance.ShowLoadingScreen(PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) <= 1 ? 3f : 2f, !calledFromEnable);
        if (TournamentManager.Instance.CurrentActiveTournaments.Count > 0 && LevelTournamentTimer.Instance.RemainingTime > 0)
        {
            if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {

                btn_5LevelTournament.gameObject.SetActive(true);
                btn_10LevelTournament.gameObject.SetActive(false);
            }
            else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            {
                btn_5LevelTournament.gameObject.SetActive(false);
                btn_10LevelTournament.gameObject.SetActive(true);
            }
            else
            {
                btn_5LevelTournament.gameObject.SetActive(false);
                btn_10LevelTournament.gameObject.SetActive(false);
            }
        }
        else
        {
            btn_5LevelTournament.gameObject.SetActive(false);
            btn_10LevelTournament.gameObject.SetActive(false);
        }
        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && Trophy_Timer.Instance.TrophyTime > 0)
        {
            btn_TrophyTournament.gameObject.SetActive(true);
        }
        else
        {
            btn_TrophyTournament.gameObject.SetActive(false);
        }
        // The mode is fixed here for the rest of the pass, and every later branch reads this
        // value.
        isEventLevel = TournamentManager.Instance.IsTournamentLevelRunning;
        calledFromEnable = false;
        UserProfile.instance.ReleaseAllMemeory();
        // Waits for level data. On a regular map this can replace EpisodeData, so EpisodeData is
        // read only after this line.
        yield return StartCoroutine("LoadEpisodeDataIfNull");
        // Buttons are enabled first, then narrowed for tournament or special maps. The spot-ad
        // container is shown only on regular maps, and only when isDisplaySpotAds allows it.
        EpisodeScreen.instance.EnableButtons();
        if (isEventLevel)
        {
            EpisodeScreen.instance.DisableButtonForTournament();
            EpisodeScreen.instance.SpotAdContainer.SetActive(false);
        }
        else if (EpisodeData._isSpecialEpisode)
        {
            EpisodeScreen.instance.DisableButtonForValentineEvent();
            EpisodeScreen.instance.SpotAdContainer.SetActive(false);
        }
        else
        {
            EpisodeScreen.instance.enableButtonsAfterTournament();
            EpisodeScreen.instance.SpotAdContainer.SetActive(EpisodeScreen.instance.isDisplaySpotAds());
        }
        if (isEventLevel)
        {
            EpisodeScreen.instance.ThemeSaleContainer.SetActive(false);
        }
        else
        {
            EpisodeScreen.instance.SetAndEnableSaleButton();
        }
        // Tournament and special maps both hide the special-event button and set the
        // runtime-episode flag to false.
        if (isEventLevel || EpisodeData._isSpecialEpisode)
        {
            transform.Find("btn-SpecialEvent").gameObject.SetActive(false);
            UserProfile.SetisRuntimeEpisode(false);
        }
        FrequencyManager.Instance.transform.GetComponent<SetHardLevelData>().GetLevelDetails();
        bool TournamentCompleted = false;
        // A level tournament counts as finished when both the last unlocked theme level and the
        // number of successful, scored levels of the running theme reach totalLevels. For example,
        // with totalLevels 5, Theme_LastUnlokedLevel 5 and five such levels, the unlock and boost
        // flags are cleared and the completion popup follows.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && !EpisodeData._isSpecialEpisode)
        {
            int completeLevels = UserProfile.ThemelevelDetails.FindAll(o => o.status == ((int)UserProfile.LevelStatus.Success) && o.LevelScore > 0 && o.Theme == UserProfile.instance.GetCurrentRunningSpecialTheme()).Count;
            int totalLevels = LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels;
            if (UserProfile.Theme_LastUnlokedLevel >= totalLevels && completeLevels >= totalLevels)
            {
                TournamentCompleted = true;
                EpisodeData._unlockLevel = false;
                EpisodeData._unlockEpisode = false;
                EpisodeData._callBoostScreen = false;
            }
        }
        bool IsSpecialEventCompleted = false;
        // The special event counts as complete only when three things hold: the last unlocked
        // special level equals TotalSpecialEventLevles, the count of successful scored levels
        // equals it too, and the PlayerPrefs key "LastLevelComplete_" plus the event name holds 1.
        if (EpisodeData._isSpecialEpisode && UserProfile.SpecialEventAvailable)
        {
            int CompleteLevels = UserProfile.SpecialEventLevelDetails.FindAll(o => o.status == ((int)UserProfile.LevelStatus.Success) && o.LevelScore > 0 && o.Theme == UserProfile.CurrentSpecialEvent).Count();
            if (UserProfile.SpecialEvent_LastUnlokedLevel == UserProfile.TotalSpecialEventLevles && CompleteLevels == UserProfile.TotalSpecialEventLevles && PlayerPrefs.GetInt(("LastLevelComplete_" + UserProfile.CurrentSpecialEvent + string.Empty), 0) == 1)
            {
                IsSpecialEventCompleted = true;
            }
        }
        // Loads, swaps or refreshes the content for EpisodeData's episode; this step can also run
        // the episode unlock animation.
        yield return StartCoroutine("SetEpisodeEnvironment", EpisodeData._currentEpisodeNumber);
        bool doIntroAnim = false;
        // The intro wait is chosen only while the last unlocked level is in episode 1, the intro
        // key is unset and IntroDone is false. A later episode, a set key or progress past level
        // 12 marks the intro done, and tournament maps never show it.
        if (!IntroDone && UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel) == 1 && PlayerPrefs.GetInt("introDone_Episode", 0) == 0)
        {
            doIntroAnim = true;
        }
        else if (EpisodeData._currentEpisodeNumber > 1 || PlayerPrefs.GetInt("introDone_Episode", 0) == 1 || UserProfile.LastUnlokedLevel > 12)
        {
            IntroDone = true;
            doIntroAnim = false;
        }

        if (isEventLevel)
        {
            IntroDone = true;
            doIntroAnim = false;
        }

        // Regular and special maps always take this block; a tournament map takes it only while
        // its timer runs or once it is finished. An expired, unfinished tournament falls through
        // to the branch that shows LevelTournament_Closed.
        if (!isEventLevel || (isEventLevel && (LevelTournamentTimer.Instance.RemainingTime > 0 || TournamentCompleted)))
        {
            // Without a pending rollback the normal unlock path runs. A tournament with
            // ResetEventProgress above 0 takes the rollback path below.
            if (!isEventLevel || (isEventLevel && ResetEventProgress <= 0))
            {
                // Scrolls the regular or special map to its last unlocked level; the tournament
                // map is scrolled by EventEpisodeScroll instead.
                if (!isEventLevel && !EpisodeData._isSpecialEpisode)
                    EpisodeScrollManager.Instance.MoveEpisodeToLevel(UserProfile.LastUnlokedLevel, EpisodeData._unlockLevel);
                else if (EpisodeData._isSpecialEpisode)
                    EpisodeScrollManager_SpecialTheme.Instance.MoveEpisodeToLevel(UserProfile.SpecialEvent_LastUnlokedLevel, EpisodeData._unlockLevel);
                // The unlock path runs only when no episode unlock is pending; otherwise input is
                // simply re-enabled.
                if (!EpisodeData._unlockEpisode)
                {

                    if (doIntroAnim)
                    {
                        // The 2.5 s wait lets the intro play before the key is stored, so the wait
                        // happens once per install.
                        yield return new WaitForSeconds(2.5f);
                        PlayerPrefs.SetInt("introDone_Episode", 1);
                        IntroDone = true;
                    }
                    if (!isEventLevel && !EpisodeData._isSpecialEpisode)
                    {
                        // A new user still below level 4, with FreeCoinsGiven below 2, gets the
                        // gift box on the Level-4 node, but only if no box is there yet.
                        Transform levelobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + (4));
                        if (levelobj != null && UserProfile.LastUnlokedLevel < 4 && PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 2 && PlayerPrefs.HasKey("IsNewUser") && levelobj.Find("FreeGiftBox") == null)
                        {
                            yield return StartCoroutine("checkForGiftBox");
                        }
                    }
                    // After the frame is placed, exactly one follow-up runs: the free gift popup
                    // on reaching level 4, the completion popup of a finished tournament or
                    // special event, or the trophy and popup chain.
                    yield return StartCoroutine("LevelUnlockAnimation");
                    if (!TournamentCompleted && !IsSpecialEventCompleted)
                    {
                        // Reaching level 4 as a new user opens FreeGiftRewardPopup and removes the
                        // box from the Level-4 node.
                        if (UserProfile.LastUnlokedLevel == 4 && PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 2 && PlayerPrefs.HasKey("IsNewUser") && !isEventLevel && !EpisodeData._isSpecialEpisode)
                        {
                            Transform levelobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + (4));
                            StackManager.Instance.SpawnUIScreen("FreeGiftRewardPopup");
                            if (levelobj != null && levelobj.Find("FreeGiftBox") != null)
                            {
                                Destroy(levelobj.Find("FreeGiftBox").gameObject);
                            }
                        }
                        else
                        {
                            OpenTrophyTournamentScreen();
                        }
                    }
                    else if (TournamentCompleted)
                    {
                        StartCoroutine("CallLevelTournamentCompletePopup");
                    }
                    else if (IsSpecialEventCompleted)
                    {
                        StartCoroutine("CallSpecialEventCompletePopup");
                    }
                }
                else
                {

                    InputController.Instance.EnableInput();
                }

                // Friend data is shown on regular and special maps whenever Facebook is available.
                if (Constants.isFacebookAvaiable && !isEventLevel)
                {
                    GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
                }
                if (!isEventLevel && !EpisodeData._isSpecialEpisode)
                {
                    // Gift boxes are placed 0.5 s later, after the frame has been positioned.
                    SetLevelGiftboxes(0.5f);
                }
            }
            else if (isEventLevel)
            {
                // Rollback path: refresh the tournament references, animate the rollback, then run
                // the popup chain from AfterResetLevelProgress.
                yield return StartCoroutine("SetRefrencesForEpsiodeContainer", true);
                yield return StartCoroutine("ResetLevelProgressForEvent");
                StartCoroutine("AfterResetLevelProgress", TournamentCompleted);
            }
        }
        else if (isEventLevel && LevelTournamentTimer.Instance.RemainingTime <= 0)
        {
            // The content is shown so the map stays visible behind the closed popup.
            if (_container_episodeContent != null)
                _container_episodeContent.gameObject.SetActive(true);
            InputController.Instance.DisableInputForDelay(1f);
            StackManager.Instance.SpawnUIScreen("LevelTournament_Closed");
        }

        // Runs the gift box check once more at the end of the pass. checkForGiftBox skips the node
        // when a FreeGiftBox child is already there, so this second start adds no duplicate.
        if (UserProfile.LastUnlokedLevel < 4 && PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 2 && PlayerPrefs.HasKey("IsNewUser"))
        {
            StartCoroutine(checkForGiftBox());
        }
    }

    /// <summary>
    /// Places one FreeGiftBox under the Level-4 node at scale 50, 20 units below the node's anchor,
    /// drawn last. The first time it is ever placed, FreeCoinsGiven moves from 0 to 1 and the box
    /// sound plays; with 1 already stored, the box is placed silently.
    /// </summary>
    public IEnumerator checkForGiftBox()
    {
        Transform levelobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + (4));
        if (levelobj != null && levelobj.Find("FreeGiftBox") == null)
        {
            GameObject FreeGiftBox = StackManager.Instance.SpawnPrefabFromResources("FreeGiftBox");
            FreeGiftBox.name = "FreeGiftBox";
            // The box is parented and laid out while inactive, and activated only afterwards.
            FreeGiftBox.gameObject.SetActive(false);
            FreeGiftBox.transform.SetParent(levelobj);
            FreeGiftBox.transform.localScale = Vector3.one * 50;
            FreeGiftBox.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -20f, 0f);
            FreeGiftBox.transform.SetAsLastSibling();

            FreeGiftBox.SetActive(true);
            if (PlayerPrefs.GetInt("FreeCoinsGiven", 0) == 0)
            {
                PlayerPrefs.SetInt("FreeCoinsGiven", 1);
                if (FreeCoinBoxSound != null)
                {
                    transform.audio_playOneShot(FreeCoinBoxSound);
                }
            }


            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Resumes the popup flow after the free coins popup: the boost chain when a boost is pending,
    /// otherwise the general chain followed by Resetdata.
    /// </summary>
    public void OnFreeCoinsPopupClose()
    {
        if (EpisodeData._callBoostScreen)
        {
            OnCallBoostEnable();
        }
        else
        {
            OtherPopupCode();
            Resetdata();
        }
    }
    /// <summary>
    /// Waits 1 s, lets the frame run its completion move up to the last special level, then shows
    /// the completion screen with input held off for 8 s. It also hides the treasure marker on the
    /// special map when one exists.
    /// </summary>
    IEnumerator CallSpecialEventCompletePopup()
    {
        yield return new WaitForSeconds(1f);
        yield return _movingObject.StartCoroutine("OnEventComplete", UserProfile.TotalSpecialEventLevles);
        InputController.Instance.DisableInputForDelay(8f);
        StackManager.Instance.SpawnUIScreen("SpecialEvent_Episode_Complete");
        if (EpisodeScrollManager_SpecialTheme.Instance != null && EpisodeScrollManager_SpecialTheme.Instance.levelContainer.transform.Find("treasurePos") != null)
        {
            EpisodeScrollManager_SpecialTheme.Instance.levelContainer.transform.Find("treasurePos").gameObject.SetActive(false);
        }
        yield return null;
    }
    /// <summary>
    /// Same completion move for a level tournament, using totalLevels. The 5-level screen is used
    /// when Level_5 is listed and the 10-level screen otherwise, and the spawned screen is marked
    /// as a completion popup.
    /// </summary>
    IEnumerator CallLevelTournamentCompletePopup()
    {
        yield return new WaitForSeconds(1f);
        yield return _movingObject.StartCoroutine("OnEventComplete", LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels);
        InputController.Instance.DisableInputForDelay(0.5f);
        GameObject TournamentCompletedScreen = null;
        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            TournamentCompletedScreen = StackManager.Instance.SpawnUIScreen("LevelTournament_5_Complete");
        }
        else
        {
            TournamentCompletedScreen = StackManager.Instance.SpawnUIScreen("LevelTournament_10_Complete");
        }
        if (TournamentCompletedScreen.GetComponent<LevelTournament_Status>() != null)
        {
            TournamentCompletedScreen.GetComponent<LevelTournament_Status>().IsCompletePopup = true;
        }
    }
    /// <summary>
    /// Rolls the tournament map back from level ResetEventProgress to level 1. Each level above 1
    /// is greyed out, its stars hidden, the deactivation particle moved onto it and the frame sent
    /// to the level below, with a 1 s wait per step. Level 1 gets the current-level sprite, outline
    /// and particle. For example, ResetEventProgress 3 resets levels 3 and 2 and moves the frame 3
    /// to 2 to 1, about 2 s after the initial 1.5 s wait.
    /// </summary>
    IEnumerator ResetLevelProgressForEvent()
    {
        yield return new WaitForSeconds(1.5f);
        float delay = 1f;
        StartCoroutine("EventEpisodeScroll");
        // The frame uses a 1 s move delay during the rollback and is set back to 1.5 s when the
        // rollback ends.
        _movingObject.gameObject.SetActive(true);
        _movingObject.GetComponent<EpisodeFrameCurve>().delay = delay;

        RectTransform deactivePaticle = _container_episodeLevel.Find("level_disactive") as RectTransform;
        EpisodeScrollManager_Event.Instance.CurrentLevelParticle.gameObject.SetActive(false);
        for (int i = ResetEventProgress; i >= 1; i--)
        {
            Transform LevelObject = _container_episodeLevel.Find("Level-" + i);
            if (i != 1)
            {
                if (deactivePaticle != null)
                {
                    deactivePaticle.gameObject.SetActive(false);
                    deactivePaticle.SetParent(LevelObject);
                    deactivePaticle.anchoredPosition = Vector2.zero;
                    deactivePaticle.gameObject.SetActive(true);
                }
                LevelObject.Find("Level-Content/disable").gameObject.SetActive(true);
                LevelObject.Find("Level-Content/enable").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/enable").Find("star/star-1").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/enable").Find("star/star-2").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/enable").Find("star/star-3").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = new Color32(95, 95, 95, 255);
                Transform NextLevelObject = _container_episodeLevel.Find("Level-" + (i - 1));
                _movingObject.TransitObject(NextLevelObject.gameObject);
                if (AudioManager.isSoundEnabled && _container_episodeContent.GetComponent<AudioSource>() != null)
                {
                    _container_episodeContent.audio_playOneShot(_container_episodeContent.GetComponent<AudioSource>().clip);
                }
                yield return new WaitForSeconds(delay);
            }
            else
            {
                LevelObject.Find("Level-Content/enable").Find("star/star-1").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/enable").Find("star/star-2").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/enable").Find("star/star-3").gameObject.SetActive(false);
                LevelObject.Find("Level-Content/enable").GetComponent<Image>().sprite = EpisodeScrollManager_Event.Instance.GetlastUnlockLevelSprite;
                LevelObject.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = new Color32(57, 103, 0, 255);
                EpisodeScrollManager_Event.Instance.SetCurrentLevelParticle(LevelObject);
            }
        }
        // After the rollback the current level is 1 and the particle returns, hidden, to the level
        // container. The retry count in PlayerPrefs is then raised by one and sent to the
        // database.
        UserProfile.SetCurrentLevel(1);
        deactivePaticle.SetParent(_container_episodeLevel);
        deactivePaticle.gameObject.SetActive(false);
        _movingObject.GetComponent<EpisodeFrameCurve>().delay = 1.5f;

        int retryCount = PlayerPrefs.GetInt("TournamentRetries", 0);
        retryCount++;
        PlayerPrefs.SetInt("TournamentRetries", retryCount);
        DataBaseManager.Instance.UpdateUserTournamentRetries();
        yield return null;
    }

    IEnumerator AfterResetLevelProgress(bool TournamentCompleted)
    {
        // The counter is zeroed first so the next StateManager pass takes the normal path; the
        // popup chain then runs after a one-frame wait.
        ResetEventProgress = 0;
        yield return 0;
        if (!EpisodeData._unlockEpisode)
        {
            if (EpisodeData._callBoostScreen)
            {
                OnCallBoostEnable();
            }
            else
            {
                OtherPopupCode();
                Resetdata();
            }
        }
        else
        {
            InputController.Instance.EnableInput();
        }
        if (Constants.isFacebookAvaiable)
        {
            GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
        }
    }
    /// <summary>
    /// Only regular maps get gift boxes, and old boxes are destroyed before the delayed placement
    /// starts.
    /// </summary>
    public void SetLevelGiftboxes(float delay, bool doAnimateBoxes = false)
    {
        if (!isEventLevel && !EpisodeData._isSpecialEpisode)
        {
            if (levelGiftBoxes.Count > 0)
            {
                foreach (GameObject item in levelGiftBoxes)
                {
                    Destroy(item);
                }
            }
            StartCoroutine(SetLevelGiftboxesWithDelay(delay, doAnimateBoxes));
        }
    }
    /// <summary>
    /// For each gift, the level is turned into a node index within the current episode, and the box
    /// hangs on the next node, "Level-" + (index + 1). With EpisodeTotalLevels 20, episode 2 and a
    /// gift at level 25, the index is 25 - 20 = 5 and the box goes on Level-6. Gifts whose node is
    /// not in this map are skipped. CheckForTournamentPopup runs at the end whether or not boxes
    /// were placed.
    /// </summary>
    public IEnumerator SetLevelGiftboxesWithDelay(float delay, bool doAnimateBoxes)
    {
        yield return new WaitForSeconds(delay);
        if (!isEventLevel && LevelGiftEventController.Instance.lstLevelGiftDetails.Count > 0 && !LevelGiftEventController.Instance.doShowStartScreen && _container_episodeLevel != null)
        {
            InputController.Instance.DisableInput();
            isGiftAnimationRunning = true;
            if (doAnimateBoxes)
            {
                // While boxes fall the player cannot scroll; scrolling is re-enabled after the
                // loop.
                _container_episodeContent.GetComponent<ScrollRect>().enabled = false;
            }
            foreach (LevelGiftEventRewards data in LevelGiftEventController.Instance.lstLevelGiftDetails)
            {
                int LevelCont = 1;
                if (data.Level > UserProfile.EpisodeTotalLevels)
                {
                    LevelCont = data.Level - (UserProfile.EpisodeTotalLevels * (EpisodeData._currentEpisodeNumber - 1));
                }
                else
                {
                    LevelCont = data.Level;
                }
                if (_container_episodeLevel.transform.Find("Level-" + (LevelCont + 1)) != null)
                {
                    GameObject giftBox = StackManager.Instance.SpawnPrefabFromResources("LevelGiftBox_" + data.GiftType);
                    giftBox.name = giftBox.name + "-" + data.Level;
                    giftBox.transform.SetParent(_container_episodeLevel.transform.Find("Level-" + (LevelCont + 1)));
                    giftBox.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
                    Vector3 pos = new Vector3(0, 40f, 0);
                    giftBox.GetComponent<RectTransform>().anchoredPosition3D = pos;
                    if (doAnimateBoxes)
                    {
                        // An animated box drops from 2500 units above its spot over 0.5 s after a
                        // 0.1 s delay, the map scrolls to its node, and each box adds a 1 s wait.
                        // Without animation the box starts its idle animation at once.
                        giftBox.transform.DOLocalMoveY(pos.y + 2500, 0.5f).From().OnComplete(() =>
                        {
                            giftBox.GetComponent<LevelGiftButton>().OnFallDownComplete();
                        }).SetDelay(0.1f);
                        EpisodeScrollManager.Instance.MoveEpisodeToLevel1(LevelCont + 1);
                        yield return new WaitForSeconds(1f);
                    }
                    else
                    {
                        giftBox.GetComponent<LevelGiftButton>().SetIdleAnimation();
                    }
                    levelGiftBoxes.Add(giftBox);
                    giftBox = null;
                }
            }
            if (doAnimateBoxes)
            {
                _container_episodeContent.GetComponent<ScrollRect>().enabled = true;
            }
            int LevelNumber = 0;
            if (instance.EpisodeData._currentEpisodeNumber == 1)
            {
                LevelNumber = UserProfile.LastUnlokedLevel;
            }
            if (instance.EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel) && doAnimateBoxes)
            {
                EpisodeScrollManager.Instance.MoveEpisodeToLevel1(LevelNumber);
            }
            InputController.Instance.EnableInput();
            isGiftAnimationRunning = false;
            // Making the frame the last sibling draws it above the level nodes that now carry the
            // gift boxes.
            _movingObject.transform.SetAsLastSibling();
        }
        CheckForTournamentPopup();
    }
    /// <summary>
    /// Loads level records only when the current mode has none. A tournament also reloads theme
    /// records when there are fewer than its current progress. A regular map waits for
    /// LoadLevelData and takes the episode of the last unlocked level, capped at TotalEpisodes.
    /// First-launch flags and a zero episode number are handled at the end.
    /// </summary>
    IEnumerator LoadEpisodeDataIfNull()
    {
        if (isEventLevel)
        {
            if (UserProfile.ThemelevelDetails == null || UserProfile.ThemelevelDetails.Count == 0)
            {
                UserProfile.instance.GetThemeLevelDetails(UserProfile.instance.GetCurrentRunningSpecialTheme());
                instance.EpisodeData = new EpisodeLevelData();
                instance.EpisodeData._currentEpisodeNumber = 1;
            }
            // Reloads when, for example, progress is 4 but only 3 records of the running theme
            // exist.
            if (LevelTournamentManager.Instance.CurrentLevelProgress <= LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels)
            {
                if ((UserProfile.ThemelevelDetails.FindAll(o => o.Theme == UserProfile.instance.GetCurrentRunningSpecialTheme()).Count < LevelTournamentManager.Instance.CurrentLevelProgress))
                {
                    UserProfile.instance.GetThemeLevelDetails(UserProfile.instance.GetCurrentRunningSpecialTheme());
                }
            }
        }
        else if (EpisodeData._isSpecialEpisode)
        {
            if (UserProfile.SpecialEventLevelDetails == null || UserProfile.SpecialEventLevelDetails.Count == 0)
            {
                UserProfile.instance.GetSpecialEventLevelDetails();
                instance.EpisodeData = new EpisodeLevelData();
                instance.EpisodeData._currentEpisodeNumber = 1;
            }
        }
        else if (UserProfile.LevelDetails == null || UserProfile.LevelDetails.Count == 0)
        {
            yield return UserProfile.instance.LoadLevelData();
            instance.EpisodeData = new EpisodeLevelData();
            instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            // For example, a last unlocked level in episode 12 with TotalEpisodes 10 leaves the
            // map on episode 10.
            if (EpisodeData._currentEpisodeNumber > UserProfile.instance.TotalEpisodes)
                EpisodeData._currentEpisodeNumber = UserProfile.instance.TotalEpisodes;
        }
        // FirstLevelOnLaunch 0 or 1 marks the first pass since install. Storing 2 makes later
        // passes skip this step and use the 2 s loading screen.
        if (PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) <= 1)
        {
            PlayerPrefs.SetInt("FirstLevelOnLaunch", 2);
            SetReferencesForEpisodeOnFirstLaunch();
        }
        if (EpisodeData == null || EpisodeData._currentEpisodeNumber == 0)
        {
            if (isEventLevel)
            {
                EpisodeData = new EpisodeLevelData();
                EpisodeData._currentEpisodeNumber = 1;
            }
            else if (EpisodeData._isSpecialEpisode)
            {
                EpisodeData = new EpisodeLevelData();
                EpisodeData._isSpecialEpisode = true;
                EpisodeData._currentEpisodeNumber = 1;
            }
            else
            {
                EpisodeData = new EpisodeLevelData();
                EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
            }
        }
    }
    /// <summary>
    /// Picks at most one popup, in this order: gift event start, tournament start, star tournament
    /// start, first level-tournament start, gift reward, trophy tournament. It acts only while this
    /// screen is on top, and input is held off for 1.5 s first.
    /// </summary>
    public void CheckForTournamentPopup()
    {
        InputController.Instance.DisableInputForDelay(1.5f);
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            if (LevelGiftEventController.Instance.doShowStartScreen && !isEventLevel)
            {
                StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");
            }
            else if (TournamentController.Instance.doShowStartScreen && !isEventLevel)
            {
                ShowTournamentStartScreen();
            }
            else if (StarTournamentController.Instance.doShowStartScreen && !isEventLevel)
            {
                ShowStarTournamentStartScreen();
            }
            else if (!PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && !EpisodeData._isSpecialEpisode)
            {
                // The LevelTournamentPopup key is set by LoadEpisodeObject once a tournament map
                // is loaded, so this start popup stops appearing after the player has entered the
                // tournament.
                if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                {
                    StackManager.Instance.SpawnUIScreen("LevelTournament_5_Start");
                }
                else
                {
                    StackManager.Instance.SpawnUIScreen("LevelTournament_10_Start");
                }
            }
            else if (LevelGiftEventController.Instance.doShowRewardScreen && !isEventLevel)
            {
                InputController.Instance.EnableInput();
                LevelGiftEventController.Instance.doShowRewardScreen = false;
                StackManager.Instance.SpawnUIScreen("LevelGiftEventWinner");
            }
            else if (!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0)
            {
                if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && Trophy_Timer.Instance.TrophyTime > 0 && !isEventLevel && !EpisodeData._isSpecialEpisode)
                {
                    StackManager.Instance.SpawnUIScreen("TrophyTournament");
                }
            }
        }
    }
    /// <summary>
    /// Refreshes the level-tournament buttons, then shows the start popup when this screen is on
    /// top, the LevelTournamentPopup key is still unset and the map is not special. When status is
    /// false while a tournament is still named, the buttons are left as they were.
    /// </summary>
    public void LevelTournamentManager_OnTournamentStartEvent(TournamentTypes arg1, bool status)
    {
        if (TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty)
        {
            if (status)
            {
                if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                {
                    btn_5LevelTournament.gameObject.SetActive(true);
                    btn_10LevelTournament.gameObject.SetActive(false);
                }
                else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
                {
                    btn_5LevelTournament.gameObject.SetActive(false);
                    btn_10LevelTournament.gameObject.SetActive(true);
                }
                else
                {

                    btn_5LevelTournament.gameObject.SetActive(false);
                    btn_10LevelTournament.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            btn_5LevelTournament.gameObject.SetActive(false);
            btn_10LevelTournament.gameObject.SetActive(false);

        }
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name && !PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && !EpisodeData._isSpecialEpisode)
        {
            InputController.Instance.DisableInputForDelay(1f);
            if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                StackManager.Instance.SpawnUIScreen("LevelTournament_5_Start");
            }
            else
            {
                StackManager.Instance.SpawnUIScreen("LevelTournament_10_Start");
            }
        }
    }
    /// <summary>
    /// Button visibility follows isStart. On a start, the popup appears only when the
    /// TrophyTournamentPopup key is missing or 0.
    /// </summary>
    public void TrophyTournamentManager_TrophyEvent(bool isStart)
    {
        btn_TrophyTournament.gameObject.SetActive(isStart);
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            if (isStart)
            {
                if (!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0)
                {
                    InputController.Instance.DisableInputForDelay(1f);
                    if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
                    {
                        StackManager.Instance.SpawnUIScreen("TrophyTournament");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets up the content for the pass. Tournament and special maps load their variant if none
    /// exists, or swap when the current name lacks the tournament-type or "-SPL" suffix, and they
    /// hide the regular frame. Regular maps set the special-event arrow hint, then load, swap or
    /// just refresh the content according to the episode number in its name.
    /// </summary>
    IEnumerator SetEpisodeEnvironment(int EpisodeNumber)
    {
        if (isEventLevel)
        {
            if (_container_episodeContent == null)
            {
                _container_episodeContent = LoadEpisodeObject(EpisodeNumber).transform;
                // SetRefrencesForEpsiodeContainer runs to completion before the yield; yielding
                // its bool result only adds a one-frame pause.
                yield return SetRefrencesForEpsiodeContainer(true);
            }
            else if (!_container_episodeContent.name.EndsWith(LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType.ToString()))
            {
                yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, 1));
            }
            MovingObject_Episode.gameObject.SetActive(false);

        }
        else if (EpisodeData._isSpecialEpisode)
        {
            // Opening the special map is stored, which turns off the arrow hint on the
            // special-event button.
            PlayerPrefs.SetInt("IsSpecialEventClicked", 1);
            if (_container_episodeContent == null)
            {
                _container_episodeContent = LoadEpisodeObject(EpisodeNumber).transform;
                yield return SetRefrencesForEpsiodeContainer(true);
            }
            else if (!_container_episodeContent.name.EndsWith("-SPL"))
            {
                yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, 1));
            }
            MovingObject_Episode.gameObject.SetActive(false);

        }
        else
        {
            if (UserProfile.SpecialEventAvailable && transform.Find("btn-SpecialEvent") != null)
            {
                // The arrow shows while the player is past UnlockLevelForTheme, has never opened
                // the special map and is still below the second special level.
                if (UserProfile.LastUnlokedLevel > UserProfile.UnlockLevelForTheme && PlayerPrefs.GetInt("IsSpecialEventClicked", 0) == 0 && UserProfile.SpecialEvent_LastUnlokedLevel < 2)
                {
                    transform.Find("btn-SpecialEvent/arrow").gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("btn-SpecialEvent/arrow").gameObject.SetActive(false);
                }
            }
            bool lastlevelCompleted = false;
            if (PlayerPrefs.GetInt("unlockedEpisode", 1) >= EpisodeData._currentEpisodeNumber && EpisodeData._unlockEpisode)
            {
                if (EpisodeData._unlockEpisode)
                {
                    if (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels)
                    {
                        lastlevelCompleted = true;
                    }
                    EpisodeData._unlockEpisode = false;
                }
            }
            EpisodeData._unlockEpisode = false;
            if (!EpisodeData._unlockEpisode && lastlevelCompleted == false)
            {
                
                if (_container_episodeContent == null)
                {
                    _container_episodeContent = LoadEpisodeObject(EpisodeNumber).transform;
                    yield return SetRefrencesForEpsiodeContainer(true);
                }
                else
                {

                    // "EpisodeScreen-Content-1" gives 1; TryParse leaves 0 when the third part is
                    // not a number. A mismatch with the requested episode swaps the content, while
                    // a match only refreshes the references.
                    int CurrentEpisodeContainer = 0;
                    int.TryParse(_container_episodeContent.name.Split('-')[2], out CurrentEpisodeContainer);
                    if (CurrentEpisodeContainer != EpisodeNumber)
                    {

                        yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, EpisodeNumber));
                    }
                    else
                    {
                        yield return SetRefrencesForEpsiodeContainer();
                    }
                }
            }
            else
            {
                yield return SetRefrencesForEpsiodeContainer();
                yield return StartCoroutine("EpisodeUnlockAnimation", UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel));
                if (lastlevelCompleted == false)
                {
                    EpisodeData._unlockLevel = false;
                    EpisodeData._unlockEpisode = false;
                }
            }
            // The frame belongs to the episode holding the last unlocked level, so it is hidden on
            // any other episode.
            if (EpisodeNumber != UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
            {
                MovingObject_Episode.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Points the shared fields at the current content. On a regular map the ScrollRect sits on the
    /// content root and the scroll content is EpisodeContainer; on a tournament map both sit one
    /// level deeper. The content canvas gets the UI camera and becomes the first sibling, so the
    /// screen's own panels draw over it. It always returns true, which lets the coroutines yield
    /// its result.
    /// </summary>
    public bool SetRefrencesForEpsiodeContainer(bool Changedimensions = false)
    {
        if (_container_episodeContent != null)
        {
            if (!isEventLevel)
            {
                currentScrollrect = _container_episodeContent.GetComponent<ScrollRect>();
            }
            else
            {
                currentScrollrect = _container_episodeContent.GetChild(0).GetComponent<ScrollRect>();
            }
            _container_episodeContent.GetComponent<Canvas>().worldCamera = GameUIController.Instance.UICamera;
            _container_episodeContent.SetAsFirstSibling();
            if (isEventLevel)
            {
                CurrentScrollContent = _container_episodeContent.Find("EpisodeContainer/EpisodeContent");
            }
            else
            {
                CurrentScrollContent = _container_episodeContent.Find("EpisodeContainer");
            }
            if (CurrentScrollContent != null)
            {
                CurrentScrollContent.gameObject.SetActive(true);
            }


            _container_episodeContent.gameObject.SetActive(true);
            if (!isEventLevel && currentScrollrect != null)           //index OutofRnage for Tournament Mode
            {
                // Only values outside 0..1 change: 0.995 stays 0.995, 1.2 becomes 1, and x becomes
                // 0 in every case that enters the block.
                if (currentScrollrect.normalizedPosition.y > 0.99f || currentScrollrect.normalizedPosition.y < 0.01f || currentScrollrect.normalizedPosition.x != 0)
                {
                    float val = currentScrollrect.normalizedPosition.y;
                    currentScrollrect.normalizedPosition = new Vector2(0, val > 1 ? 1 : val < 0 ? 0 : val);
                }
                _container_episodeLevel = _container_episodeContent.Find("EpisodeContainer").Find("LevelContainer");
                _movingObject = _container_episodeLevel.Find("MovingObject").GetComponent<EpisodeScreenFrameMove>();
                int EpisodeNumberForContent = _container_episodeContent.transform.name.Split('-')[2].TryParseInt();
                // Resetting the content's anchored x to 0 keeps the map aligned horizontally after
                // a swap.
                CurrentScrollContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, CurrentScrollContent.GetComponent<RectTransform>().anchoredPosition.y);

                if (currentScrollrect != null)
                {
                    currentScrollrect.enabled = true;
                }
            }
            if (isEventLevel || (EpisodeData._isSpecialEpisode))
            {
                _container_episodeLevel = _container_episodeContent.Find("EpisodeContainer/LevelContainer");
                _movingObject = _container_episodeLevel.Find("MovingObject").GetComponent<EpisodeScreenFrameMove>();
            }
        }
        return true;
    }

    /// <summary>
    /// This function is to set references for Episode and Episode Level on first time App instal
    /// </summary>
    void SetReferencesForEpisodeOnFirstLaunch()
    {
        // Starts on episode 1. With progress past level 1, the unlock animation runs when the
        // current level is behind the last unlocked one or Next was pressed on the level complete
        // screen, and the boost screen follows only after Next. A StackManager UnlockEpisodeNumber
        // other than -1 requests an unlock of that episode, and the value is reset to -1 so it is
        // used once.
        EpisodeData._currentEpisodeNumber = 1;             // Unlocked Episode Number  
        if (UserProfile.LastUnlokedLevel > 1 && UserProfile.LastUnlokedLevel <= UserProfile.TotalLevels)
        {
            if (UserProfile.CurrentLevel < UserProfile.LastUnlokedLevel || LevelComplete.pressedNext)
            {
                EpisodeData._unlockLevel = true;
            }
            else
            {
                EpisodeData._unlockLevel = false;
            }
            if (LevelComplete.pressedNext)
            {
                EpisodeData._callBoostScreen = true;
            }
            else
            {
                EpisodeData._callBoostScreen = false;
            }
            EpisodeData._swapEpisode = false;
            EpisodeData._unlockEpisode = false;
        }
        if (StackManager.Instance.UnlockEpisodeNumber != -1)
        {
            EpisodeData._unlockEpisode = true;
            EpisodeData._currentEpisodeNumber = StackManager.Instance.UnlockEpisodeNumber;
            StackManager.Instance.UnlockEpisodeNumber = -1;
        }
    }
    /// <summary>
    /// Trophy chain, tried only when no special theme runs, the trophy tournament is listed, the
    /// player is past level 20 and the manager exists. Otherwise, or when neither trophy popup
    /// applies, the boost or general chain runs. isOpenBoostScreen hands the pending boost over to
    /// the trophy screen.
    /// </summary>
    void OpenTrophyTournamentScreen()
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && UserProfile.LastUnlokedLevel > 20 && TrophyTournamentManager.Instance != null)
        {
            // The trophy screen opens when the stored status is exactly one ahead of
            // TrophyStatusCount, for example count 2 with status 3, or when a loss is flagged. The
            // loss flag is cleared as it is used.
            if ((TrophyTournamentManager.Instance.TrophyStatusCount + 1) == TrophyTournamentManager.Instance.GetTrophyStatus() || TrophyTournamentManager.Instance.isLossTrophy)
            {
                print("in open TrophyTournament");
                TrophyTournamentManager.Instance.isLossTrophy = false;
                InputController.Instance.DisableInputForDelay(1f);
                TrophyTournamentManager.Instance.isfromEpisodeScreen = true;
                TrophyTournamentManager.Instance.isOpenBoostScreen = EpisodeData._callBoostScreen;
                StackManager.Instance.SpawnUIScreen("TrophyTournament");
            }
            else if (!PlayerPrefs.HasKey("TrophyLoassPopup") && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && UserProfile.LastUnlokedLevel > 20 && TrophyTournamentManager.Instance != null && TrophyTournamentManager.Instance.TrophyStatusCount == 5)
            {
                print("in open Trophy_Loss");
                InputController.Instance.DisableInputForDelay(1f);
                TrophyTournamentManager.Instance.isfromEpisodeScreen = true;
                TrophyTournamentManager.Instance.isOpenBoostScreen = EpisodeData._callBoostScreen;
                PlayerPrefs.SetInt("TrophyLoassPopup", 0);
                StackManager.Instance.SpawnUIScreen("Trophy_Loss");
            }
            else
            {
                if (EpisodeData._callBoostScreen)
                {
                    OnCallBoostEnable();
                }
                else
                {
                    OtherPopupCode();
                    Resetdata();
                }
            }
        }
        else
        {
            if (EpisodeData._callBoostScreen)
            {
                OnCallBoostEnable();
            }
            else
            {
                OtherPopupCode();
                Resetdata();
            }
        }
    }
    /// <summary>
    /// Popup chain for a pass that is meant to end with the boost screen. The first matching branch
    /// spawns its screen and the rest are skipped. Only when nothing matches does it clear the
    /// flags and open the boost screen for CurrentLevel, and only while CurrentLevel is within
    /// TotalLevels. Branches that clear _callBoostScreen drop the boost for this pass.
    /// </summary>
    public void OnCallBoostEnable()
    {
        Debug.Log("Update: " + UserProfile.instance.doShowUpdateScreen);
        InputController.Instance.EnableInput();
        // The special-event unlocked popup shows once per event, because the key "SpecialEvent_"
        // plus the event name is stored before spawning.
        if (UserProfile.SpecialEventAvailable && Constants.isAgeAbove13 && !isEventLevel && !EpisodeData._isSpecialEpisode && UserProfile.LastUnlokedLevel > 10 && !PlayerPrefs.HasKey("SpecialEvent_" + UserProfile.CurrentSpecialEvent + string.Empty))
        {
            InputController.Instance.DisableInputForDelay(1f);
            PlayerPrefs.SetInt("SpecialEvent_" + UserProfile.CurrentSpecialEvent + string.Empty, 1);
            StackManager.Instance.SpawnUIScreen("SpecialEvent_Unlocked");
        }
        else if (LevelGiftEventController.Instance.doShowRewardScreen && !isEventLevel)
        {
            EpisodeData._callBoostScreen = false;
            InputController.Instance.EnableInput();
            LevelGiftEventController.Instance.doShowRewardScreen = false;
            StackManager.Instance.SpawnUIScreen("LevelGiftEventWinner");
        }
        else if (Constants.isAgeAbove13 && DailyRewardManager.Instance.DailyRewardAvailable() && UserProfile.LastUnlokedLevel >= 6 && !isEventLevel)
        {
            // Daily rewards open 0.5 s later through Invoke, inside the 1 s input block.
            InputController.Instance.DisableInputForDelay(1f);
            Invoke("callDailyrewardspopup", .5f);
        }
        else if (LevelGiftEventController.Instance.doShowStartScreen && !isEventLevel)
        {
            EpisodeData._callBoostScreen = false;
            InputController.Instance.EnableInput();
            StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");
        }
        else if (LevelGiftEventController.Instance.doShowCloseScreen && !isEventLevel)
        {
            EpisodeData._callBoostScreen = false;
            InputController.Instance.EnableInput();
            LevelGiftEventController.Instance.doShowCloseScreen = false;
            StackManager.Instance.SpawnUIScreen("LevelGiftEventClose");
        }
        else if (StarTournamentController.Instance.doShowRewardScreen && StarTournamentController.Instance.isRewardpopupViewed)
        {
            ShowStarTournamentCompleteScreen();
        }
        else if (StarTournamentController.Instance.doShowStartScreen)
        {
            ShowStarTournamentStartScreen();
        }
        else if (StarTournamentController.Instance.doShowCloseScreen)
        {
            ShowStarTournamentCloseScreen();
        }
        else if (TournamentController.Instance.doShowRewardScreen && TournamentController.Instance.isRewardpopupViewed)
        {
            ShowTournamentCompleteScreen();
        }
        else if (TournamentController.Instance.doShowStartScreen)
        {
            ShowTournamentStartScreen();
        }
        else if (TournamentController.Instance.doShowCloseScreen)
        {
            ShowTournamentCloseScreen();
        }
        else if (!PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && !EpisodeData._isSpecialEpisode)
        {
            InputController.Instance.DisableInputForDelay(1f);
            EpisodeData._callBoostScreen = false;
            if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                StackManager.Instance.SpawnUIScreen("LevelTournament_5_Start");
            }
            else
            {
                StackManager.Instance.SpawnUIScreen("LevelTournament_10_Start");
            }

        }
        else if ((!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0) && TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && Trophy_Timer.Instance.TrophyTime > 0 && !isEventLevel && !EpisodeData._isSpecialEpisode)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            StackManager.Instance.SpawnUIScreen("TrophyTournament");
        }
        else if (UserProfile.instance.doShowUpdateScreen)
        {
            InputController.Instance.DisableInputForDelay(1f);
            StackManager.Instance.SpawnUIScreen("GameUpdateScreen");
        }
        else
        {
            Resetdata();
            if (UserProfile.CurrentLevel <= UserProfile.TotalLevels)
            {
                GetComponent<EpisodeScreen>().OpenBoostScreen(UserProfile.CurrentLevel);
            }
        }
    }
    public void CallOtherPopupCodeFromTrophy()
    {
        OtherPopupCode();
    }
    /// <summary>
    /// General popup chain for when no boost is pending; it runs only while this screen is on top.
    /// Compared with OnCallBoostEnable it adds the special-event locked popup, the startup offer,
    /// the spot-ad banner and the local notification reward, and it never opens the boost screen.
    /// When it runs, isSpotAdVisible is cleared; in every case input is then held off for 1 s.
    /// </summary>
    private void OtherPopupCode()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == name)
        {
            Debug.Log("Update: " + UserProfile.instance.doShowUpdateScreen);
            MoveFrameToPosition = true;
            if (UserProfile.SpecialEventAvailable && Constants.isAgeAbove13 && !isEventLevel && !EpisodeData._isSpecialEpisode && UserProfile.LastUnlokedLevel > 10 && !PlayerPrefs.HasKey("SpecialEvent_" + UserProfile.CurrentSpecialEvent + string.Empty))
            {
                InputController.Instance.DisableInputForDelay(1f);
                PlayerPrefs.SetInt("SpecialEvent_" + UserProfile.CurrentSpecialEvent + string.Empty, 1);
                StackManager.Instance.SpawnUIScreen("SpecialEvent_Unlocked");
            }
            else if (UserProfile.SpecialEventAvailable && !isEventLevel && EpisodeData._isSpecialEpisode && UserProfile.LastUnlokedLevel < 11)
            {
                // Opening the special map before level 11 shows the locked popup instead of the
                // event.
                InputController.Instance.DisableInputForDelay(1f);
                StackManager.Instance.SpawnUIScreen("SpecialEvent_Locked");
            }
            else if (LevelGiftEventController.Instance.doShowRewardScreen)
            {
                InputController.Instance.DisableInputForDelay(1f);
                LevelGiftEventController.Instance.doShowRewardScreen = false;
                StackManager.Instance.SpawnUIScreen("LevelGiftEventWinner");
            }
            else if (Constants.isAgeAbove13 && DailyRewardManager.Instance.DailyRewardAvailable() && UserProfile.LastUnlokedLevel >= 6 && !isEventLevel)
            {
                Invoke("callDailyrewardspopup", .5f);
            }
            else if (LevelGiftEventController.Instance.doShowStartScreen)
            {
                InputController.Instance.DisableInputForDelay(1f);
                StackManager.Instance.SpawnUIScreen("LevelGiftEventStart");
            }
            else if (LevelGiftEventController.Instance.doShowCloseScreen)
            {
                InputController.Instance.DisableInputForDelay(1f);
                LevelGiftEventController.Instance.doShowCloseScreen = false;
                StackManager.Instance.SpawnUIScreen("LevelGiftEventClose");
            }
            else if (StarTournamentController.Instance.doShowRewardScreen && StarTournamentController.Instance.isRewardpopupViewed)
            {
                ShowStarTournamentCompleteScreen();
            }
            else if (StarTournamentController.Instance.doShowStartScreen)
            {
                ShowStarTournamentStartScreen();
            }
            else if (StarTournamentController.Instance.doShowCloseScreen)
            {
                ShowStarTournamentCloseScreen();
            }
            else if (TournamentController.Instance.doShowRewardScreen && TournamentController.Instance.isRewardpopupViewed)
            {
                ShowTournamentCompleteScreen();
            }
            else if (TournamentController.Instance.doShowStartScreen)
            {
                ShowTournamentStartScreen();
            }
            else if (TournamentController.Instance.doShowCloseScreen)
            {
                ShowTournamentCloseScreen();
            }
            else if (!PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && !EpisodeData._isSpecialEpisode)
            {
                InputController.Instance.DisableInputForDelay(1f);
                if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                {
                    StackManager.Instance.SpawnUIScreen("LevelTournament_5_Start");
                }
                else
                {
                    StackManager.Instance.SpawnUIScreen("LevelTournament_10_Start");
                }

            }
            else if ((!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0) && TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && Trophy_Timer.Instance.TrophyTime > 0 && !isEventLevel && !EpisodeData._isSpecialEpisode)
            {
                InputController.Instance.DisableInputForDelay(.5f);
                StackManager.Instance.SpawnUIScreen("TrophyTournament");
            }
            else if (UserProfile.instance.doShowUpdateScreen)
            {
                InputController.Instance.DisableInputForDelay(1f);
                StackManager.Instance.SpawnUIScreen("GameUpdateScreen");
            }
            else if (StartupOfferController.Instance.isStartupOfferAvailable && StartupOfferController.Instance.doShowPopup && StartupOfferController.Instance.doShowOnEpisodeScreen)
            {
                StartupOfferController.Instance.ShowStartupOffer(true);
            }
            else if (Constants.isAgeAbove13 && GetComponent<EpisodeScreen>().isDisplaySpotAds() && isSpotAdVisible && PlayerPrefs.GetInt("ShowSpotAdBanner", 0) != -1 && SpotAdsManager.Instance.DisplaySpotAdIndex != -1 && !EpisodeData._isSpecialEpisode)
            {
                // The banner opens only when it is downloaded and the internet is up.
                // ShowSpotAdBanner is then stored as -1, so the banner is not shown again.
                if (SpotAdsManager.Instance.IsBannerDownloaded && UserProfile.instance.isInternetAvailable())
                {
                    PlayerPrefs.SetInt("ShowSpotAdBanner", -1);
                    GameObject gofull = StackManager.Instance.SpawnUIScreen("TryOtherGameScreenLC");
                    InputController.Instance.DisableInputForDelay(1f);
                }
            }
            else if (GameUIController.Instance.isGetLocalnotificationReward)
            {
                if (StackManager.Instance.PeekScreen().name == gameObject.name)
                {
                    GameUIController.Instance.CheckLocalNotificationReward();
                }
                InputController.Instance.DisableInputForDelay(1f);
            }
            else
            {
                InputController.Instance.DisableInputForDelay(1f);
            }
            isSpotAdVisible = false;
        }
        InputController.Instance.DisableInputForDelay(1f);
    }


    /// <summary>
    /// Opens the boost screen for CurrentLevel when one is pending and this screen is on top, then
    /// clears the flags.
    /// </summary>
    public void CheckandCallBoost()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            if (EpisodeData._callBoostScreen == true)
            {
                this.GetComponent<EpisodeScreen>().OpenBoostScreen(UserProfile.CurrentLevel);
                Resetdata();
            }
        }
    }

    /// <summary>
    /// Places the frame on the last unlocked level of the current mode. With _unlockLevel set, the
    /// node is shown locked (once IntroAnimation is above 1), the frame is set directly for level 1
    /// or moved along the path for later levels, and the node is then shown unlocked. Without
    /// _unlockLevel the frame is placed and the node shown unlocked at once. A level of 0 or beyond
    /// the mode's total hides the frame.
    /// </summary>
    private IEnumerator LevelUnlockAnimation()
    {
        if (isEventLevel)
        {
            StartCoroutine("EventEpisodeScroll");
        }
        int previousLevels = 0;
        // previousLevels is 0, so regular maps use LastUnlokedLevel as it is.
        int currentUnlockedLevelNumber = isEventLevel ? UserProfile.Theme_LastUnlokedLevel : EpisodeData._isSpecialEpisode ? UserProfile.SpecialEvent_LastUnlokedLevel : UserProfile.LastUnlokedLevel - previousLevels;
        yield return SetRefrencesForEpsiodeContainer();
        if (currentUnlockedLevelNumber > 0)
        {
            if ((!isEventLevel && UserProfile.LastUnlokedLevel <= UserProfile.TotalLevels) || ((UserProfile.SpecialEventAvailable && EpisodeData._isSpecialEpisode && UserProfile.SpecialEvent_LastUnlokedLevel <= UserProfile.TotalSpecialEventLevles) || (isEventLevel && UserProfile.Theme_LastUnlokedLevel <= LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels)))
            {
                Transform currentUnlockedLevel = _container_episodeLevel.Find("Level-" + currentUnlockedLevelNumber + "/Level-Content");
                _movingObject.gameObject.SetActive(true);

                if (EpisodeData._unlockLevel)
                {
                    if (PlayerPrefs.GetInt("IntroAnimation", 0) > 1)
                    {
                        currentUnlockedLevel.Find("disable").gameObject.SetActive(true);
                        currentUnlockedLevel.Find("enable").gameObject.SetActive(false);
                        currentUnlockedLevel.Find("txt-level").gameObject.SetActive(false);
                    }
                    // The frame target differs from the node number only on tournament maps, where
                    // CurrentLevelProgress is used.
                    int FramePositionLevel = isEventLevel ? LevelTournamentManager.Instance.CurrentLevelProgress : EpisodeData._isSpecialEpisode ? UserProfile.SpecialEvent_LastUnlokedLevel : UserProfile.LastUnlokedLevel;
                    if (currentUnlockedLevelNumber == 1)
                    {
                        yield return _movingObject.StartCoroutine("SetPositionForFrame", FramePositionLevel);
                    }
                    else
                    {
                        yield return _movingObject.StartCoroutine("MoveToPath", currentUnlockedLevelNumber);
                    }
                    if (currentUnlockedLevel != null)
                    {
                        currentUnlockedLevel.Find("txt-level").gameObject.SetActive(true);
                        currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
                        currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
                    }
                }
                else
                {
                    int FramePositionLevel = isEventLevel ? LevelTournamentManager.Instance.CurrentLevelProgress : EpisodeData._isSpecialEpisode ? UserProfile.SpecialEvent_LastUnlokedLevel : UserProfile.LastUnlokedLevel;
                    yield return _movingObject.StartCoroutine("SetPositionForFrame", FramePositionLevel);
                    if (currentUnlockedLevel != null)
                    {
                        currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
                        currentUnlockedLevel.Find("txt-level").gameObject.SetActive(true);
                        currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
                    }
                }
                // yield break skips the final line that hides the frame.
                yield break;
            }
        }
        _movingObject.gameObject.SetActive(false);
    }
    /// <summary>
    /// Tournament and special maps keep the regular content inactive in RegularEpisode and load
    /// their own variant. Back on a regular map, the content is replaced when it is an episode-1
    /// variant or its number differs from the requested one. After an optional 0.7 s wait it is
    /// destroyed, and the saved regular content, if any, is shown again.
    /// </summary>
    private IEnumerator SwapEpisodes(GameObject LastContainer, int NewEpisodeNumber, bool ShowLoading = true)
    {
        if (isEventLevel || EpisodeData._isSpecialEpisode)
        {
            RegularEpisode = _container_episodeContent.gameObject;
            _container_episodeContent.gameObject.SetActive(false);
            _container_episodeContent = LoadEpisodeObject(NewEpisodeNumber).transform;
            yield return SetRefrencesForEpsiodeContainer(true);
            yield break;
        }
        else
        {
            bool ChangeEpisode = _container_episodeContent.name == "EpisodeScreen-Content-1-Level_10" || _container_episodeContent.name == "EpisodeScreen-Content-1-Level_5"||_container_episodeContent.name == "EpisodeScreen-Content-1-SPL" ? true : false;
            if (ChangeEpisode || int.Parse(_container_episodeContent.name.Split('-')[2]) != NewEpisodeNumber)
            {
                if (ShowLoading)
                {
                    yield return new WaitForSeconds(.7f);
                }
                EpisodeData._currentEpisodeNumber = NewEpisodeNumber;
                Destroy(_container_episodeContent.gameObject);
                if (RegularEpisode != null)
                {
                    _container_episodeContent = RegularEpisode.transform;
                    _container_episodeContent.gameObject.SetActive(true);
                }
                yield return SetRefrencesForEpsiodeContainer(true);
            }
        }
    }

    public void BringThisLevelToCenter(Transform level, bool doUnlockScroll = true, float time = 1.5f)
    {
        if (CurrentScrollContent != null)
        {
            StopCoroutine("MoveEpisodeContainer");
        }
    }
    IEnumerator MoveEpisodeContainer(Transform obj2, bool doUnlockScroll = true, float time = 1.5f)
    {
        if (DOTween.IsTweening(CurrentScrollContent))
        {
            yield return new WaitWhile(() => DOTween.IsTweening(CurrentScrollContent));
        }
        Vector3 objPos = CurrentScrollContent.position;
        float direction = objPos.y > (objPos.y - obj2.transform.position.y) ? 1 : -1;
        objPos.y = (objPos.y - obj2.transform.position.y);
        CurrentScrollContent.DOMoveY(objPos.y, time).SetEase(Ease.Linear).OnUpdate(() =>
        {
            if (direction == -1 && currentScrollrect.normalizedPosition.y < 0 || direction == 1 && currentScrollrect.normalizedPosition.y > 1)
            {
                DOTween.Kill(CurrentScrollContent, false);
                currentScrollrect.normalizedPosition = new Vector2(0, (currentScrollrect.normalizedPosition.y < 0 ? 0 : currentScrollrect.normalizedPosition.y >= 1 ? 1 : currentScrollrect.normalizedPosition.y));
                currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
            }
        }).OnComplete(() =>
        {
            currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
        });
        Invoke("OnScrollComplete", 1.7f);
    }

    /// <summary>
    /// After the treasure box animation, input is off for 5 s. One second later the map is pointed
    /// at the last unlocked level. After 3 s more the treasure flag is cleared, the boost or
    /// general chain runs, and Resetdata follows.
    /// </summary>
    IEnumerator AfterTreasureBoxAnimationComplete()
    {
        InputController.Instance.DisableInputForDelay(5f);
        yield return new WaitForSeconds(1f);
        int LevelNumber = 0;
        if (instance.EpisodeData._currentEpisodeNumber == 1)
        {
            LevelNumber = UserProfile.LastUnlokedLevel;
        }
        BringThisLevelToCenter(instance._container_episodeLevel.Find("Level-" + LevelNumber));
        yield return new WaitForSeconds(3f);        // to call boost after treasure box animation is complete.
        EpisodeData._ShowTreasureAnim = false;
        if (EpisodeData._callBoostScreen)
        {
            OnCallBoostEnable();
        }
        else
        {
            OtherPopupCode();
        }
        Resetdata();

    }
    public void CallBringthisLevelToCenter()
    {
    }

    /// <summary>
    /// True while a DOTween tween targets the scroll rect's transform; CheckOrientation leaves the
    /// scroll alone then.
    /// </summary>
    bool isAnimationRunning()
    {
        return DOTween.IsTweening(currentScrollrect.transform);
    }
    /// <summary>
    /// Ends a pass by clearing the four unlock and boost flags, so the next StateManager pass does
    /// not repeat them.
    /// </summary>
    public void Resetdata()
    {
        EpisodeData._callBoostScreen = false;
        EpisodeData._swapEpisode = false;
        EpisodeData._unlockEpisode = false;
        EpisodeData._unlockLevel = false;
        MoveFrameToPosition = true;
    }
    public void callDailyrewardspopup()
    {
        InputController.Instance.DisableInputForDelay(1f);
        StackManager.Instance.SpawnUIScreen("DailyRewards");
    }
    /// <summary>
    /// After one frame, shows ThemeSale_Single once under these conditions: the player is past
    /// level 1, TotalDisplaySessionCount is above both 1 and DisplaySessioncount, this screen is on
    /// top, a special theme runs and the special map is open. Input is enabled afterwards in every
    /// case.
    /// </summary>
    public IEnumerator DisplaySalePopup(string lastScreen)
    {
        yield return new WaitForSeconds(0);
        if (UserProfile.LastUnlokedLevel > 1 && DisplayEpisodePopup && ThemeSaleMangaer.Instance.TotalDisplaySessionCount > 1 && ThemeSaleMangaer.Instance.TotalDisplaySessionCount > ThemeSaleMangaer.Instance.DisplaySessioncount && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name &&UserProfile.instance.GetCurrentRunningSpecialTheme()!=string.Empty &&EpisodeData._isSpecialEpisode )
        {
            DisplayEpisodePopup = false;
            GameObject go = StackManager.Instance.SpawnUIScreen("ThemeSale_Single");
            go.GetComponent<ThemeSale_Single>().lastScreen = lastScreen;
        }

        else
        {
            InputController.Instance.EnableInput();
        }
        InputController.Instance.EnableInput();
    }
    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, ignoreCount true skips the offer, count and
    /// top-screen checks. Either way the offer opens only when no boost or episode unlock is
    /// pending, and isPopupClicked is passed on only when it is true.
    /// </summary>
    public void DisplayOfferPopup(string lastScreen, bool ignoreCount, bool isPopupClicked)
    {
        if (OfferController.Instance.isOfferAvailable && OfferController.Instance.CurrentOfferShowCount < OfferController.Instance.MaxOfferPopupShowCount && OfferController.Instance.CurrentPurchaseCount < OfferController.Instance.MaxOfferPurchaseCount && StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name || ignoreCount)
        {
            if (!EpisodeData._callBoostScreen && !EpisodeData._unlockEpisode)
            {
                DisplayEpisodePopup = false;
                GameObject go = StackManager.Instance.SpawnUIScreen("OfferScreen");
                go.GetComponent<OfferScreen>().lastScreen = lastScreen;
                if (isPopupClicked)
                {
                    go.GetComponent<OfferScreen>().isPopupClicked = isPopupClicked;
                }
            }
        }
    }
    void dailyBonusActivated(bool arg1)
    {
        if (arg1 && StackManager.Instance.PeekScreen() == gameObject)
        {
            if (GamePlayUI.instance == null || (GamePlayUI.instance != null && !GamePlayUI.instance.isGamePlay))
            {
                InputController.Instance.DisableInputForDelay(1f);
                Invoke("CallDailyRewards", .4f);
            }

        }
    }
    /// <summary>
    /// Replays the DOTweenAnimation with id EPI-1 and stops scrolling. It then opens ComingSoon on
    /// the final level, set to run StateManager again, or EpisodeUnlockPopup otherwise. The episode
    /// unlock flag is cleared in both cases.
    /// </summary>
    public void AfterUnlockRewardsCollected()
    {
        DOTweenAnimation[] DotweenAnims = gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation item in DotweenAnims)
        {
            if (item.id.Equals("EPI-1"))
            {
                item.DORestartById("EPI-1");
            }
        }
        currentScrollrect.enabled = false;
        if (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels)
        {
            InputController.Instance.DisableInputForDelay(.5f);
			GameObject gocomigsoon = StackManager.Instance.SpawnUIScreen("ComingSoon");
			if (gocomigsoon != null) {
				gocomigsoon.GetComponent<ComingSoon>().doCallStateManager = true;
			}                         
        }
		else {
			StackManager.Instance.SpawnUIScreen("EpisodeUnlockPopup");
		}
        EpisodeData._unlockEpisode = false;
    }

    /// <summary>
    /// Sets the flags for another pass that animates the level unlock and the treasure, with the
    /// boost screen only when CurrentLevel equals LastUnlokedLevel, then restarts StateManager.
    /// </summary>
    public void AfterUnlockAnimation()
    {
        EpisodeData._unlockLevel = true;
        EpisodeData._unlockEpisode = false;
        EpisodeData._ShowTreasureAnim = true;
        if (UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel)
        {
            EpisodeData._callBoostScreen = true;
        }
        else
        {
            EpisodeData._callBoostScreen = false;
        }
        StartCoroutine("StateManager");
    }

    /// <summary>
    /// After a 1.5 s wait, shows the stars earned on the node Level-&lt;TotalLevels&gt;. Records of
    /// the episode holding the level before the last unlocked one are sorted by LevelNo, and record
    /// TotalLevels - 1 gives the star count, but only when there are at least TotalLevels records.
    /// Each star scales in over 0.35 s, with a 0.25 s pause, a particle and a sound. With LevelStar
    /// 2, star-1 and star-2 are shown and star-3 is hidden.
    /// </summary>
    private IEnumerator EpisodeUnlockAnimation(int EpisodeNumber)      // Unlocked Episode Number  
    {
        List<LevelData> data = new List<LevelData>();
        if (UserProfile.LevelDetails != null && UserProfile.LevelDetails.Count > 0)
        {
            data = UserProfile.LevelDetails.FindAll(LevelDetails => LevelDetails.EpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel - 1));
            data = data.OrderBy(o => o.LevelNo).ToList();
        }
        yield return new WaitForSeconds(1.5f);
        int TotalLevels = UserProfile.TotalLevels;
        Transform LevelContainer = _container_episodeLevel.Find("Level-" + (TotalLevels));
        Transform EnabledObject = LevelContainer.Find("Level-Content/enable");
        if (data.Count >= TotalLevels)
        {
            EnabledObject.Find("star").localScale = Vector3.one;
            int star = data[TotalLevels - 1].LevelStar;
            for (int j = 1; j <= 3; j++)
            {
                EnabledObject.Find("star/star-" + j).gameObject.SetActive((j <= star));
                if (j <= star)
                {
                    EnabledObject.Find("star/star-" + j).transform.DOScale(Vector3.one, 0.35f);
                    yield return new WaitForSeconds(0.25f);
                    GameObject Starparticle = (GameObject)Instantiate(_container_episodeLevel.GetComponent<EpisodeStarAnim>().StarParticle.gameObject);
                    Starparticle.transform.SetParent(EnabledObject.Find("star/star-" + j));
                    RectTransform thisRect = Starparticle.GetComponent<RectTransform>();
                    thisRect.localPosition = new Vector3(0, 0, -1f);
                    thisRect.anchoredPosition = new Vector3(0f, 0f);
                    thisRect.localScale = Vector3.one;
                    Starparticle.gameObject.SetActive(true);

                    if (AudioManager.isSoundEnabled)
                    {
                        instance.transform.audio_playOneShot(_container_episodeLevel.GetComponent<EpisodeStarAnim>().starAnim);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Public entry that runs another full StateManager pass.
    /// </summary>
    public void callStatemanager()
    {
       StartCoroutine("StateManager");
    }
    private IEnumerator CallEpisodeUnlock(int EpisodeNumber)
    {
        yield return StartCoroutine("EpisodeUnlockAnimation", EpisodeNumber);
    }
    private void OnScrollComplete()
    {
        currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
    }
    /// <summary>
    /// Plays the clip once, only when sound is enabled.
    /// </summary>
    public void PlayGateSounds(AudioClip clipToPlay)
    {
        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            gameObject.audio_playOneShot(clipToPlay);
        }
    }

    /// <summary>
    /// Instantiates the content prefab for an episode. Tournament maps add "-" plus the tournament
    /// type and special maps add "-SPL", loading "EpisodeScreen-Content-" + index + suffix.
    /// Episodes above PredefinedEpisodes wrap: with 4 predefined, episode 9 uses 1, and episode 8
    /// gives 0 and uses 4. Regular maps load "EpisodeScreen-Content-1". Loading a tournament map
    /// also sets LevelTournamentPopup.
    /// </summary>
    GameObject LoadEpisodeObject(int NewEpisodeNumber)
    {
        int container_childindex = NewEpisodeNumber;
        if (isEventLevel)
        {
            PlayerPrefs.SetInt("LevelTournamentPopup", 1);
        }
        string SplEpisodeFileForTournament = isEventLevel ? "-" + LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType : EpisodeData._isSpecialEpisode ? "-SPL" : string.Empty;
        if (NewEpisodeNumber > UserProfile.instance.PredefinedEpisodes)
        {
            container_childindex = NewEpisodeNumber % UserProfile.instance.PredefinedEpisodes;
            if (container_childindex == 0 || container_childindex > UserProfile.instance.PredefinedEpisodes)
            {
                container_childindex = UserProfile.instance.PredefinedEpisodes;
            }
        }
        GameObject _container_episodeContent_clone = null;
        if (SplEpisodeFileForTournament == string.Empty)
        {
            _container_episodeContent_clone = ((GameObject)Instantiate(Resources.Load("EpisodeScreen-Content-1")));
        }
        else
        {
            _container_episodeContent_clone = ((GameObject)Instantiate(Resources.Load("EpisodeScreen-Content-" + container_childindex + SplEpisodeFileForTournament)));
        }
        // Dropping "(Clone)" keeps the name in the form that the '-' splitting elsewhere expects.
        _container_episodeContent_clone.name = _container_episodeContent_clone.name.Replace("(Clone)", string.Empty);

        RectTransform tempRect = _container_episodeContent_clone.transform as RectTransform;
        return _container_episodeContent_clone;
    }

    /// <summary>
    /// After 1 s, a "+1 life" object appears with sorting order 5 and rises 200 units over 0.3 s.
    /// After 0.5 s it flies to the life counter in 0.5 s, and on arrival one life is added and the
    /// timer refreshed. The object is destroyed 1.8 s after it appeared, and input is blocked
    /// throughout.
    /// </summary>
    IEnumerator OnWatchVideoComplete()
    {
        InputController.Instance.DisableInputForDelay(2.5f);
        yield return new WaitForSeconds(1f);

        GameObject plusOneLife = ((GameObject)Instantiate(Resources.Load("plus-one_life")));
        plusOneLife.transform.SetParent(transform);
        plusOneLife.transform.localScale = Vector3.one;
        plusOneLife.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-4f, -22f);
        plusOneLife.gameObject.SetActive(true);
        plusOneLife.GetComponent<Canvas>().overrideSorting = true;
        plusOneLife.GetComponent<Canvas>().sortingOrder = 5;
        plusOneLife.GetComponent<RectTransform>().DOAnchorPosY(plusOneLife.GetComponent<RectTransform>().anchoredPosition.y + 200f, 0.3f).SetEase(Ease.Linear);

        if (AudioManager.isSoundEnabled)
        {
            gameObject.audio_playOneShot(LifeParticleSound_1);
        }

        InputController.Instance.DisableInputForDelay(1.2f);

        plusOneLife.transform.DOMove(transform.Find("Top-Panel/Panel/life-button-panel/btn-life/Image-heart/Text-LivesCount").position, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            LifeController.Instance.AddLife(1);
            LifeController.Instance.RefreshTimerData();

            if (AudioManager.isSoundEnabled)
            {
                gameObject.audio_playOneShot(LifeParticleSound);
            }
        });

        yield return new WaitForSeconds(1.8f);
        Destroy(plusOneLife);
    }

    /// <summary>
    /// In LandscapeLeft, waits 0.5 s and scrolls the tournament map so the node of
    /// Theme_LastUnlokedLevel reaches world y 0. The target is the content's y minus the node's y:
    /// content at 3 and node at 5 give -2, with direction 1 because the node's y is positive.
    /// ScrollCalled blocks another scroll until OnEventSAcrollComplete clears it 1 s later. In
    /// other orientations the tween is killed and scroll momentum stopped.
    /// </summary>
    private IEnumerator EventEpisodeScroll()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            yield return new WaitForSeconds(0.5f);
            if (_container_episodeLevel != null && _container_episodeLevel.Find("Level-" + UserProfile.Theme_LastUnlokedLevel) != null && !ScrollCalled)
            {
                ScrollCalled = true;
                if (DOTween.IsTweening(CurrentScrollContent))
                {
                    yield return new WaitWhile(() => DOTween.IsTweening(CurrentScrollContent));
                }
                Vector3 objPos = CurrentScrollContent.position;
                Transform obj2 = _container_episodeLevel.Find("Level-" + UserProfile.Theme_LastUnlokedLevel);
                float direction = objPos.y > (objPos.y - obj2.transform.position.y) ? 1 : -1;
                objPos.y = (objPos.y - obj2.transform.position.y);
                CurrentScrollContent.DOMove(objPos, 0.5f).OnUpdate(() =>
                {
                    // The tween stops and the scroll is clamped once the normalized y leaves 0..1
                    // in the direction of travel, so the content never overshoots its range.
                    if (direction == -1 && currentScrollrect.normalizedPosition.y < 0 || direction == 1 && currentScrollrect.normalizedPosition.y > 1)
                    {
                        DOTween.Kill(CurrentScrollContent, false);
                        currentScrollrect.normalizedPosition = new Vector2((currentScrollrect.normalizedPosition.x), (currentScrollrect.normalizedPosition.y < 0 ? 0 : currentScrollrect.normalizedPosition.y >= 1 ? 1 : currentScrollrect.normalizedPosition.y));
                    }
                }).OnComplete(() =>
                {
                    currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
                });
                Invoke("OnEventSAcrollComplete", 1f);
            }
        }
        else
        {
            if (DOTween.IsTweening(CurrentScrollContent))
            {
                DOTween.Kill(CurrentScrollContent, false);
            }
            currentScrollrect.StopMovement();
        }
    }
    /// <summary>
    /// Resets the content's anchored x and allows the next tournament scroll.
    /// </summary>
    private void OnEventSAcrollComplete()
    {
        currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
        ScrollCalled = false;
    }
    /// <summary>
    /// Guard flag set by EventEpisodeScroll while its scroll runs.
    /// </summary>
    bool ScrollCalled = false;
    #region Delegates
    private static DG.Tweening.TweenCallback cef;
    #endregion
}
