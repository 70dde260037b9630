/// <summary>
/// A level difficulty of a runtime episode (an element of RuntimeEpisodeDetails).
/// </summary>
[System.Serializable]
public class LevelDifficultiesData
{
}
