// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics, its settings object,
// GAProgressionStatus, GAResourceFlowType): keeps the settings the game sets, accepts ids, custom
// dimensions and events, and sends nothing. The two enums only type parameters of the game's own
// methods, so they hold no values.
using GameAnalyticsSDK.Setup;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
	}

	public enum GAResourceFlowType
	{
	}

	public static class GameAnalytics
	{
		public static Settings SettingsGA { get; } = new Settings();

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

		public static void NewDesignEvent(string eventName)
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
