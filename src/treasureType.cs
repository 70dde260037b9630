/// <summary>
/// Tier of a reward chest, as read from the reward XML ("wood", "silver", "gold").
/// </summary>
public enum treasureType
{
    wood,
    silver,
    gold
}
