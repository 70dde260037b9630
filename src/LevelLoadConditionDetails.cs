using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Counts of players under one level-load condition, keyed by ConditionTitle.
/// </summary>
[DynamoDBTable("gp_level_conditions_data")]
public class LevelLoadConditionDetails
{
    [DynamoDBHashKey]
    public string ConditionTitle { get; set; }

    [DynamoDBProperty]
    public int AffectedUsers { get; set; }

    [DynamoDBProperty]
    public int NonAffectedUsers { get; set; }
}
