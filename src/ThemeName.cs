/// <summary>
/// Name of the special event theme that the build runs (Constants.CurrentSpecialEventName).
/// </summary>
public enum ThemeName
{
    Normal
}
