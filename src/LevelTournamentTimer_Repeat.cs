using System;
using UnityEngine;

/// <summary>
/// Counts down, in whole seconds, to the start of the level tournament's repeat round and pushes
/// an "hh:mm:ss" string to listeners each tick, subtracting time spent paused or unfocused. The
/// repeat round can be started once RemainingTime_Repeat has reached zero.
/// </summary>
public class LevelTournamentTimer_Repeat : CountdownTimer<LevelTournamentTimer_Repeat>
{
    public static event Action<string> OnLevelTournamentRepeatModeTimerUpdateEvent;

    public double RemainingTime_Repeat { get { return RemainingTime; } set { RemainingTime = value; } }

    protected override void UpdateTimer()
    {
        if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
            OnLevelTournamentRepeatModeTimerUpdateEvent(TimeText());
    }
}
