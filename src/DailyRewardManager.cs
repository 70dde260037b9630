/*
 * Decides whether the daily reward can be claimed by comparing today's day of year and year with
 * the values stored in PlayerPrefs at the last collection. The check runs 0.2 seconds after
 * enabling and again after each resume. Collecting the reward stores today's date and a
 * next-reward time 24 hours ahead, which DailyRewardSetNotification uses to schedule a local
 * notification. Dates come from UnbiasedTime, except in debug builds, which use the device clock.
 */
using UnityEngine;
using System;

public class DailyRewardManager : Singleton<DailyRewardManager>
{
    /// <summary>
    /// Only DailyRewardCollected sets this back to false; CheckForDailyReward only ever sets it
    /// true.
    /// </summary>
    private bool isDailyRewardAvailable;

    //Variable to toggle between  using of time source 
    private bool useUnBiasedTime = true;

    void Start()
    {

    }

    void OnEnable()
    {
        // The check is delayed, and useUnBiasedTime is set below before it runs, so the first
        // check already uses the chosen time source.
        Invoke("CheckForDailyReward", 0.2f);

        if (Debug.isDebugBuild)
        {
            useUnBiasedTime = false;
        }
    }

    void CheckForDailyReward()
    {

        // With no stored day, the reward has never been collected, so it is available.
        if (!PlayerPrefs.HasKey("LastDailyRewardCollectedDay"))
        {
            isDailyRewardAvailable = true;
        }
        else
        {
            int lastDaySaved = PlayerPrefs.GetInt("LastDailyRewardCollectedDay", 1);
            int currentDate = GetCurrentDate().DayOfYear;

            // For example, a stored day of 100 and a current day of 101 gives 1, so the reward is
            // available. A current day of 100 falls through to the year comparison.
            if ((currentDate - lastDaySaved) >= 1)
            {
                isDailyRewardAvailable = true;
            }
            else
            {
                int lastYearSaved = PlayerPrefs.GetInt("LastDailyRewardCollectedYear", 1);

                int currentYear = GetCurrentDate().Year;

                if (currentYear > lastYearSaved)
                {
                    isDailyRewardAvailable = true;
                }
            }
        }

        if (isDailyRewardAvailable)
        {
            // Clearing the next-reward time sends DailyRewardSetNotification to the "reward
            // available" branch.
            PlayerPrefs.DeleteKey("NextDailyRewardDate");
        }
    }

    public void DailyRewardCollected()
    {
        isDailyRewardAvailable = false;
        int currentDate = GetCurrentDate().DayOfYear;
        int currentYear = GetCurrentDate().Year;
        PlayerPrefs.SetInt("LastDailyRewardCollectedDay", currentDate);
        PlayerPrefs.SetInt("LastDailyRewardCollectedYear", currentYear);
        DateTime nextReward = DateTime.Now;
        nextReward = nextReward.AddDays(1);
        Debug.Log(">>>><<<:: Next " + nextReward.ToString());
        // PlayerPrefs has no 64-bit integer type, so the DateTime binary value is stored as a
        // string. The time is taken from the device clock.
        PlayerPrefs.SetString("NextDailyRewardDate", nextReward.ToBinary().ToString());
    }

    public bool DailyRewardAvailable()
    {
        return isDailyRewardAvailable;
    }

    void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            Invoke("CheckForDailyReward", 0.2f);
        }
    }

    /// <summary>
    /// Does nothing during the first 10 seconds after startup, when notifications are switched off,
    /// or when withCreator is set.
    /// </summary>
    public void DailyRewardSetNotification()
    {
        if (Time.realtimeSinceStartup > 10 && PlayerPrefs.GetInt("notificationsEnabled", 1) == 1)
        {
            if (!GamePlayUI.withCreator)
            {
                if (PlayerPrefs.HasKey("NextDailyRewardDate"))
                {
                    DateTime current = DateTime.Now;
                    long temp = Convert.ToInt64(PlayerPrefs.GetString("NextDailyRewardDate"));
                    DateTime nextReward = DateTime.FromBinary(temp);
                    if (nextReward > current)
                    {
                        // For example, a next reward at 20:00 and a current time of 14:00 give
                        // 21600 seconds. Delays of 10 seconds or less are not scheduled.
                        TimeSpan dailyReward = nextReward - current;
                        if (dailyReward.TotalSeconds > 10)
                        {
                            NotificationController.Instance.setNotification((float)dailyReward.TotalSeconds, Constants.GameName, LocaleManager.Instance.GetTextFromID("DailyReward_Notification"), "DailyReward", "1", "L-DailyReward", false);
                        }
                    }
                }
                else if (isDailyRewardAvailable && PlayerPrefs.GetInt("ShownDailyRewardsHelp", 0) == 1)
                {
                    // Reminder 1800 seconds (30 minutes) ahead, sent only once the daily reward
                    // help has been shown.
                    NotificationController.Instance.setNotification(1800, Constants.GameName, LocaleManager.Instance.GetTextFromID("DailyReward2_Notification"), "DailyReward", "1", "L-DailyReward", false);
                }

            }
        }
    }

    DateTime GetCurrentDate()
    {
        if (useUnBiasedTime)
        {
            return UnbiasedTime.Instance.Now();
        }
        return DateTime.Now;
    }
}
