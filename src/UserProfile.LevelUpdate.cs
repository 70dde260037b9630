/*
 * Keeps a user's per-level progress in three in-memory lists (main levels, themed levels and
 * special-event levels) and mirrors changes into XML documents. It also loads power and coin
 * values from the user XML and runs two one-time migrations that are guarded by PlayerPrefs flags.
 * The level-type string picks which list is used: a value equal to _currentSpecialEvent selects
 * the special-event list, any other non-empty value selects the theme list, and an empty value
 * selects the main list. Inside the chosen list, records are matched by level number, plus theme
 * for the two themed lists. Each list is kept sorted by LevelNo by rebuilding it after every
 * insert. Writes then go to UpdateXmlData, AddNewDataToXML or CommitLevelDataXML.
 */
using UnityEngine;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class UserProfile : MonoBehaviour
{
	/// <summary>
	/// Fills every gap in the main level numbering, counting from 1, with a default record in both
	/// _levelDetails and xdoc_levelData. It then commits the level XML once, but only if a gap was
	/// found and doSaveXML is true.
	/// </summary>
	public void UpdateLevelXmlIfNeeded(bool doSaveXML = true)
	{
		// Gap detection below depends on ascending order, so the list is sorted first. ToList
		// builds a new list, so any list reference obtained earlier through LevelDetails no longer
		// tracks _levelDetails.
		_levelDetails = (from userXML in _levelDetails
		                 orderby Convert.ToInt32(userXML.LevelNo) ascending
		                 select userXML).ToList ();

		List<int> missingLevels = new List<int> ();
		// Starting at 0 means numbering is expected to begin at 1. If the lowest stored level is
		// 3, then levels 1 and 2 count as missing.
		int prevLevelValue = 0;

		for(int index = 0; index<_levelDetails.Count; index++)
		{
			// Example: sorted levels 1, 2, 5 give a difference of 3 at level 5, so 3 and 4 are
			// collected. A duplicate level gives a difference of 0 and adds nothing.
			if(_levelDetails[index].LevelNo - prevLevelValue > 1)
			{
				for(int missingLevel = prevLevelValue+1; missingLevel<_levelDetails[index].LevelNo; missingLevel++)
				{
					missingLevels.Add (missingLevel);
				}
			}

			// This advances to the current level even when it repeats the previous one, so a
			// duplicate never creates a false gap.
			prevLevelValue = _levelDetails[index].LevelNo;
		}

		if(missingLevels.Count > 0)
		{
			for(int level = 0; level < missingLevels.Count; level++)
			{
				// Only the episode, ids, level number and current coin balance are set. Every
				// other field keeps the LevelData default, and those defaults are what the XML
				// element below records.
				var data = new LevelData()
				{
					EpisodeNumber = GetEpisodeNumberFromLevelNumber(missingLevels[level],string.Empty),
					Unique_Id = uniqueId,
					FB_Id = Singleton<FacebookManager>.Instance.MeId,
					LevelNo = missingLevels[level],
					TotalCoins = CoinBalance
				};
				_levelDetails.Add(data);

				// The list is re-sorted after each insert so it stays ordered by LevelNo. Each
				// pass allocates a new list.
				_levelDetails = (from userXML in _levelDetails
				                 orderby Convert.ToInt32(userXML.LevelNo) ascending
				                 select userXML).ToList ();

				// The new element is appended at the end of the root, so document order in the XML
				// is not kept sorted the way the list is. Values are turned into attribute text by
				// string concatenation.
				xdoc_levelData.Root.Add(
					new XElement("level",
					             new XAttribute("LevelNo", string.Empty + data.LevelNo +string.Empty),
					             new XAttribute("Unique_Id", uniqueId),
					             new XAttribute("FB_Id", Singleton<FacebookManager>.Instance.MeId),
					             new XAttribute("LevelScore", string.Empty + data.LevelScore + string.Empty),
					             new XAttribute("LevelStar", string.Empty + data.LevelStar + string.Empty),
					             new XAttribute("LevelType", data.LevelType + string.Empty),
					             new XAttribute("RemainingMoves", string.Empty + data.RemainingMoves + string.Empty),
					             new XAttribute("Status", string.Empty + data.status+ string.Empty),
					             new XAttribute("CompTime", data.CompTime + string.Empty),
					             new XAttribute("StartTime", data.StartTime + string.Empty),
					             new XAttribute("RemainingObjectives", data.RemainingObjectives + string.Empty),
					             new XAttribute("StartSession", string.Empty + data.StartSession + string.Empty),
					             new XAttribute("EndSession", string.Empty + data.EndSession + string.Empty),
					             new XAttribute("TotalSpentCoin", string.Empty + data.TotalSpentCoin+ string.Empty),
					             new XAttribute("BoostPowerUsed", string.Empty + data.BoostPowerUsed+ string.Empty),
					             new XAttribute("InGamePowerUsed", string.Empty + data.InGamePowerUsed + string.Empty),
					             new XAttribute("TotalRescueCount", string.Empty + data.TotalRescueCount + string.Empty),
					             new XAttribute("TotalMultiRescueCount", string.Empty + data.TotalMultiRescueCount + string.Empty),
					             new XAttribute("MaxRescueCount", string.Empty + data.MaxRescueCount + string.Empty),
					             new XAttribute("TotalLevelRetry", string.Empty + data.TotalLevelRetry + string.Empty),
					             new XAttribute("ObjectiveType", data.ObjectiveType + string.Empty),
					             new XAttribute("HammerPower",data.HammerPower +string.Empty),
					             new XAttribute("SwapPower", data.SwapPower + string.Empty),
					             new XAttribute("VerticleStripe", data.VerticleStripe + string.Empty),
					             new XAttribute("HorizontalStripe", data.HorizontalStripe + string.Empty),
					             new XAttribute("RainbowPower", data.RainbowPower + string.Empty),
					             new XAttribute("BombPower", data.BombPower + string.Empty),
					             new XAttribute("ShufflePower", data.ShufflePower + string.Empty),
					             new XAttribute("MovesPlusPower", data.MovesPlusPower +string.Empty),
					             new XAttribute("LifeRefillCoins", string.Empty + data.LifeRefillCoins+ string.Empty),
					             new XAttribute("LevelSequence", string.Empty + data.LevelSequence + string.Empty),
					             new XAttribute("TotalCoins", string.Empty + data.TotalCoins+ string.Empty),
					             new XAttribute("UserType", data.UserType + string.Empty),
					             new XAttribute("PurchaseCount", string.Empty + data.PurchaseCount + string.Empty),
					             new XAttribute("ShopOpenCount", string.Empty + data.ShopOpenCount + string.Empty),
					             new XAttribute("DifficultyBy", string.Empty + data.DifficultyBy + string.Empty),
					             new XAttribute("PercentageScore", string.Empty + data.PercentageScore + string.Empty),
					             new XAttribute("PercentageMoves", string.Empty + data.PercentageMoves + string.Empty),
					             new XAttribute("PercentageTime", string.Empty + data.PercentageTime + string.Empty),
					             new XAttribute("PercentageObjectives", string.Empty + data.PercentageObjectives + string.Empty),
					             new XAttribute("PercentageRetries", string.Empty + data.PercentageRetries + string.Empty),
					             new XAttribute("PercentageLevelType", string.Empty + data.PercentageLevelType + string.Empty),
					             new XAttribute("PercentageAverage", string.Empty + data.PercentageAverage + string.Empty),
					             new XAttribute("PercentageTotalLevelAvg", string.Empty + data.PercentageTotalLevelAvg + string.Empty),
					             new XAttribute("FreeCoins", string.Empty + data.FreeCoins + string.Empty),
					             new XAttribute("FreeRescue", string.Empty + data.FreeRescue + string.Empty),
					             new XAttribute("TotalAdSeen", string.Empty + data.TotalAdSeen + string.Empty),
					             new XAttribute("TrophyEnabled", string.Empty + data.TrophyEnabled + string.Empty),
					             new XAttribute("TrophyStatus", string.Empty + data.TrophyStatus + string.Empty),
					             new XAttribute("FreePowers", string.Empty + data.FreePowers +string.Empty)));
			}
			// The commit runs once after all gaps are added rather than once per level. It is
			// skipped when no gap existed.
			if(doSaveXML)
			{
				CommitLevelDataXML();
			}
		}
	}

	/// <summary>
	/// Rebuilds power and coin state from xdoc_userData and does nothing when that document is
	/// null. Entries are appended to _PowerDetails without clearing it first, so each call adds one
	/// entry per Power element.
	/// </summary>
	public void LoadUserData()
	{
		if(xdoc_userData!=null)
		{
			#pragma warning disable 219
			//-----------------POWER DETAILS XML PARSING--------------

			List<XElement> powerDetails = xdoc_userData.Root.Descendants ("Power").ToList();
			// Descendants finds Power elements at any depth under the root, not only its direct
			// children.
			foreach (XElement power in powerDetails) {
				// Each Power element must carry id, value and Desc attributes, because Attribute
				// returns null for a missing one and reading Value then throws.
				_PowerDetails.Add (new PowerData (power.Attribute ("id").Value.TryParseInt(), power.Attribute ("value").Value.TryParseInt(0),power.Attribute("Desc").Value));
			}

			// Element looks only at direct children of the root. When no Coin element exists,
			// _CoinBalance keeps whatever value it already had.
			if(xdoc_userData.Root.Element("Coin")!=null)
			{
				_CoinBalance = xdoc_userData.Root.Element("Coin").Attribute("value").Value.TryParseInt();
			}
		}
	}

	/// <summary>
	/// A coroutine that runs two one-time migrations, each recorded in a PlayerPrefs flag, and then
	/// finishes after a single yield.
	/// </summary>
	private IEnumerator AddNewPowerElements()
	{
		// The flag is set before the work is done, so this block runs at most once per device even
		// if it stops partway.
		if (PlayerPrefs.GetInt ("newPowersAddedInXml", 0) == 0) {
			PlayerPrefs.SetInt ("newPowersAddedInXml", 1);
			//---------NEW POWER ADDING LOGIC IN XML-------------

			List<XElement> power14Details = (from powerXML in xdoc_userData.Root.Elements ("Power")
				select powerXML).ToList ();
			//    TEMPLATE TO ADD POWER
			if (power14Details != null && power14Details.Count > 0) {
				// New power entries are added only when the document already has at least one
				// Power element. Ids 7 through 10 inclusive are each checked.
				string _desc = String.Empty;
				for (int id = 7; id <= 10; id++) {
					_desc = String.Empty;
					// int.Parse throws if any existing Power id is not a plain integer. An id that
					// is already present is left untouched, including its value.
					if (power14Details.FindIndex (o => (int.Parse (o.Attribute ("id").Value) == id)) == -1) {

						// This maps each of the four ids to the description text stored on its new
						// element.
						switch(id)
						{
						case 7:
							_desc = "Rainbow";
							break;
						case 8:
							_desc = "Bomb-Plus";
							break;
						case 9:
							_desc = "Rocket";
							break;
						case 10:
							_desc = "Bomb-Stripe";
							break;

						}
						// Each added power gets the value "2". The element goes only into
						// xdoc_userData: this method neither saves the document nor adds the power
						// to _PowerDetails.
						XElement _newPowerElement = new XElement ("Power");
						_newPowerElement.Add (
							new XAttribute ("id",
								id.ToString()));
						_newPowerElement.Add (
							new XAttribute ("Desc",
								_desc.ToString()));
						_newPowerElement.Add (
							new XAttribute ("value",
								"2"));
						xdoc_userData.Root.Add (_newPowerElement);
					}
				}
			}
		}
		// A one-time pass that sets the reward flag for every episode before the one holding
		// LastUnlokedLevel. For example, episode 4 would set keys for episodes 1, 2 and 3.
		if (PlayerPrefs.GetInt ("EpisodeRewardPrefsSet", 0) == 0) {
			PlayerPrefs.SetInt ("EpisodeRewardPrefsSet", 1);
			int episode = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel,string.Empty);
			if (episode > 1) {
				for (int episodeIndex = 1; episodeIndex <= (episode - 1); episodeIndex++) {
					// The key is the prefix joined with the episode index, so each episode has its
					// own PlayerPrefs entry.
					PlayerPrefs.SetInt ("EpisdoeCompleteReward_" + episodeIndex + string.Empty, 1);
				}
			}
		} 
		// A zero-second wait is the coroutine's only yield, so all of the work above runs
		// synchronously before it.
		yield return new WaitForSeconds (0.00f);
	}

	//retuns the episode number
	public int GetEpisodeNumberFromLevelNumber(int LevelNumber,string LevelType  = "")
	{
		// Returns 1 whatever level number and level type are passed, so every caller here gets
		// episode 1.
		int episode = 1;
		return episode;
	}

	/// <summary>
	/// This and the following static getters return the stored list object itself, not a copy.
	/// Because inserts replace these lists with newly sorted ones, a reference taken earlier can
	/// stop reflecting later additions.
	/// </summary>
	public static List<LevelData> LevelDetails
	{
		get
		{
			return _levelDetails;
		}
	}

	public static List<UserPurchaseDetails> PurchaseDetails
	{
		get
		{
			return _PurchaseDetails;
		}
	}
	public static List<LevelData> ThemelevelDetails
	{
		get
		{
			return _ThemelevelDetails;
		}
	}

	public static List<LevelData> SpecialEventLevelDetails
	{
		get
		{
			return _SpecialEventLevelDetails;
		}
	}

	public static List<OtherGamesBanner> SpotAdPriorityList
	{
		get
		{
			return _SpotAdPriorityList;
		}
	}

	/// <summary>
	/// Returns the stored record itself, so changes made to the result change the store directly.
	/// The result is null when nothing matches. If _currentSpecialEvent is empty, an empty
	/// LevelType reaches the special-event branch and never the main list.
	/// </summary>
	public LevelData GetLevelData(int levelNumber, string LevelType = "")
	{
		if (LevelType == _currentSpecialEvent) {
			// Special-event records must match both level number and theme.
			int spevdataIndex = _SpecialEventLevelDetails.FindIndex (o => (o.LevelNo == levelNumber&&o.Theme == LevelType));
			if (spevdataIndex == -1) {
				return null;
			} else {
				return _SpecialEventLevelDetails [spevdataIndex];
			}

		}else if(LevelType != string.Empty)
		{
			int themedataIndex = _ThemelevelDetails.FindIndex (o => (o.LevelNo == levelNumber&&o.Theme == LevelType));
			if (themedataIndex == -1) {
				return null;
			} else {
				return _ThemelevelDetails [themedataIndex];
			}
		}else
		{
			// Main-list records are matched by level number alone. With duplicate level numbers,
			// FindIndex returns the first one.
			int dataIndex = _levelDetails.FindIndex (o => o.LevelNo == levelNumber);

			if (dataIndex == -1) {
				return null;
			} else {
				return _levelDetails [dataIndex];
			}
		}
	}

	//Method to update the levelDetails and Xml Doc
	public void UpdateLevelData(LevelData data,bool doSaveXML = true,string LevelType = "")
	{
		// Inserts or replaces a level record in the list chosen by LevelType, then passes it to
		// UpdateXmlData when replacing or AddNewDataToXML when inserting. Replacing keeps the best
		// star, score and remaining-move values seen so far.
		if (LevelType == _currentSpecialEvent) {
			int spevdataIndex = _SpecialEventLevelDetails.FindIndex (o => (o.LevelNo == data.LevelNo && o.Theme == LevelType));

			if (spevdataIndex != -1) {
				data.FB_Id = Singleton<FacebookManager>.Instance.MeId; 
				// The higher of the stored and incoming values wins. For example, a stored 3 stars
				// and a new 2 stars leaves 3, while a new 3 over a stored 1 gives 3.
				data.LevelStar = (data.LevelStar < _SpecialEventLevelDetails [spevdataIndex].LevelStar) ? _SpecialEventLevelDetails [spevdataIndex].LevelStar : data.LevelStar; 
				data.LevelScore = (data.LevelScore < _SpecialEventLevelDetails [spevdataIndex].LevelScore) ? _SpecialEventLevelDetails [spevdataIndex].LevelScore : data.LevelScore;
				data.RemainingMoves = (data.RemainingMoves < _SpecialEventLevelDetails [spevdataIndex].RemainingMoves) ? _SpecialEventLevelDetails [spevdataIndex].RemainingMoves : data.RemainingMoves; 
				// Assigning a field to itself leaves the caller's value. Among these lines, only
				// FB_Id, the three best-of fields, status, TotalCoins and UserType actually
				// change.
				data.CompTime = data.CompTime; 
				data.StartTime = data.StartTime; 
				data.status = 1; 
				data.RemainingObjectives = data.RemainingObjectives; 
				data.StartSession = data.StartSession; 
				data.EndSession = data.EndSession; 
				data.TotalSpentCoin = data.TotalSpentCoin; 
				data.BoostPowerUsed = data.BoostPowerUsed; 
				data.InGamePowerUsed = data.InGamePowerUsed; 
				data.TotalRescueCount = data.TotalRescueCount; 
				data.TotalMultiRescueCount = data.TotalMultiRescueCount; 
				data.MaxRescueCount = data.MaxRescueCount; 
				data.TotalLevelRetry = data.TotalLevelRetry; 
				data.ObjectiveType = data.ObjectiveType; 
				data.HammerPower = data.HammerPower; 
				data.SwapPower = data.SwapPower; 
				data.VerticleStripe = data.VerticleStripe; 
				data.HorizontalStripe = data.HorizontalStripe; 
				data.RainbowPower = data.RainbowPower; 
				data.BombPower = data.BombPower; 
				data.ShufflePower = data.ShufflePower; 
				data.MovesPlusPower = data.MovesPlusPower; 
				data.LifeRefillCoins = data.LifeRefillCoins; 
				data.LevelSequence = data.LevelSequence; 
				// TotalCoins records the coin balance at the moment of saving, not the value the
				// caller passed in.
				data.TotalCoins = CoinBalance; 
				data.UserType = currentUserType.ToString (); 
				data.PurchaseCount = data.PurchaseCount; 
				data.ShopOpenCount = data.ShopOpenCount; 
				data.DifficultyBy = data.DifficultyBy; 
				data.PercentageScore = data.PercentageScore; 
				data.PercentageMoves = data.PercentageMoves; 
				data.PercentageTime = data.PercentageTime; 
				data.PercentageObjectives = data.PercentageObjectives; 
				data.PercentageRetries = data.PercentageRetries;
				data.PercentageLevelType = data.PercentageLevelType; 
				data.PercentageAverage = data.PercentageAverage; 
				data.PercentageTotalLevelAvg = data.PercentageTotalLevelAvg; 
				data.FreeCoins = data.FreeCoins; 
				data.FreeRescue = data.FreeRescue; 
				data.TotalAdSeen = data.TotalAdSeen; 
				data.TrophyEnabled = data.TrophyEnabled; 
				data.TrophyStatus = data.TrophyStatus;
				data.FreePowers = data.FreePowers; 
				data.Theme = data.Theme;

				// The caller's object replaces the stored one, so the caller now holds a reference
				// into the list.
				_SpecialEventLevelDetails[spevdataIndex] = data;
				UpdateXmlData (data,doSaveXML,LevelType); 
			} else {
				// A new record gets status 1 but no best-of merge, and FB_Id, TotalCoins and
				// UserType are left as the caller set them.
				data.status = 1;
				_SpecialEventLevelDetails.Add (data);
				// The list is re-sorted into a new list so that FindIndex lookups and callers
				// reading it see it ordered by LevelNo.
				_SpecialEventLevelDetails = _SpecialEventLevelDetails.OrderBy (o => o.LevelNo).ToList ();
				AddNewDataToXML (data,doSaveXML,LevelType);
			}
		} else if (LevelType != string.Empty) {
			// Theme records must match both level number and the LevelType theme.
			int themedataIndex = _ThemelevelDetails.FindIndex (o => (o.LevelNo == data.LevelNo && o.Theme == LevelType));

			if (themedataIndex != -1) {
				data.FB_Id = Singleton<FacebookManager>.Instance.MeId; 
				data.LevelStar = (data.LevelStar < _ThemelevelDetails [themedataIndex].LevelStar) ? _ThemelevelDetails [themedataIndex].LevelStar : data.LevelStar; 
				data.LevelScore = (data.LevelScore < _ThemelevelDetails [themedataIndex].LevelScore) ? _ThemelevelDetails [themedataIndex].LevelScore : data.LevelScore;
				data.RemainingMoves = (data.RemainingMoves < _ThemelevelDetails [themedataIndex].RemainingMoves) ? _ThemelevelDetails [themedataIndex].RemainingMoves : data.RemainingMoves; 
				data.CompTime = data.CompTime; 
				data.StartTime = data.StartTime; 
				data.status = 1; 
				data.RemainingObjectives = data.RemainingObjectives; 
				data.StartSession = data.StartSession; 
				data.EndSession = data.EndSession; 
				data.TotalSpentCoin = data.TotalSpentCoin; 
				data.BoostPowerUsed = data.BoostPowerUsed; 
				data.InGamePowerUsed = data.InGamePowerUsed; 
				data.TotalRescueCount = data.TotalRescueCount; 
				data.TotalMultiRescueCount = data.TotalMultiRescueCount; 
				data.MaxRescueCount = data.MaxRescueCount; 
				data.TotalLevelRetry = data.TotalLevelRetry; 
				data.ObjectiveType = data.ObjectiveType; 
				data.HammerPower = data.HammerPower; 
				data.SwapPower = data.SwapPower; 
				data.VerticleStripe = data.VerticleStripe; 
				data.HorizontalStripe = data.HorizontalStripe; 
				data.RainbowPower = data.RainbowPower; 
				data.BombPower = data.BombPower; 
				data.ShufflePower = data.ShufflePower; 
				data.MovesPlusPower = data.MovesPlusPower; 
				data.LifeRefillCoins = data.LifeRefillCoins; 
				data.LevelSequence = data.LevelSequence; 
				data.TotalCoins = CoinBalance; 
				data.UserType = currentUserType.ToString (); 
				data.PurchaseCount = data.PurchaseCount; 
				data.ShopOpenCount = data.ShopOpenCount; 
				data.DifficultyBy = data.DifficultyBy; 
				data.PercentageScore = data.PercentageScore; 
				data.PercentageMoves = data.PercentageMoves; 
				data.PercentageTime = data.PercentageTime; 
				data.PercentageObjectives = data.PercentageObjectives; 
				data.PercentageRetries = data.PercentageRetries;
				data.PercentageLevelType = data.PercentageLevelType; 
				data.PercentageAverage = data.PercentageAverage; 
				data.PercentageTotalLevelAvg = data.PercentageTotalLevelAvg; 
				data.FreeCoins = data.FreeCoins; 
				data.FreeRescue = data.FreeRescue; 
				data.TotalAdSeen = data.TotalAdSeen; 
				data.TrophyEnabled = data.TrophyEnabled; 
				data.TrophyStatus = data.TrophyStatus;
				data.FreePowers = data.FreePowers; 
				data.Theme = data.Theme;

				_ThemelevelDetails[themedataIndex] = data;
				UpdateXmlData (data,doSaveXML,LevelType); 
			} else {
				data.status = 1;
				_ThemelevelDetails.Add (data);
				// Same ordering step as above, applied to the theme list.
				_ThemelevelDetails = _ThemelevelDetails.OrderBy (o => o.LevelNo).ToList ();
				AddNewDataToXML (data,doSaveXML,LevelType);
			}
		} else {
			// The main list is matched on level number alone, and Theme is not touched in this
			// branch.
			int dataIndex = _levelDetails.FindIndex (o => o.LevelNo == data.LevelNo);

			if (dataIndex != -1) {
				data.FB_Id = Singleton<FacebookManager>.Instance.MeId; 
				// Same best-of rule as the themed branches: the higher star count wins.
				data.LevelStar = (data.LevelStar < _levelDetails [dataIndex].LevelStar) ? _levelDetails [dataIndex].LevelStar : data.LevelStar; 
				data.LevelScore = (data.LevelScore < _levelDetails [dataIndex].LevelScore) ? _levelDetails [dataIndex].LevelScore : data.LevelScore;
				data.RemainingMoves = (data.RemainingMoves < _levelDetails [dataIndex].RemainingMoves) ? _levelDetails [dataIndex].RemainingMoves : data.RemainingMoves; 
				data.CompTime = data.CompTime; 
				data.StartTime = data.StartTime; 
				data.status = 1; 
				data.RemainingObjectives = data.RemainingObjectives; 
				data.StartSession = data.StartSession; 
				data.EndSession = data.EndSession; 
				data.TotalSpentCoin = data.TotalSpentCoin; 
				data.BoostPowerUsed = data.BoostPowerUsed; 
				data.InGamePowerUsed = data.InGamePowerUsed; 
				data.TotalRescueCount = data.TotalRescueCount; 
				data.TotalMultiRescueCount = data.TotalMultiRescueCount; 
				data.MaxRescueCount = data.MaxRescueCount; 
				data.TotalLevelRetry = data.TotalLevelRetry; 
				data.ObjectiveType = data.ObjectiveType; 
				data.HammerPower = data.HammerPower; 
				data.SwapPower = data.SwapPower; 
				data.VerticleStripe = data.VerticleStripe; 
				data.HorizontalStripe = data.HorizontalStripe; 
				data.RainbowPower = data.RainbowPower; 
				data.BombPower = data.BombPower; 
				data.ShufflePower = data.ShufflePower; 
				data.MovesPlusPower = data.MovesPlusPower; 
				data.LifeRefillCoins = data.LifeRefillCoins; 
				data.LevelSequence = data.LevelSequence; 
				data.TotalCoins = CoinBalance; 
				data.UserType = currentUserType.ToString (); 
				data.PurchaseCount = data.PurchaseCount; 
				data.ShopOpenCount = data.ShopOpenCount; 
				data.DifficultyBy = data.DifficultyBy; 
				data.PercentageScore = data.PercentageScore; 
				data.PercentageMoves = data.PercentageMoves; 
				data.PercentageTime = data.PercentageTime; 
				data.PercentageObjectives = data.PercentageObjectives; 
				data.PercentageRetries = data.PercentageRetries;
				data.PercentageLevelType = data.PercentageLevelType; 
				data.PercentageAverage = data.PercentageAverage; 
				data.PercentageTotalLevelAvg = data.PercentageTotalLevelAvg; 
				data.FreeCoins = data.FreeCoins; 
				data.FreeRescue = data.FreeRescue; 
				data.TotalAdSeen = data.TotalAdSeen; 
				data.TrophyEnabled = data.TrophyEnabled; 
				data.TrophyStatus = data.TrophyStatus;
				data.FreePowers = data.FreePowers; 

				_levelDetails [dataIndex] = data;
				// LevelType is empty in this branch, so passing string.Empty sends the same value.
				UpdateXmlData (data,doSaveXML,string.Empty); 
			} else {
				data.status = 1;
				_levelDetails.Add (data);
				// Same ordering step as above, applied to the main list.
				_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();
				AddNewDataToXML (data,doSaveXML,string.Empty);
			}
		}
	}

	/// <summary>
	/// Adds a default record for a level only if none exists in the list chosen by LevelType. Every
	/// insert is saved immediately, because true is always passed to AddNewDataToXML.
	/// </summary>
	public void CreatenodeWithDefaultValue(int LevelNumber,string LevelType = "")
	{
		if (LevelType == _currentSpecialEvent) {
			if(_SpecialEventLevelDetails.FindIndex (o => (o.LevelNo == LevelNumber && o.Theme == LevelType)) == -1)
			{
				// The special-event default takes its Theme from LevelType, so a later lookup with
				// the same LevelType finds it.
				var data = new LevelData()
				{
					EpisodeNumber =  GetEpisodeNumberFromLevelNumber(LevelNumber,LevelType),
					Unique_Id = uniqueId,
					FB_Id = Singleton<FacebookManager>.Instance.MeId,
					LevelNo = LevelNumber,
					TotalCoins =CoinBalance,
					Theme = LevelType
				};

				_SpecialEventLevelDetails.Add(data);
				_SpecialEventLevelDetails = _SpecialEventLevelDetails.OrderBy(o=>o.LevelNo).ToList();

				AddNewDataToXML(data,true,LevelType);
			}
		}else if(LevelType != string.Empty)
		{
			if(_ThemelevelDetails.FindIndex (o => (o.LevelNo == LevelNumber&& o.Theme == LevelType)) == -1)
			{
				var data = new LevelData()
				{
					EpisodeNumber =  GetEpisodeNumberFromLevelNumber(LevelNumber,LevelType),
					Unique_Id = uniqueId,
					FB_Id = Singleton<FacebookManager>.Instance.MeId,
					LevelNo = LevelNumber,
					TotalCoins =CoinBalance,
					Theme = GetCurrentRunningSpecialTheme()
				};

				_ThemelevelDetails.Add(data);
				// The theme list is rebuilt sorted by LevelNo after the insert.
				_ThemelevelDetails = _ThemelevelDetails.OrderBy(o=>o.LevelNo).ToList();

				AddNewDataToXML(data,true,LevelType);
			}
		}else
		{
			// The main list is checked by level number only. The new record has no Theme, which
			// matches how the main branch of GetLevelData looks records up.
			if(_levelDetails.FindIndex (o => o.LevelNo == LevelNumber) == -1)
			{
				var data = new LevelData()
				{
					EpisodeNumber =  GetEpisodeNumberFromLevelNumber(LevelNumber,string.Empty),
					Unique_Id = uniqueId,
					FB_Id = Singleton<FacebookManager>.Instance.MeId,
					LevelNo = LevelNumber,
					TotalCoins =CoinBalance
				};

				_levelDetails.Add(data);
				// The main list is rebuilt sorted by LevelNo before the XML entry is added.
				_levelDetails = _levelDetails.OrderBy(o=>o.LevelNo).ToList();

				AddNewDataToXML(data,true,string.Empty);
			}
		}
	}
}
