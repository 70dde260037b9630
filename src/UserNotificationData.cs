/*
 * Maps DynamoDB items keyed by UniqueId and NotificationId, so each UniqueId has at most one item
 * per notification; RewardGiven and both times are kept as strings.
 */
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("gp_user_notification_data")]
public class UserNotificationData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string UniqueId;
    [Amazon.DynamoDBv2.DataModel.DynamoDBRangeKey]
    public string NotificationId;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string RewardGiven;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string ClickedTime;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string UpdatedDate;
}
