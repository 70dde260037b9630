/*
 * Level tournament popups: the intro, the completion and the rewards-display variant are one
 * component with two flags, plus two timer labels and a closed-notice screen. Start reads the
 * current tournament's rewards and shows a tile for each reward from PowerContainer. The
 * completion variant also pays the rewards, animates coins and the life reward into the header
 * buttons, and stops the tournament. OnEnable and OnDisable do the setup and teardown around that:
 * repeat mode scheduling, subscribing to the login event, share buttons, a pending life payout,
 * and resuming the episode screen. The timer labels only show strings pushed by the static timer
 * events while they are enabled.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
public class LevelTournament_Status : MonoBehaviour
{
    public Text Title_txt;
    public bool IsCompletePopup;
    /// <summary>
    /// True for the variant that only lists rewards: OK just backs out instead of starting levels,
    /// it plays no opening sound, and OnDisable does not ask the episode screen for a tournament
    /// popup.
    /// </summary>
    public bool IsRewardsDisplayPopup = false;
    private GameObject TW_Share;
    private GameObject FB_Share;
    /// <summary>
    /// Set only when this popup opens the connection screen, so OnLoginCompleted ignores logins
    /// that were started elsewhere.
    /// </summary>
    private bool isLoginClick;
    /// <summary>
    /// Two-step share state: the first successful share sets it, and a share that succeeds while it
    /// is already set closes the popup. OnEnable presets it when the second share button is hidden,
    /// so one share is enough to close.
    /// </summary>
    private bool isOtherShare;
    /// <summary>
    /// Reward tiles; a tile is matched to a reward when its GameObject name equals the reward Id's
    /// ToString().
    /// </summary>
    public List<GameObject> PowerContainer = new List<GameObject>();
    public Transform coinPaticle;
    public Transform rewardsContainer;
    private TournamentTypes CurrentActiveType;
    List<RewardDetails> rewards = new List<RewardDetails>();
    public AudioClip TournamentCompleteSound;
    public AudioClip CoinCollectSound;
    public AudioClip LifeCollectSound;
    public Sprite img_Coin;
    public Sprite img_Gems;
    public Transform LifeAnim;
    /// <summary>
    /// Set from the coin reward; it caps how many coin sprites fly (at most 10).
    /// </summary>
    private int CoinsToAdd;
    /// <summary>
    /// Coin balance read before the coin reward is paid; StartCoinAnimation counts the label up
    /// from it.
    /// </summary>
    private int totalCoins;
    private int GemsToAdd;
    private int totalGems;

    public AudioClip PopupStart;
    /// <summary>
    /// True from the moment the life animation starts until the life reward is paid, by the tween
    /// or by OnDisable, whichever comes first; each clears it before paying so the reward is paid
    /// once.
    /// </summary>
    private bool isLifeRewardPending;

    private void Start()
    {
        // The intro variant records that it was shown; the completion variant plays its own sound
        // instead.
        if (!IsCompletePopup)
        {
            PlayerPrefs.SetInt("LevelTournamentPopup", 1);
            if (AudioManager.isSoundEnabled && !IsRewardsDisplayPopup)
                transform.audio_playOneShot(PopupStart);
        }
        else
        {
            if (AudioManager.isSoundEnabled)
                transform.audio_playOneShot(TournamentCompleteSound);
        }
        // With no current tournament details no tile is shown and nothing is paid or stopped.
        if (LevelTournamentManager.Instance.CurrentTournamentDetails != null)
        {
            rewards = LevelTournamentManager.Instance.CurrentTournamentDetails.rewards;
            CurrentActiveType = LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType;
            // Fits longer reward lists: 7 or more rewards scale to 0.7, 5 or 6 to 0.78, and 4 or
            // fewer keep the prefab scale.
            if (rewards.Count > 6)
                rewardsContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            else if (rewards.Count > 4)
                rewardsContainer.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
            for (int i = 0; i < rewards.Count; i++)
            {
                // Returns -1 when no tile has this name; the reward is then not shown, but the
                // completion variant still pays it below.
                int result = PowerContainer.FindIndex(f => f.name == rewards[i].Id.ToString());
                if (result > -1)
                {
                    PowerContainer[result].SetActive(true);
                    if (PowerContainer[result].name == "InfiniteLife")
                    {
                        // A value of 1 uses the "txt_2Hours" locale key and any other value uses
                        // "txt_HoursLife"; both replace "###" with the value.
                        if (rewards[i].Value == 1)
                            PowerContainer[result].transform.Find("Image/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID("txt_2Hours", new TextFormation("###", rewards[i].Value.ToString()));
                        else
                            PowerContainer[result].transform.Find("Image/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetFormattedTextFromID("txt_HoursLife", new TextFormation("###", rewards[i].Value.ToString()));
                    }
                    else
                    {
                        PowerContainer[result].transform.Find("Image/Text").gameObject.SetActive(true);
                        PowerContainer[result].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value.ToString();
                    }
                    // Moving each shown tile to the end in turn leaves the tiles in the order of
                    // the rewards list.
                    PowerContainer[result].transform.SetAsLastSibling();
                }
                if (IsCompletePopup)
                {
                    if (rewards[i].Id == GameRewardType.Coin)
                    {
                        // Read in the same pass before the coin reward is paid at the payout
                        // below, so it holds the pre-reward balance.
                        totalCoins = UserProfile.CoinBalance;

                        CoinsToAdd = rewards[i].Value;
                        if (result > -1)
                            StartCoroutine("StartCoinAnimation", PowerContainer[result]);
                    }

                    // The life reward is not paid here when its tile is shown; StartLifeAnimation
                    // pays it when its tween completes, or OnDisable pays it if the popup closes
                    // before then.
                    if (rewards[i].Id == GameRewardType.InfiniteLife)
                    {
                        if (result > -1)
                        {
                            isLifeRewardPending = true;
                            StartCoroutine("StartLifeAnimation", PowerContainer[result]);
                        }
                        else
                            UserProfile.instance.UpdateCollectedRewards(rewards[i].Id, rewards[i].Value, false);
                       
                    }
                    // Every reward except the life reward is paid here at once, coins included;
                    // the coin animation only updates the label.
                    if (rewards[i].Id != GameRewardType.InfiniteLife)
                    {
                        UserProfile.instance.UpdateCollectedRewards(rewards[i].Id, rewards[i].Value, false);
                    }
                }
            }

            //to show plus button only for next to last element , here "Image-plus" is for hiding plus button for last reward element which will be in front of ok,share buttons
            List<GameObject> activeChild = new List<GameObject>();
            // Moves the life tile after every other tile so it is the last one, whatever its place
            // in the rewards list.
            if (rewardsContainer.Find("InfiniteLife") != null && rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
            {
                rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
            }
            foreach (Transform child in rewardsContainer)
            {
                if (child.gameObject.activeSelf)
                {
                    activeChild.Add(child.gameObject);
                }

            }
            // With no child of the container active the list is empty and nothing is hidden.
            GameObject lastchild = activeChild.Count > 0 ? activeChild[activeChild.Count - 1] : null;
            if (lastchild != null)
            {
                if (lastchild != null && lastchild.transform.Find("Image-plus") != null)
                    lastchild.transform.Find("Image-plus").gameObject.SetActive(false);
            }

            // Runs after the rewards are held in the rewards field, which the coroutines and
            // OnDisable use from then on.
            if (IsCompletePopup)
            {
                PlayerPrefs.SetInt("LevelTournamentCompleted", 1);
                // The tournament id comes from PlayerPrefs, with "0" when none is stored.
                Singleton<DataBaseManager>.Instance.UpdateLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId", "0"), false);
                LevelTournamentManager.Instance.StopTournament();
            }
        }

    }

    public IEnumerator StartCoinAnimation(GameObject coinObj)
    {
        // Lets the popup open before coins start to fly.
        yield return new WaitForSeconds(1f);

        if (coinObj != null)
        {
            Text cointxt = this.transform.Find("btn-coins/Text-coins").GetComponent<Text>();
            // Count worked through: CoinsToAdd 250 flies 10 coins, 3 flies 3, 0 flies none.
            for (int i = 1; i <= (CoinsToAdd > 10 ? 10 : CoinsToAdd); i++)
            {
                // Each flying coin is a copy of the tile's image with the coin sprite and without
                // the value text.
                GameObject coinobj = GameObject.Instantiate(coinObj.transform.Find("Image").gameObject);
                coinobj.GetComponent<Image>().sprite = img_Coin;
                coinobj.transform.Find("Text").gameObject.SetActive(false);
                // Reparented to the tile's grandparent, outside the scaled rewards container;
                // localScale is reset to one next.
                coinobj.transform.SetParent(coinObj.transform.parent.parent.transform);//for moving coin to button in offerpopup
                coinobj.transform.localScale = Vector3.one;
                coinobj.transform.position = coinObj.transform.Find("Image").position;
                // It shrinks to half size in 0.3 s while it moves to the coin button over 0.5 s.
                coinobj.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                coinobj.transform.DOMove(this.transform.Find("btn-coins/Image-coins").transform.position, 0.5f).OnComplete(() =>
                {
                    GameObject particleObj = GameObject.Instantiate(coinPaticle.gameObject);
                    particleObj.transform.SetParent(this.transform);
                    particleObj.transform.position = this.transform.Find("btn-coins/Image-coins").transform.position;
                    particleObj.gameObject.SetActive(true);

                    // Keeps the counting label from going past the real balance.
                    if (totalCoins + i <= UserProfile.CoinBalance)
                    {
                        cointxt.text = (totalCoins + i).ToString();
                    }
                    if (AudioManager.isSoundEnabled)
                        transform.audio_playOneShot(CoinCollectSound);
                    Destroy(coinobj);
                });
                // Coins leave 0.05 s apart.
                yield return new WaitForSeconds(0.05f);
            }
            // Timing worked through: the last coin starts, the loop waits 0.05 s and then this 0.5
            // s, which is 0.55 s, longer than its 0.5 s flight, so the final balance is written
            // after the last coin lands.
            yield return new WaitForSeconds(0.5f);
            cointxt.text = UserProfile.CoinBalance.ToString();//after coin animation end coin is set using player prefs coins
        }
    }

    IEnumerator StartLifeAnimation(GameObject coinObj)
    {
        // Begins a little after the coin animation.
        yield return new WaitForSeconds(1.15f);

        Text cointxt = this.transform.Find("life-button-panel/btn-life/Image-heart/Text-LivesCount").GetComponent<Text>();

        // A copy of LifeAnim flies from the life tile's text to the lives counter over 2 s with an
        // InOutSine ease.
        GameObject coinobj = GameObject.Instantiate(LifeAnim.gameObject);
        coinobj.transform.localScale = Vector3.one;
        coinobj.transform.position = coinObj.transform.Find("Image/Text").position;
        coinobj.gameObject.SetActive(true);
        coinobj.transform.DOMove(cointxt.transform.position, 2f).OnComplete(() =>
        { 
            GameObject particleObj = GameObject.Instantiate(coinPaticle.gameObject);
            particleObj.transform.SetParent(this.transform);
            particleObj.transform.position = cointxt.transform.position;
            particleObj.gameObject.SetActive(true);
            cointxt.text = "∞";
            if (AudioManager.isSoundEnabled)
                transform.audio_playOneShot(LifeCollectSound);
            Destroy(coinobj);
            // Only the first InfiniteLife entry is paid here, and only if OnDisable has not
            // already paid it.
            int result = rewards.FindIndex(o => o.Id == GameRewardType.InfiniteLife);
            if(result != -1 && isLifeRewardPending)
            {
                isLifeRewardPending = false;
                UserProfile.instance.UpdateCollectedRewards(rewards[result].Id, rewards[result].Value, false);
            }
        }).SetEase(Ease.InOutSine);
    }

    public void OnOkPressed(Transform clickedButton)
    {
        // Shared gate for all buttons: the 0.5 s input lock stops a double tap from running the
        // action twice.
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);

            if (IsRewardsDisplayPopup)
                Singleton<StackManager>.Instance.OnBackButtonPressed(true);
            else
                StartTournament();
        }
    }

    void StartTournament()
    {
        // Starts the levels, closes this popup, and then restarts the episode screen's state
        // coroutine if that screen exists.
        Singleton<LevelTournamentManager>.Instance.StartTournamentLevels();
        OnClose();
        if (EpisodeScreenManager.instance != null)
        {

            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            OnClose();
        }
    }
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    private void OnLoginCompleted(bool isSuccess)
    {
        // Acts only on a successful login that this popup asked for; the flag is cleared whatever
        // the result.
        if (isLoginClick && isSuccess)
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
            // The share dialog opens one second after the back action.
            Invoke("ShareDialogCalled", 1.0f);
        }

        isLoginClick = false;
    }

    public void OnshareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // The share logic runs after the same 0.5 s delay as the input lock, through Invoke by
            // method name.
            Invoke("OnshareButton", 0.5f);
        }
    }

    private void OnshareButton()
    {
        // Order of checks: no connection shows an error; a logged-in user shares at once;
        // otherwise the connection screen opens and OnLoginCompleted continues the share.
        if (!UserProfile.instance.isInternetAvailable())
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        else if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
            ShareDialogCalled();
        else
        {
            isLoginClick = true;
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
        }
    }

    void OnEnable()
    {
        // Runs before Start, so the coin label shows the balance before the coin reward is paid.
        if (IsCompletePopup)
        {
            // The coin label is set to the current balance here, before the repeat-mode checks.
            Text cointxt = transform.Find("btn-coins/Text-coins").GetComponent<Text>();
            cointxt.text = UserProfile.CoinBalance.ToString();

            //to know whether level tournament with repeat mode is start here
            if (Constants.LevelTournamentWithRepeatMode)
            {
                // 3 because for each lt it should have chance to start only once. 1st =level tournament, 2=start fo repeat mode,3= complete repeat
                if (LevelTournamentTimer.Instance.RemainingTime > Constants.LT_RepeatModeStartSeconds + Constants.LT_EndSecondsbeforEndTime && TournamentManager.Instance.GetCurrentLTRepeatMode() < 3)
                {
                    // The current tournament and reward details are copied to the _Repeat keys,
                    // which OnDisable checks before it starts the repeat timer.
                    var currentLTTournament_detail = PlayerPrefs.GetString("LevelTournamentDetails", string.Empty);
                    var currentLTTournament_rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails", string.Empty);
                    TournamentManager.Instance.SetLTRepeatModeStatus();//set this for not enter into again repeat mode
                    PlayerPrefs.SetString("LevelTournamentDetails_Repeat", currentLTTournament_detail);
                    PlayerPrefs.SetString("LevelTournamentRewardsDetails_Repeat", currentLTTournament_rewards);
                    //stared repeat mode from current time
                    PlayerPrefs.SetString("LevelTournament_RepeatModeStartTime", IpAddressManager.Instance.GetCurrentServerTime().AddSeconds(Constants.LT_RepeatModeStartSeconds - 60).ToString());
                    //For unbiased Time
                    PlayerPrefs.SetString("LevelTournament_RepeatModeStartTime_Unbiased", UnbiasedTime.Instance.Now().ToUniversalTime().AddSeconds(Constants.LT_RepeatModeStartSeconds - 60).ToString());
                    // The countdown runs from now: the OK button reads it before OnDisable starts it.
                    TournamentManager.Instance.StartRepeatModeTimer();
                }
                else
                {
                    LevelTournamentManager.Instance.EndLevelTournamentEvent();
                }
            }
        }
        // Subscribed on every enable and removed in OnDisable, so a hidden popup does not handle
        // logins.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        if (IsCompletePopup)
        {
            TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
            FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;

            // With sharing available, the coin icon on the second share button is hidden; if that
            // button's service is missing, the button is hidden and isOtherShare is preset.
            if (Constants.isFacebookAvaiable)
            {
                if (TW_Share.transform.Find("img-coin") != null)
                {
                    TW_Share.transform.Find("img-coin").gameObject.SetActive(false);
                }
                if (!Singleton<FacebookManager>.Instance.isTwitterAvaiable)
                {
                    TW_Share.SetActive(false);
                    isOtherShare = true;
                }
            }
            else
            {
                // With sharing unavailable both share buttons are hidden.
                TW_Share.SetActive(false);
                FB_Share.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        if (IsCompletePopup)
        {
            // Pays the life reward when the popup closes before the life tween has finished.
            if (isLifeRewardPending)
            {
                isLifeRewardPending = false;
                int lifeIndex = rewards.FindIndex(o => o.Id == GameRewardType.InfiniteLife);
                if (lifeIndex != -1)
                    UserProfile.instance.UpdateCollectedRewards(rewards[lifeIndex].Id, rewards[lifeIndex].Value, false);
            }
            if (EpisodeScreenManager.instance != null)
            {
                // Resets the episode screen to episode 0 and restarts its state coroutine.
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
                if (Singleton<StackManager>.Instance.PeekScreen() != null)
                {
                    // A boost screen left on top of the stack is popped along with this popup.
                    if (Singleton<StackManager>.Instance.PeekScreen().name == "LevelTournament_5_Boost" || Singleton<StackManager>.Instance.PeekScreen().name == "LevelTournament_10_Boost")
                        Singleton<StackManager>.Instance.PopScreeen();
                }
            }
            // Starts the repeat timer only when OnEnable stored both repeat keys with a non-empty
            // value.
            if(Constants.LevelTournamentWithRepeatMode && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty)) &&
                !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat", string.Empty)))
            {
                TournamentManager.Instance.StartRepeatModeTimer();
            }
        }
        // Only the intro variant asks the episode screen to check for a tournament popup when it
        // closes.
        if (!IsCompletePopup && !IsRewardsDisplayPopup)
        {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }

    void ShareDialogCalled()
    {
        if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            // Range with int arguments excludes the upper bound, so the banner is 1, 2 or 3; for
            // example 2 gives "level_completed_banner_2.jpg" under FBBanner_Path.
            int banner = UnityEngine.Random.Range(1, 4);
            string tournament_image_path = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_" + banner.ToString() + ".jpg";
            // Level_5 uses one title and any other tournament type uses the other.
            string tournamentType_text = CurrentActiveType == TournamentTypes.Level_5 ? "Puzzle Palace" : "Treasure Trail";
            Singleton<FacebookManager>.Instance.ShareMessage(tournamentType_text, "I got some awesome prizes for completing the latest special event in " + Constants.GameName + ". Want some rewards of your own? Come join me!", Singleton<FacebookManager>.Instance.FBStoreLink, tournament_image_path, OnShareCompleted);
        }
    }

    private void OnShareCompleted(bool isDone)
    {
        // A failed or cancelled share changes nothing; a successful one hides the button and may
        // close the popup, as isOtherShare describes.
        if (isDone)
        {
            if (isOtherShare)
            {
                OnClose();
            }
            isOtherShare = true;
            FB_Share.SetActive(false);
        }
    }
    public void OnTwShareClick(GameObject button)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(button.transform, ButtonTypes.blue_button_type_1);
            // Same delayed pattern as the other share button: the post runs 0.5 s after the tap.
            Invoke("TwShare", 0.5f);
        }
    }

    private void TwShare()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // A user who is not logged in logs in first, and the post runs only if the login
            // succeeds.
            if (!Singleton<FacebookManager>.Instance.twitterInstance.isUserLoggin())
                Singleton<FacebookManager>.Instance.twitterInstance.Login((bool IsUserLogedIn) =>
                {
                    if (IsUserLogedIn)
                        OnSuccessfullyTwittwePost();
                });
            else
                OnSuccessfullyTwittwePost();
        }
        else
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
    }

    void OnSuccessfullyTwittwePost()
    {

        string localeId = "txtTwEvent";

        // The post text is the localized "txtTwEvent" string followed by a space and the store
        // link.
        string text = Singleton<LocaleManager>.Instance.GetTextFromID(localeId) + string.Empty;
        Singleton<FacebookManager>.Instance.twitterInstance.PostDialog(text + " " + Singleton<FacebookManager>.Instance.TWStoreLink, (bool isShare) =>
        {
            if (isShare)
            {
                // Same two-step rule as OnShareCompleted, for the other share button.
                if (isOtherShare)
                {
                    OnClose();
                }
                isOtherShare = true;
                TW_Share.SetActive(false);
            }
        });
    }
}

/// <summary>
/// Label for the main tournament countdown; it shows each string that the static timer event sends
/// while the label is enabled.
/// </summary>
public class LevelTournament_TxtTimer : MonoBehaviour
{
    public Text txtTimer;

    private void OnEnable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
        // Falls back to a Text on the same object when none is set in the inspector.
        if (txtTimer == null)
            txtTimer = GetComponent<Text>();
        // Shows zeros until the first timer update arrives.
        txtTimer.text = "00:00:00";
    }

    private void LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
    }

    private void OnDisable()
    {
        // Unsubscribing from the static event stops a hidden or destroyed label from receiving
        // updates.
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
    }
}


/// <summary>
/// Same label behaviour as LevelTournament_TxtTimer, for the repeat-mode countdown; it always uses
/// the Text on its own object.
/// </summary>
public class LevelTournament_TxtTimer_Repeat : MonoBehaviour
{
    Text txtTimer_Repeat;

    private void OnEnable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
        txtTimer_Repeat = transform.GetComponent<Text>(); 
        if(txtTimer_Repeat == null)
            txtTimer_Repeat = GetComponent<Text>();
        txtTimer_Repeat.text = "00:00:00";
    }

    private void LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent(string obj)
    {
        txtTimer_Repeat.text = obj;
    }

    private void OnDisable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
    }
}

/// <summary>
/// Screen shown when a tournament has closed; it shows the image for the tournament type and, when
/// it is dismissed, stops the tournament and resumes the episode screen.
/// </summary>
public class LevelTournament_closed : MonoBehaviour
{
    public Image img_level5;
    public Image img_Level10;
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            OnClose();
        }
    }

    void OnEnable()
    {
        // Reads CurrentTournamentDetails without a null check, so it must be set before this
        // screen is enabled. This also clears the stack's close-flow flag.
        LevelTournamentManager.Instance.InvokeTournamentCloseEvent(LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType);
        Singleton<StackManager>.Instance.DoCheckTournamentCloseFlow = false;
        // Level_5 shows img_level5 and any other type shows img_Level10.
        if (LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
            img_level5.gameObject.SetActive(true);
        else
            img_Level10.gameObject.SetActive(true);
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // The tournament is stopped and the episode reset only while the episode screen exists and
        // is active.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.transform.gameObject.activeSelf)
        {
            LevelTournamentManager.Instance.StopTournament();
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
        // As in the completion popup, a boost screen left on top of the stack is popped as well.
        if (Singleton<StackManager>.Instance.PeekScreen() != null)
        {
            if (Singleton<StackManager>.Instance.PeekScreen().name == "LevelTournament_5_Boost" || Singleton<StackManager>.Instance.PeekScreen().name == "LevelTournament_10_Boost")
                Singleton<StackManager>.Instance.PopScreeen();
        }
    }
}
