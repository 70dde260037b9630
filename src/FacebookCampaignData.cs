/*
 * Maps one DynamoDB item per UniqueId with three string attributes, Ref, TargetUrl and Url; there
 * is no range key.
 */
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_facebook_campaign_data")]
public class FacebookCampaignData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string UniqueId;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Ref;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string TargetUrl;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Url;
}
