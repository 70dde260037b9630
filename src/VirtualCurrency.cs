/// <summary>
/// Currencies logged to analytics when spent.
/// </summary>
public enum VirtualCurrency
{
    Coin
}
