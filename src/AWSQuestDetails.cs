/*
 * Maps items of the gp_quest_details DynamoDB table through the AWS SDK's DynamoDB attributes:
 * each item is identified by the pair QuestId and Count, and every other Int32 field is stored as
 * its own attribute.
 */
using System;
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_quest_details")]
public class AWSQuestDetails
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public Int32 QuestId;
    /// <summary>
    /// As the range key, Count lets one QuestId hold several items, kept in Count order within that
    /// QuestId.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBRangeKey]
    public Int32 Count;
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
}
