using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Install attribution of one paying player, keyed by Unique_Id. Empty campaign fields are stored
/// as "NA".
/// </summary>
[DynamoDBTable("gp_appsflyer_paying_details")]
public class AppsflyerPayingDetails
{
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBProperty]
    public string MediaSource { get; set; }

    [DynamoDBProperty]
    public string CampaignId { get; set; }

    [DynamoDBProperty]
    public string CampaignName { get; set; }

    [DynamoDBProperty]
    public int TotalInApp { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }
}
