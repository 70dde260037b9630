// Stand-in for the AppsFlyer Unity plugin (global AppsFlyer): accepts the set-up calls and events and
// sends nothing. With no AppsFlyer service there is no device id, so getAppsFlyerId gives "".
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void trackAppLaunch()
	{
	}

	public static void setCustomerUserID(string id)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}

	public static string getAppsFlyerId()
	{
		return string.Empty;
	}
}
