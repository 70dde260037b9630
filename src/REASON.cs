/// <summary>
/// Values for the specialCase parameter (an int) of GamePlay.UpdateMatchBlocks.
/// </summary>
public static class REASON
{
    /// <summary>
    /// Cells touched by new moving objects are cleared the ordinary way (case 0).
    /// </summary>
    public const int AFFECTED = 0;
}
