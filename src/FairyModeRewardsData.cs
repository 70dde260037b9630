/*
 * Maps DynamoDB items keyed by a LevelDifficulty hash key and an Int32 SequenceId range key, so
 * each difficulty holds a series of rows in SequenceId order; [Serializable] also lets Unity
 * serialize instances.
 */
using System;
using UnityEngine;

[Serializable]
[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_fairy_mode_rewards")]
public class FairyModeRewardsData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public LevelDifficulty Difficulty;
    [Amazon.DynamoDBv2.DataModel.DynamoDBRangeKey]
    public Int32 SequenceId;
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
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 InfiniteLife;
    /// <summary>
    /// CoinVariation is a separate Int32 next to Coin; how the two are combined is decided by the
    /// code that reads them.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 CoinVariation;
}
