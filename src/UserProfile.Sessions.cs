/*
 * Keeps the player's session records in a list and a mirrored XML document, writes each change to
 * disk through XMLParser, and derives figures such as total play time from them. It also sorts
 * payers into types from their purchase rows and picks a conditional offer id from purchase
 * prices. DataLoader is the startup coroutine: it loads session, level, purchase and user data,
 * then starts events and tournaments. _sessionDetails and xdoc_sessionDetails must stay in step,
 * so each add or update touches both before a commit. Some commit methods skip the write while
 * GamePlayUI.withCreator is true; the session, quest and purchase commits always write.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Linq;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LannoLin.Controllers;

public partial class UserProfile : MonoBehaviour
{

	//Save Session Data
	public void SetSessionData (SessionData data, bool doSaveXMl = true)
	{
		//Fetch Session Data
		int index = _sessionDetails.FindIndex (f => f.SessionId == data.SessionId);
		// FindIndex returns -1 when no stored session has this id, so a known id is updated in
		// place and an unknown one is appended.
		if (index > -1) {
			//Update Session Data
			_sessionDetails [index] = data;
			// The node is found by parsing its id attribute; if no node matches, the list entry is
			// still replaced but the XML is not changed.
			XElement session = xdoc_sessionDetails.Root.Descendants ("Session").Where (o => o.Attribute ("id").Value.TryParseInt (1) == data.SessionId).FirstOrDefault ();
			if (session != null) {
				//add attributes to root element
				session.Attribute ("StartTime").Value = data.StartTime;
				session.Attribute ("CompTime").Value = data.CompTime;
				session.Attribute ("SpentAmount").Value = data.SpentAmount.ToString ();
				session.Attribute ("TotalPurchase").Value = data.TotalPurchase.ToString ();
				session.Attribute ("InterSessionTime").Value = data.InterSessionTime;
				session.Attribute ("SessionDuration").Value = data.SessionDuration;
				session.Attribute ("PlayedTotalLevels").Value = data.PlayedTotalLevels.ToString ();
				session.Attribute ("TimeChanged").Value = data.TimeChanged.ToString ();
				session.Attribute ("CompletedLevels").Value = data.CompletedLevels.ToString ();
				session.Attribute ("TotalRetries").Value = data.TotalRetries.ToString ();
				session.Attribute ("TotalSpentCoins").Value = data.TotalSpentCoins.ToString ();
				session.Attribute ("GameLoadingTime").Value = data.GameLoadingTime.ToString ();
				session.Attribute ("ScreenFlow").Value = data.ScreenFlow;
			}
			// Passing false lets a caller batch several updates and then persist once through
			// CommitSessionDataXML.
			if (doSaveXMl) {
				CommitSessionDataXML ();
			}
		} else {
			//Create New Session Data
			xdoc_sessionDetails.Root.Add (new XElement ("Session", 
				new XAttribute ("id", data.SessionId + string.Empty),
				new XAttribute ("StartTime", data.StartTime),
				new XAttribute ("CompTime", data.CompTime),
				new XAttribute ("SpentAmount", data.SpentAmount),
				new XAttribute ("TotalPurchase", data.TotalPurchase),
				new XAttribute ("InterSessionTime", data.InterSessionTime),
				new XAttribute ("SessionDuration", data.SessionDuration),
				new XAttribute ("PlayedTotalLevels", data.PlayedTotalLevels),
				new XAttribute ("TimeChanged", data.TimeChanged),
				new XAttribute ("CompletedLevels", data.CompletedLevels),
				new XAttribute ("TotalRetries", data.TotalRetries),
				new XAttribute ("TotalSpentCoins", data.TotalSpentCoins),
				new XAttribute ("GameLoadingTime", data.GameLoadingTime),
				new XAttribute ("ScreenFlow", data.ScreenFlow)
			));
			// The list holds the same object that was passed in, so later edits to it by the
			// caller reach the list but not the XML until SetSessionData runs again.
			_sessionDetails.Add (data);
			if (doSaveXMl) {
				CommitSessionDataXML ();
			}
		}
	}

	/// <summary>
	/// Sums the stored durations of past sessions, adds the live time of the current session, and
	/// returns "HH:MM:SS", or "DD:HH:MM:SS" once a full day is reached.
	/// </summary>
	public string GetTotalSessionDuration (int day = 1, bool ForAverageData = false)
	{
		// Sessions whose duration is empty or "0" are left out.
		List<SessionData> datalst = _sessionDetails.FindAll (f => f.SessionDuration != "0" && !string.IsNullOrEmpty (f.SessionDuration));
		var timespent = TimeSpan.Zero;
		var timeInSecond = 0.0;
		foreach (var data in datalst) {
			// Sessions with TimeChanged equal to 1 add nothing, here and for the current session
			// below.
			if (data.TimeChanged != 1) {
				TimeSpan tp = TimeSpan.Zero;
				// A duration that fails to parse leaves tp at zero.
				TimeSpan.TryParse (data.SessionDuration, out tp);
				timespent = timespent.Add (tp);
			}
		}
		// The current session is found by SessionManager's count, and its time runs from its
		// StartTime to the current server time rather than from its stored duration.
		SessionData lastsession = GetSessionData (Singleton<SessionManager>.Instance.SessionCount);
		if (lastsession != null
			&& lastsession.TimeChanged != 1) {
			// StartTime must be parseable here; CreateSessionNode stores it as yyyy-MM-dd
			// HH:mm:ss.
			DateTime startTime = DateTime.Parse (lastsession.StartTime);
			TimeSpan totalTimeDiff = Singleton<IpAddressManager>.Instance.GetCurrentServerTime () - startTime;
			timespent = timespent.Add (totalTimeDiff);
		}
		timeInSecond = timespent.TotalSeconds;
		if (ForAverageData) {
			// day must be positive. Example: 7200 seconds with day 4 gives 1800 seconds, returned
			// as "00:30:00".
			timeInSecond = timeInSecond / day;
			timespent = TimeSpan.FromSeconds (timeInSecond);
		}
		string totalTime = "";
		// Hours wrap at 24 because Days holds the rest, so 26 hours 5 minutes formats as
		// "01:02:05:00".
		if (timespent.Days > 0) {
			totalTime = timespent.Days.ToString ("D2") + ":" + timespent.Hours.ToString ("D2") + ":" + timespent.Minutes.ToString ("D2") + ":" + timespent.Seconds.ToString ("D2");
		} else {
			totalTime = timespent.Hours.ToString ("D2") + ":" + timespent.Minutes.ToString ("D2") + ":" + timespent.Seconds.ToString ("D2");
		}
		datalst.Clear ();
		datalst = null;
		return totalTime;
	}

	/// <summary>
	/// Builds a new session with zeroed counters, the current server time as its start, and the gap
	/// since the previous session as InterSessionTime. An id that is already stored is left as it
	/// is.
	/// </summary>
	public void CreateSessionNode (int sessionId, TimeSpan timeSpan)
	{
		string totalDiff = string.Empty;
		// Example: 1 day 3 h 4 min 5 s gives "01:03:04:05", and 3 h 4 min 5 s gives "03:04:05".
		if (timeSpan.Days > 0) {
			totalDiff = timeSpan.Days.ToString ("D2") + ":" + timeSpan.Hours.ToString ("D2") + ":" + timeSpan.Minutes.ToString ("D2") + ":" + timeSpan.Seconds.ToString ("D2");
		} else {
			totalDiff = timeSpan.Hours.ToString ("D2") + ":" + timeSpan.Minutes.ToString ("D2") + ":" + timeSpan.Seconds.ToString ("D2");
		}
		// GameLoadingTime is the profile's current value when the node is created.
		var sessiondata = new SessionData () {
			SessionId = sessionId,
			StartTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString ("yyyy-MM-dd HH':'mm':'ss"),
			CompTime = "0",
			SpentAmount = 0.0f,
			TotalPurchase = 0,
			InterSessionTime = totalDiff,
			SessionDuration = "00:00:00",
			PlayedTotalLevels = 0,
			TimeChanged = 0,
			CompletedLevels = 0,
			TotalRetries = 0,
			TotalSpentCoins = 0,
			GameLoadingTime = GameLoadingTime,
			ScreenFlow = "NA"
		};
		int index = _sessionDetails.FindIndex (o => o.SessionId == sessionId);
		// Unlike SetSessionData, an existing id is not overwritten, so a second call keeps the
		// first start time.
		if (index == -1) {
			xdoc_sessionDetails.Root.Add (new XElement ("Session", 
				new XAttribute ("id", sessiondata.SessionId + string.Empty),
				new XAttribute ("StartTime", sessiondata.StartTime),
				new XAttribute ("CompTime", sessiondata.CompTime),
				new XAttribute ("SpentAmount", sessiondata.SpentAmount),
				new XAttribute ("TotalPurchase", sessiondata.TotalPurchase),
				new XAttribute ("InterSessionTime", sessiondata.InterSessionTime),
				new XAttribute ("SessionDuration", sessiondata.SessionDuration),
				new XAttribute ("PlayedTotalLevels", sessiondata.PlayedTotalLevels),
				new XAttribute ("TimeChanged", sessiondata.TimeChanged),
				new XAttribute ("CompletedLevels", sessiondata.CompletedLevels),
				new XAttribute ("TotalRetries", sessiondata.TotalRetries),
				new XAttribute ("TotalSpentCoins", sessiondata.TotalSpentCoins),
				new XAttribute ("GameLoadingTime", sessiondata.GameLoadingTime),
				new XAttribute ("ScreenFlow", sessiondata.ScreenFlow)
			));
			_sessionDetails.Add (sessiondata);
			CommitSessionDataXML ();
		}
	}

	/// <summary>
	/// Rebuilds the session document from the resource path through CreateXMl, saves it over the
	/// stored file, then reloads the list so the list and the XML match again.
	/// </summary>
	public void DeleteSessionData ()
	{
		xdoc_sessionDetails = CreateXMl (xdoc_sessionDetails, session_XML_Name, "DataFiles/SessionDetails");
		CommitSessionDataXML ();
		LoadSessionData ();
	}

	public void CommitSessionDataXML ()
	{
		// Unlike the level and user commits, this writes even while GamePlayUI.withCreator is set.
		XMLParser.SaveXML (xdoc_sessionDetails, session_XML_Name, true);
	}

	//Read Purchase Details for user Segmentation
	private void ReadPurchaseDetails (bool shouldUpdateData = true)
	{
		// Three or more purchase rows make the payer frequent, and one or two make a baby fish.
		// One price of at least 9.99, or a total of at least 9.99, makes a whale.
		List<XElement> lst = xdoc_purchaseDetails.Root.Descendants ("PurchasedProduct").ToList ();
		bool isWhale = false;
		bool isFrequentPurchase = false;
		bool isBabyFish = false;
		if (lst.Count >= 3) {
			isFrequentPurchase = true;
		} else if (lst.Count > 0) {
			isBabyFish = true;
		}

		float totalSpent = 0.0f;
		foreach (XElement v in lst) {
			var sku = v.Attribute ("sku").Value;
			var skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey (sku);
			if (skuData != null) {
				// A SKU that InAppDataManager doesn't know adds nothing to the total and cannot
				// set whale.
				totalSpent += skuData.baseprice.TryParseFloat (0.99f);
				if (skuData.baseprice.TryParseFloat (0.99f) >= 9.99f) {
					isWhale = true;
				}
			}
		}

		// Example: two 4.99 purchases sum to 9.98, so the type stays BabyFish; a third purchase at
		// 0.99 makes 10.97 and three rows, giving Both.
		if (totalSpent >= 9.99f) {
			isWhale = true;
		}
		// The checks run in order, so whale plus frequent gives Both, and a single 19.99 purchase
		// gives Whale ahead of BabyFish.
		if (isWhale && isFrequentPurchase) {
			PayingUserType = "Both";
		} else if (isWhale) {
			PayingUserType = "Whale";
		} else if (isFrequentPurchase) {
			PayingUserType = "Frequent";
		} else if (isBabyFish) {
			PayingUserType = "BabyFish";
		} else {
			PayingUserType = "NonPayer";
		}
	}

	public void CheckForOffer ()
	{
		// Gathers base prices for the user's in-app types, then chooses an offer id from the
		// highest price and whether it is among the last entries, which the code treats as the
		// latest purchases. The id goes to SetUserOfferId and the full decision to
		// UpdateConditionalOfferData.
		List<float> bases = new List<float> ();

		foreach (string id in Singleton<DataBaseManager>.Instance.lstUserInAppTypes) {
			SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForDescriptions (id);
			if (skuData != null) {
				// Types with no SKU data are dropped, so bases can be shorter than the type list.
				bases.Add (skuData.baseprice.TryParseFloat (0.99f));
			}
		}
		//Check for price event
		int affectedItems = 0;
		float discount = 0.0f;
		// At least one priced type is needed, since Max throws on an empty list.
		float maxSpent = bases.Max ();
		int totalPurchased = bases.Count;
		int offerId = 0;
		bool isLastPurchase = false;
		string OfferCondition = "1";
		// With one or two prices, a top price of at most 9.99 always gets the next tier. Above
		// 9.99, the next tier is offered only when the last price is the top one; otherwise the
		// top price's own tier is offered.
		if (bases.Count <= 2) {
			//<=2
			affectedItems = totalPurchased;
			discount = 0f;
			if (maxSpent <= 9.99f) {
				OfferCondition = "1-1";
				// Example: a top price of 4.99 steps up to 9.99, whose id is 15.
				offerId = GetOfferIdFromPrice (GetNextHigherIAP (maxSpent));
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
				if (bases [totalPurchased - 1] == maxSpent) {
					isLastPurchase = true;
				}
			} else {
				if (bases [totalPurchased - 1] == maxSpent) {
					OfferCondition = "1-2-1";
					isLastPurchase = true;
					offerId = GetOfferIdFromPrice (GetNextHigherIAP (maxSpent));
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
				} else {
					OfferCondition = "1-2-2";
					isLastPurchase = false;
					offerId = GetOfferIdFromPrice (maxSpent);
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
				}
			}
		} else {
			//>2
			affectedItems = totalPurchased;
			discount = 0.0f;
			if (maxSpent <= 9.99f) {
				// With more than two prices and a top price of at most 9.99, the next tier is
				// offered when the top price is among the last two entries.
				if (bases [totalPurchased - 1] == maxSpent || bases [totalPurchased - 2] == maxSpent) {
					OfferCondition = "2-1-1";
					offerId = GetOfferIdFromPrice (GetNextHigherIAP (maxSpent));
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
					isLastPurchase = true;
				} else {
					OfferCondition = "2-1-2";
					offerId = GetOfferIdFromPrice (maxSpent);
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
					isLastPurchase = false;
				}
			} else {
				// Above 9.99, the share of recent entries checked shrinks as the count grows: 50%
				// up to 6 prices, 33% up to 15, 25% up to 30, and 15% beyond.
				if (totalPurchased > 30) {
					OfferCondition = "2-2-1";
					discount = 15.00f;
					// Example: 40 prices give round(6.0) = 6 affected items; 10 prices in the 33%
					// band give round(3.3) = 3.
					affectedItems = Mathf.RoundToInt ((totalPurchased * 15f) / 100f);
				} else if (totalPurchased > 15) {
					OfferCondition = "2-2-2";
					discount = 25.00f;
					affectedItems = Mathf.RoundToInt ((totalPurchased * 25f) / 100f);
				} else if (totalPurchased > 6) {
					OfferCondition = "2-2-3";
					discount = 33.00f;
					affectedItems = Mathf.RoundToInt ((totalPurchased * 33f) / 100f);
				} else {
					OfferCondition = "2-2-4";
					discount = 50.00f;
					affectedItems = Mathf.RoundToInt ((totalPurchased * 50f) / 100f);
				}

				// Only the last affectedItems entries are scanned; with 10 prices and 3 affected,
				// indices 7 to 9 are checked.
				int arrayCounter = totalPurchased - affectedItems;
				bool flag = false;
				for (int count = arrayCounter; count < totalPurchased; count++) {
					if (bases [count] == maxSpent) {
						flag = true;
					}
				}
				// When the top price is found, OfferCondition keeps its 2-2-x value; only a miss
				// changes it to 2-2-5.
				if (flag) {
					isLastPurchase = true;
					offerId = GetOfferIdFromPrice (GetNextHigherIAP (maxSpent));
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
				} else {
					OfferCondition = "2-2-5";
					isLastPurchase = false;
					offerId = GetOfferIdFromPrice (maxSpent);
				Singleton<DataBaseManager>.Instance.SetUserOfferId (offerId);
				}
			}
		}
		// The last argument is "Yes" only for a positive id; the -1 from GetOfferIdFromPrice for
		// prices above 84.99 is reported as "No".
		Singleton<DataBaseManager>.Instance.UpdateConditionalOfferData (offerId, totalPurchased, discount, maxSpent, affectedItems, isLastPurchase, OfferCondition, offerId > 0 ? "Yes" : "No");
	}

	/// <summary>
	/// Steps a price up the ladder 1.99, 4.99, 9.99, 14.99, 24.99, 34.99, 49.99, 74.99, 84.99,
	/// 99.99. A price exactly on a tier below 74.99 moves up one, so 9.99 gives 14.99. A price from
	/// 74.99 up to 84.99 gives 84.99, and anything above gives 99.99.
	/// </summary>
	private float GetNextHigherIAP (float lastIAP)
	{
		if (lastIAP > 84.99f) {
			return 99.99f;
		}
		if (lastIAP >= 74.99f) {
			return 84.99f;
		}
		if (lastIAP >= 49.99f) {
			return 74.99f;
		}
		if (lastIAP >= 34.99f) {
			return 49.99f;
		}
		if (lastIAP >= 24.99f) {
			return 34.99f;
		}
		if (lastIAP >= 14.99f) {
			return 24.99f;
		}
		if (lastIAP >= 9.99f) {
			return 14.99f;
		}
		if (lastIAP >= 4.99f) {
			return 9.99f;
		}
		if (lastIAP >= 1.99f) {
			return 4.99f;
		}
		return 1.99f;
	}

	private int GetOfferIdFromPrice (float price)
	{
		// Returns the id of the smallest tier at or above the price; for example 3.00 falls in the
		// 4.99 tier and gives 14, while anything above 84.99, including 99.99, gives -1.
		if (price <= 1.99f) {
			return 13;
		}
		if (price <= 4.99f) {
			return 14;
		}
		if (price <= 9.99f) {
			return 15;
		}
		if (price <= 14.99f) {
			return 4;
		}
		if (price <= 24.99f) {
			return 5;
		}
		if (price <= 34.99f) {
			return 6;
		}
		if (price <= 49.99f) {
			return 7;
		}
		if (price <= 74.99f) {
			return 8;
		}
		if (price <= 84.99f) {
			return 9;
		}
		return -1;
	}

	private float GetBasePriceFromSku (string sku)
	{
		// Looks up the SKU and parses its base price.
		var skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey (sku);
		return skuData.baseprice.TryParseFloat (0.99f);
	}

	public void ShowGameUpdateScreen ()
	{
		// Input is blocked for one second while the update screen is spawned.
		Singleton<InputController>.Instance.DisableInputForDelay (delay: 1.0f);
		Singleton<StackManager>.Instance.SpawnUIScreen ("GameUpdateScreen", false, true);
	}

	public float Parse1 (string input)
	{
		// Removes every character other than digits and dots before parsing, so "$4.99" becomes
		// 4.99; input with no digits leaves an empty string, which float.Parse rejects.
		return float.Parse (System.Text.RegularExpressions.Regex.Replace (input, "[^\\d.]", String.Empty));
	}

	#region ThemeMonthly XML Save

	/// <summary>
	/// XML File operation
	/// </summary>
	private void ConnectThemeLevelmanagerXml ()
	{
	}

	public void CommitThemeLevelDataXML ()
	{
		// In level-creator mode nothing is written, and changes stay only in memory.
		if (!GamePlayUI.withCreator) {
			XMLParser.SaveXML (Theme_xdoc_levelData, Theme_level_XML_Name, true);
		}
	}

	#endregion

	#region SpecialEvent XML Save
	/// <summary>
	/// XML File operation
	/// </summary>

	public void CommitSpecialEventLevelDataXML ()
	{
		// The same creator-mode rule as the other level commits applies here.
		if (!GamePlayUI.withCreator) {
			XMLParser.SaveXML (SpecialEvent_xdoc_levelData, SpecialEvent_level_XML_Name, true);
		}
	}

	#endregion




	/// <summary>
	/// XML File operation
	/// </summary>
	#region XML Level Save

	private void ConnectlevelmanagerXml ()
	{
	}

	public void CommitLevelDataXML ()
	{
		if (!GamePlayUI.withCreator) {
			XMLParser.SaveXML (xdoc_levelData, level_XML_Name, true);
		}
	}

	#endregion


	#region XML Session_Data Save

	private void ConnectSessionDataXML ()
	{
		if (!GamePlayUI.withCreator) {
		}
	}

	#endregion

	#region XML Quest_Data Save

	private void ConnectQuestDetailXML ()
	{
		
	}

	public void CommitQuestDetailsXML ()
	{
		// This write does not depend on the creator-mode flag.
		XMLParser.SaveXML (xdoc_QuestDetails, quest_XML_Name, true);
	}

	#endregion

	#region XML user_Data Save

	/// <summary>
	/// XML file Operation
	/// </summary>

	private void ConnectUserXml ()
	{
	}

	public void CommitUserDataXML ()
	{
		// Like the level commits, this write is skipped in creator mode.
		if (!GamePlayUI.withCreator) {
			XMLParser.SaveXML (xdoc_userData, userData_XML_Name, true);
		}
	}

	#endregion


	#region PurchaseDetail XML

	private void ConnectPurchaseDetailsXML ()
	{
	}

	public void CommitPurchaseDataXML ()
	{
		// This write does not depend on the creator-mode flag.
		XMLParser.SaveXML (xdoc_purchaseDetails, purchaseDetails_XML_Name, true);
	}

	#endregion

	public void SetStoryBoardPrefs ()
	{
		//set all storyBoard prefs false, then enable them based on last unlocked level
		PlayerPrefs.SetInt ("storyBoard2_display", 0);
		PlayerPrefs.SetInt ("storyBoard3_display", 0);
		PlayerPrefs.SetInt ("storyBoard4_display", 0);
		PlayerPrefs.SetInt ("storyBoard5_display", 0);
        if (LastUnlokedLevel > 31)
        {
            PlayerPrefs.SetInt("storyBoard4_display", 1);
        }
        if (LastUnlokedLevel > 61)
        {
            PlayerPrefs.SetInt("storyBoard5_display", 1);
        }
        if (LastUnlokedLevel > 81)
        {
            PlayerPrefs.SetInt("storyBoard2_display", 1);
        }
        if (LastUnlokedLevel > 161)
        {
            PlayerPrefs.SetInt("storyBoard3_display", 1);
        }
    }

	private void DeleteAllFiles ()
	{
		// Removes the user, level and purchase files from persistentDataPath, then ParseDataFiles
		// rebuilds state; the session file is kept.
		File.Delete (Application.persistentDataPath + "/" + userData_XML_Name);
		File.Delete (Application.persistentDataPath + "/" + level_XML_Name);
		File.Delete (Application.persistentDataPath + "/" + purchaseDetails_XML_Name);
		ParseDataFiles ();
	}

	/// <summary>
	/// Resets the user data from the original xml file
	/// </summary>
	public void DeleteUserData ()
	{
		// Reloads the bundled resource copy over the in-memory user data, then saves it over the
		// stored file.
		xdoc_userData = XMLParser.ParseXML ("DataFiles/UserData", XMLParser.FileLocation.ApplicationResource, false, "None");
		CommitUserDataXML ();
	}

	public void DeleteLevelData ()
	{
		// Removes every level node, writes level 1 with default values, and persists before
		// rebuilding the in-memory list.
		xdoc_levelData.Descendants ("level").Remove ();
		CreatenodeWithDefaultValue (1, string.Empty);
		CommitLevelDataXML ();

		_levelDetails = null;
		_levelDetails = new List<LevelData> ();
		// The list is rebuilt with one level-1 entry that carries the current coin balance.
		LevelData newlevel = new LevelData () {
			EpisodeNumber = 1,
			Unique_Id = uniqueId,
			FB_Id = Singleton<FacebookManager>.Instance.MeId,
			LevelNo = 1,
			TotalCoins = CoinBalance
		};
		_levelDetails.Add (newlevel);
		_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();
		// With a single entry the max is 1; the clamp keeps it no higher than TotalLevels before
		// it becomes the last unlocked level.
		int lastPlayedLevel = _levelDetails.Max (o => o.LevelNo);
		lastPlayedLevel = lastPlayedLevel >= TotalLevels ? TotalLevels : lastPlayedLevel;
		SetLastUnlokedLevel (lastPlayedLevel);
	}

	private IEnumerator DataLoader ()
	{
		// Steps run in a fixed order, and each yield return makes the coroutine wait for the
		// awaited step before the next load begins.
		yield return UnlockTemporaryLevels ();
		LoadSessionData ();
		LoadLevelData ();
		LoadPurchaseDetails ();
		UpdateLevelIfCompelteAll ();
		UpdateLevelXmlIfNeeded (true);
		UpdateThemeLevelXmlIfNeeded (true);
		if (!isInternetAvailable ()) {
			FillSpotAdPriorityList ();
		}
		yield return StartCoroutine ("AddNewPowerElements");
		LoadUserData ();

		UserEmailId = PlayerPrefs.GetString ("UserEmailId", UserEmailId);
		Singleton<DataBaseManager>.Instance.FillListOnStartUp ();
		// A PlayingDay of "0" marks a first run; it is set to the current UTC time before
		// firstPlayingDay is read back from the XML.
		if (xdoc_userData.Root.Element ("PlayingDay").Attribute ("value").Value == "0") {
			SetPlayingDay (DateTime.UtcNow.ToString ("yyyy-MM-dd HH':'mm':'ss"));
		}
		firstPlayingDay = xdoc_userData.Root.Element ("PlayingDay").Attribute ("value").Value.TryParseDateTime (DateTime.UtcNow);
		//Add Device Info
		DeviceInfo = Singleton<GameUIController>.Instance.isPhone ? "Phone" : "Tablet";
		UpdateCurrentUserType ();
		if (DeviceInfo.Contains ("Phone")) {
		}
		// A half-second pause comes before the install check and the event and tournament setup.
		yield return new WaitForSeconds (0.5f);
		CheckIfOtherGameInstalled ();
		Singleton<LevelGiftEventController>.Instance.InitLevelGiftEvent ();
		Singleton<LevelGiftEventController>.Instance.InitLevelGiftEvent ();
		Singleton<LevelTournamentManager>.Instance.InitLevelTournament ();
		// The popup flag is reset only when the key already exists, so no key is created for users
		// who never had it.
		if (PlayerPrefs.HasKey ("TrophyTournamentPopup")) {
			PlayerPrefs.SetInt ("TrophyTournamentPopup", 0);
		}
		Singleton<TrophyTournamentManager>.Instance.InitTrophyTournament ();
		Singleton<ThemeSaleMangaer>.Instance.SetHighestPurchasedSkuPrice ();
	}

	/// <summary>
	/// Updates the type of the current user.
	/// </summary>
	public void UpdateCurrentUserType ()
	{
			// Episodes span 40 levels. The type is recomputed only when exactly one episode is
			// finished and the stored type is still Average, using the retries over levels 1 to
			// 40; otherwise the stored type is reused.
			int currentMaxEpisode = GetEpisodeNumberFromLevelNumber (LastUnlokedLevel, string.Empty) - 1;
			if (currentMaxEpisode > 0 && currentMaxEpisode < 2 && PlayerPrefs.GetInt ("CurrentUserType", (int)UserType.Average) == (int)UserType.Average) {
				int endLevel = currentMaxEpisode * 40;
				int startLevel = endLevel - 40;
				var currentEpisodeRetries = LevelDetails.FindAll (f => f.LevelNo > startLevel && f.LevelNo <= endLevel).Sum (f => f.TotalLevelRetry);

				// With the default thresholds of 20, 34 and 50, 25 retries give Good and 60 give
				// Poor; each threshold can be overridden through its own pref key.
				if (currentEpisodeRetries <= PlayerPrefs.GetInt ("ExpertUserRetries", 20)) {
					//expert
					currentUserType = UserType.Expert;
				} else if (currentEpisodeRetries <= PlayerPrefs.GetInt ("GoodUserRetries", 34)) {
					//good
					currentUserType = UserType.Good;
				} else if (currentEpisodeRetries <= PlayerPrefs.GetInt ("AverageUserRetries", 50)) {
					//average
					currentUserType = UserType.Average;
				} else {
					//poor
					currentUserType = UserType.Poor;
				}
				// Once a non-Average type is stored, later calls take the else branch and keep it.
				PlayerPrefs.SetInt ("CurrentUserType", (int)currentUserType);
			} else {
				currentUserType = (UserType)PlayerPrefs.GetInt ("CurrentUserType", (int)UserType.Average);
			}
		// The type is mirrored into the user XML here but not committed.
		xdoc_userData.Root.Element ("UserType").Attribute ("value").SetValue (currentUserType.ToString ());
	}

	/// <summary>
	/// Checks the if other game installed.
	/// </summary>
	public void CheckIfOtherGameInstalled (bool updateStatus = false)
	{
		// For each of three package names that is installed, adds its short code to the installed
		// list; with updateStatus set and the matching Clicked_ pref at 1, it also reports
		// cross-promotion status.
		if (CheckForAppInstalled ("com.example.balloonpuzzle")) {
			AddInstalledGames ("BP");
            if (PlayerPrefs.GetInt("Clicked_BP", 0) == 1 && updateStatus) {
				Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsStatus ("BP");
			}
		}
		if (CheckForAppInstalled ("com.example.cookiegame")) {
			AddInstalledGames ("CC");
            if (PlayerPrefs.GetInt("Clicked_CC", 0) == 1 && updateStatus) {
				Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsStatus ("CC");
			}
		}
		if (CheckForAppInstalled ("com.example.icecreamgame")) {
			AddInstalledGames ("ICP");
            if (PlayerPrefs.GetInt("Clicked_ICP", 0) == 1 && updateStatus) {
				Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsStatus ("ICP");
			}
		}
	}

	/// <summary>
	/// Adds the new installed games.
	/// </summary>
	/// <param name="gameName">Game name.</param>
	public void AddInstalledGames (string gameName)
	{
		// Builds a comma-separated list with no repeats. A current value of "NA", or of one
		// character or less, is replaced rather than extended, so "NA" followed by "BP" and then
		// "CC" gives "BP,CC".
		if (!OtherInstalledGames.Contains (gameName)) {
			if (OtherInstalledGames.Length > 1 && OtherInstalledGames != "NA") {
				OtherInstalledGames = OtherInstalledGames + "," + gameName;
			} else {
				OtherInstalledGames = gameName;	
			}
		}
	}

	/// <summary>
	/// Sends the campaign data.
	/// </summary>
	public void SendCampaignData (bool updateUniqueId = false)
	{
		// Runs as a coroutine, so the post happens 1.5 seconds later without blocking the caller.
		StartCoroutine (SendCampaignDataWithDelay (updateUniqueId));
	}

	private IEnumerator SendCampaignDataWithDelay (bool updateUniqueId)
	{
		yield return new WaitForSeconds (1.5f);
		// Only live users with a known advertising id post anything; otherwise the coroutine ends
		// after the wait.
		if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live && !string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId)) {
			string ServerUrl = "http://api.example/games/gp_api/insertfbcampaign.php";
			WWWForm form = new WWWForm ();
			form.AddField ("advertisingid", Singleton<AdvertIdController>.Instance.AdvertisingId);
			form.AddField ("targeturl", PlayerPrefs.GetString ("Facebook_TargetUrl", "NA"));
			form.AddField ("ref", PlayerPrefs.GetString ("Facebook_Ref", "NA"));
			form.AddField ("url", PlayerPrefs.GetString ("Facebook_Url", "NA"));
			form.AddField ("version", AppVersion);
			form.AddField ("platform", PlatForm);
			// uniqueid is sent as "NA" unless updateUniqueId is set.
			if (!updateUniqueId) {
				form.AddField ("uniqueid", "NA");
			} else {
				form.AddField ("uniqueid", uniqueId);
			}
			WWW www = new WWW (ServerUrl, form);
			yield return www;
			// FetchDeferredAppLinkData becomes 1 after a "true" reply without an id, and 2 after a
			// "true" reply with an id or any other reply; a network error leaves it unchanged.
			if (www.error == null) {
				if (www.text == "true") {
					//Insert completed for this uniqueid
					if (!updateUniqueId) {
						PlayerPrefs.SetInt ("FetchDeferredAppLinkData", 1);
					}else {
						PlayerPrefs.SetInt ("FetchDeferredAppLinkData", 2);
					}
				} else {
					PlayerPrefs.SetInt ("FetchDeferredAppLinkData", 2);
				}
			} else {
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
				}
			}
		}
	}

	public string GetShortUniqueId ()
	{
		string shortUniqueId = string.Empty;
		// Needs an id of at least 15 characters with a colon. It takes the part after the first
		// colon, splits it on '-', and joins the last two pieces, so "prefix:aaaa-bbbb-cccc" gives
		// "bbbb-cccc"; any other shape gives an empty string.
		if (UserProfile.uniqueId != null && UserProfile.uniqueId != string.Empty) {
			if (UserProfile.uniqueId.Length >= 15) {
				string[] uId = UserProfile.uniqueId.Split (':');
				if (uId.Length > 1) {
					uId = uId [1].Split ('-');
					shortUniqueId = uId [uId.Length - 2] + "-" + uId [uId.Length - 1];
				} else {
					shortUniqueId = string.Empty;
				}
			} else {
				shortUniqueId = string.Empty;
			}
		} else {
			shortUniqueId = string.Empty;
		}
		return shortUniqueId;
	}

	//Save UserName
	public void SetUserName (string name)
	{
		//Save FacebookName
		UserName = name;
		//Save User Name
		PlayerPrefs.SetString ("GameUserName", UserName);
	}

	//Get Facebook Name
	public string GetUserName ()
	{
		// A logged-in social name takes priority; otherwise the saved pref is used, with the
		// in-memory UserName as its default.
		if (Singleton<FacebookManager>.Instance.isUserLoggedIn ()) {
			return Singleton<FacebookManager>.Instance.MeName;
		}
		return PlayerPrefs.GetString ("GameUserName", UserName);
	}

	/// <summary>
	/// Sets the playing days prefs.
	/// </summary>
	public void SetPlayingDaysPrefs ()
	{
		// If the stored active day count is larger than the calendar days since first play, it is
		// pulled down to that figure once per run, and the flag then blocks the increment below.
		var activePlayingDay = xdoc_userData.Root.Element ("ActivePlayingDay").Attribute ("value").Value.TryParseInt (1);
		var playingDay = GetPlayingDay ();
		if (activePlayingDay > playingDay && !activeDayPrefsSetManually) {
			activeDayPrefsSetManually = true;
			UpdateActiveDaysPrefs (Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"), playingDay, true);
		}
		// A value of "0" starts the count at 1; otherwise the count goes up by one when the last
		// played date differs from today's server date.
		if (xdoc_userData.Root.Element ("ActivePlayingDay").Attribute ("value").Value == "0") {
			UpdateActiveDaysPrefs (Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"), 1, true);
		} else if (!activeDayPrefsSetManually) {
			// Splitting at the space keeps only the yyyy-MM-dd part for the date comparison.
			string[] dateString = xdoc_userData.Root.Element ("LastPlayedDate").Attribute ("value").Value.Split (new char[] {' '});
			if (dateString [0] != Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd")) {
				int activePlayingDays = xdoc_userData.Root.Element ("ActivePlayingDay").Attribute ("value").Value.TryParseInt (1);
				activePlayingDays += 1;
				UpdateActiveDaysPrefs (Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"), activePlayingDays, true);
			}
		}
	}

	public void SetPlayingDay (string time)
	{
		// Updates both the XML and the cached firstPlayingDay, then persists.
		xdoc_userData.Root.Element ("PlayingDay").Attribute ("value").SetValue (time);
		firstPlayingDay = time.TryParseDateTime (DateTime.UtcNow);
		CommitUserDataXML ();
	}

	public int GetPlayingDay ()
	{
		// Formatting and re-parsing cuts the first day to midnight before counting. Example: 1.25
		// days after that midnight gives 2, and any later time on the first day gives 1.
		string dateStr = firstPlayingDay.ToString ("yyyy-MM-dd");
		DateTime dt = DateTime.UtcNow;
		DateTime.TryParse (dateStr, out dt);
		TimeSpan tp = Singleton<IpAddressManager>.Instance.GetCurrentServerTime () - dt;
		tp = TimeSpan.FromDays (tp.TotalDays);
		return Mathf.CeilToInt ((float)tp.TotalDays);
	}

}
