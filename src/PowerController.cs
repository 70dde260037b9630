/// <summary>
/// Holds the codes of the power effects that a start-of-level booster puts on a piece.
/// </summary>
public static class PowerController
{
    /// <summary>
    /// Values for the int PowerType parameter of GamePlay.AddPowerEffectToCandy, whose switch reads
    /// 1 vertical rocket, 2 horizontal rocket, 3 bomb and 4 rainbow. The rocket booster puts a
    /// vertical rocket on its piece and a horizontal one (RandomMatch) on a neighbour.
    /// </summary>
    public enum AddPower
    {
        Rocket = 1,
        RandomMatch = 2,
        BombPower = 3,
        RainbowPower = 4
    }
}
