/*
 * Tracks a timed sales offer in DynamoDB, both per user per day and as one shared row per offer
 * title. LoadUserOfferData reads the user's row, keyed by unique id and a day string. Using server
 * time, it then creates the row, stamps a missing start moment, or decides whether the countdown
 * is still running or the offer window has opened, and raises OfferController events to match.
 * UpdateIndividualOfferTable and UpdateIndividualOfferCountdownClick add to counters on that same
 * key with atomic UpdateItem requests. CheckOfferConditionsTable creates the shared offer row, or
 * increments its affected-user count if it already exists. Failures are only logged, and only for
 * users whose type is not Live.
 */
using System;
using System.Collections;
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
    /// Both arguments are hour counts. countdownhours is added to server time to get the stored
    /// OfferStartDate. Which of the two values is handed to SetOfferCountdown depends on the branch
    /// taken below. Nothing happens when AWS sync is off or there is no internet.
    /// </summary>
    void LoadUserOfferData(float offerhours, float countdownhours)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // The range key is filled in only when it is empty or "NA", so later calls in the same
            // run reuse the same day string. The update methods below build their key from this
            // field, so it should be set before they run.
            if (string.IsNullOrEmpty(DateForOfferTableRangeKey) || DateForOfferTableRangeKey == "NA")
            {
                // Uses the server's clock, not the device clock, so every row for a user and day
                // shares one key in the form yyyy-MM-dd.
                DateForOfferTableRangeKey = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            }
            // The item is keyed by hash key UniqueId and range key OfferDate. When no item
            // matches, the DynamoDB context returns a null Result with no exception, which sends
            // control to the create branch below.
            Context.LoadAsync<IndividualUserOfferData>(UserProfile.uniqueId, DateForOfferTableRangeKey, result =>
            {
                if (result.Exception == null)
                {  
                    var data = result.Result;
                    if (data != null)
                    {
                        // An existing row with an empty or "0" start date has never had a
                        // countdown stamped, so one is computed now.
                        if (string.IsNullOrEmpty(data.OfferStartDate) || data.OfferStartDate == "0")
                        {
                            StartCoroutine(CheckOfferTime((servertime) =>
                            {
                                if (!string.IsNullOrEmpty(servertime))
                                {
                                    // The start moment is server time plus countdownhours. For
                                    // example, a server time of 10:00 with countdownhours 2 gives
                                    // 12:00. This branch writes it with the default
                                    // DateTime.ToString format, and later reads parse it back with
                                    // DateTime.Parse.
                                    var date = DateTime.Parse(servertime);
                                    date = date.AddHours(countdownhours);
                                    data.OfferStartDate = date.ToString();
                                    Singleton<OfferController>.Instance.OfferStartDate = data.OfferStartDate;
                                    // The row is saved before anything else happens. The countdown
                                    // and the shared-row bookkeeping only run once the new start
                                    // date has been persisted.
                                    Context.SaveAsync(data, (result1) =>
                                    {
                                        if (result1.Exception == null)
                                        {
                                            SetOfferCountdown(date.ToString(), servertime, offerhours, false, obj =>
                                            {
                                                if (obj == RequestStatus.Success)
                                                {
                                                    Singleton<OfferController>.Instance.CallOfferCountDownStartedEvent();
                                                }
                                            });
                                            // Counts this user against the shared offer row named
                                            // by OfferDynamoDBName.
                                            CheckOfferConditionsTable(Singleton<OfferController>.Instance.OfferDynamoDBName);
                                        }
                                        else
                                        {
                                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                                DebugLogs("LoadUserOfferData SaveAsync", result1.Exception.Message);
                                        }
                                    });
                                }
                                else
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        DebugLogs("GetServerTime Error", null);
                                }
                            }));
                        }
                        else
                        {
                            // The controller gets the stored start date right away, before server
                            // time is fetched.
                            Singleton<OfferController>.Instance.OfferStartDate = data.OfferStartDate;
                            StartCoroutine(CheckOfferTime((servertime) =>
                            {
                                if (!string.IsNullOrEmpty(servertime))
                                {
                                    // This is the number of seconds until the start moment. With a
                                    // start of 12:00 and a server time of 11:30, diff is 1800, so
                                    // the countdown is still running. Zero or a negative value
                                    // means it has finished.
                                    var diff = (DateTime.Parse(data.OfferStartDate) - DateTime.Parse(servertime)).TotalSeconds;
                                    if (diff > 0)
                                    {
                                        SetOfferCountdown(data.OfferStartDate, servertime, countdownhours, false, obj =>
                                        {
                                            if (obj == RequestStatus.Success)
                                            {
                                                Singleton<OfferController>.Instance.CallOfferCountDownStartedEvent();
                                            }
                                        });
                                    }
                                    else
                                    {
                                        // The completed flag is set before the event fires, so
                                        // listeners see the finished state.
                                        Singleton<OfferController>.Instance.OfferCountdownCompleted = true;
                                        Singleton<OfferController>.Instance.CallOfferCountDownCompletedEvent();

                                        // The purchase count comes from the stored
                                        // TotalSalePurchases. The offer window is opened only
                                        // while this count is below MaxOfferPurchaseCount.
                                        Singleton<OfferController>.Instance.CurrentPurchaseCount = data.TotalSalePurchases;
                                        if (Singleton<OfferController>.Instance.CurrentPurchaseCount < Singleton<OfferController>.Instance.MaxOfferPurchaseCount)
                                        {
                                            // Passes true as the fourth argument, unlike the
                                            // countdown calls, and uses offerhours from the same
                                            // start date.
                                            SetOfferCountdown(data.OfferStartDate, servertime, offerhours, true, obj =>
                                            {
                                                if (obj == RequestStatus.Success)
                                                {
                                                    Singleton<OfferController>.Instance.CallOfferStartedEvent();
                                                    // OfferStarted is set to 1 and saved only after the
                                                    // controller reports success. The result of this
                                                    // save is not inspected.
                                                    data.OfferStarted = 1;
                                                    Context.SaveAsync(data, (result2) =>
                                                    {
                                                    });
                                                }
                                            });
                                        }
                                        else
                                        {
                                            // The purchase cap has been reached, so the offer
                                            // state is handed to ResetOfferData instead of being
                                            // reopened.
                                            ResetOfferData();
                                        }
                                    }
                                }
                            }));
                        }
                    }
                    else
                    {
                        // No row exists for this user and day, so one is created. Nothing happens
                        // if server time cannot be read.
                        StartCoroutine(CheckOfferTime((servertime) =>
                        {
                            if (!string.IsNullOrEmpty(servertime))
                            {
                                var date = DateTime.Parse(servertime);
                                date = date.AddHours(countdownhours);
                                // Every counter starts at zero. This matters because the SET x = x
                                // + :val updates elsewhere need the attribute to already exist.
                                // OfferStartDate uses an explicit 24-hour format here.
                                var newData = new IndividualUserOfferData()
                                {
                                    UniqueId = UserProfile.uniqueId,
                                    OfferDate = DateForOfferTableRangeKey,
                                    OfferStartDate = date.ToString("yyyy-MM-dd HH':'mm':'ss"),
                                    BundlesPurchasedFromCoinShop = 0,
                                    BundlesPurchasedFromLFBanner = 0,
                                    BundlesPurchasedFromPopup = 0,
                                    BundlesPurchasedFromShop = 0,
                                    CoinsPurchasedFromCoinShop = 0,
                                    CoinsPurchasedFromLFBanner = 0,
                                    CoinsPurchasedFromPopup = 0,
                                    CoinsPurchasedFromShop = 0,
                                    OfferId = UserOfferId,
                                    PopupClicked = 0,
                                    PopupViewed = 0,
                                    TotalSalePurchases = 0,
                                    OfferByModule = 1,
                                    CountDownButtonClick = 0,
                                    OfferStarted = 0,
                                    ShopVisit = 0,
                                    CoinShopVisit = 0,
                                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                                };
                                // The controller, the countdown and the profile update only
                                // proceed if this insert succeeds.
                                Context.SaveAsync(newData, (result2) =>
                                {
                                    if (result2.Exception == null)
                                    {
                                        // The controller receives the formatted string that was
                                        // saved. The countdown below is started from
                                        // date.ToString(), which uses the default format.
                                        Singleton<OfferController>.Instance.OfferStartDate = newData.OfferStartDate;

                                        SetOfferCountdown(date.ToString(), servertime, offerhours, false, obj =>
                                        {
                                            if (obj == RequestStatus.Success)
                                            {
                                                Singleton<OfferController>.Instance.CallOfferCountDownStartedEvent();
                                            }
                                        });
                                        // The profile update is sent before the shared offer row
                                        // is checked. Both calls start asynchronous work, so they
                                        // are not ordered against each other.
                                        UpdateUserProfileData(false, null, false);
                                        CheckOfferConditionsTable(Singleton<OfferController>.Instance.OfferDynamoDBName);
                                    }
                                    else
                                    {
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                            DebugLogs("InsertOfferConditionData SaveAsync", result2.Exception.Message);
                                    }
                                });
                            }
                        }));
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("LoadUserOfferData LoadAsync", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// Builds a single UpdateItem request whose SET clause depends on the screen and the purchase
    /// type. The same value :val, which is 1, is added to each chosen counter. It uses the same
    /// two-part key as LoadUserOfferData, so DateForOfferTableRangeKey must already be set.
    /// </summary>
    public void UpdateIndividualOfferTable(PurchaseType type, OfferPurchasedFrom screen, bool isPopupClicked)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // Cleared for combinations that have no counters to update. When it is false, no
            // request is sent.
            bool proceed = true;
            var request = new UpdateItemRequest()
            {
                TableName = IndividualOfferTableName,
                Key = new Dictionary<string, AttributeValue>() {
                    { "UniqueId", new AttributeValue { S = UserProfile.uniqueId } },
                    { "OfferDate", new AttributeValue { S = DateForOfferTableRangeKey } },
                }
            };

            // From the popup, any purchase also counts as a popup view. A call with a type that is
            // neither coins nor bundle records only the view.
            if (screen == OfferPurchasedFrom.OfferPopup)
            {
                if (type == PurchaseType.Coins)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "PopupViewed"},
                        {"#b", "CoinsPurchasedFromPopup"},
                        {"#c", "TotalSalePurchases"},
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "PopupViewed"},
                        {"#b", "BundlesPurchasedFromPopup"},
                        {"#c", "TotalSalePurchases"},
                    };
                }
                else
                {
                    // The non-purchase case still creates the names dictionary, which the click
                    // and timestamp appends below depend on.
                    request.UpdateExpression = "SET #a = #a + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "PopupViewed"},
                    };
                }
                // Appends to whichever popup expression was built above. For example, a coin
                // purchase with a click increments PopupViewed, CoinsPurchasedFromPopup,
                // TotalSalePurchases and PopupClicked, each by 1.
                if (isPopupClicked)
                {
                    request.UpdateExpression = request.UpdateExpression + ", #z = #z + :val";
                    request.ExpressionAttributeNames.Add("#z", "PopupClicked");
                }
            }
            else if (screen == OfferPurchasedFrom.ShopScreen)
            {
                // Purchases from the shop screen also increment ShopVisit. A non-purchase type
                // increments only ShopVisit.
                if (type == PurchaseType.Coins)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "CoinsPurchasedFromShop"},
                        {"#b", "TotalSalePurchases"},
                        {"#c", "ShopVisit"},
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "BundlesPurchasedFromShop"},
                        {"#b", "TotalSalePurchases"},
                        {"#c", "ShopVisit"},
                    };
                }
                else
                {
                    request.UpdateExpression = "SET #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#c", "ShopVisit"},
                    };
                }
            }
            else if (screen == OfferPurchasedFrom.LevelFailBanner)
            {
                // The level-fail banner has no visit counter, so only coin and bundle purchases
                // produce an update.
                if (type == PurchaseType.Coins)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "CoinsPurchasedFromLFBanner"},
                        {"#b", "TotalSalePurchases"},
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "BundlesPurchasedFromLFBanner"},
                        {"#b", "TotalSalePurchases"},
                    };
                }
                else
                {
                    // Any other purchase type from the banner sends no request.
                    proceed = false;
                }
            }
            //Offer Data For New Coin Shop Screen
            else if (screen == OfferPurchasedFrom.ShopScreenCoins)
            {
                // Mirrors the shop branch, but records against the coin-shop counters and
                // CoinShopVisit.
                if (type == PurchaseType.Coins)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "CoinsPurchasedFromCoinShop"},
                        {"#b", "TotalSalePurchases"},
                        {"#c", "CoinShopVisit"},
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "BundlesPurchasedFromCoinShop"},
                        {"#b", "TotalSalePurchases"},
                        {"#c", "CoinShopVisit"},
                    };
                }
                else
                {
                    request.UpdateExpression = "SET #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#c", "CoinShopVisit"},
                    };
                }
            }
            else
            {
                // Screens not listed above send no request.
                proceed = false;
            }
            if (proceed)
            {
                // Every branch that leaves proceed true has already set UpdateExpression and
                // created the names dictionary, so the appended clause and the Add calls have
                // something to extend. The aliases #aa and #bb appear nowhere else, so Add does
                // not meet a duplicate key.
                request.UpdateExpression = request.UpdateExpression + ", #aa = :val1, #bb = :val2";
                request.ExpressionAttributeNames.Add("#aa", "UpdatedDate");
                request.ExpressionAttributeNames.Add("#bb", "UpdatedDateTime");
                // :val1 holds the server date and :val2 holds the server date and time. Both are
                // read separately from GetCurrentServerTime.
                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {
                        N = "1"}
                    },
                    {":val1", new AttributeValue {
                        S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd")}
                    },
                    {":val2", new AttributeValue {
                        S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")}
                    },
                };
                // The DynamoDB client applies the increments on the server, so updates sent at the
                // same time are not lost. No success callback is needed, and failures are only
                // logged.
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateIndividualOfferTable", result.Exception.Message);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Adds 1 to CountDownButtonClick on today's row for this user. It is gated the same way as the
    /// other updates.
    /// </summary>
    public void UpdateIndividualOfferCountdownClick()
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            var request = new UpdateItemRequest()
            {
                TableName = IndividualOfferTableName,
                Key = new Dictionary<string, AttributeValue>() {
                    { "UniqueId", new AttributeValue { S = UserProfile.uniqueId } },
                    { "OfferDate", new AttributeValue { S = DateForOfferTableRangeKey } },
                }
            };

            request.UpdateExpression = "SET #a = #a + :val";
            request.ExpressionAttributeNames = new Dictionary<string, string>()
            {
                {"#a", "CountDownButtonClick"},
            };
            request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
            {
                {":val", new AttributeValue {
                        N = "1"}
                    },
            };

            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception == null)
                {
                    // The click is passed on to UpdateAllOfferCountdownClick only after the
                    // per-user increment succeeds, so a failed call here is not counted there
                    // either.
                    UpdateAllOfferCountdownClick();
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateIndividualOfferCountdownClick", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// A coroutine that posts the user's id and day key as form fields to a PHP endpoint under
    /// FBDatabaseURL. It must be started with StartCoroutine. Only a request error is logged, and
    /// the response body is not read.
    /// </summary>
    IEnumerator FBUpdateIndividualOfferCountdownClick()
    {
        string url = FBDatabaseURL + "get_UpdateIndividualOfferCountdownClick.php";
        WWWForm form = new WWWForm();
        form.AddField("uniqueid", UserProfile.uniqueId);
        form.AddField("offerdate", DateForOfferTableRangeKey);
        var www = new WWW(url, form);
        // Suspends the coroutine until the request completes.
        yield return www;
        if (www.error != null)
        {
            DebugLogs("FBUpdateIndividualOfferCountdownClick: " + www.error, null);
        }
    }

    /// <summary>
    /// The offer title is the hash key of the shared row. A missing row leads to an insert, and an
    /// existing row leads to an increment of its affected-user count.
    /// </summary>
    public void CheckOfferConditionsTable(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            Context.LoadAsync<OfferDataForAllUsers>(condition.ToString(), result =>
            {
                if (result.Exception == null)
                {
                    OfferDataForAllUsers data = result.Result;
                    if (data == null)
                    {
                        // The insert path writes TotalAffectedUsers as 0 and does not increment
                        // it. Only the branch below adds to that count.
                        InsertOfferConditionData(condition.ToString());
                    }
                    else
                    {
                        UpdateOfferAffectedUsers(condition.ToString());
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("CheckOfferConditionsTable LoadAsync", result.Exception.Message);
                }
            });
        }
    }

    void InsertOfferConditionData(string condition)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // Every aggregate counter is written as zero, so later SET increments against this row
            // find the attribute present.
            var newData = new OfferDataForAllUsers()
            {
                OfferTitle = condition,
                TotalAffectedUsers = 0,
                TotalPurchaseFromCoinShop = 0,
                CoinsPurchasedFromCoinShop = 0,
                BundlesPurchasedFromCoinShop = 0,
                TotalPurchaseFromShop = 0,
                CoinsPurchasedFromShop = 0,
                BundlesPurchasedFromShop = 0,
                TotalPurchaseFromLFBanner = 0,
                CoinsPurchasedFromLFBanner = 0,
                BundlesPurchasedFromLFBanner = 0,
                PopupViewed = 0,
                PopupClicked = 0,
                TotalPurchaseFromPopup = 0,
                CoinsPurchasedFromPopup = 0,
                BundlesPurchasedFromPopup = 0,
                Amazon = 0,
                Google = 0,
                Ios = 0,
                Samsung = 0,
                Facebook = 0,
                CountDownButtonClick = 0,
                ShopVisit = 0,
                CoinShopVisit = 0,
            };
            // If two clients insert at the same time, SaveAsync writes the whole item, and the
            // later write replaces the earlier one.
            Context.SaveAsync(newData, (result2) =>
            {
                if (result2.Exception == null)
                {
                    // On success, stores 1 in PlayerPrefs under a key equal to the offer title.
                    PlayerPrefs.SetInt(condition, 1);
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertOfferConditionData SaveAsync", result2.Exception.Message);
                }
            });
        }
    }
    void UpdateOfferAffectedUsers(string condition)
    {
        // Only internet availability is checked here, not Constants.AWSSync. Its only caller in
        // this code checks both before it gets here.
        if (UserProfile.instance.isInternetAvailable())
        {
            var request = new UpdateItemRequest()
            {
                TableName = AllUsersOfferTableName,
                Key = new Dictionary<string, AttributeValue>() {
                    { "OfferTitle", new AttributeValue { S = condition } },
                }
            };

            // An atomic server-side increment of TotalAffectedUsers by 1, so users counted at the
            // same time each add to the total.
            request.UpdateExpression = "SET #a = #a + :val";
            request.ExpressionAttributeNames = new Dictionary<string, string>()
            {
                {"#a", "TotalAffectedUsers"},
            };
            request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
            {
                {":val", new AttributeValue {
                        N = "1"}
                    },
            };

            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception == null)
                {
                    // Sets the same PlayerPrefs marker as the insert path, so either outcome
                    // leaves the title key set to 1.
                    PlayerPrefs.SetInt(condition, 1);
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateOfferAffectedUsers", result.Exception.Message);
                }
            });
        }
    }
}
