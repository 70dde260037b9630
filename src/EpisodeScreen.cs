/*
 * Drives the episode map screen's HUD. On enable it subscribes to static events from the ad,
 * offer, sale, tournament, locale, screen-stack and Facebook managers, and sets the initial
 * visibility of the spot-ad, offer, sale, tournament and Facebook badge widgets. OnDisable removes
 * the same handlers. Most button handlers share one pattern: check InputController.canInput, play
 * a tap sound, lock input briefly, then Invoke a named private method after a short delay, and
 * that method spawns a screen through StackManager or drives EpisodeScreenManager. Level,
 * episode-navigation and special-event handlers change UserProfile and
 * EpisodeScreenManager.EpisodeData, then restart the StateManager coroutine.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton-style MonoBehaviour reached through instance; as an INavigationController it reports
/// every back press as handled.
/// </summary>
public class EpisodeScreen : MonoBehaviour, INavigationController
{
    /// <summary>
    /// Set by the first instance whose Awake runs; later instances leave it unchanged, so it keeps
    /// pointing at the first one.
    /// </summary>
    public static EpisodeScreen instance;
    /// <summary>
    /// Facebook app-request badge; it is hidden on enable and shown with a count only once
    /// onApprequestListReceived gets a non-empty list while online.
    /// </summary>
    public GameObject FBBadge;

    public GameObject SpotAdContainer;
    public GameObject OfferContainer;
    public GameObject ThemeSaleContainer;
    public GameObject btn_tournament;
    public GameObject btn_startournamet;
    /// <summary>
    /// Set when the trophy tournament button opens its screen; nothing in this class resets it.
    /// </summary>
    public bool isTrophyBtnPressed = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        // Registers this screen object with StackManager as prespawned; the Contains check keeps a
        // second entry out when the list already holds a matching one.
        PrespawedScreen episodeScreen = new PrespawedScreen(this.gameObject, true);
        if (!StackManager.Instance.prespawedScreens.Contains(episodeScreen))
        {
            StackManager.Instance.prespawedScreens.Add(episodeScreen);
        }
    }
    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so they fire only while the screen is
        // active, and each OnEnable adds them once.
        CrossPromotionBannerManager.OnSpotAdBannerDownloaded += onSpotAdBannerDownloaded;

        StackManager.OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
        InAppoffersManager.InAppOfferStatus += inappOfferStatus;
        InAppoffersManager.Instance.CheckOffers();

        ThemeSaleMangaer.OnSaleStatusUpdate += ThemeSaleMangaer_OnSaleStatusUpdate;
        OfferController.OnOfferCountDownCompleted += OfferController_OnOfferCountDownCompleted;
        OfferController.OnOfferCountDownStarted += OfferController_OnOfferCountDownStarted;
        OfferController.OnOfferStarted += OfferController_OnOfferStarted;
        // Completing an offer and finishing its countdown both hide the offer container through
        // the same handler.
        OfferController.OnOfferCompleted += OfferController_OnOfferCountDownCompleted;

        // Replays every child tween whose id is EPI-1; OnScreenStatusUpdated replays the same
        // tweens when an overlay screen closes.
        DOTweenAnimation[] animators = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation tween in animators)
        {
            if (tween.id.Equals("EPI-1"))
            {
                tween.DORestartById("EPI-1");
            }
        }
        if (FBBadge != null)
        {
            FBBadge.SetActive(false);
        }
        // Requests Facebook app-request data after 0.2 seconds; the result arrives through
        // onApprequestListReceived, which is subscribed below before the delay runs out.
        Invoke("UpdateFriendsdata", 0.2f);

        // Spot ads are considered only when a banner is downloaded, the manager exists and the
        // level is not an event level; isDisplaySpotAds then applies the age, locale and progress
        // rules.
        if ((SpotAdsManager.Instance.IsBannerDownloaded) && EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.isEventLevel)
        {

            SpotAdContainer.SetActive(isDisplaySpotAds());

        }
        else
        {
            SpotAdContainer.SetActive(false);
        }
        // Users who are not above 13 never see the spot-ad container, whatever the branch above
        // decided.
        if (!Constants.isAgeAbove13)
        {
            SpotAdContainer.gameObject.SetActive(false);
        }
        FacebookManager.OnApprequestListReceived += onApprequestListReceived;
        FacebookManager.OnLogoutCompleted += HandleOnLogoutCompleted;

        // On the second recorded launch the app quits if its identifier differs from the decrypted
        // package-name constant.
        if (PlayerPrefs.GetInt("GameLaunchCount") == 2 && Application.identifier != DataEncryptor.Decrypt(Constants.packageName))
        {
            Application.Quit();
        }
        // When an offer is live or its countdown is running, the offer button is set up after 0.1
        // seconds; SetAndEnableOfferButton rechecks both flags and skips special episodes.
        if ((OfferController.Instance.isOfferCountDownStarted || OfferController.Instance.isOfferAvailable))
        {
            if (OfferContainer != null)
            {
                Invoke("SetAndEnableOfferButton", 0.1f);
            }

        }
        else
        {
            if (OfferContainer != null)
            {
                OfferContainer.SetActive(false);
            }
        }

        SetAndEnableSaleButton();
        TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
        StarTournamentController.OnTournamentDataFetched += StarTournamentController_OnTournamentDataFetched;
        // Each tournament button starts visible only while its timer has time left; later data
        // fetches can change that through the handlers below.
        if (TournamentTimerController.Instance.TournamentRemainingTime > 0)
        {
            btn_tournament.SetActive(true);
        }
        else
        {
            btn_tournament.SetActive(false);
        }
        if (StarTournamentTimerController.Instance.TournamentRemainingTime > 0)
        {
            btn_startournamet.SetActive(true);
        }
        else
        {
            btn_startournamet.SetActive(false);
        }

        FlurryController.Instance.LogFlurryScreen("Episode_Screen", false, true);
    }

    /// <summary>
    /// Any sale status other than Disable shows the theme-sale container.
    /// </summary>
    private void ThemeSaleMangaer_OnSaleStatusUpdate(ThemeSaleMangaer.SaleStatus saleStatus)
    {
        if (saleStatus == ThemeSaleMangaer.SaleStatus.Disable)
            ThemeSaleContainer.SetActive(false);
        else
            ThemeSaleContainer.SetActive(true);
    }

    private void StarTournamentController_OnTournamentDataFetched(bool status)
    {
        if (status)
        {
            btn_startournamet.SetActive(true);
        }
        else
        {
            btn_startournamet.SetActive(false);
        }
    }

    /// <summary>
    /// Runs when a banner finishes downloading, possibly after the screen is already showing; it
    /// applies the OnEnable rule plus the age and special-episode checks.
    /// </summary>
    private void onSpotAdBannerDownloaded()
    {
       
            if (Constants.isAgeAbove13 && SpotAdsManager.Instance.IsBannerDownloaded && EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.isEventLevel && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {

                SpotAdContainer.SetActive(isDisplaySpotAds());

            }
            else
            {
                SpotAdContainer.SetActive(false);
            }
        
    }

    private void TournamentController_OnTournamentDataFetched(bool status)
    {
        if (status)
        {
            btn_tournament.SetActive(true);
        }
        else
        {
            btn_tournament.SetActive(false);
        }
    }

    /// <summary>
    /// Replays the EPI-1 tweens on demand, using the same loop as OnEnable.
    /// </summary>
    public void EnableButtons()
    {
        DOTweenAnimation[] animators = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation tween in animators)
        {
            if (tween.id.Equals("EPI-1"))
            {
                tween.DORestartById("EPI-1");
            }
        }
    }

    /// <summary>
    /// The theme-sale button is shown only when a special event is available and ThemeSaleMangaer
    /// reports a sale; every other case hides it.
    /// </summary>
    public void SetAndEnableSaleButton()
    {

        if (UserProfile.SpecialEventAvailable)
        {
            if (ThemeSaleMangaer.Instance.CheckIfThemeSaleAvailable())
                ThemeSaleContainer.SetActive(true);
            else
                ThemeSaleContainer.SetActive(false);
        }
        else
        {
            ThemeSaleContainer.SetActive(false);
        }
    }
    /// <summary>
    /// Only ever shows the offer container and never hides it; hiding is done by the
    /// countdown/complete handler and by the else branch in OnEnable. Before showing, it refreshes
    /// the button label from the current locale's txt_sale text. In special episodes the container
    /// keeps its current state. It expects EpisodeScreenManager.instance to be set.
    /// </summary>
    public void SetAndEnableOfferButton()
    {
        if (OfferController.Instance.isOfferAvailable || OfferController.Instance.isOfferCountDownStarted)
        {
            if (!EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                OfferContainer.transform.Find("btn-offer/txt-sale").GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID("txt_sale");
                OfferContainer.SetActive(true);
            }
        }
    }

    /// <summary>
    /// When a countdown starts, the button is refreshed and OnOfferClick runs at once with
    /// isOfferClicked false, so an offer screen opens automatically if this screen is on top.
    /// </summary>
    private void OfferController_OnOfferCountDownStarted()
    {
        if (OfferContainer != null)
        {
            SetAndEnableOfferButton();
            OnOfferClick();
        }
    }

    /// <summary>
    /// Starting an offer refreshes the button when the container is assigned, and always asks
    /// EpisodeScreenManager to display the offer popup with false for both flags.
    /// </summary>
    private void OfferController_OnOfferStarted()
    {
        if (OfferContainer != null)
        {
            SetAndEnableOfferButton();
        }
        EpisodeScreenManager.instance.DisplayOfferPopup("EpisodeScreen", false, false);
    }

    private void OfferController_OnOfferCountDownCompleted()
    {
        if (OfferContainer != null)
        {
            OfferContainer.SetActive(false);
        }
    }



    private void inappOfferStatus(bool arg1, int arg2)
    {
    }
    void UpdateFriendsdata()
    {
        FacebookManager.Instance.GetAppRequestData();
    }
    private void HandleOnLogoutCompleted(bool obj)
    {
        FBBadge.SetActive(false);
    }
    /// <summary>
    /// Hides the badge first, then shows it with the request count only when online and the list
    /// has entries; for example, 3 requests show the badge reading 3. A null list or no connection
    /// leaves it hidden.
    /// </summary>
    void onApprequestListReceived(List<AppRequestsData> lstAppRequestsData)
    {
        FBBadge.SetActive(false);
        if (UserProfile.instance.isInternetAvailable() && lstAppRequestsData != null)
        {
            if (lstAppRequestsData.Count > 0)
            {
                FBBadge.SetActive(true);
                FBBadge.transform.Find("txt-badge").GetComponent<Text>().text = lstAppRequestsData.Count.ToString();
            }
            else
            {
                FBBadge.SetActive(false);
            }
        }
        else
        {
            FBBadge.SetActive(false);
        }
    }


    /// <summary>
    /// Removes the handlers OnEnable added, including the shared offer handler that was registered
    /// on two events.
    /// </summary>
    void OnDisable()
    {
        CrossPromotionBannerManager.OnSpotAdBannerDownloaded -= onSpotAdBannerDownloaded;
        OfferController.OnOfferCountDownCompleted -= OfferController_OnOfferCountDownCompleted;
        OfferController.OnOfferCompleted -= OfferController_OnOfferCountDownCompleted;

        OfferController.OnOfferCountDownStarted -= OfferController_OnOfferCountDownStarted;
        OfferController.OnOfferStarted -= OfferController_OnOfferStarted;
        ThemeSaleMangaer.OnSaleStatusUpdate -= ThemeSaleMangaer_OnSaleStatusUpdate;
        TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
        StarTournamentController.OnTournamentDataFetched -= StarTournamentController_OnTournamentDataFetched;

        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
        InAppoffersManager.InAppOfferStatus -= inappOfferStatus;
        StackManager.OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
        FacebookManager.OnApprequestListReceived -= onApprequestListReceived;
        FacebookManager.OnLogoutCompleted -= HandleOnLogoutCompleted;
    }

    /// <summary>
    /// A language change re-evaluates spot ads because isDisplaySpotAds depends on the locale; when
    /// the outer checks fail, the container is left as it is rather than hidden.
    /// </summary>
    void OnLocaleChanged(Locale locale)
    {
        if ((SpotAdsManager.Instance.IsBannerDownloaded) && !EpisodeScreenManager.instance.isEventLevel && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {

            SpotAdContainer.SetActive(isDisplaySpotAds());

        }
    }

    /// <summary>
    /// Returns true only when the user is above 13, a banner is downloaded and the player has
    /// progressed far enough: above level 10 for JA or KO locales, above level 3 for the rest. For
    /// example, JA with LastUnlokedLevel 10 gives false and 11 gives true, while EN with 4 gives
    /// true.
    /// </summary>
    public bool isDisplaySpotAds()
    {
        bool result = false;
        if (Constants.isAgeAbove13)
        {
            if (LocaleManager.Instance.currentLocale.languageLocale == "JA" || LocaleManager.Instance.currentLocale.languageLocale == "KO")
            {
                if (UserProfile.LastUnlokedLevel > 10)
                {
                    result = true;
                }
            }
            else
            {
                if (UserProfile.LastUnlokedLevel > 3)
                {
                    result = true;
                }
            }
        }
        // A missing banner forces false, whatever the checks above decided.
        return SpotAdsManager.Instance.IsBannerDownloaded ? result : false;
    }

    /// <summary>
    /// Reacts to StackManager opening or closing screens: opening a boost, shop, life-refill or
    /// story-step screen replays the EPI-0 tweens, and closing one replays EPI-1. BoostScreen must
    /// match exactly, while the others match by substring, so a name such as Life-Refill-Zero also
    /// matches.
    /// </summary>
    void OnScreenStatusUpdated(bool isSpawned, string screenName)
    {
        if (isSpawned)
        {
            if (screenName == ("BoostScreen") || screenName.Contains("ShopScreen") || screenName.Contains("Life-Refill") || screenName.Contains("StoryStep-"))
            {
                DOTweenAnimation[] animators = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();
                foreach (DOTweenAnimation tween in animators)
                {
                    if (tween.id.Equals("EPI-0"))
                    {
                        tween.DORestartById("EPI-0");
                    }
                }
            }
        }
        if (!isSpawned)
        {
            if (screenName == ("BoostScreen") || screenName.Contains("ShopScreen") || screenName.Contains("Life-Refill") || screenName.Contains("StoryStep-"))
            {
                DOTweenAnimation[] animators = this.gameObject.GetComponentsInChildren<DOTweenAnimation>();
                foreach (DOTweenAnimation tween in animators)
                {
                    if (tween.id.Equals("EPI-1"))
                    {
                        tween.DORestartById("EPI-1");
                    }
                }
            }
        }

        // When a screen closes while StackManager has flagged the tournament close flow, a special
        // theme is running outside a special episode, and the level tournament timer has run out,
        // the closed-tournament screen is shown.
        if (!isSpawned && StackManager.Instance.DoCheckTournamentCloseFlow && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && LevelTournamentTimer.Instance.RemainingTime <= 0)
        {
            GameObject topScreen = StackManager.Instance.PeekScreen();
            // Acts only when this screen is back on top, so nothing happens while another screen
            // still sits above it.
            if (topScreen != null && topScreen.name == this.transform.name)
            {
                InputController.Instance.DisableInputForDelay(.5f);
                EpisodeScreenManager.instance.LevelTournamentManager_OnTournamentStartEvent(LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType, false);
                // Clearing the flag before spawning means later close events skip this block.
                StackManager.Instance.DoCheckTournamentCloseFlow = false;
                StackManager.Instance.SpawnUIScreen("LevelTournament_Closed");
            }
        }
    }

    /// <summary>
    /// Plays the tap sound, locks input for half a second, then runs SpotAdClick after 0.5 seconds.
    /// </summary>
    public void OnSpotAdPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("SpotAdClick", .5f);
        }
    }
    void SpotAdClick()
    {
        StackManager.Instance.SpawnUIScreen("TryOtherGameScreen", false, true);
    }

    /// <summary>
    /// The 0.4 second delay is shorter than the 0.5 second input lock, so the screen is spawned
    /// before input comes back.
    /// </summary>
    public void OnTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("OnTournament", .4f);
        }
    }

    /// <summary>
    /// Spawns the tournament screen only if this screen is still on top when the delayed call runs,
    /// so a screen opened in the meantime cancels it.
    /// </summary>
    void OnTournament()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            StackManager.Instance.SpawnUIScreen("Tournament");
        }
    }

    public void OnStarTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton);
            InputController.Instance.DisableInputForDelay(.5f);
            Invoke("OnStarTournament", .4f);
        }
    }

    /// <summary>
    /// Needs a connection; offline it shows the internet error message and stops.
    /// </summary>
    private void OnStarTournament()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            StackManager.Instance.ShowMessage("txt_error", "msg_internet", false);
            return;
        }

        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            StackManager.Instance.SpawnUIScreen("StarTournament");
        }
    }

    /// <summary>
    /// With time left on the level tournament and a saved repeat-details key, the rematch flow runs
    /// after 0.1 seconds; otherwise OnLevelTournament runs after 0.4 seconds.
    /// </summary>
    public void OnLevelTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            if (LevelTournamentTimer.Instance.RemainingTime > 0 && PlayerPrefs.HasKey("LevelTournamentDetails_Repeat"))
            {
                UIAudioController.Instance.OnButtonTap(clickedButton);
                InputController.Instance.DisableInputForDelay(.5f);
                this.Invoke("SpawnRematchUIScreen", .1f);
            }
            else
            {
                UIAudioController.Instance.OnButtonTap(clickedButton);
                InputController.Instance.DisableInputForDelay(.5f);
                this.Invoke("OnLevelTournament", .4f);
            }

        }
    }

    /// <summary>
    /// Records the button click against the stored tournament id ("0" when none is saved), starts
    /// the tournament levels, then has EpisodeScreenManager reset its data and rerun its
    /// StateManager coroutine.
    /// </summary>
    void OnLevelTournament()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == transform.name)
        {
            DataBaseManager.Instance.UpdateLevelTournamenrtButtonClick(PlayerPrefs.GetString("LevelTournamentId", "0"));
            LevelTournamentManager.Instance.StartTournamentLevels();
            EpisodeScreenManager.instance.Resetdata();
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }

    /// <summary>
    /// Unlike the other buttons, this spawns its screen at once with no Invoke delay, and only
    /// while the trophy timer has time left.
    /// </summary>
    public void OnTrophyTournamentPressed()
    {
        if (InputController.canInput && Trophy_Timer.Instance.TrophyTime > 0)
        {
            UIAudioController.Instance.PlayButtonTapSound();
            InputController.Instance.DisableInputForDelay(.5f);
            isTrophyBtnPressed = true;
            StackManager.Instance.SpawnUIScreen("TrophyTournament");
        }
    }

    /// <summary>
    /// With more than one second left on the repeat timer, it opens the rematch screen for the
    /// active tournament type: the 5-level screen if Level_5 is active, the 10-level one otherwise.
    /// With one second or less, it starts the tournament levels directly, like OnLevelTournament
    /// but without recording the click.
    /// </summary>
    void SpawnRematchUIScreen()
    {
        if (LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat > 1)
        {
            if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                StackManager.Instance.SpawnUIScreen("LevelTournament_5_Rematch");
            }
            else
            {
                StackManager.Instance.SpawnUIScreen("LevelTournament_10_Rematch");
            }
        }
        else
        {
            LevelTournamentManager.Instance.StartTournamentLevels();
            EpisodeScreenManager.instance.Resetdata();
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }
    /// <summary>
    /// Always returns true, so the back press is reported as handled.
    /// </summary>
    public bool OnBackButton()
    {
        return true;
    }

    /// <summary>
    /// Level buttons are expected to carry a six-character prefix followed by the number; for
    /// example, "Level-12" gives 12. A name that does not parse leaves levelNumber at 0, which
    /// locks input but opens nothing.
    /// </summary>
    public void OnLevelButtonPressed(Transform levelButton)
    {
        int levelNumber = 0;
        int.TryParse(levelButton.name.Remove(0, 6).ToString(), out levelNumber);
        // A special theme counts as running only outside a special episode.
        bool isCurrentlySpecialTournamentRunning = UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty ? false : true;
        if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            isCurrentlySpecialTournamentRunning = false;
        }
        // Outside a special theme, levels past the predefined episodes are runtime ones: with
        // PredefinedEpisodes 10 and EpisodeTotalLevels 30, level 301 sets the runtime flag and
        // level 300 clears it.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            if (levelNumber > (UserProfile.instance.PredefinedEpisodes * UserProfile.EpisodeTotalLevels))
                UserProfile.SetisRuntimeEpisode(true);
            else UserProfile.SetisRuntimeEpisode(false);
        }
        else
        {
            UserProfile.SetisRuntimeEpisode(false);
        }
        // While a special theme is running, only the level equal to the tournament's current
        // progress can be opened; otherwise any numbered level can.
        if (InputController.canInput && ((!isCurrentlySpecialTournamentRunning) || (isCurrentlySpecialTournamentRunning && levelNumber == LevelTournamentManager.Instance.CurrentLevelProgress)))
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            if (levelNumber != 0)
            {
                UIAudioController.Instance.PlayButtonTapSound();
                // With lives left, the current level is stored and the boost screen opens; with
                // none, the life refill screen opens instead.
                if (LifeController.Instance.livesCount > 0)
                {
                    UserProfile.SetCurrentLevel(levelNumber);
                    OpenBoostScreen(levelNumber);
                }
                else
                {
                    OpenLifeScreen();
                }
            }
        }
    }

    /// <summary>
    /// Centers the map on the last unlocked level within the current episode, then hides the
    /// pressed frame button. The first level of an episode is episode*L-(L-1), so with 30 levels
    /// per episode, episode 3 starts at 61, and a last unlocked level of 75 finds child Level-15 of
    /// the episode container.
    /// </summary>
    public void OnFramePressed(Transform ClickedButton)
    {
        int levelsperEpisode = UserProfile.EpisodeTotalLevels;
        int firstLevelOfEpisode;
        firstLevelOfEpisode = ((int)(EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber * levelsperEpisode) - ((levelsperEpisode) - 1));
        var item = EpisodeScreenManager.instance._container_episodeLevel.Find("Level-" + (UserProfile.LastUnlokedLevel - (firstLevelOfEpisode - 1)));
        EpisodeScreenManager.instance.BringThisLevelToCenter(item, true, 1.5f);
        ClickedButton.gameObject.SetActive(false);
    }

    public void OnNextbuttonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnEpisodeButtonClick(clickedButton, ButtonTypes.Circlebutton_blue);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("onnextButton", .5f);
        }
    }

    /// <summary>
    /// At the last episode, the ComingSoon screen opens with that episode number instead of
    /// advancing; otherwise the episode number goes up by one and StateManager reruns.
    /// </summary>
    void onnextButton()
    {
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == UserProfile.instance.TotalEpisodes)
        {
            var comingsoon = StackManager.Instance.SpawnUIScreen("ComingSoon");
            if (comingsoon != null)
                comingsoon.GetComponent<ComingSoon>().CurrentEpisodeNumber = UserProfile.instance.TotalEpisodes;
        }
        else
        {
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber++;
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }

    public void OnPreviousbuttonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnEpisodeButtonClick(clickedButton, ButtonTypes.Circlebutton_blue);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("onpreviousButton", .4f);
        }
    }

    /// <summary>
    /// With a special theme running, this leaves the special episode, switches to episode 0 and
    /// reruns StateManager. Otherwise episode 1 or lower is clamped to 1 without a reload, while
    /// higher episodes step back one and reload; in both of these cases the hard-level episode
    /// details are refreshed.
    /// </summary>
    void onpreviousButton()
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            TournamentManager.Instance.IsTournamentLevelRunning = false;
            EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = false;
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
        else
        {
            if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber <= 1)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;
            }
            else
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber--;
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
            }
            FrequencyManager.Instance.transform.GetComponent<SetHardLevelData>().GetEpisodeDetails();
        }
    }

    /// <summary>
    /// Coroutine that shows a two-second loading screen, waits half a second, then scrolls to the
    /// episode's first level, counting 30 levels per episode; episode 3 gives level 61.
    /// </summary>
    public IEnumerator UpdateMapPosition(int EpisodeNumber)
    {
        int levelNumber = ((EpisodeNumber - 1) * 30) + 1;
        GameUIController.Instance.ShowLoadingScreen(2f);
        yield return new WaitForSeconds(0.5f);
        EpisodeScrollManager.Instance.MoveEpisodeToLevel1(levelNumber);
    }

    /// <summary>
    /// Fires the button's Pressed animator trigger when the button has an Animator, then opens the
    /// life screen after 0.5 seconds.
    /// </summary>
    public void OnLifeButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_green);
            InputController.Instance.DisableInputForDelay(.5f);
            if (clickedButton.GetComponent<Animator>())
            {
                clickedButton.GetComponent<Animator>().SetTrigger("Pressed");
            }
            this.Invoke("OpenLifeScreen", .5f);
        }
    }

    /// <summary>
    /// Same flow as the life button, but opens the coin shop after 0.5 seconds and logs the visit.
    /// </summary>
    public void OnCoinsButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_green);
            InputController.Instance.DisableInputForDelay(.5f);
            if (clickedButton.GetComponent<Animator>())
            {
                clickedButton.GetComponent<Animator>().SetTrigger("Pressed");
            }
            this.Invoke("OpenCoinsShop", .5f);
        }
    }

    public void OnMegabonusButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {

            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("OpenMegabonusClicked", .5f);
        }

    }

    void OpenMegabonusClicked()
    {
    }


    /// <summary>
    /// The sale and theme-sale buttons both open ThemeSale_Multiple after 0.4 seconds.
    /// </summary>
    public void OnSaleButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("OnSale", .4f);
        }
    }

    private void OnSale()
    {
        StackManager.Instance.SpawnUIScreen("ThemeSale_Multiple");
    }

    /// <summary>
    /// True only between a player tap on the offer button and the next OnOfferClick, which passes
    /// it on and resets it; calls made automatically therefore report false.
    /// </summary>
    bool isOfferClicked = false;
    public void OnOfferButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange);
            InputController.Instance.DisableInputForDelay(.5f);
            isOfferClicked = true;
            this.Invoke("OnOfferClick", .4f);
        }
    }
    /// <summary>
    /// Does nothing unless this screen is on top. A running countdown takes priority and opens
    /// PreviousOfferScreen; otherwise an available offer opens the offer popup. The flag is cleared
    /// even when nothing opens.
    /// </summary>
    public void OnOfferClick()
    {
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == (this.name))
        {
            if (OfferController.Instance.isOfferCountDownStarted)
            {
                StackManager.Instance.SpawnUIScreen("PreviousOfferScreen").GetComponent<PreviousOfferScreen>().isPopupClicked = isOfferClicked;
            }
            else if (OfferController.Instance.isOfferAvailable)
            {
                EpisodeScreenManager.instance.DisplayOfferPopup("EpisodeScreen", true, isOfferClicked);
            }
        }
        isOfferClicked = false;
    }

    public void OnThemeSaleButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("OnThemeSale", .4f);
        }
    }

    private void OnThemeSale()
    {
        StackManager.Instance.SpawnUIScreen("ThemeSale_Multiple");
    }

    public void OnInboxButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("OpenFacebookOInbox", .5f);
        }
    }


    public void OnMapListButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.purple_button);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("ShowMapList", .5f);
        }
    }
    void ShowMapList()
    {
        StackManager.Instance.SpawnUIScreen("MapProgress");
    }

    /// <summary>
    /// First, outside a special theme, a current level beyond the last unlocked one is pulled back
    /// to it. With lives left, a running tournament level opens the 5- or 10-level tournament boost
    /// screen to match the active tournament type, and anything else opens the normal BoostScreen;
    /// with no lives the life screen opens.
    /// </summary>
    public void OpenBoostScreen(int level)
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && UserProfile.CurrentLevel > UserProfile.LastUnlokedLevel)
        {

            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
        }
        if (LifeController.Instance.livesCount > 0)
        {
            if (TournamentManager.Instance.IsTournamentLevelRunning)
            {
                InputController.Instance.DisableInputForDelay(0.5f);
                if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                    StackManager.Instance.SpawnUIScreen("LevelTournament_5_Boost", false, true);
                else
                    StackManager.Instance.SpawnUIScreen("LevelTournament_10_Boost", false, true);

            }
            else
            {
                InputController.Instance.DisableInputForDelay(0.5f);
                StackManager.Instance.SpawnUIScreen("BoostScreen");
            }
        }
        else
        {
            OpenLifeScreen();
        }


    }
    /// <summary>
    /// Picks the refill screen by lives count (full, some or none) and by Facebook availability.
    /// With no lives and no Facebook, the zero-lives screen is still used when a life-screen video
    /// ad is available; otherwise the age variant opens. Every variant is renamed Life-Refill after
    /// spawning.
    /// </summary>
    void OpenLifeScreen()
    {
        GameObject go = null;
        if (LifeController.Instance.livesCount == LifeController.Instance.maxLivesCount)
        {
            if (Constants.isFacebookAvaiable)
                go = StackManager.Instance.SpawnUIScreen("Life-Refill-Full");
            else
                go = StackManager.Instance.SpawnUIScreen("Life-Refill-Full-FB");
        }
        else if (LifeController.Instance.livesCount > 0)
        {
            if (Constants.isFacebookAvaiable)
                go = StackManager.Instance.SpawnUIScreen("Life-Refill");
            else
                go = StackManager.Instance.SpawnUIScreen("Life-Refill-Age");
        }
        else
        {
            if (Constants.isFacebookAvaiable)
                go = StackManager.Instance.SpawnUIScreen("Life-Refill-Zero");
            else if (AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.LifeScreen, AdMobController.AdType.Video))
                go = StackManager.Instance.SpawnUIScreen("Life-Refill-Zero");
            else
                go = StackManager.Instance.SpawnUIScreen("Life-Refill-Zero-Age");
        }
        go.name = "Life-Refill";
    }

    /// <summary>
    /// Waits 0.6 seconds, spawns GamePlay, sets FirstLaunchLevelPlay to 2, adds the gameplay
    /// components to the root panel, charges one life and disables the episode screen.
    /// </summary>
    IEnumerator StartGame(int level)
    {
        OnBackButton();
        yield return new WaitForSeconds(0.6f);
        InputController.Instance.DisableInputForDelay(0.5f);
        StackManager.Instance.SpawnUIScreen("GamePlay", true);
        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<CandyGenerator>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();
        LifeController.Instance.ReduceLife(1);
        StackManager.Instance.DisableEpisodeScreen();
    }

    public void CallAfterStoryBoard()
    {
        StartCoroutine("AfterStoryBoard");
    }

    /// <summary>
    /// Same sequence as StartGame, except the life is charged before the wait rather than after the
    /// components are added.
    /// </summary>
    public IEnumerator AfterStoryBoard()
    {
        LifeController.Instance.ReduceLife(1);
        OnBackButton();
        yield return new WaitForSeconds(0.6f);
        InputController.Instance.DisableInputForDelay(0.5f);
        StackManager.Instance.SpawnUIScreen("GamePlay", true);
        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<CandyGenerator>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();
        StackManager.Instance.DisableEpisodeScreen();
    }
    void OpenCoinsShop()
    {
        StackManager.Instance.OpenCoinShopScreen("EpisodeScreen");
        FlurryController.Instance.LogFlurryScreen("Visit_From_Direct_Shop_For_Coins",true,false);
    }

    /// <summary>
    /// Offline, or online but not logged in, this opens the Facebook connection screen; the offline
    /// case marks it as not connection-called, and the logged-out case sets Message_Box as its last
    /// screen. Logged-in users go straight to the inbox.
    /// </summary>
    void OpenFacebookOInbox()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject FacebookInboxScreen = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5F);
            FacebookInboxScreen.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
        {
            if (FacebookManager.Instance.isUserLoggedIn())
            {
                StackManager.Instance.SpawnUIScreen("Facebook-Inbox");
            }
            else
            {
                GameObject FacebookInboxScreen = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5F);
                FacebookInboxScreen.GetComponent<LoginToFacebook>().LastScreen = "Message_Box";
            }
        }
    }

    public void OnDailyRewardButtonTap()
    {
    }

    private void CallDailyReward()
    {
    }

    /// <summary>
    /// Hides the offer container and the side and bottom panels, found by child name;
    /// DisableButtonForValentineEvent does exactly the same.
    /// </summary>
    public void DisableButtonForTournament()
    {
        transform.Find("offer-container").gameObject.SetActive(false);
        transform.Find("left-side-panel").gameObject.SetActive(false);
        transform.Find("Bottom-Panel").gameObject.SetActive(false);
        transform.Find("right-side-panel-main").gameObject.SetActive(false);
    }

    public void DisableButtonForValentineEvent()
    {
        transform.Find("offer-container").gameObject.SetActive(false);
        transform.Find("left-side-panel").gameObject.SetActive(false);
        transform.Find("Bottom-Panel").gameObject.SetActive(false);
        transform.Find("right-side-panel-main").gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the panels; the offer container comes back only when an offer is available, not
    /// while only a countdown is running.
    /// </summary>
    public void enableButtonsAfterTournament()
    {
        if (OfferController.Instance.isOfferAvailable)
        {
            transform.Find("offer-container").gameObject.SetActive(true);
        }
        transform.Find("left-side-panel").gameObject.SetActive(true);
        transform.Find("right-side-panel-main").gameObject.SetActive(true);
        transform.Find("Bottom-Panel").gameObject.SetActive(true);
    }

    public void OnSpecialEventButtonpressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton);
            InputController.Instance.DisableInputForDelay(.5f);
            this.Invoke("OnSpecialEventPressed", .5f);
        }
    }

    /// <summary>
    /// Switches to special-event mode on episode 0. Players below level 11 get special progress 0;
    /// others with no saved special progress get the count of special levels with status above 0,
    /// at least 1, so none completed gives 1 and four completed gives 4.
    /// </summary>
    void OnSpecialEventPressed()
    {
        EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = true;       
        if (UserProfile.LastUnlokedLevel < 11)
        {
            UserProfile.SetSpecialEventLastUnlokedLevel(0);

        }
        else
        {
            if (UserProfile.SpecialEvent_LastUnlokedLevel == 0)
            {
                int count = (UserProfile.SpecialEventLevelDetails.FindAll(o => o.status > 0)).Count;
                count = count <= 0 ? 1 : count;
                UserProfile.SetSpecialEventLastUnlokedLevel(count);
            }
        }
        EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
        EpisodeScreenManager.instance.StartCoroutine("StateManager");

    }
}
