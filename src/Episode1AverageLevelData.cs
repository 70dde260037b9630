/// <summary>
/// Average retry and objective figures of the first episode's levels for one level type and
/// objective mode, read from the "gp_episode1_avg_level_data" scan.
/// </summary>
[System.Serializable]
public class Episode1AverageLevelData
{
    public int Id;
    public LevelDifficulty LevelType;
    public ObjectiveMode ObjectiveMode;
    public int AverageRetry;
    public int CheckForAverageRetryAfterRetryCount;
    public float AverageRetryPercentage;
    public int AverageRemainingObjective;
    public int CheckForAverageObjectiveAfterRetryCount;
    public float AverageObjectivePercentage;
}
