/// <summary>
/// One pending Facebook app request; callers only count them.
/// </summary>
public class AppRequestsData
{
}
