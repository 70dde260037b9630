// Stand-in for the Prime31 Flurry plugin (Prime31.FlurryAnalytics): accepts the session start and
// events and sends nothing.
using System.Collections.Generic;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void setUserId(string userId)
		{
		}

		public static void startSession(string apiKey, bool enableCrashReporting)
		{
		}

		public static void logEvent(string eventName, bool isTimed = false)
		{
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
		{
		}
	}
}
