/*
 * Defines an editor-created asset that holds daily reward tables. Each entry pairs a day number
 * with reward groups, and each group pairs a treasureType with a list of RewardDetails id/value
 * pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "GPScriptables/DailyRewardsScriptable", fileName = "DailyRewardsScriptable", order = 4)]
public class DailyRewardsScriptable : ScriptableObject {
    public List<DailyRewardsList> dailyRewardData = new List<DailyRewardsList>();
}

[System.Serializable]
public class DailyRewardsList
{
    public int Day;
    public List<DailyRewardTypeDetails> rewardDetails = new List<DailyRewardTypeDetails>();

    /// <summary>
    /// Stores the given list itself, not a copy, so later changes by the caller show up in this
    /// entry.
    /// </summary>
    public DailyRewardsList(int _day, List<DailyRewardTypeDetails> _rewardDetails)
    {
        Day = _day;
        rewardDetails = _rewardDetails;
    }
}

[System.Serializable]
public class DailyRewardTypeDetails
{
    public treasureType rewardtype;
    public List<RewardDetails> rewardData = new List<RewardDetails>();

    public DailyRewardTypeDetails(treasureType _rewardType, List<RewardDetails> _rewardData)
    {
        rewardData = _rewardData;
        rewardtype = _rewardType;
    }
}
