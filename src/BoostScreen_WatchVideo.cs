/*
 * Runs a two-state popup opened over a boost screen. In its watch-video state it shows a prompt
 * and starts a rewarded ad; in its reward state it grants one free power and shows a thanks
 * message. Start picks the power's content panel by Power_Id and branches on isWatchVideoScreen,
 * which is hidden from the Inspector and defaults to true. Each button handler checks
 * InputController.canInput, plays a tap sound and defers its work with Invoke. OnClose pops the
 * screen from the stack, and the flags isWatchButtonPress and isGreatPress decide what closing or
 * going back does to the BoostScreen held in ObjBoostScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// Serializable per-power record kept in BoostScreen's powerDetails list; the reward path looks an
/// entry up by power_id and records a free grant on it.
/// </summary>
[System.Serializable]
public class PowerDetails
{
    public int power_id;
    public int power_count;
    public bool isLocked;
    public int coinValue;
    public bool isUsed;
    public int UnlockLevelNo;
    public int GetFreePowerCount;
    public bool isGetFreePower;
    public bool isFromDirectPurchase;
    /// <summary>
    /// The optional parameters default to not used, unlock level 0, no free grant and no direct
    /// purchase, so a call with only the first four arguments gives a fresh entry.
    /// </summary>
    public PowerDetails(int _power_id, int _power_count, bool _isLocked, int _coinValue, bool _isUsed = false, int _UnlockLevelNo = 0, bool _isGetFreePower = false, int _GetFreePowerCount = 0,bool _isFromDirectPurchase = false)
    {
        power_id = _power_id;
        power_count = _power_count;
        isLocked = _isLocked;
        coinValue = _coinValue;
        isUsed = _isUsed;
        UnlockLevelNo = _UnlockLevelNo;
        isGetFreePower = _isGetFreePower;
        GetFreePowerCount = _GetFreePowerCount;
        isFromDirectPurchase = _isFromDirectPurchase;
    }
}

public class BoostScreen_WatchVideo : MonoBehaviour
{
    public  Transform PowerContainer;
    public Text Title;
    /// <summary>
    /// Only 6, 7 and 8 enable a content panel in Start; 0 skips Start's setup entirely.
    /// </summary>
    public int Power_Id;
    [HideInInspector]
    public Transform ObjBoostScreen;
    /// <summary>
    /// Set when the ad is requested, so OnBackButton does not log the plain close event for that
    /// dismissal.
    /// </summary>
    private bool isWatchButtonPress = false;
    /// <summary>
    /// Set only by the Great button, so that OnClose starts the game on the boost screen after
    /// popping this popup.
    /// </summary>
    private bool isGreatPress = false;

    [HideInInspector]
    public bool isWatchVideoScreen = true;

    void OnEnable()
    {
        if (AudioManager.isSoundEnabled)
        {
            transform.audioSource().Play();
        }
    }

    void Start()
    {
        // Power_Id 0 leaves everything inactive: no panel, title or bottom button is set up.
        if (Power_Id != 0)
        {
            GameObject currentPowerObj = null;
            // Enables the matching Content_0N child and keeps it for the description text below;
            // any id other than 6, 7 or 8 leaves currentPowerObj null.
            switch (Power_Id)
            {
                case 6:
                    PowerContainer.Find("Content_06").gameObject.SetActive(true);
                    currentPowerObj = PowerContainer.Find("Content_06").gameObject;
                    break;
                case 7:
                    PowerContainer.Find("Content_07").gameObject.SetActive(true);
                    currentPowerObj = PowerContainer.Find("Content_07").gameObject;
                    break;
                case 8:
                    PowerContainer.Find("Content_08").gameObject.SetActive(true);
                    currentPowerObj = PowerContainer.Find("Content_08").gameObject;
                    break;
            }

            if (isWatchVideoScreen)
            {
                Title.setTextWithID("txtWatchVideo");
                transform.Find("MainContent/Bottom-Panel/btn-WatchVideo").gameObject.SetActive(true);
                FlurryController.Instance.LogFlurryScreen("Watch_Video_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
            }
            else
            {
                // Reward path: the id must be present in the boost screen's list, because the
                // found entry is written to straight away before the boost screen refreshes that
                // power's display.
                PowerDetails currentPower = ObjBoostScreen.GetComponent<BoostScreen>().powerDetails.Find(o => o.power_id == Power_Id);
                currentPower.isGetFreePower = true;
                // Adds to the count instead of setting it, so repeated rewards for the same power
                // accumulate, e.g. 2 becomes 3.
                currentPower.GetFreePowerCount += 1;
                ObjBoostScreen.GetComponent<BoostScreen>().SetPowerData(Power_Id);
                Title.setTextWithID("txtThanksWatch");
                transform.Find("MainContent/Bottom-Panel/btn-great").gameObject.SetActive(true);
                FlurryController.Instance.LogFlurryScreen("Watch_Video_Reward_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
                // Fills the ### placeholder of txtWatchVideo2 with the localized title of the
                // granted power, e.g. Power_Id 7 uses txt_pwrPurchseTitle7.
                if (Power_Id == 6)
                {
                    (currentPowerObj.transform.Find("txt-desc").GetComponent<Text>()).setFormattedTextWithID("txtWatchVideo2", new TextFormation("###", LocaleManager.Instance.GetTextFromID("txt_pwrPurchseTitle6")));
                }
                else if (Power_Id == 7)
                {
                    (currentPowerObj.transform.Find("txt-desc").GetComponent<Text>()).setFormattedTextWithID("txtWatchVideo2", new TextFormation("###", LocaleManager.Instance.GetTextFromID("txt_pwrPurchseTitle7")));
                }
                else if (Power_Id == 8)
                {
                    (currentPowerObj.transform.Find("txt-desc").GetComponent<Text>()).setFormattedTextWithID("txtWatchVideo2", new TextFormation("###", LocaleManager.Instance.GetTextFromID("txt_pwrPurchseTitle8")));
                }
            }
        }
    }

    /// <summary>
    /// Input is locked for 0.7 s. The internet check runs at tap time, while the ad request itself
    /// runs 0.5 s later through WatchVideo.
    /// </summary>
    public void OnWatchVideoButtonClick(Button clickedButton)
    {
        if(InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay(0.7f);
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1,true);
        if (UserProfile.instance.isInternetAvailable())
        {
            Invoke("WatchVideo", 0.5f);
        }
        else {
              LannoLin.Controllers.StackManager.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
		}
    }

    /// <summary>
    /// The flag is set before OnClose pops the popup, so the back handling sees the dismissal as an
    /// ad launch rather than a plain close; the rewarded ad is then requested for the boost-screen
    /// placement.
    /// </summary>
    void WatchVideo()
    {
        isWatchButtonPress = true;
        OnClose();
        FlurryController.Instance.LogFlurryScreen("3_2_WatchAd_From_Boost_Screen", true, false, "Flurry;GoogleAnalytics;Firebase");
        AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.BoostScreen);
    }

    /// <summary>
    /// The 1.5 s lock outlasts the 0.5 s delay before OnClose, and the flag is set before that
    /// call, which depends on it to start the game.
    /// </summary>
    public void OnGreatClick(Button clickedButton)
    {
        if(InputController.canInput)
		{
		InputController.Instance.DisableInputForDelay(1.5f);
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1,true);
        isGreatPress = true;
        Invoke("OnClose", 0.5f);
		}
    }
	
	
	/// <summary>
	/// Plain dismissal: closes after 0.5 s without setting either flag.
	/// </summary>
	public void OnCloseClick(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay(0.5f);
			UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button,true);
			Invoke("OnClose", 0.5f);
		}
	}
	

   /// <summary>
   /// Pops this screen first; only after the Great button does it also tell the boost screen to
   /// start the game.
   /// </summary>
   void OnClose()
    {
        LannoLin.Controllers.StackManager.Instance.OnBackButtonPressed(true);
        if (isGreatPress == true)
        {
            ObjBoostScreen.GetComponent<BoostScreen>().WatchVideo_StartGame();
        }
    }

    /// <summary>
    /// On the reward screen, going back still starts the game, just as Great does. On the watch
    /// screen it logs a close event unless the ad was requested. Always returns true.
    /// </summary>
    public bool OnBackButton()
    {
        if (isWatchVideoScreen == false)
        {
            ObjBoostScreen.GetComponent<BoostScreen>().WatchVideo_StartGame();
        }
        else
        {
            if (isWatchButtonPress == false)
            {
                FlurryController.Instance.LogFlurryScreen("3_1_CloseAd_From_Boost_Screen", true, false, "Flurry;GoogleAnalytics;Firebase");
            }
        }
        return true;
    }

}
