/*
 * Sells a power during gameplay at several tiers, each shown by a child named layer-<LevelId> with
 * its own price, count and optional discount, filled from the serialized powerData list. A buy
 * click reads the tier from the button's parent name, loads that tier's price and count, and calls
 * OnBuy 0.4 seconds later. OnBuy either grants the powers and updates the in-game counter, or
 * opens the coin shop and destroys the popup. While enabled, the popup listens for server coin
 * fetches. When disabled, it unpauses gameplay and restarts the power highlight logic.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Spine.Unity;
using System.Collections.Generic;
using LannoLin.Controllers;

public class PowerPurchase_Gameplay : MonoBehaviour
{
    public Transform PowerContainer;
    public Text CoinTex;

    /// <summary>
    /// Set on the first accepted buy click and never cleared in this class, so each popup instance
    /// accepts at most one purchase click.
    /// </summary>
    bool isBuyPower;

    /// <summary>
    /// These defaults are replaced by the clicked tier's values before OnBuy runs.
    /// </summary>
    int CoinsToPurcahse = 50;
    int PowerCountToAdd = 3;
    int LayerId = 1;

    public int Power_Id;

    // offerpopup
    [SerializeField]
    public List<gameplayPowers> powerData;

    /// <summary>
    /// Holds the tier list of the powerData entry whose PowerId matches Power_Id, filled in
    /// SetPowersData.
    /// </summary>
    List<gameplayPowerDetails> powerdetails = new List<gameplayPowerDetails>();

    public Text Title;
    public Text Description;

    DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

    void Awake()
    {
        gameObject.ResetRectTransform();
    }


    void OnEnable()
    {
        // OnDisable unsubscribes this handler, so server coin replies reach the popup only while
        // it is enabled.
        DataBaseManager.OnUserCoinDetailFetched += OnUserGoldReceived;
    }

    void Start()
    {
        SetPowersData();

        // Only ids 1 to 4 set the title and description; any other id leaves whatever text the
        // fields already hold.
        if (Power_Id == 1)
        {
            Title.setTextWithID("txt_pwrPurchseTitle1");
            Description.setTextWithID("txt_pwrPurchse1");
        }

        else if (Power_Id == 2)
        {
            Title.setTextWithID("txt_pwrPurchseTitle2");
            Description.setTextWithID("txt_pwrPurchse2");
        }
        else if (Power_Id == 3)
        {
            Title.setTextWithID("txt_pwrPurchseTitle3");
            Description.setTextWithID("txt_pwrPurchse3");
        }
        else if (Power_Id == 4)
        {
            Title.setTextWithID("txt_pwrPurchseTitle4");
            Description.setTextWithID("txt_pwrPurchse4");
        }
    }

    //to get powers data from data file
    void SetPowersData()
    {
        // Every tier shares one image taken from the matching powerData entry, and a tier whose
        // layer child is missing is skipped.
        powerdetails = powerData.Find(o => o.PowerId == Power_Id).powerDetails;

        if (powerdetails != null)
        {
            for (int i = 0; i < powerdetails.Count; i++)
            {
                Transform content;
                //getting respective layer to fill all the data
                content = PowerContainer.Find("layer-" + powerdetails[i].LevelId);
                if (content != null)
                {
                    content.Find("img-power").GetComponent<Image>().sprite = powerData.Find(o => o.PowerId == Power_Id).ImgPower;
                    content.Find("img-power").GetComponent<Image>().SetNativeSize();

                    // offer % text
                    if (powerdetails[i].OfferValue > 0)
                    {
                        // A positive OfferValue is put in place of ### in the localized
                        // txt_offerSave text; a value of zero or less hides the whole offer badge
                        // instead.
                        content.Find("img-offer/txt_offer").GetComponent<Text>().setFormattedTextWithID("txt_offerSave", new TextFormation("###", powerdetails[i].OfferValue.ToString()));
                    }
                    else
                    {
                        content.Find("img-offer").gameObject.SetActive(false);
                    }

                    //count
                    content.Find("power_count").GetComponent<Text>().text = powerdetails[i].PowerCount.ToString();

                    //cost
                    content.Find("btn-buy/coin_count").GetComponent<Text>().text = powerdetails[i].CoinValue.ToString();
                }
            }
        }
    }

    public void OnBuyButtonClick(Button clickedButton)
    {
        if (InputController.canInput && !isBuyPower)
        {
            isBuyPower = true;
            Singleton<InputController>.Instance.DisableInputForDelay(1f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);

            // The tier comes from the parent's name, so a button under layer-2 gives 2. Both
            // lookups expect a tier with that LevelId in powerdetails.
            LayerId = int.Parse(clickedButton.transform.parent.name.Split('-')[1]);
            CoinsToPurcahse = powerdetails.Find(o => o.LevelId == LayerId).CoinValue;
            PowerCountToAdd = powerdetails.Find(o => o.LevelId == LayerId).PowerCount;

            // OnBuy runs 0.4 seconds later, while the 1-second input lock is still active.
            Invoke("OnBuy", 0.4f);
        }
    }

    /// <summary>
    /// Arms a timeout before asking the server for coins. A reply cancels it through
    /// OnUserGoldReceived; otherwise StartThresholdTimer shows a network error. Without sync,
    /// buying proceeds only if allowToUseCoinDirectly is set.
    /// </summary>
    void CheckCoinsOnServer()
    {
        if (Constants.AWSSync)
        {
            CancelInvoke("StartThresholdTimer");
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            Singleton<DataBaseManager>.Instance.EnableCommonSync();
            if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
            {
                Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                Singleton<DataBaseManager>.Instance.GetUserCoin();
            }
        }
        else if (UserProfile.allowToUseCoinDirectly)
        {
            OnUserGoldReceived(true);
        }
    }

    /// <summary>
    /// Ignores isReceived and retries OnBuy with the tier values set by the last buy click.
    /// </summary>
    void OnUserGoldReceived(bool isReceived)
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync();
        CancelInvoke("StartThresholdTimer");
        OnBuy();
    }

    void StartThresholdTimer()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync();
        Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");

    }

    /// <summary>
    /// Undoes a deduction still marked Updating by returning the tier price; switching to Cancelled
    /// first makes repeat calls do nothing.
    /// </summary>
    void StartThresholdTimerForDeductCoins()
    {
        if (lastRequestStage == DataBaseManager.RequestStages.Updating)
        {
            lastRequestStage = DataBaseManager.RequestStages.Cancelled;
            UserProfile.AddCoins(CoinsToPurcahse, true);
            UserProfile.UpdateCoinBalance();
            Singleton<DataBaseManager>.Instance.DisableCommonSync();
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }

    void OnBuy()
    {
        // Example: a tier price of 60 with 100 coins leaves 40, and the stored count rises by that
        // tier's PowerCount.
        if (UserProfile.CoinBalance >= CoinsToPurcahse)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

            UserProfile.DeductCoins(CoinsToPurcahse, true);
            UserProfile.UpdateCoinBalance();
            UserProfile.instance.SetPowerCount(Power_Id, UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd, false);

            // The in-game power counter is refreshed only during active play.
            if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
            {
                GamePlayUI.instance.setGamePowerTextCount(Power_Id);
            }
            Invoke("OnClose", 0.3f);

        }
        else
        {

            // With too few coins, this popup is popped and destroyed, and the coin shop opens with
            // a key such as powerPurchase3.
            Singleton<StackManager>.Instance.PopScreeen();
            Singleton<StackManager>.Instance.OpenCoinShopScreen("powerPurchase" + Power_Id);
            Destroy(gameObject);
        }
    }

    public void OnCloseClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = false;
        }

        DataBaseManager.OnUserCoinDetailFetched -= OnUserGoldReceived;

        if (GamePlay.instance != null)
        {
            // Started on GamePlay's own MonoBehaviour, so the coroutine is not tied to this popup,
            // which is being disabled.
            GamePlay.instance.StartCoroutine(GamePlay.instance.InGamePowerHighlightLogic());
        }
    }

}
