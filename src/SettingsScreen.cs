/*
 * Drives a settings panel: on enable it subscribes to locale, Facebook, game-services and
 * account-login events, fills in the flag, version and player id text, and sets the button states,
 * and on disable it removes the same handlers. Most button handlers follow one pattern: they check
 * InputController.canInput, block input for half a second, play a tap sound and then use Invoke to
 * run the real action after a short delay. That action often closes the parent RightSide_Panel
 * before spawning another screen through StackManager. The notification preference lives in
 * PlayerPrefs under notificationsEnabled and defaults to on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class SettingsScreen : MonoBehaviour
{
    /// <summary>
    /// Both flag images always get the same sprite, and both parents are hidden together when fewer
    /// than two languages are available.
    /// </summary>
    public Image languageFlag;
    public Image language_Flag;
    public Transform BtnFacebookConnect;
    public Transform BtnGoogleLogin;
    public Text txt_GoogleLogin;
    public Text txt_email;
    public Text txt_appverstion;
    public Text txt_playerid;
    public Transform BtnRVConnect;
    /// <summary>
    /// Its child Image-icon-1/img-checkmark shows whether notifications are on.
    /// </summary>
    public GameObject notificationContainer;

    private void OnEnable()
    {
        // Each subscription here is removed in OnDisable; the two lists must stay matched, or a
        // disabled screen keeps receiving events.
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
        GameServices.AuthenticationResult += OnGoogleLoginStatusChanged;
        GameServices.onSignOut += OnGoogleSignOut;
        DataBaseManager.OnRVLoginResponse += OnRVLoginResponse;
        SetLanguageFlag();
        txt_appverstion.text = "V " + UserProfile.instance.AppVersion;
        // Invoke takes the method name as a string, so renaming UpdateFacebookButton breaks this
        // call without a compile error.
        Invoke("UpdateFacebookButton",0.1f);
        // The player id is shown only for users over 13 whose uniqueId is at least 15 characters
        // long.
        if (UserProfile.uniqueId != string.Empty && UserProfile.uniqueId != string.Empty && Constants.isAgeAbove13 && UserProfile.uniqueId.Length >= 15) {
        	// For an id shaped like prefix:a-b-c-d, the part after the first colon is split on
        	// hyphens, and the last two pieces, c-d, are shown.
        	string[] strArray = UserProfile.uniqueId.Split(':');
        	if( strArray.Length > 1 )
        	{
        		strArray = strArray[1].Split('-');
        		// Only the English locale puts the localized txtUserId label in front of the id.
        		if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale != "EN")
        			txt_playerid.text = strArray[strArray.Length - 2] + "-" + strArray[strArray.Length - 1];
        		else
		            txt_playerid.text = Singleton<LocaleManager>.Instance.GetTextFromID("txtUserId") + ": " + strArray[strArray.Length - 2] + "-" + strArray[strArray.Length - 1];
        	}
        }
        BtnGoogleLogin.gameObject.SetActive(false);
        // A missing key counts as enabled, which matches the default read in
        // OnNotificationPressed.
        if (PlayerPrefs.GetInt("notificationsEnabled", 1) == 1)
            notificationContainer.transform.Find("Image-icon-1/img-checkmark").gameObject.SetActive(true);
        else
            notificationContainer.transform.Find("Image-icon-1/img-checkmark").gameObject.SetActive(false);
        // Under-13 users don't see the Support button, which is found as a sibling of the Facebook
        // button.
        if (!Constants.isAgeAbove13)
        {
            BtnFacebookConnect.transform.parent.Find("Support").gameObject.SetActive(false);
         }
         Invoke("UpdateRVButton",0.1f);
         // Calling the handler directly syncs both flag sprites with the current locale, even when
         // SetLanguageFlag has hidden their parents.
         OnLocaleChanged (Singleton<LocaleManager>.Instance.currentLocale);
         // Without vibration support, the vibrate button is hidden and the home button moves from
         // Panel-2 to Panel-1, with a spacer taking its old place; each lookup is null-checked, so
         // a missing child is simply skipped.
         if( !AudioManager.isVibrateSupported )
         {
         	Transform button = transform.Find("Content/Buttons-Panel/Panel-1/btn-vibrate");
         	Transform buttonHome = transform.Find("Content/Buttons-Panel/Panel-1/btn-home");
         	if( button != null )
         		button.gameObject.SetActive( false );
         	if( buttonHome != null )
         		buttonHome.gameObject.SetActive( true );
         	buttonHome = transform.Find("Content/Buttons-Panel/Panel-2/btn-home");
         	if( buttonHome != null )
         		buttonHome.gameObject.SetActive( false );
         	Transform buttonSpace = transform.Find("Content/Buttons-Panel/Panel-2/btn-space");
         	if( buttonSpace != null )
         		buttonSpace.gameObject.SetActive( true );
         }
    }

    void OnDisable()
    {
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
        GameServices.AuthenticationResult -= OnGoogleLoginStatusChanged;
        GameServices.onSignOut -= OnGoogleSignOut;
        DataBaseManager.OnRVLoginResponse -= OnRVLoginResponse;
    }
	/// <summary>
	/// The response content isn't used; any login response only refreshes the button.
	/// </summary>
	void OnRVLoginResponse (DataBaseManager.UserCustomLoginResponse loginResponse)
	{
		UpdateRVButton ();
	}
    /// <summary>
    /// The success flag doesn't change the outcome: the Facebook button is refreshed after half a
    /// second either way.
    /// </summary>
    void OnLoginCompleted(bool isSuccess)
    {
        InputController.Instance.DisableInputForDelay(0.5f);
        if (isSuccess)
        {
           
        }
        Invoke("UpdateFacebookButton",0.5f);
    }

    /// <summary>
    /// Passes true to onClosePresses, whereas OnClose passes false.
    /// </summary>
    void DisableSidePanel()
    {
        transform.parent.GetComponent<RightSide_Panel>().onClosePresses(true);             
    }

    void OnLogoutCompleted(bool isSuccess)
    {
        InputController.Instance.DisableInputForDelay(0.5f);
        Invoke("UpdateFacebookButton",0.5f);
    }
    void OnLocaleChanged(Locale locale)
    {
        languageFlag.sprite = locale.languageFlag;
        language_Flag.sprite = locale.languageFlag;
    }

    /// <summary>
    /// Counts the locales that have isAvailable set. With two or more, the current flag is shown;
    /// otherwise there is nothing to choose, so both flag parents are hidden. For example, a single
    /// available locale gives a count of 1 and hides both.
    /// </summary>
    void SetLanguageFlag()
    {
        int numberOfActiveSupportedLanguage = 0;
        foreach(Locale locale in Singleton<LocaleManager>.Instance.locales)
            if(locale.isAvailable)
                numberOfActiveSupportedLanguage++;
        if(numberOfActiveSupportedLanguage >= 2)
        {
            Locale currentLocale = Singleton<LocaleManager>.Instance.GetCurrentLocale();
            languageFlag.sprite = currentLocale.languageFlag;
            language_Flag.sprite = currentLocale.languageFlag;
        }
        else 
        {
            languageFlag.transform.parent.gameObject.SetActive(false);
            language_Flag.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The 0.35s delay falls inside the 0.5s input block, so the episode exit runs before input
    /// comes back.
    /// </summary>
    public void OnExitButtonPressed(Transform clickedButton)
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            Invoke("ExitEpisode",0.35f);
        }
    }

    void ExitEpisode()
    {
        transform.parent.GetComponent<RightSide_Panel>().onExitEpisode();
        
    }
    
    public void OnNotificationPressed(Transform clickedButton)
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            // Flips the stored flag and the checkmark together, then saves PlayerPrefs right away
            // so the choice persists.
            if (PlayerPrefs.GetInt("notificationsEnabled", 1) == 1) {
                clickedButton.Find ("Image-icon-1/img-checkmark").gameObject.SetActive (false);
                PlayerPrefs.SetInt ("notificationsEnabled", 0);
            } else {
                clickedButton.Find ("Image-icon-1/img-checkmark").gameObject.SetActive (true);
                PlayerPrefs.SetInt ("notificationsEnabled", 1);
            }
            PlayerPrefs.Save ();
        }
    }
    
    
    /// <summary>
    /// No tap sound plays here, unlike most handlers; the action runs exactly as the input block
    /// ends.
    /// </summary>
    public void OnRVButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput) {
            InputController.Instance.DisableInputForDelay (0.5f);
            Invoke ("OnRVLoginClick", 0.5f);
        }
    }
    
    /// <summary>
    /// Closes the panel first. Without internet it re-enables input and shows an error; with a
    /// stored email other than NA it opens the logout screen; otherwise it opens the login screen.
    /// </summary>
    void OnRVLoginClick()
    {
        transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
        if (!UserProfile.instance.isInternetAvailable ()) {
            InputController.Instance.EnableInput();
            Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet", false);
        } else if (UserProfile.UserEmailId != "NA") {
            Singleton<StackManager>.Instance.SpawnUIScreen ("RVLogoutScreen", false, true);
        } else{
            Singleton<StackManager>.Instance.SpawnUIScreen ("RVLoginScreen", false, true);
        }
    }
    
    void UpdateRVButton()
    {
        // fb is whether Facebook reports a login; user_fb_login is true when PlayerPrefs has no
        // successful Facebook login recorded.
        bool  fb = Singleton<FacebookManager> .Instance.isUserLoggedIn ();
        bool user_fb_login =  PlayerPrefs.GetInt("isFacebookLoginSucessfully",0) == 0;
        if (fb == false && user_fb_login == true) {
            if (BtnRVConnect != null) {
                // The logout panel and the email show only when an email other than NA exists and
                // the network is up; otherwise the login panel shows and the email text is
                // cleared.
                if (UserProfile.UserEmailId != "NA" && UserProfile.instance.isInternetAvailable())
                {
                    BtnRVConnect.Find("Login-Panel").gameObject.SetActive(false);
                    BtnRVConnect.Find("Logout-Panel").gameObject.SetActive(true);
                    txt_email.text = UserProfile.UserEmailId;
                }
                else
                {
                    BtnRVConnect.Find("Login-Panel").gameObject.SetActive(true);
                    BtnRVConnect.Find("Logout-Panel").gameObject.SetActive(false);
                    txt_email.text = string.Empty;
                }
            }
            BtnRVConnect.gameObject.SetActive(true);
        } else {
            BtnRVConnect.gameObject.SetActive(false);
        }
        BtnRVConnect.gameObject.SetActive(false);
    }

    /// <summary>
    /// The label and sibling position change only when there is internet. Logged in, the button
    /// moves last with a logout label and its reward hides; logged out, it moves first with a login
    /// label. The reward also hides once a Facebook login has been recorded, and
    /// Constants.isFacebookAvaiable alone decides whether the button is visible.
    /// </summary>
    void UpdateFacebookButton()
    {

        if (BtnFacebookConnect != null && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
            {
                BtnFacebookConnect.Find("Text-title").GetComponent<Text>().setTextWithID("txt_logout");
                BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
                BtnFacebookConnect.SetAsLastSibling();
            }
            else
            {
                BtnFacebookConnect.Find("Text-title").GetComponent<Text>().setTextWithID("txt_fb_login");
                BtnFacebookConnect.SetAsFirstSibling();
            }
        }
        if(PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 1)
            BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
        if (Constants.isFacebookAvaiable == false)
        {
            BtnFacebookConnect.gameObject.SetActive(false);
        }
        else
        {
            BtnFacebookConnect.gameObject.SetActive(true);
        }
    }

    public void OnSupportButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            Invoke("SupportClick", 0.4f);
        }

    }

    /// <summary>
    /// Closes the side panel before spawning the support screen, so the two don't overlap.
    /// </summary>
    void SupportClick()
    {
        transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
        Singleton<StackManager>.Instance.SpawnUIScreen("SupportScreen", false,0.4f,true);
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Invoke("OnClose",0.5f);
        }
    }

    void OnClose()
    {
        transform.parent.GetComponent<RightSide_Panel>().onClosePresses(false);
    }

    /// <summary>
    /// When a WindowTransition is present, its despawn animation and delay are turned off so this
    /// panel goes away at once, before the language selection spawns.
    /// </summary>
    public void OnSelectLanguageButtonPressed()
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            if (GetComponent<WindowTransition> () != null) {
                GetComponent<WindowTransition> ().doAnimateOnDespawn = false;
                GetComponent<WindowTransition> ().DespawnDelay = 0.0f;
            }
            UIAudioController.Instance.PlayButtonTapSound();
            transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
            
            Singleton<StackManager>.Instance.SpawnUIScreen("SelectLanguage", false, 1.0f,true);
        }
    }

    /// <summary>
    /// Without internet, the connection screen still opens, but with isConnectionCalled set to
    /// false. When the user is logged in, it logs out, and the result comes back through
    /// OnLogoutCompleted. Otherwise, it opens the connection screen to log in.
    /// </summary>
    public void OnFacebookConnectButtonPressed()
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            if(!UserProfile.instance.isInternetAvailable())
            {
                GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f,true);
                go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            }
            else if(Singleton<FacebookManager>.Instance.isUserLoggedIn())
            {
                Singleton<FacebookManager>.Instance.Logout();
            }
            else
            {
                Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f,true);
            }
        }
    }

    /// <summary>
    /// This handler, like the restore and FAQ handlers below, only blocks input and starts no other
    /// action.
    /// </summary>
    public void OnGoogleButtonPressed()
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
        }
    }

    public void OnRestorePurchasesButtonPressed()
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
        }
    }

    public void OnFAQButtonPressed()
    {
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
        }
    }

    public void OnAchievementClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            // The tap sound plays only when sound is enabled.
            if(AudioManager.isSoundEnabled)
                UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Invoke("AchievementClick", 0.4f);
        }
    }

    void AchievementClick()
    {
        // Signed-in users see the achievements screen; everyone else is sent to authentication.
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<GameServices>.Instance.IsuserSignedIn())
                Singleton<GameServices>.Instance.ShowAchievementsScreen();
            else
                Singleton<GameServices>.Instance.AuthenticateGameServices();
        }
        else
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
    }

    public void onGoogleLoginClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            Invoke("GoogleLoginClick", 0.4f);
        }
    }

    /// <summary>
    /// After logging out, it calls OnGoogleSignOut directly, so the label resets without waiting
    /// for the onSignOut event.
    /// </summary>
    void GoogleLoginClick()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<GameServices>.Instance.IsuserSignedIn())
            {
                Singleton<GameServices>.Instance.LogOutFromGameServices();
                OnGoogleSignOut();
            }
            else
                Singleton<GameServices>.Instance.AuthenticateGameServices();
        }
        else
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
    }

    void OnGoogleLoginStatusChanged(bool isLoggedIn)
    {
        if (txt_GoogleLogin != null)
        {
            txt_GoogleLogin.setTextWithID(isLoggedIn ? "txt_logout" : "txt_login");
            // The reward panel hides once the Google login reward flag is stored as 1.
            if (PlayerPrefs.GetInt("isGoogleLoginRewarded", 0) == 1)
                BtnGoogleLogin.Find("Reward-Panel").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The parameter is ignored; its default lets GoogleLoginClick call this with no arguments,
    /// while the onSignOut event can also call it.
    /// </summary>
    void OnGoogleSignOut(bool isSignedIn = true)
    {
        if (txt_GoogleLogin != null)
        {
            txt_GoogleLogin.setTextWithID("txt_login");
        }
    }
}
