/*
 * Runs the popup shown when a new episode unlocks. On enable it locks input for a second, pauses
 * the background music while an unlock sound plays, and shows the Facebook and Twitter share
 * buttons only when those services are available. After 0.3 seconds it fills the headline with the
 * unlocked episode's text. Sharing needs internet access and a login; a Facebook login finished
 * from the spawned connection screen resumes the share through the OnLoginCompleted event. The
 * isOtherShare flag and the two share-status fields tie the share paths together, so the second
 * completed share closes the screen and OnDisable logs any share left unfinished.
 */
using UnityEngine;
using DG.Tweening;
using Facebook.MiniJSON;
using UnityEngine.UI;
using LannoLin.Controllers;

public class EpisodeUnlock : MonoBehaviour
{

    private Image thisCanvasGroup;
    public int episodeToUnlock;
    public AudioClip episodeUnlockSound;
    int bannerNumber = 1;
    void Start()
    {
    }

    void OnEnable()
    {
        // Blocks taps for one second so the popup cannot be dismissed while it is still appearing.
        InputController.Instance.DisableInputForDelay(1f);
        // Removed again in OnDisable, so a login event can only reach this popup while it is
        // active.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        // Invoke looks the method up by its string name, so renaming AfterFadeInAlpha without
        // changing this string stops the headline from being set.
        Invoke("AfterFadeInAlpha", .3f);

        // Music resumes after exactly the clip length; a 2.5 second clip resumes background music
        // at 2.5 seconds.
        UIAudioController.Instance.UIBGSound.Pause();
        transform.audio_playOneShot(episodeUnlockSound);
        Invoke("StartBGSound", episodeUnlockSound.length);
        // Both buttons are found by hierarchy path, so renaming or moving these objects in the
        // prefab breaks every share path below.
        TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
        FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;
        if (Constants.isFacebookAvaiable)
        {
            // The coin icon advertises the one-time Twitter reward, so it is hidden once that
            // reward has been claimed.
            if (PlayerPrefs.GetInt("isEpisodeUnlockTwitterShare", 0) == 1)
            {
                if (TW_Share.transform.Find("container/img-coin") != null)
                    TW_Share.transform.Find("container/img-coin").gameObject.SetActive(false);
            }
            FB_Share.SetActive(true);
            if (FacebookManager.Instance.isTwitterAvaiable)
            {
                TW_Share.SetActive(true);
            }
            else
            {
                TW_Share.SetActive(false);
                // With no Twitter button there is no second share to wait for, so a single
                // completed Facebook share closes the screen.
                isOtherShare = true;
            }
        }
        else
        {
            FB_Share.SetActive(false);
            TW_Share.SetActive(false);
            // Without Facebook neither share button is shown, and the great button is the only way
            // to continue.
            transform.Find("MainContent/Bottom-Panel/btn-great").gameObject.SetActive(true);
        }
		// Reset on every enable so statuses from an earlier showing are not logged again in
		// OnDisable.
		twittersharestatus = 0;
		facebooksharestatus = 0;
        UserProfile.instance.UpdateCurrentUserType();
        FlurryController.Instance.LogFlurryScreen("Episode_Unlocked");
    }
		
    void StartBGSound()
    {
        UIAudioController.Instance.UIBGSound.UnPause();
    }

