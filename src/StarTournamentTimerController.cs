using System;
using UnityEngine;

/// <summary>
/// Counts the star tournament down in whole seconds, subtracting time spent paused or unfocused;
/// at zero the star tournament is closed.
/// </summary>
public class StarTournamentTimerController : CountdownTimer<StarTournamentTimerController>
{
    public double TournamentRemainingTime { get { return RemainingTime; } set { RemainingTime = value; } }

    protected override bool PauseCountsAtZero
    {
        get { return true; }
    }

    protected override void OnTimeUp()
    {
        StarTournamentController.Instance.CallAfterTimerStop();
    }
}
