using UnityEngine;

/// <summary>
/// The countdown shared by the star tournament's, the level tournament's, its repeat round's and
/// the level gift event's timers: counts RemainingTime down in whole seconds,
/// subtracting time spent paused or unfocused, and stops at zero. Each timer adds what it does on a
/// tick and at zero.
/// </summary>
public abstract class CountdownTimer<T> : Singleton<T> where T : CountdownTimer<T>
{
    public double RemainingTime;

    private float pauseTime;
    private float resumeTime;

    public void StartTimer()
    {
        // Cancelling first keeps a second call from stacking another one-second repeat, which
        // would make the countdown run twice as fast.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1);
        }
        else
            InvokeRepeating("CalculateTimer", 0, 1);
    }

    public void StopTimer()
    {
        CancelInvoke("CalculateTimer");
        RemainingTime = 0;
        UpdateTimer();
    }

    //Calculate remaining time for the countdown's end.
    void CalculateTimer()
    {
        // The repeat starts with zero delay, so one second comes off immediately when the timer
        // starts.
        RemainingTime -= 1;
        OnTick();

        if (RemainingTime <= 0)
        {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");
            OnTimeUp();
        }
    }

    /// <summary>Pushes the time to the timer's listeners, if it has any.</summary>
    protected virtual void UpdateTimer()
    {
    }

    /// <summary>Called each second once it has come off, before the time is clamped at zero.</summary>
    protected virtual void OnTick()
    {
        if (RemainingTime > 0)
            UpdateTimer();
    }

    /// <summary>Called once the countdown has reached zero and stopped.</summary>
    protected virtual void OnTimeUp()
    {
        UpdateTimer();
    }

    /// <summary>
    /// Whether time spent paused is taken off even when none is left (the time then goes below
    /// zero); otherwise it is taken off only while time is left.
    /// </summary>
    protected virtual bool PauseCountsAtZero
    {
        get { return false; }
    }

    protected string TimeText()
    {
        // Formats as hours:minutes:seconds; 3725 seconds gives "01:02:05". Hours are not wrapped
        // at 24.
        return (((int)RemainingTime) / 3600).ToString("00") + ":" + ((((int)RemainingTime) % 3600) / 60).ToString("00") + ":" + ((((int)RemainingTime) % 3600) % 60).ToString("00");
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

    /// <summary>
    /// Only whole seconds are stored, so a 2.7 s pause can remove 2 or 3 seconds depending on where
    /// the floors fall.
    /// </summary>
    void CallFromPause(bool IsPaused)
    {

        if (!IsPaused)
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // This can push the time below zero; the next tick clamps it and ends the countdown.
            if (RemainingTime > 0 || PauseCountsAtZero)
                RemainingTime -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
