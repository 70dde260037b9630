/*
 * Maps one DynamoDB item per Day, the sole Int32 hash key, with ten Int32 attributes beside it;
 * there is no range key, so each Day identifies at most one item.
 */
using System;
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_daily_rewards_data")]
public class DailyRewardsData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public Int32 Day;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Hammer;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Swap;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Vertical_Stripe;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Rainbow;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Horizontal_Stripe;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Bomb;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 OnFire;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 MovesPlus;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Coin;
    /// <summary>
    /// InfiniteLife is the attribute this record has beyond the set in the quest details record.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 InfiniteLife;
}
