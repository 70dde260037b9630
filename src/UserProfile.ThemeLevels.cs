/*
 * Turns stored XML into in-memory lists for this profile. Level elements for one theme, or for the
 * current special event, become LevelData records sorted by LevelNo, and the highest level number,
 * capped at the special event limit, is passed on as the last unlocked level. Spot ad entries are
 * kept in step between the xdoc_SpotAd document and _SpotAdPriorityList: each edit changes the
 * list, rebuilds every Games node from it and saves the file. Helpers pick an event completion
 * time from either server time or a saved PlayerPrefs value, and collect unlocked power ids from
 * PlayerPrefs flags.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Text;
using Facebook.Unity;

public partial class UserProfile : MonoBehaviour
{
#region Public Variables

    /// <summary>
    /// Theme value that GetSpecialEventLevelDetails matches against each level's Theme attribute,
    /// and the theme it passes when no level matches.
    /// </summary>
    private static string _currentSpecialEvent = "Easter2018";
    public static bool SpecialEventDecorAvailable=false;
    private static bool _isRuntimeEpisode=false;
	public static bool isGetUserAgeFromPopup = false;
	public static int EpisodeTotalLevels = 30;
	public static string uniqueId = string.Empty;

	public static int Me_Age = 0;

	public static bool allowToUseCoinDirectly = false;

	public static string LevelName = "1";
	public static string editorLevelType = string.Empty;
	public static DateTime firstPlayingDay = DateTime.UtcNow;
	public static bool fromTop = false;
	public static float DefaultThresoldTime = 10f;
	public static string UserEmailId = "NA";
	public static int UserPasswordMinLength = 4;
	public static string previousFacebookId = "1";
	[HideInInspector]
	public static string UserName = "Guest User";

    #endregion

#region Private Varibales
    private static List<SessionData> _sessionDetails = new List<SessionData>();
	private static List<QuestData> _questDetails = new List<QuestData>();
	private static int _CurrentLevel = 1;

    private static int _TotalLevels = 1050;
    public static int TotalRuntimeLevels = 0;
    /// <summary>
    /// Backing value for the cap on the last unlocked level. Both level loaders read the cap
    /// through TotalSpecialEventLevles.
    /// </summary>
    private static int _TotalSpecialEventLevles = 30;
	public static int UnlockLevelForTheme=10;
	/// <summary>
	/// Starts at zero. Any change to the balance happens outside this file.
	/// </summary>
	private static int _CoinBalance = 0;
#endregion
#region Enum

	public enum UserType{
		Poor,
		Average,
		Good,
		Expert,
        NotDefined
	}
	public enum XmlToSave{
		UserXml=1,
		LevelXml=2,
		UserAndLevelXml=3,
		AllXml=4
	}
	/// <summary>
	/// Values of LevelData.status. Every level record is written with status 1, so Success is 1.
	/// </summary>
	public enum LevelStatus{
		Success=1
	}

#endregion

#region Methods
 
    /// <summary>
    /// Rebuilds _ThemelevelDetails from Theme_xdoc_levelData for one theme. It then sets the
    /// theme's last unlocked level, so the list must hold at least one level with a nonzero
    /// LevelNo, or the Max call below throws InvalidOperationException.
    /// </summary>
    public void GetThemeLevelDetails(string Theme)
    {
        _ThemelevelDetails = new List<LevelData>();
        List<XElement> LevelDetails = new List<XElement>();
        // This counts level elements anywhere in the document. If there are none, LevelDetails
        // stays an empty list and no query by theme is run.
        if (Theme_xdoc_levelData.Root.Descendants("level").ToList().Count > 0)
        {
            // Elements reads only the direct children of the root. Each of them must carry a Theme
            // attribute, because Attribute returns null and .Value would then throw.
            LevelDetails = Theme_xdoc_levelData.Root.Elements("level").Where(e => e.Attribute("Theme").Value == Theme).ToList();
        }

        if (LevelDetails != null)
		{
			// When no level exists for the theme, a default node for level 1 is created. The
			// foreach below still walks the list already fetched.
			if(LevelDetails.Count <= 0 ){
                CreatenodeWithDefaultValue(1,Theme);
			}
		}

        foreach (XElement Levels in LevelDetails)
        {
            // An unparsable or missing number becomes 0, and records with LevelNo 0 are skipped.
            int levelNo = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelNo").Value, 0);
            if (levelNo != 0)
            {
                // Integer attributes go through TryParseInt and percentage attributes through
                // TryParseFloat, with 0 as the fallback. String attributes are copied as they are.
                // Every attribute named here must exist on the element, or .Value throws
                // NullReferenceException.
                LevelData _LevelData = new LevelData
                {
                    EpisodeNumber = GetEpisodeNumberFromLevelNumber(levelNo, Theme),
                    Unique_Id = Levels.Attribute("Unique_Id").Value,
                    FB_Id = Levels.Attribute("FB_Id").Value,
                    CompTime = Levels.Attribute("CompTime").Value,
                    EndSession = ExtentionMenthods.TryParseInt(Levels.Attribute("EndSession").Value, 0),
                    LevelNo = levelNo,
                    LevelScore = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelScore").Value, 0),
                    LevelStar = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelStar").Value, 0),
                    LevelType = (Levels.Attribute("LevelType").Value),
                    RemainingMoves = ExtentionMenthods.TryParseInt(Levels.Attribute("EndSession").Value, 0),
                    RemainingObjectives = (Levels.Attribute("RemainingObjectives").Value),
                    StartSession = ExtentionMenthods.TryParseInt(Levels.Attribute("StartSession").Value, 0),
                    StartTime = Levels.Attribute("StartTime").Value,
                    status = ExtentionMenthods.TryParseInt(Levels.Attribute("Status").Value, 0),
                    TotalSpentCoin = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalSpentCoin").Value, 0),
                    BoostPowerUsed = ExtentionMenthods.TryParseInt(Levels.Attribute("BoostPowerUsed").Value, 0),
                    InGamePowerUsed = ExtentionMenthods.TryParseInt(Levels.Attribute("InGamePowerUsed").Value, 0),
                    TotalRescueCount = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalRescueCount").Value, 0),
                    TotalMultiRescueCount = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalMultiRescueCount").Value, 0),
                    MaxRescueCount = ExtentionMenthods.TryParseInt(Levels.Attribute("MaxRescueCount").Value, 0),
                    TotalLevelRetry = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalLevelRetry").Value, 0),
                    ObjectiveType = Levels.Attribute("ObjectiveType").Value,
					HammerPower = Levels.Attribute("HammerPower").Value,
					ShufflePower = Levels.Attribute("ShufflePower").Value,
					SwapPower = Levels.Attribute("SwapPower").Value,
					VerticleStripe = Levels.Attribute("VerticleStripe").Value,
					HorizontalStripe = Levels.Attribute("HorizontalStripe").Value,
					RainbowPower = Levels.Attribute("RainbowPower").Value,
					BombPower = Levels.Attribute("BombPower").Value,
					MovesPlusPower = Levels.Attribute("MovesPlusPower").Value,
					LifeRefillCoins = ExtentionMenthods.TryParseInt(Levels.Attribute("LifeRefillCoins").Value, 0),
					LevelSequence = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelSequence").Value, 0),
					TotalCoins = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalCoins").Value, 0),
					UserType = Levels.Attribute("UserType").Value,
					PurchaseCount = ExtentionMenthods.TryParseInt(Levels.Attribute("PurchaseCount").Value, 0),
					ShopOpenCount = ExtentionMenthods.TryParseInt(Levels.Attribute("ShopOpenCount").Value, 0),
					DifficultyBy = ExtentionMenthods.TryParseInt(Levels.Attribute("DifficultyBy").Value, 0),
					PercentageScore = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageScore").Value, 0),
					PercentageMoves = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageMoves").Value, 0),
					PercentageTime = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageTime").Value, 0),
					PercentageObjectives = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageObjectives").Value, 0),
					PercentageRetries = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageRetries").Value, 0),
					PercentageLevelType = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageLevelType").Value, 0),
					PercentageAverage = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageAverage").Value, 0),
					PercentageTotalLevelAvg = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageTotalLevelAvg").Value, 0),
					FreeCoins = ExtentionMenthods.TryParseInt(Levels.Attribute("FreeCoins").Value, 0),
					FreePowers = ExtentionMenthods.TryParseInt(Levels.Attribute("FreePowers").Value, 0),
					FreeRescue = ExtentionMenthods.TryParseInt(Levels.Attribute("FreeRescue").Value, 0),
					TotalAdSeen = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalAdSeen").Value, 0),
					TrophyEnabled = ExtentionMenthods.TryParseInt(Levels.Attribute("TrophyEnabled").Value, 0),
					TrophyStatus = ExtentionMenthods.TryParseInt(Levels.Attribute("TrophyStatus").Value, 0),
                    Theme = Levels.Attribute("Theme").Value

                };

                _ThemelevelDetails.Add(_LevelData);
            }
        }

        // Sorting by LevelNo keeps the order of the XML out of the list consumers see. Level
        // numbers 5, 2, 9 in the file come out as 2, 5, 9.
        _ThemelevelDetails = _ThemelevelDetails.OrderBy(o => o.LevelNo).ToList();

        int lastlevel = _ThemelevelDetails.Max(o => o.LevelNo);
		// Caps the highest level at the special event limit. With a cap of 30, a max of 34 becomes
		// 30 and a max of 12 stays 12.
		lastlevel = lastlevel >= TotalSpecialEventLevles ? TotalSpecialEventLevles : lastlevel;
		
		SetThemeLastUnlokedLevel (lastlevel);


    }
	
    /// <summary>
    /// Works like GetThemeLevelDetails but fills _SpecialEventLevelDetails. The theme is fixed to
    /// _currentSpecialEvent and the level elements are read from SpecialEvent_xdoc_levelData.
    /// </summary>
    public void GetSpecialEventLevelDetails()
	{
        _SpecialEventLevelDetails = null;
        _SpecialEventLevelDetails = new List<LevelData> ();
		List<XElement> LevelDetails = new List<XElement>();
        // The guard counts level elements in Theme_xdoc_levelData, while the query inside it reads
        // SpecialEvent_xdoc_levelData.
        if (Theme_xdoc_levelData.Root.Descendants("level").ToList().Count > 0)
        {
            LevelDetails = SpecialEvent_xdoc_levelData.Root.Elements("level").Where(e => e.Attribute("Theme").Value == _currentSpecialEvent).ToList();
		}

		if(LevelDetails != null)
		{
			if(LevelDetails.Count <= 0 ){
                CreatenodeWithDefaultValue(1,_currentSpecialEvent);
			}
		}

        foreach (XElement Levels in LevelDetails)
        {
            int levelNo = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelNo").Value, 0);
            if (levelNo != 0)
            {
                // The mapping is the same as the theme loader's, attribute for attribute. Any
                // attribute added to one loader has to be added to the other to keep the records
                // alike.
                LevelData _LevelData = new LevelData
                {
                    EpisodeNumber = GetEpisodeNumberFromLevelNumber(levelNo, _currentSpecialEvent),
                    Unique_Id = Levels.Attribute("Unique_Id").Value,
                    FB_Id = Levels.Attribute("FB_Id").Value,
                    CompTime = Levels.Attribute("CompTime").Value,
                    EndSession = ExtentionMenthods.TryParseInt(Levels.Attribute("EndSession").Value, 0),
                    LevelNo = levelNo,
                    LevelScore = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelScore").Value, 0),
                    LevelStar = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelStar").Value, 0),
                    LevelType = (Levels.Attribute("LevelType").Value),
                    RemainingMoves = ExtentionMenthods.TryParseInt(Levels.Attribute("EndSession").Value, 0),
                    RemainingObjectives = (Levels.Attribute("RemainingObjectives").Value),
                    StartSession = ExtentionMenthods.TryParseInt(Levels.Attribute("StartSession").Value, 0),
                    StartTime = Levels.Attribute("StartTime").Value,
                    status = ExtentionMenthods.TryParseInt(Levels.Attribute("Status").Value, 0),
                    TotalSpentCoin = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalSpentCoin").Value, 0),
                    BoostPowerUsed = ExtentionMenthods.TryParseInt(Levels.Attribute("BoostPowerUsed").Value, 0),
                    InGamePowerUsed = ExtentionMenthods.TryParseInt(Levels.Attribute("InGamePowerUsed").Value, 0),
                    TotalRescueCount = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalRescueCount").Value, 0),
                    TotalMultiRescueCount = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalMultiRescueCount").Value, 0),
                    MaxRescueCount = ExtentionMenthods.TryParseInt(Levels.Attribute("MaxRescueCount").Value, 0),
                    TotalLevelRetry = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalLevelRetry").Value, 0),
                    ObjectiveType = Levels.Attribute("ObjectiveType").Value,
                    HammerPower = Levels.Attribute("HammerPower").Value,
                    SwapPower = Levels.Attribute("SwapPower").Value,
					VerticleStripe = Levels.Attribute("VerticleStripe").Value,
					HorizontalStripe = Levels.Attribute("HorizontalStripe").Value,
					RainbowPower = Levels.Attribute("RainbowPower").Value,
					BombPower = Levels.Attribute("BombPower").Value,
                    ShufflePower = Levels.Attribute("ShufflePower").Value,
					MovesPlusPower = Levels.Attribute("MovesPlusPower").Value,
					LifeRefillCoins = ExtentionMenthods.TryParseInt(Levels.Attribute("LifeRefillCoins").Value, 0),
					LevelSequence = ExtentionMenthods.TryParseInt(Levels.Attribute("LevelSequence").Value, 0),
					TotalCoins = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalCoins").Value, 0),
					UserType = Levels.Attribute("UserType").Value,
					PurchaseCount = ExtentionMenthods.TryParseInt(Levels.Attribute("PurchaseCount").Value, 0),
					ShopOpenCount = ExtentionMenthods.TryParseInt(Levels.Attribute("ShopOpenCount").Value, 0),
					DifficultyBy = ExtentionMenthods.TryParseInt(Levels.Attribute("DifficultyBy").Value, 0),
					PercentageScore = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageScore").Value, 0),
					PercentageMoves = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageMoves").Value, 0),
					PercentageTime = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageTime").Value, 0),
					PercentageObjectives = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageObjectives").Value, 0),
					PercentageRetries = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageRetries").Value, 0),
					PercentageLevelType = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageLevelType").Value, 0),
					PercentageAverage = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageAverage").Value, 0),
					PercentageTotalLevelAvg = ExtentionMenthods.TryParseFloat(Levels.Attribute("PercentageTotalLevelAvg").Value, 0),
					FreeCoins = ExtentionMenthods.TryParseInt(Levels.Attribute("FreeCoins").Value, 0),
					FreePowers = ExtentionMenthods.TryParseInt(Levels.Attribute("FreePowers").Value, 0),
					FreeRescue = ExtentionMenthods.TryParseInt(Levels.Attribute("FreeRescue").Value, 0),
					TotalAdSeen = ExtentionMenthods.TryParseInt(Levels.Attribute("TotalAdSeen").Value, 0),
					TrophyEnabled = ExtentionMenthods.TryParseInt(Levels.Attribute("TrophyEnabled").Value, 0),
					TrophyStatus = ExtentionMenthods.TryParseInt(Levels.Attribute("TrophyStatus").Value, 0),
                    Theme = Levels.Attribute("Theme").Value

                };

                _SpecialEventLevelDetails.Add(_LevelData);
            }
        }

        _SpecialEventLevelDetails = _SpecialEventLevelDetails.OrderBy(o => o.LevelNo).ToList();

        // Max needs at least one record, so this throws when the event has no level with a nonzero
        // LevelNo. The same cap as in the theme loader is then applied.
        int lastlevel = _SpecialEventLevelDetails.Max(o => o.LevelNo);
		lastlevel = lastlevel >= TotalSpecialEventLevles ? TotalSpecialEventLevles : lastlevel;
        
        SetSpecialEventLastUnlokedLevel(lastlevel);

    }
    /// <summary>
    /// Returns the highest LevelNo among loaded records whose Theme matches, and 1 when nothing is
    /// loaded. If records are loaded but none has this theme, FindAll yields an empty list and Max
    /// throws.
    /// </summary>
    public int GetThemeLastLevel(string Theme)
    {
        if (_ThemelevelDetails != null && _ThemelevelDetails.Count > 0)
            return _ThemelevelDetails.FindAll(o => o.Theme == Theme).Max(a => a.LevelNo);
        else
            return 1;
    }

    /// <summary>
    /// In both branches the value set first is replaced by DateTime.TryParse, which writes
    /// DateTime.MinValue when parsing fails. On the server-time branch an unparsable
    /// event_ServerCompleteTime therefore returns DateTime.MinValue.
    /// </summary>
    public DateTime GetEventCompletionTime(string event_ServerCompleteTime, string event_UnbiasedCompleteTime)
    {
        DateTime eventDateInfo = UnbiasedTime.Instance.Now().ToUniversalTime(); ;
        if (!Singleton<IpAddressManager>.Instance.isLocalTimeUsed)
        {
            eventDateInfo = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
            DateTime.TryParse(event_ServerCompleteTime, out eventDateInfo);
        }
        else
            DateTime.TryParse(PlayerPrefs.GetString(event_UnbiasedCompleteTime, Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString()), out eventDateInfo);
        return eventDateInfo;
    }


	/// <summary>
	/// Returns the unbiased clock in UTC when local time is in use, and server time otherwise.
	/// </summary>
	public DateTime GetCurrentTime()
	{
		DateTime eventDateInfo = UnbiasedTime.Instance.Now().ToUniversalTime(); ;
		if (!Singleton<IpAddressManager>.Instance.isLocalTimeUsed)
		{
			eventDateInfo = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
		}
		return eventDateInfo;
	}

    #region Spot Ad Priority List Methods

	/// <summary>
	/// Rebuilds _SpotAdPriorityList from the Games elements of xdoc_SpotAd. When offline, it also
	/// counts the images expected and loads banners from the Banners folder under
	/// persistentDataPath if that folder exists.
	/// </summary>
	public void FillSpotAdPriorityList()
	{

		_SpotAdPriorityList = null;
		_SpotAdPriorityList = new List<OtherGamesBanner>();


		List<XElement> SpotAdDetails = instance.xdoc_SpotAd.Root.Descendants("Games").ToList();

		foreach(var spotAd in SpotAdDetails)
		{
			// Entries whose ID is 0 or fails to parse are left out of the list.
			int adId = ExtentionMenthods.TryParseInt(spotAd.Attribute("ID").Value, 0);
			if(adId!=0)
			{
				OtherGamesBanner _temp_othergames = new OtherGamesBanner{
					GameName = (spotAd.Attribute("GameName").Value),
					PackageName = (spotAd.Attribute("PackageName").Value),
					IosAppId = (spotAd.Attribute("IosAppId").Value),
					IconName = (spotAd.Attribute("IconName").Value),
					BannerName = (spotAd.Attribute("BannerName").Value),
					OtherGamePriority = (spotAd.Attribute("OtherGamePriority").Value),
					ID = adId
				};

				_SpotAdPriorityList.Add(_temp_othergames);
			}
		}

		if(!isInternetAvailable())
		{
			Singleton<DataBaseManager>.Instance.numberOfImagesToDownload = 0;
			
			// Pass 0 counts icon names and pass 1 counts banner names, each a comma-separated
			// list. IconName "a,b" with BannerName "c" adds 3. An empty name still counts 1,
			// because Split returns one empty element.
			for(int everyBanner=0;everyBanner<2;everyBanner++)
			{
				foreach(var ads in SpotAdPriorityList)
				{
					if(everyBanner==0)
					{
						List<string> dir = ads.IconName.Split (',').ToList<string> ();
						Singleton<DataBaseManager>.Instance.numberOfImagesToDownload += dir.Count;
					}
					else if(everyBanner==1)
					{
						List<string> dir = ads.BannerName.Split (',').ToList<string> ();
						Singleton<DataBaseManager>.Instance.numberOfImagesToDownload += dir.Count;
					}
				
				}
			}

			// This checks the raw element count, so it passes even when every entry was skipped
			// for a zero ID.
			if(SpotAdDetails.Count>0)
			{
				DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + "Banners");
				if(dir.Exists)
				{
					Singleton<SpotAdsManager>.Instance.FillSpotAdListData ();
                    Singleton<CrossPromotionBannerManager>.Instance.LoadSpotAdSprites("Banners");
					
				}
			}

		}
	

	}

	/// <summary>
	/// Replaces the whole spot ad set with priorityList, in the given order, both in memory and in
	/// the saved XML.
	/// </summary>
	public void AddDataToSpotAdXML(List<OtherGamesBanner> priorityList)
	{
		_SpotAdPriorityList = null;
		_SpotAdPriorityList = new List<OtherGamesBanner>();

		xdoc_SpotAd.Descendants("Games").Remove();
		
		foreach(OtherGamesBanner b in priorityList)
		{
			_SpotAdPriorityList.Add (b);
			XElement _node = new XElement("Games",			                        
			                              new XAttribute("ID", string.Empty + b.ID + string.Empty),
			                              new XAttribute("GameName", b.GameName + string.Empty),
			                              new XAttribute("PackageName", b.PackageName + string.Empty),
			                              new XAttribute("IosAppId", b.IosAppId + string.Empty),
			                              new XAttribute("IconName", b.IconName + string.Empty),
			                              new XAttribute("BannerName", b.BannerName + string.Empty),
			                              new XAttribute("OtherGamePriority", b.OtherGamePriority + string.Empty)
			                              );
			xdoc_SpotAd.Root.Add(_node);
		}

		// Saves only after every node has been added, so the file holds the full new list.
		XMLParser.SaveXML(xdoc_SpotAd,spotAd_XML_Name,true);

		
	}
	/// <summary>
	/// Removes the first entry whose BannerName matches b. If none matches, FindIndex returns -1
	/// and RemoveAt throws ArgumentOutOfRangeException before the XML is touched.
	/// </summary>
	public void RemoveSpotAdData(OtherGamesBanner b)
	{
		int index = _SpotAdPriorityList.FindIndex(f => f.BannerName == b.BannerName);
		
		_SpotAdPriorityList.RemoveAt(index);
	
		// The XML is rebuilt from the in-memory list and not edited in place, so the file ends up
		// matching _SpotAdPriorityList exactly.
		xdoc_SpotAd.Descendants("Games").Remove();
		
		foreach(OtherGamesBanner c in _SpotAdPriorityList)
		{
			XElement _node = new XElement("Games",			                        
			                              new XAttribute("ID", string.Empty + c.ID + string.Empty),
			                              new XAttribute("GameName", c.GameName + string.Empty),
			                              new XAttribute("PackageName", c.PackageName + string.Empty),
			                              new XAttribute("IosAppId", c.IosAppId + string.Empty),
			                              new XAttribute("IconName", c.IconName + string.Empty),
			                              new XAttribute("BannerName", c.BannerName + string.Empty),
			                              new XAttribute("OtherGamePriority", c.OtherGamePriority + string.Empty)
			                              );
			xdoc_SpotAd.Root.Add(_node);
		}
		
		XMLParser.SaveXML(xdoc_SpotAd,spotAd_XML_Name,true);
	}

    #endregion

    /// <summary>
    /// A power counts as unlocked when PlayerPrefs holds 1 under "Power_&lt;id&gt;_Status". Id 3
    /// reads "Power_3_Status", and a missing key reads as 0. The ids come back in the order of
    /// PowerDetails.
    /// </summary>
    public List<int> GetUnlockpowerIds()
    {
        List<int> unlockPowerIds = new List<int>();
        foreach (PowerData P1 in instance.PowerDetails)
        {
            if (PlayerPrefs.GetInt("Power_" + P1._powerId.ToString() + "_Status", 0) == 1)
                unlockPowerIds.Add(P1._powerId);
        }
        return unlockPowerIds;
    }

#endregion
}

/// <summary>
/// Holds one power's id, count and description. The parameterless constructor leaves the count at 0
/// and the description null.
/// </summary>
public class PowerData
{
    public int _powerId;
    public int _powerCount;
    public string _powerDesc;

    public PowerData()
    { }

    public PowerData(int powerId, int powerCount, string powerDesc)
    {

        _powerId = powerId;
        _powerCount = powerCount;
        _powerDesc = powerDesc;
    }
}

/// <summary>
/// Serializable lets Unity store and show this type when it is a field of a serialized component.
/// </summary>
[Serializable]
public class ObjectList
{
    public Transform RewardObject;
    public List<Transform> BonusObjects;

    /// <summary>
    /// Stores the given references. The bonus list is shared with the caller, not copied.
    /// </summary>
    public ObjectList(Transform _RewardObj, List<Transform> _BonusObjs)
    {
        RewardObject = _RewardObj;
        BonusObjects = _BonusObjs;
    }
}
