/*
 * Syncs the player's in-app purchase records and coin totals with DynamoDB tables, moves purchase
 * records from an old unique id to a new one, rebuilds the local purchase history, and downloads
 * level XML files from S3 storage. Most entry points first check Constants.AWSSync and
 * connectivity. When gameUserType is still None, they run CheckForLocalUser as a coroutine and
 * call themselves again once a user type other than None is reported. Table queries go through
 * helpers that take a QueryRequest and the previous page's LastEvaluatedKey, and call themselves
 * from the async callback until no key comes back, so pages are handled one after another.
 * CheckIfNewLevelExists fills lstXmlVersions with level files newer than the stored version,
 * DownloadVersionLevelXML removes each entry once it is handled, and the highest version is stored
 * when the list empties. Results reach callers through RequestStatus callbacks, PlayerPrefs and
 * class fields such as lstUserIAPHistory and lstUserInAppTypes.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon;
using System;
using System.IO;
using System.Linq;
using Amazon.Runtime;
using System.Xml.Linq;
using Amazon.S3;
using Amazon.S3.Model;

public partial class DataBaseManager : Singleton<DataBaseManager>
{

    #region UPDATE_PURCHASE_DATA
    /// <summary>
    /// Inserts / Updates User Purchase Details
    /// </summary>
    /// <param name="callback"> callback after work completion</param>
    public void UpdateUserPurchaseData(Action<RequestStatus> callback = null)
    {
        // internet connection allow only aws sync true
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && !string.IsNullOrEmpty(Singleton<InAppDataManager>.Instance.OrderReceiptId))
        {
            // The whole load-then-insert-or-update sequence runs only once a user type is known,
            // because the Live and non-Live paths differ in logging. The else branch resolves the
            // type first and then re-enters this method, which checks the sync, connectivity and
            // receipt guards again.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                // create base model class for loading in/app pucrchase of user
                UserPurchaseDetails fetchedUserPurchaseData = new UserPurchaseDetails();
                // load inapp data
                Context.LoadAsync<UserPurchaseDetails>(Singleton<InAppDataManager>.Instance.OrderReceiptId, (result) =>
                {
                    // if data load completed successfully
                    if (result.Exception == null)
                    {
                        // retrive result
                        fetchedUserPurchaseData = result.Result;
                        // if user purchase data is null i.e.,  no data exists in database linked to user Order_Id , create a new record
                        if (fetchedUserPurchaseData == null)
                        {
                            // create new record
                            InsertUserPurchaseData(true, (obj) =>
                            {
                                // if insert user purchase completed successfully , call success
                                if (obj == RequestStatus.Success)
                                {
                                    // The insert's own status is collapsed to two outcomes here:
                                    // Success passes through, and any other status is reported to
                                    // the caller as Exception.
                                    if (callback != null)
                                    {
                                        callback.Invoke(RequestStatus.Success);
                                    }
                                }
                                else
                                {
                                    if (callback != null)
                                    {
                                        callback.Invoke(RequestStatus.Exception);
                                    }
                                }
                            });
                        }
                        else
                        {
                            // if user has record linked to his Order_Id
                            // change flag to data processing complete
                            fetchedUserPurchaseData.ProcessComplete = 1;
                            // save time details to data
                            fetchedUserPurchaseData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                            // The date and the date-time come from two separate server-time calls.
                            // The quoted ':' separators are literal colons, so the culture's time
                            // separator is not used, and HH gives a 24-hour clock.
                            fetchedUserPurchaseData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                            // save retrived inapp data back to server for updating the same
                            Context.SaveAsync(fetchedUserPurchaseData, res =>
                            {
                                // if save async completly successfully
                                if (res.Exception == null)
                                {
                                    // On success, ProcessComplete is 1 on the stored record and
                                    // the caller gets Success. The callback is optional, so a null
                                    // callback just skips the notification.
                                    if (callback != null)
                                    {
                                        callback.Invoke(RequestStatus.Success);
                                    }
                                }
                                else
                                {
                                    // log exception 
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    {
                                        // Error details are written only for non-Live users. The
                                        // caller still receives Exception whatever the user type.
                                        DebugLogs("UpdateUserPurchaseData SaveAsync", res.Exception.Message);
                                    }
                                    if (callback != null)
                                    {
                                        callback.Invoke(RequestStatus.Exception);
                                    }
                                }
                            });
                        }
                    }
                    else
                    {
                        // log exception 
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            // A failed load is logged only for non-Live users.
                            DebugLogs("UpdateUserPurchaseData LoadAsync", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                // CheckForLocalUser runs as a coroutine and reports the resolved type through its
                // callback. The retry happens only when that type is not None, and it passes the
                // same callback on so the original caller is answered by the retried call.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        UpdateUserPurchaseData(callback);
                    }
                }));
            }
        }
    }
    #endregion

	/// <summary>
	/// get next level with difficulty of user and save it locally
	/// </summary>
	public void GetUserNextLevelDifficulty()
	{
		// A fresh request and a null start key make the first query begin at the start of the
		// user's partition. Later pages reuse this same request object.
		GetUserNextLevelDifficultyHelper(new QueryRequest (), null);
	}

	/// <summary>
	/// Reads the NextLevelWithDifficulty attribute from every profile item under the current unique
	/// id, page by page, and writes the result to the NextLevelDifficulty PlayerPrefs key as each
	/// item is seen.
	/// </summary>
	private void GetUserNextLevelDifficultyHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		// internet connection allow only aws sync true
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			// The key condition matches items whose Unique_Id equals the current user's id, so
			// only that player's profile items are returned.
			request.TableName = UserProfileTableName;
			request.KeyConditions = new Dictionary<string, Condition>
			{
				{
					"Unique_Id", new Condition{
						ComparisonOperator = ComparisonOperator.EQ,
						AttributeValueList = new List<AttributeValue>
						{
							new AttributeValue { 
								// UserProfile.uniqueId is read again on every page, so each page
								// queries the id held at that moment.
								S = UserProfile.uniqueId 
							}
						}
					}
				}
			};
			// Ascending sort-key order. Every item that holds a usable value overwrites the
			// stored one, so the value kept comes from the latest item, read last across all pages.
			request.ScanIndexForward = true;
			request.ExclusiveStartKey = lastKeyEvaluated;
			// The projection trims each returned item to this single attribute, so the inner loop
			// sees at most one key per item.
			request.ProjectionExpression = "NextLevelWithDifficulty";

			// The callback runs when the query completes. Any pages that follow are requested from
			// inside it, so the next page starts only after the current one has been processed.
			_client.QueryAsync(request, (result) =>
				{
					// if data load completed successfully
					if (result.Exception == null)
					{
						// retrive result
						foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
						{
							foreach (KeyValuePair<string, AttributeValue> pair in item)
							{
								if (pair.Key == "NextLevelWithDifficulty")
								{
									// save level with difficulty only if it is not below last unlocked level
									if (!string.IsNullOrEmpty(pair.Value.S) && pair.Value.S != "NA") {
										// The text before the first underscore is taken as the
										// level number. A value with no underscore is used whole
										// as data[0].
										string[] data = pair.Value.S.Split('_');
										// Worked example: if the text before the first underscore
										// is 12 and LastUnlokedLevel is 10, the full value is
										// stored. If LastUnlokedLevel is 15, the stored value is
										// set to empty instead.
										if (ExtentionMenthods.TryParseInt (data [0]) >= UserProfile.LastUnlokedLevel) {
											// The full raw string, difficulty part included, is
											// what gets stored, not just the parsed level.
											PlayerPrefs.SetString ("NextLevelDifficulty", pair.Value.S);
										} else {
											// Clearing the key to empty means a level the player
											// has already passed is not offered as the next one.
											PlayerPrefs.SetString ("NextLevelDifficulty", string.Empty);
										}
									} 
								}
							}
						}
						// A missing or empty LastEvaluatedKey means this was the final page, and
						// the recursion stops.
						lastKeyEvaluated = result.Response.LastEvaluatedKey;
						if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
						{
							// The same request goes back in and ExclusiveStartKey is overwritten
							// with the new key, so each call continues where the previous page
							// ended.
							GetUserNextLevelDifficultyHelper(request, result.Response.LastEvaluatedKey);
						}
					}
					else
					{
						// Query errors are logged only for non-Live users. Pages already processed
						// keep whatever they wrote to PlayerPrefs.
						if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("GetUserNextLevelDifficulty ", result.Exception.Message); }
					}
				}, null);
		}
	}
	#region UPDATE_PROFILE_COINS
    /// <summary>
    /// Inserts / Updates User Profile Coins
    /// </summary>
    /// <param name="shouldUpdateRequest"> Do request counter decrease and turn off disable sync screen or not </param>
    /// <param name="callback"> callback after work completion</param>
    public void UpdateUserProfileCoins(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null)
    {
        // internet connection allow only aws sync true
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // The profile load and save need a resolved user type. The else branch resolves it and
            // re-enters with the same shouldUpdateRequest and callback.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    // This placeholder is replaced by the load result. A null result means no
                    // profile item exists yet for the unique id.
                    UsersProfileData usersProfileDataRetrieved = new UsersProfileData();
                    // load user data
                    Context.LoadAsync<UsersProfileData>(UserProfile.uniqueId, (result) =>
                    {
                        if (result.Exception == null)
                        {
                            // if data load completed successfully
                            usersProfileDataRetrieved = result.Result;
                            // if no data exists for particular unique id , create  anew recor 
                            if (usersProfileDataRetrieved == null)
                            {
                                // A missing profile is created through InsertUserProfileData, with
                                // shouldUpdateRequest passed on so the insert takes care of the
                                // counter and the sync screen. Its status reaches the caller
                                // unchanged.
                                InsertUserProfileData(shouldUpdateRequest, (obj) =>
                                {
                                    if (callback != null)
                                    {
                                        callback.Invoke(obj);
                                    }
                                });
                            }
                            else
                            {
                                // if record exists with user's uniqueid, update current balance into existing record
                                usersProfileDataRetrieved.Coin = UserProfile.CoinBalance;
                                // Only the coin figures and the in-app count are overwritten from
                                // local state. Every other attribute of the loaded record is saved
                                // back exactly as it was read.
                                usersProfileDataRetrieved.FreeCoin = UserProfile.GetFreeCoin();
                                usersProfileDataRetrieved.PurchasedCoin = UserProfile.GetPurchasedCoin();
                                usersProfileDataRetrieved.SpentCoin = UserProfile.GetSpentCoin();
                                usersProfileDataRetrieved.TotalInAppCount = UserProfile.GetTotalInAppCount();


                                // Saving the loaded object writes the whole record back to the
                                // profile table under the same unique id.
                                Context.SaveAsync(usersProfileDataRetrieved, res =>
                                {
                                    if (res.Exception == null)
                                    {
                                        // When shouldUpdateRequest is true, each outcome (save
                                        // success, save failure and load failure) decrements the
                                        // request counter once and calls DisableCommonSync(false).
                                        // That keeps the counter paired with this one request.
                                        if (shouldUpdateRequest)
                                        {
                                            DecreaseRequestCounter();
                                            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                                        }
                                        if (callback != null)
                                        {
                                            callback.Invoke(RequestStatus.Success);
                                        }
                                    }
                                    else
                                    {
                                        // Save errors are logged only for non-Live users, and the
                                        // caller then receives Exception.
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("UpdateUserProfileCoins SaveAsync", res.Exception.Message); }
                                        if (shouldUpdateRequest)
                                        {
                                            DecreaseRequestCounter();
                                            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                                        }
                                        if (callback != null)
                                        {
                                            callback.Invoke(RequestStatus.Exception);
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            // On a load failure the counter and the sync screen are released
                            // before the caller is told, and logging comes last.
                            if (shouldUpdateRequest)
                            {
                                DecreaseRequestCounter();
                                Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                            }
                            if (callback != null)
                            {
                                callback.Invoke(RequestStatus.Exception);
                            }
                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("UpdateUserProfileCoins LoadAsync", result.Exception.Message); }
                        }
                    });
                }
                else
                {
                    if (callback != null)
                    {
                        callback.Invoke(RequestStatus.Exception);
                    }
                }
            }
            else
            {
                // The retry passes both arguments through unchanged, so the counter handling and
                // the callback stay tied to this call.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        UpdateUserProfileCoins(shouldUpdateRequest, callback);
                    }
                }));
            }
        }
    }
    #endregion

    #region GET_OLD_IN_APP_DATA
    /// <summary>
    /// Re-links purchase records stored under olduniqueId to newuniqueId. This method does not
    /// check AWSSync or connectivity itself; UpdateOldInAppWithNewId checks both for each record.
    /// </summary>
    public void GetOldInAppData(string olduniqueId, string newuniqueId)
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
        {
            // Paging starts from a fresh request and a null start key, so it begins at the first
            // matching index entry.
            GetOldInAppDataHelper(new QueryRequest(), null, olduniqueId, newuniqueId);
        }
        else
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.None)
                {
                    GetOldInAppData(olduniqueId, newuniqueId);
                }
            }));            
        }
    }

    /// <summary>
    /// Purchase items are loaded by Order_Id elsewhere in this class, so finding every purchase of
    /// one player goes through the Unique_Id-index secondary index instead.
    /// </summary>
    private void GetOldInAppDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string olduniqueId, string newuniqueId)
    {
        request.TableName = UserPurchaseTableName;
        request.IndexName = "Unique_Id-index";
        request.KeyConditions = new Dictionary<string, Condition>
        {
            {
                "Unique_Id", new Condition{
                    ComparisonOperator = ComparisonOperator.EQ,
                    AttributeValueList = new List<AttributeValue>
                    {
                        new AttributeValue { 
                            // The old id is the query key. Records already moved to the new id no
                            // longer match once their save completes.
                            S = olduniqueId 
                        }
                    }
                }
            }
        };

        request.ScanIndexForward = false;//note that this is false for getting latest updated data since indexed by Date Time
        request.ExclusiveStartKey = lastKeyEvaluated;
        // Asks DynamoDB to report the total consumed capacity in the response. The callback does
        // not read it.
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            // if data load completed successfully
            if (result.Exception == null)
            {
                // retrive result
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    // Each item is handled separately: FillUserPurchaseData both rewrites the
                    // server record and adds a local copy.
                    FillUserPurchaseData(item, newuniqueId);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    // Later pages are requested only after every item on this page has been handed
                    // to FillUserPurchaseData.
                    GetOldInAppDataHelper(request, result.Response.LastEvaluatedKey,olduniqueId,newuniqueId);
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("GetOldInAppDataHelper", result.Exception.Message); }
            }
        }, null);



    }

    /// <summary>
    /// Fills the user purchase data.
    /// </summary>
    /// <param name="attributeList">Attribute list.</param>
    public void FillUserPurchaseData(Dictionary<string, AttributeValue> attributeList, string newuniqueId)
    {
        // cretae instance for user purchase data
        UserPurchaseDetails retrivedDetails = new UserPurchaseDetails();
        // loop thrpough all returned attributes of in app item
        foreach (KeyValuePair<string, AttributeValue> pair in attributeList)
        {
            // String attributes are read from S, and numeric ones from N through TryParseInt. Keys
            // not listed here are ignored, and any listed key that is absent leaves the field at
            // its default.
            switch (pair.Key)
            {
                case "Unique_Id":
                    retrivedDetails.Unique_Id = pair.Value.S;
                    break;
                case "Order_Id":
                    retrivedDetails.Order_Id = pair.Value.S;
                    break;
                case "price":
                    retrivedDetails.price = pair.Value.S;
                    break;
                case "CurrancyCode":
                    retrivedDetails.CurrancyCode = pair.Value.S;
                    break;
                case "PurchaseDate":
                    retrivedDetails.PurchaseDate = pair.Value.S;
                    break;
                case "PurchasedCoins":
                    // DynamoDB carries numbers as text in N, which is why each numeric field goes
                    // through TryParseInt.
                    retrivedDetails.PurchasedCoins = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "InAppType":
                    retrivedDetails.InAppType = pair.Value.S;
                    break;
                case "Plateform":
                    retrivedDetails.Plateform = pair.Value.S;
                    break;
                case "PlayingDay":
                    retrivedDetails.PlayingDay = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "ProcessComplete":
                    retrivedDetails.ProcessComplete = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "ProcessType":
                    retrivedDetails.ProcessType = pair.Value.S;
                    break;
                case "SessionCount":
                    retrivedDetails.SessionCount = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "ShopOpenCount":
                    retrivedDetails.ShopOpenCount = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "Verified":
                    retrivedDetails.Verified = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "LastUnlockedLevel":
                    retrivedDetails.LastUnlockedLevel = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "FBLogin":
                    retrivedDetails.FBLogin = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "LevelRetry":
                    retrivedDetails.LevelRetry = ExtentionMenthods.TryParseInt(pair.Value.N);
                    break;
                case "Baseprice":
                    retrivedDetails.Baseprice = pair.Value.S;
                    break;
                case "UpdatedDate":
                    retrivedDetails.UpdatedDate = pair.Value.S;
                    break;
                case "UpdatedDateTime":
                    retrivedDetails.UpdatedDateTime = pair.Value.S;
                    break;
                case "sku":
                    retrivedDetails.sku = pair.Value.S;
                    break;
            }
        }
        // UpdateOldInAppWithNewId loads its own copy by Order_Id and changes that copy, so
        // retrivedDetails still holds the old Unique_Id when the next line stores it locally.
        UpdateOldInAppWithNewId(retrivedDetails, newuniqueId);
        // The local XML copy is added right away and does not wait for the server update to
        // finish.
        UserProfile.instance.AddOldPurchaseDeteilsInXML(retrivedDetails);
    }

    /// <summary>
    /// Sets Unique_Id on the stored record with the same Order_Id and saves it. It runs only with
    /// AWSSync and connectivity, and a None user type is resolved first and then retried.
    /// </summary>
    void UpdateOldInAppWithNewId(UserPurchaseDetails purchaseDetails, string newuniqueId)
    {
        // internet connection allow only aws sync true
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                // create base model class for loading in/app pucrchase of user
                UserPurchaseDetails fetchedUserPurchaseData = new UserPurchaseDetails();
                // load inapp data
                Context.LoadAsync<UserPurchaseDetails>(purchaseDetails.Order_Id, (result) =>
                {
                    // if data load completed successfully
                    if (result.Exception == null)
                    {
                        // retrive result
                        fetchedUserPurchaseData = result.Result;
                        // if user purchase data found i.e.,  some data exists in database linked to user Order_Id , update with new unique id
                        if (fetchedUserPurchaseData != null)
                        {
                            // Changing Unique_Id moves the record out of the old id's index
                            // results and into the new id's.
                            fetchedUserPurchaseData.Unique_Id = newuniqueId;
                            // save retrived inapp data back to server for updating the same
                            Context.SaveAsync(fetchedUserPurchaseData, res =>
                            {
                                // Success is silent and no caller is notified. Only failures are
                                // logged, and only for non-Live users.
                                if (res.Exception != null)
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("UpdateOldInAppWithNewId SaveAsync", res.Exception.Message); }
                                }
                            });
                        }
                    }
                    else
                    {
                        // Load errors are logged only for non-Live users, and the record keeps its
                        // old id.
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("UpdateOldInAppWithNewId LoadAsync", result.Exception.Message); }
                    }
                });
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        // The retry reuses the same details and new id once the user type is
                        // known.
                        UpdateOldInAppWithNewId(purchaseDetails, newuniqueId);
                    }
                }));
            }
        }
    }
    #endregion

    #region GET_CURRENT_USER_INAPP
    /// <summary>
    /// Rebuilds the purchase data for the current unique id. The type list is cleared first because
    /// it is refilled from the full history after the last page arrives.
    /// </summary>
    void GetCurrentUserInapp()
    {
        // internet connection allow only aws sync true
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // create base model class for loading in-app pucrchase of user
            lstUserInAppTypes.Clear();
            // Paging starts from a fresh request and a null start key.
            GetCurrentUserInappHelper(new QueryRequest(), null);
        }
    }

    /// <summary>
    /// Pages through the current user's purchases on Unique_Id-index. After the final page it sorts
    /// the history, rebuilds the type list, updates the highest SKU price and may run the offer
    /// check.
    /// </summary>
    void GetCurrentUserInappHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        // load data from this table
        request.TableName = UserPurchaseTableName;
        // load data from this index
        request.IndexName = "Unique_Id-index";
        // The key condition matches the current user's unique id on the index.
        request.KeyConditions = new Dictionary<string, Condition>
        {
            {
                "Unique_Id", new Condition{
                    ComparisonOperator = ComparisonOperator.EQ,
                    AttributeValueList = new List<AttributeValue>
                    {
                        new AttributeValue { 
                            S = UserProfile.uniqueId 
                        }
                    }
                }
            }
        };
        request.ScanIndexForward = false;//note that this is false for getting latest updated data since indexed by Date Time
        request.ExclusiveStartKey = lastKeyEvaluated;
        // Consumed-capacity reporting is requested, but the callback does not use it.
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            // if data load completed successfully and response contain any data
            if (result.Exception == null)
            {
                if (result.Response.Items.Count > 0)
                {
                    // retrive result
                    foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                    {
                        // FillPurchaseHistory appends each item to lstUserIAPHistory, so the list
                        // grows across pages until the final one.
                        FillPurchaseHistory(item);
                    }
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    // The sorting and the offer logic in the else branch run once, after the page
                    // with no LastEvaluatedKey.
                    GetCurrentUserInappHelper(request, result.Response.LastEvaluatedKey);
                }
                else
                {
                    // sort purchase history by date wise
                    lstUserIAPHistory = (lstUserIAPHistory.OrderBy(f => DateTime.Parse(f.PurchaseDate))).ToList<UserPurchaseDetails>();

                    // The history is sorted ascending by parsed PurchaseDate just before this
                    // loop, so lstUserInAppTypes lists types from the oldest purchase to the
                    // newest. Repeated types appear once per purchase.
                    foreach (UserPurchaseDetails details in lstUserIAPHistory)
                    {
                        lstUserInAppTypes.Add(details.InAppType);
                    }
                    // calculate highest purchased sku price
                    Singleton<ThemeSaleMangaer>.Instance.SetHighestPurchasedSkuPrice();
                    // The offer check runs only after the history and the highest price are both
                    // ready, and only when doCheckForOffer is set and no special event is active.
                    if (doCheckForOffer && !UserProfile.SpecialEventAvailable)
                    {
                        UserProfile.instance.CheckForOffer();
            		}
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("GetCurrentUserInappHelper", result.Exception.Message); }
            }
        },
        null);

    }

    /// <summary>
    /// Builds a light record holding only Unique_Id, InAppType and PurchaseDate. Every other field
    /// stays at its default, and other attributes in the item are ignored.
    /// </summary>
    public void FillPurchaseHistory(Dictionary<string, AttributeValue> attributeList)
    {
        // cretae instance for user purchase data
        UserPurchaseDetails retrivedDetails = new UserPurchaseDetails();
        // loop thrpough all returned attributes of in app item
        foreach (KeyValuePair<string, AttributeValue> pair in attributeList)
        {
            // Only string attributes are read here, so no numeric parsing is needed.
            switch (pair.Key)
            {
                case "Unique_Id":
                    retrivedDetails.Unique_Id = pair.Value.S;
                    break;
                case "InAppType":
                    retrivedDetails.InAppType = pair.Value.S;
                    break;
                case "PurchaseDate":
                    retrivedDetails.PurchaseDate = pair.Value.S;
                    break;
            }
        }
        // add item to purchase history
        lstUserIAPHistory.Add(retrivedDetails);
    }
    #endregion

    #region LATEST_XML_DOWNLOAD
    /// <summary>
    /// Checks if this uniqueId has any pending level xmls in the fruitblast / fruitblast-test bucket to download.
    /// Downloads level xmls if found on AWS storage.
    /// </summary>
    public void CheckIfNewLevelExists()
    {
        // Listing and downloading need the user type because it picks the bucket. The else branch
        // resolves the type and re-enters.
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
        {
            // create instance of list object request 
            ListObjectsRequest request1 = new ListObjectsRequest();
            // get request for fruitblast live bucket / fruitblast test bucket
            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
            {
                // Live users read from the live bucket, and every other resolved type reads from
                // the test bucket. The same choice is made again when each file is downloaded.
                request1.BucketName = "fruitblast";
            }
            else
            {
                request1.BucketName = "fruitblast-test";
            }
            // only get data in common-level folder from uopper list
            request1.Prefix = "common-levels/";

            // get last downloaded xml version
            int currentversion = PlayerPrefs.GetInt("LastXmlVersion", Constants.LastXMLVersion);
            // get list of objects in bucket
            S3Client.ListObjectsAsync(request1, (responseObject) =>
            {
                // success
                if (responseObject.Exception == null)
                {
                    // loop on all objects
                    responseObject.Response.S3Objects.ForEach((o) =>
                    {
                        // get only level xml objects
                        if (o.Key.Contains("Level") && o.Key.Contains("common-levels"))
                        {
                            // parse xml version
                            int tempversion = 0;
                            // Keys are expected to follow common-levels/Version-N/file. Worked
                            // example: for common-levels/Version-7/Level-12.xml, segment [1] is
                            // Version-7, which becomes 7, and segment [2] is Level-12.xml. If
                            // parsing fails, tempversion becomes 0 and the key is skipped unless
                            // the stored version is negative.
                            Int32.TryParse(o.Key.Split('/')[1].Replace("Version-", string.Empty), out tempversion);
                            // check if current version is greater than savec int playerprefs
                            // means some new xml exists ie already available in aws
                            if (tempversion > currentversion)
                            {
                                // Only versions above the stored LastXmlVersion are queued, and
                                // each entry keeps its version number and file name.
                                lstXmlVersions.Add(new XmlVersionData(tempversion, o.Key.Split('/')[2]));
                            }
                        }
                    });

                    // download only if new xml exists 
                    if (lstXmlVersions.Count > 0)
                    {
                        // The highest queued version becomes the new LastXmlVersion once every
                        // queued file has been handled.
                        int maxVersion = lstXmlVersions.Max(x => x.version);
                        // DownloadVersionLevelXML removes entries from lstXmlVersions, sometimes
                        // before it returns. Looping over this copy lets that removal happen
                        // without changing the list being enumerated.
                        List<XmlVersionData> tempList = new List<XmlVersionData>();
                        foreach (XmlVersionData data in lstXmlVersions)
                        {
                            tempList.Add(data);
                        }

                        foreach (XmlVersionData data in tempList)
                        {
                            // download xml from live or test bucket
                            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
                            {
                                // The version number is appended to this prefix inside
                                // DownloadVersionLevelXML, forming the location that
                                // GetObjectAsync receives as its bucket name.
                                DownloadVersionLevelXML(data.xmlname, "fruitblast/common-levels/Version-", data.version, maxVersion);
                            }
                            else
                            {
                                DownloadVersionLevelXML(data.xmlname, "fruitblast-test/common-levels/Version-", data.version, maxVersion);
                            }
                        }
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("CheckIfNewLevelExists", responseObject.Exception.Message); }
                }
            });
        }
        else
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
            {
                if (type != IpAddressManager.GameUser.None)
                {
                    CheckIfNewLevelExists();
                }
            }));
        }
        
    }
       
    /// <summary>
    /// Gets the level xml from s3storage.
    /// </summary>
    /// <param name="levelnumber">Levelnumber.</param>
    private void DownloadVersionLevelXML(string levelnumber, string bucketname, int version, int maxVersion)
    {
        // if level number is greater than equal to current level
        int levelInt = 1;
        // Worked example: Level-12_3.xml becomes Level-12_3 once .xml is removed, then 12_3 after
        // the hyphen, then 12 before the underscore. When TryParse fails it sets levelInt to 0, so
        // the file is fetched only if LastUnlokedLevel is 0 or less.
        Int32.TryParse(levelnumber.Replace(".xml", string.Empty).Split('-')[1].Split('_')[0], out levelInt);
        // Files for levels the player has already reached are downloaded. Earlier levels go to the
        // else branch, which only does the list bookkeeping.
        if (levelInt >= UserProfile.LastUnlokedLevel)
        {
            // download all new xmls
            S3Client.GetObjectAsync(bucketname + version, levelnumber, responseObj =>
            {
                string data = null;

                // Get response 
                GetObjectResponse response = responseObj.Response;

                // Process response 
                if (response != null && response.ResponseStream != null)
                {

                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        // The whole stream is read and trimmed before parsing, so leading or
                        // trailing whitespace does not reach XDocument.Parse.
                        data = reader.ReadToEnd().Trim().ToString();
                        XDocument doc = XDocument.Parse(data);
                        // The saved file name is the encrypted original name, with any '/' changed
                        // to '#' so it cannot be read as a folder separator.
                        string encryptedXmlName = DataEncryptor.Encrypt(levelnumber).Replace('/', '#');
                        SaveXMLToDataPath(encryptedXmlName, doc);

                        // The first entry with this file name is removed, marking the file as
                        // handled.
                        int index = lstXmlVersions.FindIndex(f => f.xmlname == levelnumber);
                        if (index > -1)
                        {
                            lstXmlVersions.RemoveAt(index);
                        }
                        // LastXmlVersion moves to maxVersion only when no queued entries remain. A
                        // download that fails keeps its entry, so this run does not advance the
                        // stored version.
                        if (lstXmlVersions.Count == 0)
                        {
                            PlayerPrefs.SetInt("LastXmlVersion", maxVersion);
                        }
                    }
                }
                else
                {
                    // A missing response or stream is logged without a message, and only for
                    // non-Live users.
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("DownloadVersionLevelXML Exception", null); }
                }
            });
        }
        else
        {
            // Skipped levels still count as handled, so they do not block the version from
            // advancing.
            int index = lstXmlVersions.FindIndex(f => f.xmlname == levelnumber);
            if (index > -1)
            {
                lstXmlVersions.RemoveAt(index);
            }
            if (lstXmlVersions.Count == 0)
            {
                PlayerPrefs.SetInt("LastXmlVersion", maxVersion);
            }
        }
    }

    private void SaveXMLToDataPath(string xmlName, XDocument xDoc)
    {
        // Level files downloaded by version are written to the CommonLevels persistent directory.
        XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.CommonLevels.ToString(), true);
    }
    #endregion

    #region DOWNLOAD_PAYING_USER_LEVEL
    /// <summary>
    /// levelnumber is the text between Level- and .xml in the object key. Worked example: 12_2
    /// gives key Level-12_2.xml and level 12. The bucket name is used as given.
    /// </summary>
    public void DownloadPayingUserLevelXML(string levelnumber, string bucketname)
    {
        int levelInt = 1;
        // The level is the part before the first underscore. When TryParse fails it sets levelInt
        // to 0.
        Int32.TryParse(levelnumber.Split('_')[0], out levelInt);
        if (levelInt >= UserProfile.LastUnlokedLevel)
        {
            // Levels at or beyond the last unlocked level are fetched and saved in
            // decrypted-readable XML form under an encrypted file name.
            S3Client.GetObjectAsync(bucketname, "Level-" + levelnumber + ".xml", responseObj =>
            {
                string data = null;

                // Get response 
                GetObjectResponse response = responseObj.Response;

                // Process response 
                if (response != null && response.ResponseStream != null)
                {                    
                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        data = reader.ReadToEnd().Trim().ToString();
                        XDocument doc = XDocument.Parse(data);
                        string encryptedXmlName = DataEncryptor.Encrypt("Level-" + levelnumber + ".xml").Replace('/', '#');
                        // Paying-user levels are written to the SpecialLevels directory, not to
                        // CommonLevels.
                        SaveSpecialLevelXMLToDataPath(encryptedXmlName, doc);                        
                    }
                }
                else
                {
                    // A missing response or stream is logged without a message, and only for
                    // non-Live users.
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) { DebugLogs("DownloadPayingUserLevelXML Exception", null); }
                }
            });
        }
        else
        {
            #region SPECIAL_LEVELS
            // if level already unlocked and new level already redeemed, mark it as redeemed
            if (PlayerPrefs.GetInt("AssignedLevel_" + levelInt + "_Status", 0) == 0)
            {
                // The status key is built from the level number. An absent key reads as 0, so a
                // level with no stored status is handed to UpdateAssignedLevelData.
                UpdateAssignedLevelData(levelInt);
            }
            #endregion
        }
    }

    private void SaveSpecialLevelXMLToDataPath(string xmlName, XDocument xDoc)
    {
        // Same save routine as for common levels, but pointed at the SpecialLevels persistent
        // directory.
        XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.SpecialLevels.ToString(), true);
    }
    #endregion

    /// <summary>
    /// A static event, so subscribers attach at class level and receive the UserCustomLoginResponse
    /// that is raised.
    /// </summary>
    public static event Action<UserCustomLoginResponse> OnRVLoginResponse;



    #region CHECK_EMAIL_EXISTS
    /// <summary>
    /// Check if emailId exists in aws database,
    /// validate password or update status accordingly
    /// </summary>
    /// <param name="emailId">email id</param>
    /// <param name="password">user entered password</param>
    public void CheckIfEmailExists(string emailId, string password)
    {
        // internet connection allow only aws sync true
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // retrive login detail based on email id
            CheckIfEmailExistsHelper(new QueryRequest(), emailId, password);
        }
    }
    #endregion

}
