/*
 * Applies one remote constant, read from a DynamoDB item, to the running game. The item's
 * ConstantName and ConstantValue strings go into an FBConstantsData object, and the name is then
 * matched against FBConstants enum names in a single if/else-if chain. Most matches save the value
 * into PlayerPrefs under a fixed key. Others start an update check when the player's platform
 * matches, request a banner download, pass a level number to AdMobController, set a field, or
 * switch the theme sale on or off. Each call handles exactly one item; results from earlier calls
 * stay in PlayerPrefs or in this manager's fields.
 */
using System;
using Amazon.DynamoDBv2.Model;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	/// <summary>
	/// Handles a single item's attribute map; only the ConstantName and ConstantValue attributes
	/// are used and any other attribute is ignored.
	/// </summary>
	public void FillFBConstantsData(Dictionary<string, AttributeValue> attributeList)
	{
		FBConstantsData constantFoundObj = new FBConstantsData();

		// Visiting order does not matter because each recognised key sets its own field, and a
		// Dictionary cannot hold the same attribute name twice.
		foreach (var attribute in attributeList)
		{
			string attributeName = attribute.Key;
			AttributeValue value = attribute.Value;

			switch (attributeName)
			{

				case "ConstantName":
					// Only the string member S is read, so both attributes must be stored as
					// DynamoDB string attributes; a number-typed ConstantValue would not be picked
					// up through S.
					constantFoundObj.ConstantName = value.S;
					break;
				case "ConstantValue":
					constantFoundObj.Value = value.S;
					break;
			}
		}

		// The chain compares against the enum member's ToString() text, and only the first
		// matching branch runs. The four update-version branches also need PlatForm to equal
		// "Google", "Amazon", "Samsung" or "Ios" exactly. For example, Google_Update_Version on an
		// Amazon device fails the platform test, falls through the remaining conditions, matches
		// none of them, and nothing happens.
		if (constantFoundObj.ConstantName == FBConstants.Google_Update_Version.ToString() && UserProfile.instance.PlatForm == "Google")
		{
			CheckForGameUpdate(constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.Amazon_Update_Version.ToString() && UserProfile.instance.PlatForm == "Amazon")
		{
			CheckForGameUpdate(constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.Samsung_Update_Version.ToString() && UserProfile.instance.PlatForm == "Samsung")
		{
			CheckForGameUpdate(constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.IOS_Update_Version.ToString() && UserProfile.instance.PlatForm == "Ios")
		{
			CheckForGameUpdate(constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.Session_Duration.ToString())
		{
			// The PlayerPrefs key is "SessionDuration", which is not the enum name, so readers of
			// this setting must use that exact key.
			PlayerPrefs.SetInt("SessionDuration", constantFoundObj.Value.TryParseInt(5));

		}
		else if (constantFoundObj.ConstantName == FBConstants.BigBanner_Name.ToString())
		{
			// Empty values and the literal "NA" skip the download; otherwise ".png" is appended,
			// so a value "Summer" requests "Summer.png".
			if (!string.IsNullOrEmpty(constantFoundObj.Value) && constantFoundObj.Value != "NA")
			{
				DownloadBanner(constantFoundObj.Value + ".png");
			}
		}
		else if (constantFoundObj.ConstantName == FBConstants.SmallBanner_Name.ToString())
		{
			// The small banner follows the same "NA"/empty rule and uses the same DownloadBanner
			// call as the big banner.
			if (!string.IsNullOrEmpty(constantFoundObj.Value) && constantFoundObj.Value != "NA")
			{
				DownloadBanner(constantFoundObj.Value + ".png");
			}
		}
		else if (constantFoundObj.ConstantName == FBConstants.Ads_Min_Last_Unlocked_Level.ToString())
		{
			  // This value is passed to the live AdMobController singleton instead of PlayerPrefs,
			  // so it affects that instance directly.
			  Singleton<AdMobController>.Instance.UpdateAdLastUnlockedLevel(constantFoundObj.Value.TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_20.ToString())
		{
			// Each AvgRetry band is stored under a PlayerPrefs key that matches its constant name.
			// The numbers passed to TryParseInt grow with the band: 1, 2, 3, 4, 4, then 6 from
			// level 100 up.
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_20", constantFoundObj.Value.TryParseInt(1));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_30.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_30", constantFoundObj.Value.TryParseInt(2));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_40.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_40", constantFoundObj.Value.TryParseInt(3));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_60.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_60", constantFoundObj.Value.TryParseInt(4));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_80.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_80", constantFoundObj.Value.TryParseInt(4));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_100.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_100", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_120.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_120", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_140.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_140", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_160.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_160", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_180.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_180", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.Star_1_Reward_Range.ToString())
		{
			// The star reward ranges are stored as raw strings and are not parsed or checked here,
			// so their format is whatever the remote value holds.
			PlayerPrefs.SetString("Star_1_Reward_Range", constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.Star_2_Reward_Range.ToString())
		{
			PlayerPrefs.SetString("Star_2_Reward_Range", constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.Star_3_Reward_Range.ToString())
		{
			PlayerPrefs.SetString("Star_3_Reward_Range", constantFoundObj.Value);
		}
		else if (constantFoundObj.ConstantName == FBConstants.Check_Level_Difficulty.ToString())
		{
			// Stored as an int under "Check_Level_Difficulty"; this method does not read it back.
			PlayerPrefs.SetInt("Check_Level_Difficulty", constantFoundObj.Value.TryParseInt(1));
		}
		else if (constantFoundObj.ConstantName == FBConstants.Level_20_to_25_Avg_Objective.ToString())
		{
			// The three Avg_Objective bands (20–25, 26–35, 36–50) are called with 50, 40 and 30, a
			// lower number for each higher band.
			PlayerPrefs.SetInt("Level_20_to_25_Avg_Objective", constantFoundObj.Value.TryParseInt(50));
		}
		else if (constantFoundObj.ConstantName == FBConstants.Level_26_to_35_Avg_Objective.ToString())
		{
			PlayerPrefs.SetInt("Level_26_to_35_Avg_Objective", constantFoundObj.Value.TryParseInt(40));
		}
		else if (constantFoundObj.ConstantName == FBConstants.Level_36_to_50_Avg_Objective.ToString())
		{
			PlayerPrefs.SetInt("Level_36_to_50_Avg_Objective", constantFoundObj.Value.TryParseInt(30));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_20_SPL_Video_Watch_Count.ToString())
		{
			// The value must be non-null and hold two parts joined by '_'. For "2_3", 2 goes to
			// the Boost key and 3 to the Rescue key. A value with no underscore, such as "2",
			// gives a one-element array, and reading counts[1] throws IndexOutOfRangeException.
			// Any parts after the second, as in "2_3_4", are ignored.
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_20_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_20_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_40_SPL_Video_Watch_Count.ToString())
		{
			// Every SPL_Video_Watch_Count band down to 180 uses the same split and the same
			// two-key layout, adding _Boost and _Rescue to the band's name.
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_40_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_40_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_60_SPL_Video_Watch_Count.ToString())
		{
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_60_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_60_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_80_SPL_Video_Watch_Count.ToString())
		{
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_80_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_80_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_100_SPL_Video_Watch_Count.ToString())
		{
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_100_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_100_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_120_SPL_Video_Watch_Count.ToString())
		{
			// The 120 band follows the same "boost_rescue" format and has the same failure on a
			// value without an underscore.
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_120_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_120_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_140_SPL_Video_Watch_Count.ToString())
		{
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_140_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_140_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_160_SPL_Video_Watch_Count.ToString())
		{
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_160_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_160_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LevelUpto_180_SPL_Video_Watch_Count.ToString())
		{
			// This is the last video-watch band; no band past 180 is handled.
			string[] counts = constantFoundObj.Value.Split('_');
			PlayerPrefs.SetInt("LevelUpto_180_SPL_Video_Watch_Count_Boost", counts[0].TryParseInt(0));
			PlayerPrefs.SetInt("LevelUpto_180_SPL_Video_Watch_Count_Rescue", counts[1].TryParseInt(0));
		}
		else if (constantFoundObj.ConstantName == FBConstants.LimitedOfferCapLimit.ToString())
		{
			// Stored under "LimitedOfferCapLimit", with 21 passed to TryParseInt.
			PlayerPrefs.SetInt("LimitedOfferCapLimit", constantFoundObj.Value.TryParseInt(21));
		}

		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_20_Amazon.ToString())
		{
			// The Amazon-suffixed retry bands use their own keys and the same numbers as the
			// unsuffixed ones. They are written whatever the current PlatForm is, so choosing
			// between the variants is up to whoever reads them.
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_20_Amazon", constantFoundObj.Value.TryParseInt(1));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_30_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_30_Amazon", constantFoundObj.Value.TryParseInt(2));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_40_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_40_Amazon", constantFoundObj.Value.TryParseInt(3));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_60_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_60_Amazon", constantFoundObj.Value.TryParseInt(4));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_80_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_80_Amazon", constantFoundObj.Value.TryParseInt(4));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_100_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_100_Amazon", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_120_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_120_Amazon", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_140_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_140_Amazon", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_160_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_160_Amazon", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_180_Amazon.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_180_Amazon", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_20_Samsung.ToString())
		{
			// The Samsung-suffixed bands follow the same key scheme and numbers as the Amazon set,
			// and are also written on every platform.
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_20_Samsung", constantFoundObj.Value.TryParseInt(1));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_30_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_30_Samsung", constantFoundObj.Value.TryParseInt(2));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_40_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_40_Samsung", constantFoundObj.Value.TryParseInt(3));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_60_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_60_Samsung", constantFoundObj.Value.TryParseInt(4));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_80_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_80_Samsung", constantFoundObj.Value.TryParseInt(4));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_100_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_100_Samsung", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_120_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_120_Samsung", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_140_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_140_Samsung", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_160_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_160_Samsung", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.AvgRetry_LevelUpto_180_Samsung.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_180_Samsung", constantFoundObj.Value.TryParseInt(6));
		}
		else if (constantFoundObj.ConstantName == FBConstants.SpotAdQueryTime.ToString())
		{
			// Kept in the temporaryTimeForQuery field instead of PlayerPrefs, so the value lives
			// only on this manager instance.
			temporaryTimeForQuery = constantFoundObj.Value.TryParseInt(0);
		}
		else if (constantFoundObj.ConstantName == FBConstants.EnableThemeSale.ToString())
		{
			// The raw parsed value is saved first, then parsed again just below to choose between
			// enabling and disabling the sale.
			PlayerPrefs.SetInt("EnableThemeSale", constantFoundObj.Value.TryParseInt(0));

			// Only a parsed result of exactly 1 takes the enabling path; any other result, such as
			// 0 or 2, reaches the else branch and disables the sale.
			if (constantFoundObj.Value.TryParseInt(0) == 1)
			{
				// Even when the remote flag is 1, the sale status is changed only if the
				// ThemeSaleMangaer reports a sale as available; if not, no status call is made.
				if (Singleton<ThemeSaleMangaer>.Instance.CheckIfThemeSaleAvailable())
				{
					Singleton<ThemeSaleMangaer>.Instance.UpdateSaleStatus(ThemeSaleMangaer.SaleStatus.Enable);
				}
			}
			else
			{
				// Disable is sent without an availability check, so a value other than 1 always
				// turns the sale off.
				Singleton<ThemeSaleMangaer>.Instance.UpdateSaleStatus(ThemeSaleMangaer.SaleStatus.Disable);
			}
		}
		// This is a separate if, not part of the chain above, so it is checked for every item even
		// after an earlier branch has matched. Only a name equal to PastryPopGoogle reaches the
		// flag update, and there is no platform test.
		if (constantFoundObj.ConstantName == FBConstants.PastryPopGoogle.ToString())
		{
			if (constantFoundObj.Value.TryParseInt(0) == 1)
			{
				// The flag is true only when the value parses to 1; every other value, including
				// 0, sets it to false in the else branch.
				DoShowPastryPopSpotAd = true;
			}
			else
			{
				DoShowPastryPopSpotAd = false;
			}
		}
	}
}
