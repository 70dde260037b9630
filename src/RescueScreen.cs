/*
 * Runs the out-of-moves rescue popup. On enable it fades out and stops gameplay music and adds up
 * the objective items still needed. It then picks a layout: trophy, regular, so-close or
 * level-tournament. Start prices the rescue in coins. The player can pay coins
 * (OnPlayOnButtonPress → CheckForCoinValue → OnPlay(false) → RescueComplete after 0.5 s), watch a
 * rewarded ad (completion event → OnPlay(true) → WatchAdPlay), or close (OnClose). Both continue
 * paths clear the gameplay end-of-level flags, unpause and restart hints; ad and coin-fetch
 * handlers are subscribed in OnEnable and removed in OnDisable, so they fire only while the screen
 * is enabled.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class RescueScreen : MonoBehaviour
{		

	/// <summary>
	/// Prototype row cloned once per active gameplay objective by ShowLevelObjective; clones are
	/// placed under its parent, and nothing is built when it is null.
	/// </summary>
	public Transform ObjectiveTemplate;

	[HideInInspector]
	public bool isRegularObject = true;
	public GameObject RegularTextObject;
	public GameObject SoCloseTextObject;
	public GameObject TrophyContainer;
	/// <summary>
	/// Receives the rescue price in Start; OnEnable repoints it at the reward text of whichever
	/// layout it activates, and it keeps its previous target when no branch assigns it.
	/// </summary>
	public Text txtCoinValue;
	public AudioClip EnableSound;
	/// <summary>
	/// In boss or cat mode this is shrunk to zero over 0.3 s, with its Animator disabled, when the
	/// player closes or plays on.
	/// </summary>
	public Transform BossTextObj;

	[Header("Event fields")]
	public Transform LevelContainer;
	public Sprite icon_CurrentLevel;
	public Sprite icon_CompletedLevel;

	/// <summary>
	/// Base price; OnEnable resets it to 12 and Start adds 3 per rescue already used in the level,
	/// e.g. two earlier rescues give 12 + 2*3 = 18 coins.
	/// </summary>
	int coinsToRescue = 12;
	bool isBossMode;
	bool isCatMode;



/// <summary>
/// Each subscription made here is removed in OnDisable; the input block stops taps during the
/// opening half second.
/// </summary>
void OnEnable()
	{
		AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
		coinsToRescue = 12;
		GamePlayUI.instance.isRescueDone = false;

		Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
		(GamePlayUI.instance.gameplayBG.DOFade (0.3f,0.5f)).OnComplete (()=>
			{
				GamePlayUI.instance.gameplayBG.Stop();
			});

		if (AudioManager.isSoundEnabled)
		{
			transform.audio_playOneShot(EnableSound);
		}
		DataBaseManager.OnUserCoinDetailFetched += OnUserCoinReceived;

		Singleton<GoogleAnalyticsManager>.Instance.GoogleAnalyticsLogScreens("RescueScreen");

		GamePlayUI.instance.HasWatchedVideoInRescue = true;


		// Regular, so-close and trophy layouts are used when no special theme runs or the episode
		// is special; otherwise only the level-tournament layouts are considered.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme ()==string.Empty || ((EpisodeScreenManager.instance!=null) &&EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode))
		{
			// Sum of items still needed across visible objectives; more than 5 selects the "out of
			// moves" wording, 5 or fewer the "so close" wording.
			int TotalCountRequired = 0;
			foreach (Transform go in GamePlayUI.instance.ObjectiveRoot)
			{				
				if (go.gameObject.activeSelf) 
				{					
					if(go.name.Contains("img-gameobjective"))												
					{						
						// "img-gameobjective" is 17 characters, so Substring(18) skips it plus one
						// separator, e.g. "img-gameobjective_3" looks up order 3; a non-numeric
						// remainder makes int.Parse throw.
						OrderManager existingData=GamePlay.instance.OrderDetails.Find((OrderManager o)=> o.OrderNo == int.Parse(go.name.Substring(18)));						
					
						// An order with saved progress contributes totalCount minus
						// TotalCompletedCount, e.g. 10 and 7 give 3; otherwise the txt-Count label
						// is parsed.
						if(existingData!=null)							
						{								
							TotalCountRequired+=(existingData.totalCount-existingData.TotalCompletedCount);
						}						
						else							
						{								
							TotalCountRequired+=int.Parse(go.transform.Find("txt-Count").GetComponent<Text>().text);
						}					
					}					
					else						
					{						
						TotalCountRequired+=int.Parse(go.transform.Find("txt-Count").GetComponent<Text>().text);
					}
				}
			}
			// Trophy layout applies only when no special theme runs and trophy progress has
			// started; it hides both text layouts and does not build objective clones.
			if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && Singleton<TrophyTournamentManager>.Instance != null && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart())
			{
				Text txtTitle= TrophyContainer.transform.Find ("SoClose/Text-title").GetComponent<Text> ();
				if (TotalCountRequired > 5) {
					txtTitle.setTextWithID("txt_outmoves");
				} else {
					txtTitle.setTextWithID("txt_soclose");
				}

					txtCoinValue = TrophyContainer.transform.Find ("btn-playon/Reward-Panel/Text").GetComponent<Text>();
					Transform TrophyBg = TrophyContainer.transform.Find ("Trophy");
					// Only the child whose name equals the current trophy number as a string stays
					// active; every other child is hidden.
					foreach (Transform go in TrophyBg) {
						if (go.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO (false).ToString ()) {
							go.gameObject.SetActive (true);
						} else {
							go.gameObject.SetActive (false);
						}
					}
					TrophyContainer.SetActive (true);
					SoCloseTextObject.SetActive (false);
					RegularTextObject.SetActive (false);	

			}
			else
			{			
				// Each layout is null-checked, and txtCoinValue follows the one activated so Start
				// writes the price onto the visible button.
				if (TotalCountRequired > 5) {
					if (RegularTextObject != null) {
						RegularTextObject.SetActive (true);
						txtCoinValue = RegularTextObject.transform.Find ("background/btn-playon/Reward-Panel/Text").GetComponent<Text>();
					}
					if (SoCloseTextObject != null) {
						SoCloseTextObject.SetActive (false);
					}
				} else {
					if (SoCloseTextObject != null) {
						SoCloseTextObject.SetActive (true);
						txtCoinValue = SoCloseTextObject.transform.Find ("btn-playon/Reward-Panel/Text").GetComponent<Text>();
					}
					if (RegularTextObject != null) {
						RegularTextObject.SetActive (false);
					}
				}				
				ShowLevelObjective();
			}


			// Both tournament panels are siblings of SoCloseTextObject, reached through its
			// parent, and are hidden in this path.
			SoCloseTextObject.transform.parent.Find("Objective-LevelTournament_5").gameObject.SetActive (false);
			SoCloseTextObject.transform.parent.Find("Objective-LevelTournament_10").gameObject.SetActive (false);

		}
		else
		{

			// Level_10 takes precedence when both tournaments are active; if neither is, no layout
			// is switched.
			if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_10)) {
				SoCloseTextObject.transform.parent.Find ("Objective-LevelTournament_10").gameObject.SetActive (true);
				SoCloseTextObject.transform.parent.Find ("Objective-LevelTournament_5").gameObject.SetActive (false);
				SoCloseTextObject.gameObject.SetActive (false);
				RegularTextObject.gameObject.SetActive (false);
				// The Level_10 price label sits under an extra "background" node, unlike the
				// Level_5 path.
				txtCoinValue = SoCloseTextObject.transform.parent.Find ("Objective-LevelTournament_10/background/btn-playon/Reward-Panel/Text").GetComponent<Text> ();

			} else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_5)) {
				SoCloseTextObject.transform.parent.Find ("Objective-LevelTournament_5").gameObject.SetActive (true);
				SoCloseTextObject.transform.parent.Find ("Objective-LevelTournament_10").gameObject.SetActive (false);
				SoCloseTextObject.gameObject.SetActive (false);
				RegularTextObject.gameObject.SetActive (false);
				txtCoinValue = SoCloseTextObject.transform.parent.Find ("Objective-LevelTournament_5/btn-playon/Reward-Panel/Text").GetComponent<Text> ();

				// Only the Level_5 layout shows the level progress strip.
				DisplayLevelStatus ();
			} 

		}
	}

	/// <summary>
	/// Marks each "level-N" child against Theme_LastUnlokedLevel: lower levels get the completed
	/// sprite and check mark, the equal one the current sprite, higher ones neither, each with its
	/// own txt-level outline colour. With last unlocked level 3, levels 1–2 show completed, 3
	/// current and 4 onward hidden.
	/// </summary>
	public void DisplayLevelStatus()
	{
		

		if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_5)) 
		{
			foreach(Transform go in LevelContainer.Find("Level-Back"))
			{
				if(go.name.Contains("level-"))
				{
					// Takes the text after the first '-'; children for which this yields 0 are
					// left untouched.
					int levelnumber=go.name.Split('-')[1].TryParseInt();
					if(levelnumber!=0)
					{
						if(levelnumber<UserProfile.Theme_LastUnlokedLevel)
						{							
							go.Find("enable").gameObject.SetActive(true);
							go.Find("checkMark").gameObject.SetActive(true);
							go.Find("enable").GetComponent<Image>().sprite=icon_CompletedLevel;


							go.Find("txt-level").GetComponent<Outline>().effectColor=new Color(0.5137255f,0.2509804f,0.0000000f);
						}						
						else if(levelnumber==UserProfile.Theme_LastUnlokedLevel)
						{							
							go.Find("enable").gameObject.SetActive(true);
							go.Find("checkMark").gameObject.SetActive(false);
							go.Find("enable").GetComponent<Image>().sprite=icon_CurrentLevel;


							go.Find("txt-level").GetComponent<Outline>().effectColor=new Color(0.2235294f,0.4039216f,0.000000f);
						}						
						else						
						{							
							go.Find("enable").gameObject.SetActive(false);
							go.Find("checkMark").gameObject.SetActive(false);


							go.Find("txt-level").GetComponent<Outline>().effectColor=new Color(0.3725490f,0.3725490f,0.3725490f);
						}						
					}					
				}				
			}									
		}
	}

	/// <summary>
	/// Builds the objective list for the regular and so-close layouts, one template clone per
	/// active objective under GamePlayUI.ObjectiveRoot.
	/// </summary>
	void ShowLevelObjective ()
	{

		if (ObjectiveTemplate != null) {
			foreach (Transform go in GamePlayUI.instance.ObjectiveRoot) {
				if (go.gameObject.activeSelf) {
					// Each clone is parented under the template's parent with unit scale and a
					// local position of (1,1,1).
					Transform regularObjective = (Transform)Instantiate (ObjectiveTemplate);
					regularObjective.SetParent (ObjectiveTemplate.parent);
					regularObjective.localScale = Vector3.one;
					regularObjective.localPosition = Vector3.one;
					regularObjective.Find("Image").GetComponent<Image>().sprite = go.transform.Find("img-objective").GetComponent<Image>().sprite;
					// A few objective sprites, matched by name, get fixed sizes; any other sprite
					// is sized to its native size through the clone's first child.
					if(regularObjective.Find("Image").GetComponent<Image>().sprite.name.Equals("bird-1"))
					{
						regularObjective.Find("Image").GetComponent<RectTransform>().sizeDelta=new Vector2(89f,69f);
					}
					else if(regularObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("worm"))
					{
						regularObjective.Find("Image").GetComponent<RectTransform>().sizeDelta=new Vector2(76f,68f);
					}
					else if(regularObjective.Find("Image").GetComponent<Image>().sprite.name.Equals("objLayer"))
					{
						regularObjective.Find("Image").GetComponent<RectTransform>().sizeDelta=new Vector2(76f,74f);
					}
						else if(regularObjective.Find("Image").GetComponent<Image>().sprite.name.Equals("objFish"))
					{
						regularObjective.Find("Image").GetComponent<RectTransform>().sizeDelta=new Vector2(76f,74f);
					}
					else if(regularObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("popsicle"))
					{
						regularObjective.Find("Image").GetComponent<RectTransform>().sizeDelta=new Vector2(75f,75f);
					}
						else
						{
						regularObjective.GetChild(0).GetComponent<Image>().SetNativeSize();					
						}
					// Count text uses the same remaining-items rule as OnEnable, so the list
					// agrees with the total that picked the layout.
					if(go.name.Contains("img-gameobjective"))						
					{						
						OrderManager existingData=GamePlay.instance.OrderDetails.Find((OrderManager o)=> o.OrderNo == int.Parse(go.name.Substring(18)));						
						if(existingData!=null)							
						{								
							regularObjective.Find ("Text").GetComponent<Text> ().text = (existingData.totalCount-existingData.TotalCompletedCount).ToString();							
						}						
						else							
						{								
							regularObjective.Find ("Text").GetComponent<Text> ().text = go.transform.Find ("txt-Count").GetComponent<Text> ().text;
						}						
					}						
					else						
					{							
						regularObjective.Find ("Text").GetComponent<Text> ().text = go.transform.Find ("txt-Count").GetComponent<Text> ().text;
					}
					// Only clones with a positive count are activated; others keep the active
					// state copied from the template.
					if (int.Parse(regularObjective.Find ("Text").GetComponent<Text> ().text) > 0)
					{
						regularObjective.gameObject.SetActive (true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Records the ad and free rescue on the profile, and resumes play immediately through
	/// WatchAdPlay. It then flags the rescue as the gift source, so only isGiftAnimFromRescue is
	/// true when WatchVideoReward opens.
	/// </summary>
	void SupersonicAds_OnAdVideoCompleted ()
	{		
		UserProfile.instance.UpdateTotalAdSeenInLevel();
		UserProfile.instance.UpdateFreeRescueInLevel ();

		OnPlay (true);
		UserProfile.instance.isGiftAnimFromLifeRefill = false;
		UserProfile.instance.isGiftAnimFromRescue = true;
		UserProfile.instance.isGiftAnimFromBoost = false;
		Singleton<StackManager>.Instance.SpawnUIScreen ("WatchVideoReward", false, true);

	}
	


	/// <summary>
	/// Besides unsubscribing, returns Rescuedetails.Obj to its recorded ObjectParent and sets its
	/// world position to (10, 15, 0).
	/// </summary>
	void OnDisable()
	{

		AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
	if(GamePlayUI.instance.Rescuedetails.Obj != null) {
		GamePlayUI.instance.Rescuedetails.Obj.SetParent (GamePlayUI.instance.Rescuedetails.ObjectParent);
		GamePlayUI.instance.Rescuedetails.Obj.position = new Vector3 (10f, 15f, 0f);
	}
		DataBaseManager.OnUserCoinDetailFetched -= OnUserCoinReceived;

	}

	void SupersonicAds_OnAdVideoFailed ()
	{

	}

	/// <summary>
	/// Runs once after the first OnEnable, so txtCoinValue already points at the chosen layout's
	/// label when the price is written; it also pauses a running game.
	/// </summary>
	void Start () {
		coinsToRescue = coinsToRescue + GamePlay.instance.RescueUseCountInLevel * 3;
		txtCoinValue.text = coinsToRescue.ToString ();
		if(GamePlayUI.instance!=null && GamePlayUI.instance.isGamePlay)
		{
			GamePlayUI.instance.isGamePaused = true;
		}
	}

	/// <summary>
	/// Waits 0.5 s before OnClose, or 1.5 s in boss or cat mode so the 0.3 s BossTextObj shrink
	/// plays out; input is blocked for 1 s meanwhile.
	/// </summary>
	public void OnCloseButtonPress (Transform clickedButton) {
		float delayTime = 0.5f;
		
		if (isBossMode || isCatMode) {
			delayTime = 1.5f;
			if (BossTextObj != null) {
				if (BossTextObj.GetComponent<Animator>() != null) {
					BossTextObj.GetComponent<Animator>().enabled = false;
				}
				BossTextObj.DOScale (Vector3.zero, 0.3f);
			}
		}
		Singleton<InputController>.Instance.DisableInputForDelay (1f);
		Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button);
		Invoke ("OnClose", delayTime);
	}


	/// <summary>
	/// Without internet or a ready rescue video, the screen is popped, a rescue fallback popup
	/// spawned and this object destroyed; otherwise the outcome arrives later through the
	/// OnAdVideoCompleted subscription.
	/// </summary>
	public void OnWatchButtonPress (Transform clickedButton) {
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Pink_button_type_1);
			if (UserProfile.instance.isInternetAvailable () && Singleton<AdMobController>.Instance.IsAdAvailable (AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video)) {
				Singleton<AdMobController>.Instance.ShowRewardedVideo (AdMobController.AdPlacement.Rescue);
			} else {
				Singleton<StackManager>.Instance.PopScreeen ();
				Singleton<StackManager>.Instance.SpawnUIScreen ("CommonPopup_rescue");
				Destroy (gameObject);
			}
		}
	}

	/// <summary>
	/// The 2 s input block covers the 0.5 s delay before RescueComplete runs.
	/// </summary>
	public void OnPlayOnButtonPress (Transform clickedButton) {
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (2f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Green_button_type_1);
		
			CheckForCoinValue ();
		}
	}
	#region calculate and spend coin

	/// <summary>
	/// Pops the screen and reports the rescue as declined with OnGameRescueFinished(false).
	/// </summary>
	void OnClose() {
		Singleton<StackManager>.Instance.OnBackButtonPressed ();
		GamePlayUI.instance.OnGameRescueFinished (false);
	}


	/// <summary>
	/// With AWS sync on, arms StartThresholdTimer for DefaultThresoldTime and requests the full
	/// profile on first sync or just the coins afterwards. The OnUserCoinDetailFetched reply
	/// reaches OnUserCoinReceived. Without sync, coins are checked locally only when
	/// allowToUseCoinDirectly is set.
	/// </summary>
	void CheckCoinOnServer()
	{
		if (Constants.AWSSync) {
			Invoke ("StartThresholdTimer", UserProfile.DefaultThresoldTime);
			Singleton<DataBaseManager>.Instance.EnableCommonSync(false, 0f);
			if (!Singleton<DataBaseManager>.Instance.isSyncBefore) {
				Singleton<DataBaseManager>.Instance.GetUserProfileData (UserProfile.uniqueId);				
			} else {
				Singleton<DataBaseManager>.Instance.GetUserCoin ();
			}
		} else {
			if (UserProfile.allowToUseCoinDirectly) 
			{
				OnUserCoinReceived (true);
			}
		}
	}

	/// <summary>
	/// Ignores isReceived: any reply ends the common sync, cancels the pending timeout and rechecks
	/// the balance.
	/// </summary>
	void OnUserCoinReceived (bool isReceived)
	{

		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		CancelInvoke ("StartThresholdTimer");
		CheckForCoinValue();
	}

	/// <summary>
	/// Timeout path, reached only if no coin reply cancelled it first: ends the sync and shows an
	/// internet error.
	/// </summary>
	void StartThresholdTimer ()
	{
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet");
	}

	/// <summary>
	/// With enough coins, e.g. balance 20 against price 18, deducts the price, adds 5 moves and
	/// continues via OnPlay(false); with too few it swaps this screen for the coin shop opened from
	/// "Rescue" and destroys itself.
	/// </summary>
	void CheckForCoinValue()
	{
		
		if (UserProfile.CoinBalance >= coinsToRescue) {

			UserProfile.DeductCoins (coinsToRescue,true);
			
			UserProfile.UpdateCoinBalance ();
	       
			StartCoroutine (GamePlay.instance.IncreaseMoveByRescue(5));


			OnPlay (false);	
		} else {
			Singleton<StackManager>.Instance.PopScreeen();
			Singleton<StackManager>.Instance.OpenCoinShopScreen ("Rescue");
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Continues the level after an ad and counts the rescue. It clears gameOver, gameComplete,
	/// askedOnce, sugerCrushComplete and levelResultCalled so end-of-level checks can run again,
	/// then unpauses, pops the screen and restores music, the power panel, the pause button and
	/// hints. Unlike RescueComplete it leaves isRescueUsed unchanged.
	/// </summary>
	void WatchAdPlay()
	{
		if (isBossMode) {
			
			DG.Tweening.DOTweenAnimation[] Domation1 = transform.Find ("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation> ();
			foreach (DG.Tweening.DOTweenAnimation d in Domation1) {
				d.DORestartById ("fadeout");
			}

		}
			
		GamePlayUI.instance.doShowTournamentRescue = true;
		GameProcess.instance.isRescueUsedCount = (GameProcess.instance.isRescueUsedCount+1);
		GamePlayUI.instance.OnGameRescueFinished (true);

		GamePlay.instance.gameOver = false;
		GamePlay.instance.gameComplete = false;
		GamePlay.instance.askedOnce = false;
		GamePlay.instance.sugerCrushComplete = false;
		GameProcess.instance.levelResultCalled = false;
		GamePlayUI.instance.isGamePaused = false;
		Singleton<StackManager>.Instance.OnBackButtonPressed ();

		if(AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.Play();
			GamePlayUI.instance.gameplayBG.DOFade (1f,1f);
		}
		GamePlayUI.instance.ShowPowerPanel(0f);
		GamePlayUI.instance.ShowPauseButton();
		// Stopping before starting restarts any hint already running.
		MatchIndicator.instance.StopHint();
		MatchIndicator.instance.StartHint();


	}

	/// <summary>
	/// true runs WatchAdPlay at once; false schedules RescueComplete after 0.5 s, giving the boss
	/// text shrink time to play.
	/// </summary>
	void OnPlay(bool CallWatchAdPlay)
	{
		if (isBossMode || isCatMode) {
			if (BossTextObj != null) {
				if (BossTextObj.GetComponent<Animator>() != null) {
					BossTextObj.GetComponent<Animator>().enabled = false;
				}
				BossTextObj.DOScale (Vector3.zero, 0.3f);
			}
		}
		if (CallWatchAdPlay) {
			WatchAdPlay ();
		
		} else {
			Invoke ("RescueComplete", 0.5f);
		}
	}

	/// <summary>
	/// Coin-paid counterpart of WatchAdPlay with the same reset steps, plus isRescueUsed set to
	/// true.
	/// </summary>
	void RescueComplete()
	{
		
		if (isBossMode) {
			
			DG.Tweening.DOTweenAnimation[] Domation1 = transform.Find ("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation> ();
			foreach (DG.Tweening.DOTweenAnimation d in Domation1) {
				d.DORestartById ("fadeout");
			}

		}
		GamePlayUI.instance.doShowTournamentRescue = true;
		GameProcess.instance.isRescueUsed = true;
		GameProcess.instance.isRescueUsedCount = (GameProcess.instance.isRescueUsedCount+1);
		GamePlayUI.instance.OnGameRescueFinished (true);

		GamePlay.instance.gameOver = false;
		GamePlay.instance.gameComplete = false;
		GamePlay.instance.askedOnce = false;
		GamePlay.instance.sugerCrushComplete = false;
		GameProcess.instance.levelResultCalled = false;
		GamePlayUI.instance.isGamePaused = false;
		Singleton<StackManager>.Instance.OnBackButtonPressed ();

		if(AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.Play();
			GamePlayUI.instance.gameplayBG.DOFade (1f,1f);
		}
		GamePlayUI.instance.ShowPowerPanel(0f);
		GamePlayUI.instance.ShowPauseButton();
		MatchIndicator.instance.StopHint();
		MatchIndicator.instance.StartHint();
	}

	void ShowVideo()
	{
	}
	#endregion



}
