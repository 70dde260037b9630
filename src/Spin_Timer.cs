/*
 * Counts down the free-spin cooldown once per second on a singleton, sending hh:mm:ss text to
 * subscribers while the Rescue screen is on top. At zero it deletes the PaidSpinEndTime key, so
 * the next SpinScreen is free, and rebuilds an open Rescue screen. Pause and focus loss fold into
 * one pause event, and the seconds spent away are subtracted on return.
 */
using LannoLin.Controllers;
using UnityEngine;

public class Spin_Timer : Singleton<Spin_Timer>
{
    public static event System.Action<string> OnSpinTimerTextUpdate;

    public double SpinTimer;

    float pauseTime, resumeTime;
    bool isPausedCalled;

    public void StartSpinTimer()
    {
        // Restarts the repeating call, whose first tick runs at once, so calling this twice never
        // runs two countdowns.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", .0f, 1f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", .0f, 1f);
        }
    }

    void CalculateTimer()
    {
        SpinTimer -= 1;

        if (StackManager.Instance.PeekScreen() != null)
        {
            if (StackManager.Instance.PeekScreen().name == "Rescue")
            {
                UpdateTimer();
            }
        }

        // At zero the count is clamped, the repeat stopped and the key removed before listeners
        // get the zeroed text.
        if (SpinTimer <= 0)
        {
            SpinTimer = 0;
            CancelInvoke("CalculateTimer");
            PlayerPrefs.DeleteKey("PaidSpinEndTime");
            if (OnSpinTimerTextUpdate != null)
            {
                OnSpinTimerTextUpdate("00:00:00");
            }

            if (StackManager.Instance.PeekScreen() != null)
            {
                GameObject temp = StackManager.Instance.PeekScreen();
                if (temp.name == "Rescue")
                {
                    var td = StackManager.Instance.PopScreeen();
                    Destroy(td);
                    GamePlayUI.instance.OpenRescueScreen();
                }
                else if (temp.name == "SpinScreen")
                {
                    // it is spin screen
                }
            }
        }
    }

    void UpdateTimer()
    {
        if (OnSpinTimerTextUpdate != null)
        {
            // For example, 3725 seconds gives 01:02:05.
            OnSpinTimerTextUpdate(((int)SpinTimer / 3600).ToString("00") + ":" + ((int)(SpinTimer % 3600) / 60).ToString("00") + ":" + ((int)(SpinTimer % 3600) % 60).ToString("00"));
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        // isPausedCalled makes a pause plus a focus loss, or a resume plus a focus gain, count
        // only once.
        if (!ispaused)
        {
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

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isPausedCalled)
            {
                isPausedCalled = false;
                callFromPause(!focus);
            }
        }
        else
        {
            if (!isPausedCalled)
            {
                isPausedCalled = true;
                callFromPause(!focus);
            }
        }
    }

    void callFromPause(bool isPause)
    {
        if (!isPause)
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // Both readings are floored to whole seconds, so a pause at 100.7 and a resume at
            // 130.2 remove 30 seconds.
            SpinTimer -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
    
}
