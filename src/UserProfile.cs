/*
 * Holds the app-wide user profile as a Unity singleton, with XML document fields, their local file
 * names, and static level and purchase lists shared by the class's other parts. Awake runs the
 * startup sequence: it resets some PlayerPrefs, switches off external services in creator mode,
 * keeps the first instance, works out episode counts, parses the data files, reads config values,
 * starts spot ads, schedules the playing-days prefs and selects level sequence 1. CreateXMl copies
 * a bundled XML into persistent storage and returns the reloaded copy.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class UserProfile : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later UserProfile destroys its own GameObject, so this
    /// always points at the surviving instance.
    /// </summary>
    public static UserProfile instance;

    public XDocument xdoc_userData;         //Total XML Document
    public XDocument xdoc_levelData;        //Total XML Document
    public XDocument Theme_xdoc_levelData;  //Total XML Document
    public XDocument SpecialEvent_xdoc_levelData;  //Total XML Document
    public XDocument xdoc_purchaseDetails;  //Total XML Document
    public XDocument xdoc_sessionDetails;
    public XDocument xdoc_QuestDetails;
    public XDocument xdoc_SpotAd;

    //Local XML Name
    private string level_XML_Name = "LevelData.xml";              //Local XML name
    private string Theme_level_XML_Name = "Theme_LevelData.xml";  //Local XML name
    private string SpecialEvent_level_XML_Name = "SpecialEvent_LevelData.xml";  //Local XML name
    public string userData_XML_Name = "UserData.xml";             //Local XML name
    /// <summary>
    /// Holds the same file name as userData_XML_Name, so both refer to the one file.
    /// </summary>
    public string PowerDetails_XML_Name = "UserData.xml";  //Local XML name
    private string purchaseDetails_XML_Name = "PurchaseDetails.xml";  //Local XML name
    private string session_XML_Name = "SessionDetails.xml";  //Local XML name
    private string quest_XML_Name = "QuestDetails.xml";  //Local XML name
    private string spotAd_XML_Name = "SpotAdData.xml";  //Local XML name


	 #region Variables
    public int UnlockTemporaryLevelCount = 0;
    [HideInInspector] public List<EpisodeLevels> AllEpisodeLastLevelDetails;
  
	public int TotalEpisodes = 0;
	public int TotalUpdatedEpisodes = 0;
	public int RuntimeEpisodes = 0;
    public int PredefinedEpisodes;
	public string AppVersion = string.Empty;
    public string PlatForm = string.Empty;

	public RewardImagesScriptable rewardimageslist;
    public LevelSequenceManager levelSequenceScriptable;
    public ObjectUnlockMnager ObjUnlockDetails;
    public LevelSequenceDetails levelSequenceDetails;
 

    #region DataBase
    private List<PowerData> _PowerDetails = new List<PowerData>();
    private int totalRequests = 0;			//Auto Assigned
    private int requestCounter = 0;			//Auto Assigned
    [HideInInspector] public bool isDeductCoinInInApp = false;
	[HideInInspector] public SkuData purchasedSkuData;
    

    #endregion
    
    #region Helper
	public float speed = 1;
	[HideInInspector] public string DeviceInfo = string.Empty;
	public string RateUsURL;
	[HideInInspector] public string PayingUserType = "Normal";
	[HideInInspector] public string OtherInstalledGames = "NA";
    public List<Int32> HardLevelDataFromList=new List<int>();
    public UserType currentUserType = UserType.NotDefined;
    #endregion
  
    #region DailyChallenge
    bool activeDayPrefsSetManually = false;
	#endregion DailyChallenge
    #region Update_Screen
    [HideInInspector] public bool doShowUpdateScreen = false;
    #endregion
	#region BalloonParadiseOffer
    [HideInInspector] public bool HasPurchasedPowerBundle = false;
	#endregion
 
#region Loading
    [HideInInspector] public float GameLoadingTime = 0;
    #endregion

    public bool isGiftAnimFromRescue;
    public bool isGiftAnimFromLifeRefill;
    public bool isGiftAnimFromBoost;
    public bool iswatchedVideoFromBoost;
    public int watchedVideoRewardID;

    /// <summary>
    /// Static, so these lists and last-unlocked values are shared by the class rather than tied to
    /// the surviving instance.
    /// </summary>
    private static List<LevelData> _levelDetails;
    private static List<UserPurchaseDetails> _PurchaseDetails;
    private static List<LevelData> _ThemelevelDetails;
    private static List<LevelData> _SpecialEventLevelDetails;
    private static List<OtherGamesBanner> _SpotAdPriorityList;
    private static int _lastUnlokedLevel;
    private static int _Theme_lastUnlokedLevel;
    private static int _SpecialEvent_LastUnlokedLevel;
    #endregion
    public static string CurrentSpecialEvent
    {
        get
        {
            return _currentSpecialEvent;
        }
    }
    /// <summary>
    /// The getter returns false whatever _currentSpecialEvent holds.
    /// </summary>
    public static bool SpecialEventAvailable
    {
        get
        {
            return false;
        }
    }
    public static bool isRuntimeEpisode
    {
        get
        {
            return _isRuntimeEpisode;
        }
    }
    /// <summary>
    /// The only writer of _isRuntimeEpisode shown here; isRuntimeEpisode reads it.
    /// </summary>
    public static void SetisRuntimeEpisode(bool status)
    {
        _isRuntimeEpisode = status;
    }
    #region UnityFunctions
    void Awake()
    {
        currentUserType = UserType.NotDefined;
        // These PlayerPrefs resets run before the duplicate check, so a duplicate that is about to
        // be destroyed still writes them.
        PlayerPrefs.SetInt("FBLoginScreenValue", 0);
        PlayerPrefs.SetInt("ClickedBalloonParadiseLifeController",0);
        OtherInstalledGames = "NA";

        // Creator mode turns off sync and every analytics and social service flag before anything
        // below can read them.
        if (GamePlayUI.withCreator)
        {
            Constants.AWSSync = false;
            Constants.isFacebookAvaiable = false;
            Constants.isOneSignalEnable = false;
            Constants.isFirebaseEnable = false;
            Constants.isFlurryEnable = false;
            Constants.isGameAnalyticsEnable = false;
            Constants.isGoogleAnalyticsEnable = false;
            Constants.isAppFlyerEnable = false;
        }
        
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        TotalEpisodes = 1;
        // Integer division drops any remainder: 105 total levels with 20 per episode gives 5
        // predefined episodes, not 6.
        PredefinedEpisodes = UserProfile.TotalLevels / UserProfile.EpisodeTotalLevels;
        // The current uniqueId is the fallback, so it stays unchanged when no stored id exists.
        uniqueId = PlayerPrefs.GetString("UserUniqueId", uniqueId);

        // Data files are parsed before the config values below are read, and before
        // SetLevelSequence runs.
        ParseDataFiles(); // Parse all XML files
        AppVersion = KeyManager.Instance.GetFieldValue_string("Version", "1.2.1");
        PlatForm = KeyManager.Instance.GetFieldValue_string("Platform", "Google");

        RateUsURL = KeyManager.Instance.GetFieldValue_string("RateUsURL_google", "market://details?id=com.lannolin.tap.blast.match3.puzzle");

        // With sync off, coins can be spent directly.
        if (!Constants.AWSSync)
        {
            allowToUseCoinDirectly = true;
        }

        PlayerPrefs.SetInt("StoryStep1Completed", 1);
        PlayerPrefs.SetInt("ShopScreenType", 0);
       
        SpotAdsManager.Instance.init();

        // Invoke finds the method by its string name after 2 seconds, so renaming
        // SetPlayingDaysPrefs breaks this call at runtime with no compile error.
        Invoke("SetPlayingDaysPrefs", 2);
        
        SetLevelSequence(1);
       
        // List.Find returns null when no entry has sequenceId 1, leaving levelSequenceDetails
        // null.
        levelSequenceDetails = levelSequenceScriptable.lst_LevelSequenceDetails.Find(o => o.sequenceId == 1);

        SpawnLanguageButtonForDebugBuild();
    }
    public void SpawnLanguageButtonForDebugBuild()
    {
        if (Debug.isDebugBuild)
        {
            // Runs only in debug builds; setting the name removes the "(Clone)" suffix Unity adds
            // on Instantiate.
            GameObject go = Instantiate((GameObject)Resources.Load("LanguageChangeHandler"));
            go.name = "LanguageChangeHandler";
        }
    }
    #endregion

    /// <summary>
    /// The incoming xdoc value is never read. The bundled XML at resourcePath is parsed, saved
    /// under xmlName, then parsed again from the persistent location, so callers get the saved
    /// copy.
    /// </summary>
    public XDocument CreateXMl(XDocument xdoc, string xmlName, string resourcePath)
    {
        xdoc = XMLParser.ParseXML(resourcePath, XMLParser.FileLocation.ApplicationResource);
        XMLParser.SaveXML(xdoc, xmlName);
        xdoc = null;
        xdoc = XMLParser.ParseXML(xmlName, XMLParser.FileLocation.PersistantResource, true);

        return xdoc;
    }
    /// <summary>
    /// Deletes five PlayerPrefs keys; despite the name, nothing is parsed here.
    /// </summary>
    public void FBParseDataFiles()
    {
        PlayerPrefs.DeleteKey("LevelData");
        PlayerPrefs.DeleteKey("UserData");
        PlayerPrefs.DeleteKey("PurchaseDetails");
        PlayerPrefs.DeleteKey("Theme_LevelData");
        PlayerPrefs.DeleteKey("SessionDetails");
    }
    /// <summary>
    /// Static event: it outlives any instance, so subscribers must unsubscribe themselves.
    /// </summary>
    public static event Action <int, float> OnCoinUpdated;
    #region DataBase
    /// <summary>
    /// Starts as NotDefined until a request stage is recorded.
    /// </summary>
    private DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;
    #endregion
}
