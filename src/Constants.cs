/*
 * Holds game-wide static settings: names, feature flags, tournament level gates, match thresholds
 * and tournament timing. Awake calls InitializeValeus, which replaces the feature flags, the three
 * LT_ timings and BundleVersionCode with KeyManager field values. Each fallback equals the field's
 * initializer, so a missing key leaves that value as it started.
 */
using UnityEngine;

public class Constants : MonoBehaviour {

	public static string GameName = "Fruit Cube Blast";
	public static string ShortGameName = "FCB";
	public static bool showHelp = true;
	public static bool toggle;
	public static bool AWSSync;
	public static bool showQuest;
	public static bool isFirebaseEnable;
	public static bool isFlurryEnable;
	public static bool isOneSignalEnable;
	public static bool isGoogleAnalyticsEnable;
	public static bool isGameAnalyticsEnable;
	public static bool isFamilyApp=true;
	public static bool isSupersonicAdsEnable;
	public static bool isAdMobAdsEnable;
	public static bool isAgeAbove13;
	public static bool isAppFlyerEnable;

	public static bool isFacebookAvaiable;
	public const string DefaultServerUserId="1111111";
	public const string serverPath = "http://203.0.113.10/Test-Levels/TapBlast/";

	/// <summary>
	/// Minimum levels for each tournament kind; as compile-time consts, KeyManager cannot change
	/// them, unlike the statics below.
	/// </summary>
	public const int LevelTournament_MinLevel=30;
	public const int GiftTournament_MinLevel=15;
	public const int BlastTournament_MinLevel=30;
	public const int StarTournament_MinLevel=30;
	public const int TrophyTournamentMinlevel=20;

	public const ThemeName CurrentSpecialEventName = ThemeName.Normal;


	public static int NoOfMatchCandy  = 3;
	public static int NoOfMatchStripe = 5;
	public static int NoOfMatchBomb = 7;
	public static int NoOfMatchRainbow = 9;
	public static int NoOfMatchSpike = 400;
	public static int NoOfMatchSpikePlus = 700;
	public static int NoOfMatchSpikeGiant = 1000;
    public static int RowDiffrenceOfGhost = 2;
	public static int HowManyRowShowOfGhost = 9;
	public static int LastXMLVersion = 15;
	public static string BundleVersionCode = "38";
	public static Constants instance;
	public static string LevelNo = "1";
	public static string introLevelNo = "-1";

	public static string currentUser = "DemoUser";
	public static string packageName = "T2G2Kc+pUNxP64u4bZnPOKv46iamc0EXKjVmZTiBM9SI8X3LQPaBCutDVDZNcPmQ";

	/// <summary>
	/// The in-game power ids (the UserData Power slots 1 to 4) as the board's power hint names
	/// them: the hammer, the horizontal stripe, the shuffle and the vertical stripe.
	/// </summary>
	public enum PowerType
	{
		ColorChanger = 1,
		FressCookie = 2,
		WindMill = 3,
		Stick = 4
	}

	/// <summary>
	/// Tournament timings in seconds: 9000 is 2.5 hours, 7200 is 2 hours and 900 is 15 minutes;
	/// InitializeValeus may replace the three int values.
	/// </summary>
	public static bool LevelTournamentWithRepeatMode=true;
	public static int LT_RepeatModeStartSeconds=9000;
	public static int LT_EndSecondsbeforEndTime=7200;
	public static int LT_MinSeconds=900;
	
	void Awake()
	{
		// Runs before any Start in the same scene load, so those Start methods see the loaded
		// values; KeyManager.Instance must already exist here.
		InitializeValeus ();
	}
	public void InitializeValeus()
	{
		// Read first because the AWSSync override at the end depends on it.
		GamePlayUI.withCreator = KeyManager.Instance.GetFieldValue_bool ("withCreator", false);
		AWSSync = KeyManager.Instance.GetFieldValue_bool ("AWSSync", false);
		showHelp = KeyManager.Instance.GetFieldValue_bool ("showHelp",true);
		showQuest = KeyManager.Instance.GetFieldValue_bool ("showQuest", false);
		isFirebaseEnable = KeyManager.Instance.GetFieldValue_bool ("isFirebaseEnable", false);
		isFlurryEnable = KeyManager.Instance.GetFieldValue_bool ("isFlurryEnable", false);
		isOneSignalEnable= KeyManager.Instance.GetFieldValue_bool ("isOneSignalEnable", false);
		isGoogleAnalyticsEnable = KeyManager.Instance.GetFieldValue_bool ("isGoogleAnalyticsEnable", false);
		isGameAnalyticsEnable = KeyManager.Instance.GetFieldValue_bool ("isGameAnalyticsEnable", false);
		isSupersonicAdsEnable = KeyManager.Instance.GetFieldValue_bool ("isSupersonicAdsEnable", false);
		// AdMobController.Init later overwrites this: it sets true, then false if withCreator is
		// on or isAgeAbove13 is false.
		isAdMobAdsEnable = KeyManager.Instance.GetFieldValue_bool ("isAdMobAdsEnable", false);
		isAgeAbove13 = KeyManager.Instance.GetFieldValue_bool ("isAgeAbove13", false);
		isAppFlyerEnable = KeyManager.Instance.GetFieldValue_bool ("isAppFlyerEnable", false);
		isFacebookAvaiable = KeyManager.Instance.GetFieldValue_bool ("isFacebookAvaiable", false);
		// The key name carries a _Google suffix that the field lacks.
		isFamilyApp = KeyManager.Instance.GetFieldValue_bool("isFamilyApp_Google", true);
		LT_RepeatModeStartSeconds=KeyManager.Instance.GetFieldValue_int ("LT_RepeatModeStartSeconds", 9000);
		LT_EndSecondsbeforEndTime=KeyManager.Instance.GetFieldValue_int ("LT_EndSecondsbeforEndTime", 7200);
		LT_MinSeconds=KeyManager.Instance.GetFieldValue_int ("LT_MinSeconds", 900);
		// Read from the VersionCode key as a string, not under the field's own name.
		BundleVersionCode = KeyManager.Instance.GetFieldValue_string ("VersionCode", "38");


		// withCreator wins over the AWSSync key, so sync is off whenever withCreator is true.
		if (GamePlayUI.withCreator)
			AWSSync = false;
	}
}
