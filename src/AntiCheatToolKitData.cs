/*
 * Maps DynamoDB items keyed by UniqueId plus the CheatingDate range key, so one UniqueId can hold
 * many entries, each with a string CheatingType.
 */
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_anticheat_toolkit_data")]
public class AntiCheatToolKitData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string UniqueId;
    [Amazon.DynamoDBv2.DataModel.DynamoDBRangeKey]
    public string CheatingDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string CheatingType;
}
