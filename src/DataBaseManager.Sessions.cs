/*
 * Records offer analytics and keeps per-session statistics in step between the local profile and a
 * DynamoDB session table. Offer methods build one update request that adds 1 to a set of counters
 * picked by screen and purchase type, then send it without waiting. Session sync runs
 * GetUserSessionsData, then the helper queries page by page and turns each item into a SessionData
 * appended to lstUserServerSessionsData, then CompareServerSessions runs once after the last page.
 * It either uploads local sessions the server lacks, in batches of 25 chained through callbacks,
 * or replaces local sessions with the server's. The coroutine variants post the same data as form
 * fields to PHP endpoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using System.Linq;
using System.Globalization;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region Offer

    /// <summary>
    /// Builds one UpdateItemRequest keyed by the offer title and picks the counters to raise by
    /// screen, then by purchase type. Nothing is sent when offline or when AWSSync is off. For
    /// example, OfferPopup with Coins and isPopupClicked true adds 1 to PopupViewed,
    /// CoinsPurchasedFromPopup, the counter named after the platform, TotalPurchaseFromPopup and
    /// PopupClicked in one call.
    /// </summary>
    public void UpdateAllUsersOfferTable(string offertitle, PurchaseType type, OfferPurchasedFrom screen, bool isPopupClicked)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Constants.AWSSync)
            {
                // Cleared only for LevelFailBanner with a type that is neither Coins nor Bundle,
                // and for any screen not listed below; in those cases no request is sent.
                bool updateOffer = true;
                UpdateItemRequest updateItemRequest = new UpdateItemRequest
                {
                    TableName = AllUsersOfferTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "OfferTitle", new AttributeValue { S = offertitle } } }
                };

                if (screen == OfferPurchasedFrom.OfferPopup)
                {
                    if (type == PurchaseType.Coins)
                    {
                        // In DynamoDB, "#a = #a + :val" needs each named counter to already exist
                        // as a number on the item. Otherwise the whole update is rejected, and the
                        // callback only logs it.
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                        // Placeholders stand in for the attribute names. #c resolves to the
                        // platform string at run time, so the per-platform counter is an attribute
                        // named after that value.
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "PopupViewed"},
                        { "#b" , "CoinsPurchasedFromPopup"},
                        { "#c" , UserProfile.instance.PlatForm},
                        { "#d" , "TotalPurchaseFromPopup"}
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "PopupViewed"},
                        { "#b" , "BundlesPurchasedFromPopup"},
                        { "#c" , UserProfile.instance.PlatForm},
                        { "#d" , "TotalPurchaseFromPopup"}
                    };
                    }
                    else
                    {
                        // Any type other than Coins or Bundle only counts the popup view.
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        { "#a" , "PopupViewed"}
                    };
                    }

                    // Appended with a leading comma so it joins the SET clause already chosen
                    // above. Every popup branch creates the names dictionary first, so Add has
                    // something to add to.
                    if (isPopupClicked)
                    {
                        updateItemRequest.UpdateExpression += ", #z = #z + :val";
                        updateItemRequest.ExpressionAttributeNames.Add("#z", "PopupClicked");
                    }
                }
                else if (screen == OfferPurchasedFrom.ShopScreen)
                {
                    // A shop purchase also counts a shop visit. The placeholder letters map to
                    // different names than in the popup branch, but each one is still incremented.
                    if (type == PurchaseType.Coins)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "CoinsPurchasedFromShop"},
                        { "#b" , UserProfile.instance.PlatForm},
                        { "#c" , "TotalPurchaseFromShop"},
                        { "#d" , "ShopVisit"}
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "BundlesPurchasedFromShop"},
                        { "#b" , UserProfile.instance.PlatForm},
                        { "#c" , "TotalPurchaseFromShop"},
                        { "#d" , "ShopVisit"}
                    };
                    }
                    else
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        { "#a" , "ShopVisit"}
                    };
                    }
                }
                else if (screen == OfferPurchasedFrom.LevelFailBanner)
                {
                    // The level fail banner has no view counter, so only a purchase produces a
                    // request.
                    if (type == PurchaseType.Coins)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "CoinsPurchasedFromLFBanner"},
                        { "#b" , UserProfile.instance.PlatForm},
                        { "#c" , "TotalPurchaseFromLFBanner"}
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "BundlesPurchasedFromLFBanner"},
                        { "#b" , UserProfile.instance.PlatForm},
                        { "#c" , "TotalPurchaseFromLFBanner"}
                    };
                    }
                    else
                    {
                        updateOffer = false;
                    }
                }
                else if (screen == OfferPurchasedFrom.ShopScreenCoins)
                {
                    // Mirrors the shop branch, but for the coin shop's own counters, including
                    // CoinShopVisit.
                    if (type == PurchaseType.Coins)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "CoinsPurchasedFromCoinShop"},
                        { "#b" , "TotalPurchaseFromCoinShop"},
                        { "#c" , UserProfile.instance.PlatForm},
                        { "#d" , "CoinShopVisit"}
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        {"#a", "BundlesPurchasedFromCoinShop"},
                        { "#b" , "TotalPurchaseFromCoinShop"},
                        { "#c" , UserProfile.instance.PlatForm},
                        { "#d" , "CoinShopVisit"}
                    };
                    }
                    else
                    {
                        updateItemRequest.UpdateExpression = "SET #a = #a + :val";
                        updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                    {
                        { "#a" , "CoinShopVisit"}
                    };
                    }
                }
                else
                {
                    updateOffer = false;
                }

                if (updateOffer)
                {
                    // One ":val" of number type "1" serves every placeholder in the expression.
                    // DynamoDB numbers travel as strings.
                    updateItemRequest.ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
                { ":val" , new AttributeValue {  N = "1" }
         }};

                    // Fire and forget: there is no retry. The callback only logs a failure, and
                    // only for users whose type is not Live.
                    _client.UpdateItemAsync(updateItemRequest, (AmazonServiceResult<UpdateItemRequest, UpdateItemResponse> result) =>
                    {
                        if (result.Exception != null)
                        {
                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                DebugLogs("UpdateAllUsersOfferTable", result.Exception.Message);
                        }
                    }, null);
                }
            }

        }
    }

    /// <summary>
    /// Posts the same four inputs as form fields to a PHP endpoint, along with the platform. A
    /// successful response body is ignored.
    /// </summary>
    IEnumerator FBUpdateAllUsersOfferTable(string offertitle, PurchaseType type, OfferPurchasedFrom screen, bool isPopupClicked)
    {
        string url = FBDatabaseURL + "get_offerdataforallusers.php";
        WWWForm form = new WWWForm();
        form.AddField("platform", UserProfile.instance.PlatForm);
        form.AddField("offertitle", offertitle);
        form.AddField("type", type.ToString());
        form.AddField("screen", screen.ToString());
        // The flag travels as 1 or 0 rather than as a boolean.
        form.AddField("isPopupClicked", isPopupClicked == true ? 1 : 0);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
        }
        else
        {
            DebugLogs("FBUpdateAllUsersOfferTable: " + www.error);
        }
    }


    /// <summary>
    /// Adds 1 to CountDownButtonClick on the offer item named by
    /// OfferController.GetOfferDynamoDbName. Nothing is sent when offline or when AWSSync is off.
    /// </summary>
    public void UpdateAllOfferCountdownClick()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Constants.AWSSync)
            {
                UpdateItemRequest updateItemRequest = new UpdateItemRequest
                {
                    TableName = AllUsersOfferTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "OfferTitle", new AttributeValue { S = Singleton<OfferController>.Instance.GetOfferDynamoDbName() } } }
                };
                // The same existence rule as above holds: the item must already carry
                // CountDownButtonClick as a number for the increment to succeed.
                updateItemRequest.UpdateExpression = "SET #a = #a + :val";
                updateItemRequest.ExpressionAttributeNames = new Dictionary<string, String>
                {
                    {"#a", "CountDownButtonClick"}
                };

                updateItemRequest.ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
                { ":val" , new AttributeValue {  N = "1" }
         }};

                _client.UpdateItemAsync(updateItemRequest, (AmazonServiceResult<UpdateItemRequest, UpdateItemResponse> result) =>
                {

                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateAllOfferCountdownClick", result.Exception.Message);
                    }

                }, null);
            }

        }

    }


    IEnumerator FBUpdateAllOfferCountdownClick()
    {
        // This variant sends OfferController.OfferTitle, a different property from the DynamoDB
        // key name used above.
        string url = FBDatabaseURL + "get_UpdateAllOfferCountdownClick.php";
        WWWForm form = new WWWForm();
        form.AddField("offertitle", Singleton<OfferController>.Instance.OfferTitle);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
        }
        else
        {
            DebugLogs("FBUpdateAllOfferCountdownClick: " + www.error);
        }
    }

    #endregion

    /// <summary>
    /// Gets the user sessions data from the server.
    /// </summary>
    public void GetUserSessionsData()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Constants.AWSSync)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    // The helper appends to this list, so it is emptied first to stop earlier
                    // fetches from piling up. Clear is called before replacement, so the list must
                    // be non-null on entry.
                    lstUserServerSessionsData.Clear();
                    lstUserServerSessionsData = null;
                    lstUserServerSessionsData = new List<SessionData>();

                    // Starts a fresh query with no start key. The same request object is then
                    // reused for every later page.
                    GetUserSessionsDataHelper(new QueryRequest(), null);
                }
            }

        }


    }
    /// <summary>
    /// Gets the user sessions data from the server.
    /// </summary>
    void GetUserSessionsDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated)
    {

        // Selects every item whose partition key UniqueId equals this user's id.
        request.TableName = UserSessionTableName;
        string conditions;
        Dictionary<string, AttributeValue> attributeValues = new Dictionary<string, AttributeValue>();
        conditions = "UniqueId = :v_id";
        attributeValues.Add(":v_id", new AttributeValue { S = UserProfile.uniqueId });
        request.KeyConditionExpression = conditions;
        request.ExpressionAttributeValues = attributeValues;
        // Returns items in descending sort-key order. CompareServerSessions re-sorts by SessionId,
        // so this order does not affect its outcome.
        request.ScanIndexForward = false;
        // Null on the first page. After that, it holds the previous page's LastEvaluatedKey so the
        // query resumes where that page stopped.
        request.ExclusiveStartKey = lastKeyEvaluated;
        _client.QueryAsync(request, (AmazonServiceResult<QueryRequest, QueryResponse> result) =>
        {
            if (result.Exception == null)
            {
                //Loading data of sessions
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    FillUserServerSessionsData(item);
                }

                // A non-empty LastEvaluatedKey means more pages remain, so the helper calls itself
                // from inside the callback. With three pages, that is two recursive calls, then
                // exactly one CompareServerSessions.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetUserSessionsDataHelper(request, result.Response.LastEvaluatedKey);
                }
                else
                {
                    CompareServerSessions();
                }
            }
            else if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
            {
                DebugLogs("GetUserSessionsDataHelper", result.Exception.Message);

                DisableCommonSync(false);
            }

        }, null);
    }

    /// <summary>
    /// Gets the user sessions data from the server.
    /// </summary>
    IEnumerator FBGetUserSessionsDataHelper()
    {
        string url = FBDatabaseURL + "get_gp_session_data.php";
        WWWForm form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);

        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            // Expects a JSON object whose "data" entry is a list of session objects. Each
            // attribute in a session maps to a nested dictionary, and its inner values are read as
            // the field value; if the nested dictionary has several entries, the last one read
            // wins.
            Dictionary<string, object> dictObject = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(www.text);
            if (dictObject.ContainsKey("data"))
            {
                List<object> sessionsObject = (List<object>)dictObject["data"];
                foreach (Dictionary<string, object> sessionObject in sessionsObject)
                {
                    SessionData sessionDetails = new SessionData();
                    foreach (KeyValuePair<string, object> entry in sessionObject)
                    {
                        Dictionary<string, object> sessionsObject1 = (Dictionary<string, object>)entry.Value;
                        foreach (KeyValuePair<string, object> entry1 in sessionsObject1)
                        {
                            // The switch is on the outer attribute name, so unknown names are
                            // skipped, and fields absent from the response keep SessionData's
                            // defaults.
                            switch (entry.Key)
                            {
                                case "UniqueId":
                                    sessionDetails.UniqueId = entry1.Value.ToString();
                                    break;
                                case "SessionId":
                                    sessionDetails.SessionId = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "SessionDuration":
                                    sessionDetails.SessionDuration = entry1.Value.ToString();
                                    break;
                                case "PlayedTotalLevels":
                                    sessionDetails.PlayedTotalLevels = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "InterSessionTime":
                                    sessionDetails.InterSessionTime = entry1.Value.ToString();
                                    break;
                                case "CompTime":
                                    sessionDetails.CompTime = entry1.Value.ToString();
                                    break;
                                case "SpentAmount":
                                    sessionDetails.SpentAmount = entry1.Value.ToString().TryParseFloat();
                                    break;
                                case "StartTime":
                                    sessionDetails.StartTime = entry1.Value.ToString();
                                    break;
                                case "TimeChanged":
                                    sessionDetails.TimeChanged = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "TotalPurchase":
                                    sessionDetails.TotalPurchase = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "CompletedLevels":
                                    sessionDetails.CompletedLevels = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "TotalRetries":
                                    sessionDetails.TotalRetries = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "TotalSpentCoins":
                                    sessionDetails.TotalSpentCoins = entry1.Value.ToString().TryParseInt();
                                    break;
                                case "GameLoadingTime":
                                    sessionDetails.GameLoadingTime = entry1.Value.ToString().TryParseFloat();
                                    break;
                                case "ScreenFlow":
                                    sessionDetails.ScreenFlow = entry1.Value.ToString();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    lstUserServerSessionsData.Add(sessionDetails);
                }
            }
        }
        // Runs on error and when "data" is missing too, so the comparison uses whatever
        // lstUserServerSessionsData holds at that point.
        CompareServerSessions();
    }

    /// <summary>
    /// Fills the user sessions data.
    /// </summary>
    public void FillUserServerSessionsData(Dictionary<string, AttributeValue> attributeList)
    {
        {
            // Text fields come from the S slot and numeric fields from the N slot. Attributes
            // outside the switch are ignored, and missing ones leave SessionData's defaults.
            SessionData sessionDetails = new SessionData();
            foreach (var kvp in attributeList)
            {
                var attributeName = kvp.Key;
                var attributeValue = kvp.Value;

                switch (attributeName)
                {
                    case "UniqueId":
                        sessionDetails.UniqueId = attributeValue.S;
                        break;
                    case "SessionId":
                        sessionDetails.SessionId = attributeValue.N.TryParseInt();
                        break;
                    case "SessionDuration":
                        sessionDetails.SessionDuration = attributeValue.S;
                        break;
                    case "PlayedTotalLevels":
                        sessionDetails.PlayedTotalLevels = attributeValue.N.TryParseInt();
                        break;
                    case "InterSessionTime":
                        sessionDetails.InterSessionTime = attributeValue.S;
                        break;
                    case "CompTime":
                        sessionDetails.CompTime = attributeValue.S;
                        break;
                    case "SpentAmount":
                        // A null or malformed value gives 0. The value is read with the invariant
                        // culture's decimal separator.
                        sessionDetails.SpentAmount = attributeValue.N.TryParseFloat();
                        break;
                    case "StartTime":
                        sessionDetails.StartTime = attributeValue.S;
                        break;
                    case "TimeChanged":
                        sessionDetails.TimeChanged = attributeValue.N.TryParseInt();
                        break;
                    case "TotalPurchase":
                        sessionDetails.TotalPurchase = attributeValue.N.TryParseInt();
                        break;
                    case "CompletedLevels":
                        sessionDetails.CompletedLevels = attributeValue.N.TryParseInt();
                        break;
                    case "TotalRetries":
                        sessionDetails.TotalRetries = attributeValue.N.TryParseInt();
                        break;
                    case "TotalSpentCoins":
                        sessionDetails.TotalSpentCoins = attributeValue.N.TryParseInt();
                        break;
                    case "GameLoadingTime":
                        sessionDetails.GameLoadingTime = attributeValue.N.TryParseFloat();
                        break;
                    case "ScreenFlow":
                        sessionDetails.ScreenFlow = attributeValue.S;
                        break;
                    default:
                        break;
                }
            }

            // Appends to the shared list that CompareServerSessions reads after the last page.
            lstUserServerSessionsData.Add(sessionDetails);
        }
    }

    /// <summary>
    /// Compares the server sessions and add the missing session
    /// </summary>
    void CompareServerSessions()
    {
        // If the server holds no more sessions than the device, local sessions are uploaded unless
        // a matching server copy has a CompTime other than "0". Example: local ids 1 to 5, server
        // ids 1 to 3, and session 3 has CompTime "0". Sessions 3, 4 and 5 are uploaded. If the
        // server holds more, local data is rebuilt from the server and nothing is uploaded.
        List<SessionData> lstCurrentSessionData = UserProfile.SessionDetails;
        // A sorted copy, so that SetSessionData below writes sessions in ascending SessionId
        // order.
        List<SessionData> _lstUserServerSessionsData = lstUserServerSessionsData.OrderBy(f => f.SessionId).ToList();

        List<SessionData> lstNotInsertedSessions = new List<SessionData>();

        if (_lstUserServerSessionsData.Count <= lstCurrentSessionData.Count)
        {
            for (int i = 0; i < lstCurrentSessionData.Count; i++)
            {
                lstNotInsertedSessions.Add(lstCurrentSessionData[i]);
            }
            for (int i = 0; i < lstCurrentSessionData.Count; i++)
            {
                int index = _lstUserServerSessionsData.FindIndex(f => f.SessionId == lstCurrentSessionData[i].SessionId);
                // A server copy with CompTime "0" is treated as not yet stored. The upload writes
                // "0" for an empty CompTime, so a session sent before it finished is sent again
                // later.
                if (index > -1 && _lstUserServerSessionsData[index].CompTime != "0")
                {
                    // Removes the first pending entry with this id. Each id found on the server
                    // with a completed time is removed at most once per matching local entry.
                    lstNotInsertedSessions.RemoveAt(lstNotInsertedSessions.FindIndex(f => f.SessionId == lstCurrentSessionData[i].SessionId));
                }
            }
        }
        else
        {
            // With more sessions on the server than on the device, the server set replaces local
            // storage wholesale.
            UserProfile.instance.DeleteSessionData();
            for (int i = 0; i < _lstUserServerSessionsData.Count; i++)
            {
                UserProfile.instance.SetSessionData(_lstUserServerSessionsData[i], false);
            }
            // Passes the number of server sessions, not the highest SessionId, as the current
            // session.
            Singleton<SessionManager>.Instance.SetCurrentSession(_lstUserServerSessionsData.Count);
            UserProfile.instance.CommitSessionDataXML();
        }

        if (lstNotInsertedSessions.Count > 0)
        {
            UploadSessionData(lstNotInsertedSessions);
        }
    }

    /// <summary>
    /// Uploads the given sessions to the server.
    /// </summary>
    /// <param name="lstNewAddedSessions">Sessions to upload.</param>
    void UploadSessionData(List<SessionData> lstNewAddedSessions)
    {
        // Keeps the first of each group of entries that compare equal under SessionData's
        // equality, then starts uploading from index 0.
        lstNewAddedSessions = lstNewAddedSessions.GroupBy(f => f).Select(g => g.FirstOrDefault()).ToList();

        UploadSessionDataHelper(lstNewAddedSessions, 0);
    }

    /// <summary>
    /// Sends the items from loopStart up to at most 25 further entries, which is the BatchWriteItem
    /// per-call limit. For 60 sessions, the batches are 0–25, 25–50 and 50–60, each started from
    /// the previous success callback.
    /// </summary>
    void UploadSessionDataHelper(List<SessionData> lstNewAddedSessions, int loopStart)
    {
        // For a user typed as Local, nothing is written. Instead, CheckForLocalUser runs, and this
        // same batch is retried only if the result is no longer Local.
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
        {
            List<WriteRequest> writeRequestList = new List<WriteRequest>();
            int loopEnd = 0;
            loopEnd = loopStart + 25;
            if (loopEnd > lstNewAddedSessions.Count)
                loopEnd = lstNewAddedSessions.Count;

            for (int i = loopStart; i < loopEnd; i++)
            {
                Dictionary<string, AttributeValue> itemAttributes = new Dictionary<string, AttributeValue>();
                // The id comes from the current profile rather than from the session object.
                itemAttributes.Add("UniqueId", new AttributeValue { S = UserProfile.uniqueId });
                itemAttributes.Add("SessionId", new AttributeValue { N = lstNewAddedSessions[i].SessionId.ToString() });
                // A null or empty text field is stored as "0", and ScreenFlow as "NA". A stored
                // CompTime of "0" is what CompareServerSessions treats as not yet stored.
                itemAttributes.Add("StartTime", new AttributeValue { S = string.IsNullOrEmpty(lstNewAddedSessions[i].StartTime) ? "0" : lstNewAddedSessions[i].StartTime });
                itemAttributes.Add("CompTime", new AttributeValue { S = string.IsNullOrEmpty(lstNewAddedSessions[i].CompTime) ? "0" : lstNewAddedSessions[i].CompTime });
                // Invariant culture keeps "." as the decimal separator whatever the device locale,
                // matching how the value is read back.
                itemAttributes.Add("SpentAmount", new AttributeValue { N = lstNewAddedSessions[i].SpentAmount.ToString(CultureInfo.InvariantCulture) });
                itemAttributes.Add("TotalPurchase", new AttributeValue { N = lstNewAddedSessions[i].TotalPurchase.ToString() });
                itemAttributes.Add("InterSessionTime", new AttributeValue { S = string.IsNullOrEmpty(lstNewAddedSessions[i].InterSessionTime) ? "0" : lstNewAddedSessions[i].InterSessionTime });
                itemAttributes.Add("SessionDuration", new AttributeValue { S = string.IsNullOrEmpty(lstNewAddedSessions[i].SessionDuration) ? "0" : lstNewAddedSessions[i].SessionDuration });
                itemAttributes.Add("PlayedTotalLevels", new AttributeValue { N = lstNewAddedSessions[i].PlayedTotalLevels.ToString() });
                itemAttributes.Add("TimeChanged", new AttributeValue { N = lstNewAddedSessions[i].TimeChanged.ToString() });
                itemAttributes.Add("CompletedLevels", new AttributeValue { N = lstNewAddedSessions[i].CompletedLevels.ToString() });
                itemAttributes.Add("TotalRetries", new AttributeValue { N = lstNewAddedSessions[i].TotalRetries.ToString() });
                itemAttributes.Add("TotalSpentCoins", new AttributeValue { N = lstNewAddedSessions[i].TotalSpentCoins.ToString() });
                itemAttributes.Add("GameLoadingTime", new AttributeValue { N = lstNewAddedSessions[i].GameLoadingTime.ToString(CultureInfo.InvariantCulture) });
                itemAttributes.Add("ScreenFlow", new AttributeValue { S = string.IsNullOrEmpty(lstNewAddedSessions[i].ScreenFlow) ? "NA" : lstNewAddedSessions[i].ScreenFlow });
                // The server time is read separately for each field and each item, so UpdatedDate
                // and UpdatedDateTime come from separate calls.
                itemAttributes.Add("UpdatedDate", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd") });
                itemAttributes.Add("UpdatedDateTime", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") });

                PutRequest putRequest = new PutRequest { Item = itemAttributes };

                WriteRequest writeRequest = new WriteRequest { PutRequest = putRequest };
                writeRequestList.Add(writeRequest);
            }
            Dictionary<string, List<WriteRequest>> requestItems = new Dictionary<string, List<WriteRequest>>();
            requestItems.Add(UserSessionTableName, writeRequestList);
            BatchWriteItemRequest batchWriteItemRequest = new BatchWriteItemRequest();
            batchWriteItemRequest.RequestItems = requestItems;
            _client.BatchWriteItemAsync(requestItems, (AmazonServiceResult<BatchWriteItemRequest, BatchWriteItemResponse> result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UploadSessionDataHelper", result.Exception.Message);
                }
                else
                {
                    // Later batches are sent only after a batch succeeds. On error the chain
                    // stops, and the remaining sessions stay unsent until a later comparison finds
                    // them again.
                    if (loopEnd < lstNewAddedSessions.Count)
                    {
                        UploadSessionDataHelper(lstNewAddedSessions, loopEnd);
                    }
                }

            }, null);
        }
        else
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser type) =>
            {
                // Retries from the same loopStart, so no batch is skipped while waiting on the
                // user-type check.
                if (type != IpAddressManager.GameUser.Local)
                    UploadSessionDataHelper(lstNewAddedSessions, loopStart);
            }));
        }
    }

    /// <summary>
    /// Inserts the session data when Game is started.
    /// </summary>
    /// <param name="sessionId">Session identifier.</param>
    public void InsertSessionData(int sessionId)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Constants.AWSSync)
            {
                // Takes the stored local session with this id and stamps it with the user's id and
                // the current server date and time. It then saves that single object through the
                // DynamoDB object-persistence context instead of a batch write. Nothing is sent
                // when offline or when AWSSync is off.
                SessionData sessionDetails = UserProfile.instance.GetSessionData(sessionId);
                sessionDetails.UniqueId = UserProfile.uniqueId;
                sessionDetails.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                sessionDetails.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

                // No retry; a failure is only logged, and only for users whose type is not Live.
                Context.SaveAsync<SessionData>(sessionDetails, (AmazonDynamoDBResult result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("InsertSessionData ", result.Exception.Message);
                    }
                });
            }
        }

    }
}
