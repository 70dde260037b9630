/*
 * Sends analytics counters and records to DynamoDB tables for level-load conditions, starter
 * offers, conditional offers, theme sales and ads, skipping all work unless Constants.AWSSync is
 * on and the device reports internet access. Whole records go through the object-persistence
 * Context with LoadAsync and SaveAsync, while counters go through the low-level _client as
 * UpdateItem requests whose SET expressions add 1 to numeric attributes on the server. The Check
 * methods load a row by its condition key, then either insert a new row with the relevant counter
 * already at 1 or increment the existing row. PlayerPrefs keys record what this device has already
 * reported, and some updates read them to avoid counting one device twice. Failures only reach
 * DebugLogs, and only for non-Live users; nothing is retried in this code.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Records whether this user falls under a level-load condition, keyed by ConditionTitle in
    /// LevelLoadConditionsTableName. With shouldUpdateAffectedUsers the user moves from
    /// NonAffectedUsers to AffectedUsers (+1 and -1 in one atomic update); otherwise only
    /// NonAffectedUsers grows by 1. On success, the OfflineLevelCondition preference holds the
    /// condition after a non-affected count and is cleared after the move.
    /// </summary>
    void UpdateLevelAffectedUsers(string condition,bool shouldUpdateAffectedUsers)
    {

        // Both flags are checked before any request is built, so with sync off or no connection
        // nothing is sent and the OfflineLevelCondition preference is left as it was.
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // This empty request is always replaced by one of the two branches below.
            UpdateItemRequest request = new UpdateItemRequest();
            if (shouldUpdateAffectedUsers)
            {
                // The ConditionExpression is checked against the stored NonAffectedUsers before
                // the SET runs: a stored value of 3 passes (becoming 2), while a negative value
                // makes DynamoDB reject the whole update, and that rejection arrives as
                // result.Exception. Both attributes must already exist on the item, because
                // DynamoDB cannot add to a missing attribute.
                request = new UpdateItemRequest
                {
                    TableName = LevelLoadConditionsTableName,
                    Key = new Dictionary<string, AttributeValue>()
                    {
                        {"ConditionTitle",new AttributeValue(){S = condition } }
                    },
                    UpdateExpression = "SET #a = #a + :val, #b = #b - :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                     {"#a","AffectedUsers" },
                     {"#b","NonAffectedUsers" }
                 },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                 {
                     {":val",new AttributeValue{ N = "1"} },
                     {":baseVal",new AttributeValue{ N = "0"} }
                 },
                    ConditionExpression = "#b >= :baseVal"
                };
            }
            else
            {
                // Only NonAffectedUsers is incremented here, with no condition, so repeated calls
                // for the same user keep adding 1 each time.
                request = new UpdateItemRequest
                {
                    TableName = LevelLoadConditionsTableName,
                    Key = new Dictionary<string, AttributeValue>()
                    {
                        {"ConditionTitle",new AttributeValue(){S = condition } }
                    },
                    UpdateExpression = "SET #b = #b + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                     {"#b","NonAffectedUsers" }
                 },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                 {
                     {":val",new AttributeValue{ N = "1"} }
                 }
                };
            }

            // The callback runs after the request completes, so the preference below reflects only
            // confirmed server writes.
            _client.UpdateItemAsync(request, (result) =>
            {

                // On failure nothing is stored locally; Live users get no log at all.
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateLevelAffectedUsers", result.Exception.Message);
                }
                else
                {
                    // After a successful move the stored condition is cleared; after a successful
                    // non-affected count it holds the condition string.
                    if (shouldUpdateAffectedUsers)
                        PlayerPrefs.SetString("OfflineLevelCondition", string.Empty);
                    else
                        PlayerPrefs.SetString("OfflineLevelCondition", condition);
                }
            });
        }
    }


    /// <summary>
    /// Saves one StarterOfferData record describing the player's state when a starter offer was
    /// shown: level, playing day, platform, version, session count, how often the popup was shown,
    /// the offer type and purchaseStatus. Dates come from the server clock as text, "yyyy-MM-dd
    /// HH':'mm':'ss" for the timestamps and "yyyy-MM-dd" for UpdatedDate.
    /// </summary>
    public void InsertStarterOfferData(string offertype, int purchaseStatus)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            StarterOfferData starterOfferdata = new StarterOfferData
            {
                UniqueId = UserProfile.uniqueId,
                LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                PlayingDay = UserProfile.instance.GetPlayingDay(),
                Plateform = UserProfile.instance.PlatForm,
                AppVersion = UserProfile.instance.AppVersion,
                PopupViewed = StartupOfferController.Instance.GetOfferShowCount(),
                OfferType = offertype,
                SessionCount = SessionManager.Instance.SessionCount,
                OfferShownDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                PurchaseStatus = purchaseStatus,
                UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
        };

            // LastLevelRetry comes from the retry count of the last unlocked level, and falls back
            // to 0 when the profile has no data for that level.
            LevelData lastLevelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);
            if (lastLevelData != null)
            {
                starterOfferdata.LastLevelRetry = lastLevelData.TotalLevelRetry;
            }
            else
                starterOfferdata.LastLevelRetry = 0;

            // SaveAsync writes the whole object; errors are logged for non-Live users only and
            // there is no success handling.
            Context.SaveAsync<StarterOfferData>(starterOfferdata, (result) =>
            {
                if (result.Exception != null)
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertStarterOfferData", result.Exception.Message);

            });
        }
    }

    /// <summary>
    /// Writes the user's conditional-offer record to the table keyed by UserProfile.uniqueId and
    /// the DateForOfferTableRangeKey date. It loads the current row, waits for CheckOfferTime to
    /// return a non-empty tick, then either saves a fresh record (no row yet, or the stored offer
    /// is older than the cap) or saves the loaded row again unchanged, and on a successful save
    /// calls UpdateUserProfileData.
    /// </summary>
    public void UpdateConditionalOfferData(int offerId, int totalIap, float percentage, float maxIap, int lastTransactionsCount, bool isMaxIapInLast,
        string conditionId, string offerGiven)
    {

        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // DateForOfferTableRangeKey is shared state: once it is empty or "NA" it is set to
            // today's server date and stays set, so later calls in the same run load the same row.
            if (string.IsNullOrEmpty(DateForOfferTableRangeKey) || DateForOfferTableRangeKey == "NA")
            {
                DateForOfferTableRangeKey = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            }
            // The load is keyed by both hash and range key; a missing row gives a null Result, not
            // an exception.
            Context.LoadAsync<ConditionalOfferData>(UserProfile.uniqueId, DateForOfferTableRangeKey, result =>
            {
                if (result.Exception == null)
                {
                    // If CheckOfferTime yields a null or empty tick, nothing is saved and
                    // UpdateUserProfileData is not called.
                    StartCoroutine(CheckOfferTime(tick =>
                    {
                        if (!string.IsNullOrEmpty(tick))
                        {
                            ConditionalOfferData conditionalOfferData = result.Result;
                            if (conditionalOfferData != null)
                            {
                                // DateTime.TryParse sets its out value to DateTime.MinValue when
                                // parsing fails, so an unreadable OfferDate yields a very large
                                // day count and always leads to a new record; the server time
                                // assigned here is overwritten either way.
                                DateTime offerCapCheckingDate = IpAddressManager.Instance.GetCurrentServerTime();
                                DateTime.TryParse(conditionalOfferData.OfferDate, out offerCapCheckingDate);
                                // The cap comes from the LimitedOfferCapLimit preference,
                                // defaulting to 21 days. An OfferDate 22 days before server time
                                // gives 22 > 21 and builds a new record; at 21 days or fewer the
                                // loaded record is kept and saved again unchanged.
                                if ((IpAddressManager.Instance.GetCurrentServerTime() - offerCapCheckingDate).TotalDays > PlayerPrefs.GetInt("LimitedOfferCapLimit", 21))
                                {
                                    conditionalOfferData = new ConditionalOfferData()
                                    {//This will be added as new entry not update
                                        UniqueId = UserProfile.uniqueId,
                                        Condition_Id = conditionId,
                                        Offer_Id = offerId,
                                        OfferDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                        Max_IAP = maxIap,
                                        TotalPurchases = totalIap,
                                        TransactionsPercentage = percentage,
                                        TransactionsToCheck = lastTransactionsCount,
                                        MaxIAPInLastTransactions = isMaxIapInLast ? "Yes" : "No",
                                        AppVersion = UserProfile.instance.AppVersion,
                                        Platform = UserProfile.instance.PlatForm,
                                        OfferGiven = offerGiven,
                                        OfferByModule = (int)ConditionalOfferModule.Normal,
                                        UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                        UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                                    };
                                }
                            }
                            else
                            {
                                // No stored row for this user and date, so a first record is built
                                // with the same fields as the capped case, stamped with today's
                                // server date.
                                conditionalOfferData = new ConditionalOfferData()
                                {
                                    UniqueId = UserProfile.uniqueId,
                                    Offer_Id = offerId,
                                    Condition_Id = conditionId,
                                    OfferDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                    Max_IAP = maxIap,
                                    TotalPurchases = totalIap,
                                    TransactionsPercentage = percentage,
                                    TransactionsToCheck = lastTransactionsCount,
                                    MaxIAPInLastTransactions = isMaxIapInLast ? "Yes" : "No",
                                    AppVersion = UserProfile.instance.AppVersion,
                                    Platform = UserProfile.instance.PlatForm,
                                    OfferGiven = offerGiven,
                                    OfferByModule = (int)ConditionalOfferModule.Normal,
                                    UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                    UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                                };
                            }

                            // This result is named result1 so it does not hide the outer load
                            // result; only a successful save goes on to refresh the user profile
                            // data.
                            Context.SaveAsync(conditionalOfferData, result1 =>
                            {
                                if (result1.Exception != null)
                                {
                                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        DebugLogs("UpdateConditionalOfferData SaveAsyc", result1.Exception.Message);
                                }
                                else
                                {
                                    UpdateUserProfileData();
                                }
                            });
                        }
                    }));
                }
                else
                {
                    // A failed load stops the whole chain: CheckOfferTime is never started and
                    // nothing is saved.
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateConditionalOfferData LoadAsyc", result.Exception.Message);
                }
            });
        }
    }


    #region Theme Sale Condition Data
    /// <summary>
    /// Counts this user under a theme-sale condition, keyed by ConditionTitle. A missing row (null
    /// Result) leads to an insert with TotalAffectedUsers already at 1; an existing row gets its
    /// TotalAffectedUsers incremented. Either path sets the PlayerPrefs key named by the condition
    /// to 1 on success. This method does not read that key, so each call counts again.
    /// </summary>
    public void CheckThemeSaleConditionsTable(string condition)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                // condition is already a string, so ToString returns the same value; the condition
                // text is the hash key itself.
                Context.LoadAsync<ThemeSaleConditionsData>(condition.ToString(), result =>
                {
                    if (result.Exception == null)
                    {
                        ThemeSaleConditionsData prof = result.Result;
                        if (prof == null)
                        {
                            InsertThemeSaleConditionData(condition.ToString());
                        }
                        else
                        {
                            UpdateThemeSaleAffectedUsers(condition.ToString());

                        }
                    }
                    else
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateThemeSaleConditionsTable LoadAsync", result.Exception.Message);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Creates the theme-sale row with TotalAffectedUsers = 1 and every other counter at 0,
    /// including the per-platform columns. Those zero attributes are needed because the update
    /// methods below add to existing attributes and fail if one is missing. Saving with the same
    /// ConditionTitle overwrites the row.
    /// </summary>
    void InsertThemeSaleConditionData(string condition)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                ThemeSaleConditionsData saleData = new ThemeSaleConditionsData
                {
                    ConditionTitle = condition,
                    TotalAffectedUsers = 1,
                    BundlesPurchasedFromButton = 0,
                    BundlesPurchasedFromPopup = 0,
                    CoinsPurchasedFromButton = 0,
                    CoinsPurchasedFromPopup = 0,
                    SaleButtonClicked = 0,
                    PopupViewed = 0,
                    PurchasedUsersFromButton = 0,
                    PurchasedUsersFromPopup = 0,
                    Amazon = 0,
                    Facebook = 0,
                    Google = 0,
                    Ios = 0,
                    Samsung = 0
                };
                Context.SaveAsync(saleData, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("InsertThemeSaleConditionData SaveAsync", result.Exception.Message);
                    }
                    else
                    {
                        // The preference key is the condition text itself, marking that this
                        // device was counted under that condition.
                        PlayerPrefs.SetInt(condition, 1);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Increments the column whose name equals UserProfile.instance.PlatForm in the theme-sale row,
    /// using it as the #a attribute name. This works only when the platform string exactly matches
    /// one of the columns created at insert (Amazon, Facebook, Google, Ios, Samsung); any other
    /// name is not an existing attribute and the update fails.
    /// </summary>
    public void UpdateThemeSaleUserPlatform(string condition)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                UpdateItemRequest request = new UpdateItemRequest
                {
                    TableName = ThemeSaleConditionTableName,
                    Key = new Dictionary<string, AttributeValue>()
                    {
                        {"ConditionTitle",new AttributeValue(){S = condition } }
                    },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                     {"#a",UserProfile.instance.PlatForm }
                 },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                 {
                     {":val",new AttributeValue{ N = "1"} }
                 }
                };
                // Only failures are handled; a successful platform increment leaves no local mark.
                _client.UpdateItemAsync(request, (result) => {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateThemeSaleUserPlatform", result.Exception.Message);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Adds 1 to TotalAffectedUsers on an existing theme-sale row; reached from
    /// CheckThemeSaleConditionsTable when the load found a row.
    /// </summary>
    void UpdateThemeSaleAffectedUsers(string condition)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                // The item must already exist with TotalAffectedUsers present, which the insert
                // path ensures.
                UpdateItemRequest request = new UpdateItemRequest
                {
                    TableName = ThemeSaleConditionTableName,
                    Key = new Dictionary<string, AttributeValue>()
                    {
                        {"ConditionTitle",new AttributeValue(){S = condition } }
                    },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                     {"#a","TotalAffectedUsers" }
                 },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                 {
                     {":val",new AttributeValue{ N = "1"} }
                 }
                };
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateThemeSaleAffectedUsers", result.Exception.Message);
                    }
                    else
                    {
                        // Same preference mark as the insert path, so either branch leaves the
                        // condition key at 1.
                        PlayerPrefs.SetInt(condition, 1);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Records a theme-sale interaction as one atomic update on the condition's row. isFromPopup
    /// picks the popup counters (PopupViewed and the FromPopup columns) or the button counters
    /// (SaleButtonClicked and the FromButton columns). PurchaseType.Coins or Bundle increments the
    /// view or click count, the purchased-users count and that type's purchase count; any other
    /// type increments only the view or click count. Example: isFromPopup true with Coins adds 1 to
    /// PopupViewed, PurchasedUsersFromPopup and CoinsPurchasedFromPopup.
    /// </summary>
    public void UpdateThemeSaleConditionalUsersData(string condition, PurchaseType type, bool isFromPopup = false, bool doincreseuser = false)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                // The request is filled in step by step so that the branches below only need to
                // set the expression and attribute names.
                UpdateItemRequest request = new UpdateItemRequest();
                request.TableName = ThemeSaleConditionTableName;

                request.Key = new Dictionary<string, AttributeValue>()
                {
                    {"ConditionTitle",new AttributeValue(){S = condition } }
                };

                // Every branch uses the single :val placeholder, added after the branches, so one
                // value map serves all six cases.
                if (isFromPopup)
                {
                    if (type == PurchaseType.Coins)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";

                        request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","PopupViewed" },
                         {"#b","PurchasedUsersFromPopup" },
                         {"#c","CoinsPurchasedFromPopup" }
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";

                        request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","PopupViewed" },
                         {"#b","PurchasedUsersFromPopup" },
                         {"#c","BundlesPurchasedFromPopup" }
                    };
                    }
                    else
                    {
                        request.UpdateExpression = "SET #a = #a + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","PopupViewed" }
                    };
                    }
                }
                else
                {
                    if (type == PurchaseType.Coins)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","SaleButtonClicked" },
                         {"#b","PurchasedUsersFromButton" },
                          {"#c","CoinsPurchasedFromButton" }
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";

                        request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","SaleButtonClicked" },
                         {"#b","PurchasedUsersFromButton" },
                         {"#c","BundlesPurchasedFromButton" }
                    };
                    }
                    else
                    {
                        request.UpdateExpression = "SET #a = #a + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","SaleButtonClicked" }
                         
                    };
                    }
                }

                // :val is set after the branches and applies to every SET clause, so each named
                // counter rises by exactly 1.
                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                     {":val",new AttributeValue{ N = "1"} }

                };
                // The error log appends the condition text so that failures can be told apart per
                // condition.
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateThemeSaleConditionalUsersData", result.Exception.Message + "::" + condition);
                    }
                });
            }
        }
    }

    #endregion
    #region Ad Condition Data
    /// <summary>
    /// Counts this user in the ads row keyed by adtablehashkey: a missing row is inserted with
    /// UsersAvailableForAds at 1, and an existing one goes through UpdateAdAvailbleUsers, which
    /// increments only once per device.
    /// </summary>
    public void CheckAdsConditionsTable()
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                // A null Result here means no ads row exists yet for adtablehashkey.
                Context.LoadAsync<AdsData>(adtablehashkey, result =>
                {
                    if (result.Exception == null)
                    {
                        AdsData prof = result.Result;
                        if (prof == null)
                        {
                            InsertAdsConditionData();
                        }
                        else
                        {
                            UpdateAdAvailbleUsers();
                        }

                    }
                    else
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("CheckAdsConditionsTable LoadAsync", result.Exception.Message);
                    }
                });

            }
        }
    }

    /// <summary>
    /// Creates the ads row with UsersAvailableForAds = 1 and the other counters at 0, so later
    /// arithmetic updates find existing attributes. It checks only internet access, not AWSSync;
    /// the shown caller checks that flag first.
    /// </summary>
    void InsertAdsConditionData()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            AdsData adsData = new AdsData
            {
                ConditionTitle = adtablehashkey,
                UsersAvailableForAds = 1,
                TotalAdClicked = 0,
                TotalAdCompleted = 0,
                TotalAdFailed = 0,
                TotalAffectedUsers = 0,
                TotalButtonClicked = 0
            };
            Context.SaveAsync(adsData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertAdsConditionData SaveAsync", result.Exception.Message);
                }
                else
                {
                    // The flag is set only after a confirmed save, so UpdateAdAvailbleUsers will
                    // not count this device again.
                    PlayerPrefs.SetInt("UserAvailableForAds", 1);
                }

            });
        }
    }

    /// <summary>
    /// Adds 1 to UsersAvailableForAds at most once per device: the UserAvailableForAds preference
    /// must be 0 to send, and it becomes 1 only after a successful update, so a failed request is
    /// tried again on the next call.
    /// </summary>
    void UpdateAdAvailbleUsers()
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable() && PlayerPrefs.GetInt("UserAvailableForAds", 0) == 0)
            {
                UpdateItemRequest request = new UpdateItemRequest
                {
                    TableName = AdsTableName,
                    Key = new Dictionary<string, AttributeValue>()
                    {
                        {"ConditionTitle",new AttributeValue(){S = adtablehashkey } }
                    },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                     {"#a","UsersAvailableForAds" }
                 },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                 {
                     {":val",new AttributeValue{ N = "1"} }
                 }
                };
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateAdAvailbleUsers", result.Exception.Message);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UserAvailableForAds", 1);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Adds 1 to TotalAffectedUsers in the ads row, gated by the AdsEnabledForUser preference in
    /// the same once-per-device pattern: the flag is 0 before sending and is set to 1 only on
    /// success.
    /// </summary>
    void UpdateAdsAffectedUsers()
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable() && PlayerPrefs.GetInt("AdsEnabledForUser", 0) == 0)
            {

                UpdateItemRequest request = new UpdateItemRequest
                {
                    TableName = AdsTableName,
                    Key = new Dictionary<string, AttributeValue>()
                    {
                        {"ConditionTitle",new AttributeValue(){S = adtablehashkey } }
                    },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                     {"#a","TotalAffectedUsers" }
                 },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                 {
                     {":val",new AttributeValue{ N = "1"} }
                 }
                };
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateAdsAffectedUsers", result.Exception.Message);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("AdsEnabledForUser", 1);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Records one ad outcome in the ads row. AdResponse.Completed adds 1 to TotalButtonClicked,
    /// TotalAdCompleted and the column named after the placement enum value
    /// (adFromScreen.ToString()), so each placement needs its own existing numeric column.
    /// AdResponse.Failed adds 1 to TotalButtonClicked and TotalAdFailed, and leaves the placement
    /// out. Only these two values set an update expression.
    /// </summary>
    public void UpdateAdViewData(AdResponse type, AdMobController.AdPlacement adFromScreen)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {

                // The key is the shared adtablehashkey, so every device's ad results go to the
                // same row.
                UpdateItemRequest request = new UpdateItemRequest();
                request.TableName = AdsTableName;

                request.Key = new Dictionary<string, AttributeValue>()
                {
                        {"ConditionTitle",new AttributeValue(){S = adtablehashkey } }
                };

                if (type == AdResponse.Completed)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","TotalButtonClicked" },
                         {"#b","TotalAdCompleted" },
                         {"#c", adFromScreen.ToString() }
                    };
                }
                else if (type == AdResponse.Failed)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";

                    request.ExpressionAttributeNames = new Dictionary<string, string>() {
                         {"#a","TotalButtonClicked" },
                         {"#b","TotalAdFailed" }
                    };
                }

                // One :val of 1 serves every SET clause in both branches.
                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                     {":val",new AttributeValue{ N = "1"} }
                };

                // The update is only started here; the callback runs later and just logs errors.
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateAdViewData", result.Exception.Message);
                    }
                });
                // UpdateUserAdsData is called right after the request is started, without waiting
                // for the table update or checking whether it succeeded.
                UpdateUserAdsData();
            }
        }
    }
    #endregion
}
