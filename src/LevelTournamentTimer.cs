using System;
using UnityEngine;

/// <summary>
/// Counts the level tournament down in whole seconds to the tournament's server end time and
/// pushes an "hh:mm:ss" string to listeners each tick, subtracting time spent paused or
/// unfocused. The tournament can be entered only while RemainingTime is above zero.
/// </summary>
public class LevelTournamentTimer : CountdownTimer<LevelTournamentTimer>
{
    public static event Action<string> OnLevelTournamentTimerUpdateEvent;

    protected override void OnTimeUp()
    {
        base.OnTimeUp();
        if (LevelTournamentManager.Instance != null)
        {
            LevelTournamentManager.Instance.OnTournamentTimeOver();
        }
    }

    protected override void UpdateTimer()
    {
        if (OnLevelTournamentTimerUpdateEvent != null)
            OnLevelTournamentTimerUpdateEvent(TimeText());
    }
}
