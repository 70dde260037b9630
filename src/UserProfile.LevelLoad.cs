/*
 * Builds the in-memory level lists from the player's level XML and fills gaps in the special-event
 * list. LoadLevelData reads every level element of xdoc_levelData into _levelDetails, and the
 * current event's level elements into _SpecialEventLevelDetails. It sorts both lists by LevelNo,
 * sets the last unlocked level of each from its highest number (capped at the level totals), and
 * passes the summed spent coins to SetSpentCoin. UpdateThemeLevelXmlIfNeeded relies on
 * _SpecialEventLevelDetails already being filled, as LoadLevelData does. It adds a default entry
 * for each level number skipped below the highest one, both to that list and to
 * Theme_xdoc_levelData, then optionally commits. Both methods do their work only when
 * GamePlayUI.withCreator is false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using System;

public partial class UserProfile : MonoBehaviour
{
  /// <summary>
  /// Always returns 0. Its real results are the two rebuilt lists and the setters it calls. In
  /// creator mode it only replaces _levelDetails with an empty list.
  /// </summary>
  public int LoadLevelData()
  {
    // A new list is built on each call, so loading twice does not leave duplicate entries from the
    // earlier load.
    _levelDetails = null;
    _levelDetails = new List<LevelData>();
    // Descendants finds level elements at any depth. This runs before the creator-mode check, so
    // xdoc_levelData and its Root must be non-null in both modes.
    List<XElement> LevelList = ((xdoc_levelData.Root).Descendants("level")).ToList();
    if (!GamePlayUI.withCreator)
    {
      foreach (XElement xele in LevelList)
      {

        // The LevelNo attribute must exist on every level element.
        int lvlNo = xele.Attribute("LevelNo").Value.TryParseInt();
        // An element whose LevelNo parses to 0 is skipped, so it never reaches the list or the
        // unlocked-level count.
        if (lvlNo != 0)
        {
          // Every attribute read here must exist on the element. XElement.Attribute returns null
          // for a missing name, and reading .Value on that throws NullReferenceException, which
          // ends the whole load. Numeric fields go through TryParseInt or TryParseFloat; text
          // fields are copied as written. EpisodeNumber is derived from the level number, not read
          // from the file.
          LevelData levelData = new LevelData
          {
            EpisodeNumber = GetEpisodeNumberFromLevelNumber(lvlNo),
            Unique_Id = xele.Attribute("Unique_Id").Value,
            FB_Id = xele.Attribute("FB_Id").Value,
            LevelNo = lvlNo,
            LevelStar = xele.Attribute("LevelStar").Value.TryParseInt(),
            status = xele.Attribute("Status").Value.TryParseInt(),
            LevelScore = xele.Attribute("LevelScore").Value.TryParseInt(),
            LevelType = xele.Attribute("LevelType").Value,
            RemainingMoves = xele.Attribute("RemainingMoves").Value.TryParseInt(),
            StartTime = xele.Attribute("StartTime").Value,
            CompTime = xele.Attribute("CompTime").Value,
            RemainingObjectives = xele.Attribute("RemainingObjectives").Value,
            StartSession = xele.Attribute("StartSession").Value.TryParseInt(),
            EndSession = xele.Attribute("EndSession").Value.TryParseInt(),
            TotalSpentCoin = xele.Attribute("TotalSpentCoin").Value.TryParseInt(),
            BoostPowerUsed = xele.Attribute("BoostPowerUsed").Value.TryParseInt(),
            InGamePowerUsed = xele.Attribute("InGamePowerUsed").Value.TryParseInt(),
            TotalRescueCount = xele.Attribute("TotalRescueCount").Value.TryParseInt(),
            TotalMultiRescueCount = xele.Attribute("TotalMultiRescueCount").Value.TryParseInt(),
            MaxRescueCount = xele.Attribute("MaxRescueCount").Value.TryParseInt(),
            TotalLevelRetry = xele.Attribute("TotalLevelRetry").Value.TryParseInt(),
            ObjectiveType = xele.Attribute("ObjectiveType").Value,
            HammerPower = xele.Attribute("HammerPower").Value,
            SwapPower = xele.Attribute("SwapPower").Value,
            VerticleStripe = xele.Attribute("VerticleStripe").Value,
            HorizontalStripe = xele.Attribute("HorizontalStripe").Value,
            RainbowPower = xele.Attribute("RainbowPower").Value,
            BombPower = xele.Attribute("BombPower").Value,
            ShufflePower = xele.Attribute("ShufflePower").Value,
            MovesPlusPower = xele.Attribute("MovesPlusPower").Value,
            LifeRefillCoins = xele.Attribute("LifeRefillCoins").Value.TryParseInt(),
            LevelSequence = xele.Attribute("LevelSequence").Value.TryParseInt(),
            TotalCoins = xele.Attribute("TotalCoins").Value.TryParseInt(),
            UserType = xele.Attribute("UserType").Value,
            PurchaseCount = xele.Attribute("PurchaseCount").Value.TryParseInt(),
            ShopOpenCount = xele.Attribute("ShopOpenCount").Value.TryParseInt(),
            DifficultyBy = xele.Attribute("DifficultyBy").Value.TryParseInt(),
            PercentageScore = xele.Attribute("PercentageScore").Value.TryParseFloat(),
            PercentageMoves = xele.Attribute("PercentageMoves").Value.TryParseFloat(),
            PercentageTime = xele.Attribute("PercentageTime").Value.TryParseFloat(),
            PercentageObjectives = xele.Attribute("PercentageObjectives").Value.TryParseFloat(),
            PercentageRetries = xele.Attribute("PercentageRetries").Value.TryParseFloat(),
            PercentageLevelType = xele.Attribute("PercentageLevelType").Value.TryParseFloat(),
            PercentageAverage = xele.Attribute("PercentageAverage").Value.TryParseFloat(),
            PercentageTotalLevelAvg = xele.Attribute("PercentageTotalLevelAvg").Value.TryParseFloat(),
            FreeCoins = xele.Attribute("FreeCoins").Value.TryParseInt(),
            FreeRescue = xele.Attribute("FreeRescue").Value.TryParseInt(),
            TotalAdSeen = xele.Attribute("TotalAdSeen").Value.TryParseInt(),
            TrophyEnabled = xele.Attribute("TrophyEnabled").Value.TryParseInt(),
            TrophyStatus = xele.Attribute("TrophyStatus").Value.TryParseInt(),
            FreePowers = xele.Attribute("FreePowers").Value.TryParseInt(),
          };

          _levelDetails.Add(levelData);
        }
      }

      // OrderBy is a stable sort, so two elements with the same LevelNo keep their document order
      // in the ascending list.
      _levelDetails = _levelDetails.OrderBy(o => o.LevelNo).ToList();
      // Max throws on an empty sequence. Outside creator mode, the main document must therefore
      // hold at least one level with a nonzero LevelNo, because no default entry is added for this
      // list.
      int MaxLvlNo = _levelDetails.Max(o => o.LevelNo);
      // Caps the unlocked level at the total. With a highest stored level of 130 and TotalLevels
      // 120, this gives 120; a highest level of 45 stays 45.
      MaxLvlNo = (MaxLvlNo >= TotalLevels) ? TotalLevels : MaxLvlNo;

      SetLastUnlokedLevel(MaxLvlNo);

      // The event list is also rebuilt from scratch on each load.
      _SpecialEventLevelDetails = null;
      _SpecialEventLevelDetails = new List<LevelData>();
      // Starts empty so the loop below runs zero times when the event document has no levels at
      // all.
      List<XElement> SpecialEventLevelList = new List<XElement>();
      // The count check looks at level elements at any depth, but the filter below takes only
      // level elements directly under the root. Each of those must carry a Theme attribute, or
      // reading .Value throws.
      if (((SpecialEvent_xdoc_levelData.Root).Descendants("level")).ToList().Count > 0)
      {
        // String == is an exact, case-sensitive comparison, so only nodes whose Theme matches
        // _currentSpecialEvent character for character are kept.
        SpecialEventLevelList = ((SpecialEvent_xdoc_levelData.Root).Elements("level").Where(e => (e.Attribute("Theme").Value) == _currentSpecialEvent).ToList());
      }

      // A default node for level 1 of the current event is created; CreatenodeWithDefaultValue
      // also adds it to _SpecialEventLevelDetails, so SpecialEventLevelList is not reread.
      if (SpecialEventLevelList != null && SpecialEventLevelList.Count <= 0)
      {
        CreatenodeWithDefaultValue(1, _currentSpecialEvent);
      }

      // Same parsing as the main loop. Here the episode number is computed for the current event,
      // and Theme is stored on each entry.
      foreach (XElement xele in SpecialEventLevelList)
      {
        // As in the main loop, a LevelNo that parses to 0 drops the node.
        int lvlNo = xele.Attribute("LevelNo").Value.TryParseInt();
        if (lvlNo != 0)
        {
          // Same rule as above: any missing attribute, including Theme, throws and stops the load.
          LevelData levelData = new LevelData
          {
            EpisodeNumber = GetEpisodeNumberFromLevelNumber(lvlNo, _currentSpecialEvent),
            Unique_Id = xele.Attribute("Unique_Id").Value,
            FB_Id = xele.Attribute("FB_Id").Value,
            CompTime = xele.Attribute("CompTime").Value,
            EndSession = xele.Attribute("EndSession").Value.TryParseInt(),
            LevelNo = lvlNo,
            LevelScore = xele.Attribute("LevelScore").Value.TryParseInt(),
            LevelStar = xele.Attribute("LevelStar").Value.TryParseInt(),
            LevelType = xele.Attribute("LevelType").Value,
            RemainingMoves = xele.Attribute("RemainingMoves").Value.TryParseInt(),
            RemainingObjectives = xele.Attribute("RemainingObjectives").Value,
            StartSession = xele.Attribute("StartSession").Value.TryParseInt(),
            StartTime = xele.Attribute("StartTime").Value,
            status = xele.Attribute("Status").Value.TryParseInt(),
            TotalSpentCoin = xele.Attribute("TotalSpentCoin").Value.TryParseInt(),
            BoostPowerUsed = xele.Attribute("BoostPowerUsed").Value.TryParseInt(),
            InGamePowerUsed = xele.Attribute("InGamePowerUsed").Value.TryParseInt(),
            TotalRescueCount = xele.Attribute("TotalRescueCount").Value.TryParseInt(),
            TotalMultiRescueCount = xele.Attribute("TotalMultiRescueCount").Value.TryParseInt(),
            MaxRescueCount = xele.Attribute("MaxRescueCount").Value.TryParseInt(),
            TotalLevelRetry = xele.Attribute("TotalLevelRetry").Value.TryParseInt(),
            ObjectiveType = xele.Attribute("ObjectiveType").Value,
            HammerPower = xele.Attribute("HammerPower").Value,
            SwapPower = xele.Attribute("SwapPower").Value,
            VerticleStripe = xele.Attribute("VerticleStripe").Value,
            HorizontalStripe = xele.Attribute("HorizontalStripe").Value,
            RainbowPower = xele.Attribute("RainbowPower").Value,
            BombPower = xele.Attribute("BombPower").Value,
            ShufflePower = xele.Attribute("ShufflePower").Value,
            MovesPlusPower = xele.Attribute("MovesPlusPower").Value,
            LifeRefillCoins = xele.Attribute("LifeRefillCoins").Value.TryParseInt(),
            LevelSequence = xele.Attribute("LevelSequence").Value.TryParseInt(),
            TotalCoins = xele.Attribute("TotalCoins").Value.TryParseInt(),
            UserType = xele.Attribute("UserType").Value,
            PurchaseCount = xele.Attribute("PurchaseCount").Value.TryParseInt(),
            ShopOpenCount = xele.Attribute("ShopOpenCount").Value.TryParseInt(),
            DifficultyBy = xele.Attribute("DifficultyBy").Value.TryParseInt(),
            PercentageScore = xele.Attribute("PercentageScore").Value.TryParseFloat(),
            PercentageMoves = xele.Attribute("PercentageMoves").Value.TryParseFloat(),
            PercentageTime = xele.Attribute("PercentageTime").Value.TryParseFloat(),
            PercentageObjectives = xele.Attribute("PercentageObjectives").Value.TryParseFloat(),
            PercentageRetries = xele.Attribute("PercentageRetries").Value.TryParseFloat(),
            PercentageLevelType = xele.Attribute("PercentageLevelType").Value.TryParseFloat(),
            PercentageAverage = xele.Attribute("PercentageAverage").Value.TryParseFloat(),
            PercentageTotalLevelAvg = xele.Attribute("PercentageTotalLevelAvg").Value.TryParseFloat(),
            FreeCoins = xele.Attribute("FreeCoins").Value.TryParseInt(),
            FreeRescue = xele.Attribute("FreeRescue").Value.TryParseInt(),
            TotalAdSeen = xele.Attribute("TotalAdSeen").Value.TryParseInt(),
            TrophyEnabled = xele.Attribute("TrophyEnabled").Value.TryParseInt(),
            TrophyStatus = xele.Attribute("TrophyStatus").Value.TryParseInt(),
            FreePowers = xele.Attribute("FreePowers").Value.TryParseInt(),
            Theme = xele.Attribute("Theme").Value,
          };

          _SpecialEventLevelDetails.Add(levelData);
        }
      }

      // Sorted ascending so the highest event level can be taken next. UpdateThemeLevelXmlIfNeeded
      // sorts again before relying on the order.
      _SpecialEventLevelDetails = _SpecialEventLevelDetails.OrderBy(o => o.LevelNo).ToList();
      // Max throws InvalidOperationException on an empty sequence; the default node created
      // above gives the list at least one entry.
      int SpecialEventLvlNo = _SpecialEventLevelDetails.Max(o => o.LevelNo);
      // Capped the same way as the main list. With a highest event level of 12 and
      // TotalSpecialEventLevles 10, the last unlocked event level becomes 10.
      SpecialEventLvlNo = (SpecialEventLvlNo >= TotalSpecialEventLevles) ? TotalSpecialEventLevles : SpecialEventLvlNo;
      SetSpecialEventLastUnlokedLevel(SpecialEventLvlNo);

      // Only main levels are summed; spending recorded on event levels is not included. For stored
      // values 20, 0 and 35, SetSpentCoin receives 55.
      int TotalSpentCoin = _levelDetails.Sum(f => f.TotalSpentCoin);
      SetSpentCoin(TotalSpentCoin, true);
    }
    // Returned in both modes, so the value tells callers nothing about success.
    return 0;
  }

  /// <summary>
  /// Pass false for doSaveXML to change the documents in memory only and leave the commit to the
  /// caller. Does nothing in creator mode.
  /// </summary>
  public void UpdateThemeLevelXmlIfNeeded(bool doSaveXML = true)
  {

    if (!GamePlayUI.withCreator)
    {
      // The gap scan below only works on an ascending list, so the list is sorted first.
      _SpecialEventLevelDetails = _SpecialEventLevelDetails.OrderBy(o => o.LevelNo).ToList();
      List<int> missingNodes = new List<int>();
      // Starting at 0 means level 1 is expected first. A list whose lowest level is 3 yields 1 and
      // 2 as missing.
      int lastLevel = 0;

      for (int i = 0; i < _SpecialEventLevelDetails.Count; i++)
      {
        if ((_SpecialEventLevelDetails[i].LevelNo - lastLevel) > 1)
        { //if difference is greater than one, then there is one or more missing node
          // For stored levels 1, 2 and 5, the step from 2 to 5 adds 3 and 4. Duplicate numbers
          // differ by 0 and add nothing. Only gaps below the highest stored level are found, never
          // levels above it.
          for (int j = (lastLevel + 1); j < _SpecialEventLevelDetails[i].LevelNo; j++)
          {
            missingNodes.Add(j);
          }
        }
        // Tracks the previous level number, so each gap is measured from the entry just before it.
        lastLevel = _SpecialEventLevelDetails[i].LevelNo;
      }
      // When nothing is missing, neither the list nor the XML changes and nothing is committed.
      if (missingNodes.Count > 0)
      {
        for (int i = 0; i < missingNodes.Count; i++)
        {
          // Only identity, level number, current coin balance and theme are set. Every other field
          // keeps the default value of a new LevelData.
          LevelData levelData = new LevelData
          {
            EpisodeNumber = GetEpisodeNumberFromLevelNumber(missingNodes[i], _currentSpecialEvent),
            Unique_Id = UserProfile.uniqueId,
            FB_Id = Singleton<FacebookManager>.Instance.MeId,
            LevelNo = missingNodes[i],
            TotalCoins = UserProfile.CoinBalance,
            Theme = _currentSpecialEvent
          };

          // Appended at the end, so the list is out of order until the next line sorts it again.
          _SpecialEventLevelDetails.Add(levelData);
          // Sorting after each addition keeps the list ascending at every step, including after
          // the last missing level is added.
          _SpecialEventLevelDetails = _SpecialEventLevelDetails.OrderBy(o => o.LevelNo).ToList();

          // The node is appended to the root of Theme_xdoc_levelData, not to
          // SpecialEvent_xdoc_levelData, which LoadLevelData reads. Its attributes match the set
          // the load loop reads, including Theme, so a later load can parse it. Concatenating with
          // "" turns a null string field into an empty string; a null value passed to the
          // XAttribute constructor would throw.
          Theme_xdoc_levelData.Root.Add(new XElement("level",
            new XAttribute("LevelNo", string.Empty + levelData.LevelNo.ToString() + string.Empty),
            new XAttribute("Unique_Id", UserProfile.uniqueId),
            new XAttribute("FB_Id", Singleton<FacebookManager>.Instance.MeId),
            new XAttribute("LevelScore", string.Empty + levelData.LevelScore.ToString() + string.Empty),
            new XAttribute("LevelStar", string.Empty + levelData.LevelStar.ToString() + string.Empty),
            new XAttribute("LevelType", "" + levelData.LevelType + string.Empty),
            new XAttribute("RemainingMoves", string.Empty + levelData.RemainingMoves.ToString() + string.Empty),
            new XAttribute("Status", string.Empty + levelData.status.ToString() + string.Empty),
            new XAttribute("CompTime", "" + levelData.CompTime + string.Empty),
            new XAttribute("StartTime", "" + levelData.StartTime + string.Empty),
            new XAttribute("RemainingObjectives", "" + levelData.RemainingObjectives + string.Empty),
            new XAttribute("StartSession", string.Empty + levelData.StartSession.ToString() + string.Empty),
            new XAttribute("EndSession", string.Empty + levelData.EndSession.ToString() + string.Empty),
            new XAttribute("TotalSpentCoin", string.Empty + levelData.TotalSpentCoin.ToString() + string.Empty),
            new XAttribute("BoostPowerUsed", string.Empty + levelData.BoostPowerUsed.ToString() + string.Empty),
            new XAttribute("InGamePowerUsed", string.Empty + levelData.InGamePowerUsed.ToString() + string.Empty),
            new XAttribute("TotalRescueCount", string.Empty + levelData.TotalRescueCount.ToString() + string.Empty),
            new XAttribute("TotalMultiRescueCount", string.Empty + levelData.TotalMultiRescueCount.ToString() + string.Empty),
            new XAttribute("MaxRescueCount", string.Empty + levelData.MaxRescueCount.ToString() + string.Empty),
            new XAttribute("TotalLevelRetry", string.Empty + levelData.TotalLevelRetry.ToString() + string.Empty),
            new XAttribute("ObjectiveType", "" + levelData.ObjectiveType + string.Empty),
            new XAttribute("HammerPower", "" + levelData.HammerPower + string.Empty),
            new XAttribute("SwapPower", "" + levelData.SwapPower + string.Empty),
            new XAttribute("VerticleStripe", "" + levelData.VerticleStripe + string.Empty),
            new XAttribute("HorizontalStripe", "" + levelData.HorizontalStripe + string.Empty),
            new XAttribute("RainbowPower", "" + levelData.RainbowPower + string.Empty),
            new XAttribute("BombPower", "" + levelData.BombPower + string.Empty),
            new XAttribute("ShufflePower", "" + levelData.ShufflePower + string.Empty),
            new XAttribute("MovesPlusPower", "" + levelData.MovesPlusPower + string.Empty),
            new XAttribute("LifeRefillCoins", string.Empty + levelData.LifeRefillCoins.ToString() + string.Empty),
            new XAttribute("LevelSequence", string.Empty + levelData.LevelSequence.ToString() + string.Empty),
            new XAttribute("TotalCoins", string.Empty + levelData.TotalCoins.ToString() + string.Empty),
            new XAttribute("UserType", "" + levelData.UserType + string.Empty),
            new XAttribute("PurchaseCount", string.Empty + levelData.PurchaseCount.ToString() + string.Empty),
            new XAttribute("ShopOpenCount", string.Empty + levelData.ShopOpenCount.ToString() + string.Empty),
            new XAttribute("DifficultyBy", string.Empty + levelData.DifficultyBy.ToString() + string.Empty),
            new XAttribute("PercentageScore", string.Empty + levelData.PercentageScore.ToString() + string.Empty),
            new XAttribute("PercentageMoves", string.Empty + levelData.PercentageMoves.ToString() + string.Empty),
            new XAttribute("PercentageTime", string.Empty + levelData.PercentageTime.ToString() + string.Empty),
            new XAttribute("PercentageObjectives", string.Empty + levelData.PercentageObjectives.ToString() + string.Empty),
            new XAttribute("PercentageRetries", string.Empty + levelData.PercentageRetries.ToString() + string.Empty),
            new XAttribute("PercentageLevelType", string.Empty + levelData.PercentageLevelType.ToString() + string.Empty),
            new XAttribute("PercentageAverage", string.Empty + levelData.PercentageAverage.ToString() + string.Empty),
            new XAttribute("PercentageTotalLevelAvg", string.Empty + levelData.PercentageTotalLevelAvg.ToString() + string.Empty),
            new XAttribute("FreeCoins", string.Empty + levelData.FreeCoins.ToString() + string.Empty),
            new XAttribute("FreeRescue", string.Empty + levelData.FreeRescue.ToString() + string.Empty),
            new XAttribute("TotalAdSeen", string.Empty + levelData.TotalAdSeen.ToString() + string.Empty),
            new XAttribute("TrophyEnabled", string.Empty + levelData.TrophyEnabled.ToString() + string.Empty),
            new XAttribute("TrophyStatus", string.Empty + levelData.TrophyStatus.ToString() + string.Empty),
            new XAttribute("FreePowers", string.Empty + levelData.FreePowers.ToString() + string.Empty),
            new XAttribute("Theme", "" + levelData.Theme + string.Empty)
            ));


        }
        // Committed once, after all missing nodes are added, and only when at least one was added.
        if (doSaveXML)
        {
          CommitSpecialEventLevelDataXML();
        }
      }
    }
  }
}
