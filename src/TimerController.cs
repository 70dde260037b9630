using UnityEngine;

/// <summary>
/// Counts the dynamic offer's countdown, or the offer itself, down in whole seconds and hands
/// over to DataBaseManager.ResetOfferData when it reaches zero. Time spent paused or unfocused is
/// taken off on resume. DataBaseManager sets OfferRemainingTime and calls StartTimer.
/// </summary>
public class TimerController : MonoBehaviour
{
    public double OfferRemainingTime;

    private float pauseTime;
    private float resumeTime;

    public void StartTimer()
    {
        // Cancelling first keeps a second call from stacking another one-second repeat.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
        }
        InvokeRepeating("CalculateTimer", 1, 1);
    }

    void CalculateTimer()
    {
        OfferRemainingTime -= 1;

        if (OfferRemainingTime <= 0)
        {
            OfferRemainingTime = 0;
            CancelInvoke("CalculateTimer");
            Singleton<DataBaseManager>.Instance.ResetOfferData();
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
                CallFromPause(false);
            }
        }
        else
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(true);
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
                CallFromPause(true);
            }
        }
        else
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(false);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // This can push the time below zero; the next tick clamps it and ends the countdown.
            OfferRemainingTime -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
