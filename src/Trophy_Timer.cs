/*
 * Counts down the trophy tournament's remaining seconds in TrophyTime, ticking once per second and
 * broadcasting the time as HH:MM:SS through a static event. When the count reaches zero it stops
 * and closes the TrophyTournament screen if that screen is on top. It then ends the tournament and
 * hides the episode screen's tournament button. Pause and focus callbacks measure the time spent
 * away and subtract it on return.
 */
using System;
using System.Collections;
using LannoLin.Controllers;
using UnityEngine;

public class Trophy_Timer : Singleton<Trophy_Timer>
{
    public static event System.Action<string> onTrophyTournamentTimerUpdateText;

    public double TrophyTime;
    float pauseTime, resumeTime;
    private bool isPausedCalled;

    public void StartTrophyTimer()
    {
        // Cancels any running repeat first, so calling this twice never produces two ticks per
        // second.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0, 1);
        }
    }

    private void CalculateTimer()
    {
        // Decrements before checking, so a start at 1 shows 00:00:00 and ends on the first tick.
        TrophyTime--;
        UpdateTimer();

        if (TrophyTime <= 0)
        {
            TrophyTime = 0;
            CancelInvoke("CalculateTimer");

            if (onTrophyTournamentTimerUpdateText != null)
            {
                onTrophyTournamentTimerUpdateText("00:00:00");
            }
            
            if(StackManager.Instance.PeekScreen() != null)
            {
            GameObject currentScreen = StackManager.Instance.PeekScreen();
            if (currentScreen.name == "TrophyTournament")
            {
                StackManager.Instance.OnBackButtonPressed(true);
            }
            }

            if (Singleton<TrophyTournamentManager>.Instance != null)
            {
                Singleton<TrophyTournamentManager>.Instance.EndTrophyTournament();
            }

            if (EpisodeScreenManager.instance != null)
                EpisodeScreenManager.instance.btn_TrophyTournament.gameObject.SetActive(false);
        }
    }

    private IEnumerator EndTrophyTournament()
    {
        yield return new WaitForSeconds(1);
       
    }

    void UpdateTimer()
    {
        if (onTrophyTournamentTimerUpdateText != null)
        {
            // For example, 3725 seconds gives "01:02:05". Hours are not wrapped, so 90000 gives
            // "25:00:00".
            onTrophyTournamentTimerUpdateText((((int)TrophyTime) / 3600).ToString("00") + ":" + (((int)TrophyTime % 3600) / 60).ToString("00") + ":" + (((int)TrophyTime % 3600) % 60).ToString("00"));
        }
    }

    private void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            // Pause and focus loss can both fire for the same switch away. isPausedCalled makes
            // that switch count only once.
            if (isPausedCalled)
            {
                isPausedCalled = false;
                callFromPause(ispaused);
            }
        }
        else
        {
            if (!isPausedCalled)
            {
                isPausedCalled = true;
                callFromPause(ispaused);
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            if (!isPausedCalled)
            {
                isPausedCalled = true;
                callFromPause(!focus);
            }
        }
        else
        {
            if (isPausedCalled)
            {
                isPausedCalled = false;
                callFromPause(!focus);
            }
        }
    }

    private void callFromPause(bool isPause)
    {

        if (isPause)
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // Subtracts the whole seconds spent away. A result at or below zero ends the
            // tournament on the next tick.
            TrophyTime -= resumeTime - pauseTime;
        }
    }
}
