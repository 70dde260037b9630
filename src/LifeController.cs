using System;
using UnityEngine;

/// <summary>
/// Keeps the player's lives. A used life comes back one refill time after the refill timer
/// started, one life at a time, up to maxLivesCount. Infinite lives run for a given time, during
/// which no life is used. Counts and times are kept in PlayerPrefs on the clock the player cannot
/// move (UnbiasedTime), so they carry over restarts and time spent away.
/// </summary>
public class LifeController : Singleton<LifeController>
{
    /// <summary>Raised with the lives count and whether infinite lives are running.</summary>
    public static event Action<int, bool> OnLifeCountUpdatedEvent;
    /// <summary>Raised every second with the time text ("mm:ss" to the next life, "hh:mm:ss" of
    /// infinite lives left, or "FULL") and whether infinite lives are running.</summary>
    public static event Action<string, bool> OnLifeTimerUpdateEvent;

    public int maxLivesCount = 5;

    [HideInInspector]
    public int livesCount;

    [HideInInspector]
    public bool isInfiniteTimer;

    /// <summary>The time the next life comes back; meaningful only below maxLivesCount.</summary>
    [HideInInspector]
    public DateTime refillTimer;

    public TimeSpan lifeRefillTime = TimeSpan.FromMinutes(30);

    private DateTime infiniteTimer;

    private const string LivesCountKey = "LivesCount";
    private const string RefillTimeKey = "LifeRefillTime";
    private const string InfiniteTimeKey = "InfiniteLifeEndTime";

    protected override void Awake()
    {
        base.Awake();
        LoadLifeData();
    }

    void Start()
    {
        InvokeRepeating("UpdateTimer", 0, 1);
    }

    void LoadLifeData()
    {
        livesCount = PlayerPrefs.GetInt(LivesCountKey, maxLivesCount);
        refillTimer = ReadTime(RefillTimeKey);
        infiniteTimer = ReadTime(InfiniteTimeKey);
        isInfiniteTimer = infiniteTimer > UnbiasedTime.Instance.Now();
        CheckRefill();
    }

    DateTime ReadTime(string key)
    {
        long binary;
        if (long.TryParse(PlayerPrefs.GetString(key, string.Empty), out binary))
        {
            return DateTime.FromBinary(binary);
        }
        return DateTime.MinValue;
    }

    void SaveLifeData()
    {
        PlayerPrefs.SetInt(LivesCountKey, livesCount);
        PlayerPrefs.SetString(RefillTimeKey, refillTimer.ToBinary().ToString());
        PlayerPrefs.SetString(InfiniteTimeKey, infiniteTimer.ToBinary().ToString());
    }

    /// <summary>
    /// Gives back every life whose refill time has passed. Each returned life starts the next
    /// one's refill from the time it came back, so time spent away counts in full: 70 minutes
    /// away with 30-minute refills and 2 lives missing gives both back.
    /// </summary>
    bool CheckRefill()
    {
        bool changed = false;
        DateTime now = UnbiasedTime.Instance.Now();
        while (livesCount < maxLivesCount && now >= refillTimer)
        {
            livesCount++;
            refillTimer = refillTimer.Add(lifeRefillTime);
            changed = true;
        }
        if (changed)
        {
            SaveLifeData();
        }
        return changed;
    }

    /// <summary>
    /// Runs once a second: ends the infinite lives when their time is over, returns refilled
    /// lives and sends the time text.
    /// </summary>
    void UpdateTimer()
    {
        bool countChanged = false;
        if (isInfiniteTimer && UnbiasedTime.Instance.Now() >= infiniteTimer)
        {
            isInfiniteTimer = false;
            countChanged = true;
        }
        if (CheckRefill())
        {
            countChanged = true;
        }
        if (countChanged)
        {
            CallLifeCountUpdatedEvent();
        }
        CallLifeTimerUpdateEvent();
    }

    /// <summary>
    /// Uses lives. Nothing is used while infinite lives run. The refill timer starts when the
    /// first life goes missing; later uses leave it running.
    /// </summary>
    public void ReduceLife(int count)
    {
        if (isInfiniteTimer)
        {
            return;
        }
        if (livesCount >= maxLivesCount)
        {
            refillTimer = UnbiasedTime.Instance.Now().Add(lifeRefillTime);
        }
        livesCount = Mathf.Max(0, livesCount - count);
        SaveLifeData();
        CallLifeCountUpdatedEvent();
        CallLifeTimerUpdateEvent();
    }

    /// <summary>
    /// Gives lives back, never above maxLivesCount. Listeners are told only when callEvent is
    /// set; callers that pass false refresh the screens themselves (RefreshTimerData) or open a
    /// screen that reads the count.
    /// </summary>
    public void AddLife(int count, bool callEvent = true)
    {
        livesCount = Mathf.Min(maxLivesCount, livesCount + count);
        SaveLifeData();
        if (callEvent)
        {
            CallLifeCountUpdatedEvent();
            CallLifeTimerUpdateEvent();
        }
    }

    /// <summary>
    /// Starts infinite lives for the given seconds, or adds them to the infinite time still
    /// running.
    /// </summary>
    public void StartInfiniteTimer(int seconds)
    {
        DateTime now = UnbiasedTime.Instance.Now();
        if (!isInfiniteTimer || infiniteTimer < now)
        {
            infiniteTimer = now;
        }
        infiniteTimer = infiniteTimer.AddSeconds(seconds);
        isInfiniteTimer = true;
        SaveLifeData();
        CallLifeCountUpdatedEvent();
        CallLifeTimerUpdateEvent();
    }

    /// <summary>
    /// Sends the current count and time text at once, for screens that have just subscribed.
    /// </summary>
    public void RefreshTimerData()
    {
        CheckRefill();
        CallLifeCountUpdatedEvent();
        CallLifeTimerUpdateEvent();
    }

    void CallLifeCountUpdatedEvent()
    {
        if (OnLifeCountUpdatedEvent != null)
        {
            OnLifeCountUpdatedEvent(livesCount, isInfiniteTimer);
        }
    }

    void CallLifeTimerUpdateEvent()
    {
        if (OnLifeTimerUpdateEvent != null)
        {
            OnLifeTimerUpdateEvent(GetTimerText(), isInfiniteTimer);
        }
    }

    string GetTimerText()
    {
        if (isInfiniteTimer)
        {
            int seconds = Mathf.Max(0, (int)Math.Ceiling((infiniteTimer - UnbiasedTime.Instance.Now()).TotalSeconds));
            return (seconds / 3600).ToString("00") + ":" + ((seconds % 3600) / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
        if (livesCount >= maxLivesCount)
        {
            return "FULL";
        }
        int remaining = Mathf.Max(0, (int)Math.Ceiling((refillTimer - UnbiasedTime.Instance.Now()).TotalSeconds));
        return (remaining / 60).ToString("00") + ":" + (remaining % 60).ToString("00");
    }
}
