// Stand-in for the OneSignal Unity SDK (global OneSignal): accepts the set-up calls and tags and
// registers for nothing, so no ids ever become available and no notification arrives.
public static class OneSignal
{
	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public class Builder
	{
		public void EndInit()
		{
		}
	}

	public static Builder StartInit(string appID, string googleProjectNumber = null)
	{
		return new Builder();
	}

	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
	{
	}

	public static void SendTag(string key, string value)
	{
	}
}
