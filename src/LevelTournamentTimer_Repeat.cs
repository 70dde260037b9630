using System;
using UnityEngine;

/// <summary>
/// Counts down, in whole seconds, to the start of the level tournament's repeat round and pushes
/// an "hh:mm:ss" string to listeners each tick, subtracting time spent paused or unfocused. The
/// repeat round can be started once RemainingTime_Repeat has reached zero.
/// </summary>
public class LevelTournamentTimer_Repeat : Singleton<LevelTournamentTimer_Repeat>
{
    public static event Action<string> OnLevelTournamentRepeatModeTimerUpdateEvent;

    public double RemainingTime_Repeat;

    private float pauseTime;
    private float resumeTime;

    public void StartTimer()
    {
        // Cancelling first keeps a second call from stacking another one-second repeat.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
        }
        InvokeRepeating("CalculateTimer", 0, 1);
    }

    public void StopTimer()
    {
        CancelInvoke("CalculateTimer");
        RemainingTime_Repeat = 0;
        UpdateTimer();
    }

    void CalculateTimer()
    {
        RemainingTime_Repeat -= 1;
        if (RemainingTime_Repeat <= 0)
        {
            RemainingTime_Repeat = 0;
            CancelInvoke("CalculateTimer");
            UpdateTimer();
        }
        else
        {
            UpdateTimer();
        }
    }

    void UpdateTimer()
    {
        // 3725 seconds gives "01:02:05"; hours are not wrapped at 24.
        if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
            OnLevelTournamentRepeatModeTimerUpdateEvent((((int)RemainingTime_Repeat) / 3600).ToString("00") + ":" + ((((int)RemainingTime_Repeat) % 3600) / 60).ToString("00") + ":" + ((((int)RemainingTime_Repeat) % 3600) % 60).ToString("00"));
    }

    /// <summary>
    /// Focus loss and pause can both fire for one background trip; this flag makes each pause and
    /// each resume count only once.
    /// </summary>
    private bool isPauseCalled = false;

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // This can push the time below zero; the next tick clamps it and closes the tournament.
            if (RemainingTime_Repeat > 0)
                RemainingTime_Repeat -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
