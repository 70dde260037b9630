using System;
using UnityEngine;

/// <summary>
/// Counts the level tournament down in whole seconds to the tournament's server end time and
/// pushes an "hh:mm:ss" string to listeners each tick, subtracting time spent paused or
/// unfocused. The tournament can be entered only while RemainingTime is above zero.
/// </summary>
public class LevelTournamentTimer : Singleton<LevelTournamentTimer>
{
    public static event Action<string> OnLevelTournamentTimerUpdateEvent;

    public double RemainingTime;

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
        RemainingTime = 0;
        UpdateTimer();
    }

    void CalculateTimer()
    {
        RemainingTime -= 1;
        if (RemainingTime <= 0)
        {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");
            UpdateTimer();
            if (LevelTournamentManager.Instance != null)
            {
                LevelTournamentManager.Instance.OnTournamentTimeOver();
            }
        }
        else
        {
            UpdateTimer();
        }
    }

    void UpdateTimer()
    {
        // 3725 seconds gives "01:02:05"; hours are not wrapped at 24.
        if (OnLevelTournamentTimerUpdateEvent != null)
            OnLevelTournamentTimerUpdateEvent((((int)RemainingTime) / 3600).ToString("00") + ":" + ((((int)RemainingTime) % 3600) / 60).ToString("00") + ":" + ((((int)RemainingTime) % 3600) % 60).ToString("00"));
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
            if (RemainingTime > 0)
                RemainingTime -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
