/*
 * Loads a set of XML documents from persistent storage and keeps each one in its own field,
 * building any that is missing or unreadable through CreateXMl. It then runs one-time migrations,
 * each guarded by a PlayerPrefs flag, that add missing attributes with default values and save the
 * changed documents through their commit methods. ParseDataFiles must run before the other methods
 * here, because they read xdoc_sessionDetails, xdoc_purchaseDetails and the session list.
 * LoadSessionData turns Session elements into a list sorted by id, which SessionDetails exposes
 * and GetSessionData searches. LoadPurchaseDetails turns PurchasedProduct elements into records
 * and passes their coin total to SetPurchasedCoin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public partial class UserProfile : MonoBehaviour
{
    /// <summary>
    /// Each document follows the same pattern: if the file exists, parse it; if parsing gives null,
    /// treat the file as unusable and rebuild it with CreateXMl from the named DataFiles path; if
    /// the file does not exist, build it the same way. The migration regions below read the three
    /// level documents, so those must be loaded before the regions run.
    /// </summary>
    public void ParseDataFiles()
    {
        //Level Data 
        if (XMLParser.FileExists(level_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            // The third argument is passed as true for every document loaded here.
            xdoc_levelData = XMLParser.ParseXML(level_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            // A null result means the file exists but could not be turned into a document, so it
            // is replaced rather than left null for the migrations below.
            if (xdoc_levelData == null)
            {
                xdoc_levelData = CreateXMl(xdoc_levelData, level_XML_Name, "DataFiles/LevelData");
            }
        }
        else //Create XML
        {
            xdoc_levelData = CreateXMl(xdoc_levelData, level_XML_Name, "DataFiles/LevelData");

            // A level file built from scratch here gets its percentage flag set, so the first
            // migration region below is skipped for it. The other two level flags are not set, so
            // the later regions still run on a new file.
            PlayerPrefs.SetInt("DataUpdate_PercentageData", 1);
        }

        // Theme Level Data 
        if (XMLParser.FileExists(Theme_level_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            Theme_xdoc_levelData = XMLParser.ParseXML(Theme_level_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (Theme_xdoc_levelData == null)
            {
                Theme_xdoc_levelData = CreateXMl(Theme_xdoc_levelData, Theme_level_XML_Name, "DataFiles/Theme_LevelData");
            }
        }
        else //Create XML
        {
            Theme_xdoc_levelData = CreateXMl(Theme_xdoc_levelData, Theme_level_XML_Name, "DataFiles/Theme_LevelData");
        }


        // Special Event Level Data 
        if (XMLParser.FileExists(SpecialEvent_level_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            SpecialEvent_xdoc_levelData = XMLParser.ParseXML(SpecialEvent_level_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (SpecialEvent_xdoc_levelData == null)
            {
                // This call passes the same DataFiles/Theme_LevelData path as the theme document
                // above, so both are built from that one path.
                SpecialEvent_xdoc_levelData = CreateXMl(SpecialEvent_xdoc_levelData, SpecialEvent_level_XML_Name, "DataFiles/Theme_LevelData");
            }
        }
        else //Create XML
        {
            SpecialEvent_xdoc_levelData = CreateXMl(SpecialEvent_xdoc_levelData, SpecialEvent_level_XML_Name, "DataFiles/Theme_LevelData");
        }


        #region -Data Update
        // A flag value of 0, the default when the key was never written, means the migration has
        // not run on this device. The flag is set to 1 before the attributes are added, so on
        // later launches the whole region is skipped.
        if (PlayerPrefs.GetInt("DataUpdate_PercentageData", 0) == 0)
        {
            PlayerPrefs.SetInt("DataUpdate_PercentageData", 1);

            // ToList takes a copy of the direct <level> children before the loop. Attributes are
            // then added to the same elements inside the loaded document, so the commit below
            // saves them.
            var levelContents = xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in levelContents)
            {
                // Each attribute is added only when absent, so values a player already has are
                // kept. For example, a level with PercentageScore="42" keeps 42, and only its
                // missing siblings are added as "0".
                if (xlvl.Attribute("PercentageScore") == null)
                {
                    var PercentageScore = new XAttribute("PercentageScore", "0");
                    xlvl.Add(PercentageScore);
                }

                if (xlvl.Attribute("PercentageMoves") == null)
                {
                    var PercentageMoves = new XAttribute("PercentageMoves", "0");
                    xlvl.Add(PercentageMoves);
                }

                if (xlvl.Attribute("PercentageTime") == null)
                {
                    var PercentageTime = new XAttribute("PercentageTime", "0");
                    xlvl.Add(PercentageTime);
                }

                if (xlvl.Attribute("PercentageObjectives") == null)
                {
                    var PercentageObjectives = new XAttribute("PercentageObjectives", "0");
                    xlvl.Add(PercentageObjectives);
                }

                if (xlvl.Attribute("PercentageRetries") == null)
                {
                    var PercentageRetries = new XAttribute("PercentageRetries", "0");
                    xlvl.Add(PercentageRetries);
                }

                if (xlvl.Attribute("PercentageLevelType") == null)
                {
                    var PercentageLevelType = new XAttribute("PercentageLevelType", "0");
                    xlvl.Add(PercentageLevelType);
                }

                if (xlvl.Attribute("PercentageAverage") == null)
                {
                    var PercentageAverage = new XAttribute("PercentageAverage", "0");
                    xlvl.Add(PercentageAverage);
                }

                if (xlvl.Attribute("PercentageTotalLevelAvg") == null)
                {
                    var PercentageTotalLevelAvg = new XAttribute("PercentageTotalLevelAvg", "0");
                    xlvl.Add(PercentageTotalLevelAvg);
                }

            }
            // Each level document is committed right after its own loop, so each commit writes
            // only the changes to that document.
            CommitLevelDataXML();

            // The theme and special-event documents get the same eight percentage attributes as
            // the main level document. A maintainer adding a new attribute has to add it in all
            // three loops.
            var ThemeLevelData = Theme_xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in ThemeLevelData)
            {
                if (xlvl.Attribute("PercentageScore") == null)
                {
                    var PercentageScore = new XAttribute("PercentageScore", "0");
                    xlvl.Add(PercentageScore);
                }

                if (xlvl.Attribute("PercentageMoves") == null)
                {
                    var PercentageMoves = new XAttribute("PercentageMoves", "0");
                    xlvl.Add(PercentageMoves);
                }

                if (xlvl.Attribute("PercentageTime") == null)
                {
                    var PercentageTime = new XAttribute("PercentageTime", "0");
                    xlvl.Add(PercentageTime);
                }

                if (xlvl.Attribute("PercentageObjectives") == null)
                {
                    var PercentageObjectives = new XAttribute("PercentageObjectives", "0");
                    xlvl.Add(PercentageObjectives);
                }

                if (xlvl.Attribute("PercentageRetries") == null)
                {
                    var PercentageRetries = new XAttribute("PercentageRetries", "0");
                    xlvl.Add(PercentageRetries);
                }

                if (xlvl.Attribute("PercentageLevelType") == null)
                {
                    var PercentageLevelType = new XAttribute("PercentageLevelType", "0");
                    xlvl.Add(PercentageLevelType);
                }

                if (xlvl.Attribute("PercentageAverage") == null)
                {
                    var PercentageAverage = new XAttribute("PercentageAverage", "0");
                    xlvl.Add(PercentageAverage);
                }

                if (xlvl.Attribute("PercentageTotalLevelAvg") == null)
                {
                    var PercentageTotalLevelAvg = new XAttribute("PercentageTotalLevelAvg", "0");
                    xlvl.Add(PercentageTotalLevelAvg);
                }

            }
            CommitThemeLevelDataXML();


            var SpecialEventLevelData = SpecialEvent_xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in SpecialEventLevelData)
            {
                if (xlvl.Attribute("PercentageScore") == null)
                {
                    var PercentageScore = new XAttribute("PercentageScore", "0");
                    xlvl.Add(PercentageScore);
                }

                if (xlvl.Attribute("PercentageMoves") == null)
                {
                    var PercentageMoves = new XAttribute("PercentageMoves", "0");
                    xlvl.Add(PercentageMoves);
                }

                if (xlvl.Attribute("PercentageTime") == null)
                {
                    var PercentageTime = new XAttribute("PercentageTime", "0");
                    xlvl.Add(PercentageTime);
                }

                if (xlvl.Attribute("PercentageObjectives") == null)
                {
                    var PercentageObjectives = new XAttribute("PercentageObjectives", "0");
                    xlvl.Add(PercentageObjectives);
                }

                if (xlvl.Attribute("PercentageRetries") == null)
                {
                    var PercentageRetries = new XAttribute("PercentageRetries", "0");
                    xlvl.Add(PercentageRetries);
                }

                if (xlvl.Attribute("PercentageLevelType") == null)
                {
                    var PercentageLevelType = new XAttribute("PercentageLevelType", "0");
                    xlvl.Add(PercentageLevelType);
                }

                if (xlvl.Attribute("PercentageAverage") == null)
                {
                    var PercentageAverage = new XAttribute("PercentageAverage", "0");
                    xlvl.Add(PercentageAverage);
                }

                if (xlvl.Attribute("PercentageTotalLevelAvg") == null)
                {
                    var PercentageTotalLevelAvg = new XAttribute("PercentageTotalLevelAvg", "0");
                    xlvl.Add(PercentageTotalLevelAvg);
                }

            }
            CommitSpecialEventLevelDataXML();
        }
        #endregion

        #region -Data Update-2
        // This second migration has its own flag, so it runs once even on devices that already ran
        // the percentage migration. Because it only adds missing attributes, running it on a
        // freshly built file leaves any values already in that file unchanged.
        if (PlayerPrefs.GetInt("DataUpdate_FreePowerData", 0) == 0)
        {
            PlayerPrefs.SetInt("DataUpdate_FreePowerData", 1);

            var levelContents = xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in levelContents)
            {
                // FreeCoins, FreeRescue, TotalAdSeen and FreePowers all start as the string "0" on
                // levels that lack them.
                if (xlvl.Attribute("FreeCoins") == null)
                {
                    var FreeCoins = new XAttribute("FreeCoins", "0");
                    xlvl.Add(FreeCoins);
                }

                if (xlvl.Attribute("FreeRescue") == null)
                {
                    var FreeRescue = new XAttribute("FreeRescue", "0");
                    xlvl.Add(FreeRescue);
                }

                if (xlvl.Attribute("TotalAdSeen") == null)
                {
                    var TotalAdSeen = new XAttribute("TotalAdSeen", "0");
                    xlvl.Add(TotalAdSeen);
                }
                if (xlvl.Attribute("FreePowers") == null)
                {
                    var FreePowers = new XAttribute("FreePowers", "0");
                    xlvl.Add(FreePowers);
                }
            }
            // The commit is called even when no element was changed, for example when the document
            // has no <level> children.
            CommitLevelDataXML();


            var ThemeLevelData = Theme_xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in ThemeLevelData)
            {
                if (xlvl.Attribute("FreeCoins") == null)
                {
                    var FreeCoins = new XAttribute("FreeCoins", "0");
                    xlvl.Add(FreeCoins);
                }

                if (xlvl.Attribute("FreeRescue") == null)
                {
                    var FreeRescue = new XAttribute("FreeRescue", "0");
                    xlvl.Add(FreeRescue);
                }

                if (xlvl.Attribute("TotalAdSeen") == null)
                {
                    var TotalAdSeen = new XAttribute("TotalAdSeen", "0");
                    xlvl.Add(TotalAdSeen);
                }
                if (xlvl.Attribute("FreePowers") == null)
                {
                    var FreePowers = new XAttribute("FreePowers", "0");
                    xlvl.Add(FreePowers);
                }
            }
            CommitThemeLevelDataXML();


            var SpecialEventLevelData = SpecialEvent_xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in SpecialEventLevelData)
            {
                if (xlvl.Attribute("FreeCoins") == null)
                {
                    var FreeCoins = new XAttribute("FreeCoins", "0");
                    xlvl.Add(FreeCoins);
                }

                if (xlvl.Attribute("FreeRescue") == null)
                {
                    var FreeRescue = new XAttribute("FreeRescue", "0");
                    xlvl.Add(FreeRescue);
                }

                if (xlvl.Attribute("TotalAdSeen") == null)
                {
                    var TotalAdSeen = new XAttribute("TotalAdSeen", "0");
                    xlvl.Add(TotalAdSeen);
                }
                if (xlvl.Attribute("FreePowers") == null)
                {
                    var FreePowers = new XAttribute("FreePowers", "0");
                    xlvl.Add(FreePowers);
                }
            }
            CommitSpecialEventLevelDataXML();
        }
        #endregion

        #region -Data Update-3
        // This third migration adds TrophyEnabled and TrophyStatus to every level in all three
        // level documents, both defaulting to "0". It is guarded by its own flag in the same way
        // as the two regions above.
        if (PlayerPrefs.GetInt("DataUpdate_TrophyLevelData", 0) == 0)
        {
            PlayerPrefs.SetInt("DataUpdate_TrophyLevelData", 1);

            var levelContents = xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in levelContents)
            {
                if (xlvl.Attribute("TrophyEnabled") == null)
                {
                    var TrophyEnabled = new XAttribute("TrophyEnabled", "0");
                    xlvl.Add(TrophyEnabled);
                }

                if (xlvl.Attribute("TrophyStatus") == null)
                {
                    var TrophyStatus = new XAttribute("TrophyStatus", "0");
                    xlvl.Add(TrophyStatus);
                }
            }
            CommitLevelDataXML();


            var ThemeLevelData = Theme_xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in ThemeLevelData)
            {
                if (xlvl.Attribute("TrophyEnabled") == null)
                {
                    var TrophyEnabled = new XAttribute("TrophyEnabled", "0");
                    xlvl.Add(TrophyEnabled);
                }

                if (xlvl.Attribute("TrophyStatus") == null)
                {
                    var TrophyStatus = new XAttribute("TrophyStatus", "0");
                    xlvl.Add(TrophyStatus);
                }
            }
            CommitThemeLevelDataXML();


            var SpecialEventLevelData = SpecialEvent_xdoc_levelData.Root.Elements("level").ToList();

            foreach (XElement xlvl in SpecialEventLevelData)
            {
                if (xlvl.Attribute("TrophyEnabled") == null)
                {
                    var TrophyEnabled = new XAttribute("TrophyEnabled", "0");
                    xlvl.Add(TrophyEnabled);
                }

                if (xlvl.Attribute("TrophyStatus") == null)
                {
                    var TrophyStatus = new XAttribute("TrophyStatus", "0");
                    xlvl.Add(TrophyStatus);
                }
            }
            CommitSpecialEventLevelDataXML();
        }
        #endregion
        //User Data

        if (XMLParser.FileExists(userData_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            // The user, purchase, session, quest and spot-ad documents use the same
            // parse-or-rebuild pattern as the level documents. None of them is migrated except the
            // session document.
            xdoc_userData = XMLParser.ParseXML(userData_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (xdoc_userData == null)
            {

                xdoc_userData = CreateXMl(xdoc_userData, userData_XML_Name, "DataFiles/UserData");
            }
        }
        else //Create XML
        {

            // IsNewUser is set to 1 only on the branch where the user data file did not exist at
            // all. An existing file that fails to parse is rebuilt without setting this flag.
            PlayerPrefs.SetInt("IsNewUser", 1);
            xdoc_userData = CreateXMl(xdoc_userData, userData_XML_Name, "DataFiles/UserData");
        }

        //Purchase Details
        if (XMLParser.FileExists(purchaseDetails_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_purchaseDetails = XMLParser.ParseXML(purchaseDetails_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (xdoc_purchaseDetails == null)
            {

                xdoc_purchaseDetails = CreateXMl(xdoc_purchaseDetails, purchaseDetails_XML_Name, "DataFiles/PurchaseDetails");
            }
        }
        else //Create XML
        {

            xdoc_purchaseDetails = CreateXMl(xdoc_purchaseDetails, purchaseDetails_XML_Name, "DataFiles/PurchaseDetails");
        }


        //Session Details
        if (XMLParser.FileExists(session_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_sessionDetails = XMLParser.ParseXML(session_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (xdoc_sessionDetails == null)
            {

                xdoc_sessionDetails = CreateXMl(xdoc_sessionDetails, session_XML_Name, "DataFiles/SessionDetails");
            }
        }
        else //Create XML
        {

            // A session file built from scratch sets the ScreenFlow flag, so the migration further
            // down skips that file.
            xdoc_sessionDetails = CreateXMl(xdoc_sessionDetails, session_XML_Name, "DataFiles/SessionDetails");
            PlayerPrefs.SetInt("DataUpdate_ScreenFlowinSession", 1);

        }

        if (XMLParser.FileExists(quest_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_QuestDetails = XMLParser.ParseXML(quest_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (xdoc_QuestDetails == null)
            {
                xdoc_QuestDetails = CreateXMl(xdoc_QuestDetails, quest_XML_Name, "DataFiles/QuestDetails");
            }
        }
        else //Create XML
        {
            xdoc_QuestDetails = CreateXMl(xdoc_QuestDetails, quest_XML_Name, "DataFiles/QuestDetails");
        }

        // This runs after the session document is loaded on either branch above, so
        // xdoc_sessionDetails is set by this point.
        if (PlayerPrefs.GetInt("DataUpdate_ScreenFlowinSession", 0) == 0)
        {
            PlayerPrefs.SetInt("DataUpdate_ScreenFlowinSession", 1);

            // Only direct <Session> children of the root are migrated here. LoadSessionData reads
            // Session elements at any depth through Descendants.
            var sessionData = xdoc_sessionDetails.Root.Elements("Session").ToList();

            foreach (XElement xlvl in sessionData)
            {
                if (xlvl.Attribute("ScreenFlow") == null)
                {
                    // Unlike the numeric defaults above, a missing ScreenFlow is filled with the
                    // text "NA". LoadSessionData later reads that attribute from every Session
                    // element whose id is nonzero.
                    var ScreenFlow = new XAttribute("ScreenFlow", "NA");
                    xlvl.Add(ScreenFlow);
                }

            }
            CommitSessionDataXML();
        }

        if (XMLParser.FileExists(spotAd_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_SpotAd = XMLParser.ParseXML(spotAd_XML_Name, XMLParser.FileLocation.PersistantResource, true);
            if (xdoc_SpotAd == null)
            {
                xdoc_SpotAd = CreateXMl(xdoc_SpotAd, spotAd_XML_Name, "DataFiles/SpotAdData");
            }
        }
        else //Create XML
        {
            xdoc_SpotAd = CreateXMl(xdoc_SpotAd, spotAd_XML_Name, "DataFiles/SpotAdData");
        }
        // The coroutine is started by its name string, so Unity looks up a method called
        // DataLoader on this component when it starts.
        StartCoroutine("DataLoader");

        // This is called after every document field has been assigned above.
        ReadPurchaseDetails();
    }

    /// <summary>
    /// The getter is static and returns the list that the latest LoadSessionData call built, so
    /// callers get the current sorted list.
    /// </summary>
    public static List<SessionData> SessionDetails
    {
        get
        {
            return _sessionDetails;
        }
    }
    public void LoadSessionData()
    {
        // Clear empties the old list object itself before the field is pointed at a new one. Any
        // caller that kept the old list from SessionDetails sees it become empty rather than
        // keeping stale entries.
        _sessionDetails.Clear();
        _sessionDetails = null;
        _sessionDetails = new List<SessionData>();
        // Descendants finds Session elements at any depth under the root, not only direct
        // children.
        List<XElement> lstsessionDetail = xdoc_sessionDetails.Root.Descendants("Session").ToList();

        foreach (var item in lstsessionDetail)
        {
            // Entries whose id comes out as 0 are skipped, so they never enter the list or become
            // reachable through GetSessionData.
            int id = item.Attribute("id").Value.TryParseInt();

            if (id != 0)
            {
                // XElement.Attribute returns null for a missing attribute, and reading Value on
                // null throws. So every attribute named here must exist on each Session element
                // with a nonzero id.
                var sessionDetail = new SessionData
                {
                    SessionId = id,
                    StartTime = item.Attribute("StartTime").Value,
                    CompTime = item.Attribute("CompTime").Value,
                    SpentAmount = item.Attribute("SpentAmount").Value.TryParseFloat(),
                    TotalPurchase = item.Attribute("TotalPurchase").Value.TryParseInt(),
                    InterSessionTime = item.Attribute("InterSessionTime").Value,
                    SessionDuration = item.Attribute("SessionDuration").Value,
                    PlayedTotalLevels = item.Attribute("PlayedTotalLevels").Value.TryParseInt(),
                    TimeChanged = item.Attribute("TimeChanged").Value.TryParseInt(),
                    CompletedLevels = item.Attribute("CompletedLevels").Value.TryParseInt(),
                    TotalRetries = item.Attribute("TotalRetries").Value.TryParseInt(),
                    TotalSpentCoins = item.Attribute("TotalSpentCoins").Value.TryParseInt(),
                    GameLoadingTime = item.Attribute("GameLoadingTime").Value.TryParseFloat(),
                    ScreenFlow = item.Attribute("ScreenFlow").Value
                };
                _sessionDetails.Add(sessionDetail);
            }

        }

        // OrderBy is a stable sort, so ids read as 3, 1, 2 become 1, 2, 3, and entries with equal
        // ids keep their document order. The sorted copy replaces the field.
        _sessionDetails = _sessionDetails.OrderBy(o => o.SessionId).ToList();
    }
    /// <summary>
    /// Unlike LoadSessionData, the old list is not cleared, only replaced. References taken from
    /// the previous list keep their contents.
    /// </summary>
    public void LoadPurchaseDetails()
    {
        _PurchaseDetails = null;
        _PurchaseDetails = new List<UserPurchaseDetails>();
        // Each PurchasedProduct element with a nonzero id becomes one record. As with sessions,
        // every attribute read below must be present on that element.
        List<XElement> lstsessionDetail = xdoc_purchaseDetails.Root.Descendants("PurchasedProduct").ToList();

        foreach (var item in lstsessionDetail)
        {
            int id = item.Attribute("id").Value.TryParseInt();

            if (id != 0)
            {
                // Remove(0, 1) drops the first character of the stored price, so "X4.99" becomes
                // "4.99". An empty price string throws here. ProcessType is always "0" whatever is
                // stored. FBLogin is 0 only for the exact lowercase text "false"; any other value,
                // including "False", gives 1.
                var sessionDetail = new UserPurchaseDetails
                {
                    price = item.Attribute("price").Value.Remove(0, 1),
                    Baseprice = item.Attribute("Baseprice").Value,
                    Order_Id = item.Attribute("Order_Id").Value,
                    Unique_Id = item.Attribute("Unique_Id").Value,
                    CurrancyCode = item.Attribute("CurrancyCode").Value,
                    PurchaseDate = item.Attribute("PurchaseDate").Value,
                    PurchasedCoins = item.Attribute("PurchasedCoins").Value.TryParseInt(),
                    InAppType = item.Attribute("InAppType").Value,
                    Plateform = item.Attribute("Plateform").Value,
                    PlayingDay = item.Attribute("PlayingDay").Value.TryParseInt(),
                    ProcessComplete = item.Attribute("ProcessComplete").Value.TryParseInt(),
                    ProcessType = "0",
                    SessionCount = item.Attribute("SessionCount").Value.TryParseInt(),
                    ShopOpenCount = item.Attribute("ShopOpenCount").Value.TryParseInt(),
                    Verified = item.Attribute("Verified").Value.TryParseInt(),
                    LastUnlockedLevel = item.Attribute("LastUnlockedLevel").Value.TryParseInt(),
                    FBLogin = item.Attribute("fbLogin").Value == "false" ? 0 : 1,
                    LevelRetry = item.Attribute("LevelRetry").Value.TryParseInt()
                };
                _PurchaseDetails.Add(sessionDetail);
            }

        }
        // The coin total covers every loaded record. For example, records with 100 and 250 coins
        // give 350, and with no records Sum returns 0. That total, with true, is handed to
        // SetPurchasedCoin.
        int PurchasedCoins = _PurchaseDetails.Sum(f => f.PurchasedCoins);
        SetPurchasedCoin(PurchasedCoins, true);
    }

    /// <summary>
    /// This depends on LoadSessionData having filled the list. It returns the first entry whose
    /// SessionId matches, which is the earliest in document order when ids repeat.
    /// </summary>
    public SessionData GetSessionData(int sessionId)
    {
        // FindIndex returns -1 when no entry matches, including when the list is empty.
        int Sesionid = _sessionDetails.FindIndex(f => f.SessionId == sessionId);
        if (Sesionid > -1)
        {
            return _sessionDetails[Sesionid];
        }
        else
        {
            // Callers get null for an unknown id, including 0, because entries with id 0 are never
            // added to the list.
            return null;
        }
    }
}
