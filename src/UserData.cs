/*
 * These plain data classes are mapped by the AWS SDK's DynamoDB object-persistence model to and
 * from table items. The DynamoDBTable attribute names the table, DynamoDBHashKey and
 * DynamoDBRangeKey mark the parts of the primary key, and DynamoDBProperty marks stored
 * attributes. Every class has a parameterless constructor, because the context creates an instance
 * that way before filling it from a loaded item. Classes with only a hash key hold at most one
 * item per key value. Classes that also have a range key hold one item per pair of values.
 * LevelUpdateData has no table attribute and is only an in-memory holder of update settings.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using System;
using System.Security;
using System.Security.Cryptography;

/// <summary>
/// One item per user and level: Unique_Id partitions the rows and LevelNo tells them apart, so
/// saving a second object with the same pair writes to the same item instead of adding one.
/// </summary>
[DynamoDBTable("fb_leveldata")]
public class LevelData
{
    /// <summary>
    /// Partition key. It must be set before a save, because DynamoDB rejects an item that lacks its
    /// key attributes.
    /// </summary>
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    /// <summary>
    /// Sort key stored as a DynamoDB number, so a query on one Unique_Id returns levels in numeric
    /// order (2 before 10), not text order.
    /// </summary>
    [DynamoDBRangeKey]
    public int LevelNo { get; set; }

    /// <summary>
    /// Stars and score start at 0 in the constructor, so a level saved before it is played stores
    /// zeros rather than missing attributes.
    /// </summary>
    [DynamoDBProperty]
    public int LevelStar { get; set; }

    [DynamoDBProperty]
    public int LevelScore { get; set; }

    [DynamoDBProperty]
    public string LevelType { get; set; }

    [DynamoDBProperty]
    public int RemainingMoves { get; set; }

    [DynamoDBProperty]
    public string StartTime { get; set; }

    [DynamoDBProperty]
    public string CompTime { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    /// <summary>
    /// Held as text and defaulted to "0" rather than null, unlike the numeric counters around it.
    /// </summary>
    [DynamoDBProperty]
    public string RemainingObjectives { get; set; }

    [DynamoDBProperty]
    public int StartSession { get; set; }

    [DynamoDBProperty]
    public int EndSession { get; set; }

    [DynamoDBProperty]
    public int TotalSpentCoin { get; set; }

    [DynamoDBProperty]
    public int BoostPowerUsed { get; set; }

    [DynamoDBProperty]
    public int InGamePowerUsed { get; set; }

    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }

    [DynamoDBProperty]
    public int MaxRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalLevelRetry { get; set; }

    [DynamoDBProperty]
    public string ObjectiveType { get; set; }

    /// <summary>
    /// The power columns are strings, and the constructor defaults each of them to "0_0". Code that
    /// writes them should keep that shape so readers that split on the underscore still work.
    /// </summary>
    [DynamoDBProperty]
    public string HammerPower { get; set; }

    [DynamoDBProperty]
    public string HorizontalStripe { get; set; }

    [DynamoDBProperty]
    public string ShufflePower { get; set; }

    [DynamoDBProperty]
    public string VerticleStripe { get; set; }

    [DynamoDBProperty]
    public string SwapPower { get; set; }

    [DynamoDBProperty]
    public string MovesPlusPower { get; set; }

    [DynamoDBProperty]
    public string RainbowPower { get; set; }

    [DynamoDBProperty]
    public string BombPower { get; set; }

    [DynamoDBProperty]
    public int LifeRefillCoins { get; set; }

    /// <summary>
    /// Defaults to -1 while the other counters default to 0, so a stored -1 shows the constructor
    /// value was never replaced.
    /// </summary>
    [DynamoDBProperty]
    public int LevelSequence { get; set; }

    [DynamoDBProperty]
    public int TotalCoins { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public int PurchaseCount { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public int DifficultyBy { get; set; }

    /// <summary>
    /// The Percentage* values are floats that start at 0.0. Nothing in this class computes them;
    /// they are stored as they are assigned.
    /// </summary>
    [DynamoDBProperty]
    public float PercentageScore { get; set; }
    [DynamoDBProperty]
    public float PercentageMoves { get; set; }
    [DynamoDBProperty]
    public float PercentageTime { get; set; }
    [DynamoDBProperty]
    public float PercentageObjectives { get; set; }
    [DynamoDBProperty]
    public float PercentageRetries { get; set; }
    [DynamoDBProperty]
    public float PercentageLevelType { get; set; }
    [DynamoDBProperty]
    public float PercentageAverage { get; set; }
    [DynamoDBProperty]
    public float PercentageTotalLevelAvg { get; set; }

    [DynamoDBProperty]
    public int FreeCoins { get; set; }
    [DynamoDBProperty]
    public int FreePowers { get; set; }
    [DynamoDBProperty]
    public int FreeRescue { get; set; }

    /// <summary>
    /// Ad and trophy values are ints defaulted to 0, so an unset flag reads as 0 after a round
    /// trip.
    /// </summary>
    [DynamoDBProperty]
    public int TotalAdSeen { get; set; }
    [DynamoDBProperty]
    public int TrophyEnabled { get; set; }
    [DynamoDBProperty]
    public int TrophyStatus { get; set; }

    /// <summary>
    /// These three properties have no DynamoDB attribute. The context still maps public properties
    /// by default unless they are marked DynamoDBIgnore, so they are stored like the rest.
    /// EpisodeNumber keeps its type default of 0 because the constructor does not set it.
    /// </summary>
    public int EpisodeNumber { get; set; }
    public int status { get; set; }
	public string Theme { get; set; }

    /// <summary>
    /// Gives every stored value a non-null starting value, so a freshly created level item has
    /// every attribute present. When an item is loaded, this constructor runs first and then the
    /// item's attributes overwrite the defaults. Attributes absent from an older item therefore
    /// keep these values: for example, Theme stays "Default" and UserType stays "NA".
    /// </summary>
    public LevelData()
    {

        status = 1;
        LevelStar = 0;
        LevelScore = 0;
        LevelType = "M";
        RemainingMoves = 0;
        RemainingObjectives = "0";
        ObjectiveType = "Regular";
        TotalCoins = 0;
        LevelSequence = -1;
        LifeRefillCoins = 0;
        TotalLevelRetry = 0;
        HammerPower = "0_0";
        ShufflePower = "0_0";
        HorizontalStripe = "0_0";
        VerticleStripe = "0_0";
        SwapPower = "0_0";
        MovesPlusPower = "0_0";
        RainbowPower = "0_0";
        BombPower = "0_0";
        TotalSpentCoin = 0;
        BoostPowerUsed = 0;
        InGamePowerUsed = 0;
        TotalRescueCount = 0;
        TotalMultiRescueCount = 0;
        MaxRescueCount = 0;
        StartSession = 0;
        EndSession = 0;
        StartTime = "0";
        CompTime = "0";
        UpdatedDateTime = "0";
        UserType = "NA";
        PurchaseCount = 0;
        ShopOpenCount = 0;
        DifficultyBy = 0;
        PercentageScore = 0.0f;
        PercentageMoves = 0.0f;
        PercentageTime = 0.0f;
        PercentageObjectives = 0.0f;
        PercentageRetries = 0.0f;
        PercentageLevelType = 0.0f;
        PercentageAverage = 0.0f;
        PercentageTotalLevelAvg = 0.0f;
        FreeCoins = 0;
        FreePowers = 0;
        FreeRescue = 0;
        TotalAdSeen = 0;
        TrophyEnabled = 0;
        TrophyStatus = 0;
        Theme = "Default";
    }
}

/// <summary>
/// The profile table is keyed by Unique_Id alone, so each user has at most one profile item, and
/// saving again for the same id updates that item.
/// </summary>
[DynamoDBTable("fb_userprofile")]
public class UsersProfileData
{
    #region DynamoDB_Fields

    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int Coin { get; set; }

    [DynamoDBProperty]
    public int FreeCoin { get; set; }

    [DynamoDBProperty]
    public int PurchasedCoin { get; set; }

    [DynamoDBProperty]
    public int SpentCoin { get; set; }

    [DynamoDBProperty]
    public string SellType { get; set; }
    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    [DynamoDBProperty]
    public string HammerPower { get; set; }

    [DynamoDBProperty]
    public string ShufflePower { get; set; }

    [DynamoDBProperty]
    public string VerticleStripe { get; set; }

    [DynamoDBProperty]
    public string HorizontalStripe { get; set; }

    [DynamoDBProperty]
    public string RainbowPower { get; set; }

    [DynamoDBProperty]
    public string BombPower { get; set; }

    [DynamoDBProperty]
    public string MovesPlusPower { get; set; }

    [DynamoDBProperty]
    public string FirstPlayingDay { get; set; }

    /// <summary>
    /// The properties from here on are grouped in regions that were added over time. Each one is
    /// still a separate mapped attribute, and older items may not carry it, in which case it loads
    /// as null or 0.
    /// </summary>
    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }
    #region NewFields_2019

    [DynamoDBProperty]
    public string UserName { get; set; }
    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public string PushWooshId { get; set; }

    [DynamoDBProperty]
    public int TotalInAppCount { get; set; }
    #endregion NewFields_2019

    #region NewFields_2020
    [DynamoDBProperty]
    public string Version { get; set; }

    [DynamoDBProperty]
    public string PlatForm { get; set; }

    [DynamoDBProperty]
    public string EmailId { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public string LastPlayedDate { get; set; }

    [DynamoDBProperty]
    public string DeviceInfo { get; set; }
    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }
    #endregion NewFields_2020

    #region NewFields_2021

    [DynamoDBProperty]
    public string XmlName { get; set; }

    [DynamoDBProperty]
    public int CoinsToAdd { get; set; }
    #endregion NewFields_2021

    #region NewFields_2022
    [DynamoDBProperty]
    public string LanguageCode { get; set; }

    [DynamoDBProperty]
    public string InstalledGames { get; set; }
    #endregion NewFields_2022


    #region NewFields_2024 October
    /// <summary>
    /// The ad, offer and spending values mix ints, floats and strings. TotalPlayingTime is text
    /// while TotalPlayingDays is a float, so each needs its own parsing wherever the two are
    /// combined.
    /// </summary>
    [DynamoDBProperty]
    public int ShowAds { get; set; }

    [DynamoDBProperty]
    public int IsAdEnabledFromServer { get; set; }

    [DynamoDBProperty]
    public int UserOfferId { get; set; }

    [DynamoDBProperty]
    public string UserOfferStartDate { get; set; }

    [DynamoDBProperty]
    public string TotalPlayingTime { get; set; }

    [DynamoDBProperty]
    public float TotalSpentAmount { get; set; }

    [DynamoDBProperty]
    public float TotalPlayingDays { get; set; }

    [DynamoDBProperty]
    public int ActivePlayingDays { get; set; }

    [DynamoDBProperty]
    public float MaxSessionPerDay { get; set; }

    [DynamoDBProperty]
    public int DeviceRam { get; set; }

    [DynamoDBProperty]
    public string DeviceModel { get; set; }
    #endregion NewFields_2024

    #region NewFields_2025 March
    [DynamoDBProperty]
    public string DeviceOS { get; set; }

    [DynamoDBProperty]
    public string OneSignalUserId { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
    #endregion NewFields_2025

    #region 2025 April
    [DynamoDBProperty]
    public string NextLevelWithDifficulty { get; set; }

    [DynamoDBProperty]
    public float GameLoadingTime { get; set; }

    [DynamoDBProperty]
    public string FBGender { get; set; }

    [DynamoDBProperty]
    public string FBAge_Range { get; set; }

    [DynamoDBProperty]
    public string IpAddress { get; set; }

    [DynamoDBProperty]
    public string CountryCode { get; set; }

    [DynamoDBProperty]
    public string FBEmailId { get; set; }

    [DynamoDBProperty]
    public string InstalledVersion { get; set; }

    [DynamoDBProperty]
    public int NewUser { get; set; }

    [DynamoDBProperty]
    public int TotalAdsShown { get; set; }

    [DynamoDBProperty]
    public float AvgAdsPerSession { get; set; }

    [DynamoDBProperty]
    public int Gift_Tournament { get; set; }

    /// <summary>
    /// The genuine and license fields are stored as strings, not as bools or ints, and are passed
    /// through unchanged.
    /// </summary>
    [DynamoDBProperty]
    public string IsGenuineCheckAvailable { get; set; }

    [DynamoDBProperty]
    public string IsGenuine { get; set; }

    [DynamoDBProperty]
    public string LicenseStatusCode { get; set; }

    [DynamoDBProperty]
    public string LicenseErrorCode { get; set; }
    #endregion 2025 April
    #endregion DynamoDB_Fields

    /// <summary>
    /// Used by the context when loading. It leaves every member at its type default: strings null
    /// and numbers 0.
    /// </summary>
    public UsersProfileData() { }
    /// <summary>
    /// Fills only the core account fields and leaves all other properties null or 0. For example,
    /// new UsersProfileData(id, 1, 100, fbId, day, 0) sets Coin to 100 from the gold argument,
    /// FreeCoin, PurchasedCoin and SpentCoin to 0, SellType to "0" and UserType to "N".
    /// </summary>
    public UsersProfileData(string uniqueId, int lastUnlockedLevel, int gold, string fbId, string firstplayingtime, int shopOpenCount, int freeCoin = 0,
        int purchaseCoin = 0, int spentCoin = 0, string sellType = "0", string userType = "N")
    {
        Unique_Id = uniqueId;
        LastUnlockedLevel = lastUnlockedLevel;
        Coin = gold;
        FreeCoin = freeCoin;
        PurchasedCoin = purchaseCoin;
        SpentCoin = spentCoin;
        SellType = sellType;
        UserType = userType;
        FB_Id = fbId;
        FirstPlayingDay = firstplayingtime;
        ShopOpenCount = shopOpenCount;
    }
}

/// <summary>
/// Keyed by Order_Id alone, so each order id maps to one item. Unique_Id is an ordinary attribute
/// here, so key lookups go by order and not by user.
/// </summary>
[DynamoDBTable("fb_purchasedetails")]
public class UserPurchaseDetails
{
    #region Properties

    [DynamoDBHashKey]
    public String Order_Id { get; set; }

    [DynamoDBProperty]
    public String Unique_Id { get; set; }

    /// <summary>
    /// Price and Baseprice are stored as text exactly as supplied. Any arithmetic on them needs
    /// parsing with the matching currency code in mind.
    /// </summary>
    [DynamoDBProperty]
    public String price { get; set; }

    [DynamoDBProperty]
    public String CurrancyCode { get; set; }

    [DynamoDBProperty]
    public String PurchaseDate { get; set; }

    [DynamoDBProperty]
    public int PurchasedCoins { get; set; }

    [DynamoDBProperty]
    public String InAppType { get; set; }

    [DynamoDBProperty]
    public String Plateform { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    /// <summary>
    /// ProcessComplete and Verified are ints, so 0 and any other number are the only states this
    /// class can tell apart without more rules.
    /// </summary>
    [DynamoDBProperty]
    public int ProcessComplete { get; set; }

    [DynamoDBProperty]
    public String ProcessType { get; set; }

    [DynamoDBProperty]
    public int SessionCount { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public int Verified { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int FBLogin { get; set; }

    [DynamoDBProperty]
    public int LevelRetry { get; set; }

    [DynamoDBProperty]
    public string Baseprice { get; set; }
    [DynamoDBProperty]
    public String UpdatedDate { get; set; }
    [DynamoDBProperty]
    public String UpdatedDateTime { get; set; }
    /// <summary>
    /// sku, EventName and PurchaseToken are strings with no default. An item saved without them has
    /// no such attributes and loads them as null.
    /// </summary>
    [DynamoDBProperty]
    public string sku { get; set; }
    [DynamoDBProperty]
    public string EventName { get; set; }
    [DynamoDBProperty]
    public string PurchaseToken { get; set; }

    #endregion

    public UserPurchaseDetails() { }
}

/// <summary>
/// Not mapped to a table. It is a plain object with public fields, filled either field by field
/// through the empty constructor or all at once through the other one.
/// </summary>
public class LevelUpdateData
{
    public int levelupdateversion;
    public int id;
    public string[] xmlnames;
    public int forceupdate;
    public string googlegameversion;
    public string iosgameversion;
    public string amazongameversion;

    public LevelUpdateData() { }
    /// <summary>
    /// Assigns the fields from their matching arguments. xmlnames keeps the caller's array
    /// reference, so later changes to that array are seen through this object.
    /// </summary>
    public LevelUpdateData(int _levelupdateversion, int _id, string[] _xmlnames, string _gameversion, int _forceupdate, string _googlegameversion,
        string _iosgameversion, string _amazongameversion)
    {
        levelupdateversion = _levelupdateversion;
        id = _id;
        xmlnames = _xmlnames;
        forceupdate = _forceupdate;
        googlegameversion = _googlegameversion;
        iosgameversion = _iosgameversion;
        amazongameversion = _amazongameversion;
    }
}

/// <summary>
/// Keyed by Email_Id, so each address has at most one item and a save for the same address updates
/// that item. It uses public fields rather than properties.
/// </summary>
[DynamoDBTable("gp_useremaildata")]
public class UserEmailData
{
    #region DynamoDB_Fields

    [DynamoDBHashKey]
    public string Email_Id;

    [DynamoDBProperty]
    public string Password;

    [DynamoDBProperty]
    public string Unique_Id;

    [DynamoDBProperty]
    public int Verified;
    #endregion
    public UserEmailData() { }

    /// <summary>
    /// Sets all four stored fields directly from the arguments, in the order the caller passes
    /// them.
    /// </summary>
    public UserEmailData(string _emailId, string _password, string _uniqueId, int _verified)
    {
        Email_Id = _emailId;
        Password = _password;
        Unique_Id = _uniqueId;
        Verified = _verified;
    }
}

/// <summary>
/// Keyed by Unique_Id plus the string RegisterDate, so one user can have many support items. A
/// string sort key orders them as text, which matches time order only when dates are written in a
/// fixed-width, most-significant-first format.
/// </summary>
[DynamoDBTable("fb_supportdata")]
public class SupportData
{
    #region DynamoDBFields

    [DynamoDBHashKey]
    public String Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public String RegisterDate { get; set; }

    [DynamoDBProperty]
    public string Email { get; set; }

    [DynamoDBProperty]
    public String AppVersion { get; set; }

    [DynamoDBProperty]
    public String OS { get; set; }

    [DynamoDBProperty]
    public String Platform { get; set; }

    [DynamoDBProperty]
    public String Model { get; set; }

    [DynamoDBProperty]
    public String IsPaying { get; set; }

    [DynamoDBProperty]
    public String Comment { get; set; }

    [DynamoDBProperty]
    public String AppsflyerId { get; set; }

    [DynamoDBProperty]
    public String FacebookId { get; set; }

    /// <summary>
    /// Level and coin values are strings here, unlike the int fields in the profile class, so
    /// copying from a profile requires converting them.
    /// </summary>
    [DynamoDBProperty]
    public String LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public String Coin { get; set; }

    [DynamoDBProperty]
    public String PurchasedCoin { get; set; }

    [DynamoDBProperty]
    public String SpentCoin { get; set; }

    [DynamoDBProperty]
    public String FreeCoin { get; set; }

    [DynamoDBProperty]
    public string UserName { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public string QueryType { get; set; }

    [DynamoDBProperty]
    public String UpdatedDate { get; set; }

    [DynamoDBProperty]
    public String UpdatedDateTime { get; set; }
    #endregion

    public SupportData() { }

}

/// <summary>
/// Same key layout and most of the same attributes as SupportData, without Email and QueryType.
/// Each feedback entry for a user needs a distinct RegisterDate, or it updates the earlier item.
/// </summary>
[DynamoDBTable("fb_feedbackdata")]
public class FeedbackData
{
    #region DynamoDBFields

    [DynamoDBHashKey]
    public String Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public String RegisterDate { get; set; }

    [DynamoDBProperty]
    public String AppVersion { get; set; }

    [DynamoDBProperty]
    public String OS { get; set; }

    [DynamoDBProperty]
    public String Platform { get; set; }

    [DynamoDBProperty]
    public String Model { get; set; }

    [DynamoDBProperty]
    public String IsPaying { get; set; }

    [DynamoDBProperty]
    public String Comment { get; set; }

    [DynamoDBProperty]
    public String AppsflyerId { get; set; }

    [DynamoDBProperty]
    public String FacebookId { get; set; }

    [DynamoDBProperty]
    public String LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public String Coin { get; set; }

    [DynamoDBProperty]
    public String PurchasedCoin { get; set; }

    [DynamoDBProperty]
    public String SpentCoin { get; set; }

    [DynamoDBProperty]
    public String FreeCoin { get; set; }

    [DynamoDBProperty]
    public string UserName { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public String UpdatedDate { get; set; }

    [DynamoDBProperty]
    public String UpdatedDateTime { get; set; }
    #endregion

    public FeedbackData() { }

}

/// <summary>
/// Keyed by AppVersion and Platform together, so each version and platform pair holds one
/// TotalLevels value.
/// </summary>
[DynamoDBTable("fb_episodeupdate")]
public class EpisodeUpdateData
{
    #region DynamoDB_Fields

    [DynamoDBHashKey]
    public string AppVersion;

    [DynamoDBRangeKey]
    public string Platform;

    [DynamoDBProperty]
    public int TotalLevels;
    #endregion
    public EpisodeUpdateData() { }
}
#region SharingCoin_2024 August

/// <summary>
/// Keyed by Unique_Id with SharingDate as the sort key, so a user gets one item per sharing date,
/// and saving twice with the same date updates that item.
/// </summary>
[DynamoDBTable("gp_sharing_data")]
public class SharingUserData
{
    #region DynamoDB_Fields

    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBProperty]
    public int LastUnlockedLevel;

    [DynamoDBProperty]
    public int PlayingDay;

    [DynamoDBProperty]
    public int IsPaying;

    [DynamoDBProperty]
    public int RewardGiven;

    [DynamoDBProperty]
    public int TotalPlayingFriends;

    [DynamoDBProperty]
    public string Platform;

    [DynamoDBProperty]
    public string DeviceInfo;

    [DynamoDBProperty]
    public string AppVersion;

    [DynamoDBProperty]
    public string SharingFrom;

    [DynamoDBProperty]
    public string SharingTo;

    [DynamoDBProperty]
    public int ShareDone;

    [DynamoDBProperty]
    public string AdvertisingId;

    /// <summary>
    /// The sort key is declared among the other fields. Its place in the class has no effect,
    /// because only the attribute marks it as the key.
    /// </summary>
    [DynamoDBRangeKey]
    public string SharingDate;

    [DynamoDBProperty]
    public string UpdatedDate;

    [DynamoDBProperty]
    public string UpdatedDateTime;

    #endregion
    public SharingUserData() { }
}

#endregion SharingCoin

#region NewFeatures_2024

/// <summary>
/// Keyed by Unique_Id plus the numeric TotalShopOpenCount, so each shop opening gets its own item
/// only if the count differs from earlier saves. Reusing a count updates the earlier item.
/// </summary>
[DynamoDBTable("fb_shop_details")]
public class UserShopDetails
{
    #region DynamoDB_Fields

    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBRangeKey]
    public int TotalShopOpenCount;

    /// <summary>
    /// SpentTime is a float and ClickedInApp a string, both stored as given. Nothing here sets
    /// defaults, so an unset SpentTime saves as 0 and an unset ClickedInApp is left out of the
    /// item.
    /// </summary>
    [DynamoDBProperty]
    public float SpentTime;

    [DynamoDBProperty]
    public string ClickedInApp;

    [DynamoDBProperty]
    public int IsPaying;

    [DynamoDBProperty]
    public int TotalInApp;

    [DynamoDBProperty]
    public string OpenFrom;

    [DynamoDBProperty]
    public int OpenBeforePurchase;

    [DynamoDBProperty]
    public int LastUnlockedLevel;

    [DynamoDBProperty]
    public string OpenDate;

    [DynamoDBProperty]
    public string ScreenName;

    [DynamoDBProperty]
    public string UpdatedDate;

    [DynamoDBProperty]
    public string UpdatedDateTime;

    #endregion DynamoDB_Fields
    /// <summary>
    /// Parameterless constructor that the context needs to load items. All fields start at their
    /// type defaults.
    /// </summary>
    public UserShopDetails() { }
}
#endregion
