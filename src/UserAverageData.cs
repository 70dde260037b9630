using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// A player's average behaviour, keyed by UniqueId. The Avg values are per playing day since the
/// first one; the ActiveDaysAvg values are the same per active playing day. AvgTotalTimeSpent is a
/// duration text ("hh:mm:ss", with a leading day field from one day on).
/// </summary>
[DynamoDBTable("gp_user_average_data")]
public class UserAverageData
{
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    [DynamoDBProperty]
    public int AvgSpendingCoins { get; set; }

    [DynamoDBProperty]
    public int AvgDailyCompletedLevels { get; set; }

    [DynamoDBProperty]
    public int AvgDailySessions { get; set; }

    [DynamoDBProperty]
    public string AvgTotalTimeSpent { get; set; }

    [DynamoDBProperty]
    public int AvgTotalRetries { get; set; }

    [DynamoDBProperty]
    public int AvgDailyPurchase { get; set; }

    [DynamoDBProperty]
    public float AvgDiffNoOfLevelsBW2Purchase { get; set; }

    [DynamoDBProperty]
    public float AvgRetryInHardLevels { get; set; }

    [DynamoDBProperty]
    public float AvgRetryInMediumPlusLevels { get; set; }

    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public int ActiveDaysAvgSpendingCoins { get; set; }

    [DynamoDBProperty]
    public int ActiveDaysAvgDailyCompletedLevels { get; set; }

    [DynamoDBProperty]
    public int ActiveDaysAvgDailySessions { get; set; }

    [DynamoDBProperty]
    public string ActiveDaysAvgTotalTimeSpent { get; set; }

    [DynamoDBProperty]
    public int ActiveDaysAvgTotalRetries { get; set; }

    [DynamoDBProperty]
    public int ActiveDaysAvgDailyPurchase { get; set; }

    [DynamoDBProperty]
    public float ActiveDaysAvgDiffNoOfLevelsBW2Purchase { get; set; }

    [DynamoDBProperty]
    public float ActiveDaysAvgRetryInHardLevels { get; set; }

    [DynamoDBProperty]
    public float ActiveDaysAvgRetryInMediumPlusLevels { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
