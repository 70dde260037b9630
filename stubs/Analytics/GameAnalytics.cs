// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics, its settings object,
// GAProgressionStatus, GAResourceFlowType): keeps the settings the game sets, accepts ids, custom
// dimensions and events, and sends nothing.
using GameAnalyticsSDK.Setup;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public static class GameAnalytics
	{
		public static Settings SettingsGA { get; } = new Settings();

		public static void Initialize()
		{
		}

		public static void SetCustomId(string customId)
		{
		}

		public static void SetFacebookId(string facebookId)
		{
		}

		public static void SetCustomDimension01(string customDimension)
		{
		}

		public static void SetCustomDimension02(string customDimension)
		{
		}

		public static void SetCustomDimension03(string customDimension)
		{
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
		}

		public static void NewDesignEvent(string eventName)
		{
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
		}
	}
}

namespace GameAnalyticsSDK.Setup
{
	public class Settings
	{
		public bool InfoLogEditor = true;
		public bool InfoLogBuild = true;
		public bool SubmitErrors = true;
	}
}
