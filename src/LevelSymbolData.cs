/// <summary>
/// A level symbol of a runtime episode (an element of RuntimeEpisodeDetails).
/// </summary>
[System.Serializable]
public class LevelSymbolData
{
}