    /// <summary>
    /// Get Called After FadeInAlpha completing
    /// </summary>
    void AfterFadeInAlpha()
    {
        // The episode is derived from the last unlocked level, not taken from the serialized
        // field, so any value set in the inspector is overwritten here.
        episodeToUnlock = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        bannerNumber = episodeToUnlock;
        // Episodes beyond the predefined count can lack localized text. An empty lookup falls back
        // to "Unlocked " plus the name from UpdateManager, which expects an entry with that
        // episode number.
        if(episodeToUnlock > UserProfile.instance.PredefinedEpisodes)
        {
            if(LocaleManager.Instance.GetTextFromID("txt_Episode_"+ episodeToUnlock + "_Unlocked") == string.Empty)
            {
                transform.Find("MainContent/girl-content/Text").GetComponent<Text>().text = "Unlocked " + UpdateManager.Instance.EpisodeDetails.Find(o => o.EpisodeNumber == episodeToUnlock).EpisodeName;
            }
            else
            {
                transform.Find("MainContent/girl-content/Text").GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID("txt_Episode_" + episodeToUnlock + "_Unlocked");
            }
        }
        else
        {
            transform.Find("MainContent/girl-content/Text").GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID("txt_Episode_" + episodeToUnlock + "_Unlocked");
        }
    }
    /// <summary>
    /// On great Button Pressed.
    /// </summary>
    public void OnGreatButtonPressed(Transform clickedButton)
    {
        // The 0.5 second input lock and delayed close let the tap sound and feedback play before
        // the screen is popped.
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnClose", 0.5F);
        }
    }

    /// <summary>
    /// On share Button clicked.
    /// </summary>
    public void OnshareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect);
            InputController.Instance.DisableInputForDelay(.5f);
            Invoke("OnshareButton", 0.5F);
        }
    }

    private void OnshareButton()
    {
        // Internet access is checked before login, so an offline user gets the error message
        // rather than the connection screen.
        if (!UserProfile.instance.isInternetAvailable())
        {
            StackManager.Instance.ShowMessage("txt_error", "msg_internet");
        }
        else if (FacebookManager.Instance.isUserLoggedIn())
        {
            ShareDialogCalled();
        }
        else
        {
            // The login result comes back through OnLoginCompleted, which continues the share.
            StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
        }
    }
		/// <summary>
		/// Becomes true once one share channel has finished or is unavailable; the next completed
		/// share then closes the screen.
		/// </summary>
		bool isOtherShare;
		GameObject TW_Share;
		GameObject FB_Share;
        void ShareDialogCalled()
        {
            if (FacebookManager.Instance.isUserLoggedIn())
            {
			// Status 1 means the dialog was opened; OnShareCompleted raises it to 2. A value still
			// at 1 in OnDisable is logged as an unfinished share.
			facebooksharestatus = 1;
                // The integer overload excludes the maximum, so this picks banner 1, 2 or 3.
                int RandomValue = Random.Range(1, 4);
                string BannerName = FacebookManager.Instance.FBBanner_Path + "level_completed_banner_" + RandomValue + ".jpg";

                FacebookManager.Instance.ShareMessage("Episode Unlocked!", "I've unlocked " + LocaleManager.Instance.GetTextFromID("txt_Episode_" + episodeToUnlock + "_Name") + " in " + Constants.GameName + "!", FacebookManager.Instance.FBStoreLink, BannerName, OnShareCompleted);
            }
        }

    /// <summary>
    /// Called When User Login Completed From FB.
    /// </summary>
    /// <param name="isSuccess"></param>
    void OnLoginCompleted(bool isSuccess)
    {
        if (isSuccess)
        {
            // Pops the connection screen first, then waits a second before opening the dialog over
            // this popup.
            StackManager.Instance.OnBackButtonPressed(true);
            Invoke("ShareDialogCalled", 1f);
        }
    }
		int facebooksharestatus = 0;
		int twittersharestatus = 0;
    /// <summary>
    /// Share Complited Callback
    /// </summary>
    /// <param name="isDone"></param>
    void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
			// If the other share is already done, this one closes the screen. Otherwise it only
			// marks itself done and hides its own button.
			if (isOtherShare) {
				OnClose ();
			}
			isOtherShare = true;
			FB_Share.SetActive (false);
			facebooksharestatus = 2;
            // The Twitter path passes true as the third argument only when it grants coins;
            // Facebook shares always pass false.
            DataBaseManager.Instance.InsertSharingData("EpisodeUnlock", "Facebook", false, true);
        }
    }
		public void OnTwShareClick(GameObject button)
		{
			if (InputController.canInput) {
				InputController.Instance.DisableInputForDelay (.5f);
				UIAudioController.Instance.OnButtonTap (button.transform, ButtonTypes.blue_button_type_1);
				Invoke ("TwShare", .5f);
			}
		}
		void TwShare()
		{
			if (UserProfile.instance.isInternetAvailable ()) {
				if (!FacebookManager.Instance.twitterInstance.isUserLoggin ()) {
					// The post is attempted only if the login callback reports success; a failed
					// login leaves the status at 0.
					FacebookManager.Instance.twitterInstance.Login ((x) => {
						if(x) {
							OnSuccessfullyTwittwePost ();
						}
					});
				} else {
					OnSuccessfullyTwittwePost ();
				}
			} else {
				StackManager.Instance.ShowMessage ("txt_error", "msg_internet");
			}
		}
		void OnSuccessfullyTwittwePost()
		{
			twittersharestatus = 1;
			// This value is read again inside the post callback before it is incremented, so this
			// first read does not feed the rotation.
			int Getid = PlayerPrefs.GetInt ("isEpisodeUnlockTwitterShareId", 1);
			string SELECTED_TWEET_TEXT_ID = "txtTwEuMsg1";
			string GetCaption = LocaleManager.Instance.GetTextFromID (SELECTED_TWEET_TEXT_ID) + "";
			// Only the English locale fills the ### placeholder with the episode name; other
			// locales post the text as it is.
			if (LocaleManager.Instance.currentLocale.languageLocale == "EN") {
				GetCaption = LocaleManager.Instance.GetFormattedTextFromID (SELECTED_TWEET_TEXT_ID, new TextFormation ("###", LocaleManager.Instance.GetTextFromID ("txt_Episode_" + episodeToUnlock + "_Name")));
			}

				FacebookManager.Instance.twitterInstance.PostDialog (GetCaption + " " + FacebookManager.Instance.TWStoreLink, (x) => {
					if (x) {
						twittersharestatus = 2;
						// The flag is set after the first successful tweet, so the 5 coins are
						// granted once for as long as PlayerPrefs keeps it.
						if (PlayerPrefs.GetInt ("isEpisodeUnlockTwitterShare", 0) == 0) {
							UserProfile.AddCoins (5, true, "Free");
							DataBaseManager.Instance.InsertSharingData ("EpisodeUnlock", "Twitter", true, true);

						} else {
							DataBaseManager.Instance.InsertSharingData ("EpisodeUnlock", "Twitter", false, true);
						}
						PlayerPrefs.SetInt ("isEpisodeUnlockTwitterShare", 1);
						// Rotates the stored id through 1, 2, 3; a stored 3 becomes 4 and wraps
						// back to 1.
						Getid = PlayerPrefs.GetInt ("isEpisodeUnlockTwitterShareId", 1);
						Getid++;
						if (Getid > 3) {
							Getid = 1;
						}
						PlayerPrefs.SetInt ("isEpisodeUnlockTwitterShareId", Getid);
						if (isOtherShare) {
							OnClose ();
						}
						isOtherShare = true;
						TW_Share.SetActive (false);
					}
				});

		}
					
					/// <summary>
					/// On Close Button Pressed.
					/// </summary>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.None);
            InputController.Instance.DisableInputForDelay(.5f);
            Invoke("OnClose", 0.5F);
        }
    }

    /// <summary>
    /// On Close
    /// </summary>
    void OnClose()
    {
        // When a Facebook connection screen sits on top, it is popped first so that the second pop
        // removes this popup.
        if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name.Contains("Facebook-Connection"))
        {
            StackManager.Instance.OnBackButtonPressed(true);
        }
        StackManager.Instance.OnBackButtonPressed(true);
    }

		void OnDisable()
		{
			FacebookManager.OnLoginCompleted -= OnLoginCompleted;
			// Lets the episode screen continue its flow once this popup goes away, whichever
			// button closed it.
			EpisodeScreenManager.instance.AfterUnlockAnimation();
			// Resets the volume to 1 whatever it was before.
			UIAudioController.Instance.UIBGSound.volume = 1;
			// A status of 1 means a dialog was opened but never reported success, so the share is
			// logged with both flags false.
			if (twittersharestatus == 1) {
				DataBaseManager.Instance.InsertSharingData ("EpisodeUnlock", "Twitter", false,false);
			}
			if (facebooksharestatus == 1) {
				DataBaseManager.Instance.InsertSharingData ("EpisodeUnlock", "Facebook", false,false);
			}
		}
}
