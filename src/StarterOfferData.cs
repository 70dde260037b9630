/*
 * Maps one item of the gp_starter_offer_data DynamoDB table for the AWS SDK's object persistence
 * model: UniqueId is the hash key, and each other property is stored as an attribute under its own
 * name. OfferShownDate, UpdatedDate and UpdatedDateTime are plain strings, so their format is set
 * by whoever writes them.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// One showing of the starter offer to a player, keyed by UniqueId.
/// </summary>
[DynamoDBTable("gp_starter_offer_data")]
public class StarterOfferData
{
    /// <summary>
    /// With no range key there is one item per UniqueId, so saving again with the same UniqueId
    /// writes to that item instead of adding a second.
    /// </summary>
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public string Plateform { get; set; }

    [DynamoDBProperty]
    public string AppVersion { get; set; }

    [DynamoDBProperty]
    public int PopupViewed { get; set; }

    [DynamoDBProperty]
    public string OfferType { get; set; }

    [DynamoDBProperty]
    public int SessionCount { get; set; }

    [DynamoDBProperty]
    public string OfferShownDate { get; set; }

    [DynamoDBProperty]
    public int PurchaseStatus { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
