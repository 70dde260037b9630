/*
 * Runs a tournament result popup. Start reads the player's rank and total score from
 * TournamentController, shows the matching reward icons, badge and score, and then claims the
 * rewards at once. OnClaim sends the claim and, on success, credits each reward by its PowerId.
 * The share buttons run Facebook and Twitter flows, and the shared isOtherShare flag closes the
 * popup on a completed share once it is already set. Button handlers check
 * InputController.canInput, block input and defer their work through Invoke by method name, so
 * those method names must stay as they are.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tournament_winner : MonoBehaviour
{

    [SerializeField]
    public List<TournamentRewardDetails> Tournament_Reward = new List<TournamentRewardDetails>();

    /// <summary>
    /// Zero means no rank, and both Start and OnClaim skip reward handling for it.
    /// </summary>
    private int CurrentRank;
    private int blastCount;

    public Transform ObjectsContainer;
    public Transform Content;

    public GameObject loadingBar;
    GameObject TW_Share;
    GameObject FB_Share;
    bool isLoginClick;
    bool isOtherShare;
    private IEnumerator Start()
    {
        Singleton<InputController>.Instance.DisableInputForDelay(1f);
        if (AudioManager.isSoundEnabled)
        {
            GetComponent<AudioSource>().Play();
        }

        CurrentRank = Singleton<TournamentController>.Instance.UserRank;
        blastCount = Singleton<TournamentController>.Instance.TournamentTotalScore;
        if (CurrentRank != 0)
        {
            TournamentRewardDetails RewardDetails;
            // Find returns the first entry whose Rank equals the player's rank. With no entry, no
            // reward icons are shown, but the badge and score still are.
            RewardDetails = Tournament_Reward.Find(o => o.Rank == CurrentRank);
            if (RewardDetails != null)
            {
                foreach (var rwd in RewardDetails.RewardList)
                {
                    // Each reward needs a child named "Reward-" plus its PowerId, because Find
                    // returns null otherwise. PowerId 20 is shown as hours, so a Count of 2
                    // displays "2h".
                    var tr = ObjectsContainer.Find("Reward-" + rwd.PowerId);
                    tr.gameObject.SetActive(true);
                    if (rwd.PowerId == 20)
                        tr.Find("icon/text").GetComponent<Text>().text = rwd.Count + "h";
                    else
                        tr.Find("icon/text").GetComponent<Text>().text = rwd.Count.ToString();
                }
            }
            // Ranks 1 to 3 get their own badge, and any higher rank, for example 7, uses badge-4.
            if (CurrentRank < 4)
                Content.Find("img-banner/badge-" + CurrentRank).gameObject.SetActive(true);
            else
                Content.Find("img-banner/badge-4").gameObject.SetActive(true);

            Content.Find("img-banner/reward-panel/txt-blastCount").GetComponent<Text>().text = blastCount.ToString();
        }
        // Ranks 1 and 2 shrink the reward row to 0.7 and 0.8 scale, and other ranks keep the scale
        // set in the scene.
        if (CurrentRank == 1)
        {
            ObjectsContainer.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        else if (CurrentRank == 2)
        {
            ObjectsContainer.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        OnClaim();
        yield return new WaitForSeconds(1);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
        
    }
    public void OnClaimPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            Invoke("OnClaim", 0.5f);
        }
        
    }
    void ShowLoading()
    {
        if(loadingBar != null)
        {
            // Schedules FinishLoading as a 15 second timeout, so the loading bar still hides if
            // the claim callback never runs.
            Invoke("FinishLoading", 15);
            loadingBar.gameObject.SetActive(true);
        }
    }
    void FinishLoading()
    {
        if(loadingBar != null)
        {
            loadingBar.gameObject.SetActive(false);
            CancelInvoke("FinishLoading");
        }
    }
    void OnClaim()
    {
        // When offline, input is re-enabled, an error is shown and no claim request is made.
        if (!UserProfile.instance.isInternetAvailable())
        {
            Singleton<InputController>.Instance.EnableInput();
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
            return;
        }
        ShowLoading();
        Singleton<TournamentController>.Instance.CallClaim(obj =>
        {
            FinishLoading();
            if (obj == DataBaseManager.RequestStatus.Success)
            {
                if (CurrentRank != 0)
                {
                    TournamentRewardDetails RewardDetails;
                    RewardDetails = Tournament_Reward.Find(o => o.Rank == CurrentRank);
                    if (RewardDetails != null)
                    {
                        foreach (var rwd in RewardDetails.RewardList)
                        {
                            // PowerId 20 starts LifeController's infinite timer for Count hours,
                            // so a Count of 2 gives 7200 seconds. PowerId 99 is skipped, and any
                            // other id adds Count to the stored count, so 3 held plus 2 gives 5.
                            if (rwd.PowerId != 20 && rwd.PowerId != 99)
                                UserProfile.instance.SetPowerCount(rwd.PowerId, UserProfile.instance.GetPowerCount(rwd.PowerId) + rwd.Count);
                            else if (rwd.PowerId == 99)
                            {
                                continue;
                            }
                            else
                            {
                                Singleton<LifeController>.Instance.StartInfiniteTimer(rwd.Count * 3600);
                            }
                        }
                    }
                }
            }
            else
            {
                // Any status other than Success shows the internet error and credits nothing.
                Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
            }
        });


    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    // Enable/Disable Events.
    void OnEnable()
    {
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }


        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        TW_Share = transform.Find("MainContent/Bottom-Panel/btn-TW-share").gameObject;
        FB_Share = transform.Find("MainContent/Bottom-Panel/btn-share").gameObject;
        // Without Facebook, both share buttons are hidden. With Facebook but no Twitter, only the
        // Twitter button is hidden, and isOtherShare is preset so that one Facebook share closes
        // the popup.
        if (Constants.isFacebookAvaiable)
        {
            if (!Singleton<FacebookManager>.Instance.isTwitterAvaiable)
            {
                TW_Share.SetActive(false);
                isOtherShare = true;
            }
        }
        else
        {
            TW_Share.SetActive(false);
            FB_Share.SetActive(false);
        }
    }

    void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
    }

    void OnLoginCompleted(bool isSuccess)
    {
        // Only a login that OnshareButton started leads on to a share: the login screen is popped
        // and the share dialog opens one second later. The flag is cleared on any login result.
        if (isLoginClick && isSuccess)
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
            Invoke("ShareDialogCalled", 1f);
        }
        isLoginClick = false;
    }

    public void OnshareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect);
            Singleton<InputController>.Instance.DisableInputForDelay();
            Invoke("OnshareButton", 0.5f);
        }
    }

    void OnshareButton()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
            return;
        }

        if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            ShareDialogCalled();
        }
        else
        {
            // Marks that this popup requested the login, so OnLoginCompleted continues into the
            // share.
            isLoginClick = true;
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection");
        }
    }

    void ShareDialogCalled()
    {
        if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            // Range with ints excludes the upper bound, so banner 1, 2 or 3 is picked.
            int random = UnityEngine.Random.Range(1, 4);
            string imgPath = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_" + random + ".jpg";

            string FbTitle = Singleton<LocaleManager>.Instance.GetTextFromID("txtRewardFbTitle");
            string FbMessage = Singleton<LocaleManager>.Instance.GetTextFromID("txtRewardFbMsg");

            Singleton<FacebookManager>.Instance.ShareMessage(FbTitle, FbMessage, Singleton<FacebookManager>.Instance.FBStoreLink, imgPath, OnShareCompleted);
        }
    }

    void OnShareCompleted(bool isDone)
    {
        // A completed share hides the Facebook button. The popup closes only if another share
        // already completed or Twitter was unavailable.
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

    public void OnTwShareClick(Transform button)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<UIAudioController>.Instance.OnButtonTap(button, ButtonTypes.blue_button_type_1);
            Invoke("TwShare", 0.5f);
        }
    }

    void TwShare()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // Posts directly when already logged in. Otherwise it logs in first and posts only if
            // the login succeeds, and a failed login does nothing further.
            if (!Singleton<FacebookManager>.Instance.twitterInstance.isUserLoggin())
            {
                Singleton<FacebookManager>.Instance.twitterInstance.Login((bool IsUserLogedIn) =>
                {
                    if (IsUserLogedIn)
                    {
                        OnSuccessfullyTwittwePost();
                    }
                });
            }
            else
            {
                OnSuccessfullyTwittwePost();
            }
        }
        else
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }
    void OnSuccessfullyTwittwePost()
    {
        string TwMsg = Singleton<LocaleManager>.Instance.GetTextFromID("txtRewardTwMsg");
        // The store link is appended after a space. A completed post hides the Twitter button and
        // follows the same close rule as the Facebook share.
        Singleton<FacebookManager>.Instance.twitterInstance.PostDialog(TwMsg + " " + Singleton<FacebookManager>.Instance.TWStoreLink, (bool isShare) =>
        {
            if (isShare)
            {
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
/// Serializable so the reward table can be edited in the inspector. Each entry ties one rank to the
/// powers and counts granted for it.
/// </summary>
[System.Serializable]
public class TournamentRewardDetails
{
    public int Rank;
    [SerializeField]
    public List<Rewards> RewardList = new List<Rewards>();

    public TournamentRewardDetails(int _Rank, List<Rewards> _RewardList)
    {
        Rank = _Rank;
        RewardList = _RewardList;
    }

    [System.Serializable]
    public class Rewards
    {
        /// <summary>
        /// OnClaim reads 20 as hours of the infinite timer and leaves 99 uncredited.
        /// </summary>
        public int PowerId;
        public int Count;
    }
}
