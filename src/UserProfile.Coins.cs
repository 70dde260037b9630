/*
 * Keeps player progress, power-ups and currency in step across static fields, several XML
 * documents (user data plus main, theme and special-event level data) and PlayerPrefs. The coin
 * methods change a static balance, notify OnCoinUpdated listeners, write the balance and the free,
 * spent or purchased subtotals into the user XML, commit it, and can then sync through
 * DataBaseManager. The episode reward methods turn per-episode PlayerPrefs into
 * semicolon-separated strings and merge two such strings back into PlayerPrefs. Retry counts and
 * level sequences follow a similar pattern: read or create the stored value, change it, then
 * persist it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Collections;
using System;
using Facebook.MiniJSON;

public partial class UserProfile : MonoBehaviour
{

    #region Update Retry count
    /// <summary>
    /// Chooses the document by LevelType. A value equal to _currentSpecialEvent uses the
    /// special-event document. Any other non-empty value uses the theme document, matched on both
    /// LevelNo and Theme. An empty value uses the main document, matched on LevelNo alone. The
    /// special-event test runs first, so when _currentSpecialEvent is empty, an empty LevelType
    /// goes to the special-event document. In every branch a missing row is created and then looked
    /// up again. The retry count only rises while LevelScore reads as 0, so once a level has a
    /// score its retries stop counting.
    /// </summary>
    public void UpdateRetryCount(int LevelNumber, string LevelType = "")
    {
        if (LevelType == _currentSpecialEvent)
        {
            // LevelNo is read through TryParseInt with 0 as its fallback argument, and
            // FirstOrDefault takes the first match if several rows share the same number and
            // theme.
            XElement SpecialEventRow = SpecialEvent_xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == LevelNumber && o.Attribute("Theme").Value == LevelType).FirstOrDefault();
            if (SpecialEventRow == null)
            {
                this.CreatenodeWithDefaultValue(LevelNumber, LevelType);
                // After the node is created, the lookup matches on LevelNo and Theme.
                // If no row exists, the next line throws.
                SpecialEventRow = SpecialEvent_xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == LevelNumber && o.Attribute("Theme").Value == LevelType).FirstOrDefault();
                int levelScore = SpecialEventRow.Attribute("LevelScore").Value.TryParseInt(0);
                // Example: LevelScore "0" with LevelRetry "2" becomes "3" and the document is
                // committed; LevelScore "150" changes nothing and skips the commit.
                if (levelScore == 0)
                {
                    int levelRetry = SpecialEventRow.Attribute("LevelRetry").Value.TryParseInt(0);
                    // The parentheses add before the string concatenation, so a stored 4 is
                    // written back as "5", not "41".
                    SpecialEventRow.Attribute("LevelRetry").Value = (levelRetry + 1) + string.Empty;
                    this.CommitSpecialEventLevelDataXML();
                }
            }
            else
            {
                // This is the row-already-exists path; it applies the same score-zero rule without
                // creating anything.
                int levelScore = SpecialEventRow.Attribute("LevelScore").Value.TryParseInt(0);
                if (levelScore == 0)
                {
                    int levelRetry = SpecialEventRow.Attribute("LevelRetry").Value.TryParseInt(0);
                    SpecialEventRow.Attribute("LevelRetry").Value = (levelRetry + 1) + string.Empty;
                    this.CommitSpecialEventLevelDataXML();
                }
            }
        }
        else if(LevelType!=string.Empty)
        {
            // The theme document needs both attributes to match, so the same LevelNo can appear
            // once per theme.
            XElement levelrow = Theme_xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == LevelNumber && o.Attribute("Theme").Value == LevelType).FirstOrDefault();
            if (levelrow == null)
            {
                // The node is created with the caller's LevelType, and the next line looks it up
                // again under the same LevelNo and Theme.
                this.CreatenodeWithDefaultValue(LevelNumber, LevelType);
                levelrow = Theme_xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == LevelNumber && o.Attribute("Theme").Value == LevelType).FirstOrDefault();
                int levelScore = levelrow.Attribute("LevelScore").Value.TryParseInt(0);
                if (levelScore == 0)
                {
                    int levelRetry = levelrow.Attribute("LevelRetry").Value.TryParseInt(0);
                    levelrow.Attribute("LevelRetry").Value = (levelRetry + 1) + string.Empty;
                    // Only the theme document is committed here; the special-event and main
                    // documents are left as they are.
                    this.CommitThemeLevelDataXML();
                }
            }
            else
            {
                int levelScore = levelrow.Attribute("LevelScore").Value.TryParseInt(0);
                if (levelScore == 0)
                {
                    int levelRetry = levelrow.Attribute("LevelRetry").Value.TryParseInt(0);
                    levelrow.Attribute("LevelRetry").Value = (levelRetry + 1) + string.Empty;
                    this.CommitThemeLevelDataXML();
                }
            }
        }
        else 
        {
            // The main document is matched on LevelNo only, without a Theme filter.
            XElement levelrow = xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == LevelNumber).FirstOrDefault();
            if (levelrow == null)
            {
                // Called with string.Empty to match the empty LevelType of this branch.
                this.CreatenodeWithDefaultValue(LevelNumber, string.Empty);
                levelrow = xdoc_levelData.Root.Descendants("level").Where(o => o.Attribute("LevelNo").Value.TryParseInt(0) == LevelNumber).FirstOrDefault();
                int levelScore = levelrow.Attribute("LevelScore").Value.TryParseInt(0);
                if (levelScore == 0)
                {
                    int levelRetry = levelrow.Attribute("LevelRetry").Value.TryParseInt(0);
                    levelrow.Attribute("LevelRetry").Value = (levelRetry + 1) + string.Empty;
                    // Only the main level document is committed on this path.
                    this.CommitLevelDataXML();
                }
            }
            else
            {
                int levelScore = levelrow.Attribute("LevelScore").Value.TryParseInt(0);
                if (levelScore == 0)
                {
                    int levelRetry = levelrow.Attribute("LevelRetry").Value.TryParseInt(0);
                    levelrow.Attribute("LevelRetry").Value = (levelRetry + 1) + string.Empty;
                    this.CommitLevelDataXML();
                }
            }
        }

        
    }

    #endregion
    #region Level Unlock
    /// <summary>
    /// This is static state shared by every UserProfile instance; it holds the highest unlocked
    /// main-level number and drives the episode ranges used further down.
    /// </summary>
    public static int LastUnlokedLevel
    {
        get { return _lastUnlokedLevel; }
    }
    /// <summary>
    /// Only the static field is assigned. Nothing in this method writes the value to XML or
    /// PlayerPrefs.
    /// </summary>
    public static void SetLastUnlokedLevel(int levelNo)
    {
        if (GamePlayUI.instance != null)
        {
        }
        _lastUnlokedLevel = levelNo;
    }
    /// <summary>
    /// This is the theme counterpart of LastUnlokedLevel; it too is kept in memory only.
    /// </summary>
    public static int Theme_LastUnlokedLevel
    {
        get { return _Theme_lastUnlokedLevel; }
    }
    public static void SetThemeLastUnlokedLevel(int levelNo)
    {
        _Theme_lastUnlokedLevel = levelNo;
    }

    /// <summary>
    /// This is the special-event counterpart; the setter below only assigns the static field.
    /// </summary>
    public static int SpecialEvent_LastUnlokedLevel
    {
        get { return _SpecialEvent_LastUnlokedLevel; }
    }
    public static void SetSpecialEventLastUnlokedLevel(int levelNo)
    {
        _SpecialEvent_LastUnlokedLevel = levelNo;
    }
    #region Powers
    /// <summary>
    /// Returns the _PowerDetails list itself, not a copy, so changes made by a caller to its
    /// entries change the stored power state.
    /// </summary>
    public List<PowerData> PowerDetails
    {
        get { return _PowerDetails; }
    }
    /// <summary>
    /// The in-memory entry is updated first. Then every Power element in the user XML whose id
    /// matches is rewritten, not just the first one. An optional usage counter is bumped, and the
    /// user XML is committed. If PowerId is unknown, nothing is written at all: no XML change, no
    /// usage count and no commit.
    /// </summary>
    public void SetPowerCount(int PowerId, int PowerCount,bool isPowerUsed = false)
    {
        int index = _PowerDetails.FindIndex(o => o._powerId == PowerId);
        if (index != -1)
        {
            _PowerDetails[index]._powerCount = PowerCount;
            List<XElement> lst_Powers = xdoc_userData.Root.Descendants("Power").ToList();
            foreach (XElement power in lst_Powers)
                if (power.Attribute("id").Value.TryParseInt(0) == PowerId)
                {
                    power.Attribute("value").Value = PowerCount + string.Empty;
                }

            // Usage is counted in PlayerPrefs under "TotalPower{id}Used". For example, using power
            // 3 moves "TotalPower3Used" from 0 to 1.
            if (isPowerUsed)
            {
                int totalCount = PlayerPrefs.GetInt("TotalPower" + PowerId + "Used", 0);
                totalCount++;
                PlayerPrefs.SetInt("TotalPower" + PowerId + "Used", totalCount);
            }

            CommitUserDataXML();
        }
    }
    /// <summary>
    /// An unknown PowerId returns 0, which looks the same to the caller as a known power with no
    /// charges left.
    /// </summary>
    public int GetPowerCount(int PowerId)
    {
        int index = _PowerDetails.FindIndex(o => o._powerId == PowerId);
        if (index != -1)
        {
            return _PowerDetails[index]._powerCount;
        }
        return 0;
    }
    /// <summary>
    /// Only the PlayerPrefs usage counter goes up here; the power count is left unchanged. It uses
    /// the same key as SetPowerCount with isPowerUsed, so calling both for one use counts that use
    /// twice.
    /// </summary>
    public void UpdatePowerCount(int PowerId)
    {
        int totalCount = PlayerPrefs.GetInt("TotalPower" + PowerId.ToString() + "Used", 0);
        totalCount++;
        PlayerPrefs.SetInt("TotalPower" + PowerId.ToString() + "Used", totalCount);
    }
    /// <summary>
    /// Returns the list entry itself, so callers editing it change _PowerDetails directly.
    /// </summary>
    public PowerData GetPowerDetails(int PowerId)
    {
        int index = _PowerDetails.FindIndex(o => o._powerId == PowerId);
        if (index != -1)
        {
            return _PowerDetails[index];
        }
        return null;
        //return null if power id not found
    }

    #endregion

    #region Property Getters and Setters
    /// <summary>
    /// Get or set the current level number the player is in.
    /// </summary>
    public static int CurrentLevel
    {
        get { return _CurrentLevel; }
    }
    /// <summary>
    /// Only the static field changes. DeductCoins reads _CurrentLevel to decide which level's spent
    /// coins it updates.
    /// </summary>
    public static void SetCurrentLevel(int levelNo)
    {
        _CurrentLevel = levelNo;
    }
    

    /// <summary>
    /// Gets the Total Levels available
    /// </summary>
    public static int TotalLevels
    {
        // The total is the configured base plus runtime-added levels. For example, 500 base levels
        // and 20 runtime levels give 520. SetTotalLevel below replaces only the base part.
        get { return _TotalLevels + TotalRuntimeLevels; }
    }
    public static void SetTotalLevel(int levelNo)
    {
        _TotalLevels = levelNo;
    }



    public static int TotalSpecialEventLevles
    {
        get { return _TotalSpecialEventLevles; }
    }


    /// <summary>
    /// Gets the current balance of coins for the player
    /// </summary>
    public static int CoinBalance
    {
        // Within this code, the balance changes only through AddCoins, DeductCoins and ResetCoins.
        get { return _CoinBalance; }
    }

    #endregion
    #endregion

    //Commit Values into Files depending upon user selected
    #region Commit Values to XML File
    public void SaveAllXML(XmlToSave obj = XmlToSave.AllXml)
    {
        // AllXml commits the user, main-level and theme-level documents. The special-event level
        // document is committed only by its own call, as in UpdateRetryCount. An enum value with
        // no case here commits nothing.
        switch (obj)
        {
            case XmlToSave.UserXml:
                this.CommitUserDataXML();
                break;
            case XmlToSave.LevelXml:
                this.CommitLevelDataXML();
                break;
            case XmlToSave.UserAndLevelXml:
                this.CommitUserDataXML();
                this.CommitLevelDataXML();
                break;
            case XmlToSave.AllXml:
                this.CommitUserDataXML();
                this.CommitLevelDataXML();
                this.CommitThemeLevelDataXML();
                break;
        }
    }
    #endregion

    #region EpisodeReward Restore

    /// <summary>
    /// Builds "1_t1;2_t2;…" for episodes 1 up to the episode holding LastUnlokedLevel. An episode
    /// with no stored key contributes "0" as its time.
    /// </summary>
    public string GetEpisodeStartTime()
    {
        string LastEpisodeStartTime = string.Empty;
        int episodeNumber = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, string.Empty);
        for (int i = 1; i <= episodeNumber; i++)
        {
            string StartTime = PlayerPrefs.GetString("Episode_" + i + "_StartTime", "0");
            LastEpisodeStartTime += i + "_" + StartTime + ";";
        }
        // The string is empty only when the episode number is below 1. In that case the method
        // returns "NA" instead of an empty string.
        if (string.IsNullOrEmpty(LastEpisodeStartTime))
        {
            return "NA";
        }
        else 
        {
            // Removes the trailing semicolon. For example, "1_T1;2_0;" becomes "1_T1;2_0".
            LastEpisodeStartTime = LastEpisodeStartTime.Substring(0, LastEpisodeStartTime.Length - 1);
            return LastEpisodeStartTime;
        }
    }





    /// <summary>
    /// This is the reverse of GetEpisodeStartTime. Each "i_time" piece is stored under
    /// Episode_{position}_StartTime. The key comes from the piece's position in the list, not from
    /// the number written inside it.
    /// </summary>
    public void SetEpisodeStartTimePrefs(int lastunlocklevel,string episodestarttime)
    {
        // Only the exact string "0" is skipped. Every other input must have an underscore in each
        // piece, or the [1] index below throws.
        if (episodestarttime != "0")
        {
            string[] episodetimes = episodestarttime.Split(';');
            for (int i = 1; i <= episodetimes.Length; i++)
            {
                PlayerPrefs.SetString("Episode_" + i + "_StartTime", episodetimes[i - 1].Split('_')[1]);
            }
        }
    }



    /// <summary>
    /// Builds "episode_status_rewardType" entries joined by ';'. An episode with no stored value
    /// contributes -1 for that field.
    /// </summary>
    public string GetEpisodeRewardStatus()
    {
        string EpisodeStatus = string.Empty;
        int episodeNumber = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, string.Empty);
        // Below level 40 nothing is appended, so the method returns "NA".
        if (LastUnlokedLevel >= 40)  //To give 1st time completion coins to players who have already crossed episode 1
            for (int i = 1; i <= episodeNumber; i++)
            {
                int collectionStatus = PlayerPrefs.GetInt("EpisdoeCompleteReward_" + i + string.Empty, -1);
                int RewardType = PlayerPrefs.GetInt("EpisdoeCompleteReward_" + i + "_RewardType", -1);
                EpisodeStatus += i + "_" + collectionStatus + "_" + RewardType + ";";
            }
        if (string.IsNullOrEmpty(EpisodeStatus))
        {
            return "NA";
        }
        else 
        {
            // For example, "1_1_2;2_-1_-1;" is trimmed to "1_1_2;2_-1_-1".
            EpisodeStatus = EpisodeStatus.Substring(0, EpisodeStatus.Length - 1);
            return EpisodeStatus;
        }
    }



    /// <summary>
    /// If the text does not parse, or parses to 0, the method returns defaultValue. For example, ""
    /// and "abc" both give defaultValue. Any other number goes through DateTime.FromBinary, which
    /// reads ticks and kind from a value stored by DateTime.ToBinary.
    /// </summary>
    public DateTime ConvertBinaryToDateTime(string str_time, DateTime defaultValue)
    {
        long time = 0;
        long.TryParse(str_time, out time);
        if (time != 0)
        {
            return DateTime.FromBinary(time);
        }
        return defaultValue;
    }


    /// <summary>
    /// Merges two episode-status strings in GetEpisodeRewardStatus format into PlayerPrefs. When
    /// isUserChanged is true, the old status is restored whole, or the current episode is reset to
    /// -1 when old is "NA", and start times come from episodeTime. Otherwise, if only one side is
    /// not "NA", that side is copied as is. If both are present, the two are merged episode by
    /// episode. If both are "NA", nothing is written.
    /// </summary>
    public void SetEpisodeRewardPrefs(int lastunlocklevel, string oldepisodestatus,string currentepisodestatus,bool isUserChanged, string episodeTime)
    {
        int episodeNumber = this.GetEpisodeNumberFromLevelNumber(lastunlocklevel, string.Empty);
        if (isUserChanged)
        {
            if (oldepisodestatus != "NA")
            {
                // Each piece must look like "i_status_type" with whole numbers, because int.Parse
                // throws on anything else.
                string[] episodes = oldepisodestatus.Split(';');
                for (int i = 1; i <= episodes.Length; i++)
                {
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, int.Parse(episodes[i - 1].Split('_')[1]));
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(episodes[i - 1].Split('_')[2]));
                }
            }
            else
            {
                // With no saved status, only the episode holding lastunlocklevel is reset. Earlier
                // episodes keep whatever PlayerPrefs already hold.
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + episodeNumber + string.Empty, -1);
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + episodeNumber + "_RewardType", -1);
            }
            // Start times are restored only on this user-changed path; the merge paths below leave
            // them alone.
            this.SetEpisodeStartTimePrefs(lastunlocklevel,episodeTime);
        }
        else if (currentepisodestatus == "NA" && oldepisodestatus != "NA")
        {
            string[] episodes = oldepisodestatus.Split(';');
            for (int i = 1; i <= episodes.Length; i++)
            {
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, int.Parse(episodes[i - 1].Split('_')[1]));
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(episodes[i - 1].Split('_')[2]));
            }
        }
        else if (currentepisodestatus != "NA" && oldepisodestatus == "NA")
        {
            string[] episodes = currentepisodestatus.Split(';');
            for (int i = 1; i <= episodes.Length; i++)
            {
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, int.Parse(episodes[i - 1].Split('_')[1]));
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(episodes[i - 1].Split('_')[2]));
            }
        }
        else if (currentepisodestatus != "NA" && oldepisodestatus != "NA")
        {
            // Both strings are split so the same episode can be compared by index. The branches
            // below differ only in which list is longer.
            string[] oldepisodes = oldepisodestatus.Split(';');
            string[] currentepisode = currentepisodestatus.Split(';');
            // If the old list is longer, episodes past the end of the current list copy their
            // status straight from old.
            if (oldepisodes.Length > currentepisode.Length)
            {
                for (int i = 1; i <= oldepisodes.Length; i++)
                {
                    if (currentepisode.Length >= i)
                    {
                        // A status of 1 on either side wins, then a 0 on either side, then -1. For
                        // example, old "1_0_2" and current "1_1_3" give status 1.
                        if (int.Parse(oldepisodes[i - 1].Split('_')[1]) == 1 || int.Parse(currentepisode[i - 1].Split('_')[1]) == 1)
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, 1);
                        }
                        else if (int.Parse(oldepisodes[i - 1].Split('_')[1]) == 0 || int.Parse(currentepisode[i - 1].Split('_')[1]) == 0)
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, 0);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, -1);
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, int.Parse(oldepisodes[i - 1].Split('_')[1]));
                    }
                    // The reward type always comes from the old entry here. In the example above
                    // it stays 2.
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(oldepisodes[i - 1].Split('_')[2]));
                }
            }
            else if(oldepisodes.Length < currentepisode.Length)
            {
                // If the current list is longer, episodes past the end of the old list take both
                // status and type from current.
                for (int i = 1; i <= currentepisode.Length; i++)
                {
                    if (oldepisodes.Length >= i)
                    {
                        if (int.Parse(oldepisodes[i - 1].Split('_')[1]) == 1 || int.Parse(currentepisode[i - 1].Split('_')[1]) == 1)
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, 1);
                        }
                        else if (int.Parse(oldepisodes[i - 1].Split('_')[1]) == 0 || int.Parse(currentepisode[i - 1].Split('_')[1]) == 0)
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, 0);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, -1);
                        }
                        // Where both lists have an entry, the reward type is taken from old, as in
                        // the other branches.
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(oldepisodes[i - 1].Split('_')[2]));
                    }
                    else
                    {
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, int.Parse(currentepisode[i - 1].Split('_')[1]));
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(currentepisode[i - 1].Split('_')[2]));
                    }
                }
            }
            else
            {
                // If both lists are the same length, every episode is merged with the same
                // 1-then-0-then--1 rule.
                for (int i = 1; i <= currentepisode.Length; i++)
                {
                    if (int.Parse(oldepisodes[i - 1].Split('_')[1]) == 1 || int.Parse(currentepisode[i - 1].Split('_')[1]) == 1)
                    {
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, 1);
                    }
                    else if (int.Parse(oldepisodes[i - 1].Split('_')[1]) == 0 || int.Parse(currentepisode[i - 1].Split('_')[1]) == 0)
                    {
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, 0);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + string.Empty, -1);
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", -1);
                    }
                    // This last write sets the reward type from the old entry for every episode in
                    // the equal-length case.
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i + "_RewardType", int.Parse(oldepisodes[i - 1].Split('_')[2]));
                }
            }
        }
    }

    /// <summary>
    /// Deletes status, reward type and start time for episodes 1 up to the episode holding
    /// LastUnlokedLevel. Keys for later episodes stay. Call this while LastUnlokedLevel still holds
    /// the level whose episodes should be cleared.
    /// </summary>
    public void ResetEpisodeRewardPrefs()
    {
        int episodeNumber = this.GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, string.Empty);
        for (int i = 1; i <= episodeNumber; i++)
        {
            PlayerPrefs.DeleteKey("EpisdoeCompleteReward_" + i);
            PlayerPrefs.DeleteKey("EpisdoeCompleteReward_" + i + "_RewardType");
            PlayerPrefs.DeleteKey("Episode_" + i + "_StartTime");
        }
    }

    #endregion



    #region Coins Methods
    /// <summary>
    /// A value that does not parse gives 0. A missing FreeCoin element makes Element return null,
    /// and the Attribute call on it then throws.
    /// </summary>
    public static int GetFreeCoin()
    {
        int value = 0;
        int.TryParse(instance.xdoc_userData.Root.Element("FreeCoin").Attribute("value").Value, out value);
        return value;
    }
    /// <summary>
    /// Passing doSaveXML false leaves the change only in the in-memory document until a later
    /// commit.
    /// </summary>
    public static void SetFreeCoin(int coinValue, bool doSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("FreeCoin").Attribute("value").SetValue(coinValue.ToString());
        if (doSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }
    /// <summary>
    /// This performs the same write as SetFreeCoin.
    /// </summary>
    public static void ResetFreeCoin(int coinValue, bool doSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("FreeCoin").Attribute("value").SetValue(coinValue.ToString());
        if (doSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }

    /// <summary>
    /// A SpentCoin value that does not parse reads as 0.
    /// </summary>
    public static int GetSpentCoin()
    {
        int value = 0;
        int.TryParse(instance.xdoc_userData.Root.Element("SpentCoin").Attribute("value").Value, out value);
        return value;
    }
    /// <summary>
    /// DeductCoins raises this subtotal for coins spent outside in-app deductions.
    /// </summary>
    public static void SetSpentCoin(int coinValue, bool doSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("SpentCoin").Attribute("value").SetValue(coinValue.ToString());
        if (doSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }
    public static void ResetSpentCoin(int coinValue, bool doSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("SpentCoin").Attribute("value").SetValue(coinValue.ToString());
        if (doSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }

    /// <summary>
    /// A PurchasedCoin value that does not parse reads as 0.
    /// </summary>
    public static int GetPurchasedCoin()
    {
        int value = 0;
        int.TryParse(instance.xdoc_userData.Root.Element("PurchasedCoin").Attribute("value").Value, out value);
        return value;
    }
    /// <summary>
    /// AddCoins raises this subtotal for "Purchased" coins, and DeductCoins lowers it when
    /// isDeductCoinInInApp is set.
    /// </summary>
    public static void SetPurchasedCoin(int coinValue, bool doSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("PurchasedCoin").Attribute("value").SetValue(coinValue.ToString());
        if (doSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }
    public static void ResetPurchasedCoin(int coinValue, bool doSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("PurchasedCoin").Attribute("value").SetValue(coinValue.ToString());
        if (doSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }

    /// <summary>
    /// Adds coins to the Player Account.
    /// The string type dictates the type of coins being added.
    /// The default type "Purchased" is for purchased coins.
    /// The  alternative type is "Free" i.e. for free coins.
    /// </summary>
    /// <returns>The coins.</returns>
    /// <param name="CoinCount">Coin count.</param>
    /// <param name="coinType">Coin type.</param>
    public static void AddCoins(int CoinCount, bool shouldUpdateAWS = true, string coinType = "Purchased")
    {
        // The balance is updated before listeners are told, so they receive the new total. They
        // get 0.5f for "Purchased" and 0f for any other type. For example, a balance of 100 plus
        // AddCoins(50, true, "Free") sends 150 with 0f.
        _CoinBalance += CoinCount;
        if (OnCoinUpdated != null)
        {
            if (coinType == "Purchased")
            {
                OnCoinUpdated(_CoinBalance, 0.5f);
            }
            else
            {
                OnCoinUpdated(_CoinBalance, 0f);
            }
        }

        // Only "Purchased" and "Free" change a subtotal. Any other coinType changes just the
        // balance and the Coin node. Each Set call commits, so the user XML can be committed twice
        // in one AddCoins call.
        switch (coinType)
        {
            case "Purchased":
                SetPurchasedCoin(GetPurchasedCoin() + CoinCount, true);
                break;
            case "Free":
                SetFreeCoin(GetFreeCoin() + CoinCount, true);
                // Free coins are also credited to the current level through
                // UpdateFreeCoinsInLevel.
                instance.UpdateFreeCoinsInLevel(CoinCount);
                break;
        }
        // The Coin element is optional here. Without it, the new balance exists only in the static
        // field.
        if (instance.xdoc_userData.Root.Element("Coin") != null)
        {
            instance.xdoc_userData.Root.Element("Coin").Attribute("value").SetValue(_CoinBalance.ToString());
            instance.CommitUserDataXML();
        }
        if (Constants.AWSSync)
        {
            if (shouldUpdateAWS)
            {
                // The remote update runs only when Constants.AWSSync and shouldUpdateAWS are both
                // true. Purchase details are marked with 1 only after the callback reports
                // Success.
                DataBaseManager.Instance.UpdateUserProfileCoins(true, obj =>
                {
                    if (obj == DataBaseManager.RequestStatus.Success)
                    {
                        instance.UpdatePurchaseDetailsNode(1);
                    }
                    else if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                    }
                });
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the balance is short. For example, a balance of 30
    /// and DeductCoins(50) gives false. A deduction equal to the balance is allowed and leaves 0.
    /// </summary>
    public static bool DeductCoins(int CoinCount, bool shouldUpdateAWS = true)
    {
        if (_CoinBalance >= CoinCount)
        {
            _CoinBalance -= CoinCount;
            if (OnCoinUpdated != null)
            {
                OnCoinUpdated(_CoinBalance, 0f);
            }
            // When isDeductCoinInInApp is false, the spend is recorded in three places: the
            // SpentCoin subtotal, the current main level's TotalSpentCoin and the session total.
            if (instance.xdoc_userData.Root.Element("Coin") != null && !instance.isDeductCoinInInApp)
            {
                SetSpentCoin(GetSpentCoin() + CoinCount, true);
                LevelData levelData = instance.GetLevelData(_CurrentLevel, string.Empty);
                if (levelData != null)
                {
                    levelData.TotalSpentCoin += CoinCount;
                    instance.UpdateLevelData(levelData, true);
                }
                SessionManager.Instance.UpdateTotalSpentCoins(CoinCount);
            }
            // When isDeductCoinInInApp is true, the purchased subtotal is reduced instead and no
            // spend is recorded.
            if (instance.xdoc_userData.Root.Element("Coin") != null && instance.isDeductCoinInInApp)
            {
                SetPurchasedCoin(GetPurchasedCoin() - CoinCount, true);
            }
            // This write requires a Coin element in the user XML, unlike the checked writes above.
            instance.xdoc_userData.Root.Element("Coin").Attribute("value").SetValue(_CoinBalance.ToString());
            instance.CommitUserDataXML();
            // The flag is cleared only after a successful deduction, so it applies to one call. A
            // failed call returns before reaching this line and leaves the flag set.
            instance.isDeductCoinInInApp = false;
            if (Constants.AWSSync)
            {
                if (shouldUpdateAWS)
                {
                    // The sync call is UpdateUserProfileData, not the coin-only update that
                    // AddCoins uses.
                    DataBaseManager.Instance.UpdateUserProfileData(true);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the balance to an absolute value and notifies listeners. It does not touch the free,
    /// spent or purchased subtotals, and it never syncs remotely.
    /// </summary>
    public static void ResetCoins(int CoinCount, bool doSaveXML = true)
    {
        _CoinBalance = CoinCount;
        if(OnCoinUpdated != null)
        {
            OnCoinUpdated(_CoinBalance, 0f);
        }
        if (instance.xdoc_userData.Root.Element("Coin") != null)
        {
            instance.xdoc_userData.Root.Element("Coin").Attribute("value").SetValue(_CoinBalance.ToString());
            if (doSaveXML)
            {
                instance.CommitUserDataXML();
            }
        }
    }

    /// <summary>
    /// Sends the current balance to listeners again without changing it, for example so a newly
    /// shown UI can pick it up.
    /// </summary>
    public static void UpdateCoinBalance()
    {
        if (OnCoinUpdated != null)
        {
            OnCoinUpdated(_CoinBalance, 0f);
        }
    }
    #endregion

    #region DateTime Methods

    /// <summary>
    /// Writes both values into the user XML only; nothing here goes to PlayerPrefs.
    /// </summary>
    public static void UpdateActiveDaysPrefs(string date,int day,bool DoSaveXML = true)
    {
        instance.xdoc_userData.Root.Element("LastPlayedDate").Attribute("value").SetValue(date);
        instance.xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").SetValue(day.ToString());

        if (DoSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }
    #endregion

    #region Setting the spent amount
    public static void SetSpentAmount()
    {
    }
    #endregion

    #region Set Total Money Spent
    /// <summary>
    /// The PlayerPrefs copy is written even when DoSaveXML is false; only the XML commit is
    /// optional.
    /// </summary>
    public static void UpdateSpentAmount(float amount,bool DoSaveXML = true)
    {
        PlayerPrefs.SetFloat("TotalSpentAmount", amount);
        instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").SetValue(amount.ToString());
        if (DoSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }

    #endregion

    #region Update Episode Time

    /// <summary>
    /// The PlayerPrefs key holds one start time per episode, found from lastunlockedlevel. The XML
    /// EpisodeStartTime node holds a single value, so it keeps only the latest time.
    /// </summary>
    public static void UpdateEpisodeTime(string time, int lastunlockedlevel, bool DoSaveXML = true)
    {
        PlayerPrefs.SetString("Episode_" + instance.GetEpisodeNumberFromLevelNumber(lastunlockedlevel, string.Empty) + "_StartTime", time);
        instance.xdoc_userData.Root.Element("EpisodeStartTime").Attribute("value").SetValue(time);
        if (DoSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }

    #endregion

    #region Update Sequence

    /// <summary>
    /// Random mode uses Unity's integer Random.Range, whose upper bound is excluded, so any index
    /// from 0 to Count-1 can be picked. Otherwise Number wraps with %: with 4 entries, Number 10
    /// selects index 2. The list must not be empty, and Number must not be negative, because C#'s %
    /// keeps the sign.
    /// </summary>
    public void SetSequence_level(int Number, bool IsRandom)
    {
       
        if (IsRandom)
        {
            levelSequenceDetails = levelSequenceScriptable.lst_LevelSequenceDetails[(UnityEngine.Random.Range(0, levelSequenceScriptable.lst_LevelSequenceDetails.Count))];
        }
        else
        {
            levelSequenceDetails = levelSequenceScriptable.lst_LevelSequenceDetails[Number % levelSequenceScriptable.lst_LevelSequenceDetails.Count];
        }
        // Only the chosen sequenceId is saved to PlayerPrefs. levelSequenceDetails keeps the whole
        // entry in memory.
        SetLevelSequence(levelSequenceDetails.sequenceId);
        
    }
    /// <summary>
    /// This is a coroutine and must be run with StartCoroutine; it waits on the WWW request before
    /// reading it. On success the JSON is expected to hold an "incrementalvalue" object with an "N"
    /// field. If N is missing, sequence stays 0. On a request error, a random sequence is chosen
    /// instead.
    /// </summary>
    public IEnumerator GetLevelSequenceFromServer()
    {

        int sequence = 0;
        string url = "https://icp.example/games/icecreameparadise/gp_api/gp_incrementalvar.php";
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            // The casts assume a JSON object at both levels; any other shape throws
            // InvalidCastException.
            Dictionary<string, object> dict =  (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(www.text);
            foreach (KeyValuePair<string, object> key in dict)
            {
                switch (key.Key)
                {
                    case "incrementalvalue":
                        Dictionary<string, object> dicttemp = (Dictionary<string, object>)key.Value;
                        foreach (KeyValuePair<string, object> key1 in dicttemp)
                        {
                            switch (key1.Key)
                            {
                                case "N":
                                    // The value goes through ToString before TryParseInt, so it is
                                    // handled the same way whatever type the JSON parser produced.
                                    sequence = key1.Value.ToString().TryParseInt(0);
                                    break;
                            }
                        }

                        break;

                }

                    
            }
            SetSequence_level(sequence, false);
        }
        else
        {
            SetSequence_level(0, true);
            if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
            {
            }
        }
    }


    /// <summary>
    /// A player with no stored key gets sequence 1. After that, the stored value from
    /// SetLevelSequence is returned.
    /// </summary>
    public static int GetLevelSequence()
    {
        if (!PlayerPrefs.HasKey("LevelSequence"))
        {
            return 1;
        }
        return PlayerPrefs.GetInt("LevelSequence", -1);
    }
    public static void SetLevelSequence(int sequence)
    {
        PlayerPrefs.SetInt("LevelSequence",  sequence);
    }
    #endregion

    #region Set Level Like Status

    /// <summary>
    /// Reads the main-document LevelData for levelNumber and passes it straight back to
    /// UpdateLevelData with true.
    /// </summary>
    public void SetLevelLikeStatus(int levelNumber, int levelLikeStatus)
    {
        LevelData levelData = GetLevelData(levelNumber, string.Empty);
        UpdateLevelData(levelData,true);
        
    }

    #endregion
}
