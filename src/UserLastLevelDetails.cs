/*
 * Record class that DynamoDBContext loads from and saves to the gp_user_last_level_details table,
 * one item for each player.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// A player's last-level summary, keyed by UniqueId. Dates not yet known are "0" (or "NA" for the
/// purchase date once updated).
/// </summary>
[DynamoDBTable("gp_user_last_level_details")]
public class UserLastLevelDetails
{
    /// <summary>
    /// UniqueId is the table's only key: the class marks no range key, so loading by UniqueId alone
    /// finds the item.
    /// </summary>
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastPurchaseOnLevel { get; set; }

    [DynamoDBProperty]
    public int TotalInApp { get; set; }

    [DynamoDBProperty]
    public int CurrentCoins { get; set; }

    /// <summary>
    /// The dates are plain strings, which lets the "0" and "NA" markers sit in the same fields as
    /// real dates.
    /// </summary>
    [DynamoDBProperty]
    public string LastPlayedDate { get; set; }

    [DynamoDBProperty]
    public string FirstPlayingDate { get; set; }

    [DynamoDBProperty]
    public string LastLevelStartDate { get; set; }

    [DynamoDBProperty]
    public string LastPurchaseDate { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int MaxRetryForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int TotalSpentAmount { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
