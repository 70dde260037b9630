/*
 * Maps one DynamoDB item per GameName; the Int32 ID is an ordinary attribute and not part of the
 * key, and OtherGamePriority is a string, so any ordering by it happens in the reader.
 */
using System;
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("other_game_banner")]
public class OtherGamesBanner
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string GameName;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string PackageName;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IosAppId;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IconName;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string BannerName;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string OtherGamePriority;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 ID;
}
