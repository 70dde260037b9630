/*
 * Defines an asset of rewards given when an episode completes, keyed by episode id. Each episode
 * lists timed reward groups that carry an hours value, a treasureType and RewardDetails.
 * RewardDetails, a GameRewardType id with an integer amount, is the unit that the other reward
 * tables and the reward popup read.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "GPScriptables/EpisodeCompleteRewards", fileName = "EpisodeCompleteReward", order = 3)]
public class EpisodeCompleteReward : ScriptableObject
{
    public List<EpisodeCompleteRewardData> RewardData=new List<EpisodeCompleteRewardData>();
}

[System.Serializable]
public class EpisodeCompleteRewardData
{
    public int episodeID;
    public List<RewardTimerDetails> rewardDetails=new List<RewardTimerDetails>();
    public EpisodeCompleteRewardData(int EpisodeID, List<RewardTimerDetails> RewardDetails)
    {
        this.episodeID = EpisodeID;
        this.rewardDetails = RewardDetails;
    }
    /// <summary>
    /// The parameterless constructors let these types be created empty and then filled field by
    /// field.
    /// </summary>
    public EpisodeCompleteRewardData()
    {

    }

}

[System.Serializable]
public class RewardTimerDetails
{
    public int hours;
    public treasureType rewardType;
    public List<RewardDetails> rewardData = new List<RewardDetails>();

    public RewardTimerDetails(int _hours, treasureType _rewardtype, List<RewardDetails> _rewardData)
    {
        hours = _hours;
        rewardType = _rewardtype;
        rewardData = _rewardData;
    }

    public RewardTimerDetails()
    {

    }

}

[System.Serializable]
public class RewardDetails
{
    public GameRewardType Id;
    public int Value;

    public RewardDetails()
    {

    }

    public RewardDetails(GameRewardType _Id, int _Value)
    {
        Id = _Id;
        Value = _Value;
    }
}
