/*
 * Runs a daily reward popup: the player taps one of nine boxes, a reward is drawn from a weighted
 * pool and granted, and the other boxes then reveal the remaining items. OnEnable unlocks
 * power-ups in PlayerPrefs from level progress, and OnBoxpressed reads those same flags to build
 * the pool. BoxAnimation shuffles the pool, takes its first entry as the reward, grants it, shows
 * the share buttons and starts OtherBoxAnim. Facebook and Twitter sharing share the isOtherShare
 * flag: the first successful share hides its own button, and the second one closes the window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using System.Collections.Generic;
using System;

public class DailyRewards : MonoBehaviour
{
    public Transform BoxContainer;
    public AudioClip bagTouch, bagOpen, bagZoom, rewardSound;
    /// <summary>
    /// isBoxPressed is set on the first tap and not cleared in this class, so only one box opens
    /// per instance. isOtherShare turns true after the first successful share on either network.
    /// </summary>
    bool isBoxPressed, isOtherShare;
    /// <summary>
    /// Reward pool built by OnBoxpressed and shuffled by BoxAnimation; index 0 is the granted
    /// reward, and OtherBoxAnim reads it too.
    /// </summary>
    List<GameRewardType> lstShuffle;
    /// <summary>
    /// Assigned in EnableShareButton, which is also what shows the share buttons, so it is set
    /// before any share callback reads it.
    /// </summary>
    RectTransform ButtonContainer;
    private bool isLoginCalled = false;
    /// <summary>
    /// Per-network share state: 0 untouched, 1 dialog opened, 2 share confirmed; OnDisable logs a
    /// record for any network left at 1.
    /// </summary>
    private int facebooksharestatus = 0, twittersharestatus = 0;
    private bool isFacebookShareSuccessfully;
    private bool isTwitterShareSuccessfully;
    public GameObject handParent;
    RectTransform powerbg;
	private bool isShareClicked = false;
	void OnEnable()
	{
		// Removed again in OnDisable, so re-enabling the popup does not stack handlers on the
		// static event.
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
		// Only the statuses restart on each enable; the success flags and isOtherShare keep their
		// values.
		facebooksharestatus = 0;
		twittersharestatus = 0;

		// Each power flag is set when the current level equals a given level or the last unlocked
		// level is beyond it; e.g. Power_2 at CurrentLevel 19 or LastUnlokedLevel 20 or more.
		// Flags are only ever set to 1 here, never cleared.
		if (UserProfile.CurrentLevel == 19 || UserProfile.LastUnlokedLevel >= 20)
			PlayerPrefs.SetInt("Power_2_Status", 1);
        
		if (UserProfile.CurrentLevel == 17 || UserProfile.LastUnlokedLevel >= 18)
			PlayerPrefs.SetInt("Power_3_Status", 1);

		if (UserProfile.CurrentLevel == 11 || UserProfile.LastUnlokedLevel >= 12)
			PlayerPrefs.SetInt("Power_1_Status", 1);

		if (UserProfile.CurrentLevel == 15 || UserProfile.LastUnlokedLevel >= 16)
			PlayerPrefs.SetInt("Power_4_Status", 1);

		// Powers 6, 7 and 8 unlock together from level 8, with no current-level case.
		if (UserProfile.LastUnlokedLevel >= 8) {
			PlayerPrefs.SetInt ("Power_6_Status", 1);
			PlayerPrefs.SetInt ("Power_7_Status", 1);
			PlayerPrefs.SetInt ("Power_8_Status", 1);
		}
        
		// Stays hidden until EnableShareButton shows it once a reward has been granted.
		transform.Find("MainContent/Top-Panel/btn-close").gameObject.SetActive(false);

        // The key is written as soon as the hint shows, so the hand appears only on the first
        // enable even if no box is tapped.
        if (PlayerPrefs.GetInt("ShownDailyRewardsHelp", 0) == 0)
        {
            handParent.SetActive(true);
            handParent.GetComponent<Animator>().SetBool("HandClick", true);
            PlayerPrefs.SetInt("ShownDailyRewardsHelp", 1);
        }
        else
        {
            handParent.SetActive(false);
        }

    }

    void OnDisable()
	{
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;

		if (EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.CheckForTournamentPopup ();

		// Status 1 means a dialog opened without a confirmed share; such attempts are logged with
		// both flags false.
		if (twittersharestatus == 1) {
			DataBaseManager.Instance.InsertSharingData ("DailyReward", "Twitter", false, false);
		}
		if (facebooksharestatus == 1) {
			DataBaseManager.Instance.InsertSharingData ("DailyReward", "Facebook", false, false);
		}
    }

    public void OnClosePressed(Transform clickedButton)
    {
        InputController.Instance.DisableInput();
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
        // OnClose is called by name through Invoke, so renaming it breaks the close without a
        // compile error.
        Invoke("OnClose", 0.05f);
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

	void Start()
	{
        int currentDateTimeStamp = GameUIController.Instance.GetCurrentTimeStamp();
        int firstInstallTimeStamp = 0;
        // A missing or unparsable first-launch value leaves 0, and the day check is skipped.
        int.TryParse(PlayerPrefs.GetString("FirstLaunchTimeStamp", string.Empty), out firstInstallTimeStamp);
        if (firstInstallTimeStamp > 0)
        {
            // Elapsed seconds divided by 86400 and rounded up: 90000 s gives 1.04, so day 2;
            // exactly 86400 s gives day 1; a difference of 0 gives 0 and is skipped.
            int dayCounter = Mathf.CeilToInt(float.Parse((currentDateTimeStamp - firstInstallTimeStamp).ToString()) / 86400);
            if (dayCounter != 0)
            {
                string text = DayCalculation(dayCounter);
                if (text != string.Empty)
                {
                }
            }
        }
    }

    /// <summary>
    /// Maps a day count to a fixed label: days 1 to 10 each have their own, 11 to 30 fall into
    /// five-day buckets, and anything above 30 shares one; 0 or negative days return the empty
    /// string. For example, 12 gives the 11 to 15 label.
    /// </summary>
    string DayCalculation(int days)
    {
        string ret = string.Empty;

        switch (days)
        {
            case 1:
                ret = "User_Come_1st_Day_For_Daily_Reward";
                break;
            case 2:
                ret = "User_Come_2nd_Day_For_Daily_Reward";
                break;
            case 3:
                ret = "User_Come_3rd_Day_For_Daily_Reward";
                break;
            case 4:
                ret = "User_Come_4th_Day_For_Daily_Reward";
                break;
            case 5:
                ret = "User_Come_5th_Day_For_Daily_Reward";
                break;
            case 6:
                ret = "User_Come_6th_Day_For_Daily_Reward";
                break;
            case 7:
                ret = "User_Come_7th_Day_For_Daily_Reward";
                break;
            case 8:
                ret = "User_Come_8th_Day_For_Daily_Reward";
                break;
            case 9:
                ret = "User_Come_9th_Day_For_Daily_Reward";
                break;
            case 10:
                ret = "User_Come_10th_Day_For_Daily_Reward";
                break;
        }

        // Runs after the switch; days 1 to 10 match none of these ranges, so their switch label is
        // kept.
        if (days <= 15 && days >= 11)
            ret = "User_Come_From_11_To_15_Day_For_Daily_Reward";
        else if (days <= 20 && days >= 16)
            ret = "User_Come_From_16_To_20_Day_For_Daily_Reward";
        else if (days <= 25 && days >= 21)
            ret = "User_Come_From_21_To_25_Day_For_Daily_Reward";
        else if (days <= 30 && days >= 26)
            ret = "User_Come_From_26_To_30_Day_For_Daily_Reward";
        else if (days > 30)
            ret = "User_Come_More_Than_30_Day_For_Daily_Reward";
        return ret;
    }

	public void OnBoxpressed(Transform ClickedButton)
	{                
		// Only the first tap counts, because the flag is raised before anything else happens.
		if (!isBoxPressed)
		{
			isBoxPressed = true;

			if(handParent.activeInHierarchy)
			{
				handParent.SetActive(false);
			}

			// Builds the weighted pool, where duplicates raise an item's odds: always 4
			// InfiniteLife and 1 Coin, plus 2 each for unlocked Hammer, HorizontalStripe, Shuffle,
			// VerticalStripe and Rainbow, 1 MovesPlus and 4 Bomb. With every flag set the pool has
			// 20 entries, so InfiniteLife has 4 in 20; with none set it has 5.
			lstShuffle = new List<GameRewardType>();
			for (int i = 0; i < 4; i++)
				lstShuffle.Add(GameRewardType.InfiniteLife);

			if (PlayerPrefs.GetInt("Power_1_Status",0) == 1)
			{
				for (int i = 0; i < 2; i++)
					lstShuffle.Add(GameRewardType.Hammer);
			}

			if (PlayerPrefs.GetInt("Power_2_Status",0) == 1)
			{
				for (int i = 0; i < 2; i++)
					lstShuffle.Add(GameRewardType.HorizontalStripe);
			}

			if (PlayerPrefs.GetInt("Power_3_Status",0) == 1)
			{
				for (int i = 0; i < 2; i++)
					lstShuffle.Add(GameRewardType.Shuffle);
			}                

			if (PlayerPrefs.GetInt("Power_4_Status",0) == 1)
			{
				for (int i = 0; i <2; i++)
					lstShuffle.Add(GameRewardType.VerticalStripe);
			}

			if (PlayerPrefs.GetInt("Power_6_Status",0) == 1)
				lstShuffle.Add(GameRewardType.MovesPlus);

			if (PlayerPrefs.GetInt("Power_7_Status",0) == 1)
			{
				for (int i = 0; i <2; i++)
					lstShuffle.Add(GameRewardType.Rainbow);
			}

			if (PlayerPrefs.GetInt("Power_8_Status",0) == 1)
			{
				for (int i = 0; i <4; i++)
					lstShuffle.Add(GameRewardType.Bomb);
			}
            
            lstShuffle.Add(GameRewardType.Coin);
			if (ClickedButton != null)
			{
				InputController.Instance.DisableInput();
				// The box number is the part of the button name after the first hyphen, e.g. Box-3
				// gives 3, so the name must contain a hyphen; when the result equals the -1
				// fallback, no box opens.
				int BoxId = ExtentionMenthods.TryParseInt(ClickedButton.name.Split('-')[1], -1);
				if (BoxId != -1)
				{
					Transform Box = BoxContainer.Find("Box-" + BoxId);

                    Box.GetChild(0).gameObject.SetActive(true);
					transform.Find("MainContent/txt-TapGetReward").gameObject.SetActive(false);
                    Transform lightParticle = ParticleSpawner.ParticlePool.Spawn("daily_reward_open", Box);
                    lightParticle.localPosition = new Vector3(0, -0, -3);

                    // Input disabled above stays off until the end of BoxAnimation.
                    StartCoroutine(BoxAnimation(BoxId));
				}
			}

		}
	}

	private void PlayBoxZoomSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            ExtentionMenthods.audioSource(transform).PlayOneShot(bagZoom);
        }

    }

	/// <summary>
	/// Timeline from the tap: shake, then 0.35 s later the drawn item appears; the grant follows at
	/// 1.25 s, share buttons at 2.25 s, the other boxes at 2.75 s and input at 4.55 s. OtherBoxAnim
	/// needs about 1.2 s for its 8 boxes at 0.15 s each, so input returns after it ends.
	/// </summary>
	IEnumerator BoxAnimation (int boxId)
	{
        if (AudioManager.isSoundEnabled)
        {
			ExtentionMenthods.audioSource(transform).PlayOneShot(rewardSound);
        }

		BoxContainer.DOShakePosition(0.3f,new Vector3(30,30,0), 50, 90, false, true);

        yield return new WaitForSeconds(0.35f);

        powerbg = BoxContainer.Find("powerbg").GetComponent<RectTransform>();

        // Shuffles in place; whatever lands at index 0 is the reward.
        lstShuffle = ShuffleGenericList<GameRewardType>(lstShuffle);

        // The first daily reward on the device is always InfiniteLife; the key is written before
        // the grant.
        if (!PlayerPrefs.HasKey("FirstDailyReward"))
        {
            PlayerPrefs.SetInt("FirstDailyReward", 1);
            lstShuffle[0] = GameRewardType.InfiniteLife;
        }
		// powerbg needs a child named exactly like each GameRewardType value, because the enum
		// name is used to find the item image that is moved onto the opened box.
		powerbg.Find(lstShuffle[0].ToString()).transform.position = BoxContainer.Find("Box-"+boxId).transform.position;
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.isFromLevelComplete)
			powerbg.Find(lstShuffle[0].ToString()).gameObject.SetActive(true);
		else
			powerbg.Find(lstShuffle[0].ToString()).gameObject.SetActive(true);

		RectTransform BGRay = powerbg.Find("daily_reward_rays").GetComponent<RectTransform>();
		BGRay.transform.position = BoxContainer.Find("Box-"+boxId).transform.position;
        BGRay.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.40f);

        yield return new WaitForSeconds(0.5f);

		// Coming from a completed level, 10 coins are granted in place of the drawn item, and the
		// flag is cleared so the next opening grants normally.
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.isFromLevelComplete) {
			EpisodeScreenManager.instance.isFromLevelComplete = false;
			UserProfile.AddCoins (10, true, "Free");
		} else {
			if (lstShuffle.Count > 0)
			{
				// Quantity is 10 for Coin and 1 for every other item.
				int actualRewardQuantity = 1;
				if (lstShuffle [0] == GameRewardType.InfiniteLife) {
					actualRewardQuantity = 1;
				} else if (lstShuffle [0] == GameRewardType.Coin) {
					actualRewardQuantity = 10;
				}

				UserProfile.instance.UpdateCollectedRewards (lstShuffle [0], actualRewardQuantity, true);
				DailyRewardManager.Instance.DailyRewardCollected ();
			}
		}

		// EnableShareButton is called by name, 1 s after the grant.
		Invoke ("EnableShareButton", 1);
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (OtherBoxAnim (boxId, powerbg));
        yield return new WaitForSeconds(1.8f);
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Shows the bottom panel with both share buttons, slides the close button to y -50 over 0.5 s
	/// and replays the panel's DOTween animation with id 1. The Facebook coin badge ends up hidden
	/// in every case.
	/// </summary>
	void EnableShareButton()
	{        
		ButtonContainer = transform.Find("MainContent/Bottom-Panel").GetComponent<RectTransform>();
		ButtonContainer.gameObject.SetActive(true);

		RectTransform ShareButtonContainer = transform.Find("MainContent/Top-Panel/btn-close").GetComponent<RectTransform>();
		ShareButtonContainer.gameObject.SetActive(true);
		ShareButtonContainer.DOAnchorPosY(-50, 0.5f).SetEase(Ease.Linear);
		ButtonContainer.Find("btn-TW-share").gameObject.SetActive(true);
		ButtonContainer.Find("btn-FB-share").gameObject.SetActive(true);
		ButtonContainer.GetComponent<DOTweenAnimation>().DORestartById("1");
        
		if (PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 1)
		{
			ButtonContainer.Find("btn-FB-share/container/img-coin").gameObject.SetActive(false);
		}

		ButtonContainer.Find("btn-FB-share/container/img-coin").gameObject.SetActive(false);

		// isDailyRewardTwitterShare is set after the first confirmed tweet pays its 10 coins, so
		// from then on the Twitter badge stays hidden.
		if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 1 && ButtonContainer.Find("btn-TW-share") != null)
		{
			ButtonContainer.Find("btn-TW-share/container/img-coin").gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Opens every box except boxId, 0.15 s apart, placing powerbg child i on box i. Once child i
    /// is the reward's image, each later box shows the next child instead until the skip at boxId
    /// resets the shift; at box 9 a shifted pick wraps to child boxId. For boxId 2 and reward child
    /// 7, boxes 7, 8 and 9 show children 8, 9 and 2, so the reward image is never reused and no
    /// child appears twice.
    /// </summary>
    IEnumerator OtherBoxAnim(int boxId, RectTransform Powerbg)
    {
        bool isSameGift = false;
		RectTransform powerImg = null;
		for (int i = 1; i < 10; i++)
        {
            if (i != boxId)
            {
                Transform box = BoxContainer.Find("Box-" + i);
                Transform blastParticle = ParticleSpawner.ParticlePool.Spawn("daily_reward_option", box);
                blastParticle.localPosition = new Vector3(0, 0, -5);

                yield return new WaitForSeconds(0.15f);

				if (AudioManager.isSoundEnabled)
                {
					ExtentionMenthods.audioSource (transform).PlayOneShot(bagOpen);
                }

                box.GetChild(0).gameObject.SetActive(true);

				powerImg = Powerbg.GetChild(i).GetComponent<RectTransform>();

				if (lstShuffle [0].ToString () == powerImg.name) {
					isSameGift = true;
				}

				// With boxId 5 and reward child 3, boxes 3 and 4 show children 4 and 5, and after
				// the reset boxes 6 to 9 show their own children.
				if (isSameGift) {
					if (i + 1 > 9) {
						powerImg = Powerbg.GetChild (boxId).GetComponent<RectTransform> ();
					} else {
						powerImg = Powerbg.GetChild (i + 1).GetComponent<RectTransform> ();
					}
				}
                
                Vector3 pos = box.position;

                powerImg.position = new Vector3(pos.x, pos.y - 0.2f, pos.z);
                // On these other boxes, InfiniteLife and Coin images hide their first child, and
                // InfiniteLife also moves its second child up by 0.075 units.
                if (powerImg.name == "InfiniteLife")
                {
                    powerImg.GetChild(0).gameObject.SetActive(false);
                    Transform arrow = powerImg.GetChild(1);
                    arrow.position = new Vector3(arrow.position.x, arrow.position.y + 0.075f, arrow.position.z);
                }
                else if (powerImg.name == "Coin")
                {
                    powerImg.GetChild(0).gameObject.SetActive(false);
                }

                powerImg.gameObject.SetActive(true);
            }
            else
            {
                isSameGift = false;
            }
        }
        yield return null;
    }

	/// <summary>
	/// Re-enables input, notifies the window transition when one is attached, then pops the UI
	/// stack.
	/// </summary>
	void DespawnWindow()
    {
        InputController.Instance.EnableInput();
		if (GetComponent<WindowTransition>() != null)
			ExtentionMenthods.OnWindowDepawned(gameObject);
		StackManager.Instance.OnBackButtonPressed (true);
    }
    
    #region Sharing
	public void OnFbShareClick(GameObject button)
	{
		if (InputController.canInput)
		{
			// Input is blocked for 0.5 s after a tap that passed the canInput check, and FBShare
			// runs by name after the same delay.
			InputController.Instance.DisableInputForDelay(.5f);

			UIAudioController.Instance.OnButtonTap(button.transform, ButtonTypes.blue_button_type_fconnect, true);

			Invoke("FBShare", 0.5f);
		}
	}

	void FBShare()
	{
		// When offline, opens the connection screen with isConnectionCalled false and stops.
		if (!UserProfile.instance.isInternetAvailable()) {
			GameObject window = StackManager.Instance.SpawnUIScreen ("Facebook-Connection", false, 0.5f, true);
			window.GetComponent<LoginToFacebook> ().isConnectionCalled = false;
			return;
		}

		isShareClicked = true;
		if (FacebookManager.Instance.isUserLoggedIn())
		{			
			ShareDialogCalled ();
		}
		else
		{
			// Lets OnLoginCompleted react only to a login started from here, since the static
			// event fires for any login.
			isLoginCalled = true;
			PlayerPrefs.SetInt("FBLoginScreenValue", 1);
			StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
		}
	}

	void ShareDialogCalled()
	{
		if (FacebookManager.Instance.isUserLoggedIn())
		{
			// Set before the dialog opens; OnShareCompleted raises it to 2 on success, and
			// otherwise OnDisable logs the attempt.
			facebooksharestatus = 1;
			string imageName = FacebookManager.Instance.FBBanner_Path + "daily_reward_banner_" + 0 + ".jpg";			
			string title = LocaleManager.Instance.GetTextFromID ("txtFbDailyRewardTitle");
			string description = LocaleManager.Instance.GetTextFromID ("txtFbDailyRewardMsg");

			FacebookManager.Instance.ShareMessage(title, description,FacebookManager.Instance.FBStoreLink, imageName, OnShareCompleted);
		}
	}

	/// <summary>
	/// ShareDialogCalled is invoked 1 s later whatever the outcome; it checks the login again, so a
	/// failed login opens no dialog. On success the top screen on the stack is popped first.
	/// </summary>
	void OnLoginCompleted(bool isSuccess)
	{
		if (isLoginCalled)
		{
			if (isSuccess)
			{				
				StackManager.Instance.OnBackButtonPressed(true);	

				if (PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 1)
				{
					ButtonContainer.Find("btn-FB-share/container/img-coin").gameObject.SetActive(false);
				}
			}

			PlayerPrefs.SetInt("FBLoginScreenValue", 0);

			Invoke("ShareDialogCalled", 1.0f);
			isLoginCalled = false;
		}
	}

	void OnShareCompleted(bool isDone)
	{
		// Only the first confirmed Facebook share per instance counts, since
		// isFacebookShareSuccessfully is not reset on enable.
		if (isDone && !isFacebookShareSuccessfully)
		{			                        
            isFacebookShareSuccessfully = true;
			FlurryController.Instance.LogFlurryEvent("Social", "2_Facebook_Share", "Mega_Bonus", "Facebook;Flurry;GameAnalytics;GoogleAnalytics;Firebase;Amazon");

			// If a Twitter share already succeeded, the popup closes; otherwise only the Facebook
			// button hides, and the next success on either network closes it.
			if (isOtherShare)
			{
				StackManager.Instance.OnBackButtonPressed(true);
			}
			else
			{
				ButtonContainer.Find("btn-FB-share").gameObject.SetActive(false);                
				isOtherShare = true;
			}
			facebooksharestatus = 2;
			DataBaseManager.Instance.InsertSharingData ("DailyReward", "Facebook", false, true);

		}
	}

	public void OnTwShareClick(GameObject button)
	{
		if (InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay(.5f);

			UIAudioController.Instance.OnButtonTap(button.transform, ButtonTypes.blue_button_type_fconnect, true);

			Invoke("TwShare", .5f);
		}
	}
		
	void TwShare()
	{
		if (UserProfile.instance.isInternetAvailable()) {
			// When not logged in, logs in first and posts only if the callback reports success; a
			// failed login does nothing further.
			if (!FacebookManager.Instance.twitterInstance.isUserLoggin ()) {
				FacebookManager.Instance.twitterInstance.Login (delegate(bool IsUserLogedIn) {
					if (IsUserLogedIn) {
						OnSuccessfullyTwittwePost ();
					}
				});
			} else {		
				OnSuccessfullyTwittwePost ();
			}
		}
		else
		{			
			StackManager.Instance.ShowMessage ("txt_error", "msg_internet", false);
		}
	}

	void OnSuccessfullyTwittwePost()
	{
		twittersharestatus = 1;
		string msgKey = "txtTwDrMsg1";
		// The tweet text is the localized message, a space and the store link.
		string msg = LocaleManager.Instance.GetTextFromID (msgKey) + " " + FacebookManager.Instance.TWStoreLink;
		FacebookManager.Instance.twitterInstance.PostDialog (msg, delegate(bool isShare) {
			if (isShare && !isTwitterShareSuccessfully) {
				isTwitterShareSuccessfully = true;
				twittersharestatus = 2;
				// The 10 coins and the sharing record with both flags true are given only once per
				// device, keyed by isDailyRewardTwitterShare; later successes only hide the button
				// or close the popup.
				if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 0) {
					UserProfile.AddCoins (10, true, "Free");
					DataBaseManager.Instance.InsertSharingData ("DailyReward", "Twitter", true, true);
				}
				PlayerPrefs.SetInt("isDailyRewardTwitterShare", 1);
				if (isOtherShare) {
					StackManager.Instance.OnBackButtonPressed (true);
				}
				isOtherShare = true;
				ButtonContainer.Find ("btn-TW-share").gameObject.SetActive (false);
			}
		});
	}
    #endregion

    /// <summary>
    /// Shuffles the list in place and returns the same list. Walking n from the last index down to
    /// 0, it swaps position n with a random index from n to the end; for 3 items, n=2 picks k from
    /// 2 to 2, n=1 from 1 to 2 and n=0 from 0 to 2. A new System.Random is created on each call.
    /// </summary>
    private List<T> ShuffleGenericList<T> (List<T> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;
        T value;

        while (n >= 1)
        {
            n--;
            int k = rng.Next(n, list.Count);
            value = list[k];
            list[k] = list[n];
            list[n] = value;
        }

        return list;
    }
}
