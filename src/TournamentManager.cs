using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps which tournaments are active for this player, whether the player is on the level
/// tournament's own map, and the level tournament's repeat mode (a second round, with the harder
/// "upper" levels, that opens some time after the first round is completed).
/// </summary>
public class TournamentManager : Singleton<TournamentManager>
{
    /// <summary>
    /// Level_5 / Level_10 while a level tournament is open, TrophyTournament while a trophy
    /// tournament is open.
    /// </summary>
    public List<TournamentTypes> CurrentActiveTournaments = new List<TournamentTypes>();

    /// <summary>
    /// True while the episode screen shows the level tournament's map instead of the regular one.
    /// </summary>
    public bool IsTournamentLevelRunning = false;

    /// <summary>
    /// Tournament level number to the level file played for it.
    /// </summary>
    public Dictionary<int, int> RandomlevelDetails = new Dictionary<int, int>();

    /// <summary>
    /// Tournament level numbers drawn as hard levels.
    /// </summary>
    public List<int> HardLevels = new List<int>();

    /// <summary>
    /// True while the repeat round is played; its levels come from the "upper" folder.
    /// </summary>
    public bool isRepeatMode = false;

    /// <summary>
    /// 1 = the level tournament, 2 = repeat round scheduled, 3 = repeat round started. Kept in
    /// "LevelTournament_RepeatModeStatus".
    /// </summary>
    public int RepeatModeCount = 0;

    /// <summary>
    /// The name of the active level tournament ("Level_5" or "Level_10"), or "" when none is
    /// active. It is also the Theme of that tournament's level records.
    /// </summary>
    public string GetCurrentRunningLevelTournamentName()
    {
        if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            return TournamentTypes.Level_5.ToString();
        }
        else if (CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
        {
            return TournamentTypes.Level_10.ToString();
        }
        return string.Empty;
    }

    public int GetCurrentLTRepeatMode()
    {
        return RepeatModeCount;
    }

    /// <summary>
    /// Marks the repeat round as scheduled, so completing the level tournament enters repeat mode
    /// only once.
    /// </summary>
    public void SetLTRepeatModeStatus()
    {
        RepeatModeCount = 2;
        PlayerPrefs.SetInt("LevelTournament_RepeatModeStatus", RepeatModeCount);
    }

    /// <summary>
    /// Loads the repeat state saved for the current level tournament.
    /// </summary>
    public void LoadRepeatModeStatus()
    {
        RepeatModeCount = PlayerPrefs.GetInt("LevelTournament_RepeatModeStatus", 0);
        isRepeatMode = RepeatModeCount >= 3;
    }

    /// <summary>
    /// Counts down to the start time of the repeat round saved by the completion popup.
    /// </summary>
    public void StartRepeatModeTimer()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournament_RepeatModeStartTime", string.Empty)))
        {
            return;
        }
        // The start time by the server clock, or by the device's unbiased clock when no server
        // time is known.
        System.DateTime repeatStart = UserProfile.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournament_RepeatModeStartTime", string.Empty), "LevelTournament_RepeatModeStartTime_Unbiased");
        double remaining = (repeatStart - UserProfile.instance.GetCurrentTime()).TotalSeconds;
        LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat = remaining > 0 ? System.Math.Floor(remaining) : 0;
        LevelTournamentTimer_Repeat.Instance.StartTimer();
    }

    /// <summary>
    /// Begins the repeat round: the saved copy of the tournament becomes current again, with its
    /// progress cleared.
    /// </summary>
    public void StartRepeatMode()
    {
        RepeatModeCount = 3;
        isRepeatMode = true;
        PlayerPrefs.SetInt("LevelTournament_RepeatModeStatus", RepeatModeCount);
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");
    }

    /// <summary>
    /// Forgets the repeat round, for a new or ended level tournament.
    /// </summary>
    public void ResetRepeatMode()
    {
        isRepeatMode = false;
        RepeatModeCount = 0;
        PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");
        if (LevelTournamentTimer_Repeat.Instance != null)
        {
            LevelTournamentTimer_Repeat.Instance.StopTimer();
        }
    }
}
