using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// One play session of a player: UniqueId plus SessionId form the key. The same record is kept
/// locally as a Session element of SessionDetails.xml.
/// </summary>
[DynamoDBTable("gp_session_data")]
public class SessionData
{
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    [DynamoDBRangeKey]
    public int SessionId { get; set; }

    [DynamoDBProperty]
    public string StartTime { get; set; }

    [DynamoDBProperty]
    public string CompTime { get; set; }

    [DynamoDBProperty]
    public float SpentAmount { get; set; }

    [DynamoDBProperty]
    public int TotalPurchase { get; set; }

    [DynamoDBProperty]
    public string InterSessionTime { get; set; }

    [DynamoDBProperty]
    public string SessionDuration { get; set; }

    [DynamoDBProperty]
    public int PlayedTotalLevels { get; set; }

    [DynamoDBProperty]
    public int TimeChanged { get; set; }

    [DynamoDBProperty]
    public int CompletedLevels { get; set; }

    [DynamoDBProperty]
    public int TotalRetries { get; set; }

    [DynamoDBProperty]
    public int TotalSpentCoins { get; set; }

    [DynamoDBProperty]
    public float GameLoadingTime { get; set; }

    [DynamoDBProperty]
    public string ScreenFlow { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
