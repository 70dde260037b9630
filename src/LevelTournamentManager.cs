using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Runs the level tournament (Level_5 / Level_10): a row of 5 or 10 levels on a map of its own,
/// open only between the tournament's server start and end times, that pays its rewards when the
/// last level is won. In a Level_5 tournament a lost level sends the player back to level 1.
/// The tournament is kept in PlayerPrefs: "LevelTournamentDetails" ("Id|EventType|levelSlot"),
/// "LevelTournamentRewardsDetails" (the server's reward list) and "LevelTournamentEndTime"; its
/// level progress is kept in Theme_LevelData.xml under the tournament type's name.
/// </summary>
public class LevelTournamentManager : Singleton<LevelTournamentManager>
{
    /// <summary>
    /// The running level tournament as the screens read it.
    /// </summary>
    [Serializable]
    public class LevelTournamentData
    {
        public int tournamentId;
        public TournamentTypes tournamentType;
        public int totalLevels;
        public List<RewardDetails> rewards = new List<RewardDetails>();
        /// <summary>
        /// Picks the level set: the levels are read from "Xmls/Levels/Level5_&lt;levelSlot&gt;" or
        /// "Level10_&lt;levelSlot&gt;".
        /// </summary>
        public int levelSlot;
    }

    /// <summary>
    /// Raised with true when a level tournament opens and with false when it closes.
    /// </summary>
    public static event Action<TournamentTypes, bool> OnTournamentStartEvent;

    public LevelTournamentData CurrentTournamentDetails;

    /// <summary>
    /// The tournament level the player is on (1 to totalLevels).
    /// </summary>
    public int CurrentLevelProgress = 1;

    /// <summary>
    /// Restores the level tournament saved on this device. A tournament whose end time has passed
    /// is ended here; it cannot be entered any more.
    /// </summary>
    public void InitLevelTournament()
    {
        Singleton<TournamentManager>.Instance.LoadRepeatModeStatus();
        LevelTournamentData data = ReadDetails(PlayerPrefs.GetString("LevelTournamentDetails", string.Empty), PlayerPrefs.GetString("LevelTournamentRewardsDetails", string.Empty));
        if (data == null)
        {
            return;
        }
        CurrentTournamentDetails = data;
        double remaining = GetRemainingSeconds();
        if (remaining <= 0)
        {
            EndLevelTournamentEvent();
            return;
        }
        // A Level_5 level that was started and never won (the game was closed during it) is lost
        // like a failed one.
        if (data.tournamentType == TournamentTypes.Level_5 && PlayerPrefs.HasKey("Tournament_LevelStarted") && PlayerPrefs.GetInt("Tournament_LevelStarted", 0) != PlayerPrefs.GetInt("Tournament_LevelCompleted", 0))
        {
            UserProfile.instance.DeleteLevelProgress_Tournament(TournamentTypes.Level_5, false);
        }
        CurrentLevelProgress = GetSavedProgress(data);
        ActivateTournament(data, remaining);
        if (Singleton<TournamentManager>.Instance.GetCurrentLTRepeatMode() == 2)
        {
            Singleton<TournamentManager>.Instance.StartRepeatModeTimer();
        }
    }

