/*
 * Sends player support, feedback, sharing, cross-promotion, shop and attribution records to
 * DynamoDB through the shared Context, reads a per-version record that reports new episode levels,
 * and pulls episode level XML files from S3 into local storage. Every DynamoDB save first checks
 * for an internet connection, and most also require Constants.AWSSync. Results arrive in async
 * callbacks, and errors are logged only when the user type is not Live. The update methods load
 * the row by its key, insert a new row when none exists, and otherwise change its fields and save
 * it back. Episode downloads share the totalXMLToBeDownloaded counter, and OnEpisodeXMLDownloaded
 * fires when that counter drops to zero.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Gets episode xml data from amazon and saves to the persistentdatapath
/// </summary>
public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region CHECK FOR UPDATE, SUPPORT
    /// <summary>
    /// Saves one support ticket row built from the given email, query type and message plus a
    /// snapshot of the player's profile, and reports the outcome through callback. The callback is
    /// never invoked when the age check, AWSSync or the connection check stops the call, so callers
    /// must not wait on it in those cases.
    /// </summary>
    public void InsertSupportData(string email, string queryType, string message, Action<RequestStatus> callback)
    {
        // Players not flagged as above 13 send nothing, and the method returns silently.
        if (!Constants.isAgeAbove13)
            return;
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // A Local user is not written directly; the else branch below re-checks the user type
            // first.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                // Timestamps use the server time from IpAddressManager rather than the device
                // clock. The colons are quoted in the format string so .NET writes a literal ':'
                // instead of the culture's time separator. IsPaying is "1" only when more than one
                // in-app purchase is counted, so a count of 1 gives "0". An empty advertising id
                // is stored as "NA".
                SupportData supportData = new SupportData
                {
                    Unique_Id = UserProfile.uniqueId,
                    RegisterDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    Email = email,
                    AppVersion = UserProfile.instance.AppVersion,
                    OS = SystemInfo.operatingSystem,
                    Platform = UserProfile.instance.PlatForm,
                    Model = SystemInfo.deviceModel,
                    IsPaying = UserProfile.GetTotalInAppCount() > 1 ? "1" : "0",
                    Comment = message,
                    FacebookId = Singleton<FacebookManager>.Instance.MeId,
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel.ToString(),
                    Coin = UserProfile.CoinBalance.ToString(),
                    PurchasedCoin = UserProfile.GetPurchasedCoin().ToString(),
                    SpentCoin = UserProfile.GetSpentCoin().ToString(),
                    FreeCoin = UserProfile.GetFreeCoin().ToString(),
                    UserName = UserProfile.UserName,
                    AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
                    QueryType = queryType,
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                };
                // The AppsFlyer id is filled in only when that SDK is enabled; otherwise the field
                // keeps its default value.
                if (Constants.isAppFlyerEnable)
                {
                    supportData.AppsflyerId = AppsFlyer.getAppsFlyerId();
                }
                // The callback maps the async save to RequestStatus.Exception or
                // RequestStatus.Success. It runs only if a callback was supplied.
                Context.SaveAsync<SupportData>(supportData, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("InsertSupportData", result.Exception.Message);
                        if (callback != null)
                            callback(RequestStatus.Exception);
                    }
                    else
                    {
                        if (callback != null)
                            callback(RequestStatus.Success);
                    }
                });
            }
            else
            {
                // Runs the local-user check as a coroutine. When it reports a non-Local type, the
                // method calls itself again with the same arguments, which repeats the age, sync
                // and connection checks. If the check still reports Local, the ticket is dropped
                // and the callback is not called.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Local)
                    {
                        InsertSupportData(email, queryType, message, callback);
                    }
                }));
            }
        }
    }



    /// <summary>
    /// Saves a feedback row with the same profile snapshot as a support ticket but without email or
    /// query type. Unlike the support path it has no age check and no Local-user re-check, and like
    /// it the callback only fires once the save completes.
    /// </summary>
    public void InsertFeedbackData(string message, Action<RequestStatus> callback)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // As with support data, IsPaying is "1" only for more than one in-app purchase, and
            // the dates are formatted from server time.
            FeedbackData feedbackData = new FeedbackData
            {
                Unique_Id = UserProfile.uniqueId,
                RegisterDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                AppVersion = UserProfile.instance.AppVersion,
                OS = SystemInfo.operatingSystem,
                Platform = UserProfile.instance.PlatForm,
                Model = SystemInfo.deviceModel,
                IsPaying = UserProfile.GetTotalInAppCount() > 1 ? "1" : "0",
                Comment = message,
                FacebookId = Singleton<FacebookManager>.Instance.MeId,
                LastUnlockedLevel = UserProfile.LastUnlokedLevel.ToString(),
                Coin = UserProfile.CoinBalance.ToString(),
                PurchasedCoin = UserProfile.GetPurchasedCoin().ToString(),
                SpentCoin = UserProfile.GetSpentCoin().ToString(),
                FreeCoin = UserProfile.GetFreeCoin().ToString(),
                UserName = UserProfile.UserName,
                AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
                UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            };
            if (Constants.isAppFlyerEnable)
            {
                feedbackData.AppsflyerId = AppsFlyer.getAppsFlyerId();
            }
            // Reports Exception or Success to the optional callback once the async save finishes.
            Context.SaveAsync<FeedbackData>(feedbackData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertFeedbackData", result.Exception.Message);
                    if (callback != null)
                        callback(RequestStatus.Exception);
                }
                else
                {
                    if (callback != null)
                        callback(RequestStatus.Success);
                }
            });
        }
    }



    /// <summary>
    /// Starts a runtime episode check once the player has passed every level of the predefined
    /// episodes. Status_RuntimeEpisode acts as a guard so that only one query is in flight at a
    /// time.
    /// </summary>
    public void CheckForUnlockedLevelAndEpsiodeSync()
    {
        // Example: with 3 predefined episodes of 20 levels each, the threshold is (3 - 1) * 20 =
        // 40, so the check runs once LastUnlokedLevel is 41 or more. It is skipped while the
        // status is still "waiting".
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.LastUnlokedLevel > (UserProfile.instance.PredefinedEpisodes - 1) * UserProfile.EpisodeTotalLevels && Status_RuntimeEpisode != "waiting")
        {
            // The status is set before the async load so that repeated calls made in the meantime
            // are blocked. The load callback later replaces it with "GotResponse".
            Status_RuntimeEpisode = "waiting";
            GetEpisodeUpdateData(UserProfile.instance.AppVersion, UserProfile.instance.PlatForm);
        }
    }



    /// <summary>
    /// Public entry that loads the EpisodeUpdateData row keyed by app version and platform.
    /// </summary>
    public void GetEpisodeUpdateData(string appversion, string platform)
    {
        GetEpisodeUpdateDataHelper(new QueryRequest(), null, appversion, platform);
    }
    /// <summary>
    /// Loads the row by the two keys appversion and platform. If a row exists, its TotalLevels is
    /// handed to UpdateManager.CheckForNewEpisode.
    /// </summary>
    private void GetEpisodeUpdateDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string appversion, string platform)
    {
        EpisodeUpdateData episodeData = new EpisodeUpdateData();
        Context.LoadAsync<EpisodeUpdateData>(appversion, platform, (result) =>
        {
            // The status and the checked flag are set whether the load failed or succeeded, which
            // frees the guard in CheckForUnlockedLevelAndEpsiodeSync for later calls.
            Status_RuntimeEpisode = "GotResponse";
            CheckedForRuntimeEpisodeData = true;
            if (result.Exception == null)
            {
                episodeData = result.Result;
                // A missing row (null result without an exception) means nothing is passed on, so
                // no new episode is signalled.
                if (episodeData != null)
                {
                    Singleton<UpdateManager>.Instance.CheckForNewEpisode(episodeData.TotalLevels);
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    DebugLogs("GetEpisodeUpdateDataHelper", result.Exception.Message);
            }
        });
    }
    #endregion

    /// <summary>
    /// Logs one share event with the given source, target and reward and share flags, along with
    /// the player's level, playing day and device info. The result is not reported back, and only
    /// errors are logged.
    /// </summary>
    public void InsertSharingData(string sharingFrom, string sharingTo, bool isRewardGiven, bool isShareDone)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // TotalPlayingFriends counts the playing friends whose id differs from the player's
            // own Facebook id. IsPaying is 1 only for more than one in-app purchase. The boolean
            // arguments are stored as 1 or 0.
            SharingUserData supportData = new SharingUserData
            {
                Unique_Id = UserProfile.uniqueId,
                LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                PlayingDay = UserProfile.instance.GetPlayingDay(),
                IsPaying = UserProfile.GetTotalInAppCount() > 1 ? 1 : 0,
                RewardGiven = isRewardGiven ? 1 : 0,
                TotalPlayingFriends = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Where(f => f.id != Singleton<FacebookManager>.Instance.MeId).Count(),
                Platform = UserProfile.instance.PlatForm,
                DeviceInfo = UserProfile.instance.DeviceInfo,
                AppVersion = UserProfile.instance.AppVersion,
                SharingFrom = sharingFrom,
                SharingTo = sharingTo,
                ShareDone = isShareDone ? 1 : 0,
                SharingDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
            };
            Context.SaveAsync<SharingUserData>(supportData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertSharingData", result.Exception.Message);
                }
            });
        }
    }

    /// <summary>
    /// Creates a new cross-promotion row for the player and gameTitle. It records one banner click
    /// and one click source as 1, with DownloadStatus starting at 0.
    /// </summary>
    public void InsertCrossPlatformAdsData(string gameTitle, int bannerId, string clickedFrom, int clickedDownload)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // Here IsPaying is 1 for any in-app purchase. FacebookLogin is 1 when the current
            // Facebook id differs from the default id, which indicates a logged-in player.
            CrossPlatformBannersData cpbData = new CrossPlatformBannersData
            {
                Unique_Id = UserProfile.uniqueId,
                GameTitle = gameTitle,
                ClickDownload = clickedDownload,
                DownloadStatus = 0,
                IsPaying = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0,
                FacebookLogin = Singleton<FacebookManager>.Instance.MeId != Singleton<FacebookManager>.Instance.DefaultId ? 1 : 0,
                UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            };
            // Only banner ids 1 to 4 set a flag; any other id leaves all four banner fields at
            // their defaults.
            switch (bannerId)
            {
                case 1:
                    cpbData.Banner1 = 1;
                    break;
                case 2:
                    cpbData.Banner2 = 1;
                    break;
                case 3:
                    cpbData.Banner3 = 1;
                    break;
                case 4:
                    cpbData.Banner4 = 1;
                    break;
            }
            // Only the three listed source names set a click field; any other value records no
            // source.
            if (clickedFrom == "EpisodeBanner")
            {
                cpbData.EpisodeClick = 1;
            }
            else if (clickedFrom == "LevelComplete")
            {
                cpbData.LevelCompleteClick = 1;
            }
            else if (clickedFrom == "LifeController")
            {
                cpbData.LifeControllerClick = 1;
            }
            Context.SaveAsync<CrossPlatformBannersData>(cpbData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertCrossPlatformAdsData", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// Counts another click on a cross-promotion banner. It loads the row keyed by the player's
    /// unique id and gameTitle, creates it through InsertCrossPlatformAdsData when absent, or adds
    /// to the counters and saves the row back.
    /// </summary>
    public void UpdateCrossPlatformAdsData(string gameTitle, int bannerId, string clickedFrom, int clickedDownload)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            CrossPlatformBannersData cpbData = new CrossPlatformBannersData();
            Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, (result) =>
            {
                if (result.Exception == null)
                {
                    cpbData = result.Result;
                    // No row yet means this is the first click for this game, so the insert path
                    // writes the initial values of 1.
                    if (cpbData == null)
                    {
                        InsertCrossPlatformAdsData(gameTitle, bannerId, clickedFrom, clickedDownload);
                    }
                    else
                    {
                        // Example: a row with Banner2 = 3 and LevelCompleteClick = 1, clicked on
                        // banner 2 from "LevelComplete", is saved with Banner2 = 4 and
                        // LevelCompleteClick = 2. Ids outside 1 to 4 and unknown sources change no
                        // counter.
                        switch (bannerId)
                        {
                            case 1:
                                cpbData.Banner1++;
                                break;
                            case 2:
                                cpbData.Banner2++;
                                break;
                            case 3:
                                cpbData.Banner3++;
                                break;
                            case 4:
                                cpbData.Banner4++;
                                break;
                        }
                        if (clickedFrom == "EpisodeBanner")
                        {
                            cpbData.EpisodeClick++;
                        }
                        else if (clickedFrom == "LevelComplete")
                        {
                            cpbData.LevelCompleteClick++;
                        }
                        else if (clickedFrom == "LifeController")
                        {
                            cpbData.LifeControllerClick++;
                        }
                        // ClickDownload is overwritten with the latest value rather than added up,
                        // unlike the banner and source counters.
                        cpbData.ClickDownload = clickedDownload;
                        cpbData.FacebookLogin = Singleton<FacebookManager>.Instance.MeId != Singleton<FacebookManager>.Instance.DefaultId ? 1 : 0;
                        cpbData.IsPaying = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0;
                        cpbData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                        cpbData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                        // The read and the write are separate async calls, so the saved row is the
                        // loaded copy with these changes applied.
                        Context.SaveAsync<CrossPlatformBannersData>(cpbData, (result1) =>
                        {
                            if (result1.Exception != null)
                            {
                                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    DebugLogs("UpdateCrossPlatformAdsData SaveAsync", result1.Exception.Message);
                            }
                        });
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateCrossPlatformAdsData LoadAsync", result.Exception.Message);
                }
            });
        }
    }

    /// <summary>
    /// Marks the player's cross-promotion row for gameTitle as downloaded. If no row exists,
    /// nothing is written and the local flag is left alone.
    /// </summary>
    public void UpdateCrossPlatformAdsStatus(string gameTitle)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            CrossPlatformBannersData cpbData = new CrossPlatformBannersData();
            Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, (result) =>
            {
                if (result.Exception == null)
                {
                    cpbData = result.Result;
                    if (cpbData != null)
                    {
                        // Only DownloadStatus changes; the click counters keep their loaded
                        // values.
                        cpbData.DownloadStatus = 1;
                        Context.SaveAsync<CrossPlatformBannersData>(cpbData, (result1) =>
                        {
                            if (result1.Exception != null)
                            {
                                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    DebugLogs("UpdateCrossPlatformAdsStatus SaveAsync", result1.Exception.Message);
                            }
                            else
                            {
                                // The PlayerPrefs key "Clicked" + gameTitle is set to 2 only after
                                // the save succeeds, so a failed save leaves the local flag as it
                                // was.
                                PlayerPrefs.SetInt("Clicked" + gameTitle, 2);
                            }
                        });
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateCrossPlatformAdsStatus LoadAsync", result.Exception.Message);
                }
            });
        }
    }

    #region DOWNLOAD EPISODE PUZZLE XML 
    /// <summary>
    /// Raised with the episode folder and file name of the download that brings the pending count
    /// to zero.
    /// </summary>
    public static event Action<string, string> OnEpisodeXMLDownloaded;
    /// <summary>
    /// Lists the objects under the runtime-episodes prefix in the live or test bucket, chosen by
    /// user type. It starts a download for every key that contains episodebucket and still has a
    /// file name after that folder is removed.
    /// </summary>
    public void GetEpisodesTotalXML(string episodebucket)
    {
        ListObjectsRequest request = new ListObjectsRequest();
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
        {
            request.BucketName = "fruitblast";
        }
        else
        {
            request.BucketName = "fruitblast-test";
        }
        // The prefix narrows the listing to the runtime episode folder before the keys are matched
        // against episodebucket.
        request.Prefix = "runtime-episodes/";
        S3Client.ListObjectsAsync(request
            , (responseObject) =>
            {
                if (responseObject.Exception == null)
                {
                    responseObject.Response.S3Objects.ForEach((o) =>
                    {
                        // The match is a plain substring test on the full object key.
                        if (o.Key.Contains(episodebucket))
                        {
                            // Example: with episodebucket "runtime-episodes/ep5", the key
                            // "runtime-episodes/ep5/level1.xml" gives "level1.xml". The folder
                            // entry "runtime-episodes/ep5/" gives an empty name and is skipped
                            // below.
                            string objectName = o.Key.Replace(episodebucket + "/", string.Empty);
                            if (!string.IsNullOrEmpty(objectName))
                            {
                                // The counter is raised before each download is started, so the
                                // count includes every file already requested.
                                totalXMLToBeDownloaded++;
                                DownloadEpisodeXMLHelper(episodebucket, objectName);
                            }
                        }
                    });
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateManager GetEpisodesTotalXML Exception", null);
                }
            }
            );
    }
    /// <summary>
    /// Requests one named XML file and counts it in the shared pending total, like each file found
    /// by GetEpisodesTotalXML.
    /// </summary>
    public void DownloadEpisodeXML(string episodebucket, string xmlname)
    {
        totalXMLToBeDownloaded++;
        DownloadEpisodeXMLHelper(episodebucket, xmlname);
    }
    /// <summary>
    /// Downloads one object and saves it as parsed XML under an encrypted file name. It then lowers
    /// the pending count and raises OnEpisodeXMLDownloaded when the count reaches zero.
    /// </summary>
    private void DownloadEpisodeXMLHelper(string episodebucket, string xmlname)
    {
        string bucket = "fruitblast";
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            bucket = "fruitblast-test";
        }
        // The folder path is appended to the bucket name, and the file name is passed as the
        // object key.
        S3Client.GetObjectAsync(bucket + "/" + episodebucket, xmlname,
            (responseObj) =>
            {
                string data = null;
                var response = responseObj.Response;
                // A response without a stream is treated as a failed download and goes to the else
                // branch.
                if (response != null && response.ResponseStream != null)
                {
                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        // The text is trimmed before parsing so that leading or trailing
                        // whitespace is removed before the XML is read.
                        data = reader.ReadToEnd().Trim().ToString();
                        XDocument xDoc = XDocument.Parse(data);
                        // Any '/' in the encrypted name is replaced with '#' so that it cannot
                        // split the stored file name into folders.
                        string xmlNameEncrypted = DataEncryptor.Encrypt(xmlname).Replace('/', '#');
                        SaveXMLToDataPathForEpisode(xmlNameEncrypted, xDoc);
                        // Example: with three files pending, successful saves take the count to 2,
                        // then 1, then 0, and only the third completion raises the event.
                        totalXMLToBeDownloaded--;
                        if (totalXMLToBeDownloaded == 0)
                        {
                            if (OnEpisodeXMLDownloaded != null)
                                OnEpisodeXMLDownloaded(episodebucket, xmlname);
                        }
                    }
                }
                else
                {
                    // A failed file is taken off the count too, so the event still fires when
                    // the files after it arrive. It is not raised for the failure itself, because
                    // its listener would ask for the same file again.
                    totalXMLToBeDownloaded--;
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateManager DownloadEpisodeXML Exception", null);
                }
            }
            );
    }
    /// <summary>
    /// Writes the document into the Episodelevels directory under the given name. The final
    /// argument passed to XMLParser is true.
    /// </summary>
    private void SaveXMLToDataPathForEpisode(string xmlName, XDocument xDoc)
    {
        XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.Episodelevels.ToString(), true);
    }
    #endregion
    #region SHOP DETAILS INSERT

    /// <summary>
    /// Logs one shop visit with its duration, clicked in-app item, source screen and open counts.
    /// It is sent only once the shop has been opened more than twice, so the first record comes
    /// from the third opening. Like support tickets, a Local user is re-checked before anything is
    /// saved.
    /// </summary>
    public void InsertUserShopDetails(string openFrom, float spentTime, string clickedInApp, int shopOpenBeforePurchase, string screenName)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.GetShopOpenCount() > 2)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                // An empty clickedInApp is stored as "NA". IsPaying here is 1 for any in-app
                // purchase, and TotalInApp holds the exact count.
                UserShopDetails shopData = new UserShopDetails
                {
                    Unique_Id = UserProfile.uniqueId,
                    TotalShopOpenCount = UserProfile.GetShopOpenCount(),
                    SpentTime = spentTime,
                    ClickedInApp = string.IsNullOrEmpty(clickedInApp) ? "NA" : clickedInApp,
                    IsPaying = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0,
                    TotalInApp = UserProfile.GetTotalInAppCount(),
                    OpenFrom = openFrom,
                    OpenBeforePurchase = shopOpenBeforePurchase,
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                    OpenDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    ScreenName = screenName,
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                };
                // An empty DynamoDBOperationConfig is passed, so the save runs with default
                // settings. Errors are only logged for non-Live users.
                Context.SaveAsync<UserShopDetails>(shopData, new DynamoDBOperationConfig() { }, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("InsertUserShopDetails", result.Exception.Message);
                    }
                });
            }
            else
            {
                // After the local-user check reports another type, the method calls itself again,
                // so the open-count and connection checks are repeated.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Local)
                    {
                        InsertUserShopDetails(openFrom, spentTime, clickedInApp, shopOpenBeforePurchase, screenName);
                    }
                }));
            }
        }
    }

    #endregion
    #region InsertAppsflyerPayingUsers
    /// <summary>
    /// Writes the player's AppsFlyer attribution (media source, campaign id and name) with the
    /// purchase count and level. It runs only when the AppsFlyer status contains "non" in any
    /// letter case, and it does not check Constants.AWSSync.
    /// </summary>
    public void InsertAppsflyerPayingUsers()
    {
        if (UserProfile.instance.isInternetAvailable() && Singleton<AppsFlyerManager>.Instance.af_status.ToLower().Contains("non"))
        {
            // Each empty attribution field is stored as "NA" so the saved row never holds an empty
            // string.
            AppsflyerPayingDetails shopData = new AppsflyerPayingDetails
            {
                Unique_Id = UserProfile.uniqueId,
                MediaSource = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.MediaSource) ? "NA" : Singleton<AppsFlyerManager>.Instance.MediaSource,
                CampaignId = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignId) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignId,
                CampaignName = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignName) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignName,
                TotalInApp = UserProfile.GetTotalInAppCount(),
                LastUnlockedLevel = UserProfile.LastUnlokedLevel,
            };
            Context.SaveAsync<AppsflyerPayingDetails>(shopData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertAppsflyerPayingUsers", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// Refreshes the attribution row keyed by the player's unique id alone. When no row exists it
    /// falls back to InsertAppsflyerPayingUsers.
    /// </summary>
    public void UpdateAppsflyerPayingUsers()
    {
        if (UserProfile.instance.isInternetAvailable() && Singleton<AppsFlyerManager>.Instance.af_status.ToLower().Contains("non"))
        {
            AppsflyerPayingDetails shopData = new AppsflyerPayingDetails();
            Context.LoadAsync<AppsflyerPayingDetails>(UserProfile.uniqueId, (result) =>
            {
                if (result.Exception == null)
                {
                    shopData = result.Result;
                    if (shopData == null)
                    {
                        InsertAppsflyerPayingUsers();
                    }
                    else
                    {
                        // The loaded row is updated with the current attribution, purchase count
                        // and level, then saved back whole.
                        shopData.MediaSource = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.MediaSource) ? "NA" : Singleton<AppsFlyerManager>.Instance.MediaSource;
                        shopData.CampaignId = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignId) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignId;
                        shopData.CampaignName = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignName) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignName;
                        shopData.TotalInApp = UserProfile.GetTotalInAppCount();
                        shopData.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                        Context.SaveAsync<AppsflyerPayingDetails>(shopData, (result1) =>
                        {
                            if (result1.Exception != null)
                            {
                                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    DebugLogs("UpdateAppsflyerPayingUsers SaveAsync Exceptoion: ", result1.Exception.Message);
                            }
                        });
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateAppsflyerPayingUsers LoadAsync Exceptoion: ", result.Exception.Message);
                }
            });
        }
    }
    #endregion
    #region LEVEL LOAD CONDITIONAL TESTING
    /// <summary>
    /// Makes sure a row exists for the condition title. A missing row is created through
    /// InsertLevelConditionData, and an existing one is passed to UpdateLevelAffectedUsers along
    /// with shouldUpdateAffectedUsers.
    /// </summary>
    public void UpdateLevelLoadConditionsTable(string condition,bool shouldUpdateAffectedUsers=false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            Context.LoadAsync<LevelLoadConditionDetails>((condition).ToString(), (result) =>
            {
                if (result.Exception == null)
                {
                    LevelLoadConditionDetails data = result.Result;
                    // A null result with no exception means the title has no row yet.
                    if (data == null)
                    {
                        InsertLevelConditionData((condition).ToString());
                    }
                    else
                    {
                        UpdateLevelAffectedUsers((condition).ToString(), shouldUpdateAffectedUsers);
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateLevelLoadConditionsTable LoadAsync", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// Creates the first row for a condition, counting the current player as one non-affected user
    /// and zero affected users.
    /// </summary>
    void InsertLevelConditionData(string condition)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            LevelLoadConditionDetails shopData = new LevelLoadConditionDetails
            {
                ConditionTitle = condition,
                AffectedUsers = 0,
                NonAffectedUsers = 1,
            };
            Context.SaveAsync<LevelLoadConditionDetails>(shopData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertLevelConditionData SaveAsync", result.Exception.Message);
                }
                else
                {
                    // The condition title is stored in PlayerPrefs under "OfflineLevelCondition"
                    // only after the row is saved, so a failed save leaves the earlier stored
                    // value in place.
                    PlayerPrefs.SetString("OfflineLevelCondition", condition);
                }
            });
        }
    }
    #endregion
}
