/*
 * Loads episodes added after install from XML files kept in the Episodelevels persistent
 * directory. Start deletes leftover files when the app version has changed, then parses runtime
 * episodes already flagged as downloaded. CheckForNewEpisode stores the level count it is given
 * and walks the episodes after the predefined ones in order: each is either requested from
 * DataBaseManager, which ends the walk, or parsed. A parse succeeds only once every level file of
 * the episode exists; it then merges the episode's data, raises the level total and continues with
 * the next episode. downloadingXML and callAfterDownloadDone postpone a new check while a request
 * is outstanding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;
using LannoLin.Controllers;

public class UpdateManager : Singleton<UpdateManager>
{
    /// <summary>
    /// Holds one entry per parsed episode, matched by EpisodeNumber; an entry with IsDone set is
    /// not parsed again.
    /// </summary>
    [HideInInspector]
    public List<RuntimeEpisodeDetails> EpisodeDetails = new List<RuntimeEpisodeDetails>();
    [HideInInspector]
    public List<TipData> LevelHintDetails = new List<TipData>();
    [HideInInspector]
    public List<EpisodeCompleteRewardData> RuntimeEpisodeRewardData = new List<EpisodeCompleteRewardData>();

    /// <summary>
    /// These lists are filled from each episode's Frequencies element and accumulate across
    /// episodes, with no duplicates and no values below 1.
    /// </summary>
    [HideInInspector]
    public List<int> rateusPopupFrequency = new List<int>();
    [HideInInspector]
    public List<int> rateusButtonFrequency = new List<int>();
    [HideInInspector]
    public List<int> FBLoginFrequency = new List<int>();

    [HideInInspector]
    public int NewEpisodeNumberToAdd;

    string Episode_XML_Name = "Episode-";
    string episodeBucketName = "runtime-episodes/episode-###-xmls";
    /// <summary>
    /// Levels per episode for the version-keyed arithmetic and file deletion; CheckForNewEpisode
    /// and UpdateEpisodeLastLevelDetails use UserProfile.EpisodeTotalLevels instead.
    /// </summary>
    int TotalLevelInEpisode = 30;
    // Use this for initialization
    void Start()
    {
        DataBaseManager.OnEpisodeXMLDownloaded += OnXmlDownloadComplete;

        // The stored version has to be read before it is overwritten below, or a version change
        // would never be seen. On a change, the predefined-episode count saved by the previous
        // version decides which files DeleteOldFiles removes.
        if (PlayerPrefs.HasKey("OldVersion"))
        {
            string oldversion = PlayerPrefs.GetString("OldVersion", UserProfile.instance.AppVersion);
            if (oldversion != UserProfile.instance.AppVersion)
            {
                int laststaticepisodes = PlayerPrefs.GetInt("lastVersionStaticEpisodes", UserProfile.instance.PredefinedEpisodes);
                DeleteOldFiles(laststaticepisodes);
            }
        }
        PlayerPrefs.SetString("OldVersion", UserProfile.instance.AppVersion);
        PlayerPrefs.SetInt("lastVersionStaticEpisodes", UserProfile.instance.PredefinedEpisodes);

        AddEpisodeDataIfAvailable();
    }

    void AddEpisodeDataIfAvailable()
    {

        int OldTotalLevels = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);
        // Runs only when the level count saved for this version exceeds UserProfile.TotalLevels.
        // Example: 10 predefined episodes and a saved 360 give 360 - 300 = 60 extra levels, so
        // RuntimeEpisodes becomes 2 and episodes 11 and 12 are checked. A result of 0 or less
        // keeps the current RuntimeEpisodes.
        if (OldTotalLevels > UserProfile.TotalLevels && PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) != 0)
        {

            int NewLevels = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);
            int eposodeLevels = NewLevels - (UserProfile.instance.PredefinedEpisodes * TotalLevelInEpisode);
            if (eposodeLevels > 0)
            {
                UserProfile.instance.RuntimeEpisodes = eposodeLevels / TotalLevelInEpisode;
            }
            for (int i = UserProfile.instance.PredefinedEpisodes + 1; i <= UserProfile.instance.PredefinedEpisodes + UserProfile.instance.RuntimeEpisodes; i++)
            {

                // Only episodes whose XML is already flagged as downloaded are parsed here; this
                // path requests nothing.
                if (PlayerPrefs.GetInt("RuntimeEpisode_" + i + "_xmlDownloaded", 0) > 0)
                {
                    bool parsexmldata = true;
                    if (EpisodeDetails != null && EpisodeDetails.Count > 0 && EpisodeDetails.Find(o => o.EpisodeNumber == i) != null && EpisodeDetails.Find(o => o.EpisodeNumber == i).IsDone)
                    {
                        parsexmldata = false;
                    }
                    Debug.LogError("parsexmldata " + parsexmldata);
                    if (parsexmldata)
                    {

                        xdoc_EpisodeXML = UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString());
                        if (xdoc_EpisodeXML != null)
                        {
                            ParseXMLDataToList(xdoc_EpisodeXML, i);
                        }
                        xdoc_EpisodeXML = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Throws if TotalLevels, EpisodeNumber, EpisodeName, a Frequencies child or HardLevelDetails
    /// is missing, or if TotalLevels is not an integer. When a level file is absent,
    /// CheckForAllAvailableXML has already requested it and nothing else happens.
    /// </summary>
    private void ParseXMLDataToList(XDocument xdoc, int EpisodeNumber)
    {
        Debug.LogError("UpdateManger ParseXMLDataToList xdoc " + xdoc.ToString() + " , Episodenumber " + EpisodeNumber);
        XElement EpisodeData = xdoc.Root;
        int TotalLevelsInXdoc = int.Parse(xdoc.Root.Element("TotalLevels").Attribute("value").Value);
        if (CheckForAllAvailableXML(EpisodeNumber, TotalLevelsInXdoc))
        {
            Debug.LogError("UpdateManger ParseXMLDataToList CheckForAllAvailableXML " + EpisodeNumber + " , TotalLevelsInXdoc " + TotalLevelsInXdoc);
            RuntimeEpisodeDetails data = new RuntimeEpisodeDetails();
            data.TotalLevels = TotalLevelsInXdoc;
            data.EpisodeNumber = int.Parse(EpisodeData.Element("EpisodeNumber").Attribute("value").Value);
            data.EpisodeName = EpisodeData.Element("EpisodeName").Attribute("value").Value;

            // Each comma list keeps only positive parsed values not already present; e.g.
            // "5,10,x,10" adds 5 and 10 once.
            List<string> VVIDiff = EpisodeData.Element("Frequencies").Element("RateButton").Attribute("value").Value.Split(',').ToList();
            int Value = 0;
            VVIDiff.ForEach(o =>
            {
                Value = o.TryParseInt(0);
                if (Value > 0 && !rateusButtonFrequency.Contains(Value))
                {
                    rateusButtonFrequency.Add(Value);
                }
            });
            VVIDiff = EpisodeData.Element("Frequencies").Element("RatePopup").Attribute("value").Value.Split(',').ToList();
            Value = 0;
            VVIDiff.ForEach(o =>
            {
                Value = o.TryParseInt(0); ;
                if (Value > 0 && !rateusPopupFrequency.Contains(Value))
                {
                    rateusPopupFrequency.Add(Value);
                }
            });
            VVIDiff = EpisodeData.Element("Frequencies").Element("FbLogin").Attribute("value").Value.Split(',').ToList();
            Value = 0;
            VVIDiff.ForEach(o =>
            {
                Value = o.TryParseInt(0);
                if (Value > 0 && !FBLoginFrequency.Contains(Value))
                {
                    FBLoginFrequency.Add(Value);
                }
            });

            // Hard levels go into UserProfile's shared list under the same filtering.
            List<string> SpecialHardLevels = xdoc.Root.Element("HardLevelDetails").Attribute("value").Value.Split(',').ToList();
            for (int i = 0; i < SpecialHardLevels.Count; i++)
            {
                Value = SpecialHardLevels[i].TryParseInt(0);
                if (Value > 0 && !UserProfile.instance.HardLevelDataFromList.Contains(Value))
                {
                    Debug.LogError("UpdateManager Adding Hard level details " + Value);
                    UserProfile.instance.HardLevelDataFromList.Add(Value);
                }
            }

            data.IsDone = true;

            // The entry is matched on the EpisodeNumber read from the XML, not on the argument,
            // and replaces any earlier entry with that number.
            int index = EpisodeDetails.FindIndex(o => o.EpisodeNumber == data.EpisodeNumber);
            if (index == -1)
            {
                EpisodeDetails.Add(data);
            }
            else
            {
                EpisodeDetails[index] = data;
            }
            // The downloaded flag and TotalUpdatedEpisodes are set before StartNewEpisodeDownload,
            // so that call moves on to the next episode and either parses it or requests its
            // download.
            PlayerPrefs.SetInt("RuntimeEpisode_" + EpisodeNumber + "_xmlDownloaded", 1);
            UpdateEpisodeLastLevelDetails(EpisodeNumber);
            if (UserProfile.instance.TotalUpdatedEpisodes < EpisodeNumber)
            {
                UserProfile.instance.TotalUpdatedEpisodes = EpisodeNumber;
            }
            StartNewEpisodeDownload(EpisodeNumber);
            GameObject screen = StackManager.Instance.PeekScreen();
            // The episode screen is rebuilt only when it is on top, no special theme is running
            // and no unlock, boost or treasure step is pending. Its StateManager coroutine is
            // stopped for the rebuild and then restarted.
            if (screen != null && screen.name == "EpisodeScreen" && EpisodeScreenManager.instance != null && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && !EpisodeScreenManager.instance.EpisodeData._unlockLevel && !EpisodeScreenManager.instance.EpisodeData._unlockEpisode && !EpisodeScreenManager.instance.EpisodeData._callBoostScreen && !EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim)
            {
                EpisodeScreenManager.instance.StopCoroutine("StateManager");
                EpisodeScrollManager.Instance.PrepareRuntimeEpisodes();
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
            }
            Debug.LogError("UpdateManger ParseXMLDataToList sync done");
        }
    }

    /// <summary>
    /// Removes files for episode numbers from LastStaticEpisodes + 1 while below
    /// PredefinedEpisodes, six variants per level. Example: 10 before and 13 now clears episodes 11
    /// and 12, which at 30 levels each are levels 301 to 360. Files are addressed by their names
    /// after DataEncryptor.GetEncryptedString.
    /// </summary>
    void DeleteOldFiles(int LastStaticEpisodes)
    {
        if (XMLParser.DirectoryExists(XMLParser.PersistantDirectory.Episodelevels.ToString()))
        {
            if (UserProfile.instance.PredefinedEpisodes > LastStaticEpisodes)
            {
                for (int i = LastStaticEpisodes + 1; i < UserProfile.instance.PredefinedEpisodes; i++)
                {
                    XMLParser.DeleteFile(DataEncryptor.GetEncryptedString(Episode_XML_Name + i + ".xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());

                    int total = ((i - 1) * TotalLevelInEpisode) + 1;
                    int TempTotal = total + TotalLevelInEpisode - 1;
                    for (int j = total; j <= TempTotal; j++)
                    {
                        XMLParser.DeleteFile(DataEncryptor.GetEncryptedString("Level-" + j + ".xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());
                        XMLParser.DeleteFile(DataEncryptor.GetEncryptedString("Level-" + j + "_EM.xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());
                        XMLParser.DeleteFile(DataEncryptor.GetEncryptedString("Level-" + j + "_M.xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());
                        XMLParser.DeleteFile(DataEncryptor.GetEncryptedString("Level-" + j + "_MP.xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());
                        XMLParser.DeleteFile(DataEncryptor.GetEncryptedString("Level-" + j + "_H.xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());
                        XMLParser.DeleteFile(DataEncryptor.GetEncryptedString("Level-" + j + "_SPL.xml"), XMLParser.PersistantDirectory.Episodelevels.ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes RuntimeEpisodes from the level count stored for this version, then walks every
    /// episode after the predefined ones.
    /// </summary>
    void CheckForRuntimeEpisodes()
    {
        if (PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) != 0)
        {

            int NewLevels = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);
            int eposodeLevels = NewLevels - (UserProfile.instance.PredefinedEpisodes * TotalLevelInEpisode);
            if (eposodeLevels > 0)
            {
                UserProfile.instance.RuntimeEpisodes = eposodeLevels / TotalLevelInEpisode;
            }
            StartNewEpisodeDownload(UserProfile.instance.PredefinedEpisodes);
        }
    }


    /// <summary>
    /// Walks the episodes after LastAvailableEpisode up to the predefined plus runtime count. The
    /// first episode that is not flagged as downloaded, or is flagged but has no file on disk, gets
    /// a download request and ends this loop. A successful parse calls back in with the next
    /// number, and the episodes parsed there are then IsDone, so this loop skips them.
    /// </summary>
    void StartNewEpisodeDownload(int LastAvailableEpisode)
    {
        for (int i = LastAvailableEpisode + 1; i <= UserProfile.instance.PredefinedEpisodes + UserProfile.instance.RuntimeEpisodes; i++)
        {
            if (PlayerPrefs.GetInt("RuntimeEpisode_" + i + "_xmlDownloaded", 0) == 0)
            {
                DataBaseManager.Instance.GetEpisodesTotalXML(GetEpisodeBucketName(i));
                downloadingXML = true;

                break;
            }

            bool parsexmldata = true;
            if (EpisodeDetails != null && EpisodeDetails.Count > 0 && EpisodeDetails.Find(o => o.EpisodeNumber == i) != null && EpisodeDetails.Find(o => o.EpisodeNumber == i).IsDone)
            {
                parsexmldata = false;
            }
            if (parsexmldata)
            {
                xdoc_EpisodeXML = UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString());
                if (xdoc_EpisodeXML != null)
                {
                    ParseXMLDataToList(xdoc_EpisodeXML, i);
                }
                else
                {
                    DataBaseManager.Instance.GetEpisodesTotalXML(GetEpisodeBucketName(i));
                    downloadingXML = true;

                    break;
                }
                xdoc_EpisodeXML = null;
            }

        }
    }
    /// <summary>
    /// E.g. episode 12 gives "runtime-episodes/episode-12-xmls".
    /// </summary>
    private string GetEpisodeBucketName(int EpisodeNumber)
    {
        string Name = episodeBucketName.Replace("###", EpisodeNumber.ToString());
        return Name;
    }
    /// <summary>
    /// Takes the third dash-separated part of episodeName; a name shaped like the bucket name,
    /// "runtime-episodes/episode-12-xmls", splits into "runtime", "episodes/episode", "12" and
    /// "xmls", giving 12. A name with fewer than two dashes throws, and a result of 0 is ignored.
    /// The flag is reset to 0 here; ParseXMLDataToList sets it to 1 once every level file exists.
    /// </summary>
    void OnXmlDownloadComplete(string episodeName, string xmlName)
    {
        int Value = episodeName.Split('-')[2].TryParseInt(0);
        downloadingXML = false;
        if (Value != 0)
        {
            PlayerPrefs.SetInt("RuntimeEpisode_" + Value + "_xmlDownloaded", 0);
            CheckAndCallDataParse(Value);
        }

    }

    /// <summary>
    /// Parses episode i unless it is already done, and requests its XML when the file is missing.
    /// Only when the episode is already done does a check postponed by CheckForNewEpisode run, and
    /// it runs once.
    /// </summary>
    void CheckAndCallDataParse(int i)
    {
        bool parsexmldata = true;
        if (EpisodeDetails != null && EpisodeDetails.Count > 0 && EpisodeDetails.Find(o => o.EpisodeNumber == i) != null && EpisodeDetails.Find(o => o.EpisodeNumber == i).IsDone)
        {
            parsexmldata = false;
        }
        if (parsexmldata)
        {
            xdoc_EpisodeXML = UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString());
            if (xdoc_EpisodeXML != null)
            {
                ParseXMLDataToList(xdoc_EpisodeXML, i);
            }
            else
            {
                DataBaseManager.Instance.GetEpisodesTotalXML(GetEpisodeBucketName(i));
                downloadingXML = true;
            }
            xdoc_EpisodeXML = null;
        }
        else if (callAfterDownloadDone)
        {
            callAfterDownloadDone = false;
            CheckForRuntimeEpisodes();
        }
    }
    /// <summary>
    /// Unknown strings fall back to wood, the same result as "wood".
    /// </summary>
    private treasureType getRewardType(string rewardType)
    {
        switch (rewardType)
        {
            case "wood":
                return treasureType.wood;
            case "silver":
                return treasureType.silver;
            case "gold":
                return treasureType.gold;
            default:
                break;
        }
        return treasureType.wood;
    }
    /// <summary>
    /// Checks the level files numbered for this episode; e.g. episode 11 with 30 levels covers 301
    /// to 330. Every missing file is requested when online, not just the first, and any missing
    /// file makes the result false.
    /// </summary>
    bool CheckForAllAvailableXML(int EpisodeNumber, int TotalLevelsInEpisode)
    {
        bool xmlavailable = true;
        int total = ((EpisodeNumber - 1) * TotalLevelsInEpisode) + 1;
        int TempTotal = total + TotalLevelsInEpisode - 1;
        for (int j = total; j <= TempTotal; j++)
        {
            if (UserProfile.instance.CheckIfLevelExists("Level-" + j, XMLParser.PersistantDirectory.Episodelevels.ToString()) == null)
            {
                xmlavailable = false;
                if (UserProfile.instance.isInternetAvailable())
                {
                    DataBaseManager.Instance.DownloadEpisodeXML(GetEpisodeBucketName(EpisodeNumber), "Level-" + j + ".xml");
                    downloadingXML = true;
                }
            }
        }
        return xmlavailable;
    }

    /// <summary>
    /// Raises the stored total to cover this episode, e.g. 360 for episode 12 at 30 levels per
    /// episode, and never lowers it; the level data is then reloaded.
    /// </summary>
    void UpdateEpisodeLastLevelDetails(int EpisodeNumberToCheck)
    {
        if (UserProfile.TotalLevels < UserProfile.EpisodeTotalLevels * EpisodeNumberToCheck)
        {
            UserProfile.SetTotalLevel(UserProfile.EpisodeTotalLevels * EpisodeNumberToCheck);
        }
        UserProfile.instance.UpdateLevelIfCompelteAll();
        UserProfile.instance.LoadLevelData();
    }

    /// <summary>
    /// Each tip's LevelDetails is a comma list of level numbers, and each number becomes one
    /// TipData; e.g. tip 2 with "3,7" adds (2, 3) and (2, 7). int.Parse throws on any entry that is
    /// not an integer.
    /// </summary>
    void AddHintData(List<RuntimeEpisodeDetails.LoadingTip> HintData)
    {
        if (HintData != null && HintData.Count > 0)
        {
            foreach (var VARIABLE in HintData)
            {
                List<int> levelList = VARIABLE.LevelDetails.Split(',').Select(int.Parse).ToArray().ToList();
                foreach (var VARIABLEs in levelList)
                {
                    LevelHintDetails.Add(new TipData(VARIABLE.TipId, VARIABLEs));
                }
            }
        }
    }
    /// <summary>
    /// Set when an episode or level XML request is issued, and cleared when an episode download
    /// completes.
    /// </summary>
    bool downloadingXML;
    /// <summary>
    /// Checks for new episode.
    /// </summary>
    /// <param name="NewLevels">New levels.</param>
    public void CheckForNewEpisode(int NewLevels)
    {
        // Zero or negative counts are ignored, and this method only raises the stored count for
        // this version. While a request is outstanding the walk is postponed: RuntimeEpisodes is
        // updated now, and callAfterDownloadDone lets CheckAndCallDataParse run
        // CheckForRuntimeEpisodes later.
        if (NewLevels > 0)
        {
            if (PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) < NewLevels)
            {

                PlayerPrefs.SetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, NewLevels);
            }
            if (downloadingXML)
            {
                callAfterDownloadDone = true;
                int CheckEpisodeForLevels = NewLevels - (UserProfile.instance.PredefinedEpisodes * UserProfile.EpisodeTotalLevels);
                if (CheckEpisodeForLevels > 0)
                {
                    UserProfile.instance.RuntimeEpisodes = CheckEpisodeForLevels / UserProfile.EpisodeTotalLevels;
                }
            }
            else
            {
                CheckForRuntimeEpisodes();
            }
        }
    }
    /// <summary>
    /// Set by CheckForNewEpisode during a download and cleared by CheckAndCallDataParse when it
    /// runs the postponed check.
    /// </summary>
    bool callAfterDownloadDone = false;
    /// <summary>
    /// Scratch document shared by the parse paths and cleared after each use.
    /// </summary>
    XDocument xdoc_EpisodeXML;
    void OnDisable()
    {
        DataBaseManager.OnEpisodeXMLDownloaded -= OnXmlDownloadComplete;
    }

}
/// <summary>
/// Parsed record for one runtime episode; ParseXMLDataToList fills in its number, name and level
/// count and sets IsDone.
/// </summary>
public class RuntimeEpisodeDetails
{
    public int TotalLevels;

    public string EpisodeName;

    public bool IsDone;

    public int EpisodeNumber;

    public List<LevelSymbolData> levelsymbols = new List<LevelSymbolData>();

    public List<LevelDifficultiesData> LevelDifficultiesData = new List<LevelDifficultiesData>();
    public List<LoadingTip> HintDetails = new List<LoadingTip>();

    public class LoadingTip
    {
        public int TipId;
        public string LevelDetails;
        public LoadingTip(int _tipId, string _levelDetails)
        {
            TipId = _tipId;
            LevelDetails = _levelDetails;
        }
    }
}
/// <summary>
/// One tip for one level, as AddHintData expands it.
/// </summary>
public class TipData
{
    public int HintId;

    public int LevelNo;

    public TipData(int _hintId, int _levelNo)
    {
        HintId = _hintId;
        LevelNo = _levelNo;
    }
}
