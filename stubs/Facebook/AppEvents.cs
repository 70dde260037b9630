// Stand-in for the Facebook SDK for Unity's AppEventName and AppEventParameterName: the names of the
// app events the game logs through FB.LogAppEvent.
namespace Facebook.Unity
{
	public static class AppEventName
	{
		public const string AchievedLevel = "fb_mobile_level_achieved";
		public const string Purchased = "fb_mobile_purchase";
		public const string SpentCredits = "fb_mobile_spent_credits";
	}

	public static class AppEventParameterName
	{
		public const string ContentID = "fb_content_id";
		public const string Currency = "fb_currency";
		public const string Description = "fb_description";
		public const string Level = "fb_level";
	}
}