    /// <summary>
    /// Takes the level tournament the server has running now. It is opened only if its type is a
    /// level tournament, its start time has come and more than LT_MinSeconds remain before its
    /// end time. A tournament other than the saved one replaces it and starts from level 1.
    /// </summary>
    public void StartLevelTournament(LevelTournamentDetails details)
    {
        if (details == null)
        {
            return;
        }
        TournamentTypes type;
        if (!Enum.TryParse(details.EventType, out type) || type == TournamentTypes.TrophyTournament)
        {
            return;
        }
        DateTime now = IpAddressManager.Instance.GetCurrentServerTime();
        DateTime startTime;
        DateTime endTime;
        if (!DateTime.TryParse(details.StartDate, out startTime) || !DateTime.TryParse(details.EndDate, out endTime))
        {
            return;
        }
        if (startTime > now)
        {
            return;
        }
        double remaining = (endTime - now).TotalSeconds;
        if (remaining <= Constants.LT_MinSeconds)
        {
            return;
        }

        LevelTournamentData saved = ReadDetails(PlayerPrefs.GetString("LevelTournamentDetails", string.Empty), string.Empty);
        LevelTournamentData data;
        if (saved != null && saved.tournamentId == details.Id && saved.tournamentType == type)
        {
            data = ReadDetails(PlayerPrefs.GetString("LevelTournamentDetails", string.Empty), PlayerPrefs.GetString("LevelTournamentRewardsDetails", string.Empty));
            PlayerPrefs.SetString("LevelTournamentEndTime", details.EndDate);
            CurrentLevelProgress = GetSavedProgress(data);
        }
        else
        {
            // A new tournament: the progress and repeat round of the previous one are dropped.
            UserProfile.instance.DeleteAllProgress_Tournament();
            Singleton<TournamentManager>.Instance.ResetRepeatMode();
            Singleton<TournamentManager>.Instance.RepeatModeCount = 1;
            PlayerPrefs.SetInt("LevelTournament_RepeatModeStatus", 1);

            // One level set of each kind ships (Level5_1, Level10_1): every tournament plays it.
            string detailsText = details.Id + "|" + type + "|1";
            string rewardsText = details.Rewards ?? string.Empty;
            PlayerPrefs.SetString("LevelTournamentDetails", detailsText);
            PlayerPrefs.SetString("LevelTournamentRewardsDetails", rewardsText);
            PlayerPrefs.SetString("LevelTournamentEndTime", details.EndDate);
            PlayerPrefs.DeleteKey("Tournament_LevelStarted");
            PlayerPrefs.DeleteKey("Tournament_LevelCompleted");
            data = ReadDetails(detailsText, rewardsText);
            CurrentLevelProgress = 1;
            Singleton<DataBaseManager>.Instance.UpdateLevelTournamentUserCount(details.Id);
        }
        // No new tournament is looked for before this one's end time.
        PlayerPrefs.SetString("LevelTournamentStatus", details.EndDate);
        ActivateTournament(data, remaining);
    }

