/*
 * Runs one sale screen that shows either a bundle offer or a coin offer, as chosen by the sale
 * manager, and fills its texts and buy button from the manager's next-highest SKU list. Start
 * counts the display, fills the shop and then calls DatabaseUpdate, which stamps the open time and
 * picks a sale condition. While enabled it listens for purchase completion; a success refines the
 * purchase type and condition from the SKU and closes the screen if it is on top. OnDisable turns
 * the stamp into seconds spent and sends analytics and condition data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Firebase;
using Firebase.Analytics;
using System.Linq;
using System.Globalization;
using LannoLin.Controllers;

public class ThemeSale_Single : MonoBehaviour
{

    /// <summary>
    /// Set in Start: true selects the bundle layout and SKU, false the coin one; it also picks the
    /// analytics label and whether the sale sound plays.
    /// </summary>
    private bool isBunldeContent = false;

    public Transform BundleContent;
    public Transform CoinsContent;

    /// <summary>
    /// Holds the realtimeSinceStartup stamp from DatabaseUpdate until OnDisable replaces it with
    /// elapsed whole seconds.
    /// </summary>
    private float spentTime = 0;
    private bool isPayingUser = false;


    /// <summary>
    /// Keeps the enum default unless CheckInAppPurchaseStatus sets it from a bought SKU, and is
    /// sent with the condition in OnDisable.
    /// </summary>
    private DataBaseManager.PurchaseType purchaseType;

    [HideInInspector]
    public string lastScreen = "Episode";

    /// <summary>
    /// Description of the last bought SKU; OnDisable treats a length over 1 as a completed
    /// purchase.
    /// </summary>
    private string clickedInApp = string.Empty;

    public GameObject OriginalPriceObject;

    [SerializeField] AudioClip a_sale;

    /// <summary>
    /// Replaced in DatabaseUpdate by Non_Paying or a Paying_ value, and possibly again after a
    /// purchase.
    /// </summary>
    private DataBaseManager.ThemeSaleConditions saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;

    IEnumerator Start()
    {
        Singleton<ThemeSaleMangaer>.Instance.DisplaySessioncount += 1;


        // Must be set before SetShopData, which reads it to decide which offer to fill.
        isBunldeContent = Singleton<ThemeSaleMangaer>.Instance.isDisplayResult();


        SetShopData();

        DatabaseUpdate();


        if (Singleton<InAppDataManager>.Instance.CurrancyCode != "USD")
        {
            OriginalPriceObject.SetActive(false);
        }

        OriginalPriceObject.SetActive(false);

        // The sale sound plays 0.75 seconds after opening, and only for the bundle offer.
        yield return new WaitForSeconds(0.75f);

        if (isBunldeContent)
        {
            Singleton<UIAudioController>.Instance.PlaySoundClip(a_sale);
        }
    }


    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Taps are ignored while input is blocked; blocking input briefly stops repeated taps
        // before this screen is popped from the stack.
        if (InputController.canInput)
        {

            Singleton<InputController>.Instance.DisableInputForDelay(1);

            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton.transform, ButtonTypes.close_button, true);
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }

    void OnEnable()
    {
        // OnDisable removes this handler, so purchases finished while the screen is disabled are
        // not handled here.
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
     
    }

    void OnDisable()
    {

        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;


		// Converts the stored start stamp into elapsed seconds, rounded up; opening at 100.2 and
		// closing at 112.5 gives ceil(12.3) = 13.
		spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);

		if(spentTime < 0)
		{
			// Integer Random.Range excludes its upper bound, so the substitute is 3 to 6 seconds.
			spentTime = UnityEngine.Random.Range(3,7);
		}


        if(Constants.AWSSync)
        {
            // The label combines paying status and offer type; for example, a paying user shown
            // the coin offer gives "ThemeSale Paying Coin".
            Singleton<DataBaseManager>.Instance.InsertUserShopDetails(lastScreen, spentTime,clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(),isPayingUser ? isBunldeContent ? "ThemeSale Paying Bundle" : "ThemeSale Paying Coin" : isBunldeContent ? "ThemeSale NonPaying Bundle" : "ThemeSale NonPaying Coin");

            if (clickedInApp.Length > 1)
                UserProfile.instance.ResetShopCountOnPurchase();
        }

        // Sent whether or not AWS sync is on.
        Singleton<DataBaseManager>.Instance.UpdateThemeSaleConditionalUsersData(saleCondition.ToString(), purchaseType, true, false);


    }


    void DatabaseUpdate()
    {
        // Reads paying status, counts the shop opening and stamps the open time used by OnDisable.
        // For paying users the condition key is "Paying_" plus the next amount with dots turned
        // into underscores; an amount of 4.99 gives Paying_4_99. The key must name a
        // ThemeSaleConditions value (case is ignored), or Enum.Parse throws.
        isPayingUser = Singleton<ThemeSaleMangaer>.Instance.isPayingUser;

        UserProfile.instance.UpdateShopOpenCount();

        spentTime = Time.realtimeSinceStartup;

        if (Singleton<ThemeSaleMangaer>.Instance.isPayingUser)
        {
            // The conditions table is checked only while the PlayerPrefs flag for that key is
            // still 0; both branches then set the same condition.
            if (PlayerPrefs.GetInt(("Paying_" + Singleton<ThemeSaleMangaer>.Instance.HighestNextAmount).Replace('.', '_'), 0) == 0)
            {
                Singleton<DataBaseManager>.Instance.CheckThemeSaleConditionsTable(("Paying_" + Singleton<ThemeSaleMangaer>.Instance.HighestNextAmount).Replace('.', '_'));

                saleCondition = (DataBaseManager.ThemeSaleConditions)Enum.Parse(
                    typeof(DataBaseManager.ThemeSaleConditions),
                    ("Paying_" + Singleton<ThemeSaleMangaer>.Instance.HighestNextAmount).Replace('.', '_'),
                    true);
            }
            else
            {
                saleCondition = (DataBaseManager.ThemeSaleConditions)Enum.Parse(
                    typeof(DataBaseManager.ThemeSaleConditions),
                    ("Paying_" + Singleton<ThemeSaleMangaer>.Instance.HighestNextAmount).Replace('.', '_'),
                    true);
            }
        }
        else
        {
            // As above, the Non_Paying table check runs only while its PlayerPrefs flag is 0.
            if (PlayerPrefs.GetInt("Non_Paying", 0) == 0)
            {
                Singleton<DataBaseManager>.Instance.CheckThemeSaleConditionsTable("Non_Paying");

                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
            else
            {
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
            
        }

    }


    void SetShopData()
    {
        // Hides both layouts, then fills the one that matches the offer type: a "salebundle" SKU
        // when the bundle is shown, a "salecoins" SKU otherwise. Later matches overwrite earlier
        // ones, and when nothing matches both layouts stay hidden.
        List<SkuData> tempSKus = Singleton<ThemeSaleMangaer>.Instance.GetNextHighestSku();

        BundleContent.gameObject.SetActive(false);
        CoinsContent.gameObject.SetActive(false);

        foreach (var temp in tempSKus)
        {
            if (isBunldeContent && temp.sku.Contains("salebundle"))
            {
                BundleContent.gameObject.SetActive(true);

                // rewardtext must parse as an int, or int.Parse throws; the "##,#" format with
                // invariant culture groups thousands, so 25000 becomes "25,000", while 0 becomes
                // an empty string.
                BundleContent.Find("Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txtAllPowers")+" + " + int.Parse(temp.rewardtext).ToString("##,#",CultureInfo.InvariantCulture) + " " + Singleton<LocaleManager>.Instance.GetTextFromID("txt_coins");
                BundleContent.Find("Image-Sale/Text-offer").GetComponent<Text>().text = temp.discount.ToString() + "%";


                List<PurchaseRewards> tempPurcReward = temp.purchaserewardsdata;

                foreach (var pR in tempPurcReward)
                {
                    string temprewardType = pR.rewardtype;

                    // Only reward types that have a matching child under bundle-container are
                    // written; the others are skipped.
                    if (BundleContent.Find("bundle-container/" + temprewardType) != null)
                    {
                        BundleContent.Find("bundle-container/" + temprewardType + "/Text").GetComponent<Text>().text = pR.rewardvalue.ToString("##,#",CultureInfo.InvariantCulture);
                    }

                }

                BundleContent.parent.Find("Bottom-Panel/btn-buy/Text").GetComponent<Text>().text = temp.price;

                // OnPurchase later reads the sku from this StoreSKU to start the purchase;
                // isconsumable 1 means consumable and any other value does not.
                BundleContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().sku = temp.sku;

                BundleContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().isConsumable = temp.isconsumable == 1 ? true : false;


                // The original price text is written only for USD offers.
                if (temp.currencycode == "USD") BundleContent.parent.Find("Bottom-Panel/btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = temp.actualprice.ToString();

            }
            else if (!isBunldeContent && temp.sku.Contains("salecoins"))
            {
                CoinsContent.gameObject.SetActive(true);
                // The coin layout uses the same int parsing and number format as the bundle text.
                CoinsContent.Find("Text").GetComponent<Text>().text = int.Parse(temp.rewardtext).ToString("##,#", CultureInfo.InvariantCulture) + " " + Singleton<LocaleManager>.Instance.GetTextFromID("txt_coins");
                CoinsContent.Find("Text-offer").GetComponent<Text>().text = temp.discount.ToString() + "% " + Singleton<LocaleManager>.Instance.GetTextFromID("txt_off");

                CoinsContent.parent.Find("Bottom-Panel/btn-buy/Text").GetComponent<Text>().text = temp.price;

                CoinsContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().sku = temp.sku;

                CoinsContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().isConsumable = temp.isconsumable == 1 ? true : false;


                if (temp.currencycode == "USD") CoinsContent.parent.Find("Bottom-Panel/btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = temp.actualprice.ToString();

            }

        }

    }

    public void OnBuyButtonPressed(Transform clicked)
    {
        if (InputController.canInput)
        {

            // Input is disabled with no timeout; it is enabled again either by OnPurchase when
            // there is no internet or by OnPurchaseCompletedEvent.
            Singleton<InputController>.Instance.DisableInput();

            Singleton<UIAudioController>.Instance.OnButtonTap(clicked.transform, ButtonTypes.green_button_type_2, true);
            // Started by name so the coroutine receives the clicked button as its argument.
            StartCoroutine("OnPurchase", clicked);
        }
    }


    IEnumerator OnPurchase(Transform btn)
    {
        // Waits 0.4 seconds before checking connectivity.
        yield return new WaitForSeconds(0.4f);

        if (!UserProfile.instance.isInternetAvailable())
        {
            Singleton<InputController>.Instance.EnableInput();
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
        else
        {
            // The result arrives later through the OnPurchaseCompleted event.
            Singleton<InAppDataManager>.Instance.PurchaseProduct(btn.GetComponent<StoreSKU>().sku);
        }

    }

    void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
    {
        // Input is enabled again whatever the outcome. On success the SKU is classified and the
        // sale purchase counted, and on failure a message is shown; in both cases the screen
        // reacts only when it is on top of the stack.
        Singleton<InputController>.Instance.EnableInput();
        if (didSucceded)
        {
            if (ProductId != string.Empty)
            {
                var skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(ProductId);

                // If skuData is null, clickedInApp keeps its previous value but the SKU is still
                // classified.
                if (skuData != null)
                {
                    clickedInApp = skuData.inappdescription;
                }
                CheckInAppPurchaseStatus(ProductId);
            }

            Singleton<ThemeSaleMangaer>.Instance.UpdateSalePurchaseCount();

            if (Singleton<StackManager>.Instance.PeekScreen() != null)
            {
                if (Singleton<StackManager>.Instance.PeekScreen().name == transform.name)
                {
                    Singleton<StackManager>.Instance.OnBackButtonPressed(true);
                }
            }

        }
        else
        {

            if (Singleton<StackManager>.Instance.PeekScreen() != null)
            {
                if (Singleton<StackManager>.Instance.PeekScreen().name == transform.name)
                {
                    Singleton<StackManager>.Instance.ShowMessage("txt_note", "txt_inapp_fail", false);
                }
            }

        }
    }

    void CheckInAppPurchaseStatus(string sku)
    {
        // For paying users, the digit after payingsalecoins or payingsalebundle picks tier 1 to 4;
        // for example, "payingsalebundle3" gives Bundle with Paying_19_99. SKUs that match no tier
        // keep the previous type and condition.
        if (isPayingUser)
        {
            if (sku.Contains("salecoins"))
            {
                if (sku.Contains("payingsalecoins1"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_4_99;
                }
                else if (sku.Contains("payingsalecoins2"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_9_99;
                }
                else if (sku.Contains("payingsalecoins3"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_19_99;
                }
                else if (sku.Contains("payingsalecoins4"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_49_99;
                }

            }
            else
            {
                if (sku.Contains("payingsalebundle1"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_4_99;
                }
                else if (sku.Contains("payingsalebundle2"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_9_99;
                }
                else if (sku.Contains("payingsalebundle3"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_19_99;
                }
                else if (sku.Contains("payingsalebundle4"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_49_99;
                }
            }



        }
        else
        {
            // Non-paying users always get Non_Paying, with Coins for any "salecoins" SKU and
            // Bundle for everything else.
            if (sku.Contains("salecoins"))
            {
                purchaseType = DataBaseManager.PurchaseType.Coins;
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
            else
            {
                purchaseType = DataBaseManager.PurchaseType.Bundle;
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
        }

        // Sent on every call, even when no tier matched.
        Singleton<DataBaseManager>.Instance.UpdateThemeSaleUserPlatform(saleCondition.ToString());
    }






}
