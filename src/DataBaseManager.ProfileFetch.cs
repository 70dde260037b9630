/*
 * Loads the player's profile record from DynamoDB through the object-persistence Context and
 * merges it into UserProfile, PlayerPrefs and the saved user XML. When no record exists it creates
 * one from local state. Each entry point first needs a known user type from IpAddressManager;
 * while that type is None it runs CheckForLocalUser as a coroutine and calls itself again with the
 * same arguments once another type comes back. The full path sets isSyncInProgress, fills lists,
 * loads the record, merges it and then calls GetUserLevelsData, as does a successful insert.
 * GetUserCoin is a lighter path that only refreshes the coin counters and raises
 * OnUserCoinDetailFetched.
 */
#region Using Statements
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using Amazon.DynamoDBv2.Model;
#endregion

public partial class DataBaseManager : Singleton<DataBaseManager> {

    /// <summary>
    /// Refreshes only the four coin counters from the record keyed by UserProfile.uniqueId. It does
    /// nothing when AWS sync is off or there is no internet.
    /// </summary>
    public void GetUserCoin()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                if (UserProfile.instance.isInternetAvailable())
                    GetUserCoinDataHelper(new QueryRequest(), null, UserProfile.uniqueId);
            }
            else
            {
                // If the lookup still reports None, the callback drops the request and no further
                // retry is scheduled from here.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) => {
                    if (type != IpAddressManager.GameUser.None)
                        GetUserCoin();
                }));
            }
        }
    }
    
    /// <summary>
    /// Gets the user coin detail helper.
    /// </summary>
    /// <param name="request">Request.</param>
    /// <param name="lastKeyEvaluated">Last key evaluated.</param>
    private void GetUserCoinDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id)
    {
        UsersProfileData fetchedUserProfileData = new UsersProfileData();
        // The lookup is a single LoadAsync by hash key, and the result arrives later in this
        // callback. Its Result is null when no item has that key.
        Context.LoadAsync<UsersProfileData>(FB_Id, (result) =>
        {
            if (result.Exception == null)
            {
                fetchedUserProfileData = result.Result;
                // A missing record is ignored: local coins stay as they are and
                // OnUserCoinDetailFetched is not raised.
                if (fetchedUserProfileData == null)
                    return;
                // Server values replace the local counters rather than being added to them. The
                // user XML is then written once, after all four resets.
                UserProfile.ResetCoins(fetchedUserProfileData.Coin, false);
                UserProfile.ResetFreeCoin(fetchedUserProfileData.FreeCoin, false);
                UserProfile.ResetSpentCoin(fetchedUserProfileData.SpentCoin, false);
                UserProfile.ResetPurchasedCoin(fetchedUserProfileData.PurchasedCoin, false);
                UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);
                if (OnUserCoinDetailFetched != null)
                    OnUserCoinDetailFetched(true);
            }
            else
            {
				// Failures are logged only for non-Live user types. Listeners are not notified on
				// failure.
				if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					DebugLogs("GetUserCoinDataHelper LoadAsync", result.Exception.Message);
            }
        }
        );

    }

	/// <summary>
	/// Coroutine meant for StartCoroutine. Sync and connectivity are checked again after the wait,
	/// so a connection lost during the delay skips the fetch.
	/// </summary>
	public IEnumerator GetProfileWithDelay(float delay)
	{
		yield return new WaitForSeconds (delay);	
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			GetUserProfileData ();
		}
	}

	/// <summary>  
	/// Gets the user profile data by using the unique id as primary key
	/// </summary>
	/// <param name="uniqueId">Unique identifier.</param>
	public void GetUserProfileData(string uniqueId = null)
    {
		// Either a Facebook login or internet access lets the fetch proceed. Unlike GetUserCoin
		// and InsertUserProfileData, Constants.AWSSync is not checked here.
		if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
			{
				// With no id given, the Cognito id is resolved first and the load uses
				// UserProfile.uniqueId. If that resolution does not succeed, nothing else happens.
				if (string.IsNullOrEmpty (uniqueId)) {
					FetchUserCognitoId (delegate(RequestStatus obj) {
						if (obj == RequestStatus.Success) {
							isSyncInProgress = true;
							FillListOnStartUp();
							GetUserProfileDataHelper (UserProfile.uniqueId);
						}
					});
				} else {
					isSyncInProgress = true;
					FillListOnStartUp();
					GetUserProfileDataHelper (uniqueId);
				}
			}
			else
			{
				// The original uniqueId argument, possibly null, is carried into the retry.
				StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) => {
					if(type != IpAddressManager.GameUser.None) 
						GetUserProfileData (uniqueId);
				}));
			}
		}
    }
    /// <summary>
    /// Gets the user profile data helper.
    /// </summary>
    private void GetUserProfileDataHelper(string uniqueId)
    {
		#region SettingUnique_Id
		UsersProfileData profileData = new UsersProfileData ();
		// A load with no exception and a record leads to the merge below. A null record calls
		// InsertUserProfileData with its defaults, so no request counter is touched and no
		// callback is given; that insert calls GetUserLevelsData itself on success.
		Context.LoadAsync<UsersProfileData>(
			uniqueId, (result) =>
			{
				if (result.Exception == null)
				{
					profileData = result.Result;
                    if(profileData == null) {
                        InsertUserProfileData();
                        return;
                    }
					// shouldSave is set only when server progress or coins are adopted. It gates
					// the copy of server counters and power usage into PlayerPrefs further down.
					bool shouldSave = false;

					bool checkOldPaidCoin = false;
					// When the Facebook user has not changed, local and server data are merged by
					// comparing LastUnlockedLevel. Otherwise the server values replace the local
					// ones outright and the episode reward prefs are reset.
					if (!Singleton<FacebookManager>.Instance.isUserChanged) {
						int oldCoins = 0;

						// IsDefaultLogin moves from 1 to 2 here, so the old-paid-coin check is
						// armed at most once per stored 1. It also needs the server id to differ
						// from the local one.
						if (PlayerPrefs.GetInt ("IsDefaultLogin", 0) == 1) {
							PlayerPrefs.SetInt ("IsDefaultLogin", 2);
							// Check if new user's Uniqueid is not same as the one stored in server means local user already logged on different account so he has paid coin of different account so check for old coins
							if (profileData.Unique_Id != UserProfile.uniqueId)
								checkOldPaidCoin = true;
						}
						// Server progress is ahead, so the server's identity and coins are
						// adopted. Local purchased and spent counts are added on top; for example,
						// server PurchasedCoin 100 plus local 30 gives 130.
						if (profileData.LastUnlockedLevel > UserProfile.LastUnlokedLevel) {
							// this part is considered when user log in
							if (shouldUpdateInAppData) {
								shouldUpdateInAppData = false;
								// The local id is passed first and the server id second here. The
								// lower-progress branch passes them the other way round.
								GetOldInAppData (UserProfile.uniqueId, profileData.Unique_Id);
							}
							UserProfile.uniqueId = profileData.Unique_Id;
							PlayerPrefs.SetString ("UserUniqueId", UserProfile.uniqueId);
							Singleton<FacebookManager>.Instance.MeId = profileData.FB_Id;
							if (checkOldPaidCoin && UserProfile.GetPurchasedCoin () > 0)
								oldCoins = UserProfile.GetPurchasedCoin () - UserProfile.GetSpentCoin ();

							UserProfile.ResetCoins (profileData.Coin + oldCoins, false);
							UserProfile.ResetFreeCoin (profileData.FreeCoin, false);
							UserProfile.ResetPurchasedCoin (profileData.PurchasedCoin + UserProfile.GetPurchasedCoin (), false);
							UserProfile.ResetSpentCoin (profileData.SpentCoin + UserProfile.GetSpentCoin (), false);
							UserProfile.UpdateActiveDaysPrefs (profileData.LastPlayedDate, profileData.ActivePlayingDays, true);
							UserProfile.UpdateSpentAmount (profileData.TotalSpentAmount, true);
							shouldSave = true;
						} else if (profileData.LastUnlockedLevel < UserProfile.LastUnlokedLevel) {
							// this part is considered when user came first time to login
							if (shouldUpdateEmailUniqueId) {
								// Local progress is ahead, so the local id and coins stay.
								// shouldSave stays false, so the server's level and counters are
								// not copied. The email update and the in-app lookup each run once
								// per flag being set.
								shouldUpdateEmailUniqueId = false;
								UpdateUserEmailId ();
							}
							if (shouldUpdateInAppData) {
								shouldUpdateInAppData = false;
								GetOldInAppData (profileData.Unique_Id, UserProfile.uniqueId);
							}

							// Only the purchased and spent counts are merged, and only when the
							// server's net purchased is positive. For example, server 80 purchased
							// and 30 spent gives oldCoins 50, so local purchased rises by 80 and
							// spent by 30. Coin itself is not changed in this branch.
							if (checkOldPaidCoin && profileData.PurchasedCoin > 0) {
								oldCoins = profileData.PurchasedCoin - profileData.SpentCoin;
								if (oldCoins > 0) {
									UserProfile.ResetPurchasedCoin (profileData.PurchasedCoin + UserProfile.GetPurchasedCoin (), false);
									UserProfile.ResetSpentCoin (profileData.SpentCoin + UserProfile.GetSpentCoin (), false);
								}
							}
						} else if (profileData.LastUnlockedLevel == UserProfile.LastUnlokedLevel) {
							// Levels are equal, so only the server identity and the active-days
							// data are adopted; coins stay local.
							UserProfile.uniqueId = profileData.Unique_Id;
							PlayerPrefs.SetString ("UserUniqueId", UserProfile.uniqueId);
							Singleton<FacebookManager>.Instance.MeId = profileData.FB_Id;
							UserProfile.UpdateActiveDaysPrefs (profileData.LastPlayedDate, profileData.ActivePlayingDays, true);
						}
					} else {
						// The Facebook user has changed, so every server coin counter replaces the
						// local one without merging.
						UserProfile.ResetCoins (profileData.Coin, false);
						UserProfile.ResetFreeCoin (profileData.FreeCoin, false);
						UserProfile.ResetSpentCoin (profileData.SpentCoin, false);
						UserProfile.ResetPurchasedCoin (profileData.PurchasedCoin, false);
						UserProfile.UpdateActiveDaysPrefs (profileData.LastPlayedDate, profileData.ActivePlayingDays, true);
						UserProfile.UpdateSpentAmount (profileData.TotalSpentAmount, true);
						shouldSave = true;
						UserProfile.instance.ResetEpisodeRewardPrefs ();
					}

					// CoinsToAdd from the server is applied once while isExtraCoinsAdded stays
					// false. A positive amount also increments the total in-app count. A negative
					// amount is deducted. Zero leaves the flag false, so a later fetch checks
					// again.
					if (!isExtraCoinsAdded) {
						extraCoinsToAdd = profileData.CoinsToAdd;
						if (extraCoinsToAdd > 0) {
							UserProfile.AddCoins (extraCoinsToAdd, false, "Purchased");
							extraCoinsToAdd = 0;
							isExtraCoinsAdded = true;
							UserProfile.instance.UpdateTotalInAppCount ();
						} else if (extraCoinsToAdd < 0) {
							UserProfile.AddCoins (extraCoinsToAdd, false, "Purchased");
							extraCoinsToAdd = 0;
							isExtraCoinsAdded = true;
						}
					}

					if (shouldSave) {
						// These counters are copied only when server data was adopted above.
						PlayerPrefs.SetInt ("ShopOpenCount", profileData.ShopOpenCount);
						PlayerPrefs.SetInt ("TotalAdsShown", profileData.TotalAdsShown);
						PlayerPrefs.SetInt ("TotalInAppCount", profileData.TotalInAppCount);

						UserProfile.instance.SetPlayingDay (profileData.FirstPlayingDay);
						UserProfile.SetLastUnlokedLevel (profileData.LastUnlockedLevel);
						// Power fields use the form "count_used", as written by
						// InsertUserProfileData, and the part after the first underscore is
						// stored. For example, "3_12" stores 12, and a value without an underscore
						// stores 0. Power 5 is not handled here or in the insert.
						PlayerPrefs.SetInt ("TotalPower1Used", profileData.HammerPower.Contains ("_") ? profileData.HammerPower.Split ('_') [1].TryParseInt () : 0);
						PlayerPrefs.SetInt ("TotalPower2Used", profileData.HorizontalStripe.Contains ("_") ? profileData.HorizontalStripe.Split ('_') [1].TryParseInt () : 0);
						PlayerPrefs.SetInt ("TotalPower3Used", profileData.ShufflePower.Contains ("_") ? profileData.ShufflePower.Split ('_') [1].TryParseInt () : 0);
						PlayerPrefs.SetInt ("TotalPower4Used", profileData.VerticleStripe.Contains ("_") ? profileData.VerticleStripe.Split ('_') [1].TryParseInt () : 0);
						
						PlayerPrefs.SetInt ("TotalPower6Used", profileData.MovesPlusPower.Contains ("_") ? profileData.MovesPlusPower.Split ('_') [1].TryParseInt () : 0);
						PlayerPrefs.SetInt ("TotalPower7Used", profileData.RainbowPower.Contains ("_") ? profileData.RainbowPower.Split ('_') [1].TryParseInt () : 0);
						PlayerPrefs.SetInt ("TotalPower8Used", profileData.BombPower.Contains ("_") ? profileData.BombPower.Split ('_') [1].TryParseInt () : 0);
					}
					// The offer id and start date are stored before the special-event check, so
					// they are kept even when that branch is skipped.
					UserOfferId = profileData.UserOfferId;
					DateForOfferTableRangeKey = profileData.UserOfferStartDate;
					if (!UserProfile.SpecialEventAvailable)
					{
						// Ids 1 to 99 fetch the user's offer data. Otherwise a missing or "NA"
						// start date enables the offer check; a dated offer enables it once more
						// days have passed than LimitedOfferCapLimit, which defaults to 21. For
						// example, a start 30 days ago gives 30 > 21, so the check is true.
						if(UserOfferId > 0 && UserOfferId < 100)
					{
						DateForOfferTableRangeKey = profileData.UserOfferStartDate;
						isFetchingOfferData = true;
						GetUserOfferData ();
					}
					else 
					{
						if(string.IsNullOrEmpty(profileData.UserOfferStartDate) || profileData.UserOfferStartDate == "NA")
						{
							doCheckForOffer = true;
						}
						else
						{
							DateTime pastDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
							// If parsing fails, TryParse sets pastDate to DateTime.MinValue. The
							// day difference is then huge, so doCheckForOffer becomes true.
							DateTime.TryParse(profileData.UserOfferStartDate, out pastDate);
							if((Singleton<IpAddressManager>.Instance.GetCurrentServerTime() - pastDate).TotalDays > PlayerPrefs.GetInt("LimitedOfferCapLimit",21))
								doCheckForOffer = true;
							else
								doCheckForOffer = false;
						}
					}
					}

					// All Reset calls above passed false; this single save writes the merged user
					// XML.
					UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);

					if (Singleton<AdMobController>.Instance.CheckIfAdsToBeServed()) {
                    }

					// Only the value 1 enables adverts; any other number disables them.
					Singleton<AdMobController>.Instance.IsAdvertEnabledFromServer = profileData.IsAdEnabledFromServer == 1 ? true : false;

					if (Singleton<AdMobController>.Instance.IsAdvertEnabledFromServer) {
					}

					if (profileData.InstalledGames != null) {
						// Entries are split on commas and each is passed on as is, including empty
						// ones from adjacent commas.
						string[] allInstalledGames = profileData.InstalledGames.Split (new char[]{ ',' });
					
						foreach (string installedGames in allInstalledGames) {
							UserProfile.instance.AddInstalledGames (installedGames);

						}
					}
					if (!string.IsNullOrEmpty (profileData.NextLevelWithDifficulty) && profileData.NextLevelWithDifficulty != "NA") {
						string[] values = profileData.NextLevelWithDifficulty.Split ('_');
						if (values [0].TryParseInt () > UserProfile.LastUnlokedLevel) {
							PlayerPrefs.SetString ("NextLevelDifficulty", profileData.NextLevelWithDifficulty);
						} else {
							PlayerPrefs.SetString ("NextLevelDifficulty", string.Empty);
						}
					}

					if(profileData.XmlName != null && profileData.XmlName != "NA") {
						// XmlName holds comma-separated file names. Each file is downloaded from a
						// test folder or a live folder chosen by the user type.
						payingusersLevelXmls = profileData.XmlName.Trim().Split(',');
						if(payingusersLevelXmls!=null && payingusersLevelXmls.Length>0) {
							foreach(string value in payingusersLevelXmls) {
								if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
									DownloadPayingUserLevelXML(value, "fruitblast-test/special-levels");
								else
									DownloadPayingUserLevelXML(value, "fruitblast/special-levels");
							}
						}
					}

					// After the event is raised, level data is fetched with the id that was
					// loaded, not with the possibly reassigned UserProfile.uniqueId.
					if (OnUserCoinDetailFetched != null)
						OnUserCoinDetailFetched(true);
					GetUserLevelsData(uniqueId);
				}
				else
				{
					// A failed load is logged for non-Live users only, and the chain stops there.
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("GetUserProfileDataHelper", result.Exception.Message);
				}
			}
		);
		#endregion
	}

    /// <summary>
    /// Inserts the user profile data.
    /// </summary>
    /// <param name="shouldUpdateRequest">If set to <c>true</c> should update request.</param>
    public void InsertUserProfileData(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null)
    {
        // Builds a complete record from local state and saves it under UserProfile.uniqueId. It
        // needs AWS sync, internet access and a known user type, and retries after
        // CheckForLocalUser while the type is None.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
                {
                    // Fixed starting values match what the fetch reads as empty.
                    // UserOfferStartDate "NA" enables the offer check, XmlName "NA" skips the
                    // downloads and CoinsToAdd 0 adds nothing. Power fields use the "count_used"
                    // form that the fetch splits. Dates use quoted colons so culture settings
                    // cannot change the separator.
                    var item = new UsersProfileData { 
                        Unique_Id = UserProfile.uniqueId,
                        FB_Id = Singleton<FacebookManager>.Instance.MeId, 
                        LastUnlockedLevel = UserProfile.LastUnlokedLevel, 
                        Coin = UserProfile.CoinBalance,
                        FreeCoin = UserProfile.GetFreeCoin(), 
                        PurchasedCoin = UserProfile.GetPurchasedCoin(),
                        SpentCoin = UserProfile.GetSpentCoin(), 
                        SellType = "0", 
                        UserType = UserProfile.instance.currentUserType.ToString(), 
                        HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used",0), 
                        HorizontalStripe = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used",0), 
                        ShufflePower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used",0), 
                        VerticleStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used",0), 
                        
                        MovesPlusPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used",0),
                        RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used",0), 
                        BombPower = UserProfile.instance.GetPowerCount(8) + "_" + PlayerPrefs.GetInt("TotalPower8Used",0), 
                        FirstPlayingDay = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss"), 
                        ShopOpenCount = UserProfile.GetShopOpenCount(), 
                        UserName = UserProfile.UserName, 
                        TotalSpentAmount = UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value.TryParseInt(), 
                        AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
                        TotalInAppCount = UserProfile.GetTotalInAppCount(), 
                        Version = (UserProfile.instance.AppVersion), 
                        PlatForm = (UserProfile.instance.PlatForm), 
                        EmailId = UserProfile.UserEmailId, 
                        LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"), 
                        DeviceInfo = UserProfile.instance.DeviceInfo, 
                        LanguageCode = Singleton<LocaleManager>.Instance.GetCurrentLocale().languageLocale, 
                        InstalledGames = UserProfile.instance.OtherInstalledGames, 
                        TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f=>f.TotalMultiRescueCount), 
                        TotalRescueCount = UserProfile.LevelDetails.Sum(f=>f.TotalRescueCount),
                        ShowAds = Singleton<AdMobController>.Instance.CheckIfAdsToBeServed() ? 1 : 0,
                        IsAdEnabledFromServer = Singleton<AdMobController>.Instance.IsAdvertEnabledFromServer ? 1 : 0,
                        UserOfferId = 0,
                        XmlName = "NA",
                        CoinsToAdd = 0,
                        UserOfferStartDate = "NA",
                        TotalPlayingDays = 1,
                        ActivePlayingDays = 1,
                        MaxSessionPerDay = 0,
                        DeviceRam = SystemInfo.systemMemorySize,
                        DeviceModel = SystemInfo.deviceModel,
                        DeviceOS = SystemInfo.operatingSystem,
                        OneSignalUserId = Singleton<OneSignalController>.Instance.Userid,
                        TotalPlayingTime = UserProfile.instance.GetTotalSessionDuration(),
                        GameLoadingTime = UserProfile.instance.GameLoadingTime,
                        UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                        FBGender = Singleton<FacebookManager>.Instance.MeGender,
                        FBAge_Range = Singleton<FacebookManager>.Instance.MeAge_Range,
                        IpAddress = Singleton<IpAddressManager>.Instance.IpAddress,
                        CountryCode = Singleton<InAppDataManager>.Instance.CurrancyCode,
                        FBEmailId = string.IsNullOrEmpty(Singleton<FacebookManager>.Instance.FBEmailId) ? "NA" : Singleton<FacebookManager>.Instance.FBEmailId,
                        InstalledVersion = (UserProfile.instance.AppVersion),
                        NewUser = 1,
                        AvgAdsPerSession = Singleton<AdMobController>.Instance.GetAvgAdsPerSession(),
                        TotalAdsShown = Singleton<AdMobController>.Instance.GetTotalAdsShown(),
			            Gift_Tournament = 0
			        };

                    // LastUnlockedLevel is reported as 0 when the last unlocked level is 1 and
                    // shows no retries and no score, or has no level data at all.
                    LevelData lastUnlockedLevelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);
                    if(lastUnlockedLevelData != null) {
                        item.LastLevelRetry = lastUnlockedLevelData.TotalLevelRetry;
                        if(lastUnlockedLevelData.TotalLevelRetry == 0 && lastUnlockedLevelData.LevelScore==0 &&
                            UserProfile.LastUnlokedLevel == 1) {
                            item.LastUnlockedLevel = 0;
                        }
                    }
                    else {
                        item.LastLevelRetry = 0;
                        if(UserProfile.LastUnlokedLevel == 1) {
                            item.LastUnlockedLevel = 0;
                        }
                    }

                    // Genuineness and license values are sent as text: "True" or "False", and the
                    // codes' ToString output.
                    item.IsGenuineCheckAvailable = isGenuineCheckAvailable ? "True" : "False";
                    item.IsGenuine = isGenuine ? "True" : "False";
					item.LicenseStatusCode = licenseStatusCode.ToString ();
					item.LicenseErrorCode = licenseErrorCode.ToString ();
					// When shouldUpdateRequest is set, the request counter is decreased and common
					// sync re-enabled before the outcome is checked, so this happens on failure
					// too. On success the callback runs before the level data fetch starts.
					Context.SaveAsync<UsersProfileData>(item, (result) =>
						{
							if (shouldUpdateRequest)
							{
								DecreaseRequestCounter();
								DisableCommonSync(false);
							}
							if (result.Exception != null)
							{
								if (callback != null)
									callback(RequestStatus.Exception);
								if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
									DebugLogs("InsertUserProfileData PutItemAsync", result.Exception.Message);
							}
							else
							{

								if (callback != null)
									callback(RequestStatus.Success);
								GetUserLevelsData(UserProfile.uniqueId);
							}
						}
					);
                } else
                {
                    // The retry keeps both the shouldUpdateRequest flag and the callback, so the
                    // counter handling and notification still happen after the wait.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) => {
                        if (type != IpAddressManager.GameUser.None)
                            InsertUserProfileData (shouldUpdateRequest, callback);
                    }));
                }
            }
		}
    }

}
