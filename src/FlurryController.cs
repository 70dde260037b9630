using System.Collections.Generic;
using Firebase.Analytics;
using GameAnalyticsSDK;
using Prime31;

/// <summary>
/// Sends one analytics event to the services named in a ';'-separated list ("Flurry",
/// "GoogleAnalytics", "Firebase", "GameAnalytics", "Facebook", "Amazon"). Each service takes part
/// only when its Constants switch is on, and nothing is sent for players under 13 or in creator
/// mode. "Amazon" names a service this build has no client for, so it is passed over.
/// </summary>
public class FlurryController : Singleton<FlurryController>
{
	bool IsAnalyticsAllowed()
	{
		return Constants.isAgeAbove13 && !GamePlayUI.withCreator;
	}

	/// <summary>
	/// Logs a screen or a step. isScreen marks a screen view (a screen hit in Google Analytics,
	/// an event otherwise); isTracking marks a step of a funnel, such as a purchase click or an
	/// ad watched, which also goes to GameAnalytics as a design event.
	/// </summary>
	public void LogFlurryScreen(string screenName, bool isTracking = false, bool isScreen = false, string services = "Flurry")
	{
		if (!IsAnalyticsAllowed())
		{
			return;
		}
		foreach (string service in services.Split(';'))
		{
			switch (service)
			{
				case "Flurry":
					if (Constants.isFlurryEnable)
					{
						FlurryAnalytics.logEvent(screenName);
					}
					break;
				case "GoogleAnalytics":
					if (Constants.isGoogleAnalyticsEnable)
					{
						if (isScreen)
						{
							Singleton<GoogleAnalyticsManager>.Instance.GoogleAnalyticsLogScreens(screenName);
						}
						else
						{
							Singleton<GoogleAnalyticsManager>.Instance.GoogleAnalyticsLogEvents("Screen", screenName, screenName);
						}
					}
					break;
				case "Firebase":
					if (Constants.isFirebaseEnable)
					{
						FirebaseAnalytics.LogEvent(screenName);
					}
					break;
			}
		}
		if (isTracking && Constants.isGameAnalyticsEnable)
		{
			GameAnalytics.NewDesignEvent(screenName);
		}
	}

	/// <summary>
	/// Logs an event with its category, action and label.
	/// </summary>
	public void LogFlurryEvent(string category, string action, string label, string services)
	{
		if (!IsAnalyticsAllowed())
		{
			return;
		}
		foreach (string service in services.Split(';'))
		{
			switch (service)
			{
				case "Flurry":
					if (Constants.isFlurryEnable)
					{
						FlurryAnalytics.logEvent(category, new Dictionary<string, string> { { "Action", action }, { "Label", label } });
					}
					break;
				case "GoogleAnalytics":
					if (Constants.isGoogleAnalyticsEnable)
					{
						Singleton<GoogleAnalyticsManager>.Instance.GoogleAnalyticsLogEvents(category, action, label);
					}
					break;
				case "Firebase":
					if (Constants.isFirebaseEnable)
					{
						FirebaseAnalytics.LogEvent(category, new Parameter("action", action), new Parameter("label", label));
					}
					break;
				case "GameAnalytics":
					if (Constants.isGameAnalyticsEnable)
					{
						GameAnalytics.NewDesignEvent(category + ":" + action + ":" + label);
					}
					break;
				case "Facebook":
					Singleton<FacebookManager>.Instance.LogAppEvent(action, new Dictionary<string, object> { { "Category", category }, { "Label", label } });
					break;
			}
		}
	}

	public void LogFlurryUserID(string userId)
	{
		if (IsAnalyticsAllowed() && Constants.isFlurryEnable)
		{
			FlurryAnalytics.setUserId(userId);
		}
	}
}
