/// <summary>
/// Priority of a queued popup (PopupQueue). No caller names a value yet.
/// </summary>
public enum PopupPriority
{
}
