/*
 * Runs the level-complete screen. When the screen is enabled, it saves progress for the finished
 * level, unlocks the next level or episode, animates up to three stars, and, after a delay, picks
 * one rate-us, Facebook login or brag popup. OnEnable subscribes to stack, login and orientation
 * events and starts the UpdateLevelData, StarAnimationnew, InterstitialDisplay and
 * StartStarShineParticle coroutines. OnDisable removes those subscriptions, stops the star
 * coroutines and resets stars, score, buttons and layout. The static levData has to be set before
 * the screen is enabled, or the star animation and the data save are skipped. Each button handler
 * and the back button do nothing until isLoadAllDetails becomes true.
 */
using System.Collections;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using System.Collections.Generic;

public class LevelComplete : MonoBehaviour, INavigationController
{
	/// <summary>
	/// Star count and save data for the completed level. StarAnimationnew reads LevelStar from it,
	/// SetTitleText saves it, and UpdateLevelData shows the score only when it is non-null.
	/// </summary>
	public static LevelData	levData = null;
	public Text levelTitle;
	public Transform star1;
	public Transform star2;
	public Transform star3;
	/// <summary>
	/// Cached "star-active" children of each star, found in Awake. Their active state decides which
	/// shine effects StartStarShineParticle turns on.
	/// </summary>
	Transform starparticle1;
	Transform starparticle2;
	Transform starparticle3;
	BezierCurve curve1;
	BezierCurve curve2;
	BezierCurve curve3;

	public Transform displayGameplayMode;
	public Text ScoreTitleText;
	public Text ScoreText;

	public AudioClip bgsound;
    public AudioClip star1Sound;
    public AudioClip star2Sound;
    public AudioClip star3Sound;

    /// <summary>
    /// Reset to false on every enable and set to true only by OnNextButtonPressed. Being static, it
    /// can be read after this screen closes.
    /// </summary>
    public static bool pressedNext;
    /// <summary>
    /// Marks a share request that is waiting for Facebook login, so OnLoginCompleted opens the
    /// share dialog only for that path.
    /// </summary>
    bool isShareButtonClick;
    public GameObject starParticles;

    /// <summary>
    /// True only when this completion moved the last unlocked level forward. OnNextButtonPressed
    /// checks it before it overwrites the episode number.
    /// </summary>
    bool LevelUpdated;

    /// <summary>
    /// The completed level, captured in OnEnable. OnNextButtonPressed advances
    /// UserProfile.CurrentLevel, so the popup, interstitial, brag and share logic read this copy
    /// instead.
    /// </summary>
    int GetCurrentLevel = 1;
    GameObject gameplayFireworks;
    /// <summary>
    /// Level numbers at which the rate-us popup, the rate button and the Facebook login popup
    /// appear. They are rebuilt on each enable, so removing an entry only lasts for one showing.
    /// </summary>
    private List<int> RateUsPopupFrequency;
    private List<int> RateUsButtonFrequency;
    private List<int> FacebookPopupFrequency;

    /// <summary>
    /// Share progress: 0 means no dialog, 1 means the dialog was opened, 2 means the share was
    /// confirmed. OnDisable logs an unconfirmed share when it is still 1.
    /// </summary>
    private int facebooksharestatus;

    /// <summary>
    /// Gates every button handler and the back button. It stays false while a popup is expected,
    /// until OtherPopUpCode finishes about 2.1 seconds after enable, and OnDisable clears it again.
    /// </summary>
    bool isLoadAllDetails;

    [SerializeField]
    RectTransform TextContent,MainContent;

    [SerializeField]
    GameObject TournamentContent,StarTournamentContent;

    #region methods
    void Awake()
    {
        // The canvas must render through the UI camera. The three lookups fail if a star lacks a
        // "star-active" child.
        GetComponent<Canvas>().worldCamera = GameUIController.Instance.UICamera;
        starparticle1 = star1.Find("star-active");
        starparticle2 = star2.Find("star-active");
        starparticle3 = star3.Find("star-active");
        
    }

	void Start ()
	{
		// Registers this screen as prespawned with StackManager, adding it only when the list has
		// no equal entry.
		PrespawedScreen PS = new PrespawedScreen(this.gameObject, false);
		if (!StackManager.Instance.prespawedScreens.Contains (PS)) {
			StackManager.Instance.prespawedScreens.Add (PS);
		}
	}

    /// <summary>
    /// Set to true by Next, and set to false by Close only while an episode screen exists.
    /// </summary>
    public static bool playLevelWithoutEpisode = false;
	void OnEnable ()
    {
        // The Facebook container is shown only outside special episodes, and only when that child
        // exists.
        if(EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode 
           && this.transform.Find("FacebookContainer") != null)
        {
            this.transform.Find("FacebookContainer").gameObject.SetActive(true);
        }
        // Cleared so that DespawnFireWorks can return this showing's fireworks to the pool once.
        fireworksDespawned = false;
        gameplayFireworks = GameObject.Find ("FireworksLevelComplete");
		pressedNext = false;
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.isSpotAdVisible = true;
        }
        
