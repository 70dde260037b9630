using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level gift event: for a limited time (until the event's server end time) three gift boxes,
/// wood, silver and gold, wait on the levels ahead of the player; a box is won by winning its level
/// before the time is over. The event's three cap limits are the number of new levels to win for
/// each box, counted from the player's last unlocked level when the event is given.
/// Kept in PlayerPrefs: "GiftEventLevels" (the boxes still to win, "level_Type" items separated by
/// commas), "GiftEventCompleteTime" (the event's end time; no new event is looked for before it),
/// "GiftEventRewards", "CompletedGifts" (boxes won) and "GiftEventWonGifts" (the boxes won and not
/// claimed yet, written as "GiftEventLevels"; while it holds any, the winner popup is due at start).
/// The rewards hold one part per box, wood, silver and gold, separated by '|', each a comma-separated
/// list of "Type_Count" (e.g. "Coin_50|Hammer_2,Coin_100|Bomb_3,Coin_200").
/// </summary>
public class LevelGiftEventController : Singleton<LevelGiftEventController>
{
    public enum GiftboxType
    {
        None,
        Wood,
        Silver,
        Gold
    }

    public static event Action OnLevelGiftEventStarted;
    public static event Action OnLevelGiftEventCompleted;

    [HideInInspector]
    public bool doShowStartScreen = false;
    [HideInInspector]
    public bool doShowRewardScreen = false;
    [HideInInspector]
    public bool doShowCloseScreen = false;

    /// <summary>
    /// The event's rewards, as the server gives them.
    /// </summary>
    [HideInInspector]
    public string GiftEventRewards = string.Empty;

    /// <summary>
    /// The event's end time (server clock).
    /// </summary>
    [HideInInspector]
    public string GiftEventCompletionTime = string.Empty;

    /// <summary>
    /// The boxes still to win, in level order.
    /// </summary>
    public List<LevelGiftEventRewards> lstLevelGiftDetails = new List<LevelGiftEventRewards>();

    /// <summary>
    /// The boxes won and not claimed yet; the winner popup credits their rewards.
    /// </summary>
    public List<LevelGiftEventRewards> lstWonGifts = new List<LevelGiftEventRewards>();

    private int checkedLevel = 0;

    /// <summary>
    /// Restores the gift event saved on this device, and the boxes won and not claimed (their winner
    /// popup is due again); an event whose end time has passed is ended here.
    /// </summary>
    public void InitLevelGiftEvent()
    {
        GiftEventRewards = PlayerPrefs.GetString("GiftEventRewards", string.Empty);
        lstWonGifts = ReadGiftLevels(PlayerPrefs.GetString("GiftEventWonGifts", string.Empty));
        doShowRewardScreen = lstWonGifts.Count > 0;
        string levels = PlayerPrefs.GetString("GiftEventLevels", string.Empty);
        if (string.IsNullOrEmpty(levels))
        {
            return;
        }
        GiftEventCompletionTime = PlayerPrefs.GetString("GiftEventCompleteTime", string.Empty);
        lstLevelGiftDetails = ReadGiftLevels(levels);

        DateTime endTime;
        double remaining = 0;
        if (DateTime.TryParse(GiftEventCompletionTime, out endTime))
        {
            remaining = (endTime - IpAddressManager.Instance.GetCurrentServerTime()).TotalSeconds;
        }
        if (remaining <= 0)
        {
            CallOnGiftTimerComplete();
            return;
        }
        LevelGiftEventTimerController.Instance.RemainingTime = Math.Floor(remaining);
        LevelGiftEventTimerController.Instance.StartTimer();
        CheckForWonGifts();
    }

    /// <summary>
    /// Gives the player the event the server has running. The wood, silver and gold boxes go on the
    /// levels reached after cap1, cap2 and cap3 more wins; a box past the last level is left out.
    /// A new event (isResumed false) shows the start popup and is counted on the server.
    /// </summary>
    public void AssignLevelGiftEvent(string cap1, string cap2, string cap3, int eventId, double durationHours, bool isResumed)
    {
        double remaining = durationHours * 3600;
        if (remaining <= 0)
        {
            return;
        }
        List<LevelGiftEventRewards> gifts = new List<LevelGiftEventRewards>();
        AddGift(gifts, cap1, GiftboxType.Wood);
        AddGift(gifts, cap2, GiftboxType.Silver);
        AddGift(gifts, cap3, GiftboxType.Gold);
        if (gifts.Count == 0)
        {
            return;
        }
        lstLevelGiftDetails = gifts.OrderBy(o => o.Level).ToList();
        checkedLevel = UserProfile.LastUnlokedLevel;
        PlayerPrefs.SetString("GiftEventLevels", WriteGiftLevels(lstLevelGiftDetails));
        PlayerPrefs.SetString("GiftEventCompleteTime", GiftEventCompletionTime);
        PlayerPrefs.SetString("GiftEventRewards", GiftEventRewards);
        LevelGiftEventTimerController.Instance.RemainingTime = Math.Floor(remaining);
        LevelGiftEventTimerController.Instance.StartTimer();
        if (!isResumed)
        {
            doShowStartScreen = true;
            doShowCloseScreen = false;
            Singleton<DataBaseManager>.Instance.UpdateGiftEventUserCount(eventId);
            if (OnLevelGiftEventStarted != null)
            {
                OnLevelGiftEventStarted();
            }
        }
    }

    /// <summary>
    /// Ends the running event (its time is over, or another player signed in): the boxes not won
    /// are lost and the close popup is due.
    /// </summary>
    public void CallOnGiftTimerComplete()
    {
        LevelGiftEventTimerController.Instance.StopTimer();
        if (lstLevelGiftDetails.Count == 0 && string.IsNullOrEmpty(PlayerPrefs.GetString("GiftEventLevels", string.Empty)))
        {
            return;
        }
        lstLevelGiftDetails = new List<LevelGiftEventRewards>();
        PlayerPrefs.DeleteKey("GiftEventLevels");
        doShowStartScreen = false;
        doShowCloseScreen = true;
        if (OnLevelGiftEventCompleted != null)
        {
            OnLevelGiftEventCompleted();
        }
    }

    /// <summary>
    /// True when winning the level wins a gift box.
    /// </summary>
    public bool CheckIfGiftLevel(int level)
    {
        return lstLevelGiftDetails.Exists(o => o.Level == level);
    }

    /// <summary>
    /// The box on the given level, or the first one after it; None when no box is left there.
    /// </summary>
    public GiftboxType GetNextGiftBoxType(int level)
    {
        LevelGiftEventRewards gift = lstLevelGiftDetails.Where(o => o.Level >= level).OrderBy(o => o.Level).FirstOrDefault();
        return gift != null ? gift.GiftType : GiftboxType.None;
    }

    void Update()
    {
        if (lstLevelGiftDetails.Count > 0 && UserProfile.LastUnlokedLevel != checkedLevel)
        {
            CheckForWonGifts();
        }
    }

    /// <summary>
    /// A box is won once the level after its level is unlocked while the event runs. Winning the
    /// last box ends the event.
    /// </summary>
    void CheckForWonGifts()
    {
        checkedLevel = UserProfile.LastUnlokedLevel;
        if (LevelGiftEventTimerController.Instance.RemainingTime <= 0)
        {
            return;
        }
        List<LevelGiftEventRewards> wonGifts = lstLevelGiftDetails.FindAll(o => o.Level < UserProfile.LastUnlokedLevel);
        if (wonGifts.Count == 0)
        {
            return;
        }
        foreach (LevelGiftEventRewards gift in wonGifts)
        {
            lstLevelGiftDetails.Remove(gift);
        }
        lstWonGifts.AddRange(wonGifts);
        PlayerPrefs.SetString("GiftEventWonGifts", WriteGiftLevels(lstWonGifts));
        PlayerPrefs.SetInt("CompletedGifts", PlayerPrefs.GetInt("CompletedGifts", 0) + wonGifts.Count);
        doShowRewardScreen = true;
        if (lstLevelGiftDetails.Count > 0)
        {
            PlayerPrefs.SetString("GiftEventLevels", WriteGiftLevels(lstLevelGiftDetails));
        }
        else
        {
            PlayerPrefs.DeleteKey("GiftEventLevels");
            LevelGiftEventTimerController.Instance.StopTimer();
        }
    }

    void AddGift(List<LevelGiftEventRewards> gifts, string capLimit, GiftboxType type)
    {
        int levelsToWin = capLimit.TryParseInt(0);
        if (levelsToWin <= 0)
        {
            return;
        }
        int level = UserProfile.LastUnlokedLevel + levelsToWin - 1;
        if (level >= UserProfile.TotalLevels || gifts.Exists(o => o.Level == level))
        {
            return;
        }
        gifts.Add(new LevelGiftEventRewards() { Level = level, GiftType = type });
    }

    string WriteGiftLevels(List<LevelGiftEventRewards> gifts)
    {
        return string.Join(",", gifts.Select(o => o.Level + "_" + o.GiftType).ToArray());
    }

    List<LevelGiftEventRewards> ReadGiftLevels(string levels)
    {
        List<LevelGiftEventRewards> gifts = new List<LevelGiftEventRewards>();
        foreach (string item in levels.Split(','))
        {
            string[] parts = item.Split('_');
            GiftboxType type;
            if (parts.Length == 2 && Enum.TryParse(parts[1], out type) && type != GiftboxType.None)
            {
                gifts.Add(new LevelGiftEventRewards() { Level = parts[0].TryParseInt(0), GiftType = type });
            }
        }
        return gifts.OrderBy(o => o.Level).ToList();
    }
}
