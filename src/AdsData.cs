using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// The single counter row of the conditional ads, keyed by ConditionTitle ("ConditionalAds").
/// </summary>
[DynamoDBTable("gp_ads_data")]
public class AdsData
{
    [DynamoDBHashKey]
    public string ConditionTitle { get; set; }

    [DynamoDBProperty]
    public int UsersAvailableForAds { get; set; }

    [DynamoDBProperty]
    public int TotalAdClicked { get; set; }

    [DynamoDBProperty]
    public int TotalAdCompleted { get; set; }

    [DynamoDBProperty]
    public int TotalAdFailed { get; set; }

    [DynamoDBProperty]
    public int TotalAffectedUsers { get; set; }

    [DynamoDBProperty]
    public int TotalButtonClicked { get; set; }
}
