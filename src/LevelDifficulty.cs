/// <summary>
/// Difficulty class of a level. The names are parsed from level records and server rows with
/// Enum.Parse, so they must match those strings exactly. NotDefined marks a value that could not be
/// read.
/// </summary>
public enum LevelDifficulty
{
    NotDefined,
    Easy,
    EasyMedium,
    Medium,
    MediumPlus,
    Hard,
    Special
}
