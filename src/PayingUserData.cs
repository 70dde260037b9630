/*
 * Maps one item of the gp_paying_user_data DynamoDB table for the AWS SDK's object persistence
 * model, each property stored under an attribute of its own name. With a hash key and no range
 * key, the table holds one item per Unique_Id. A save under the same id therefore writes to that
 * player's existing item rather than adding to a history.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Snapshot of a paying player, keyed by Unique_Id. Each power field holds "stock_used".
/// </summary>
[DynamoDBTable("gp_paying_user_data")]
public class PayingUserData
{
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public int LastLevelSession { get; set; }

    /// <summary>
    /// LastLevelStartDate is a plain string, like the two Updated fields at the end.
    /// </summary>
    [DynamoDBProperty]
    public string LastLevelStartDate { get; set; }

    /// <summary>
    /// These are strings rather than numbers because each packs two counts: "3_1" would read as 3
    /// in stock and 1 used.
    /// </summary>
    [DynamoDBProperty]
    public string HammerPower { get; set; }

    [DynamoDBProperty]
    public string HorizontalStripe { get; set; }

    [DynamoDBProperty]
    public string ShufflePower { get; set; }

    [DynamoDBProperty]
    public string VerticleStripe { get; set; }

    [DynamoDBProperty]
    public string MovesPlusPower { get; set; }

    [DynamoDBProperty]
    public string RainbowPower { get; set; }

    [DynamoDBProperty]
    public string BombPower { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public string Version { get; set; }

    [DynamoDBProperty]
    public int Session { get; set; }

    [DynamoDBProperty]
    public string DeviceInfo { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public int MaxRetriesForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int MaxSessionsForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int LevelShopCount { get; set; }

    [DynamoDBProperty]
    public int LevelPurchaseCount { get; set; }

    [DynamoDBProperty]
    public int TotalInAppCount { get; set; }

    /// <summary>
    /// UpdatedDate and UpdatedDateTime are plain strings, and the model does no date conversion.
    /// The writer chooses the format, and any ordering follows string order.
    /// </summary>
    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    [DynamoDBProperty]
    public string OfferId { get; set; }
}