		StackManager.OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;

		StackManager.Instance.CallBoost = false;
		StackManager.Instance.UnlockEpisodeNumber = -1;

		disableStartCalled = false;
		GamePlayUI.instance.HasWatchedVideoInRescue = false;
		StartupOfferController.Instance.doShowPopup=true;
        // The built-in level lists are rebuilt each time. The rate list ends with TotalLevels, so
        // finishing the final level also qualifies. The UpdateManager values below are appended,
        // and a duplicate does not change the Contains checks.
        RateUsPopupFrequency = new List<int>(){10,29,55,85,132,180,231,276,341,396,461,522,578,641,704,735,756,816,878,939,1000,UserProfile.TotalLevels};
        RateUsButtonFrequency = new List<int>(){17,40,63,105,160,205,253,304,366,430,490,549,609,671,794,849,910,971,1030};
        FacebookPopupFrequency = new List<int> (){15,43,70,112};
        if (UpdateManager.Instance.rateusPopupFrequency.Count > 0)
        {
            UpdateManager.Instance.rateusPopupFrequency.ForEach(o => RateUsPopupFrequency.Add(o));
        }
        if (UpdateManager.Instance.rateusButtonFrequency.Count > 0)
        {
            UpdateManager.Instance.rateusButtonFrequency.ForEach(o => RateUsButtonFrequency.Add(o));
        }
        if (UpdateManager.Instance.FBLoginFrequency.Count > 0)
        {
            UpdateManager.Instance.FBLoginFrequency.ForEach(o => FacebookPopupFrequency.Add(o));
        }
        // Input is blocked first, and each branch below re-enables it after its own delay.
        InputController.Instance.DisableInput();

        isLoadAllDetails = false;
        GetCurrentLevel = UserProfile.CurrentLevel;

