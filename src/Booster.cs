/// <summary>
/// Wrapper shapes passed to the string parameter wrapperShape of GamePlay.AddPowerEffectToCandy,
/// whose default is "R".
/// </summary>
public static class Booster
{
    public const string RIGHT = "R";
    public const string LEFT = "L";
}
