/// <summary>
/// Items logged to analytics as bought with virtual currency.
/// </summary>
public enum VirtualItem
{
    Spin,
    Rescue
}
