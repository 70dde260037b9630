/// <summary>
/// User properties set on analytics.
/// </summary>
public enum UserProperty
{
    RescueUser
}
