/*
 * Maps DynamoDB items keyed by Unique_Id and EpisodeNo, so each Unique_Id has at most one item per
 * episode number.
 */
using System;
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_episode_reward_data")]
public class EpisodeRewardData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string Unique_Id;
    [Amazon.DynamoDBv2.DataModel.DynamoDBRangeKey]
    public Int32 EpisodeNo;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string TreasureBoxType;
    /// <summary>
    /// All timing fields, TotalDuration included, are strings, so their format is set by whatever
    /// code writes them.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string StartTime;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string CompletedTime;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string TotalDuration;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string UpdatedDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string UpdatedDateTime;
}
