/*
 * Manages the game's cloud sync. Cognito credentials, a DynamoDB client and context, and an S3
 * client are created lazily from the testing or live identity pool, chosen by IpAddressManager's
 * user type, and dropped together when an IP address arrives so the next access rebuilds them. A
 * request counter controls a loading overlay, and Facebook sync status icons hide on timers. It
 * restores or requests the user's Cognito identity id, stamps local level data with the user's
 * ids, and pages through profile queries for each Facebook friend, raising an event once every
 * friend's query has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;  //add System.Core dll
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;


using Firebase;
using Firebase.Analytics;


using LannoLin.Controllers;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Number of outstanding requests. DisableCommonSync hides the overlay only when this is zero
    /// or below, unless forced, so every IncreaseRequestCounter needs a matching
    /// DecreaseRequestCounter or the overlay stays up until a forced hide.
    /// </summary>
    int RequestCounter = 0;

    /// <summary>
    /// Start fills any of these left unassigned by finding children of GameUIController's UICanvas
    /// by name.
    /// </summary>
    [HideInInspector]
    public GameObject FacebookSync, FacebookSyncSuccess, FacebookSyncUnsuccess, CommonSync;
    string EpisodeReward = string.Empty, EpisodeTime = string.Empty;
    [HideInInspector]
    public bool isSyncBefore;

    /// <summary>
    /// When true, the 30-second timeout in DisableSyncIcon shows the failure icon, and
    /// CheckDataOnSessionUpdate will not start another sync.
    /// </summary>
    bool isSyncInProgress = false;

    [HideInInspector]
    public int UserOfferId;
    bool isFetchingOfferData = false;
    bool doCheckForOffer;
    int temporaryTimeForQuery = 0;

    /// <summary>
    /// Both flags are copied from the license check result in OnLicenseCheckResult.
    /// </summary>
    bool isGenuineCheckAvailable = false;
    bool isGenuine = false;

    bool DoShowPastryPopSpotAd = false;

    #region VARIABLES >
    //DYNOMODB STARTS
    string FBDatabaseURL = "https://icp.studio-api.example/games/fruitblast/fb_api/";

    /// <summary>
    /// Cached Cognito credentials. Null means the Credentials getter builds new ones on the next
    /// access. IpAddressManager_OnIpAddressFetched nulls it so the pool can be chosen again.
    /// </summary>
    [HideInInspector]
    Amazon.Runtime.AWSCredentials _credentials;
    IAmazonDynamoDB _client;
    DynamoDBContext _context;
    //S3 STARTS
    IAmazonS3 _s3Client;

    /// <summary>
    /// Start sets this to true, and the first DisableSyncIcon timeout clears it.
    /// </summary>
    bool CalledFirstTime = true;
    /// <summary>
    /// Counts friends whose profile query reached its last page. GetFriendsLastUnlockedLevelsHelper
    /// compares it with the total to decide when to raise OnFriendsLastUnlockedLevelFetched.
    /// </summary>
    int totalFetchedFriendsCounter = 0;
    int extraCoinsToAdd = 0;
    bool isExtraCoinsAdded = false;
    int fetchedFriendsScoreCounter = 0;
    string DateForOfferTableRangeKey = string.Empty;

    string licenseStatusCode = string.Empty;
    string licenseErrorCode = string.Empty;

    int totalXMLToBeDownloaded = 0;
    int totalDownloadedBanners = 0;
    int totalSavedBanners = 0;
    public int numberOfImagesToDownload;

    #region UserProfile

    /// <summary>
    /// Creates the DynamoDB client on first use from Credentials, in the US West 2 region. Either
    /// user type gets that region; the identity pool behind Credentials is what differs.
    /// </summary>
    protected Amazon.DynamoDBv2.IAmazonDynamoDB Client
    {
        get
        {
            if (_client == null)
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    _client = new AmazonDynamoDBClient(Credentials, Amazon.RegionEndpoint.USWest2);
                else
                    _client = new AmazonDynamoDBClient(Credentials, Amazon.RegionEndpoint.USWest2);
            }
            return _client;
        }
    }

    /// <summary>
    /// Non-live users get the testing pool in US East 1, and live users get the live pool in US
    /// West 2. The result is cached in _credentials until the IP-fetched handler clears it.
    /// </summary>
    private Amazon.Runtime.AWSCredentials Credentials
    {
        get
        {
            if (_credentials == null)
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    _credentials = new CognitoAWSCredentials("YOUR_TESTING_IDENTITY_POOL_ID", Amazon.RegionEndpoint.USEast1); // Testing
                else
                    _credentials = new CognitoAWSCredentials("YOUR_LIVE_IDENTITY_POOL_ID", Amazon.RegionEndpoint.USWest2); // Live
            }
            return _credentials;
        }
    }

    /// <summary>
    /// Wraps the _client field, not the Client property. It therefore depends on Awake or OnEnable
    /// having filled _client already. Once built, the context is kept until the IP-fetched handler
    /// clears it.
    /// </summary>
    public DynamoDBContext Context
    {
        get
        {
            if (_context == null)
            {
                _context = new DynamoDBContext(_client);
            }
            return _context;
        }
    }

    string UserProfileTableName = "fb_userprofile";
    List<int> HelpLevelNo = new List<int>() { 1, 2, 4, 5, 7, 9, 13, 17, 20, 23, 28, 36 };

    string[] payingusersLevelXmls = new string[] { };
    #endregion UserProfile

    #region UserLevels
    List<UsersProfileData> ProfileDatalist = new List<UsersProfileData>();
    List<UsersProfileData> lstProfileData = new List<UsersProfileData>();

    string UserLevelTableName = "fb_leveldata";

    List<LevelData> lstUserLocalLevelsData = new List<LevelData>();
    List<LevelData> lstUserServerLevelsData = new List<LevelData>();
    int lastUnlockedBeforeSync = 1;
    #endregion UserLevels

    #region UserPurchaseDetails

    string UserPurchaseTableName = "fb_purchasedetails";

    public List<string> lstUserInAppTypes = new List<string>();
    List<UserPurchaseDetails> lstUserIAPHistory = new List<UserPurchaseDetails>();
    #endregion UserPurchaseDetails


    #region LevelXmlVersion

    List<XmlVersionData> lstXmlVersions = new List<XmlVersionData>();

    #endregion LevelXmlVersion


    #region User Email Data

    string UserEmailTableName = "gp_useremaildata";
    bool shouldUpdateEmailUniqueId = false;

    #endregion User Email Data


    #region RuntimeEpisode
    [HideInInspector]
    public string Status_RuntimeEpisode = string.Empty;
    bool shouldUpdateInAppData = false;
    static Table UserPurchaseTable;
    #endregion RuntimeEpisode

    #region LevelLoadConditionData

    string LevelLoadConditionsTableName = "gp_level_conditions_data";

    #endregion LevelLoadConditionData

    #region LevelLoadConditionData

    string ThemeSaleConditionTableName = "gp_theme_sale_conditions_data";

    #endregion LevelLoadConditionData

    #region AdsData
    [HideInInspector]
    public bool CheckedForRuntimeEpisodeData = false;
    string AdsTableName = "gp_ads_data";
    string adtablehashkey = "ConditionalAds";
    #endregion AdsData

    #region SpotAdIndidividualData

    string spotAdIndividualDataTableName = "fcb_spot_ad_individual_data";

    public List<OtherGamesBanner> spotAdPriorityList = new List<OtherGamesBanner>();
    public List<OtherGamesBanner> tempSpotAdPriorityList = new List<OtherGamesBanner>();
    #endregion SpotAdIndidividualData

    #region Offer tables data
    string IndividualOfferTableName = "fb_dynamic_offers_individuals_data";
    string AllUsersOfferTableName = "fb_dynamic_offers_all_data";
    #endregion Offer tables data

    #region SessionTable
    string UserSessionTableName = "gp_session_data";
    List<SessionData> lstUserServerSessionsData = new List<SessionData>();

    #endregion SessionTable

    #region DailyBonusDetailsTable
    public List<Dailyrewards_sequence> lstDailyBonusDetails = new List<Dailyrewards_sequence>();
    #endregion DailyBonusDetailsTable

    #region LevelTournamentDetailsTable
    string levelTournamentExcludeVersion = string.Empty;
    List<LevelTournamentDetails> lstLevelTournamentEvents = new List<LevelTournamentDetails>();
    #endregion LevelTournamentDetailsTable

    #region TrophyTournamentDetailsTable
    string crownExcludeVersion = string.Empty;
    List<TrophyTournamentDetails> lstTrophyTournamentEvents = new List<TrophyTournamentDetails>();
    #endregion TrophyTournamentDetailsTable

    #region GiftTournamentDetailsTable
    string giftExcludeVersion = string.Empty;
    List<EpisodeLevelEventDetails> lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();
    #endregion

    #endregion
    /// <summary>
    /// False while the CommonSync overlay is up. EnableAllowTouch sets it back to true one second
    /// after DisableCommonSync hides the overlay.
    /// </summary>
    public static bool allowTouch = false;

    //---------------------------------

    #region MonoBehaviour Methods

    void Awake()
    {
        // Reading the lazy getter here makes _client, and through it the credentials, exist before
        // Context or the query methods read _client directly.
        _client = Client;
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handler from running while the
        // object is disabled, and stops it from being added twice across enable cycles.
        IpAddressManager.OnIpAddressFetched += IpAddressManager_OnIpAddressFetched;
        // Rebuilds the client if a previous IP reset cleared it while the object was disabled.
        _client = Client;
    }

    void OnDisable()
    {
        IpAddressManager.OnIpAddressFetched -= IpAddressManager_OnIpAddressFetched;
    }

    public void CheckAppSecurityStatus()
    {
        // The handler is subscribed before the check starts, so a result raised during
        // CheckAppLicense still reaches it. OnLicenseCheckResult unsubscribes itself, so each call
        // handles exactly one result.
        SecurityChecker.OnLicenseCheckResultEvent += OnLicenseCheckResult;
        Singleton<SecurityChecker>.Instance.CheckAppLicense();
    }

    private void OnLicenseCheckResult(AppSecurityResult result)
    {
        isGenuineCheckAvailable = result.isGenuineCheckAvailable;
        isGenuine = result.isGenuine;
        licenseStatusCode = result.licenseStatusCode.ToString();
        licenseErrorCode = result.licenseErrorCode.ToString();

        // Removing the handler here keeps repeated CheckAppSecurityStatus calls from stacking
        // subscriptions.
        SecurityChecker.OnLicenseCheckResultEvent -= OnLicenseCheckResult;
    }

    void IpAddressManager_OnIpAddressFetched()
    {
        // All four cached AWS objects are cleared so that credentials are rebuilt for the current
        // user type. The client is rebuilt at once; the context and the S3 client rebuild lazily
        // on their next access.
        _credentials = null;
        _context = null;
        _s3Client = null;
        _client = null;
        _client = Client;
    }

    void Start()
    {
        isSyncBefore = false;
        CalledFirstTime = true;

        // Each lookup runs only when the field was not assigned. If a child with that name is
        // missing, Find returns null and the .gameObject access throws.
        if (GameUIController.Instance.UICanvas != null)
        {
            if (CommonSync == null)
            {
                CommonSync = GameUIController.Instance.UICanvas.transform.Find("CommonSync").gameObject;
            }

            if (FacebookSync == null)
            {
                FacebookSync = GameUIController.Instance.UICanvas.transform.Find("Facebook-Sync").gameObject;
            }

            if (FacebookSyncSuccess == null)
            {
                FacebookSyncSuccess = GameUIController.Instance.UICanvas.transform.Find("Facebook-Sync-Successful").gameObject;
            }

            if (FacebookSyncUnsuccess == null)
            {
                FacebookSyncUnsuccess = GameUIController.Instance.UICanvas.transform.Find("Facebook-Sync-Unsuccessful").gameObject;
            }
        }
    }

    #endregion

    #region S3
    /// <summary>
    /// Uses the same cached Credentials as the DynamoDB client, so an IP reset changes both. The
    /// region is always US West 2.
    /// </summary>
    private Amazon.S3.IAmazonS3 S3Client
    {
        get
        {
            if (_s3Client == null)
            {
                _s3Client = new Amazon.S3.AmazonS3Client(Credentials, Amazon.RegionEndpoint.USWest2);
            }
            return _s3Client;
        }
    }

    /// <summary>
    /// Runs only when AWS sync is enabled, the age gate is passed and the internet is reachable.
    /// Constants are refreshed before the session check runs.
    /// </summary>
    public void CallOnSessionUpdate()
    {
        if (Constants.AWSSync && Constants.isAgeAbove13 && UserProfile.instance.isInternetAvailable())
        {
            GetAllConstantsValues();
            CheckDataOnSessionUpdate();
        }
    }

    #endregion

    #region Public Functions >

    /// <summary>
    /// lstUserLocalLevelsData becomes the same list object as UserProfile.LevelDetails, so later
    /// changes through either name affect both. Each level gets the current unique id and Facebook
    /// id and is written back to the XML data. The level XML is saved once after all changes.
    /// </summary>
    public void FillListOnStartUp()
    {
        lstUserLocalLevelsData = UserProfile.LevelDetails;

        foreach (var item in UserProfile.LevelDetails)
        {
            item.Unique_Id = UserProfile.uniqueId;
            item.FB_Id = Singleton<FacebookManager>.Instance.MeId;

            UserProfile.instance.UpdateXmlData(item, false, string.Empty);
        }

        for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
        {
            // The FindIndex check prevents duplicates. For example, if lstFriendsLevelData already
            // holds the user's id with level 3, level 3 is skipped, and only levels not yet listed
            // are appended with their score.
            if (Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == Singleton<FacebookManager>.Instance.MeId && f.LevelNo == lstUserLocalLevelsData[i].LevelNo) == -1)
                Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData(Singleton<FacebookManager>.Instance.MeId, lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore));
        }
        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
    }

    /// <summary>
    /// Relabels the local levels, and the friend-level entries that still carry DefaultId, with the
    /// given Facebook id. FindAll returns the same entry objects, so editing tempLevels changes
    /// lstFriendsLevelData itself.
    /// </summary>
    void SetLocalLevelsFbId(string fbId)
    {
        foreach (var item in UserProfile.LevelDetails)
        {
            item.Unique_Id = UserProfile.uniqueId;
            item.FB_Id = fbId;

            UserProfile.instance.UpdateXmlData(item, false, string.Empty);
        }
        List<FriendsLevelData> tempLevels = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindAll(f => f.FB_Id == Singleton<FacebookManager>.Instance.DefaultId);
        for (int j = 0; j < tempLevels.Count; j++)
        {
            tempLevels[j].FB_Id = fbId;
        }

        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
    }

    /// <summary>
    /// Clear all List
    /// </summary>
    public void ClearAllLists(string uniqueId = null)
    {
        lstUserLocalLevelsData.Clear();
        lstUserServerLevelsData.Clear();

        UserProfile.uniqueId = uniqueId;
        PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);

        UserProfile.ResetCoins(0);
        UserProfile.ResetPurchasedCoin(0);
        UserProfile.ResetFreeCoin(0);
        UserProfile.ResetSpentCoin(0);

        PlayerPrefs.SetInt("TotalPower1Used", 0);
        PlayerPrefs.SetInt("TotalPower2Used", 0);
        PlayerPrefs.SetInt("TotalPower3Used", 0);
        PlayerPrefs.SetInt("TotalPower4Used", 0);
        PlayerPrefs.SetInt("TotalPower6Used", 0);
        PlayerPrefs.SetInt("TotalPower7Used", 0);
        PlayerPrefs.SetInt("TotalPower8Used", 0);

        UserProfile.instance.DeleteSessionData();
        UserProfile.instance.DeleteUserData();
        UserProfile.instance.DeleteLevelData();
    }

    public void IncreaseRequestCounter()
    {
        RequestCounter += 1;
    }

    public void DecreaseRequestCounter()
    {
        RequestCounter -= 1;
    }

    #region Common Sync

    /// <summary>
    /// A pending delayed hide is stopped first so an older timer cannot close this overlay. When
    /// ShouldCallDisableLoading is true, a forced hide is scheduled; for example, a delay of 3
    /// hides the overlay after 3 seconds even if RequestCounter is still above zero. The coroutine
    /// is started by name because StopCoroutine with a string only stops coroutines started that
    /// way.
    /// </summary>
    public void EnableCommonSync(bool ShouldCallDisableLoading = false, float delay = 0f)
    {
        StopCoroutine("DisableCommonSycWithDelay");
        if (ShouldCallDisableLoading)
            StartCoroutine("DisableCommonSycWithDelay", delay);
        DisableAllowTouch();
        InputController.isLoading = true;
        Singleton<InputController>.Instance.DisableInput();
        CommonSync.SetActive(true);
        // Moving the overlay to the last sibling makes it draw above the other children of the
        // canvas.
        CommonSync.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public IEnumerator DisableCommonSycWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        DisableCommonSync(true);
    }

    /// <summary>
    /// The forced path is used by the delayed coroutine. Input is enabled at once, but touch is
    /// only allowed again one second later through Invoke.
    /// </summary>
    public void DisableCommonSync(bool DisableForcefully = false)
    {
        if (RequestCounter <= 0 || DisableForcefully)
        {
            StopCoroutine("DisableCommonSycWithDelay");
            Invoke("EnableAllowTouch", 1.0f);
            Singleton<InputController>.Instance.EnableInput();
            InputController.isLoading = false;
            CommonSync.SetActive(false);
        }
    }

    public void EnableAllowTouch()
    {
        allowTouch = true;
    }

    /// <summary>
    /// Cancelling the pending EnableAllowTouch keeps a recent hide from turning touch back on under
    /// a newly shown overlay.
    /// </summary>
    public void DisableAllowTouch()
    {
        CancelInvoke("EnableAllowTouch");
        allowTouch = false;
    }

    #endregion

    #region Sync

    /// <summary>
    /// Schedules a 30-second timeout, and EnableSyncSuccessIcon cancels it. Moving the icon to the
    /// last sibling draws it above the other UI.
    /// </summary>
    public void EnableSyncIcon()
    {
        Invoke("DisableSyncIcon", 30f);
        FacebookSync.SetActive(true);
        FacebookSync.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public void EnableSyncSuccessIcon()
    {
        CancelInvoke("DisableSyncIcon");
        FacebookSync.SetActive(false);
        FacebookSyncUnsuccess.SetActive(false);
        FacebookSyncSuccess.SetActive(true);
        FacebookSyncSuccess.GetComponent<RectTransform>().SetAsLastSibling();

        // The success icon hides itself after two seconds through DisableObject.
        StartCoroutine(DisableObject(FacebookSyncSuccess));
        if (Constants.isAgeAbove13)
        {
            GA_InappUserType();
        }
    }

    public void EnableSyncUnsuccessIcon()
    {
        FacebookSync.SetActive(false);
        FacebookSyncSuccess.SetActive(false);
        FacebookSyncUnsuccess.SetActive(true);
        FacebookSyncUnsuccess.GetComponent<RectTransform>().SetAsLastSibling();

        // The failure icon hides itself after two seconds, the same way as the success icon.
        StartCoroutine(DisableObject(FacebookSyncUnsuccess));
        if (Constants.isAgeAbove13)
        {
            GA_InappUserType();
        }
    }

    /// <summary>
    /// Timeout handler for EnableSyncIcon. It shows the failure icon only if a sync is still marked
    /// in progress.
    /// </summary>
    void DisableSyncIcon()
    {
        if (isSyncInProgress)
        {
            EnableSyncUnsuccessIcon();
        }
        if (CalledFirstTime)
        {
            CalledFirstTime = false;
        }

    }

    IEnumerator DisableObject(GameObject temp)
    {
        yield return new WaitForSeconds(2f);
        temp.SetActive(false);
    }

    #endregion

    #region CheckForUnlockedLevelAndEpsiodeSync
    /// <summary>
    /// A status of "waiting" means a runtime-episode check is already pending, and
    /// CheckedForRuntimeEpisodeData means it has already run. Either one prevents a new check.
    /// </summary>
    public void CheckDataOnSessionUpdate()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && !isSyncInProgress && Status_RuntimeEpisode != "waiting" && !CheckedForRuntimeEpisodeData)
        {
            CheckForUnlockedLevelAndEpsiodeSync();
        }
    }
    #endregion

    #region GetUserCognitoId
    /// <summary>
    /// Builds credentials for the current pool only to call Clear, which removes the locally cached
    /// Cognito identity and credentials.
    /// </summary>
    void RemoveCognitoId()
    {
        if (Constants.AWSSync)
        {
            CognitoAWSCredentials credentials;

            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                credentials = new CognitoAWSCredentials("YOUR_TESTING_IDENTITY_POOL_ID", Amazon.RegionEndpoint.USEast1); // Testing
            else
                credentials = new CognitoAWSCredentials("YOUR_LIVE_IDENTITY_POOL_ID", Amazon.RegionEndpoint.USWest2); // Live
            credentials.Clear();
        }
    }

    /// <summary>
    /// Fetch user cognito id.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void FetchUserCognitoId(Action<DataBaseManager.RequestStatus> callback)
    {
        if (Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    if (string.IsNullOrEmpty(UserProfile.uniqueId))
                    {
                        CognitoAWSCredentials credentials;

                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            credentials = new CognitoAWSCredentials("YOUR_TESTING_IDENTITY_POOL_ID", Amazon.RegionEndpoint.USEast1); // Testing
                        else
                            credentials = new CognitoAWSCredentials("YOUR_LIVE_IDENTITY_POOL_ID", Amazon.RegionEndpoint.USWest2); // Live
                        
						// The locally cached identity id is tried first, which avoids a network
						// call. Only an empty result leads to the asynchronous request.
						UserProfile.uniqueId = credentials.GetCachedIdentityId();
                        if (string.IsNullOrEmpty(UserProfile.uniqueId))
                        {
                            // The callback runs when the asynchronous request completes. A
                            // successful id is stored both in UserProfile and in PlayerPrefs.
                            // Error messages are logged only for non-live users.
                            credentials.GetIdentityIdAsync((AmazonCognitoIdentityResult<string> result) => {
                                if (result.Exception != null)
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        DebugLogs("GetIdentityIdAsync", result.Exception.Message);

                                    callback(RequestStatus.Exception);
                                }
                                else
                                {
                                    UserProfile.uniqueId = result.Response;
                                    PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                                    callback(RequestStatus.Success);
                                }
                            });
                        }
                        else
                        {
                            PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                            callback(RequestStatus.Success);
                        }
                    }
                    else
                    {
                        callback(RequestStatus.Success);
                    }
                }
                else
                    callback(RequestStatus.Exception);
            }
            else
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) => {
                    if (type != IpAddressManager.GameUser.None)
                        FetchUserCognitoId(callback);
                }));
        }
    }

    #endregion

    #region Unlocked Level Buddies Profile

    /// <summary>
    /// Raised once per GetFriendsLastUnlockedLevels round, after the query for every friend other
    /// than the user has reached its last page.
    /// </summary>
    public static event Action OnFriendsLastUnlockedLevelFetched;

    /// <summary>
    /// Gets the friends last unlocked levels.
    /// </summary>
    public void GetFriendsLastUnlockedLevels()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {

                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() && Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Count > 1)
                {
                    // The counter is reset before any query is sent, so completions from this
                    // round count from zero.
                    totalFetchedFriendsCounter = 0;


                    int totalFriend = 0;
                    List<PlayingFriendsData> tempAllFriends = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll(f => f.id != Singleton<FacebookManager>.Instance.MeId);
                    totalFriend = tempAllFriends.Count;

                    if (totalFriend > 0)
                    {
                        for (int i = 0; i < tempAllFriends.Count; i++)
                        {
                            GetFriendsLastUnlockedLevelsHelper(new QueryRequest(), null, tempAllFriends[i].id, totalFriend);
                        }
                    }
                }
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) => {
                    if (type != IpAddressManager.GameUser.None)
                        GetFriendsLastUnlockedLevels();
                }));
                return;
            }
        }
    }

    /// <summary>
    /// Gets the friends last unlocked levels helper.
    /// </summary>
    /// <param name="request">Request.</param>
    /// <param name="lastKeyEvaluated">Last key evaluated.</param>
    /// <param name="FB_Id">FB_Id.</param>
    /// <param name="totalFriends">Total friends.</param>
    public void GetFriendsLastUnlockedLevelsHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id, int totalFriends)
    {
        List<FriendsAllData> lstFriendProfileData = new List<FriendsAllData>();
        request.TableName = UserProfileTableName;
        request.IndexName = "FB_Id-index";
        string keyCondition;
        Dictionary<string, AttributeValue> eav = new Dictionary<string, AttributeValue>();
        keyCondition = "FB_Id = :v_id";
        eav.Add(":v_id", new AttributeValue { S = FB_Id });

        request.KeyConditionExpression = keyCondition;
        request.ExpressionAttributeValues = eav;
        request.ScanIndexForward = false;

        request.ExclusiveStartKey = lastKeyEvaluated;

        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    lstFriendProfileData.Add(FillFriendsLastUnlockedLevels(item));
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;

                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetFriendsLastUnlockedLevelsHelper(request, result.Response.LastEvaluatedKey, FB_Id, totalFriends);
                }
                else
                {
                    totalFetchedFriendsCounter++;
                    // Highest LastUnlockedLevel comes first, with Coin breaking ties. For example,
                    // rows (40, 100), (40, 250) and (12, 900) pick the level-40 row with 250
                    // coins, and that row's level and Unique_Id are copied onto the matching
                    // playing-friend entry.
                    lstFriendProfileData = lstFriendProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();

                    // An empty page gives -1, so a friend with no profile row keeps their entry
                    // unchanged but is still counted as done.
                    int temp = lstFriendProfileData.Count > 0 ? Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == lstFriendProfileData[0].FB_Id) : -1;
                    if (temp > -1)
                    {
                        Singleton<FacebookManager>.Instance.lstPlayingFriendsData[temp].LastUnlockedLevel = lstFriendProfileData[0].LastUnlockedLevel;
                        Singleton<FacebookManager>.Instance.lstPlayingFriendsData[temp].uniqueId = lstFriendProfileData[0].Unique_Id;
                    }

                    if (totalFetchedFriendsCounter == totalFriends)
                    {
                        if (OnFriendsLastUnlockedLevelFetched != null)
                            OnFriendsLastUnlockedLevelFetched();
                    }
                }
            }
            else
            {
                // A failed query is only logged, and only for non-live users. It is not counted
                // toward totalFriends.
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    DebugLogs("GetFriendsLastUnlockedLevelsHelper Query", result.Exception.Message);
            }
        }, null);
    }

    /// <summary>
    /// Fills the friends last unlocked levels.
    /// </summary>
    /// <returns>The friends last unlocked levels.</returns>
    /// <param name="attributeList">Attribute list.</param>
    private FriendsAllData FillFriendsLastUnlockedLevels(Dictionary<string, AttributeValue> attributeList)
    {
        FriendsAllData friendsAllData = new FriendsAllData();

        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;

            switch (attributeName)
            {
                case "FB_Id":
                    friendsAllData.FB_Id = value.S;
                    break;
                case "Unique_Id":
                    friendsAllData.Unique_Id = value.S;
                    break;
                case "LastUnlockedLevel":
                    friendsAllData.LastUnlockedLevel = value.N.TryParseInt();
                    break;
                case "Coin":
                    friendsAllData.Coin = value.N.TryParseInt();
                    break;
                default:
                    break;
            }
        }
        return friendsAllData;
    }

    #endregion


    #region UserCoinDetail

    public static event Action<bool> OnUserCoinDetailFetched;


    #endregion UserCoinDetail

    #endregion
}
