using UnityEngine;

/// <summary>
/// Counts the level gift event down in whole seconds to the event's server end time, subtracting
/// time spent paused or unfocused; at zero the event ends and the gifts not yet won are lost.
/// </summary>
public class LevelGiftEventTimerController : Singleton<LevelGiftEventTimerController>
{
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
    }

    void CalculateTimer()
    {
        RemainingTime -= 1;
        if (RemainingTime <= 0)
        {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");
            LevelGiftEventController.Instance.CallOnGiftTimerComplete();
        }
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
            // This can push the time below zero; the next tick clamps it and ends the event.
            if (RemainingTime > 0)
                RemainingTime -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
