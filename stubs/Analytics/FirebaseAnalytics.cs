// Stand-in for the Firebase Unity SDK's analytics (Firebase.Analytics.FirebaseAnalytics, Parameter):
// accepts events, user ids and user properties and sends nothing.
namespace Firebase.Analytics
{
	public class Parameter
	{
		public Parameter(string parameterName, string parameterValue)
		{
		}

		public Parameter(string parameterName, long parameterValue)
		{
		}
	}

	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name)
		{
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
		}

		public static void SetUserId(string userId)
		{
		}

		public static void SetUserProperty(string name, string property)
		{
		}
	}
}
