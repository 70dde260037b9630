/// <summary>
/// Holds the power ids of the start-of-level boosters.
/// </summary>
public static class PowerUpController
{
    /// <summary>
    /// Power ids passed to UserProfile.GetPowerCount/SetPowerCount; each booster is charged from the
    /// slot of its power_id (6 moves, 7 rainbow, 8 bomb, 10 propeller, 11 bookmark).
    /// </summary>
    public enum Powers
    {
        PlusMoveBooster = 6,
        Rainbows = 7,
        Bomb = 8,
        Feather = 10,
        BookmarkUsed = 11
    }
}
