/*
 * Counts a tournament's remaining seconds down once a second, publishing each value as HH:MM:SS
 * through a static event and calling TournamentController when it reaches zero. Pause and focus
 * callbacks subtract the whole real seconds spent away when the app comes back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TournamentTimerController : Singleton<TournamentTimerController>
{
    public static event Action<string> OnTournamentTimerUpdateEvent;

    public double TournamentRemainingTime;

    private float pauseTime;
    private float resumeTime;
    public Text txtTimer;

    /// <summary>
    /// Cancelling first leaves a single repeating schedule; the zero delay runs the first
    /// one-second decrement at once.
    /// </summary>
    public void StartTimer()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1);
        }
        else
            InvokeRepeating("CalculateTimer", 0, 1);
    }


    //Calculate remaining time for tournament end.
    void CalculateTimer()
    {
        TournamentRemainingTime -= 1;
        UpdateTimer();

        if (TournamentRemainingTime <= 0)
        {
            TournamentRemainingTime = 0;
            CancelInvoke("CalculateTimer");
            TournamentController.Instance.CallAfterTimerStop();
        }
    }

    void UpdateTimer()
    {
        // Example: 3725 seconds gives 3725 / 3600 = 1, (3725 % 3600) / 60 = 2 and 3725 % 60 = 5,
        // so "01:02:05".
        if (OnTournamentTimerUpdateEvent != null)
            OnTournamentTimerUpdateEvent((((int)TournamentRemainingTime) / 3600).ToString("00") + ":" + ((((int)TournamentRemainingTime) % 3600) / 60).ToString("00") + ":" + ((((int)TournamentRemainingTime) % 3600) % 60).ToString("00"));
    }

    /// <summary>
    /// Shared by both callbacks so that when focus loss and pause both fire, only the first of each
    /// pair records or applies the elapsed time.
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
            // This can take the value to zero or below; a running timer clamps it and stops on its
            // next tick.
            TournamentRemainingTime -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
