using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Counts the player's sessions and keeps the totals of the current one (retries, coins and
/// money spent, purchases) in the player's session file. A session starts when the game has
/// loaded, numbered one above the last session in the file; going to the background records
/// its end and sends it to the server.
/// </summary>
public class SessionManager : Singleton<SessionManager>
{
    public int SessionCount = 0;

    IEnumerator Start()
    {
        // The session records the loading time, so it starts once the game is shown.
        while (!MainScene.isGameLoaded)
            yield return null;
        StartNewSession();
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused && SessionCount > 0)
        {
            SessionData session = UserProfile.instance.GetSessionData(SessionCount);
            if (session != null)
            {
                DateTime now = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
                session.CompTime = now.ToString("yyyy-MM-dd HH':'mm':'ss");
                DateTime startTime;
                if (DateTime.TryParse(session.StartTime, out startTime))
                    session.SessionDuration = FormatDuration(now - startTime);
                UserProfile.instance.SetSessionData(session);
                Singleton<DataBaseManager>.Instance.UpdateSessionData(session);
            }
        }
    }

    /// <summary>
    /// Makes the session with this number the current one (after the sessions were restored from
    /// the server).
    /// </summary>
    public void SetCurrentSession(int sessionId)
    {
        SessionCount = sessionId;
    }

    public void UpdateTotalRetries()
    {
        UpdateCurrentSession(session => session.TotalRetries++);
    }

    public void UpdateTotalSpentCoins(int coins)
    {
        UpdateCurrentSession(session => session.TotalSpentCoins += coins);
    }

    public void UpdateSpentAmount(float amount)
    {
        UpdateCurrentSession(session => session.SpentAmount += amount);
    }

    public void UpdatePurchaseCount()
    {
        UpdateCurrentSession(session => session.TotalPurchase++);
    }

    private void UpdateCurrentSession(Action<SessionData> change)
    {
        SessionData session = UserProfile.instance.GetSessionData(SessionCount);
        if (session != null)
        {
            change(session);
            UserProfile.instance.SetSessionData(session);
        }
    }

    private void StartNewSession()
    {
        int lastSessionId = 0;
        foreach (SessionData data in UserProfile.SessionDetails)
        {
            if (data.SessionId > lastSessionId)
                lastSessionId = data.SessionId;
        }

        // The time since the last session ended; zero for the first session, or when the last one
        // never recorded its end.
        TimeSpan interSessionTime = TimeSpan.Zero;
        SessionData lastSession = UserProfile.instance.GetSessionData(lastSessionId);
        DateTime lastEnd;
        if (lastSession != null && DateTime.TryParse(lastSession.CompTime, out lastEnd))
        {
            interSessionTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime() - lastEnd;
        }

        SessionCount = lastSessionId + 1;
        UserProfile.instance.CreateSessionNode(SessionCount, interSessionTime);
        Singleton<DataBaseManager>.Instance.InsertSessionData(SessionCount);
    }

    private static string FormatDuration(TimeSpan duration)
    {
        if (duration.Days > 0)
            return duration.Days.ToString("D2") + ":" + duration.Hours.ToString("D2") + ":" + duration.Minutes.ToString("D2") + ":" + duration.Seconds.ToString("D2");
        return duration.Hours.ToString("D2") + ":" + duration.Minutes.ToString("D2") + ":" + duration.Seconds.ToString("D2");
    }
}
