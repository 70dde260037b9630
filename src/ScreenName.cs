/// <summary>
/// Screen names logged to analytics (FirebaseController.analytics.LogScreenName).
/// </summary>
public enum ScreenName
{
    spin_screen,
    rescue,
    level_10_rescue,
    level_5_rescue
}