        bool showPopup = true;
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) {
            showPopup = false;
        }

        // This check runs before UpdateLevelData moves LastUnlokedLevel forward, so only the
        // newest level qualifies. For example, finishing level 10 with LastUnlokedLevel 10 passes.
        // While a popup is expected, input stays blocked for up to 7 seconds and isLoadAllDetails
        // stays false.
        if (showPopup && UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel
            && Constants.isAgeAbove13 && RateUsPopupFrequency.Contains(GetCurrentLevel)
            && PlayerPrefs.GetInt("RateUsDone", 0) == 0 && UserProfile.instance.isInternetAvailable())
        {
            isLoadAllDetails = false;
            InputController.Instance.DisableInputForDelay(7.0f);
        }
        else if(showPopup && Constants.isFacebookAvaiable && FacebookPopupFrequency.Contains(GetCurrentLevel) 
                                        && UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isFBInitialized 
                                        && !(FacebookManager.Instance.isUserLoggedIn()) )
        {
            isLoadAllDetails = false;
            InputController.Instance.DisableInputForDelay(7.0f);
        }
        else
        {
            // No popup is expected, so the buttons work at once and input returns after 0.5
            // seconds.
            isLoadAllDetails = true;
            InputController.Instance.DisableInputForDelay(0.5f);
        }
        isShareButtonClick = false;
        // Paired with the unsubscribe in OnDisable, so a hidden screen does not react to later
        // logins.
        FacebookManager.OnLoginCompleted+=OnLoginCompleted;
        GamePlayUI.instance.gameplayBG.Stop();
		levelTitle.setFormattedTextWithID("txt_levelComplete",new TextFormation("###",UserProfile.CurrentLevel.ToString()));
		LifeController.Instance.AddLife(1,false);
        
		LifeController.Instance.RefreshTimerData();
        // The coroutine runs synchronously up to its first yield. Unlocking, saving and
        // SetTitleText's button setup are therefore done before the next line runs.
        StartCoroutine("UpdateLevelData");

        // Every objective icon is hidden, then the one whose name ends with the objective's
        // integer value is shown. A missing child makes Find return null and throws.
        foreach (Transform item in displayGameplayMode)
        {
            item.gameObject.SetActive(false);
        }

        displayGameplayMode.Find("objective-"+(int)GamePlayUI.instance.thisLevelObjective).gameObject.SetActive(true);
        

        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        // After one second, clears the power-in-use flag on the gameplay UI.
        Invoke("SetUnlockOrientation", 1f);
        // The coroutines are started by name so that DisableStars and OnDisable can stop them by
        // name.
        StartCoroutine("StarAnimationnew");
        StartCoroutine("InterstitialDisplay");
        
        facebooksharestatus = 0;

		FlurryController.Instance.LogFlurryScreen("Level_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");

		// Overwrites the "0" that UpdateLevelData wrote during its synchronous part.
		ScoreText.text = GameProcess.instance.TotalLevelScore.ToString ();

        // The tournament panel takes priority over the star tournament panel, and both need no
        // special theme running. With either panel, MainContent is 715 tall and the text sits at y
        // 250; with neither, it is 622 tall and the text sits at y 170. These values override what
        // SetTitleText set earlier.
        if (TournamentTimerController.Instance.TournamentRemainingTime > 0 && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            MainContent.sizeDelta = new Vector2(MainContent.sizeDelta.x, 715);
            TournamentContent.SetActive(true);
            StarTournamentContent.SetActive(false);
            TextContent.anchoredPosition= new Vector2(0, 250);
            TournamentContent.transform.Find("txt-blastCount").GetComponent<Text>().text = TournamentController.Instance.TournamentTotalScore.ToString();
        }
        else if (StarTournamentTimerController.Instance.TournamentRemainingTime > 0 && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            MainContent.sizeDelta = new Vector2(MainContent.sizeDelta.x, 715);
            StarTournamentContent.SetActive(true);
            TournamentContent.SetActive(false);
            TextContent.anchoredPosition = new Vector2(0, 250);
            StarTournamentContent.transform.Find("txt-blastCount").GetComponent<Text>().text = StarTournamentController.Instance.TournamentTotalScore.ToString();
        }
        else
        {
            MainContent.sizeDelta = new Vector2(MainContent.sizeDelta.x, 622);
            TournamentContent.SetActive(false);
            StarTournamentContent.SetActive(false);
            TextContent.anchoredPosition = new Vector2(0, 170);
        }

        StartCoroutine("StartStarShineParticle");

  }
    
     /// <summary>
     /// Runs two seconds after enable, which is after the last star-active swap. That swap happens
     /// at 0.5 + 0.4 + 0.4 + 0.6 = 1.9 seconds, so the lit state of the stars is final by then.
     /// </summary>
     IEnumerator StartStarShineParticle()
    {
        yield return new WaitForSeconds(2.0f);   
        Transform star_Shine = star1.parent.Find("star_shines");
        star_Shine.gameObject.SetActive(true);

        // The shine children do not follow star order: child 1 belongs to star1, child 0 to star2
        // and child 2 to star3.
        if (starparticle1.gameObject.activeSelf)
        {
            star_Shine.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            star_Shine.GetChild(1).gameObject.SetActive(false);
        }

        if (starparticle2.gameObject.activeSelf)
        {
            star_Shine.GetChild(0).gameObject.SetActive(true);

        }
        else
        {
            star_Shine.GetChild(0).gameObject.SetActive(false);
        }

        if (starparticle3.gameObject.activeSelf)
        {
            star_Shine.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            star_Shine.GetChild(2).gameObject.SetActive(false);
        }



    }


	IEnumerator Enableparticle()
	{
		yield return new WaitForSeconds (1.0f);
		this.transform.GetChild (0).Find ("level complete particle").gameObject.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		this.transform.GetChild (0).Find ("level complete particle").gameObject.SetActive (false);

	}

    /// <summary>
    /// After 0.5 seconds, UpdateLevelData has already moved LastUnlokedLevel forward, hence the
    /// minus one. Finishing newest level 10 makes it 11, and 10 &gt;= 10 allows the ad; replaying
    /// level 5 does not.
    /// </summary>
    IEnumerator InterstitialDisplay()
    {
        yield return new WaitForSeconds(0.5f);
        if (GetCurrentLevel >= (UserProfile.LastUnlokedLevel-1) && UserProfile.instance.isInternetAvailable()
            && AdMobController_Interstitial.Instance.isShowInterstitialInLevel() && AdMobController_Interstitial.Instance.IsAdAvailable())
        {
            AdMobController_Interstitial.Instance.ShowInterstitial();

        }
    }

	/// <summary>
	/// Reveals one star per LevelStar value: 1 or below shows star1 only, 2 shows stars 1–2, and 3
	/// shows all three. The stars are 0.4 seconds apart, each with a sound and a burst. Fireworks
	/// are despawned 0.7 seconds later, even when levData is null.
	/// </summary>
	IEnumerator StarAnimationnew(){
		if (levData != null) {
			yield return new WaitForSeconds (0.5f);

			star1.Find ("starParticle").gameObject.SetActive (true);
			StartCoroutine ("diableStarParticle1");
      
			ExtentionMenthods.audio_playOneShot (this.transform, star1Sound);

			//second star
			if (levData.LevelStar <= 3 && levData.LevelStar > 1) {
				yield return new WaitForSeconds (0.4f);
				star2.Find ("starParticle").gameObject.SetActive (true);
                StartCoroutine ("diableStarParticle2");

				ExtentionMenthods.audio_playOneShot (this.transform, star2Sound);
			}

			//third star
			if (levData.LevelStar == 3) {
				yield return new WaitForSeconds (0.4f);
			
				star3.Find ("starParticle").gameObject.SetActive (true);
                StartCoroutine ("diableStarParticle3");
				ExtentionMenthods.audio_playOneShot (this.transform, star3Sound);
			}
		}
		yield return new WaitForSeconds (0.7f);

        DespawnFireWorks();
	}

    private bool fireworksDespawned = false;
    
    /// <summary>
    /// Called both when the star animation ends and from OnDisable. The flag makes the pool despawn
    /// and reparent happen once per showing.
    /// </summary>
    public void DespawnFireWorks()
    {
        if (gameplayFireworks!=null && !fireworksDespawned)
        {
            fireworksDespawned = true;
            var fireworksT = gameplayFireworks.transform;
            ParticleSpawner.ParticlePool.Despawn(fireworksT,0);
            fireworksT.SetParent(ParticleSpawner.PartiplePoolRoot);

        }
    }

    /// <summary>
    /// Swaps the burst particle for the lit star: star1 after 0.4 seconds, stars 2 and 3 after 0.6
    /// seconds.
    /// </summary>
    IEnumerator diableStarParticle1()
    {
        yield return new WaitForSeconds(0.4f);
        star1.Find("star-active").gameObject.SetActive(true);
        star1.Find("starParticle").gameObject.SetActive(false);

    }
    IEnumerator diableStarParticle2()
    {
        yield return new WaitForSeconds(0.6f);
        star2.Find("starParticle").gameObject.SetActive(false);

        star2.Find("star-active").gameObject.SetActive(true);

    }
    IEnumerator diableStarParticle3()
    {
        yield return new WaitForSeconds(0.6f);
        star3.Find("starParticle").gameObject.SetActive(false);

        star3.Find("star-active").gameObject.SetActive(true);

    }

    /// <summary>
    /// Reset in OnEnable, so DisableStars resets the star visuals once per showing.
    /// </summary>
    bool disableStartCalled=false;
    /// <summary>
    /// Stops the animation and turns off trails, lit stars and bursts. OnDisable then also stops
    /// the swap coroutines, so none of them can re-light a star.
    /// </summary>
    private void DisableStars()
    {
        if (!disableStartCalled)
        {
            disableStartCalled = true;
            StopCoroutine("StarAnimationnew");
            starparticle1.Find("star_trail").gameObject.SetActive(false);
            starparticle2.Find("star_trail").gameObject.SetActive(false);
            starparticle3.Find("star_trail").gameObject.SetActive(false);

            starparticle1.gameObject.SetActive(false);
            starparticle2.gameObject.SetActive(false);
            starparticle3.gameObject.SetActive(false);

            star1.Find("starParticle").gameObject.SetActive(false);
            star2.Find("starParticle").gameObject.SetActive(false);
            star3.Find("starParticle").gameObject.SetActive(false);
        }
    }

    void SetUnlockOrientation()
    {
        GamePlayUI.instance.isPowerInUse = false;
    }

    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
    }

    /// <summary>
    /// Chooses the heading, hides the reward elements, saves the level data and configures the
    /// bottom buttons. It is called from UpdateLevelData before OnEnable finishes, so OnEnable
    /// later overrides the Text-Content position set here.
    /// </summary>
    public void SetTitleText()
    {
        if (GameProcess.instance.isHighScore)
        {
            ScoreTitleText.setTextWithID("txt_newbest");
        }
        else
        {
            ScoreTitleText.setTextWithID("txt_score");
        }


        ScoreTitleText.transform.parent.Find("Text-Reward").gameObject.SetActive(false);
        ScoreTitleText.transform.parent.Find("Text-RewardTitle").gameObject.SetActive(false);
        ScoreTitleText.transform.parent.Find("Image").gameObject.SetActive(false);

        transform.Find("LevelComplete-Content/MainContent/Text-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 170);
        transform.Find("LevelComplete-Content/MainContent/Bottom-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 45);

			// Nothing is saved in creator mode or without levData. The database copy is updated
			// only when no special theme is running.
			if (!GamePlayUI.withCreator && levData != null) {
				UserProfile.instance.UpdateLevelData (levData, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
				if (UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty) {
					DataBaseManager.Instance.UpdateUserLevelData (levData);
				}
			}

        Transform bottomPanel = transform.Find("LevelComplete-Content/MainContent/Bottom-Panel");
		// Finishing the final level stores the completion, hides Next and Rate, and shows Share.
		if (UserProfile.CurrentLevel == UserProfile.TotalLevels) {
			PlayerPrefs.SetInt ("gameComplete", UserProfile.TotalLevels);
			bottomPanel.Find ("btn-next").gameObject.SetActive (false);
			bottomPanel.Find ("btn-rate").gameObject.SetActive (false);
			bottomPanel.Find ("btn-share").gameObject.SetActive (true);
		} else {
			bottomPanel.Find ("btn-next").gameObject.SetActive (true);

            bool showPopup = true;
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) {
                showPopup = false;
            }

            // At listed levels, the rate button takes Share's place until rating is done, except
            // in special episodes.
            if (showPopup && Constants.isAgeAbove13 && RateUsButtonFrequency.Contains(GetCurrentLevel)
			    && PlayerPrefs.GetInt ("RateUsDone", 0) == 0) {
				bottomPanel.Find ("btn-share").gameObject.SetActive (false);
				bottomPanel.Find ("btn-rate").gameObject.SetActive (true);
			} else {
				bottomPanel.Find ("btn-rate").gameObject.SetActive (false);
				bottomPanel.Find ("btn-next").gameObject.SetActive (true);
				bottomPanel.Find ("btn-share").gameObject.SetActive (true);
			}

            // On the last special-event level there is no next level, so Next is hidden.
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode &&
               levData != null && levData.LevelNo == UserProfile.TotalSpecialEventLevles)
			{
                bottomPanel.Find ("btn-next").gameObject.SetActive (false);
            }
		}
        // Runs after every branch above, so Share is hidden whenever Facebook is unavailable.
        if(!Constants.isFacebookAvaiable)
        {
            bottomPanel.Find("btn-share").gameObject.SetActive(false);
        }
	}


	public void EnableMole(){
	}

	
	/// <summary>
	/// Moves unlock progress forward for either the special-event track or the main track, then
	/// hands off to SetTitleText and, about 2.1 seconds later, to OtherPopUpCode. Progress advances
	/// only when the completed level is the last unlocked one.
	/// </summary>
	public IEnumerator UpdateLevelData(){

        ScoreText.text = "0";

        int CurrentEpisodeLastLevel = 0;

        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            if (UserProfile.CurrentLevel <= UserProfile.TotalSpecialEventLevles)
            {
                LevelUpdated = false;
                CurrentEpisodeLastLevel = UserProfile.TotalSpecialEventLevles;
                if (UserProfile.CurrentLevel == UserProfile.SpecialEvent_LastUnlokedLevel)
                {
                    int NextLevel = UserProfile.CurrentLevel + 1;
                    // The next level is clamped to the track's total. For example, with 100
                    // levels, finishing 99 unlocks 100. Finishing 100 unlocks nothing because of
                    // the check below.
                    NextLevel = NextLevel >= UserProfile.TotalSpecialEventLevles ? UserProfile.TotalSpecialEventLevles : NextLevel;

                    if (UserProfile.CurrentLevel != UserProfile.TotalSpecialEventLevles)
                    {
                        LevelUpdated = true;
                        UserProfile.SetSpecialEventLastUnlokedLevel(NextLevel);
                        if (EpisodeScreenManager.instance != null)
                        {
                            EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                        }

                    }
                }

                if (UserProfile.CurrentLevel == CurrentEpisodeLastLevel && LevelUpdated)
                {
                    // its last level of that episode and load next episode
                    if (UserProfile.CurrentLevel != UserProfile.TotalSpecialEventLevles
                                    && PlayerPrefs.GetInt("unlockedEpisode", 1) < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel,string.Empty))
                    {
                        if (EpisodeScreenManager.instance != null)
                        {
                            EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;
                            EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;

                        }
                    }

                }
                else if (UserProfile.CurrentLevel == CurrentEpisodeLastLevel && UserProfile.CurrentLevel == UserProfile.TotalSpecialEventLevles 
                                                                             && EpisodeScreenManager.instance != null)
                {
                    // Sets the completion flag, keyed by special event, only on the first
                    // completion of that event's final level.
                    if(PlayerPrefs.GetInt("LastLevelComplete_" + UserProfile.CurrentSpecialEvent +string.Empty,0) == 0)
                    {
                        PlayerPrefs.SetInt("LastLevelComplete_" + UserProfile.CurrentSpecialEvent + string.Empty, 1);
                    }

                }
            }
        }
        else if (UserProfile.CurrentLevel <= UserProfile.TotalLevels)
        {
            LevelUpdated = false;
            CurrentEpisodeLastLevel = UserProfile.TotalLevels;
            if (UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel)
            {
                int NextLevel = UserProfile.CurrentLevel + 1;
                NextLevel = NextLevel >= UserProfile.TotalLevels ? UserProfile.TotalLevels : NextLevel;

                if (UserProfile.CurrentLevel != UserProfile.TotalLevels)
                {
                    LevelUpdated = true;
                    UserProfile.SetLastUnlokedLevel(NextLevel);
                    // Creates a default data record for the newly unlocked level.
                    UserProfile.instance.CreatenodeWithDefaultValue(NextLevel, string.Empty);
                    if (EpisodeScreenManager.instance != null)
                    {
                        EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;

                    }

                }
            }

            // Crosses an episode boundary when the newly unlocked level falls in a different
            // episode than the completed one, and the stored unlocked-episode count is lower.
            // Without an episode screen, the number is passed through StackManager's
            // UnlockEpisodeNumber, which OnEnable reset to -1.
            if (LevelUpdated && UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, string.Empty)
                != UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty))
            {
                // its last level of that episode and load next episode
                if (UserProfile.CurrentLevel != UserProfile.TotalLevels
                 && PlayerPrefs.GetInt("unlockedEpisode", 1) < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty))
                {
                        if (EpisodeScreenManager.instance != null)
                        {
                            EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty);
                            EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;

                        }
                        else
                        {
                            StackManager.Instance.UnlockEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty);
                        }
                    // Stores the completion time of the finished episode and the start time of the
                    // new one.
                    PlayerPrefs.SetString("Episode_" + UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, string.Empty) + "_CompleteTime", GetCurrentTimeStamp());
                    PlayerPrefs.SetString("Episode_" + UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty) + "_StartTime", GetCurrentTimeStamp());
                }

            }
            else if (UserProfile.CurrentLevel == CurrentEpisodeLastLevel && UserProfile.CurrentLevel == UserProfile.TotalLevels 
                     && EpisodeScreenManager.instance != null)
			{

				// Only the first completion of the final main level flags an episode unlock.
				if(PlayerPrefs.GetInt("LastLevelComplete_" + UserProfile.TotalLevels + string.Empty, 0) == 0)
				{
					EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
					PlayerPrefs.SetInt("LastLevelComplete_" + UserProfile.TotalLevels + string.Empty, 1);
				}

			}
        }

		SetTitleText ();
		yield return new WaitForSeconds(0.1f);
        if (levData != null) {
            ScoreText.text = GameProcess.instance.TotalLevelScore.ToString();
        }

        // The pause before popups appear. isLoadAllDetails is set true at the end of
        // OtherPopUpCode, whether or not a popup opened.
        yield return new WaitForSeconds(2f);
        OtherPopUpCode ();

	}

    void resetStarRotation()
    {
    }

    /// <summary>
    /// Converts the time from UnbiasedTime to DateTime.ToBinary and returns it as a decimal string.
    /// </summary>
    string GetCurrentTimeStamp()
    {
        return UnbiasedTime.Instance.Now().ToBinary().ToString();
    }
    #region pop up

    /// <summary>
    /// Tries, in order: the rate-us popup, then the Facebook login popup or a brag, then a plain
    /// brag when Facebook is available. All of these require an internet connection.
    /// </summary>
    void OtherPopUpCode()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            bool showPopup = true;
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) {
                showPopup = false;
            }

			// LastUnlokedLevel has already moved forward by now, so the minus one lets the newest
			// completed level qualify. The level is removed so it cannot fire twice during this
			// showing.
			if (showPopup && GetCurrentLevel >= UserProfile.LastUnlokedLevel - 1 
                && Constants.isAgeAbove13 && RateUsPopupFrequency.Contains(GetCurrentLevel) && PlayerPrefs.GetInt("RateUsDone", 0) == 0) {
				StackManager.Instance.SpawnUIScreen("ReviewGame", false, true);
					RateUsPopupFrequency.Remove (GetCurrentLevel);
			} else if (showPopup && Constants.isFacebookAvaiable && FacebookPopupFrequency.Contains(GetCurrentLevel) && UserProfile.instance.isInternetAvailable () 
				&& FacebookManager.Instance.isFBInitialized) {
				if (!(FacebookManager.Instance.isUserLoggedIn())) {
					StackManager.Instance.SpawnUIScreen ("FacebookLogin", false, true);
				} else {
				    BragFriend();		
				}
			}else if(Constants.isFacebookAvaiable)
            {
                BragFriend();
            }
		}

        isLoadAllDetails = true;
    }

    /// <summary>
    /// Shows an ahead-of-friends screen when another playing friend's LastUnlockedLevel equals the
    /// completed level. The BragLevel record then requires a higher level before the next brag. The
    /// player must appear in the friends list, and the final level never brags.
    /// </summary>
    public void BragFriend()
    {

        PlayerPrefs.SetInt("AllowBrag", 0);
        int userIndex = FacebookManager.Instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.Instance.MeId);
        if (Constants.isFacebookAvaiable && userIndex > -1 && UserProfile.instance.isInternetAvailable()
             && (GetCurrentLevel > PlayerPrefs.GetInt( "BragLevel", 0)) && GetCurrentLevel !=UserProfile.TotalLevels)
        {
            var UserLastUnlockedLevel = FacebookManager.Instance.lstPlayingFriendsData[userIndex].LastUnlockedLevel-1;
            if (FacebookManager.Instance.isUserLoggedIn() && (GetCurrentLevel >= UserLastUnlockedLevel)
                && (PlayerPrefs.GetInt("AllowBrag", 0) == 0))
            {
                                                      
                if (FacebookManager.Instance.lstPlayingFriendsData.Count > 1)
                {                   
                    
                    // Counts other friends at or past this level. For example, after completing
                    // level 20, a friend at 20 both passes this check and triggers the screen; a
                    // friend at 25 only passes this check.
                    var dbUserData = FacebookManager.Instance.lstPlayingFriendsData.FindAll(data => data.LastUnlockedLevel >= GetCurrentLevel && data.id != FacebookManager.Instance.MeId);          
                    if (dbUserData.Count > 0)
                    {
						 
						   PlayerPrefs.SetInt("NumberOfBrag", 0);
						    var dbUserData1 = FacebookManager.Instance.lstPlayingFriendsData.FindAll(data1 => data1.LastUnlockedLevel == GetCurrentLevel && data1.id != FacebookManager.Instance.MeId);
						        if (dbUserData1.Count > 0)
						        {

						            GameObject go = StackManager.Instance.SpawnUIScreen("Facebook-AheadOfFriends", false, true);
						            go.GetComponent<FacebookAheadFriend>().SetAhedadFriendData(GetCurrentLevel, false);
						            PlayerPrefs.SetInt("BragLevel", GetCurrentLevel);

						}
                    }
                    else
                    {
                        // When no friend is at or ahead of this level, only the first such
                        // completion records BragLevel, then NumberOfBrag is set so later ones do
                        // not.
                        if (PlayerPrefs.GetInt("NumberOfBrag", 0) == 0)
                        {
                            PlayerPrefs.SetInt("BragLevel", GetCurrentLevel);
                        }
                        PlayerPrefs.SetInt("NumberOfBrag", 1);

                    }
                }

                else
                {
                    PlayerPrefs.SetInt("NumberOfBrag", 0);
                }
            }
		   }
        }
    #endregion pop up

    public void OnCompleteTransition()
	{
	}

	/// <summary>
	/// Advances the current level, flags a boost screen or the first LaunchBoost, and closes the
	/// screen 0.5 seconds later. The episode number is recomputed from the new level only when this
	/// completion did not unlock anything.
	/// </summary>
	public void OnNextButtonPressed(Transform clickedButton)
	{
        if (InputController.canInput && isLoadAllDetails)
        {

            InputController.Instance.DisableInputForDelay(0.5f);
            playLevelWithoutEpisode = true;
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
                EpisodeScreenManager.instance.isSpotAdVisible = false;
            }
            else
            {
                if (PlayerPrefs.GetInt("LaunchBoost") == 0)
                {
                    PlayerPrefs.SetInt("LaunchBoost", 1);
                }
            }
            int TotalLevels = UserProfile.TotalLevels;

            StackManager.Instance.CallBoost = false;
            pressedNext = true;

            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                if (!GamePlayUI.withCreator)
                {
                    if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
                    {
                        UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                        if(!LevelUpdated && EpisodeScreenManager.instance != null)
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, string.Empty);
                    }
                }
                else
                {
                    // In creator mode, the level is advanced without a bound check, and the level
                    // name becomes its number.
                    UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                    UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
                }
            }
            else
            {
                if (!GamePlayUI.withCreator)
                {
                    if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
                    {
                        UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                        if (!LevelUpdated && EpisodeScreenManager.instance != null)
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, string.Empty);
                    }
                }
                else
                {
                    UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                    UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
                }


            }

            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            // OnClose pops this screen through StackManager after the tap sound has played.
            Invoke("OnClose", 0.5f);       
        }
	}

	public void OnrateClick(Transform clickedButton){
        if (InputController.canInput && isLoadAllDetails)
        {

            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1, true);		
            Invoke("Onrate", 0.5f);
        }
	}
    void Onrate()
    {
		UserProfile.instance.OpenApplicationReviewPage();
    }

    public void OnShareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput && isLoadAllDetails) {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1, true);
            Invoke("ShareButtonClickCalled", 0.5f);
        }
    }

    /// <summary>
    /// When offline, opens the connection screen with isConnectionCalled false. When online and
    /// logged in, it shares at once. Otherwise it opens the connection screen, and
    /// isShareButtonClick lets OnLoginCompleted start the share after login.
    /// </summary>
    void ShareButtonClickCalled()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject go = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f, true);
            go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
        {

            isShareButtonClick = true;
            if (FacebookManager.Instance.isUserLoggedIn())
            {

                ShareDialogCalled();
            }
            else
            {
                StackManager.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f, true);
            }
        }
    }

    /// <summary>
    /// The flag is cleared on every login result, so a later unrelated login does not trigger a
    /// share.
    /// </summary>
    void OnLoginCompleted(bool isSuccess)
    {
        if (isSuccess && isShareButtonClick)
        {
            Invoke("ShareDialogCalled", 0.5f);
        }
        isShareButtonClick = false;
    }

    void ShareDialogCalled()
    {
        if (FacebookManager.Instance.isUserLoggedIn())
        {
            facebooksharestatus = 1;

            // The integer overload of Random.Range excludes its upper bound, so one of banners 1
            // to 3 is chosen.
            int rand = UnityEngine.Random.Range(1, 4);
            string share_img = FacebookManager.Instance.FBBanner_Path + "level_completed_banner_" + rand + ".jpg";
          
			FacebookManager.Instance.ShareMessage("Level " + GetCurrentLevel + " Completed", "I've completed Level " + GetCurrentLevel + " in "+ Constants.GameName +" by RV AppStudios!", FacebookManager.Instance.FBStoreLink, share_img, OnShareCompleted);          

        }
    }

    /// <summary>
    /// A confirmed share is logged here as completed. An unconfirmed share is logged by OnDisable.
    /// </summary>
    void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            facebooksharestatus = 2;            
            DataBaseManager.Instance.InsertSharingData("LevelComplete", "Facebook", false, true);

        }
    }

    #region basic overrideable functions
    /// <summary>
    /// Declines the back press, returning false, until loading is done. When it accepts, it hides
    /// the particle, closes the Facebook panel and cancels a pending interstitial.
    /// </summary>
    public bool OnBackButton()
    {
        if (isLoadAllDetails)
        {
            GetComponent<ResetHardLevelDesign>().txtHardParticle.SetActive(false);
            transform.Find("FacebookContainer").GetComponent<FacebookPanel>().ExitFacebookPanel();
            StopCoroutine("InterstitialDisplay");
            return true;
        }
        return false;
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput && isLoadAllDetails)
        {
            if (EpisodeScreenManager.instance != null)
            {
                playLevelWithoutEpisode = false;
            }
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Invoke("OnClose", 0.5f);                      
        }
    }

    /// <summary>
    /// Hides the star particles while a login, review or ahead-of-friends screen is on top, and
    /// restores them when that screen closes. This relies on StackManager raising the event for
    /// both spawning and removal.
    /// </summary>
    void OnScreenStatusUpdated(bool isSpawned, string screenName)
    {
        if (isSpawned)
        {
            if (screenName == "FacebookLogin" || screenName.Contains("ReviewGame") || screenName.Contains("ReviewFeedback") || screenName.Contains("Facebook-AheadOfFriends"))
            {
                if (starParticles != null)
                {
                    starParticles.SetActive(false);
                }
            }
        }
        if (!isSpawned)
        {
            if (screenName == "FacebookLogin" || screenName.Contains("ReviewGame") || screenName.Contains("ReviewFeedback") || screenName.Contains("Facebook-AheadOfFriends"))
            {
                if (starParticles != null)
                {
                    starParticles.SetActive(true);
                }
            }
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Returns the screen to its default state for the next showing: Next visible, stars unlit,
    /// effects off, and score and high-score flags cleared in GameProcess. It also unsubscribes
    /// every handler added in OnEnable.
    /// </summary>
    void OnDisable()
    {
        Transform panel = transform.Find("LevelComplete-Content/MainContent/Bottom-Panel");
        panel.Find("btn-next").gameObject.SetActive(true);

        star1.parent.Find("star_shines").gameObject.SetActive(false);

        if (UIAudioController.Instance != null)
        {
            if (UIAudioController.Instance.LevelcomplateSound.isPlaying)
                UIAudioController.Instance.LevelcomplateSound.Stop();
        }

        DespawnFireWorks();
        StackManager.OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
        DisableStars();
        isLoadAllDetails = false;

        StopCoroutine("StarAnimationnew");
        StopCoroutine("diableStarParticle1");
        StopCoroutine("diableStarParticle2");
        StopCoroutine("diableStarParticle3");

        FacebookManager.OnLoginCompleted-=OnLoginCompleted;

        if(GamePlayUI.instance!= null)
        GamePlayUI.instance.ShowPauseButton();

        star1.Find("star-active").gameObject.SetActive(false);
        star2.Find("star-active").gameObject.SetActive(false);
        star3.Find("star-active").gameObject.SetActive(false);

        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;

        // Cleared so the next level does not start with this level's score or new-best heading.
        GameProcess.instance.isHighScore = false;
        GameProcess.instance.TotalLevelScore = 0;


        if (facebooksharestatus == 1)
        {
            DataBaseManager.Instance.InsertSharingData("LevelComplete", "Facebook", false, false);
        }


        // Unlocks orientation and moves MainContent to the (-800, 1500) anchored position.
        OrientationDetector.Instance.UnlockOrientation(true);
        ((RectTransform)transform.Find("LevelComplete-Content/MainContent")).anchoredPosition = new Vector2(-800, 1500);
    }

   
    #endregion  
    #endregion
}
