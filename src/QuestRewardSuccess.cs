/*
 * Shows a popup for a granted reward, where the first entry in rewards decides the icon, the
 * count, the message and whether coins are involved. Non-coin rewards are recorded in the profile
 * at once. A coin reward is added locally and, when server sync is on, confirmed through
 * DataBaseManager with a timeout that takes the coins back and offers a claim button.
 * lastRequestStage and coinsToAdd are shared by the request, its callback and the timeout, so each
 * outcome applies its coin change once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LannoLin.Controllers;

public class QuestRewardSuccess : MonoBehaviour
{
	GameObject TW_Share;
	GameObject FB_Share;
	int currentRewardDay;

    public Image rewardImage;
    public Text powerCount;
    public Text powerDescription;

    public Sprite Coin;

    public List<RewardDetails> rewards;

    public bool IsNotificationPopup;
    public Text contenttext;

    public AudioClip coinSplashCound;

    bool DisplayCoins = false;

    /// <summary>
    /// Tracks the coin sync. It stays NotDefined until a request starts and is Updating while the
    /// request waits. It then becomes Successful, Exception after a failure, or Cancelled after the
    /// timeout.
    /// </summary>
    DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;
    /// <summary>
    /// Coins granted by this popup, kept so the timeout can deduct them and a late success can add
    /// them back.
    /// </summary>
    int coinsToAdd;

    void Start()
    {
		// The great panel starts visible; the sync path may later swap it for the claim button or
		// for the Bottom-Panel layout.
		transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
        // With an empty list nothing is shown or granted, and no particles start.
        if (rewards.Count > 0)
        {
            if (rewards[0].Id == GameRewardType.Coin)
            {
                rewardImage.sprite = Coin;
            }
            else
            {
                rewardImage.sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType == rewards[0].Id).rewardImage;
            }

            rewardImage.SetNativeSize();
            powerCount.text = rewards[0].Value.ToString();
            // Here each entry is recorded only for non-coin rewards. When the first entry is a
            // coin, only its value is granted, through UpdateRewardsData.
            if (rewards[0].Id != GameRewardType.Coin)
            {
                foreach (RewardDetails data in rewards)
                {
                    UserProfile.instance.UpdateCollectedRewards(data.Id, data.Value);
                }
            }

            SetText(contenttext, rewards);
            if (rewards[0].Id == GameRewardType.Coin)
            {
                DisplayCoins = true;
            }
            if (DisplayCoins)
            {
                UpdateRewardsData();
            }

            Invoke("ActivateRewardsParticles", 1f);
        }
    }

    /// <summary>
    /// Fills contenttext from a localized template chosen by the first reward type. It replaces ###
    /// with the amount and, for powers, the localized power name, so Hammer with Value 3 gives "3 "
    /// followed by the txt_pwrPurchseTitle1 text. A type that isn't listed leaves contenttext
    /// unchanged, and a template without ### is shown as it is.
    /// </summary>
    private void SetText(Text contenttext, List<RewardDetails> rewards)
    {
        string content = string.Empty;
        switch (rewards[0].Id)
        {
            case GameRewardType.Bomb:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle9"));
                }
                contenttext.text = content;
                break;
            case GameRewardType.Coin:
                content = LocalizationExtention.GetTextFromID("txt_freecoins");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + "");
                }
                contenttext.text = content;
                break;
            case GameRewardType.Hammer:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle1"));
                }
                contenttext.text = content;
                break;
            case GameRewardType.HorizontalStripe:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle8"));
                }
                contenttext.text = content;
                break;
            case GameRewardType.InfiniteLife:
                content = LocalizationExtention.GetTextFromID("txt_freelife");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + "");
                }
                contenttext.text = content;
                break;
            case GameRewardType.MovesPlus:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle12"));
                }
                contenttext.text = content;
                break;
            case GameRewardType.Rainbow:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle7"));
                }
                contenttext.text = content;
                break;
            case GameRewardType.Swap:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle2"));
                }
                contenttext.text = content;
                break;
            case GameRewardType.VerticalStripe:
                content = LocalizationExtention.GetTextFromID("txt_freepower");

                if (content.Contains("###"))
                {
                    content = content.Replace("###", "" + rewards[0].Value + " " + LocalizationExtention.GetTextFromID("txt_pwrPurchseTitle8"));
                }
                contenttext.text = content;
                break;
        }

    }

    private void ActivateRewardsParticles()
    {

        if (DisplayCoins)
        {
            transform.audio_playOneShot(coinSplashCound);
        }
        transform.Find("MainContent/Content/Gold-Gems_particles").Find("gold_coins").gameObject.SetActive(DisplayCoins);
    }

    void OnClose()
    {
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Taps are ignored while InputController.canInput is false. An accepted tap plays the
        // button sound and locks input for 0.5 seconds.
        if (InputController.canInput)
        {
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.close_button,true);
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			OnClose();
        }

    }

    public void OnGreatButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			// The close waits 0.5 seconds, matching the input lock, while the close button closes
			// at once.
			Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Adds a coin reward to the balance at once and, when Constants.AWSSync is on, pushes the new
    /// balance to the server. The timeout is scheduled before the request, so a request that never
    /// answers still ends in StartThresholdTimerForDeductCoins after
    /// UserProfile.DefaultThresoldTime seconds. For example, a 50-coin reward adds 50 now, a
    /// timeout deducts 50, and a late success adds 50 again.
    /// </summary>
    public void UpdateRewardsData()
    {
        if (rewards != null && rewards.Count > 0)
        {
            Boolean updateRequired = false;

            if (rewards[0].Id == GameRewardType.Coin)
            {
                coinsToAdd = rewards[0].Value;
                UserProfile.AddCoins(coinsToAdd,false,"Free");
                updateRequired = true;
                UserProfile.UpdateCoinBalance();
            }

            if (updateRequired && Constants.AWSSync)
            {
                lastRequestStage = DataBaseManager.RequestStages.Updating;
                Invoke("StartThresholdTimerForDeductCoins", UserProfile.DefaultThresoldTime);

                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);

                Singleton<DataBaseManager>.Instance.UpdateUserProfileCoins(true, (obj) => {
                    Singleton<InputController>.Instance.DisableInputForDelay(1f);
                    // Any answer cancels the pending timeout, so a request that answers in time is
                    // handled by the callback alone.
                    CancelInvoke("StartThresholdTimerForDeductCoins");
                    if (lastRequestStage == DataBaseManager.RequestStages.Updating)
                    {
                        if (obj == DataBaseManager.RequestStatus.Success)
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Successful;
                            DeactivateClaimButton();
                        }
                        else
                        {
                            // On failure the timeout handler runs at once while the stage is still
                            // Updating, so it deducts the coins and shows the error. Exception is
                            // set only afterwards so that this check passes.
                            StartThresholdTimerForDeductCoins();
                            lastRequestStage = DataBaseManager.RequestStages.Exception;
                        }
                    }
                    else if (lastRequestStage == DataBaseManager.RequestStages.Cancelled && obj == DataBaseManager.RequestStatus.Success)
                    {
                        if (coinsToAdd > 0)
                        {
                            UserProfile.AddCoins(coinsToAdd,false,"Free");
                            UserProfile.UpdateCoinBalance();
                        }
                        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name.Contains("CommonPopup"))
                        {
							Singleton<StackManager>.Instance.OnBackButtonPressed(true);
                        }
                        DeactivateClaimButton();
                        lastRequestStage = DataBaseManager.RequestStages.Successful;
                    }
                });
            }
            else
            {
                // Without sync the coins were already added locally, so the final buttons show at
                // once.
                DeactivateClaimButton();
            }
        }
    }

    /// <summary>
    /// Runs on timeout or on failure, and the Updating check makes it act once per request and skip
    /// a request that has already succeeded. It marks the request Cancelled, so a late success can
    /// restore the coins.
    /// </summary>
    void StartThresholdTimerForDeductCoins()
    {
        if (lastRequestStage == DataBaseManager.RequestStages.Updating)
        {
            lastRequestStage = DataBaseManager.RequestStages.Cancelled;
            if (coinsToAdd > 0)
            {
                UserProfile.DeductCoins(coinsToAdd,false);
                UserProfile.UpdateCoinBalance();
            }
            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
			Singleton<StackManager>.Instance.ShowMessage("txt_error","msg_internet",false);
            ActiveClaimButton();
        }
    }

    /// <summary>
    /// Shows the great panel with btn-claim in place of btn-great, after the coins have been taken
    /// back.
    /// </summary>
    void ActiveClaimButton()
    {
		transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(false);
		transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
		transform.Find("MainContent/Bottom-Panel-great/btn-great").gameObject.SetActive(false);
		transform.Find("MainContent/Bottom-Panel-great/btn-claim").gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the final layout once the reward is settled: Bottom-Panel when
    /// Constants.isFacebookAvaiable is set, otherwise the great panel with btn-great showing.
    /// </summary>
    void DeactivateClaimButton()
    {
        if (Constants.isFacebookAvaiable) {
			transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(true);
			transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(false);
        } else {
			transform.Find("MainContent/Bottom-Panel").gameObject.SetActive(false);
			transform.Find("MainContent/Bottom-Panel-great").gameObject.SetActive(true);
			transform.Find("MainContent/Bottom-Panel-great/btn-great").gameObject.SetActive(true);
			transform.Find("MainContent/Bottom-Panel-great/btn-claim").gameObject.SetActive(false);

        }
    }
}
