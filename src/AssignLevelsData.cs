using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// A level the server assigned to a player: Unique_Id plus LevelNo form the key. LevelStatus is 0
/// while assigned and 1 once the level is completed.
/// </summary>
[DynamoDBTable("gp_assign_levels_data")]
public class AssignLevelsData
{
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public int LevelNo { get; set; }

    [DynamoDBProperty]
    public int LevelStatus { get; set; }

    [DynamoDBProperty]
    public string LevelCompleteDate { get; set; }

    [DynamoDBProperty]
    public string LevelType { get; set; }
}
