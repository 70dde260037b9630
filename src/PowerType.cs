/// <summary>
/// Power ids passed to the int parameters of UserProfile.SetPowerCount/GetPowerCount.
/// </summary>
public static class PowerType
{
    /// <summary>
    /// The swap power: id 5, the slot GameRewardType.Swap fills.
    /// </summary>
    public const int SWAP_BUTTON = 5;
}
