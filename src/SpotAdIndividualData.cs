/*
 * Maps one DynamoDB item per UniqueId with two int attributes, PopupViewedFromLC and
 * PopupViewedFromEpisode.
 */
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("fcb_spot_ad_individual_data")]
public class SpotAdIndividualData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string UniqueId;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int PopupViewedFromLC;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int PopupViewedFromEpisode;
}
