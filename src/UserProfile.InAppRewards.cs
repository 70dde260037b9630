/*
 * Handles the work that follows an in-app purchase, plus a few other user-profile chores, mostly
 * through the static UserProfile instance. A purchase enters at UpdateInappInAWS, which credits
 * the coin reward and then calls ProcessInAppReward. That method grants power-ups, refreshes
 * bundle UI, adds to spend totals, settles offers and records the purchase, and it calls
 * UpdatePurchaseStatus, which logs analytics once the receipt passes a per-platform check.
 * ProcessGoldReward and UpdateCollectedRewards use the same power index mapping for coin packs and
 * earned rewards. The rest sends comments, finds encrypted level XML, computes per-day averages,
 * logs FlurryController events and clears tournament progress kept in Theme_xdoc_levelData and
 * PlayerPrefs.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Xml.Linq;
using System.IO;
using DG.Tweening;

public partial class UserProfile : MonoBehaviour
{
    #region Internet

    /// <summary>
    /// Reports only the kind of network Unity sees, carrier data or local area, not whether a
    /// server can actually be reached.
    /// </summary>
    public bool isInternetAvailable()
    {
        // Any other reachability value, in practice NotReachable, falls through to false.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region GoldDetails

    /// <summary>
    /// Grants every reward entry of a coin pack, with coins added as a "Purchased" credit. Unlike
    /// ProcessInAppReward, it does no spend tracking, offer bookkeeping or purchase logging.
    /// </summary>
    public static void ProcessGoldReward(CoinData skuData)
    {
        var purchaserewardsdata = skuData.purchaserewardsdata;
        foreach (var item in purchaserewardsdata)
        {
            var rewardType = item.rewardtype;
            var rewardValue = item.rewardvalue;
            // "power-N" for N from 1 to 8 adds the value to power slot N. Reward types that match
            // no case are ignored.
            switch (rewardType)
            {
                case "coins":
                    AddCoins(rewardValue, false, "Purchased");
                    break;
                case "power-1":
                    instance.SetPowerCount(1, instance.GetPowerCount(1) + rewardValue, false);
                    break;
                case "power-2":
                    instance.SetPowerCount(2, instance.GetPowerCount(2) + rewardValue, false);
                    break;
                case "power-3":
                    instance.SetPowerCount(3, instance.GetPowerCount(3) + rewardValue, false);
                    break;
                case "power-4":
                    instance.SetPowerCount(4, instance.GetPowerCount(4) + rewardValue, false);
                    break;
                case "power-5":
                    instance.SetPowerCount(5, instance.GetPowerCount(5) + rewardValue, false);
                    break;
                case "power-6":
                    instance.SetPowerCount(6, instance.GetPowerCount(6) + rewardValue, false);
                    break;
                case "power-7":
                    instance.SetPowerCount(7, instance.GetPowerCount(7) + rewardValue, false);
                    break;
                case "power-8":
                    instance.SetPowerCount(8, instance.GetPowerCount(8) + rewardValue, false);
                    break;
                case "power-20":
                    // The reward value is multiplied by 3600, so a value of 2 starts a timer of
                    // 7200 units.
                    LifeController.Instance.StartInfiniteTimer(item.rewardvalue * 3600);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Stores the SKU as purchasedSkuData and credits its coins. It then runs ProcessInAppReward,
    /// fires the purchase-complete event, and shows the success popup unless the purchase is being
    /// restored from Awake.
    /// </summary>
    public void UpdateInappInAWS(SkuData skuData, bool isCalledFromAwake)
    {
        purchasedSkuData = skuData;
        // Both branches credit coins and grant rewards in the same order. The sync branch also
        // refreshes the coin balance and pushes the profile coins to the database before the
        // rewards are processed.
        if (Constants.AWSSync)
        {
            // The SKU is expected to carry a "coins" reward entry, since its rewardvalue is read
            // straight from the Find result.
            var value = skuData.purchaserewardsdata.Find(f => f.rewardtype == "coins").rewardvalue;
            AddCoins(value, false, "Purchased");
            UpdateCoinBalance();
            DataBaseManager.Instance.UpdateUserProfileCoins(false);
            // Coins are added before this call so that the purchase details node written inside
            // ProcessInAppReward records the balance after the purchase.
            ProcessInAppReward(skuData);
            InAppDataManager.Instance.CallPurchaseCompleteEvent(skuData.sku);
            if (!isCalledFromAwake)
            {
                StartCoroutine(StackManager.Instance.ShowInappSuccessWithDelay(skuData, 0.0f));
            }

            // Resetting the flag here makes later purchases in the session show their popup even
            // when this one came from Awake.
            InAppDataManager.Instance.CalledFromAwake = false;
        }
        else
        {
            // The same coin credit as the sync branch, without the balance refresh or the database
            // push.
            var value = skuData.purchaserewardsdata.Find(f => f.rewardtype == "coins").rewardvalue;
            AddCoins(value, false, "Purchased");

            ProcessInAppReward(skuData);
            InAppDataManager.Instance.CallPurchaseCompleteEvent(skuData.sku);

            if (!isCalledFromAwake)
            {
                StartCoroutine(StackManager.Instance.ShowInappSuccessWithDelay(skuData, 0.0f));
            }
            InAppDataManager.Instance.CalledFromAwake = false;
        }
    }

    #region DefautReward
    /// <summary>
    /// Runs the shared post-purchase bookkeeping for any SKU. Coins are left to the caller, so this
    /// grants only power-ups and the infinite-life timer. It then refreshes bundle UI, updates
    /// spend totals, settles special offers, re-verifies purchases and writes the purchase record.
    /// </summary>
    public static void ProcessInAppReward(SkuData skuData)
    {
        // Any purchase ends the startup offer's availability.
        StartupOfferController.Instance.isStartupOfferAvailable = false;
        if (skuData.sku.Contains("spuseroffer"))
        {
            OfferController.Instance.UpdateOfferPurchaseCount();
        }


        var purchaserewardsdata = skuData.purchaserewardsdata;
        foreach (var item in purchaserewardsdata)
        {
            var rewardType = item.rewardtype;
            var rewardValue = item.rewardvalue;
            switch (rewardType)
            {
                // Coins are skipped on purpose because UpdateInappInAWS credits them before
                // calling in. Crediting them here as well would count them twice.
                case "coins":
                    break;
                case "power-1":
                    instance.SetPowerCount(1, instance.GetPowerCount(1) + rewardValue, false);
                    break;
                case "power-2":
                    instance.SetPowerCount(2, instance.GetPowerCount(2) + rewardValue, false);
                    break;
                case "power-3":
                    instance.SetPowerCount(3, instance.GetPowerCount(3) + rewardValue, false);
                    break;
                case "power-4":
                    instance.SetPowerCount(4, instance.GetPowerCount(4) + rewardValue, false);
                    break;
                case "power-5":
                    instance.SetPowerCount(5, instance.GetPowerCount(5) + rewardValue, false);
                    break;
                case "power-6":
                    instance.SetPowerCount(6, instance.GetPowerCount(6) + rewardValue, false);
                    break;
                case "power-7":
                    instance.SetPowerCount(7, instance.GetPowerCount(7) + rewardValue, false);
                    break;
                case "power-8":
                    instance.SetPowerCount(8, instance.GetPowerCount(8) + rewardValue, false);
                    break;
                case "power-20":
                    LifeController.Instance.StartInfiniteTimer(item.rewardvalue * 3600);
                    break;
                default:
                    break;
            }
        }

        // For bundle SKUs, refreshes whichever screen shows power counts. Active gameplay wins
        // first, then a visible BoostScreen, then an active GamePlayUI object.
        // HasPurchasedPowerBundle is set only in the first two cases.
        if (skuData.sku.Contains("bundl"))
        {
            if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
            {
                instance.HasPurchasedPowerBundle = true;
                GamePlayUI.instance.SetPowerCounts();
            }
            else
            {
                var boostScreenGO = GameObject.Find("BoostScreen");
                if (boostScreenGO != null && boostScreenGO.activeInHierarchy)
                {
                    instance.HasPurchasedPowerBundle = true;
                    boostScreenGO.GetComponent<BoostScreen>().UpdatePowerData();
                }
                else
                {
                    if (GamePlayUI.instance != null && GamePlayUI.instance.gameObject.activeInHierarchy)
                    {
                        GamePlayUI.instance.SetPowerCounts();
                    }
                }
            }
        }
        // The stored total parses the base price with a default of 0, while the session total
        // below uses 0.99. An unparsable price therefore adds nothing here but 0.99 to the
        // session.
        var TotalSpentAmount = PlayerPrefs.GetFloat("TotalSpentAmount", 0f);
        TotalSpentAmount += skuData.baseprice.TryParseFloat(0f);
        UpdateSpentAmount(TotalSpentAmount);
        SessionManager.Instance.UpdateSpentAmount(skuData.baseprice.TryParseFloat(0.99f));
        SessionManager.Instance.UpdatePurchaseCount();

        // When no InAppoffersManager exists, the offerFinishedFor flag is stored so the offer can
        // be settled later.
        if (skuData.sku == "com.icecream.match.3.puzzle.specialoffer01" || skuData.sku == "com.icecream.match.3.puzzle.specialoffer02")
        {
            if (InAppoffersManager.Instance != null)
            {
                InAppoffersManager.Instance.OnOfferinappDone();
            }
            else
            {
                PlayerPrefs.SetInt("offerFinishedFor", 1);
            }
        }

        InAppDataManager.Instance.ReVerifyInAppPurchase();

        // The in-app count is raised before UpdatePurchaseStatus reads it, so the count sent with
        // the analytics events already includes this purchase.
        instance.UpdateTotalInAppCount();
        instance.UpdatePurchaseStatus(skuData);
        // Records the SKU, its price and the current CoinBalance, then reloads the purchase
        // details so PurchaseDetails reflects the new entry.
        instance.CreatePurchaseDetailsNode(skuData.sku, skuData.price, CoinBalance);
        instance.ReadPurchaseDetails(true);
        ThemeSaleMangaer.Instance.SetHighestPurchasedSkuPrice();

    }
    #endregion
    /// <summary>
    /// Logs purchase analytics only when the receipt passes a per-platform check. Samsung, Amazon
    /// and Facebook always pass, and any unlisted platform never does.
    /// </summary>
    public void UpdatePurchaseStatus(SkuData skuData)
    {
        bool isPurchased = false;

        if (PlatForm == "Google")
        {
            // A Google receipt passes only when its order id contains "GPA".
            if (InAppDataManager.Instance.OrderReceiptId.Contains("GPA"))
            {
                isPurchased = true;
            }
        }
        else if (PlatForm == "Samsung")
        {
            isPurchased = true;
        }
        else if (PlatForm == "Amazon")
        {
            isPurchased = true;
        }
        else if (PlatForm == "Ios")
        {
            // An iOS receipt passes when its id is all digits. An empty id also passes, because
            // All is true on an empty sequence.
            isPurchased = InAppDataManager.Instance.OrderReceiptId.All(char.IsDigit);
        }
        else if (PlatForm == "Facebook")
        {
            isPurchased = true;
        }
        // Although local users pass the outer test, events are still sent only when isPurchased is
        // true.
        if (isPurchased || IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local)
        {
            if (isPurchased)
            {
                var facebookEventParameters = new Dictionary<string, object>();
                facebookEventParameters.Add("ProductSku", skuData.sku);
                facebookEventParameters.Add("InAppCount", GetTotalInAppCount());
                // Because the count already includes this purchase, a user's first purchase is
                // reported as "NonPaying" and later ones as "Paying".
                facebookEventParameters.Add("UserType", GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying");
                facebookEventParameters.Add("UniqueId", UserProfile.uniqueId);
                facebookEventParameters.Add("CampaignSource", CampaignManager.Instance.CampaignSource);
                FacebookManager.Instance.LogInAppEvents(skuData.priceamountmicros, facebookEventParameters, InAppDataManager.Instance.CurrancyCode);
                AppsFlyerManager.Instance.TrackPurchaseEventEvent(skuData);

                // Converts the local price to US cents, using 0.99 when the base price can't be
                // parsed. For example, "4.99" at a rate of 1 gives 499.
                var value = skuData.baseprice.TryParseFloat(0.99f) * Conversions.Instance.GetUSDConversionRate(InAppDataManager.Instance.CurrancyCode) * 100;
                // The extra analytics call and the database user-type update happen only for users
                // flagged as above 13.
                if (Constants.isAgeAbove13)
                {
                    GameAnalyticsController.Instance.InAppTracking("Coins", skuData.inappdescription, "ShopScreen",
                   value.ToString(), InAppDataManager.Instance.PurchaseReceipt, InAppDataManager.Instance.Signature);
                    DataBaseManager.Instance.GA_InappUserType();
                }
                   
            }
        }
    }

    #region Comments
    /// <summary>
    /// The RateUsDone flag is stored before the store page opens, so it is set even if the user
    /// never leaves a rating.
    /// </summary>
    public void OpenApplicationReviewPage()
    {
        PlayerPrefs.SetInt("RateUsDone", 1);
        Application.OpenURL(RateUsURL);
    }
    #endregion
    #region Featured comment
    /// <summary>
    /// Comments from local users are not sent. All others are posted in a coroutine.
    /// </summary>
    public void CallCommnetFunc(string Comment, int PurchaseStatus)
    {
        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
        {
            StartCoroutine(SendComment(Comment, PurchaseStatus));
        }
    }
    /// <summary>
    /// Posts device, version, platform and comment fields as a form and waits for the request to
    /// finish. The response is not read.
    /// </summary>
    IEnumerator SendComment(string Comment, int PurchaseStatus)
    {
        string ServerUrl = "http://securegames.example/serverdata/icecreamparadise/usercomments.php";
        string Version = AppVersion;
        string OperatingSystem = SystemInfo.operatingSystem;
        string DeviceModel = SystemInfo.deviceModel;

        // isPaying is recomputed from the stored in-app count: 1 after any purchase, otherwise 0.
        int purchaseStatus = GetTotalInAppCount() > 0 ? 1 : 0;

        WWWForm form = new WWWForm();
        form.AddField("AppVersion", Version);
        form.AddField("OS", OperatingSystem);
        form.AddField("platform", PlatForm);
        form.AddField("Model", DeviceModel);
        form.AddField("isPaying", purchaseStatus);
        form.AddField("Comment", Comment);
        WWW www = new WWW(ServerUrl, form);
        yield return www;
    }
    #endregion
    #region XML File creation
    /// <summary>
    /// Returns the parsed level XML from persistent storage, or null when no file with the
    /// encrypted name exists in the directory.
    /// </summary>
    public XDocument CheckIfLevelExists(string levelName, string directoryName)
    {
        XDocument temp = null;
        // The encrypted name may contain '/', which would be read as a path separator, so each one
        // is replaced with '#'. Saving code has to build the name the same way for the lookup to
        // match.
        string levelnamewithEncrpted = DataEncryptor.Encrypt(levelName + ".xml").Replace('/', '#');
        if (XMLParser.FileExistsInDirectory(levelnamewithEncrpted, directoryName))
        {
            temp = XMLParser.ParseXML(levelnamewithEncrpted, XMLParser.FileLocation.PersistantResource, true, directoryName);
        }
        return temp;
    }
    #endregion

    #region Encrpt FileName
    /// <summary>
    /// Delegates to DataEncryptor with no change to the name.
    /// </summary>
    public string GetEncryptedString(string FileName)
    {
        return DataEncryptor.GetEncryptedString(FileName);
    }
    #endregion
    #region Check for Game App install
    /// <summary>
    /// Uses Android Java interop, so it works only on Android. It passes the current Unity activity
    /// as the context to a static plugin method that reports whether the given package is
    /// installed.
    /// </summary>
    public bool CheckForAppInstalled(string packageName = "com.lannolin.match3_balloon_puzzle_game")
    {

        AndroidJavaClass ajc = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
        AndroidJavaObject context;
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        context = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        bool inAppInst = ajc.CallStatic<bool>("appInstalledOrNot", context, packageName);
        return inAppInst;
    }
    #endregion
    #region Serialize Data
    /// <summary>
    /// Builds per-day averages over two day counts: all playing days and active playing days. Both
    /// counts must be nonzero, because most fields use integer division.
    /// </summary>
    public void SetUserAvgData()
    {
        var UserAvgData = new UserAverageData();

        int PlayDays = GetPlayingDay();
        int TotalPlayDays = GetActivePlayingDay();

        UserAvgData.AvgSpendingCoins = LevelDetails.Sum(f => f.TotalSpentCoin) / PlayDays;
        // The count is reduced by one before dividing, and the integer result is truncated. With
        // 11 entries over 3 days, (11 - 1) / 3 gives 3.
        UserAvgData.AvgDailyCompletedLevels = (LevelDetails.Count - 1) / PlayDays;
        UserAvgData.AvgDailySessions = SessionDetails.Count / PlayDays;
        UserAvgData.AvgTotalTimeSpent = GetTotalSessionDuration(PlayDays, true);
        UserAvgData.AvgTotalRetries = LevelDetails.Sum(f => f.TotalLevelRetry) / PlayDays;
        UserAvgData.AvgDailyPurchase = SessionDetails.Sum(f => f.TotalPurchase) / PlayDays;
        // GetDiffOfLevelsBwPurchase returns the level gap from the first to the last purchase,
        // divided by the day count.
        UserAvgData.AvgDiffNoOfLevelsBW2Purchase = GetDiffOfLevelsBwPurchase(PlayDays);
        UserAvgData.ActiveDaysAvgSpendingCoins = LevelDetails.Sum(f => f.TotalSpentCoin) / TotalPlayDays;
        UserAvgData.ActiveDaysAvgDailyCompletedLevels = (LevelDetails.Count - 1) / TotalPlayDays;
        UserAvgData.ActiveDaysAvgDailySessions = SessionDetails.Count / TotalPlayDays;
        UserAvgData.ActiveDaysAvgTotalTimeSpent = GetTotalSessionDuration(TotalPlayDays, true);
        UserAvgData.ActiveDaysAvgTotalRetries = LevelDetails.Sum(f => f.TotalLevelRetry) / TotalPlayDays;
        UserAvgData.ActiveDaysAvgDailyPurchase = SessionDetails.Sum(f => f.TotalPurchase) / TotalPlayDays;
        UserAvgData.ActiveDaysAvgDiffNoOfLevelsBW2Purchase = GetDiffOfLevelsBwPurchase(TotalPlayDays);
        UserAvgData.UserType = currentUserType.ToString();
    }

    /// <summary>
    /// Adds the gaps in LastUnlockedLevel between each pair of neighbouring purchases. The sum
    /// telescopes to last minus first, which is then divided by day. Purchases at levels 10, 25 and
    /// 40 over 5 days give 30 / 5 = 6.
    /// </summary>
    public float GetDiffOfLevelsBwPurchase(int day)
    {
        float diffAvg = 0;
        // With fewer than two purchases there is no gap, so the result is 0.
        if (PurchaseDetails.Count > 1)
        {
            for (int i = 0; i < PurchaseDetails.Count - 1; i++)
            {
                diffAvg += PurchaseDetails[i + 1].LastUnlockedLevel - PurchaseDetails[i].LastUnlockedLevel;
            }
        }
        else
        {
            diffAvg = 0;
        }
        return diffAvg / day;
    }

    #endregion
    #region Reward
    /// <summary>
    /// Applies one earned reward. The eight power types map in order to slots 1 to 8, Coin adds a
    /// "Free" coin credit, and InfiniteLife starts the life timer.
    /// </summary>
    public void UpdateCollectedRewards(GameRewardType RewardId, int rewardvalue, bool isFromDailyReward = false)
    {
        switch (RewardId)
        {
            case GameRewardType.Hammer:
                instance.SetPowerCount(1, instance.GetPowerCount(1) + rewardvalue, false);
                break;
            case GameRewardType.HorizontalStripe:
                instance.SetPowerCount(2, instance.GetPowerCount(2) + rewardvalue, false);
                break;
            case GameRewardType.Shuffle:
                instance.SetPowerCount(3, instance.GetPowerCount(3) + rewardvalue, false);
                break;
            case GameRewardType.VerticalStripe:
                instance.SetPowerCount(4, instance.GetPowerCount(4) + rewardvalue, false);
                break;
            case GameRewardType.Swap:
                instance.SetPowerCount(5, instance.GetPowerCount(5) + rewardvalue, false);
                break;
            case GameRewardType.MovesPlus:
                instance.SetPowerCount(6, instance.GetPowerCount(6) + rewardvalue, false);
                break;
            case GameRewardType.Rainbow:
                instance.SetPowerCount(7, instance.GetPowerCount(7) + rewardvalue, false);
                break;
            case GameRewardType.Bomb:
                instance.SetPowerCount(8, instance.GetPowerCount(8) + rewardvalue, false);
                break;
            case GameRewardType.Coin:
                AddCoins(rewardvalue, true, "Free");
                break;
            case GameRewardType.InfiniteLife:
                // Daily rewards give 1800 per unit and other sources 3600. A value of 2 from the
                // daily reward gives 3600, from elsewhere 7200.
                if (isFromDailyReward)
                {
                    LifeController.Instance.StartInfiniteTimer(rewardvalue * 1800);
                }
                else
                {
                    LifeController.Instance.StartInfiniteTimer(rewardvalue * 3600);
                }
                break;
            default:
                break;
        }
        // Every type other than Coin and InfiniteLife, including types with no case above, also
        // counts toward the free powers granted in the level.
        if (RewardId != GameRewardType.Coin && RewardId != GameRewardType.InfiniteLife)
        {
            UpdateFreePowersInLevel(rewardvalue);
        }
    }
    #endregion

    #region Flurry Events For Coins Purchase

    /// <summary>
    /// Maps a coin pack description to a click event, or to a success event when purchaesSuccess is
    /// true. A description that matches no pack logs nothing, and the match is exact and
    /// case-sensitive.
    /// </summary>
    public void FlurryForCoinsPurchase(string descreption, bool purchaesSuccess = false)
    {
        if (descreption == "Stack Of Coins")
        {
            if (!purchaesSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_Stack_of_Coins", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_SOC", isTracking: true);
            }
        }
        else if (descreption == "Chest Of Coins")
        {
            if (!purchaesSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_Chest_of_Coins", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_COC", isTracking: true);
            }
        }
        else if (descreption == "Piles Of Coins")
        {
            if (!purchaesSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_Piles_of_Coins", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_POC", isTracking: true);
            }
        }
        else if (descreption == "Vault Of Coins")
        {
            if (!purchaesSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_Vault_of_Coins", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_VOC", isTracking: true);
            }
        }
        else if (descreption == "Bag Of Coins")
        {
            if (!purchaesSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_Bag_of_Coins", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_BOC", isTracking: true);
            }
        }
        else if (descreption == "Ultimate Coins Pack")
        {
            if (!purchaesSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_Ultimate_Coins_Pack", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_UCOP", isTracking: true);
            }
        }
    }
    #endregion

    #region Flurry Events For Offer Purchase

    /// <summary>
    /// Maps an offer description to a limited-time-offer event, with the dot in the price turned
    /// into an underscore. For example, "bundle_4.99" logs "Click_on_LTO_Bundle_4_99", or
    /// "Successful_LTO_Bundle_4_99" on success. Descriptions that match nothing log no event.
    /// </summary>
    public void FlurryForOfferPurchase(string offerDescreption, bool purchaseSuccess = false)
    {
        if (offerDescreption == "coins_1.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_1_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_1_99", isTracking: true);
            }
        }
        else if (offerDescreption == "coins_4.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_4_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_4_99", isTracking: true);
            }
        }
        else if (offerDescreption == "coins_9.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_9_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_9_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_1.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_1_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_1_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_4.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_4_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_4_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_9.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_9_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_9_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_14.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_14_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_14_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_24.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_24_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_24_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_34.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_34_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_34_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_49.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_49_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_49_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_74.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_74_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_74_99", isTracking: true);
            }
        }
        else if (offerDescreption == "bundle_84.99")
        {
            if (!purchaseSuccess)
            {
                FlurryController.Instance.LogFlurryScreen("Click_on_LTO_Bundle_84_99", isTracking: true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Successful_LTO_Bundle_84_99", isTracking: true);
            }
        }
    }
    #endregion
    /// <summary>
    /// A running tournament level takes priority, then a special episode's event name. Otherwise
    /// the result is an empty string.
    /// </summary>
    public string GetCurrentRunningSpecialTheme()
    {
        string theme = string.Empty;
        if (TournamentManager.Instance.IsTournamentLevelRunning)
        {
            theme = TournamentManager.Instance.GetCurrentRunningLevelTournamentName();
        }
        else if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            theme = _currentSpecialEvent;
        }
        return theme;
    }
    /// <summary>
    /// Only Level_5 resets anything here; every other type returns without change. It expects each
    /// level element to have a Theme attribute, since Value is read without a null check.
    /// </summary>
    public void DeleteLevelProgress_Tournament(TournamentTypes type, bool FillDetails = true)
    {
        if (type == TournamentTypes.Level_5)
        {
            if (Theme_xdoc_levelData != null)
            {
                if (Theme_xdoc_levelData.Descendants("level").Where(o => o.Attribute("Theme").Value == type.ToString()).Count() > 0)
                {
                    Theme_xdoc_levelData.Descendants("level").Where(o => o.Attribute("Theme").Value == type.ToString()).Remove();
                }
                // The XML is saved whether or not any level was removed.
                XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name);

                PlayerPrefs.DeleteKey("Tournament_LevelStarted");
                PlayerPrefs.DeleteKey("Tournament_LevelCompleted");
                // With FillDetails set, the unlocked level and the tournament progress go back to
                // 1 and the details for the running theme are reloaded. Without it, only the
                // stored data is cleared.
                if (FillDetails)
                {
                    SetThemeLastUnlokedLevel(1);
                    LevelTournamentManager.Instance.CurrentLevelProgress = 1;
                    GetThemeLevelDetails(GetCurrentRunningSpecialTheme());
                }
            }
        }
    }

    /// <summary>
    /// Removes both Level_5 and Level_10 levels and all tournament PlayerPrefs keys, then resets
    /// the unlocked level to 1. Unlike DeleteLevelProgress_Tournament, it leaves
    /// CurrentLevelProgress as it is and reloads no theme details.
    /// </summary>
    public void DeleteAllProgress_Tournament()
    {
        // Nothing is cleared, not even the PlayerPrefs keys, while no theme level document is
        // loaded.
        if (Theme_xdoc_levelData != null)
        {
            Theme_xdoc_levelData.Descendants("level").Where(o => o.Attribute("Theme").Value == TournamentTypes.Level_5.ToString() || o.Attribute("Theme").Value == TournamentTypes.Level_10.ToString()).Remove();
            XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name);

            PlayerPrefs.DeleteKey("Tournament_LevelStarted");
            PlayerPrefs.DeleteKey("Tournament_LevelCompleted");
            PlayerPrefs.DeleteKey("LevelTournamentDetails");
            PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails");
            PlayerPrefs.DeleteKey("levelTournament_randomlevels");
            
            SetThemeLastUnlokedLevel(1);
        }
    }
  
}
