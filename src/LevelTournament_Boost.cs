/*
 * Runs the screen shown before a tournament level. It shows the level's objectives, read from an
 * XML resource, lets the player select or buy boosts 6, 7 and 8, and starts gameplay. OnEnable
 * resets per-visit state and, 0.1 s later, ReadLevelObjective fills the objective slots through
 * displayObjectives and loads boost state through GetPowerData. OnDisable undoes all of this and
 * renames the slots back to objective-N so the next visit can find them again. OnPowerClick edits
 * the shared powerDetails list, which StartGame hands to the GameProcess component it adds to the
 * gameplay panel. A rewarded-video flow passes Power_Id_Watch from WatchVideoTap to the
 * ad-completion handler.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;


public class LevelTournament_Boost : MonoBehaviour, INavigationController
{
    public Text levelTitle;
    #region Objective fields
    public Transform ObjectiveRootContainer;
    /// <summary>
    /// Replaced in displayObjectives by the XML's Objectives list, so its length comes from the
    /// level file, not from this initial 5. Index 1 gates the jelly slot, 2 the order list, 3
    /// stone, 4 princess, 5 ingredient, 6 flower, 7 spObj and 8 boss.
    /// </summary>
    private bool[] objectives = new bool[5];
    /// <summary>
    /// Parallel to orderCounts: entry j of orderNo is an order id and entry j of orderCounts is the
    /// amount shown for it.
    /// </summary>
    private List<int> orderNo = new List<int>();
    private List<int> orderCounts = new List<int>();
    #endregion

    #region Power fields
    [SerializeField]
    public List<PowerDetails> powerDetails;

    public Transform powerContainer;

    public AudioClip powerTapSound;
    #endregion

    public Transform displayGameplayMode;

    public GameObject Maincontent;

    public GameObject PrefabhandParent;

    public GameObject PlayButton;

    /// <summary>
    /// Power id offered by the watch-video screens; 0 means none has been chosen yet. The
    /// ad-completion handler resets it to 0.
    /// </summary>
    int Power_Id_Watch;

    #region Event fields
    [Header("Event fields")]
    public Transform LevelContainer;



    public Sprite icon_CurrentLevel;
    public Sprite icon_CompletedLevel;

    #endregion

    public GameObject topCoinPanel;

    /// <summary>
    /// Power id whose help is active, compared against power_id in OnPowerClick and SetPowerData; 0
    /// means no help. Reset to 0 in GetPowerData's else branch and in OnDisable.
    /// </summary>
    int ShowBoostHelpNo = 0;

    private Transform blackbg;

    /// <summary>
    /// While set, the Play button does nothing. Clicking the power this object is parented under
    /// destroys it and restores the Play button colours.
    /// </summary>
    private GameObject handParent;

    /// <summary>
    /// Level document parsed by the latest displayObjectives call.
    /// </summary>
    private XDocument xDoc;

    private void Awake()
    {
        #region TV/Phone handling
        // Powers 6 to 8 each carry two tap-hint children. On a phone the boost_tap_tablet child is
        // active; on other devices the boost_tap_phone child is active.
        for (int i = 6; i <= 8; i++)
        {
            Transform tmpPower = powerContainer.Find("power-" + i + "/particle_power");
            tmpPower.Find("boost_tap_phone").gameObject.SetActive(!GameUIController.Instance.isPhone);
            tmpPower.Find("boost_tap_tablet").gameObject.SetActive(GameUIController.Instance.isPhone);
        }
        #endregion
    }

    // Use this for initialization
    void Start()
    {
        // Sets the Play button and its label to opaque white, the same colours that OnPowerClick
        // and OnDisable restore after the hand pointer is removed.
        PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);

        PrespawedScreen tmpPrespawedScreen = new PrespawedScreen(gameObject,false);
        // Registers this screen with StackManager once. A later Start finds an equal entry already
        // in the list and adds nothing.
        if (!StackManager.Instance.prespawedScreens.Contains(tmpPrespawedScreen))
        {
            StackManager.Instance.prespawedScreens.Add(tmpPrespawedScreen);
        }
    }

    /// <summary>
    /// Marks each level icon under Level-Back against Theme_LastUnlokedLevel, and does so only
    /// while a Level_5 tournament is active. For example, with the last unlocked level at 3,
    /// level-1 and level-2 get the completed sprite, a checkmark and a brown outline. Level-3 gets
    /// the current sprite and a green outline. Level-4 and higher have their icon hidden and a grey
    /// outline.
    /// </summary>
    public void DisplayLevelStatus()
    {
        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            foreach (Transform levelItem in LevelContainer.Find("Level-Back"))
            {
                if (levelItem.name.Contains("level-"))
                {
                    // The number after the first '-' in the child's name is the level; a suffix
                    // that yields 0 leaves the child untouched.
                    int currentLevel = levelItem.name.Split('-')[1].TryParseInt();
                    if (currentLevel != 0)
                    {
                        if (currentLevel < UserProfile.Theme_LastUnlokedLevel)
                        {
                            levelItem.Find("enable").gameObject.SetActive(true);
                            levelItem.Find("checkMark").gameObject.SetActive(true);
                            levelItem.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                            (levelItem.Find("txt-level").GetComponent<Outline>()).effectColor = new Color(131f / 255f, 64f / 255f, 0f / 255f);
                        }
                        else if (currentLevel == UserProfile.Theme_LastUnlokedLevel)
                        {
                            levelItem.Find("enable").gameObject.SetActive(true);
                            levelItem.Find("checkMark").gameObject.SetActive(false);
                            levelItem.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                            (levelItem.Find("txt-level").GetComponent<Outline>()).effectColor = new Color(57f / 255f, 103f / 255f, 0f / 255f);
                        }
                        else
                        {
                            levelItem.Find("enable").gameObject.SetActive(false);
                            levelItem.Find("checkMark").gameObject.SetActive(false);
                            (levelItem.Find("txt-level").GetComponent<Outline>()).effectColor = new Color(95f / 255f, 95f / 255f, 95f / 255f);
                        }
                    }
                }
            }
        }
    }

    void DisableCoinPanel()
    {
        if (topCoinPanel != null)
        {
            topCoinPanel.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (topCoinPanel != null)
        {
            topCoinPanel.SetActive(true);
        }

        // Clears the episode screen's unlock and boost-call flags each time this screen opens.
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }

        // BoostBG is switched on only when no active episode screen is showing behind this one.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
        {
        }
        else
        {
            if (GameUIController.Instance.BoostBG != null)
            {
                GameUIController.Instance.BoostBG.gameObject.SetActive(true);
            }
        }
        // Input stays off until GetPowerData runs after the delayed objective read. It is then
        // re-enabled at once, or kept off for 3 s when the boost help starts.
        InputController.Instance.DisableInput();
        PlayerPrefs.SetString("PowerPurchasePowerId", string.Empty);
        // onHideBoostHelp switches this layout group off, so it is turned back on for each visit.
        powerContainer.GetComponent<HorizontalLayoutGroup>().enabled = true;
        // OnDisable nulls these three, so they must be recreated here before ReadLevelObjective
        // uses them.
        orderNo = new List<int>();
        orderCounts = new List<int>();
        objectives = new bool[5];
        // Runs the objective read and power setup 0.1 s after enabling, instead of inside OnEnable
        // itself.
        Invoke("ReadLevelObjective", 0.1f);

        // Paired with the unsubscribes in OnDisable, so each enable adds exactly one handler per
        // ad event.
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;

        // Sets the profile's current level from the tournament progress before the level icons and
        // the level XML are read.
        UserProfile.SetCurrentLevel(LevelTournamentManager.Instance.CurrentLevelProgress);
        DisplayLevelStatus();
    }

    void visiableGameMode(int id)
    {
    }

    /// <summary>
    /// Rebuilds boost state for a fresh visit. First it writes status 1 for powers 6, 7 and 8, so
    /// isLocked comes out false for all three. Each profile entry then refreshes its matching
    /// powerDetails item, clearing isUsed and the free-power fields, or is appended as a new item.
    /// After that each power's UI is drawn and shown, and input is restored unless the boost help
    /// is due.
    /// </summary>
    public void GetPowerData()
    {
        PlayerPrefs.SetInt("Power_6_Status", 1);
        PlayerPrefs.SetInt("Power_7_Status", 1);
        PlayerPrefs.SetInt("Power_8_Status", 1);
        for (int i = 6; i <= 8; i++)
        {
            PowerData tmpPowerDetails = UserProfile.instance.GetPowerDetails(i);
            // A stored status of 0, or no stored key, means locked. After the writes above, all
            // three read 1.
            bool isLocked = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0 ? true : false;
            if (tmpPowerDetails != null)
            {
                // Existing items are matched by power_id, so a power already in the inspector list
                // is updated in place rather than duplicated.
                int powerListIndex = powerDetails.FindIndex(o => o.power_id == tmpPowerDetails._powerId);
                if (powerListIndex != -1)
                {
                    powerDetails[powerListIndex].power_count = tmpPowerDetails._powerCount;
                    powerDetails[powerListIndex].isLocked = isLocked;
                    powerDetails[powerListIndex].isUsed = false;
                    powerDetails[powerListIndex].GetFreePowerCount = 0;
                    powerDetails[powerListIndex].isGetFreePower = false;
                }
                else
                {
                    // New items start unused, with zero free powers and every flag off.
                    powerDetails.Add(new PowerDetails(i, tmpPowerDetails._powerCount, isLocked, 0, false, 0, false, 0, false));
                }
            }
        }
        List<int> localPowerdetails = new List<int>();
        localPowerdetails.Add(6);
        localPowerdetails.Add(7);
        localPowerdetails.Add(8);
        // Draws and activates powers 6, 7 and 8 in that order. Each power-N object is shown even
        // if SetPowerData drew it as locked.
        for (int i = 0; i < localPowerdetails.Count; i++)
        {
            SetPowerData(localPowerdetails[i]);
            var tmpPoweID = localPowerdetails[i];
            Transform powerObj = powerContainer.Find("power-" + tmpPoweID);
            powerObj.gameObject.SetActive(true);
        }
        localPowerdetails.Clear();
        localPowerdetails = null;
        // True only when each of powers 6, 7 and 8 is unselected and has at least one in stock.
        // For example, counts 2, 0 and 5 make it false because of power 7.
        bool allPowersAvailable = !powerDetails.Find(o => o.power_id == 6).isUsed && powerDetails.Find(o => o.power_id == 6).power_count > 0;
        allPowersAvailable = allPowersAvailable && !powerDetails.Find(o => o.power_id == 7).isUsed && powerDetails.Find(o => o.power_id == 7).power_count > 0;
        allPowersAvailable = allPowersAvailable && !powerDetails.Find(o => o.power_id == 8).isUsed && powerDetails.Find(o => o.power_id == 8).power_count > 0;
        // The help coroutine waits 0.8 s before spawning its screen, inside the 3 s input block.
        if (ShowBoostHelpNo > 0 && allPowersAvailable)
        {
            InputController.Instance.DisableInputForDelay(3f);
            StartCoroutine(onShowBoostHelp(ShowBoostHelpNo, 0.8f));
        }
        else
        {
            InputController.Instance.EnableInput();
            ShowBoostHelpNo = 0;
        }
        // Clears the two replay flags once the boost screen has loaded its powers.
        PlayerPrefs.SetInt("isReplayButtonPress", 0);
        PlayerPrefs.SetInt("isReplayButtonLevel", 0);
    }

    /// <summary>
    /// Refreshes counts and lock state from the profile and PlayerPrefs without touching isUsed or
    /// the free-power fields, so a selection made on this screen survives the refresh. Unlike
    /// GetPowerData, it does not force the status keys to 1 and redraws only unlocked powers.
    /// </summary>
    public void UpdatePowerData()
    {
        for (int i = 6; i <= 8; i++)
        {
            PowerData tmpPowerDetails = UserProfile.instance.GetPowerDetails(i);
            bool isLocked = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0 ? true : false;
            if (tmpPowerDetails != null)
            {
                int powerListIndex = powerDetails.FindIndex(o => o.power_id == tmpPowerDetails._powerId);
                if (powerListIndex != -1)
                {
                    powerDetails[powerListIndex].power_count = tmpPowerDetails._powerCount;
                    powerDetails[powerListIndex].isLocked = isLocked;
                }
                else
                {
                    powerDetails.Add(new PowerDetails(i, tmpPowerDetails._powerCount, isLocked, 0, false, 0, false, 0, false));
                }
                if (!isLocked)
                    SetPowerData(i);
            }
        }
    }

    /// <summary>
    /// Draws one power slot from its powerDetails item. A missing item is drawn the same way as a
    /// locked one.
    /// </summary>
    public void SetPowerData(int powerNumber)
    {
        Transform tmpPower = powerContainer.Find("power-" + powerNumber);
        PowerDetails powerDetail = powerDetails.Find(o => o.power_id == powerNumber);
        if (powerDetail != null && !powerDetail.isLocked)
        {
            // Selecting the power that the help points at hides the help overlay.
            if (ShowBoostHelpNo > 0 && powerDetail.isUsed)
            {
                onHideBoostHelp();
            }
            tmpPower.Find("img-locked").gameObject.SetActive(false);
            tmpPower.Find("checkmark").gameObject.SetActive(powerDetail.isUsed);
            // The add button shows whenever the count button does not. For example, count 3
            // unselected shows the count button with "3". A selected power, or a count of 0, shows
            // the add button instead, and a selected power also shows the checkmark.
            tmpPower.Find("add-button").gameObject.SetActive(!powerDetail.isUsed && powerDetail.power_count > 0 ? false : true);
            tmpPower.Find("count-button").gameObject.SetActive(!powerDetail.isUsed && powerDetail.power_count > 0 ? true : false);
            tmpPower.Find("count-button/txt-count").GetComponent<Text>().text = powerDetail.power_count.ToString();
        }
        else
        {
            // Locked view: only the lock image stays on, and the selection particles are switched
            // off.
            tmpPower.Find("checkmark").gameObject.SetActive(false);
            tmpPower.Find("add-button").gameObject.SetActive(false);
            tmpPower.Find("count-button").gameObject.SetActive(false);
            tmpPower.Find("img-locked").gameObject.SetActive(true);
            tmpPower.Find("particle_power").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits delaytime, spawns the "PowerUnlock 1" screen, then waits delaytime again.
    /// </summary>
    IEnumerator onShowBoostHelp(int powerNumber, float delaytime = 1f)
    {
        yield return new WaitForSeconds(delaytime);
        GameObject powerpurchase = StackManager.Instance.SpawnUIScreen("PowerUnlock 1", false, 0.5f, true);
        if (powerpurchase != null)
        {
        }
        yield return new WaitForSeconds(delaytime);
    }

    /// <summary>
    /// Turning the layout group off keeps it from re-laying out the power slots while the help is
    /// hidden.
    /// </summary>
    void onHideBoostHelp()
    {
        powerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
        if (blackbg != null)
            blackbg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-enables input before showing the no-internet message, so the message can be dismissed.
    /// </summary>
    void CallInternetPopup()
    {
        InputController.Instance.EnableInput();
        StackManager.Instance.ShowMessage("txt_error", "msg_internet");
    }
    /// <summary>
    /// Handles a tap on boost 6, 7 or 8 while input is allowed. With stock it toggles isUsed and
    /// redraws the slot. Without stock it undoes a purchase made here, or buys one with coins, or
    /// opens the coin shop. A powerNumber of 1111111 does nothing.
    /// </summary>
    public void OnPowerClick(int powerNumber)
    {
        if (powerNumber != 1111111)
        {
            if (InputController.canInput)
            {
                // Coin prices: 15 for power 6, 10 for power 7, 8 for power 8, and 0 for any other
                // number.
                int powerPrice = 0;
                if (powerNumber == 7)
                {
                    powerPrice = 10;
                }
                else if (powerNumber == 8)
                {
                    powerPrice = 8;
                }
                else if (powerNumber == 6)
                {
                    powerPrice = 15;
                }
                PowerDetails powerDetail = powerDetails.Find(o => o.power_id == powerNumber);
                if (powerDetail != null && !powerDetail.isLocked)
                {
                    if (!powerDetail.isLocked)
                    {
                        Transform tmpPower = powerContainer.Find("power-" + powerNumber);
                        if (powerDetail.power_count > 0)
                        {
                            // Passes unless the help is active for this very power and that power
                            // is already selected. For example, with ShowBoostHelpNo 6 and power 6
                            // selected, the tap is ignored, so the help power cannot be
                            // deselected.
                            if (ShowBoostHelpNo == 0 || (ShowBoostHelpNo != 0 && ShowBoostHelpNo != powerDetail.power_id) || (ShowBoostHelpNo != 0 && ShowBoostHelpNo == powerDetail.power_id && !powerDetail.isUsed))
                            {
                                if (!powerDetail.isUsed)
                                {
                                    // Switching the particle object off and then on restarts its
                                    // effect when the power is being selected.
                                    tmpPower.Find("particle_power").gameObject.SetActive(false);      
                                    tmpPower.Find("particle_power").gameObject.SetActive(true);
                                    UIAudioController.Instance.PlayButtonTapSound();
                                }
                                else
                                {
                                    UIAudioController.Instance.PlayButtonTapSound();
                                }

                                // The hand pointer is removed only when it sits under the slot
                                // that was tapped.
                                if (handParent != null && "power-" + powerNumber == handParent.transform.parent.name)
                                {
                                    Destroy(handParent);
                                    handParent = null;

                                    PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                                    PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                                }

                                // Toggling keeps the stock count unchanged; only the selection
                                // flips.
                                powerDetail.isUsed = !powerDetail.isUsed;
                                SetPowerData(powerDetail.power_id);
                            }
                        }
                        else
                        {
                            UIAudioController.Instance.PlayButtonTapSound();
                            // Undo of a purchase made on this screen. It books the price back
                            // against the spend and takes the granted power back from the profile count.
                            if (powerDetail.isFromDirectPurchase)
                            {
                                powerDetail.isFromDirectPurchase = false;
                                UserProfile.DeductCoins(-powerPrice);
                                UserProfile.UpdateCoinBalance();
                                UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) - 1);
                                powerDetail.isUsed = !powerDetail.isUsed;
                                SetPowerData(powerDetail.power_id);
                            }
                            else
                            {
                                // Purchase path. The coins are deducted, the power is marked
                                // selected and isFromDirectPurchase is set. The profile count
                                // rises by one, while this item's power_count stays 0. A second
                                // tap therefore reaches the refund branch above and reverses all
                                // of it.
                                if (UserProfile.CoinBalance >= powerPrice)
                                {
                                    UserProfile.DeductCoins(powerPrice);
                                    UserProfile.UpdateCoinBalance();
                                    powerDetail.isUsed = !powerDetail.isUsed;
                                    SetPowerData(powerDetail.power_id);
                                    powerDetail.isFromDirectPurchase = true;
                                    UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) + 1);
                                }
                                else
                                {
                                    // The source tag combines "BoostScreen" with the power number,
                                    // for example "BoostScreen7".
                                    StackManager.Instance.OpenCoinShopScreen("BoostScreen" + powerNumber);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    public void WatchVideo_StartGame()
    {
        // Started by name, like the Play-button path, with the profile's current level.
        StartCoroutine("StartGame", UserProfile.CurrentLevel);
    }

    /// <summary>
    /// Input is blocked for 0.5 s and WatchVideoTap runs after the same 0.5 s, so the tap sound and
    /// button effect play before the video screen opens.
    /// </summary>
    public void onWatchVideoTap(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1, true);
            Invoke("WatchVideoTap",0.5f);
        }
    }
    /// <summary>
    /// Builds a weighted pick list from powers 7, 9, 11 and 12 whose stored status is 1. The
    /// entries are four 7s, thirteen 9s, two 11s and one 12. For example, if only 7 and 9 qualify,
    /// the list holds 17 entries and 9 is returned with odds 13/17. An empty list returns 7.
    /// </summary>
    int WatchPowerIdReturn()
    {
        List<int> watchidlist = new List<int>();
        for (int i = 7; i <= 12; i++)
        {
            if (i != 8 && i != 10)
            {
                // A stored status of 1 adds the power to the list; 8 and 10 are skipped by the
                // check above.
                bool isLocked = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 1 ? true : false;
                if (isLocked)
                {
                    if (i == 7)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            watchidlist.Add(7);
                        }
                    }
                    else if (i == 9)
                    {
                        for (int j = 0; j < 13; j++)
                        {
                            watchidlist.Add(9);
                        }
                    }
                    else if (i == 11)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            watchidlist.Add(11);
                        }
                    }
                    else if (i == 12)
                    {
                        for (int j = 0; j < 1; j++)
                        {
                            watchidlist.Add(12);
                        }
                    }
                }
            }
        }
        if (watchidlist.Count > 0)
        {
            return watchidlist[Random.Range(0, watchidlist.Count)];
        }
        return 7;
    }
    void WatchVideoTap()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            #region Admob Handling
            // The power is chosen once and kept until an ad completes, so repeated taps offer the
            // same power.
            if (Power_Id_Watch == 0)
                Power_Id_Watch = WatchPowerIdReturn();

            // The screen is flagged as the pre-video view; the completion handler spawns the same
            // screen again flagged as the post-video view.
            GameObject watchVideo = StackManager.Instance.SpawnUIScreen("WatchVideo_Boost", false, true);
            watchVideo.GetComponent<BoostScreen_WatchVideo>().ObjBoostScreen = this.transform;
            watchVideo.GetComponent<BoostScreen_WatchVideo>().Power_Id = Power_Id_Watch;
            watchVideo.GetComponent<BoostScreen_WatchVideo>().isWatchVideoScreen = true;

            FlurryController.Instance.LogFlurryScreen("3_Click_Watch_Ad_From_Boost_Screen", true,false,"Flurry;GoogleAnalytics;Firebase");
            #endregion
        }
        else
        {
            StackManager.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }

    /// <summary>
    /// Records the completed view, then spawns the reward screen for the power chosen in
    /// WatchVideoTap. Clearing Power_Id_Watch afterwards makes the next tap pick a new power.
    /// </summary>
    public void SupersonicAds_OnAdVideoCompleted()
    {
        DataBaseManager.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed, AdMobController.AdPlacement.BoostScreen);
            GameObject watchVideo = StackManager.Instance.SpawnUIScreen("WatchVideo_Boost", false, true);
            watchVideo.GetComponent<BoostScreen_WatchVideo>().ObjBoostScreen = this.transform;
            watchVideo.GetComponent<BoostScreen_WatchVideo>().Power_Id = Power_Id_Watch;
            watchVideo.GetComponent<BoostScreen_WatchVideo>().isWatchVideoScreen = false;
            Power_Id_Watch = 0;
    }

    void SupersonicAds_OnAdVideoFailed()
    {
        DataBaseManager.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed, AdMobController.AdPlacement.BoostScreen);
    }

    public void SetPosition()
    {
    }

    /// <summary>
    /// Runs 0.1 s after ReadLevelObjective starts. In the Level_5 theme it shows how many levels
    /// remain; otherwise it shows the current level number.
    /// </summary>
    private void SetTitleText()
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
        {
            // Remaining levels are the total minus the levels already passed. For example, 5 total
            // with the last unlocked level at 3 gives 5 - 2 = 3, which uses the plural text. At
            // level 5 the result is 1, which uses the singular text.
            int remainLevel = (LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels - (UserProfile.Theme_LastUnlokedLevel - 1));
            if (remainLevel > 1)
            {
                levelTitle.setFormattedTextWithID("txtEvent_LevelLeft_2", new TextFormation("###", remainLevel.ToString()));
            }
            else
            {
                levelTitle.setFormattedTextWithID("txtEvent_LevelLeft", new TextFormation("###", remainLevel.ToString()));
            }
        }
        else
        {
            levelTitle.setFormattedTextWithID("txt_level", new TextFormation("###", UserProfile.CurrentLevel.ToString()));
        }
    }

    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
    }

    /// <summary>
    /// Tears down one visit so the next OnEnable starts clean. It hides the black backdrop, removes
    /// the hand pointer and restores the Play button colours. It clears the help state,
    /// unsubscribes the orientation and ad handlers and switches off the particles. It also resets
    /// the objective slots and parks the main content off-screen.
    /// </summary>
    void OnDisable()
    {
        // The black screen is dismissed only if BoostBG is currently showing, which OnEnable
        // arranges when no episode screen is active.
        if (GameUIController.Instance != null && GameUIController.Instance.BoostBG != null && GameUIController.Instance.BoostBG.gameObject.activeSelf)
        {
            GameUIController.Instance.DisableBlackScreenForboostScreen();
        }
        if (handParent != null)
        {
            Destroy(handParent);
            handParent = null;
        }
        PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
        PlayerPrefs.SetString("PowerPurchasePowerId", string.Empty);
        ShowBoostHelpNo = 0;
        onHideBoostHelp();
        ObjectiveRootContainer.gameObject.SetActive(true);
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
        powerContainer.Find("power-6/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-7/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-8/particle_power").gameObject.SetActive(false);
        // OnEnable recreates these, so they need not survive between visits.
        orderNo = null;
        orderCounts = null;
        objectives = null;

        // Numbers the slots by child order, skipping ObjectiveContent. The slot names that
        // displayObjectives assigned, such as ObjJelly, become objective-1, objective-2 and so on
        // again. Without this, the objective-N lookups on the next visit would find no free slot.
        int i = 1;
        foreach (Transform item in ObjectiveRootContainer)
        {
            if (item.name != "ObjectiveContent")
            {
                // Stops any running tweens on the slot before it is hidden and renamed.
                item.DOKill();
                item.gameObject.SetActive(false);
                item.name = "objective-" + (i.ToString());

                // Undoes the per-objective layout changes: shows the count again and restores the
                // image to position 0,0 and size 65 by 65.
                item.Find("txt-Count").gameObject.SetActive(true);
                item.Find("img-objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                item.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(65, 65);
                i++;
            }
        }
        Maincontent.SetActive(false);

        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;

        // Moves the main content back to its starting offset of -800, 1500.
        transform.Find("BoostScreen-Content/MainContent").GetComponent<RectTransform>().anchoredPosition = new Vector2(-800f, 1500f);
    }

    /// <summary>
    /// Starts the level when input is allowed and no hand pointer is showing. If the tournament
    /// timer has run out, it closes the screen instead.
    /// </summary>
    public void OnPlayButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            if (handParent == null)
            {
                InputController.Instance.DisableInputForDelay(0.5f);
                UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
                UserProfile.LevelName = UserProfile.CurrentLevel.ToString();

                if (LevelTournamentTimer.Instance.RemainingTime > 0)
                {
                    // In a Level_5 tournament the current level's status is set to false before
                    // play starts.
                    if(LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
                    {
                        LevelTournamentManager.Instance.SetLevelStatus(UserProfile.CurrentLevel, false);
                    }
                    StartCoroutine("StartGame", UserProfile.CurrentLevel);
                }
                else
                {
                    StackManager.Instance.OnBackButtonPressed(true);
                }
            }
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    /// <summary>
    /// Hides the coin panel before StackManager closes the screen.
    /// </summary>
    void OnClose()
    {
        DisableCoinPanel();
        StackManager.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Hides the coin panel and returns true to the navigation caller.
    /// </summary>
    public bool OnBackButton()
    {
        DisableCoinPanel();

        return true;
    }

    /// <summary>
    /// Opens gameplay unless a storyboard takes over; DisplayStoryBoard returns false on every
    /// path, so this branch runs. The screen is closed first and the wait gives the close time to
    /// finish: 0.8 s over an active episode screen, 0.4 s otherwise. Then GamePlay is spawned and
    /// the game components are added to its root panel, and one life is spent.
    /// </summary>
    IEnumerator StartGame(int level)
    {
        if (!DisplayStoryBoard(level))
        {
            gameObject.OnWindowDepawned();
            OnBackButton();
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
            {
                yield return new WaitForSeconds(0.8f);
            }
            else
            {
                yield return new WaitForSeconds(0.4f);
            }

            StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);

            PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);

            GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
            GamePlayScreen.AddComponent<GameProcess>();

            // Purchase flags are cleared before the list is handed on, so a coin purchase made
            // here can no longer be refunded once play starts.
            foreach(PowerDetails item in powerDetails)
            {
                item.isFromDirectPurchase = false;
            }
            // Unity runs Awake on an active object's new component during AddComponent, but runs
            // Start later. This list is therefore in place before GameProcess.Start.
            GamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(powerDetails);
            GamePlayScreen.AddComponent<GamePlay>();

            GamePlayScreen.AddComponent<CandyGenerator>();


            GamePlayScreen.AddComponent<LevelReader>();

            GamePlayScreen.AddComponent<MatchIndicator>();
            LifeController.Instance.ReduceLife(1);

            StackManager.Instance.DisableEpisodeScreen();
        }
    }

    /// <summary>
    /// Sets storyboard flags from LastUnlokedLevel: above 31 sets storyBoard4, above 61
    /// storyBoard5, above 81 storyBoard2 and above 161 storyBoard3. For example, 70 sets the first
    /// two. It returns false regardless of the level passed in.
    /// </summary>
    bool DisplayStoryBoard(int LevelNo)
    {
        if (UserProfile.LastUnlokedLevel > 31)
        {
            PlayerPrefs.SetInt("storyBoard4_display", 1);
        }
        if (UserProfile.LastUnlokedLevel > 61)
        {
            PlayerPrefs.SetInt("storyBoard5_display", 1);
        }
        if (UserProfile.LastUnlokedLevel > 81)
        {
            PlayerPrefs.SetInt("storyBoard2_display", 1);
        }
        if (UserProfile.LastUnlokedLevel > 161)
        {
            PlayerPrefs.SetInt("storyBoard3_display", 1);
        }
        return false;
    }

    /// <summary>
    /// Opens gameplay the same way StartGame does, with three differences: the life is taken first,
    /// there is no delay, and the purchase flags are left as they are.
    /// </summary>
    public void AfterStoryBoard(int Level)
    {
        LifeController.Instance.ReduceLife(1);
        gameObject.OnWindowDepawned();
        GameObject GamePlayScreen = StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);

        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);

        GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(powerDetails);
        GamePlayScreen.AddComponent<GamePlay>();

        GamePlayScreen.AddComponent<CandyGenerator>();


        GamePlayScreen.AddComponent<LevelReader>();

        GamePlayScreen.AddComponent<MatchIndicator>();
        StackManager.Instance.DisableEpisodeScreen();
    }

    /// <summary>
    /// Delayed body of OnEnable. It shows the content, schedules the title, fills the objective
    /// slots and subscribes to orientation changes, then sets up the powers. GetPowerData comes
    /// last because it re-enables input.
    /// </summary>
    void ReadLevelObjective()
    {
        Maincontent.SetActive(true);
        Invoke("SetTitleText", 0.1f);
        displayObjectives();
        FlurryController.Instance.LogFlurryScreen("Boost_Screen",false,true,"Flurry;GoogleAnalytics;Firebase");
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        GetPowerData();
    }

    /// <summary>
    /// Loads the level's XML and fills the objective slots. Tile and candy ids in the board are
    /// counted so that orders with a count of 0 in the file get a count taken from the board. Each
    /// objective then claims the first inactive slot named objective-1 to objective-4 (objective-5
    /// for flowers) and renames it. Because slots are taken in code order, the display order is
    /// jelly, stone, orders, ingredient, flower, spObj, boss, princess, which is not the index
    /// order.
    /// </summary>
    void displayObjectives()
    {
        // Builds the resource folder. For example, the Level_5 theme, slot 2 and repeat mode give
        // Level5_2/upper; any other theme gives a Level10_ folder.
        string a = (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ? "Level5" : "Level10") + "_" + LevelTournamentManager.Instance.CurrentTournamentDetails.levelSlot;
        if (TournamentManager.Instance.isRepeatMode)
        {
            a += "/upper";
        }
        int levno = UserProfile.CurrentLevel;
        // In random-level mode the current level number is swapped for its mapped file number, so
        // level 3 mapped to 17 loads Level-17.
        if (TournamentManager.Instance.RandomlevelDetails.Count>0 && TournamentManager.Instance.RandomlevelDetails.ContainsKey(levno))
        {
            levno = TournamentManager.Instance.RandomlevelDetails[levno];
        }   
        // The loaded asset's ToString supplies the XML text that XDocument parses.
        xDoc = XDocument.Parse((Resources.Load("Xmls/Levels/" + a + "/Level-" + levno)).ToString());
        var candyObjective = from blogTag in xDoc.Descendants("CandyTag") select blogTag;

        var blockObjective = from blogTag in xDoc.Descendants("BlockTag") select blogTag;
        var JellyO = 0; var Sugar_strip_glass = 0; var HardchocolateObj = 0;
        // Counts ids from every BlockTag's comma list. Ids 5 and 6 add to JellyO, 24 to
        // Sugar_strip_glass, and 52 to 54 to HardchocolateObj. For example, "5,24,6" gives JellyO
        // 2 and Sugar_strip_glass 1.
        for (int i = 0; i < blockObjective.Count(); ++i)
        {
            var currentBlock = blockObjective.ElementAt(i);
            string[] arrBlockObjective = currentBlock.Value.Split(',');
            foreach (var item in arrBlockObjective)
            {
                switch (int.Parse(item.ToString()))
                {
                    case 5:
                        JellyO = (JellyO + 1);
                        break;
                    case 6:
                        JellyO = (JellyO + 1);
                        break;
                    case 24:
                        Sugar_strip_glass = (Sugar_strip_glass + 1);
                        break;
                    case 52:
                        HardchocolateObj = (HardchocolateObj + 1);
                        break;
                    case 53:
                        HardchocolateObj = (HardchocolateObj + 1);
                        break;
                    case 54:
                        HardchocolateObj = (HardchocolateObj + 1);
                        break;
                }
            }
        }

        // Counts ids from every CandyTag's comma list. Ids 9 and 115 add to Object_Box, 64 to 69
        // to Object_Egg_Positive, 70 to Object_ColorShell, and 42 to 48 to Object_Eggless.
        var Object_Box = 0; var Object_Egg_Positive = 0; var Object_Eggless = 0; var Object_ColorShell = 0;
        foreach (var block in candyObjective)
        {
            string[] arrCandyObjective = block.Value.Split(',');
            foreach (string item in arrCandyObjective)
            {
                switch (int.Parse(item.ToString()))
                {
                    case 9:
                        Object_Box = Object_Box + 1;
                        break;
                    case 115:
                        Object_Box = Object_Box + 1;
                        break;
                    case 64:
                        Object_Egg_Positive = Object_Egg_Positive + 1;
                        break;
                    case 65:
                        Object_Egg_Positive = Object_Egg_Positive + 1;
                        break;
                    case 66:
                        Object_Egg_Positive = Object_Egg_Positive + 1;
                        break;
                    case 67:
                        Object_Egg_Positive = Object_Egg_Positive + 1;
                        break;
                    case 68:
                        Object_Egg_Positive = Object_Egg_Positive + 1;
                        break;
                    case 69:
                        Object_Egg_Positive = Object_Egg_Positive + 1;
                        break;
                    case 70:
                        Object_ColorShell = Object_ColorShell + 1;
                        break;
                    case 42:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                    case 43:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                    case 44:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                    case 45:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                    case 46:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                    case 47:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                    case 48:
                        Object_Eggless = Object_Eggless + 1;
                        break;
                }
            }
        }
        // Each comma-separated entry must parse with bool.Parse, so the entries must be "true" or
        // "false". Later checks compare Length before reading indexes 3 to 8.
        objectives = xDoc.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();
        #region Object Orders
        if (objectives[2] == true)
        {
            orderNo = xDoc.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
            orderCounts = xDoc.Root.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();

            // A count of 0 in the file is replaced with the matching board tally from the loops
            // above. Order 21 takes Object_Box, 29 Sugar_strip_glass, 53 HardchocolateObj, 11
            // JellyO, 13 Object_Egg_Positive, 14 Object_ColorShell and 7 Object_Eggless. For
            // example, No "11,21" with Counts "0,15" and a JellyO of 3 become counts 3 and 15.
            // Non-zero counts are kept.
            for (int j = 0; j < orderNo.Count; ++j)
            {
                if (orderNo[j] == 21 && orderCounts[j] == 0)
                {
                    orderCounts[j] = Object_Box;
                }
                else if (orderNo[j] == 29 && orderCounts[j] == 0)
                {
                    orderCounts[j] = Sugar_strip_glass;
                }
                else if (orderNo[j] == 53 && orderCounts[j] == 0)
                {
                    orderCounts[j] = HardchocolateObj;
                }
                else if (orderNo[j] == 11 && orderCounts[j] == 0)
                {
                    orderCounts[j] = JellyO;
                }
                else if (orderNo[j] == 13 && orderCounts[j] == 0)
                {
                    orderCounts[j] = Object_Egg_Positive;
                }
                else if (orderNo[j] == 14 && orderCounts[j] == 0)
                {
                    orderCounts[j] = Object_ColorShell;
                }
                else if (orderNo[j] == 7 && orderCounts[j] == 0)
                {
                    orderCounts[j] = Object_Eggless;
                }
            }
        }

        #endregion
        // Sprite id used for order 10; it stays 1001 when the level has no IceCreamShape element
        // or its first shape matches no group.
        int ICE_CREAM_TYPE = 1001;

        if (xDoc.Root.Element("IceCreamShape") != null)
        {
            var IC_List = xDoc.Root.Element("IceCreamShape").Value.Split(',').Select(int.Parse).ToArray().ToList();

            if (IC_List.Count > 0)
            {
                var shapeNo = IC_List[0];
                // Only the first shape counts, and shapes fall into five groups by their step of
                // five. Shapes 1, 6, 11, 16 and 21 give 1001, and so on up to 5 through 25 giving
                // 1005. For example, shape 12 gives 1002.
                if (shapeNo == 1 || shapeNo == 6 || shapeNo == 11 || shapeNo == 16 || shapeNo == 21)
                {
                    ICE_CREAM_TYPE = 1001;
                }
                else if (shapeNo == 2 || shapeNo == 7 || shapeNo == 12 || shapeNo == 17 || shapeNo == 22)
                {
                    ICE_CREAM_TYPE = 1002;
                }
                else if (shapeNo == 3 || shapeNo == 8 || shapeNo == 13 || shapeNo == 18 || shapeNo == 23)
                {
                    ICE_CREAM_TYPE = 1003;
                }
                else if (shapeNo == 4 || shapeNo == 9 || shapeNo == 14 || shapeNo == 19 || shapeNo == 24)
                {
                    ICE_CREAM_TYPE = 1004;
                }
                else if (shapeNo == 5 || shapeNo == 10 || shapeNo == 15 || shapeNo == 20 || shapeNo == 25)
                {
                    ICE_CREAM_TYPE = 1005;
                }
            }
        }
        #region OrderObjective
        if (objectives[1] == true)
        {
            visiableGameMode(9);
            int JellyObjectiveCount = int.Parse(xDoc.Root.Element("JellyObjectiveCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                // Claims the first slot that is still named objective-N and inactive. The rename
                // takes it out of later searches.
                Transform item = ObjectiveRootContainer.Find("objective-" + i);
                if (item != null && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.name = "ObjJelly";
                    item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objLayer");
                    item.Find("txt-Count").GetComponent<Text>().text = JellyObjectiveCount.ToString();
                    item.Find("img-objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
                    item.Find("img-objective").GetComponent<Image>().SetNativeSize();
                    break;
                }
            }

        }
        // The Length check skips stone when the Objectives list has three or fewer entries.
        if (objectives.Length > 3 && objectives[3] == true)
        {
            visiableGameMode(10);
            int StoneObjectiveCount = int.Parse(xDoc.Root.Element("StoneObjectiveCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform item = ObjectiveRootContainer.Find("objective-" + i);
                if (item != null && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.name = "ObjStone";
                    item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objWalnut");
                    item.Find("txt-Count").GetComponent<Text>().text = StoneObjectiveCount.ToString();
                    break;
                }
            }
        }

        // Each order takes its own slot in list order. Any order left over after objective-1 to
        // objective-4 are taken gets no slot.
        if (objectives[2] == true)
        {
            for (int i = 0; i < orderNo.Count; i++)
            {
                for (int j = 1; j <= 4; j++)
                {
                    Transform item = ObjectiveRootContainer.Find("objective-" + j);
                    if (item != null && !item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                        item.name = "img-gameobjective-" + orderNo[i];
                        // Order 10 is drawn with the popsicle sprite for this level's ice cream
                        // shape; other orders use their own id.
                        if (orderNo[i] == 10)
                        {
                            setOrderSprite(item.Find("img-objective"), ICE_CREAM_TYPE);
                        }
                        else
                        {
                            setOrderSprite(item.Find("img-objective"), orderNo[i]);

                        }
                        item.Find("txt-Count").GetComponent<Text>().text = orderCounts[i].ToString();

                        #region Gameplay modes
                        if (orderNo[i] == 30)
                        {
                            visiableGameMode(12);
                        }
                        else if (orderNo[i] == 42 || orderNo[i] == 54)
                        {
                            // Orders 42 and 54 share a mode; the flag is 1 for 54 and 0 for 42.
                            PlayerPrefs.SetInt("Objective_rockCanday", 0);
                            if (orderNo[i] == 54)
                            {
                                PlayerPrefs.SetInt("Objective_rockCanday", 1);
                            }
                            visiableGameMode(11);
                        }
                        else if (orderNo[i] == 43)
                        {
                            visiableGameMode(1);
                        }
                        else if (orderNo[i] == 44)
                        {
                            visiableGameMode(2);
                        }
                        else if (orderNo[i] == 52)
                        {
                            visiableGameMode(3);
                        }
                        else if (orderNo[i] == 53)
                        {
                            visiableGameMode(13);
                        }
                        else
                        {
                            visiableGameMode(0);
                        }
                        #endregion
                        break;
                    }
                }
            }
        }
        if (objectives.Length > 5 && objectives[5] == true)
        {
            visiableGameMode(4);
            int Ingredient = int.Parse(xDoc.Root.Element("Ingredient").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform item = ObjectiveRootContainer.Find("objective-" + i);
                if (item != null && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.name = "ObjIng";
                    item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objFish");
                    item.Find("txt-Count").GetComponent<Text>().text = Ingredient.ToString();
                    item.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(76.0f, 74.0f);
                    item.Find("img-objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
                    break;
                }
            }
        }
        // This search also tries objective-5, which the other objectives do not.
        if (objectives.Length > 6 && objectives[6] == true)
        {
            int FlowerObjectiveCount = int.Parse(xDoc.Root.Element("FlowerObjectiveCount").Value);
            for (int i = 1; i <= 5; i++)
            {
                Transform item = ObjectiveRootContainer.Find("objective-" + i);
                if (item != null && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.name = "ObjFlower";
                    item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objFlower");
                    item.Find("txt-Count").GetComponent<Text>().text = FlowerObjectiveCount.ToString();
                    break;
                }
            }
        }
        if (objectives.Length > 7 && objectives[7] == true)
        {
            int spObjCount = int.Parse(xDoc.Root.Element("spObjCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform item = ObjectiveRootContainer.Find("objective-" + i);
                if (item != null && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.name = "spObj";
                    item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "spObj");
                    item.Find("txt-Count").GetComponent<Text>().text = spObjCount.ToString();
                    break;
                }
            }
        }
        // Only the first boss element found is used, checked in the order boss1, boss2, boss3, and
        // its number is stored as LoadingHintBoostBoss. Boss slots show no count text.
        if (objectives.Length > 8 && objectives[8] == true)
        {
            if (xDoc.Root.Element("boss1HealthCount") != null)
            {
                PlayerPrefs.SetInt("LoadingHintBoostBoss", 1);
                visiableGameMode(5);
                for (int i = 1; i <= 4; i++)
                {
                    Transform item = ObjectiveRootContainer.Find("objective-" + i);
                    if (item != null && !item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                        item.name = "boss1";
                        item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "worm-1-8");
                        item.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
                        break;
                    }
                }
            }
            else if (xDoc.Root.Element("boss2HealthCount") != null)
            {
                PlayerPrefs.SetInt("LoadingHintBoostBoss", 2);
                visiableGameMode(6);
                for (int i = 1; i <= 4; i++)
                {
                    Transform item = ObjectiveRootContainer.Find("objective-" + i);
                    if (item != null && !item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                        item.name = "boss2";
                        item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "worm-2-9");
                        item.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
                        break;
                    }
                }
            }
            else if (xDoc.Root.Element("boss3HealthCount") != null)
            {
                PlayerPrefs.SetInt("LoadingHintBoostBoss", 3);
                for (int i = 1; i <= 4; i++)
                {
                    Transform item = ObjectiveRootContainer.Find("objective-" + i);
                    if (item != null && !item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                        item.name = "boss3";
                        item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "worm-2-9");
                        item.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
                        break;
                    }
                }
            }
        }

        // Princess is handled last, so it takes the last free slot after all other objectives.
        if (objectives.Length > 4 && objectives[4] == true)
        {
            visiableGameMode(8);
            int totalPrincess = int.Parse(xDoc.Root.Element("totalPrincess").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform item = ObjectiveRootContainer.Find("objective-" + i);
                if (item != null && !item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    item.name = "ObjPrincess";
                    item.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bird-1");
                    item.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(89.0f, 69.0f);
                    item.Find("txt-Count").GetComponent<Text>().text = totalPrincess.ToString();
                    break;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Sets the objective image sprite from an order or object id. Ids with no branch, such as 10
    /// or 34, leave the image's current sprite in place.
    /// </summary>
    public void setOrderSprite(Transform t, int i)
    {
        if (i == 0)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1");
        }
        else if (i == 1)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_2");
        }
        else if (i == 2)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_3");
        }
        else if (i == 3)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_4");
        }
        else if (i == 4)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_5");
        }
        else if (i == 5)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_6");
        }
        else if (i == 6)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_7");
        }
        else if (i == 7)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "wobble_obj");
        }
        else if (i == 8)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objGift");
        }
        else if (i == 9)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "fruit-box-obj");
        }
        else if (i == 1001)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "popsicle_1_objective");
        }
        else if (i == 1002)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "popsicle_2_objective");
        }
        else if (i == 1003)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "popsicle_3_objective");
        }
        else if (i == 1004)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "popsicle_4_objective");
        }
        else if (i == 1005)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "popsicle_5_objective");
        }
        else if (i == 11)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "jam");
        }
        else if (i == 12)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "pizza-obj");
        }
        else if (i == 13)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "ColorShellObj");
        }
        else if (i == 14)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "power-blast-object");
        }
        else if (i == 15)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objCandyBag");
        }
        else if (i == 16)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Licorice machine");
        }
        else if (i == 17)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "obj-colour-mold");
        }
        else if (i == 18)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "color-changer_obj");
        }
        else if (i == 19)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bird and objective");
        }
        else if (i == 20)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "oven_obj");
        }
        else if (i == 21)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Licorice");
        }
        else if (i == 22)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objHoneyComb");
        }
        else if (i == 23)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objMines");
        }
        else if (i == 24)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "multiColorObj");
        }
        else if (i == 25)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "shapedHcObj");
        }
        else if (i == 26)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bugPositive");
        }
        else if (i == 27)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bugNagative");
        }
        else if (i == 28)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "eggPositive");
        }
        else if (i == 29)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "frozen_fruit");
        }
        else if (i == 30)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objObjectB");
        }
        else if (i == 31)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "wormObj");
        }
        else if (i == 32)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "wormBigObj");
        }
        else if (i == 33)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objRobot");
        }
        else if (i == 53)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objParachute");
        }
        else if (i == 35)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "locker-obj");
        }
    }

}