    /// <summary>
    /// Enters the tournament's map at the player's current tournament level. Nothing happens when
    /// the tournament has closed. When the repeat round is due it is started first.
    /// </summary>
    public void StartTournamentLevels()
    {
        if (CurrentTournamentDetails == null || LevelTournamentTimer.Instance.RemainingTime <= 0)
        {
            return;
        }
        TournamentManager tournamentManager = Singleton<TournamentManager>.Instance;
        if (tournamentManager.GetCurrentLTRepeatMode() == 2 && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty)))
        {
            if (LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat > 1)
            {
                return;
            }
            StartRepeatRound();
        }

        string theme = CurrentTournamentDetails.tournamentType.ToString();
        if (CurrentLevelProgress < 1)
        {
            CurrentLevelProgress = 1;
        }
        AddLevelRowIfMissing(theme, CurrentLevelProgress);
        tournamentManager.IsTournamentLevelRunning = true;
        UserProfile.instance.GetThemeLevelDetails(theme);
        UserProfile.SetThemeLastUnlokedLevel(CurrentLevelProgress);
        UserProfile.SetCurrentLevel(CurrentLevelProgress);
        PlayerPrefs.SetInt("LevelTournamentPopup", 1);
    }

    /// <summary>
    /// The file of a tournament level, as the booster screen reads it: from "Xmls/Levels/Level5_&lt;slot&gt;"
    /// or "Level10_&lt;slot&gt;" ("/upper" in the repeat round), the level number mapped through
    /// RandomlevelDetails; null when there is none.
    /// </summary>
    public XDocument ReadLevelFile(int levelNo)
    {
        TournamentManager tournamentManager = Singleton<TournamentManager>.Instance;
        string folder = (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5 ? "Level5" : "Level10") + "_" + CurrentTournamentDetails.levelSlot + (tournamentManager.isRepeatMode ? "/upper" : string.Empty);
        int fileNo;
        if (!tournamentManager.RandomlevelDetails.TryGetValue(levelNo, out fileNo))
        {
            fileNo = levelNo;
        }
        TextAsset file = Resources.Load<TextAsset>("Xmls/Levels/" + folder + "/Level-" + fileNo);
        return file == null ? null : XDocument.Parse(file.text);
    }

    /// <summary>
    /// Records that a Level_5 tournament level was started (won = false) or won (won = true).
    /// </summary>
    public void SetLevelStatus(int level, bool won)
    {
        if (won)
        {
            PlayerPrefs.SetInt("Tournament_LevelCompleted", level);
        }
        else
        {
            PlayerPrefs.SetInt("Tournament_LevelStarted", level);
        }
    }

    /// <summary>
    /// Leaves the tournament's map. A tournament whose time is over is ended as well.
    /// </summary>
    public void StopTournament()
    {
        Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
        if (CurrentTournamentDetails != null && LevelTournamentTimer.Instance.RemainingTime <= 0 && PlayerPrefs.HasKey("LevelTournamentDetails"))
        {
            EndLevelTournamentEvent();
        }
    }

    /// <summary>
    /// Ends the level tournament for this player: its timers stop, its progress and saved data are
    /// removed and the close event is raised. CurrentTournamentDetails stays readable for the
    /// screens that are still showing it.
    /// </summary>
    public void EndLevelTournamentEvent()
    {
        LevelTournamentTimer.Instance.StopTimer();
        Singleton<TournamentManager>.Instance.ResetRepeatMode();
        UserProfile.instance.DeleteAllProgress_Tournament();
        PlayerPrefs.DeleteKey("LevelTournamentEndTime");
        CurrentLevelProgress = 1;
        if (CurrentTournamentDetails != null)
        {
            InvokeTournamentCloseEvent(CurrentTournamentDetails.tournamentType);
        }
    }

    /// <summary>
    /// Takes the tournament off the active list and tells the listeners it has closed.
    /// </summary>
    public void InvokeTournamentCloseEvent(TournamentTypes type)
    {
        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove(type);
        if (OnTournamentStartEvent != null)
        {
            OnTournamentStartEvent(type, false);
        }
    }

    /// <summary>
    /// Called by LevelTournamentTimer when the end time is reached. Off the tournament's map the
    /// tournament ends at once; on it, the closed popup is shown (now if the map is on top,
    /// otherwise when the screen above it closes).
    /// </summary>
    public void OnTournamentTimeOver()
    {
        if (!Singleton<TournamentManager>.Instance.IsTournamentLevelRunning)
        {
            EndLevelTournamentEvent();
            return;
        }
        StackManager.Instance.DoCheckTournamentCloseFlow = true;
        GameObject topScreen = StackManager.Instance.PeekScreen();
        if (topScreen != null && topScreen.name == "EpisodeScreen" && EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            EpisodeScreenManager.instance.LevelTournamentManager_OnTournamentStartEvent(CurrentTournamentDetails.tournamentType, false);
            StackManager.Instance.DoCheckTournamentCloseFlow = false;
            StackManager.Instance.SpawnUIScreen("LevelTournament_Closed");
        }
    }

    void ActivateTournament(LevelTournamentData data, double remainingSeconds)
    {
        CurrentTournamentDetails = data;
        List<TournamentTypes> activeTournaments = Singleton<TournamentManager>.Instance.CurrentActiveTournaments;
        activeTournaments.Remove(TournamentTypes.Level_5);
        activeTournaments.Remove(TournamentTypes.Level_10);
        activeTournaments.Add(data.tournamentType);
        LevelTournamentTimer.Instance.RemainingTime = Math.Floor(remainingSeconds);
        LevelTournamentTimer.Instance.StartTimer();
        if (OnTournamentStartEvent != null)
        {
            OnTournamentStartEvent(data.tournamentType, true);
        }
    }

    /// <summary>
    /// The repeat round plays the same tournament again from level 1, with its saved copy.
    /// </summary>
    void StartRepeatRound()
    {
        string details = PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty);
        string rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat", string.Empty);
        LevelTournamentData data = ReadDetails(details, rewards);
        if (data == null)
        {
            return;
        }
        UserProfile.instance.DeleteAllProgress_Tournament();
        PlayerPrefs.SetString("LevelTournamentDetails", details);
        PlayerPrefs.SetString("LevelTournamentRewardsDetails", rewards);
        PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournamentPopup");
        Singleton<TournamentManager>.Instance.StartRepeatMode();
        CurrentTournamentDetails = data;
        CurrentLevelProgress = 1;
    }

    /// <summary>
    /// Seconds left before "LevelTournamentEndTime" by the server clock; 0 when none is saved.
    /// </summary>
    double GetRemainingSeconds()
    {
        DateTime endTime;
        if (!DateTime.TryParse(PlayerPrefs.GetString("LevelTournamentEndTime", string.Empty), out endTime))
        {
            return 0;
        }
        double remaining = (endTime - IpAddressManager.Instance.GetCurrentServerTime()).TotalSeconds;
        return remaining > 0 ? remaining : 0;
    }

    /// <summary>
    /// The first tournament level not yet won, from the saved level records.
    /// </summary>
    int GetSavedProgress(LevelTournamentData data)
    {
        int lastWon = 0;
        XDocument themeLevels = UserProfile.instance.Theme_xdoc_levelData;
        if (themeLevels != null && themeLevels.Root != null)
        {
            foreach (XElement level in themeLevels.Root.Elements("level"))
            {
                if (level.Attribute("Theme") != null && level.Attribute("Theme").Value == data.tournamentType.ToString() && level.Attribute("LevelScore").Value.TryParseInt(0) > 0)
                {
                    lastWon = Mathf.Max(lastWon, level.Attribute("LevelNo").Value.TryParseInt(0));
                }
            }
        }
        int progress = lastWon + 1;
        return progress > data.totalLevels ? data.totalLevels : progress;
    }

    /// <summary>
    /// The level list of a theme is read from its records, so the level being entered needs one.
    /// </summary>
    void AddLevelRowIfMissing(string theme, int levelNo)
    {
        XDocument themeLevels = UserProfile.instance.Theme_xdoc_levelData;
        bool exists = themeLevels.Root.Elements("level").Any(o => o.Attribute("Theme") != null && o.Attribute("Theme").Value == theme && o.Attribute("LevelNo").Value.TryParseInt(0) == levelNo);
        if (!exists)
        {
            LevelData data = new LevelData()
            {
                EpisodeNumber = 1,
                Unique_Id = UserProfile.uniqueId,
                FB_Id = Singleton<FacebookManager>.Instance.MeId,
                LevelNo = levelNo,
                TotalCoins = UserProfile.CoinBalance,
                Theme = theme
            };
            UserProfile.instance.AddNewDataToXML(data, true, theme);
        }
    }

    /// <summary>
    /// Reads "Id|EventType|levelSlot" and the reward list ("Type_Count" items separated by
    /// commas); null when the details are missing or not a level tournament.
    /// </summary>
    LevelTournamentData ReadDetails(string details, string rewards)
    {
        if (string.IsNullOrEmpty(details))
        {
            return null;
        }
        string[] parts = details.Split('|');
        TournamentTypes type;
        if (parts.Length < 3 || !Enum.TryParse(parts[1], out type) || type == TournamentTypes.TrophyTournament)
        {
            return null;
        }
        LevelTournamentData data = new LevelTournamentData();
        data.tournamentId = parts[0].TryParseInt(0);
        data.tournamentType = type;
        data.totalLevels = type == TournamentTypes.Level_5 ? 5 : 10;
        data.levelSlot = parts[2].TryParseInt(1);
        if (!string.IsNullOrEmpty(rewards))
        {
            data.rewards = Singleton<DataBaseManager>.Instance.GetRewardsList(rewards.Split(','));
        }
        return data;
    }
}
