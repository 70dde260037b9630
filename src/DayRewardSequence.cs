/*
 * Defines an asset of reward sequences. Each sequence id owns a list of days, and each day lists
 * the RewardDetails granted on it, without the treasureType grouping used by the daily rewards
 * table.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(menuName = "GPScriptables/Dailyrewards_sequenceDetails", fileName = "Dailyrewards_sequenceDetails")]
public class Dailyrewards_sequenceDetails : ScriptableObject {
    public List<RewardSequence> dailyRewardData = new List<RewardSequence>();

}

[System.Serializable]
public class RewardSequence
{
    public int sequenceId;
    public List<Dailyrewards_sequence> DayRewardDetails = new List<Dailyrewards_sequence>();

}

[System.Serializable]
public class Dailyrewards_sequence
{
    public int day;
    public List<RewardDetails> rewards = new List<RewardDetails>();
    public Dailyrewards_sequence(int _day, List<RewardDetails> _rewards)
    {
        day = _day;
        rewards = _rewards;
    }
}
