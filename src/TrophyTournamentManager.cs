using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Runs the trophy tournament: while it is open (between its server start and end times), every
/// new level won in a row moves the trophy bar one step (1 to 5); steps 1, 3 and 5 win the bronze,
/// silver and gold trophy, whose powers are that tier's rewards. Losing a new level loses the bar.
/// Progress is kept in "TrophyStatus" as "&lt;step&gt;_&lt;level&gt;"; the running tournament in
/// "TrophyTournamentStarted", "TrophyTournamentEndTime" and "TrophyTournamentRewards".
/// </summary>
public class TrophyTournamentManager : Singleton<TrophyTournamentManager>
{
    /// <summary>
    /// The running trophy tournament as the screens read it.
    /// </summary>
    [Serializable]
    public class TrophyTournamentData
    {
        public int tournamentId;
        /// <summary>
        /// The rewards of the bronze, silver and gold trophy, in that order. On the server they
        /// are one text: the three tiers separated by '|', each a comma-separated list of
        /// "Type_Count" items.
        /// </summary>
        public List<List<RewardDetails>> reward = new List<List<RewardDetails>>();
    }

    /// <summary>
    /// Raised with true when a trophy tournament opens and with false when it ends.
    /// </summary>
    public static event Action<bool> TrophyTournamentStartStopEvent;

    /// <summary>
    /// The step the trophy screen last showed; the screen animates from it to GetTrophyStatus().
    /// </summary>
    public int TrophyStatusCount = 0;

    public TrophyTournamentData CurrentTournamentDetails;

    public bool isfromEpisodeScreen = false;
    public bool isOpenBoostScreen = false;
    public bool isLossTrophy = false;

    /// <summary>
    /// Restores the trophy tournament saved on this device; one whose end time has passed is
    /// ended here.
    /// </summary>
    public void InitTrophyTournament()
    {
        if (PlayerPrefs.GetInt("TrophyTournamentStarted", 0) != 1)
        {
            return;
        }
        double remaining = GetRemainingSeconds(PlayerPrefs.GetString("TrophyTournamentEndTime", string.Empty));
        if (remaining <= 0)
        {
            EndTrophyTournament();
            return;
        }
        TrophyStatusCount = GetTrophyStatus();
        ActivateTournament(PlayerPrefs.GetString("TrophyTournamentId", "0").TryParseInt(0), PlayerPrefs.GetString("TrophyTournamentRewards", string.Empty), remaining);
    }

    /// <summary>
    /// Takes the trophy tournament the server has running now. It is opened only while its end
    /// time is ahead; the player starts with an empty bar.
    /// </summary>
    public void StartTropyTournament(TrophyTournamentDetails details)
    {
        if (details == null)
        {
            return;
        }
        DateTime startTime;
        if (!DateTime.TryParse(details.StartDate, out startTime) || startTime > IpAddressManager.Instance.GetCurrentServerTime())
        {
            return;
        }
        double remaining = GetRemainingSeconds(details.EndDate);
        if (remaining <= 0)
        {
            return;
        }
        ClearProgress();
        PlayerPrefs.SetInt("TrophyTournamentStarted", 1);
        PlayerPrefs.SetString("TrophyTournamentId", details.Id.ToString());
        PlayerPrefs.SetString("TrophyTournamentEndTime", details.EndDate);
        PlayerPrefs.SetString("TrophyTournamentRewards", details.Rewards ?? string.Empty);
        Singleton<DataBaseManager>.Instance.UpdateTrophyTournamentUserCount(details.Id);
        ActivateTournament(details.Id, details.Rewards, remaining);
    }

    /// <summary>
    /// Ends the trophy tournament for this player: its timer stops and its progress is removed.
    /// </summary>
    public void EndTrophyTournament()
    {
        if (Trophy_Timer.Instance != null)
        {
            Trophy_Timer.Instance.CancelInvoke("CalculateTimer");
            Trophy_Timer.Instance.TrophyTime = 0;
        }
        ClearProgress();
        PlayerPrefs.SetInt("TrophyTournamentStarted", 0);
        PlayerPrefs.DeleteKey("TrophyTournamentEndTime");
        PlayerPrefs.DeleteKey("TrophyTournamentRewards");
        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove(TournamentTypes.TrophyTournament);
        if (TrophyTournamentStartStopEvent != null)
        {
            TrophyTournamentStartStopEvent(false);
        }
    }

    /// <summary>
    /// The bar step the player has reached (0 to 5).
    /// </summary>
    public int GetTrophyStatus()
    {
        if (!PlayerPrefs.HasKey("TrophyStatus"))
        {
            return 0;
        }
        string[] status = PlayerPrefs.GetString("TrophyStatus", string.Empty).Split('_');
        int step = status[0].TryParseInt(0);
        return step > 5 ? 5 : step;
    }

    /// <summary>
    /// The level whose win last moved the bar.
    /// </summary>
    public int GetLastTrophyLevel()
    {
        string[] status = PlayerPrefs.GetString("TrophyStatus", string.Empty).Split('_');
        if (status.Length < 2)
        {
            return 0;
        }
        return status[1].TryParseInt(0);
    }

