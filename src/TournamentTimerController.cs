using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts a tournament down in whole seconds and pushes an "hh:mm:ss" string to listeners each
/// tick, subtracting time spent paused or unfocused.
/// </summary>
public class TournamentTimerController : CountdownTimer<TournamentTimerController>
{
    public static event Action<string> OnTournamentTimerUpdateEvent;

    public double TournamentRemainingTime { get { return RemainingTime; } set { RemainingTime = value; } }

    public Text txtTimer;

    protected override bool PauseCountsAtZero
    {
        get { return true; }
    }

    protected override void OnTick()
    {
        UpdateTimer();
    }

    protected override void OnTimeUp()
    {
        TournamentController.Instance.CallAfterTimerStop();
    }

    protected override void UpdateTimer()
    {
        if (OnTournamentTimerUpdateEvent != null)
            OnTournamentTimerUpdateEvent(TimeText());
    }
}
