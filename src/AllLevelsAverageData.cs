using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Server averages of one level for one user type (the name of UserProfile.UserType): LevelNo plus
/// UserType form the key. Each difficulty has its own three values, prefixed H_ (Hard), MP_
/// (MediumPlus), M_ (Medium), EM_ (EasyMedium) and E_ (Easy).
/// </summary>
[DynamoDBTable("gp_all_levels_average_data")]
public class AllLevelsAverageData
{
    [DynamoDBHashKey]
    public int LevelNo { get; set; }

    [DynamoDBRangeKey]
    public string UserType { get; set; }

    /// <summary>
    /// Set to 1 on the client once the row has come from the server; 0 asks for a fetch.
    /// </summary>
    [DynamoDBProperty]
    public int isFetchedFromServer { get; set; }

    [DynamoDBProperty]
    public int H_AverageRetry { get; set; }

    [DynamoDBProperty]
    public float H_AverageObjectivePercentage { get; set; }

    [DynamoDBProperty]
    public int H_CheckAverageRetryAfterRetryCount { get; set; }

    [DynamoDBProperty]
    public int MP_AverageRetry { get; set; }

    [DynamoDBProperty]
    public float MP_AverageObjectivePercentage { get; set; }

    [DynamoDBProperty]
    public int MP_CheckAverageRetryAfterRetryCount { get; set; }

    [DynamoDBProperty]
    public int M_AverageRetry { get; set; }

    [DynamoDBProperty]
    public float M_AverageObjectivePercentage { get; set; }

    [DynamoDBProperty]
    public int M_CheckAverageRetryAfterRetryCount { get; set; }

    [DynamoDBProperty]
    public int EM_AverageRetry { get; set; }

    [DynamoDBProperty]
    public float EM_AverageObjectivePercentage { get; set; }

    [DynamoDBProperty]
    public int EM_CheckAverageRetryAfterRetryCount { get; set; }

    [DynamoDBProperty]
    public int E_AverageRetry { get; set; }

    [DynamoDBProperty]
    public float E_AverageObjectivePercentage { get; set; }

    [DynamoDBProperty]
    public int E_CheckAverageRetryAfterRetryCount { get; set; }
}
