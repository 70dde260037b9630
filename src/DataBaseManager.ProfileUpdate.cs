/*
 * Keeps the player's profile row in a DynamoDB table in step with local state, and reads related
 * rows back from the tables. UpdateUserProfileData loads the row for UserProfile.uniqueId and
 * applies the values stored there: the next-level hint, special level XML names and pending coin
 * adjustments. It then overwrites the rest of the row with local counters and device data, saves
 * it, and reports through the callback. GetUserFriendsLevelsScore starts one paged query per
 * qualifying friend and raises OnFriendsLevelScoreCompleted once a shared counter reaches the
 * friend count, while FillFriendsLevelsData merges each row into FacebookManager's list.
 * CheckIfUserWithAdIdExist pages through an advertising-id index, ranks the matching profiles and
 * hands one unique id, or null, to GetUserProfileData.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using System;
using System.Linq;
using System.Collections;

public partial class DataBaseManager: Singleton<DataBaseManager>
{
    #region "Update user level data"

    /// <summary>
    /// Loads the stored profile, merges local state into it and saves it back. shouldUpdateRequest
    /// marks a call whose request counter and common sync must be released; the failed-load and
    /// save paths here do that, and the no-row path passes the flag on to InsertUserProfileData.
    /// callback receives Success or Exception. updateLastUnlockedLevelForcefully saves one level
    /// beyond the local value, e.g. a local 12 is saved as 13. Without AWSSync or a connection
    /// nothing is called and the callback is not invoked.
    /// </summary>
    public void UpdateUserProfileData(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null, bool updateLastUnlockedLevelForcefully = false)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
			if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable()) {
                // While the user type is Online the load is not attempted; the else branch waits
                // for CheckForLocalUser instead.
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Online)
                {
                    // The loaded result replaces this instance inside the load callback.
                    UsersProfileData usersProfileDataRetrieved = new UsersProfileData();
                    Context.LoadAsync<UsersProfileData>(UserProfile.uniqueId, (AmazonDynamoDBResult<UsersProfileData> result) =>
                    {
                        if (result.Exception == null)
                        {
                            usersProfileDataRetrieved = result.Result;
                            
                            // A null result means no row exists yet for this unique id, so a new
                            // row is inserted instead of merged. Both flags pass on so the insert
                            // can answer the caller.
                            if (usersProfileDataRetrieved == null)
                            {
                                InsertUserProfileData(shouldUpdateRequest, callback);
                            }
                            else
                            {

                                //CHECK IF THE SERVER IS SENDING THE LEVEL NO AND DIFFICULTY IF LAST LEVEL HAS CROSSED THEN PROCEED
                                if (!string.IsNullOrEmpty(usersProfileDataRetrieved.NextLevelWithDifficulty) && usersProfileDataRetrieved.NextLevelWithDifficulty != "NA")
                                {
                                    // The value is read as level_difficulty and only the part
                                    // before the first underscore is compared. E.g. "15_2" with a
                                    // local last unlocked level of 12 stores the whole string
                                    // under NextLevelDifficulty, while with a local level of 15
                                    // the key is set empty.
                                    string[] nextLevelwithdifficulty = usersProfileDataRetrieved.NextLevelWithDifficulty.Split('_');
                                    if (nextLevelwithdifficulty[0].TryParseInt(0) > UserProfile.LastUnlokedLevel)
                                    {
                                        PlayerPrefs.SetString("NextLevelDifficulty", usersProfileDataRetrieved.NextLevelWithDifficulty);
                                    }
                                    else
                                    {
                                        PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
                                    }
                                }
                                //END HERE 

                                //CHECK IF THE PAYING USERS HAVE SEND SPECIAL LEVEL XML IF DOWNLOAD AND SAVE THE FILE BY OVERWRITING
                                if (!string.IsNullOrEmpty(usersProfileDataRetrieved.XmlName) && usersProfileDataRetrieved.XmlName != "NA")
                                {
                                    // The names are kept in a field and each one starts its own
                                    // download.
                                    payingusersLevelXmls = usersProfileDataRetrieved.XmlName.Trim().Split(','); //for removing leading and ending spaces
                                    if (payingusersLevelXmls != null && payingusersLevelXmls.Length > 0)
                                    {
                                        foreach (var item in payingusersLevelXmls)
                                        {
                                            // Every user type other than Live downloads from the
                                            // test folder; Live downloads from the live folder.
                                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                            {
                                                DownloadPayingUserLevelXML(item, "fruitblast-test/special-levels");
                                            }
                                            else
                                            {
                                                DownloadPayingUserLevelXML(item, "fruitblast/special-levels");
                                            }
                                        }
                                    }
                                }
                                //END HERE
                                
                                if (string.IsNullOrEmpty(usersProfileDataRetrieved.InstalledVersion))
                                {
                                    // Only an empty stored value is filled, so the first version
                                    // recorded for this row is kept on later saves, while Version
                                    // below always takes the running app version.
                                    usersProfileDataRetrieved.InstalledVersion = UserProfile.instance.AppVersion;
                                }

                                if (updateLastUnlockedLevelForcefully)
                                {
                                    usersProfileDataRetrieved.LastUnlockedLevel = UserProfile.LastUnlokedLevel + 1;
                                }
                                else
                                {
                                    usersProfileDataRetrieved.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                                }
                                // From here on, local values overwrite whatever the row held for
                                // these fields; the server copy of them is not read.
                                usersProfileDataRetrieved.FreeCoin = UserProfile.GetFreeCoin();
                                usersProfileDataRetrieved.PurchasedCoin = UserProfile.GetPurchasedCoin();
                                usersProfileDataRetrieved.SpentCoin = UserProfile.GetSpentCoin();
                                usersProfileDataRetrieved.SellType = "0";
                                usersProfileDataRetrieved.FB_Id = Singleton<FacebookManager>.Instance.MeId;
                                // Dates are written as yyyy-MM-dd HH:mm:ss. The quoted colons are
                                // literal characters, so the culture's time separator cannot
                                // change them.
                                usersProfileDataRetrieved.FirstPlayingDay = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss");
                                usersProfileDataRetrieved.ShopOpenCount = UserProfile.GetShopOpenCount();
                                usersProfileDataRetrieved.UserName = Singleton<FacebookManager>.Instance.MeName;
								// An empty advertising id is stored as "NA", the same marker this
								// method treats as no value when reading NextLevelWithDifficulty
								// and XmlName.
								usersProfileDataRetrieved.AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ?  "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId;
                                usersProfileDataRetrieved.TotalInAppCount = UserProfile.GetTotalInAppCount();
                                usersProfileDataRetrieved.Version = UserProfile.instance.AppVersion;
                                usersProfileDataRetrieved.PlatForm = UserProfile.instance.PlatForm;
                                // The saved preference wins; UserProfile.UserEmailId is used only
                                // when the UserEmailId key is absent.
                                usersProfileDataRetrieved.EmailId = PlayerPrefs.GetString("UserEmailId", UserProfile.UserEmailId);
                                usersProfileDataRetrieved.TotalPlayingDays = UserProfile.instance.GetPlayingDay();
                                // The count is the value attribute of the ActivePlayingDay element
                                // under the root of the user XML, parsed to an int.
                                usersProfileDataRetrieved.ActivePlayingDays = UserProfile.instance.xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value.TryParseInt(0);
                                usersProfileDataRetrieved.MaxSessionPerDay = UserProfile.instance.GetMaxSessionPerDay();
                                // Each power field is stored as owned_used, e.g. 3 owned and 7
                                // used saves "3_7". The power ids here are 1 to 4 and 6 to 8, and
                                // each used total comes from the PlayerPrefs key TotalPower plus
                                // the id plus Used.
                                usersProfileDataRetrieved.HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0);
                                usersProfileDataRetrieved.HorizontalStripe = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0);
                                usersProfileDataRetrieved.ShufflePower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0);
                                usersProfileDataRetrieved.VerticleStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0);
                                usersProfileDataRetrieved.MovesPlusPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0);
                                usersProfileDataRetrieved.RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0);
                                usersProfileDataRetrieved.BombPower = UserProfile.instance.GetPowerCount(8) + "_" + PlayerPrefs.GetInt("TotalPower8Used", 0);
                                // Rescue totals are sums over every entry in LevelDetails, which
                                // gives 0 for an empty list.
                                usersProfileDataRetrieved.TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount);
                                // A CurrentLevel without a LevelDetails entry counts as no retries.
                                LevelData currentLevelData = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.CurrentLevel);
                                usersProfileDataRetrieved.LastLevelRetry = currentLevelData == null ? 0 : currentLevelData.TotalLevelRetry;
                                usersProfileDataRetrieved.TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount);
                                // Both timestamps come from IpAddressManager's server time, not
                                // the device clock.
                                usersProfileDataRetrieved.LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                usersProfileDataRetrieved.DeviceInfo = UserProfile.instance.DeviceInfo;
                                usersProfileDataRetrieved.LanguageCode = Singleton<LocaleManager>.Instance.GetCurrentLocale().languageLocale;
                                usersProfileDataRetrieved.InstalledGames = UserProfile.instance.OtherInstalledGames;
                                // ShowAds is stored as 1 or 0, while the license flags further
                                // down are stored as the strings "True" and "False".
                                usersProfileDataRetrieved.ShowAds = Singleton<AdMobController>.Instance.CheckIfAdsToBeServed() ? 1 : 0;
                                usersProfileDataRetrieved.AvgAdsPerSession = Singleton<AdMobController>.Instance.GetAvgAdsPerSession();
                                usersProfileDataRetrieved.TotalAdsShown = Singleton<AdMobController>.Instance.GetTotalAdsShown();
                                usersProfileDataRetrieved.FBGender = Singleton<FacebookManager>.Instance.MeGender;
                                usersProfileDataRetrieved.FBAge_Range = Singleton<FacebookManager>.Instance.MeAge_Range;
                                usersProfileDataRetrieved.CountryCode = Singleton<InAppDataManager>.Instance.CurrancyCode;
                                usersProfileDataRetrieved.FBEmailId = string.IsNullOrEmpty(Singleton<FacebookManager>.Instance.FBEmailId) ? "NA" : Singleton<FacebookManager>.Instance.FBEmailId;
                                usersProfileDataRetrieved.IpAddress = Singleton<IpAddressManager>.Instance.IpAddress;
                                usersProfileDataRetrieved.DeviceRam = SystemInfo.systemMemorySize;
                                usersProfileDataRetrieved.DeviceModel = SystemInfo.deviceModel;
                                usersProfileDataRetrieved.DeviceOS = SystemInfo.operatingSystem;
                                usersProfileDataRetrieved.GameLoadingTime = UserProfile.instance.GameLoadingTime;
                                usersProfileDataRetrieved.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                usersProfileDataRetrieved.TotalPlayingTime = UserProfile.instance.GetTotalSessionDuration(1, false);
                                usersProfileDataRetrieved.TotalSpentAmount = UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value.TryParseInt(0);
                                if (usersProfileDataRetrieved.OneSignalUserId != Singleton<OneSignalController>.Instance.Userid)
                                {
                                    usersProfileDataRetrieved.OneSignalUserId = Singleton<OneSignalController>.Instance.Userid;
                                }
                                usersProfileDataRetrieved.UserType = UserProfile.instance.currentUserType.ToString();

                                // When no offer is available and none is being fetched, and the
                                // stored id is below 100, a nonzero local id is saved shifted by
                                // 100, e.g. UserOfferId 3 saves 103, while 0 stays 0. A stored id
                                // of 100 or more, or an available or fetching offer, saves the
                                // local id unchanged.
                                if (!Singleton<OfferController>.Instance.isOfferAvailable && !isFetchingOfferData && usersProfileDataRetrieved.UserOfferId < 100)
                                {
                                    int offerIdForPreviousDay = 0;
                                    if (this.UserOfferId > 0)
                                    {
                                        offerIdForPreviousDay = 100;
                                    }
                                    usersProfileDataRetrieved.UserOfferId = this.UserOfferId + offerIdForPreviousDay;
                                }
                                else
                                {
                                    usersProfileDataRetrieved.UserOfferId = this.UserOfferId;
                                }

                                usersProfileDataRetrieved.UserOfferStartDate = DateForOfferTableRangeKey;

                                // A nonzero CoinsToAdd is applied at most once until a save
                                // succeeds. isExtraCoinsAdded stays true after applying and is
                                // cleared only on a successful save, so a later call after a
                                // failed save writes 0 back without adding the coins again.
                                extraCoinsToAdd = usersProfileDataRetrieved.CoinsToAdd;
                                if (isExtraCoinsAdded)
                                {
                                    extraCoinsToAdd = 0;
                                    usersProfileDataRetrieved.CoinsToAdd = 0;
                                }
                                else if (extraCoinsToAdd != 0 && !isExtraCoinsAdded)
                                {
                                    // Both signs go through AddCoins unchanged with the
                                    // "Purchased" tag; only a positive amount also updates the
                                    // total in-app count.
                                    if (extraCoinsToAdd > 0)
                                    {
                                        UserProfile.AddCoins(extraCoinsToAdd, false, "Purchased");
                                        extraCoinsToAdd = 0;
                                        isExtraCoinsAdded = true;
                                        UserProfile.instance.UpdateTotalInAppCount();
                                    }
                                    else if (extraCoinsToAdd < 0)
                                    {
                                        UserProfile.AddCoins(extraCoinsToAdd, false, "Purchased");
                                        extraCoinsToAdd = 0;
                                        isExtraCoinsAdded = true;
                                    }
                                    usersProfileDataRetrieved.CoinsToAdd = 0;
                                }

                                // Coin is read after any adjustment above, so the saved balance
                                // already includes it.
                                usersProfileDataRetrieved.Coin = UserProfile.CoinBalance;
                                usersProfileDataRetrieved.IsGenuineCheckAvailable = isGenuineCheckAvailable ? "True" : "False";
                                usersProfileDataRetrieved.IsGenuine = isGenuine ? "True" : "False";
                                usersProfileDataRetrieved.LicenseStatusCode = licenseStatusCode.ToString();
                                usersProfileDataRetrieved.LicenseErrorCode = licenseErrorCode.ToString();

                                // The outcome reaches shouldUpdateRequest handling and the
                                // callback only inside this save callback, once the write has
                                // finished.
                                Context.SaveAsync<UsersProfileData>(usersProfileDataRetrieved, (res) =>
                                {
                                    // On a failed save, the request counter and sync state are
                                    // released as on a failed load, and the callback is told.
                                    if (res.Exception != null)
                                    {
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        {
                                            DebugLogs("UpdateUserProfileData SaveAsync", res.Exception.Message);
                                        }
                                        if (shouldUpdateRequest)
                                        {
                                            DecreaseRequestCounter();
                                            DisableCommonSync(false);
                                        }
                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Exception);
                                        }
                                    }
                                    else
                                    {
                                        // On success the local averages are recomputed and the
                                        // coin flag is cleared, which lets the next stored
                                        // CoinsToAdd be applied.
                                        UserProfile.instance.SetUserAvgData();
                                        isExtraCoinsAdded = false;
                                        if (shouldUpdateRequest)
                                        {
                                            // The counter is decreased only for calls that asked
                                            // for it, after a save or a failed load.
                                            DecreaseRequestCounter();
                                            DisableCommonSync(false);
                                        }
                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Success);
                                        }
                                    }

                                });
                            }
                        }
                        else
                        {
                            // No row is written when the load fails; the caller only receives
                            // RequestStatus.Exception.
                            if (shouldUpdateRequest)
                            {
                                DecreaseRequestCounter();
                                Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                            }
                            if (callback != null)
                            {
                                callback(RequestStatus.Exception);
                            }

                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            {
                                DebugLogs("UpdateUserProfileData LoadAsync", result.Exception.Message);
                            }
                        }
                    },null);
                }
                else
                {
                    // The retry passes the original callback and both flags on.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
                    {
                        // A retry happens only when CheckForLocalUser reports a type other than
                        // Online; otherwise the call ends and the callback is not invoked.
                        if (type != IpAddressManager.GameUser.Online)
                        {
                            UpdateUserProfileData(shouldUpdateRequest, callback, updateLastUnlockedLevelForcefully);
                        }
                    }));
                }
			} else {
                if (callback != null)
                {
                    callback(RequestStatus.Exception);
                }
            }
			// The tags are set whenever sync and a connection are present, whatever state the load
			// and save above are in.
			if (Constants.isOneSignalEnable) {
				Singleton<OneSignalController>.Instance.SetTag ("TotalInAppCount", UserProfile.GetTotalInAppCount ().ToString ());
				if (UserProfile.PurchaseDetails != null && UserProfile.PurchaseDetails.Count > 0) {
					// HighestInApp is the largest Baseprice among the purchases; the count check
					// skips the tag when there are none.
					Singleton<OneSignalController>.Instance.SetTag ("HighestInApp", UserProfile.PurchaseDetails.Max(f=>f.Baseprice).ToString ());
				}
			}
		}
	}

	/// <summary>
	/// When started with StartCoroutine, this waits UserProfile.DefaultThresoldTime seconds and
	/// then calls DisableCommonSync(false), whether or not a response has arrived.
	/// </summary>
	private IEnumerator ThresholdTimerForServerResponse()
	{
		yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
		DisableCommonSync(false);
	}
    #endregion

    #region "Update friends scores"

    /// <summary>
    /// Raised with true when a friend score fetch for a level ends, including when there is nothing
    /// to fetch; a failed query still counts toward completion.
    /// </summary>
    public static event Action<bool> OnFriendsLevelScoreCompleted;

	/// <summary>
	/// Queries one level's scores for each friend who has reached that level. The shared
	/// fetchedFriendsScoreCounter is reset first, and each helper chain increments it once when it
	/// ends. The event fires when the counter equals the number of friends queried, e.g. with 4
	/// friends it fires after the fourth chain finishes.
	/// </summary>
	public void GetUserFriendsLevelsScore(int levelNo)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Online) {
				// The player must be logged in, and lstPlayingFriendsData must hold more than one
				// entry; otherwise the event fires at once with nothing fetched.
				if (Singleton<FacebookManager>.Instance.isUserLoggedIn () && Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Count > 1) {
					fetchedFriendsScoreCounter = 0;
					int totalLevelFriends = 0;
					// A friend qualifies when their LastUnlockedLevel is at least levelNo, their
					// uniqueId is not empty, and their id differs from MeId, which keeps the
					// player's own entry out.
					List<PlayingFriendsData> lstPlayingFriendsData = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll (f => f.LastUnlockedLevel >= levelNo && f.uniqueId != string.Empty && f.id != Singleton<FacebookManager>.Instance.MeId);
					
					 totalLevelFriends = lstPlayingFriendsData.Count;

					if (totalLevelFriends > 0)
					{
						foreach (PlayingFriendsData playerData in lstPlayingFriendsData)
						{
							// Each friend's chain starts with a fresh request and a null start
							// key, meaning the first page.
							GetUserFriendsLevelsScoreHelper(new QueryRequest(), null, playerData.uniqueId, levelNo, totalLevelFriends);
						}
					}
					else
					{
						if (OnFriendsLevelScoreCompleted != null)
						{
							OnFriendsLevelScoreCompleted(true);
						}
					}
				} else {
					if (OnFriendsLevelScoreCompleted != null) {
						OnFriendsLevelScoreCompleted (true);
					}
				}
			}else{
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Online)
                    {
                        GetUserFriendsLevelsScore(levelNo);
                    }
                }));
            }
        }
	}

    //GetUserFriendsLevelsScoreHelper is called multiple times if total level score for all friends is more than 1 mining a recursive call to the same function
    void GetUserFriendsLevelsScoreHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string fb_id, int levelNo, int totalLevelFriends)
    {
        // Builds one Query on the user level table that matches both key attributes exactly, in
        // descending key order, starting after lastKeyEvaluated when one is given.
        string levelNo_str = levelNo.ToString();
        request.TableName = UserLevelTableName;

        //set condition 
        String keyconditionExpression;
        var expressionAttributevalues = new Dictionary<String, AttributeValue>();

        // The fb_id argument receives a friend's unique id and is matched against Unique_Id. The
        // level goes in as a DynamoDB number, which is sent as a string in N.
        keyconditionExpression = "Unique_Id = :v_id AND LevelNo = :v_levelno";
        expressionAttributevalues.Add(":v_id", new AttributeValue { S = fb_id});
        expressionAttributevalues.Add(":v_levelno", new AttributeValue { N = levelNo_str});

        request.KeyConditionExpression = keyconditionExpression;
        request.ExpressionAttributeValues = expressionAttributevalues;
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    FillFriendsLevelsData(attributeList);
                }
                // A non-empty LastEvaluatedKey means more pages remain, so the same request is
                // sent again from that key. The counter moves only after the last page, so each
                // friend counts once.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetUserFriendsLevelsScoreHelper(request, result.Response.LastEvaluatedKey, fb_id, levelNo, totalLevelFriends);
                }
                else
                {
                    fetchedFriendsScoreCounter++;
                    if(fetchedFriendsScoreCounter == totalLevelFriends)
                    {
                        if (OnFriendsLevelScoreCompleted != null)
                        {
                            OnFriendsLevelScoreCompleted(true);
                        }

                        // The level is added to lstFetchedLevelNo only when the completing chain
                        // succeeded; if the last chain to end failed, the event fires but the
                        // level is not added.
                        Singleton<FacebookManager>.Instance.lstFetchedLevelNo.Add(levelNo);
                    }
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetUserFriendsLevelsScoreHelper", result.Exception.Message);
                }
                fetchedFriendsScoreCounter++;
                if (fetchedFriendsScoreCounter == totalLevelFriends && OnFriendsLevelScoreCompleted != null)
                {
                    OnFriendsLevelScoreCompleted(true);
                }
            }
        }, null);
    }

    /// <summary>
    /// Builds a FriendsLevelData from one row, ignoring attribute names other than the four handled
    /// below, and merges it into lstFriendsLevelData keyed by unique id and level.
    /// </summary>
    public void FillFriendsLevelsData(Dictionary<string, AttributeValue> attributeList)
    {
        FriendsLevelData friendData = new FriendsLevelData();
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;

            switch (attributeName)
            {
                case "Unique_Id":
                    friendData.Unique_Id = value.S;
                    break;

                case "FB_Id":
                    friendData.FB_Id = value.S;
                    break;

                case "LevelNo":
                    // Numeric attributes arrive as strings in N and are parsed with
                    // TryParseInt(0).
                    friendData.LevelNo = value.N.TryParseInt(0);
                    break;

                case "LevelScore":
                    friendData.LevelScore = value.N.TryParseInt(0);
                    break;
            }
        }

        // Rows with a zero or negative score are dropped. An existing entry for the same unique id
        // and level can only rise: a stored 900 becomes 1200 when 1200 is fetched, but stays 900
        // when 800 is fetched.
        if (friendData.LevelScore > 0)
        {
            int friendsLevelDataIndex = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => f.Unique_Id == friendData.Unique_Id && f.LevelNo == friendData.LevelNo);

            if (friendsLevelDataIndex > -1)
            {
                if (Singleton<FacebookManager>.Instance.lstFriendsLevelData[friendsLevelDataIndex].LevelScore < friendData.LevelScore)
                {
                    Singleton<FacebookManager>.Instance.lstFriendsLevelData[friendsLevelDataIndex].LevelScore = friendData.LevelScore;
                }
            }
            else
            {
                // A new entry gets the matching friend's id from lstPlayingFriendsData, not the
                // row's FB_Id, as its first constructor argument.
                PlayingFriendsData playerData = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Find(f => f.uniqueId == friendData.Unique_Id);
                Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData(playerData.id, friendData.LevelNo, friendData.LevelScore, friendData.Unique_Id));
            }
        }
    }
    #endregion

    #region "Download player level data from the cloud"
    /// <summary>
    /// CheckIfUserWithAdIdExist checks for the existing profiles with same adId.
    /// </summary>
    /// <param name="AdId">Ad identifier.</param>
    public void CheckIfUserWithAdIdExist(string AdId)
    {

        // Each call that passes the sync and connection check increments the
        // FirstTimeLaunchAfterInstalled count in PlayerPrefs before querying, e.g. the third such
        // call saves 3.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            var FirstTimeLaunchAfterInstalledCount = PlayerPrefs.GetInt("FirstTimeLaunchAfterInstalled", 0);
            FirstTimeLaunchAfterInstalledCount = FirstTimeLaunchAfterInstalledCount + 1;
            PlayerPrefs.SetInt("FirstTimeLaunchAfterInstalled", FirstTimeLaunchAfterInstalledCount);

            // The lookup starts from the first page with a fresh request and no start key.
            CheckIfUserWithAdIdExistHelper(new QueryRequest(), null, AdId);
        }
    }
    public static event Action<bool> OnUserChanged;
    /// <summary>
    /// Pages through the AdvertisingId-index for rows with this ad id, collecting each row into
    /// ProfileDatalist, and after the last page passes a chosen unique id, or null, to
    /// GetUserProfileData. EnableCommonSync(true, 15) is called again for every page.
    /// </summary>
    void CheckIfUserWithAdIdExistHelper(QueryRequest request, Dictionary<string, AttributeValue> lastkeyEvaluated, string AdId)
    {
        EnableCommonSync(true, 15);
        request.TableName = UserProfileTableName;
        // Querying this index makes AdvertisingId the key condition instead of the table's own
        // key.
        request.IndexName = "AdvertisingId-index";

        // set condition
        String keyconditionExpression;
        Dictionary<string, AttributeValue> expressionAttributevalues = new Dictionary<String, AttributeValue>();

        keyconditionExpression = "AdvertisingId = :v_id";
        expressionAttributevalues.Add(":v_id", new AttributeValue { S = AdId });

        request.KeyConditionExpression = keyconditionExpression;
        request.ExpressionAttributeValues = expressionAttributevalues;
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastkeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> dictionaryItem in result.Response.Items)
                {
                    UsersProfileData playerLog = new UsersProfileData();
                    // Only Unique_Id, FB_Id, LastUnlockedLevel and Coin are copied from each row.
                    foreach (KeyValuePair<string, AttributeValue> items in dictionaryItem)
                    {
						if (items.Key == "Unique_Id") {
							playerLog.Unique_Id = items.Value.S;
						} else if (items.Key == "FB_Id") {
							playerLog.FB_Id = items.Value.S;
						} else if (items.Key == "LastUnlockedLevel") {
							playerLog.LastUnlockedLevel = items.Value.N.TryParseInt (0);
						} else if (items.Key == "Coin") {
							playerLog.Coin = items.Value.N.TryParseInt (0);
						}
                    }
                    ProfileDatalist.Add(playerLog);
                }

                // The list is sorted again after each page, by LastUnlockedLevel and then Coin,
                // both descending, so index 0 holds the most advanced profile. E.g. two rows at
                // level 20 with 50 and 300 coins put the 300-coin row first.
                ProfileDatalist = ProfileDatalist.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();

                lastkeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastkeyEvaluated != null && lastkeyEvaluated.Count > 0)
                {
                    CheckIfUserWithAdIdExistHelper(request, result.Response.LastEvaluatedKey, AdId);
                }
                else
                {
                    // Only the top-ranked row is considered: its Unique_Id is used when its FB_Id
                    // equals FacebookManager's DefaultId, and any other outcome passes null. The
                    // empty check reads the item count of the final page.
                    if (result.Response.Items.Count == 0)
                    {
                        GetUserProfileData(null);
                    }
                    else if (ProfileDatalist[0].FB_Id == Singleton<FacebookManager>.Instance.DefaultId)
                    {
                        GetUserProfileData(ProfileDatalist[0].Unique_Id);
                    }
                    else
                    {
                        GetUserProfileData(null);
                    }

                    // The list is emptied after the choice so the next call starts fresh.
                    ProfileDatalist.Clear();
                }

            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    // The exception message is logged only when the user type is not Live.
                    DebugLogs("GetUserAdId retrived", result.Exception.Message);
                }
                // As when no row holds the ad id, the player's own profile is loaded.
                ProfileDatalist.Clear();
                GetUserProfileData(null);
            }
        },null);
    }
    /// <summary>
    /// CheckIfUserProfileExist checks for the existing profiles with Facebook id.
    /// </summary>
    public void CheckIfUserProfileExist(string MeId, string previousFacebookId)
    {
        // Without sync or a connection nothing happens; otherwise the Facebook-id lookup starts
        // with a fresh request and no start key, and previousFacebookId is passed through
        // unchanged.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            CheckIfUserProfileExistHelper(new QueryRequest(), null, MeId, previousFacebookId);
        }
    }
    #endregion
}