    /// <summary>
    /// The trophy held (isCurrent) or the one the next win reaches: 1 bronze, 2 silver, 3 gold,
    /// 0 none.
    /// </summary>
    public int GetCurrentTrophyNO(bool isCurrent = true)
    {
        int step = GetTrophyStatus();
        if (!isCurrent && step < 5)
        {
            step++;
        }
        if (step <= 0)
        {
            return 0;
        }
        else if (step <= 2)
        {
            return 1;
        }
        else if (step <= 4)
        {
            return 2;
        }
        return 3;
    }

    /// <summary>
    /// The powers of the trophy held, placed free on the board of the next level; none while the
    /// bar is not started.
    /// </summary>
    public List<PowerDetails> GetTrophyPowers()
    {
        List<PowerDetails> powers = new List<PowerDetails>();
        int trophy = GetCurrentTrophyNO();
        if (trophy > 0 && isTrophyProgressStart())
        {
            foreach (RewardDetails reward in CurrentTournamentDetails.reward[trophy - 1])
            {
                powers.Add(new PowerDetails((int)reward.Id, 0, false, 0, false, 0, true, reward.Value));
            }
        }
        return powers;
    }

    /// <summary>
    /// True while the tournament is open and the player has started the bar, so a lost level
    /// would lose it.
    /// </summary>
    public bool isTrophyProgressStart()
    {
        return Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament)
            && Trophy_Timer.Instance.TrophyTime > 0
            && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel
            && PlayerPrefs.HasKey("TrophyStatus");
    }

    /// <summary>
    /// Called when the trophy reward popup closes: the trophy screen under it closes too and the
    /// episode screen goes on with its popups (or the booster screen). Reaching gold is reported
    /// as a completed tournament.
    /// </summary>
    public void TrophyProgressRemoveScreen()
    {
        if (GetTrophyStatus() >= 5)
        {
            PlayerPrefs.SetInt("TrophyTournamentCompleted", 1);
            Singleton<DataBaseManager>.Instance.UpdateTrophyTournamentCompleteUser(PlayerPrefs.GetString("TrophyTournamentId", "0"), false);
        }
        // The same flow as the trophy screen's OK button; the flags are read first because the
        // screen clears them when it closes.
        bool fromEpisodeScreen = isfromEpisodeScreen;
        bool openBoostScreen = isOpenBoostScreen;
        bool fromTrophyButton = EpisodeScreen.instance != null && EpisodeScreen.instance.isTrophyBtnPressed;
        GameObject topScreen = StackManager.Instance.PeekScreen();
        if (topScreen != null && topScreen.name == "TrophyTournament")
        {
            StackManager.Instance.OnBackButtonPressed(true);
            if (EpisodeScreenManager.instance != null && fromEpisodeScreen)
            {
                if (openBoostScreen)
                {
                    EpisodeScreenManager.instance.OnCallBoostEnable();
                }
                else
                {
                    EpisodeScreenManager.instance.CallOtherPopupCodeFromTrophy();
                }
            }
            if (EpisodeScreenManager.instance != null && fromTrophyButton)
            {
                UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
                EpisodeScreenManager.instance.OnCallBoostEnable();
            }
        }
    }

    void ActivateTournament(int tournamentId, string rewards, double remainingSeconds)
    {
        CurrentTournamentDetails = new TrophyTournamentData();
        CurrentTournamentDetails.tournamentId = tournamentId;
        string[] tiers = string.IsNullOrEmpty(rewards) ? new string[0] : rewards.Split('|');
        for (int i = 0; i < 3; i++)
        {
            if (i < tiers.Length)
            {
                CurrentTournamentDetails.reward.Add(Singleton<DataBaseManager>.Instance.GetRewardsList(tiers[i].Split(',')));
            }
            else
            {
                CurrentTournamentDetails.reward.Add(new List<RewardDetails>());
            }
        }
        List<TournamentTypes> activeTournaments = Singleton<TournamentManager>.Instance.CurrentActiveTournaments;
        if (!activeTournaments.Contains(TournamentTypes.TrophyTournament))
        {
            activeTournaments.Add(TournamentTypes.TrophyTournament);
        }
        Trophy_Timer.Instance.TrophyTime = Math.Floor(remainingSeconds);
        Trophy_Timer.Instance.StartTrophyTimer();
        if (TrophyTournamentStartStopEvent != null)
        {
            TrophyTournamentStartStopEvent(true);
        }
    }

    void ClearProgress()
    {
        PlayerPrefs.DeleteKey("TrophyStatus");
        PlayerPrefs.DeleteKey("TrophyLevelStatus");
        PlayerPrefs.DeleteKey("TrophyTournamentPopup");
        PlayerPrefs.DeleteKey("TrophyLoassPopup");
        TrophyStatusCount = 0;
        isLossTrophy = false;
    }

    /// <summary>
    /// Seconds left before the given server time; 0 when it has passed or does not parse.
    /// </summary>
    double GetRemainingSeconds(string endDate)
    {
        DateTime endTime;
        if (!DateTime.TryParse(endDate, out endTime))
        {
            return 0;
        }
        double remaining = (endTime - IpAddressManager.Instance.GetCurrentServerTime()).TotalSeconds;
        return remaining > 0 ? remaining : 0;
    }
}
