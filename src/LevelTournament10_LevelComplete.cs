/*
 * Runs the level-complete screen for a tournament level. Awake binds the canvas camera and finds
 * the active-star children, and Start adds the screen once to StackManager's prespawned list. Each
 * OnEnable resets flags, blocks input briefly, grants a life, starts UpdateLevelData, shows only
 * the matching objective icon, and may unlock the next tournament level. The Next and Close
 * buttons both leave through OnClose after 0.5 s; Next also chooses the level to play next.
 * OnDisable stops the star coroutines, despawns fireworks, unlocks orientation and moves the
 * content off screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;

public class LevelTournament10_LevelComplete : MonoBehaviour, INavigationController
{
	public Text levelTitle;
	public Transform star1;
	public Transform star2;
	public Transform star3;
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
	/// Copied from UserProfile.CurrentLevel on each enable and used in the share message text.
	/// </summary>
	int GetCurrentLevel = 1;

	/// <summary>
	/// When null, StarAnimationnew skips the stars and UpdateLevelData leaves the score showing
	/// "0".
	/// </summary>
	public static LevelData levData = null;

	public static bool pressedNext = false;

	int CurrentScoreToUpdate;
	bool EnableScoreAnimation;
	float ScoreAnimationDuration;
	bool isShareButtonClick;
    bool LevelUpdated = false;

	GameObject gameplayFireworks;
		


	//rate us popup
	List<int> RateUsPopupFrequency;
	List<int> RateUsButtonFrequency;
	List<int> FacebookPopupFrequency;

	int facebooksharestatus = 0;//0- default, 1- facebook share button clicked, 2- facebook share success

	/// <summary>
	/// Every button handler checks this flag, and OnDisable clears it, so presses are ignored while
	/// the screen is not ready.
	/// </summary>
	bool isLoadAllDetails = false;

	/// <summary>
	/// Static: Next sets it true, while Close sets it false only when an EpisodeScreenManager
	/// exists.
	/// </summary>
	public static bool playLevelWithoutEpisode = false;
	void Awake () {
        this.GetComponent<Canvas>().worldCamera = GameUIController.Instance.UICamera;
		starparticle1 = star1.Find ("star-active");
		starparticle2 = star2.Find ("star-active");
		starparticle3 = star3.Find ("star-active");
	}
	// Use this for initialization
	void Start ()
	{
		PrespawedScreen prespawedScreen = new PrespawedScreen (gameObject, false);
		// The entry is added only when the list holds no equal entry, so reruns of Start do not
		// register the screen twice.
		if (!StackManager.Instance.prespawedScreens.Contains (prespawedScreen))
		{
			StackManager.Instance.prespawedScreens.Add (prespawedScreen);
		}
	}
	
	bool disableStartCalled = false;
	void OnEnable () {

		// Cleared on each show so DespawnFireWorks can return this showing's fireworks to the
		// pool.
		fireworksDespawned = false;
		gameplayFireworks = GameObject.Find("FireworksLevelComplete");
		pressedNext = false;
		if (EpisodeScreenManager.instance != null) {
			EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
			EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
		}

		disableStartCalled = false;
		GamePlayUI.instance.HasWatchedVideoInRescue = false;
		InputController.Instance.DisableInput ();
		isLoadAllDetails = false;
		GetCurrentLevel = UserProfile.CurrentLevel;
		isLoadAllDetails = true;

		InputController.Instance.DisableInputForDelay (0.5f);
		GamePlayUI.instance.gameplayBG.Stop ();

		LifeController.Instance.AddLife (1,false);
		LifeController.Instance.RefreshTimerData ();
		// The coroutine's first step runs at once, setting "0" and writing level data before the
		// formatted score below is assigned.
		StartCoroutine ("UpdateLevelData");

		foreach(Transform child in displayGameplayMode)
		{
			child.gameObject.SetActive (false);
		}

		// The child name is built from the objective's integer value: a value of 2 shows
		// "objective-2".
		displayGameplayMode.Find ("objective-"+(int)GamePlayUI.instance.thisLevelObjective).gameObject.SetActive (true);

		if (EpisodeScreenManager.instance != null) {
			// Unlocking happens only when the player is on the last unlocked level and it is not
			// the final one. With 10 total levels, finishing level 10 unlocks nothing. The new
			// progress value is then saved.
			if (UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel && UserProfile.CurrentLevel < LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels) {
				EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
				LevelTournamentManager.Instance.CurrentLevelProgress += 1;
				UserProfile.SetThemeLastUnlokedLevel (LevelTournamentManager.Instance.CurrentLevelProgress);
			}
		}
		Invoke ("SetUnlockOrientation", 1f);

		// "##,#" with the invariant culture groups thousands: 12345 becomes "12,345", and 0
		// becomes an empty string. After 0.1 s, UpdateLevelData may replace it with the ungrouped
		// number.
		ScoreText.text = GameProcess.instance.TotalLevelScore.ToString("##,#",CultureInfo.InvariantCulture);
		
	}



	/// <summary>
	/// Star 1 appears after 0.5 s, star 2 appears 0.4 s later when LevelStar is 2 or 3, and star 3
	/// appears only at 3. After a further 0.7 s the looping background music starts if enabled, and
	/// the fireworks are despawned. For 2 stars: 0.5 s, 0.9 s, then music at 1.6 s.
	/// </summary>
	IEnumerator StarAnimationnew()
	{
		if(levData != null)
		{
			yield return new WaitForSeconds (0.5f);
			
			star1.Find ("starParticle").gameObject.SetActive (true);
			StartCoroutine("diableStarParticle1");
			transform.audio_playOneShot(star1Sound);

			if (levData.LevelStar <= 3 && levData.LevelStar > 1) 
			{
				yield return new WaitForSeconds (0.4f);
				
				star2.Find ("starParticle").gameObject.SetActive (true);
				StartCoroutine("diableStarParticle2");
				transform.audio_playOneShot(star2Sound);
			}
			if (levData.LevelStar == 3) 
			{
				yield return new WaitForSeconds (0.4f);
				
				star3.Find ("starParticle").gameObject.SetActive (true);
				StartCoroutine("diableStarParticle3");
				transform.audio_playOneShot(star3Sound);
			}
		}
		yield return new WaitForSeconds (0.7f);

		if(AudioManager.isMusicEnabled) {
			transform.audioSource().loop = true;
			transform.audioSource().clip = bgsound;
			transform.audioSource().Play ();
		}

		DespawnFireWorks();


	}

	bool fireworksDespawned = false;
	/// <summary>
	/// The flag keeps the calls from StarAnimationnew and OnDisable from despawning the same
	/// fireworks twice in one showing. The object goes back to the pool and under the pool root.
	/// </summary>
	public void DespawnFireWorks()
	{
		if(gameplayFireworks!=null && !fireworksDespawned)
		{
			fireworksDespawned = true;
			Transform instance = gameplayFireworks.transform;
			ParticleSpawner.ParticlePool.Despawn(instance, 0f);
			instance.SetParent(ParticleSpawner.PartiplePoolRoot);
		}
	}

	void SetUnlockOrientation()
	{

		GamePlayUI.instance.isPowerInUse = false;

	} 

	public void SetTitleText()
	{

		if (GameProcess.instance.isHighScore)
		{
			ScoreTitleText.setTextWithID ("txt_newbest");
		}
		else
		{
			ScoreTitleText.setTextWithID ("txt_score");
		}
      
		// Besides the title, this saves levData to the profile under the special theme currently
		// running.
		UserProfile.instance.UpdateLevelData (levData, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
	}
	
	public IEnumerator UpdateLevelData() {
		ScoreText.text = "0";
		SetTitleText ();
		yield return new WaitForSeconds (0.1f);
		if (levData != null) 
		{
			ScoreText.text = GameProcess.instance.TotalLevelScore.ToString ();
		}
	}
	void resetStarRotation()
	{

	}
	
	string GetCurrentTimeStamp() {
		// Encodes the UnbiasedTime clock value with DateTime.ToBinary, as a decimal string.
		return UnbiasedTime.Instance.Now().ToBinary().ToString();
	}

	public void OnNextButtonPressed(Transform clickedButton) {

		if(InputController.canInput && isLoadAllDetails) {
			InputController.Instance.DisableInputForDelay (0.5f);
			playLevelWithoutEpisode = true;
			if (EpisodeScreenManager.instance != null) {
				// While progress is within the tournament, the current level becomes the progress
				// level, so the next play starts the newly unlocked level.
				if (LevelTournamentManager.Instance.CurrentLevelProgress <= LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels) {
					EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
					UserProfile.SetCurrentLevel (LevelTournamentManager.Instance.CurrentLevelProgress);
				}
				else
				{
					EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
					if(UserProfile.LastUnlokedLevel < 5)
					{
						EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
					}
				}
			} else {
				// Without an episode manager, the LaunchBoost preference is set to 1 if it was 0.
				if (PlayerPrefs.GetInt ("LaunchBoost") == 0) {
					PlayerPrefs.SetInt ("LaunchBoost", 1);
				}
			}
			pressedNext = true;
			UIAudioController.Instance.OnButtonTap (clickedButton, ButtonTypes.Green_button_type_1,true);
			Invoke ("OnClose", 0.5f);
		}
	}
	public void OnShareButtonPressed(Button clickedButton) {
		if(InputController.canInput && isLoadAllDetails) {
			InputController.Instance.DisableInputForDelay (0.5f);
			UIAudioController.Instance.OnButtonTap (clickedButton, ButtonTypes.blue_button_type_1,true);
			Invoke ("ShareButtonClickCalled", 0.5f);
		}
	}
	void ShareButtonClickCalled()
	{
		// When offline, the connection screen is shown with isConnectionCalled reset, and nothing
		// is shared.
		if (!UserProfile.instance.isInternetAvailable ()) {
			GameObject obj = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f,true);
			obj.GetComponent<LoginToFacebook> ().isConnectionCalled = false;
			return;
		}

		// Kept true when the login screen is shown, so a successful OnLoginCompleted can open the
		// share dialog 0.5 s later.
		isShareButtonClick = true;
		if (FacebookManager.Instance.isUserLoggedIn ()) {
			ShareDialogCalled ();
		} else {
			StackManager.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f,true);			
		}
	}
	void OnLoginCompleted(bool isSuccess)
	{
		if (isSuccess && isShareButtonClick) {
			Invoke("ShareDialogCalled",0.5f);	
		}
		// Cleared after any login result, so a later login does not share by itself.
		isShareButtonClick = false;
	}
	void ShareDialogCalled()
	{
		if (FacebookManager.Instance.isUserLoggedIn()) {
			facebooksharestatus = 1;
			// Random.Range with integers excludes the maximum, so the banner index is 1, 2 or 3.
			int bannerIndex = UnityEngine.Random.Range(1,4);
			string bannerPath = FacebookManager.Instance.FBBanner_Path + "level_completed_banner_" + bannerIndex + ".jpg";
			FacebookManager.Instance.ShareMessage("Level "+GetCurrentLevel+" Completed","I've completed Level "+GetCurrentLevel+ " in "+Constants.GameName+" by RV AppStudios!",FacebookManager.Instance.FBStoreLink,bannerPath,OnShareCompleted);
		}
	}
	void OnShareCompleted(bool isDone)
	{
		// Only a successful share sets status 2 and records the share in the database.
		if (isDone) {
			facebooksharestatus = 2;
			DataBaseManager.Instance.InsertSharingData("LevelComplete","Facebook",false,true);
		}
	}



	public bool OnBackButton ()
	{
		// Always returns true and takes no other action.
		return true;

	}
	public void OnCloseButtonPressed(Transform clickedButton){
		if(InputController.canInput && isLoadAllDetails) {
			if (EpisodeScreenManager.instance != null) {
				playLevelWithoutEpisode = false;
			}
			InputController.Instance.DisableInputForDelay (0.5f);
			UIAudioController.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button,true);
			Invoke ("OnClose", 0.5f);
		}
	}
	void OnClose ()
	{
		StackManager.Instance.OnBackButtonPressed (true);
	}

	void OnDisable ()
	{
		DespawnFireWorks();
		isLoadAllDetails = false;
		StopCoroutine ("StarAnimationnew");
		StopCoroutine ("diableStarParticle1");
		StopCoroutine ("diableStarParticle2");
		StopCoroutine ("diableStarParticle3");
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.ShowPauseButton ();
		}
		OrientationDetector.Instance.UnlockOrientation (true);

		// Parks the main content at (-800, 1500) while the screen is hidden.
		RectTransform outcontent = (RectTransform)transform.Find("LevelComplete-Content/MainContent");
		outcontent.anchoredPosition = new Vector2 (-800f, 1500f);
	}
}
