/*
 * Records in-app purchases and per-level progress as XML elements and saves each document after it
 * changes. A purchase becomes a PurchasedProduct element under the Resources root of
 * xdoc_purchaseDetails, is saved through CommitPurchaseDataXML, and is mirrored as a
 * UserPurchaseDetails object in _PurchaseDetails. UpdatePurchaseDetailsNode later marks the
 * element whose id equals the current element count, so it acts on the most recently appended
 * purchase and is meant to run after CreatePurchaseDetailsNode. Level data is routed to one of
 * three documents by LevelType: first the special-event document when it equals
 * _currentSpecialEvent, then the theme document when it is non-empty, else the main level
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class UserProfile : MonoBehaviour {

    /// <summary>
    /// Writes a purchase that already exists as a UserPurchaseDetails object into the purchase XML.
    /// Most attributes come from data, but Unique_Id and TotalCoin are taken from this profile's
    /// current uniqueId and CoinBalance.
    /// </summary>
    public void AddOldPurchaseDeteilsInXML(UserPurchaseDetails data)
    {
        int next;
        // The count is read through the Resources element while the new node is added to Root, so
        // both refer to the same parent only when the root element is named Resources; otherwise
        // Element returns null and the query throws.
        next = (from e in xdoc_purchaseDetails.Element("Resources").Elements("PurchasedProduct")
                select e).Count();
        // The new id is the element count plus one, e.g. 3 existing PurchasedProduct nodes give id
        // 4; ids stay consecutive only while no node is removed.
        next = next + 1;
        xdoc_purchaseDetails.Root.Add(
             new XElement("PurchasedProduct",
             new XAttribute("id", next),
             new XAttribute("sku", data.sku),
             new XAttribute("price", data.price),
             new XAttribute("Order_Id", data.Order_Id),
             new XAttribute("Unique_Id", uniqueId),
             new XAttribute("CurrancyCode", data.CurrancyCode),
             new XAttribute("LastUnlockedLevel", data.LastUnlockedLevel),
             new XAttribute("LevelRetry", data.LevelRetry), // set last level retry
             new XAttribute("TotalCoin", CoinBalance),
             new XAttribute("InAppType", data.InAppType),
             new XAttribute("PurchaseDate", data.PurchaseDate),
             new XAttribute("fbLogin", data.FBLogin),
             new XAttribute("SessionCount", data.SessionCount),
             new XAttribute("ShopOpenCount", data.ShopOpenCount),
             new XAttribute("currentEpisode", GetEpisodeNumberFromLevelNumber(data.LastUnlockedLevel)),
             new XAttribute("PlayingDay", data.PlayingDay), //count how many time user has played so far
             new XAttribute("Verified", data.Verified),
             new XAttribute("Baseprice", data.Baseprice),
             new XAttribute("PurchasedCoins", data.PurchasedCoins),
             new XAttribute("ProcessComplete", data.ProcessComplete),
             new XAttribute("Plateform", data.Plateform)));

        // The document is saved before the object is changed, and afterwards data.Unique_Id is set
        // to the profile id so that the list entry matches the attribute just written.
        CommitPurchaseDataXML();
        data.Unique_Id = uniqueId;
        _PurchaseDetails.Add(data);
    }

    /// <summary>
    /// Builds a new purchase record from the sku and the current state of several singletons, saves
    /// it as XML, keeps an object copy in _PurchaseDetails, and logs a price-tier event. The
    /// TotalCoin attribute is read from CoinBalance.
    /// </summary>
    public void CreatePurchaseDetailsNode(string sku, string price, int CoinsBalance, int ReasonId = 0)
    {
        // Retry count of the last unlocked level, left at 0 when GetLevelData finds no data for
        // it.
        int LevelRetry = 0;
        LevelData _data = GetLevelData(LastUnlokedLevel);
        if (_data != null)
            LevelRetry = _data.TotalLevelRetry;

        // Members of newdata are read with no null check, so the sku must have SkuData in
        // InAppDataManager.
        SkuData newdata = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);


        int next;
        // Same count-plus-one id as in AddOldPurchaseDeteilsInXML, again assuming a root named
        // Resources.
        next = (from e in xdoc_purchaseDetails.Element("Resources").Elements("PurchasedProduct")
                select e).Count();
        next = next + 1;
        // The XML record starts with ProcessComplete "0" and stores Verified as "1" or "0";
        // UpdatePurchaseDetailsNode later overwrites ProcessComplete on this node.
        xdoc_purchaseDetails.Root.Add(
             new XElement("PurchasedProduct",
             new XAttribute("id", next),
             new XAttribute("sku", sku),
             new XAttribute("price", price),
             new XAttribute("Order_Id", Singleton<InAppDataManager>.Instance.OrderReceiptId),
             new XAttribute("Unique_Id", uniqueId),
             new XAttribute("CurrancyCode", Singleton<InAppDataManager>.Instance.CurrancyCode),
             new XAttribute("LastUnlockedLevel", LastUnlokedLevel),
             new XAttribute("LevelRetry", LevelRetry), // set last level retry
             new XAttribute("TotalCoin", CoinBalance),
             new XAttribute("InAppType", (newdata).inappdescription),
             new XAttribute("PurchaseDate", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")),
             new XAttribute("fbLogin", Singleton<FacebookManager>.Instance.isUserLoggedIn()),
             new XAttribute("SessionCount", Singleton<SessionManager>.Instance.SessionCount),
             new XAttribute("ShopOpenCount", GetShopOpenCount()),
             new XAttribute("currentEpisode", GetEpisodeNumberFromLevelNumber(LastUnlokedLevel)),
             new XAttribute("PlayingDay", GetPlayingDay()), //count how many time user has played so far
             new XAttribute("Verified", Singleton<InAppDataManager>.Instance.isVerifiedInApp ? "1" : "0"),
             new XAttribute("Baseprice", newdata.baseprice),
             new XAttribute("PurchasedCoins", newdata.rewardtext.TryParseInt(0)),
             new XAttribute("ProcessComplete", "0"),
             new XAttribute("Plateform", PlatForm)));

        // Saving happens before the object copy is built, so the XML record is already stored by
        // the time the list entry and analytics event are added.
        CommitPurchaseDataXML();

        // The object copy largely mirrors the attributes just written, but its price differs from
        // the XML value.
        UserPurchaseDetails PurchaseDetails = new UserPurchaseDetails();
        // The first character of price is dropped, e.g. "$4.99" becomes "4.99"; an empty price
        // makes string.Remove throw ArgumentOutOfRangeException.
        PurchaseDetails.price = price.Remove(0, 1);
        PurchaseDetails.Baseprice = newdata.baseprice;
        PurchaseDetails.Order_Id = Singleton<InAppDataManager>.Instance.OrderReceiptId;
        PurchaseDetails.Unique_Id = uniqueId;
        PurchaseDetails.CurrancyCode = Singleton<InAppDataManager>.Instance.CurrancyCode;
        // The date is formatted from a second call to GetCurrentServerTime, using the same format
        // as the XML attribute.
        PurchaseDetails.PurchaseDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
        // The coin reward is parsed from the sku's rewardtext, with 0 as the fallback argument.
        PurchaseDetails.PurchasedCoins = newdata.rewardtext.TryParseInt(0);
        PurchaseDetails.InAppType = newdata.inappdescription;
        PurchaseDetails.Plateform = PlatForm;
        PurchaseDetails.PlayingDay = GetPlayingDay();
        PurchaseDetails.ProcessComplete = 0;
        // ProcessType is set only on the object; the XML node has no such attribute.
        PurchaseDetails.ProcessType = "0";
        PurchaseDetails.SessionCount = Singleton<SessionManager>.Instance.SessionCount;
        PurchaseDetails.ShopOpenCount = GetShopOpenCount();
        PurchaseDetails.Verified = Singleton<InAppDataManager>.Instance.isVerifiedInApp ? 1 : 0;
        PurchaseDetails.LastUnlockedLevel = LastUnlokedLevel;
        PurchaseDetails.FBLogin = Singleton<FacebookManager>.Instance.isUserLoggedIn() ? 1 : 0;
        PurchaseDetails.LevelRetry = LevelRetry;
        PurchaseDetails.sku = sku;
        _PurchaseDetails.Add(PurchaseDetails);

        // baseprice is parsed into a float; if parsing fails, floprice stays 0, which is below
        // every tier, so no event is logged.
        float floprice = 0;
        float.TryParse(newdata.baseprice, out floprice);
        // Tiers are tested from the highest down, so a price is logged once under the largest
        // threshold it reaches: 24.99 fails 99.99 and 49.99 and passes 19.99, giving "19_99";
        // anything under 0.99 logs nothing.
        if (floprice >= 99.99f)
            Singleton<FacebookManager>.Instance.LogAchievedInAppEvent("99_99");
        else if (floprice >= 49.99f)
            Singleton<FacebookManager>.Instance.LogAchievedInAppEvent("49_99");
        else if (floprice >= 19.99f)
            Singleton<FacebookManager>.Instance.LogAchievedInAppEvent("19_99");
        else if (floprice >= 9.99f)
            Singleton<FacebookManager>.Instance.LogAchievedInAppEvent("9_99");
        else if (floprice >= 4.99f)
            Singleton<FacebookManager>.Instance.LogAchievedInAppEvent("4_99");
        else if (floprice >= 0.99f)
            Singleton<FacebookManager>.Instance.LogAchievedInAppEvent("0_99");

    }

    /// <summary>
    /// Sets ProcessComplete on the newest purchase node and on the matching in-memory entry, then
    /// saves the purchase document.
    /// </summary>
    public void UpdatePurchaseDetailsNode(int processcomplete = 1)
    {
        int id = 0;
        // The count is used as an id to find the last node appended with count-plus-one numbering,
        // e.g. ids 1 to 5 give count 5 and select id 5; with no nodes the count is 0 and nothing
        // matches.
        id = (from e in xdoc_purchaseDetails.Element("Resources").Elements("PurchasedProduct")
              select e).Count();

        string orderid = string.Empty;
        XElement XELE = xdoc_purchaseDetails.Root.Elements("PurchasedProduct").Where(temp1 => temp1.Attribute("id").Value == id.ToString()).FirstOrDefault();
        // When no node has that id, only the save below runs.
        if (XELE != null)
        {
            // The value is stored as text, e.g. the default 1 is written as "1".
            XELE.Attribute("ProcessComplete").Value = processcomplete.ToString();
            orderid = XELE.Attribute("Order_Id").Value;
            // The in-memory entry is matched by Order_Id through the PurchaseDetails member, and
            // the value is parsed back from the attribute. List.Find returns null when nothing
            // matches, which would throw here, so the order must also be present in that list.
            PurchaseDetails.Find(f => f.Order_Id == orderid).ProcessComplete = XELE.Attribute("ProcessComplete").Value.TryParseInt(0);

        }

        CommitPurchaseDataXML();
    }

    /// <summary>
    /// Updates the stored element for a level, or adds one when none exists, in the document chosen
    /// by LevelType. doSaveXML lets a caller change several levels and save once.
    /// </summary>
    public void UpdateXmlData(LevelData data, bool doSaveXML = true, string LevelType = "")
    {


        // Special-event and theme lookups match both LevelNo and Theme, so the same level number
        // can have one element per theme.
        if (LevelType == _currentSpecialEvent)
        {
            XElement LevelElement = (from o in SpecialEvent_xdoc_levelData.Root.Descendants("level")
                                     where ((o.Attribute("LevelNo").Value).TryParseInt(0) == data.LevelNo && o.Attribute("Theme").Value == LevelType)
                                     select o).FirstOrDefault();
            if (LevelElement == null)
            {
                // Adding delegates saving to AddNewDataToXML with the same doSaveXML, and the
                // method returns early.
                AddNewDataToXML(data,  doSaveXML, LevelType);
                return;
            }
            else
            {
                // The Theme attribute is written with the same value that the query matched.
                LevelElement.Attribute("Theme").Value = LevelType + "";
                UpdateXmlElementData(LevelElement, data);
                if (doSaveXML)
                    CommitSpecialEventLevelDataXML();

            }
        }
        else if (LevelType != string.Empty)
        {
            // Theme levels use the same lookup as special events but live in Theme_xdoc_levelData
            // and are saved with CommitThemeLevelDataXML.
            XElement LevelElement = (from o in Theme_xdoc_levelData.Root.Descendants("level")
                                     where ((o.Attribute("LevelNo").Value).TryParseInt(0) == data.LevelNo && o.Attribute("Theme").Value == LevelType)
                                     select o).FirstOrDefault();
            if (LevelElement == null)
            {
                AddNewDataToXML(data, doSaveXML, LevelType);
                return;
            }
            else
            {
                LevelElement.Attribute("Theme").Value = LevelType + "";
                UpdateXmlElementData(LevelElement, data);
                if (doSaveXML)
                    CommitThemeLevelDataXML();

            }
        }
        else
        {
            // Main-document levels are matched on LevelNo alone, since elements added there get no
            // Theme attribute.
            XElement LevelElement = (from o in xdoc_levelData.Root.Descendants("level")
                                     where (o.Attribute("LevelNo").Value).TryParseInt(0) == data.LevelNo
                                     select o).FirstOrDefault();
            if (LevelElement == null)
            {
                // This call passes no save flag, so AddNewDataToXML uses its default of true and
                // saves the main document even when doSaveXML is false.
                AddNewDataToXML(data);
                return;
            }
            else
            {
                // An existing main-document level is saved only when doSaveXML is true.
                UpdateXmlElementData(LevelElement, data);
                if (doSaveXML)
                    CommitLevelDataXML();
            }
        }

    }

    /// <summary>
    /// Overwrites each listed attribute of an existing level element with the string form of the
    /// matching LevelData field. Each attribute must already be present, since Attribute returns
    /// null for a missing name and the assignment would throw. LevelNo, Theme and Status are not
    /// changed here, and Unique_Id and FB_Id come from data rather than from the profile as in
    /// AddNewDataToXML.
    /// </summary>
    private void UpdateXmlElementData(XElement LevelElement, LevelData data)
    {
        LevelElement.Attribute("Unique_Id").Value = data.Unique_Id + "";
        LevelElement.Attribute("FB_Id").Value = data.FB_Id + "";
        LevelElement.Attribute("LevelScore").Value = data.LevelScore + "";
        LevelElement.Attribute("LevelStar").Value = data.LevelStar + "";
        LevelElement.Attribute("LevelType").Value = data.LevelType + "";
        LevelElement.Attribute("RemainingMoves").Value = data.RemainingMoves + "";
        LevelElement.Attribute("CompTime").Value = data.CompTime + "";
        LevelElement.Attribute("StartTime").Value = data.StartTime + "";
        LevelElement.Attribute("RemainingObjectives").Value = data.RemainingObjectives + "";
        LevelElement.Attribute("StartSession").Value = data.StartSession + "";
        LevelElement.Attribute("EndSession").Value = data.EndSession + "";
        LevelElement.Attribute("TotalSpentCoin").Value = data.TotalSpentCoin + "";
        LevelElement.Attribute("BoostPowerUsed").Value = data.BoostPowerUsed + "";
        LevelElement.Attribute("InGamePowerUsed").Value = data.InGamePowerUsed + "";
        LevelElement.Attribute("TotalRescueCount").Value = data.TotalRescueCount + "";
        LevelElement.Attribute("TotalMultiRescueCount").Value = data.TotalMultiRescueCount + "";
        LevelElement.Attribute("MaxRescueCount").Value = data.MaxRescueCount + "";
        LevelElement.Attribute("TotalLevelRetry").Value = data.TotalLevelRetry + "";
        LevelElement.Attribute("ObjectiveType").Value = data.ObjectiveType + "";
        LevelElement.Attribute("HammerPower").Value = data.HammerPower + "";
        LevelElement.Attribute("SwapPower").Value = data.SwapPower + "";
        LevelElement.Attribute("VerticleStripe").Value = data.VerticleStripe + "";
        LevelElement.Attribute("HorizontalStripe").Value = data.HorizontalStripe + "";
        LevelElement.Attribute("RainbowPower").Value = data.RainbowPower + "";
        LevelElement.Attribute("BombPower").Value = data.BombPower + "";
        LevelElement.Attribute("ShufflePower").Value = data.ShufflePower + "";
        LevelElement.Attribute("MovesPlusPower").Value = data.MovesPlusPower + "";
        LevelElement.Attribute("LifeRefillCoins").Value = data.LifeRefillCoins + "";
        LevelElement.Attribute("LevelSequence").Value = data.LevelSequence + "";
        LevelElement.Attribute("TotalCoins").Value = data.TotalCoins + "";
        LevelElement.Attribute("UserType").Value = data.UserType + "";
        LevelElement.Attribute("PurchaseCount").Value = data.PurchaseCount + "";
        LevelElement.Attribute("ShopOpenCount").Value = data.ShopOpenCount + "";
        LevelElement.Attribute("DifficultyBy").Value = data.DifficultyBy + "";
        LevelElement.Attribute("PercentageScore").Value = data.PercentageScore + "";
        LevelElement.Attribute("PercentageMoves").Value = data.PercentageMoves + "";
        LevelElement.Attribute("PercentageTime").Value = data.PercentageTime + "";
        LevelElement.Attribute("PercentageObjectives").Value = data.PercentageObjectives + "";
        LevelElement.Attribute("PercentageRetries").Value = data.PercentageRetries + "";
        LevelElement.Attribute("PercentageLevelType").Value = data.PercentageLevelType + "";
        LevelElement.Attribute("PercentageAverage").Value = data.PercentageAverage + "";
        LevelElement.Attribute("PercentageTotalLevelAvg").Value = data.PercentageTotalLevelAvg + "";
        LevelElement.Attribute("FreeCoins").Value = data.FreeCoins + "";
        LevelElement.Attribute("FreePowers").Value = data.FreePowers + "";
        LevelElement.Attribute("FreeRescue").Value = data.FreeRescue + "";
        LevelElement.Attribute("TotalAdSeen").Value = data.TotalAdSeen + "";
        LevelElement.Attribute("TrophyEnabled").Value = data.TrophyEnabled + "";
        LevelElement.Attribute("TrophyStatus").Value = data.TrophyStatus + "";

    }


    /// <summary>
    /// Builds a complete level element from data, attaches it to the document chosen by LevelType,
    /// and saves that document when doSaveXML is true. Status is written only here, so later
    /// updates through UpdateXmlElementData keep the first value.
    /// </summary>
    public void AddNewDataToXML(LevelData data,bool doSaveXML = true, string LevelType = "")
    {


        // Unique_Id and FB_Id are taken from this profile's uniqueId and the FacebookManager MeId,
        // not from data.
        XElement LevelElement = new XElement("level",
               new XAttribute("LevelNo", "" + data.LevelNo + ""),
               new XAttribute("Unique_Id", uniqueId),
               new XAttribute("FB_Id", Singleton<FacebookManager>.Instance.MeId),
               new XAttribute("LevelScore", data.LevelScore + ""),
               new XAttribute("LevelStar", data.LevelStar + ""),
               new XAttribute("LevelType", data.LevelType + ""),
               new XAttribute("RemainingMoves", data.RemainingMoves + ""),
               new XAttribute("Status", data.status + ""),
               new XAttribute("CompTime", data.CompTime + ""),
               new XAttribute("StartTime", data.StartTime + ""),
               new XAttribute("RemainingObjectives", data.RemainingObjectives + ""),
               new XAttribute("StartSession", data.StartSession + ""),
               new XAttribute("EndSession", data.EndSession + ""),
               new XAttribute("TotalSpentCoin", data.TotalSpentCoin + ""),
               new XAttribute("BoostPowerUsed", data.BoostPowerUsed + ""),
               new XAttribute("InGamePowerUsed", data.InGamePowerUsed + ""),
               new XAttribute("TotalRescueCount", data.TotalRescueCount + ""),
               new XAttribute("TotalMultiRescueCount", data.TotalMultiRescueCount + ""),
               new XAttribute("MaxRescueCount", data.MaxRescueCount + ""),
               new XAttribute("TotalLevelRetry", data.TotalLevelRetry + ""),
               new XAttribute("ObjectiveType", data.ObjectiveType + ""),
               new XAttribute("HammerPower", data.HammerPower + ""),
               new XAttribute("SwapPower", data.SwapPower + ""),
               new XAttribute("VerticleStripe", data.VerticleStripe + ""),
               new XAttribute("HorizontalStripe", data.HorizontalStripe + ""),
               new XAttribute("RainbowPower", data.RainbowPower + ""),
               new XAttribute("BombPower", data.BombPower + ""),
               new XAttribute("ShufflePower", data.ShufflePower + ""),
               new XAttribute("MovesPlusPower", data.MovesPlusPower + ""),
               new XAttribute("LifeRefillCoins", data.LifeRefillCoins + ""),
               new XAttribute("LevelSequence", data.LevelSequence + ""),
               new XAttribute("TotalCoins", data.TotalCoins + ""),
               new XAttribute("UserType", data.UserType + ""),
               new XAttribute("PurchaseCount", data.PurchaseCount + ""),
               new XAttribute("ShopOpenCount", data.ShopOpenCount + ""),
               new XAttribute("DifficultyBy", data.DifficultyBy + ""),
               new XAttribute("PercentageScore", data.PercentageScore + ""),
               new XAttribute("PercentageMoves", data.PercentageMoves + ""),
               new XAttribute("PercentageTime", data.PercentageTime + ""),
               new XAttribute("PercentageObjectives", data.PercentageObjectives + ""),
               new XAttribute("PercentageRetries", data.PercentageRetries + ""),
               new XAttribute("PercentageLevelType", data.PercentageLevelType + ""),
               new XAttribute("PercentageAverage", data.PercentageAverage + ""),
               new XAttribute("PercentageTotalLevelAvg", data.PercentageTotalLevelAvg + ""),
               new XAttribute("FreeCoins", data.FreeCoins + ""),
               new XAttribute("FreePowers", data.FreePowers + ""),
               new XAttribute("FreeRescue", data.FreeRescue + ""),
               new XAttribute("TotalAdSeen", data.TotalAdSeen + ""),
               new XAttribute("TrophyEnabled", data.TrophyEnabled + ""),
               new XAttribute("TrophyStatus", data.TrophyStatus + "")
               );
        // Same branch order as UpdateXmlData: the special-event match is tested before the
        // non-empty check, so a LevelType equal to _currentSpecialEvent never reaches the theme
        // document.
        if (LevelType == _currentSpecialEvent)
        {
            // Theme is added only for special-event and theme levels; the update lookups for those
            // documents depend on it.
            LevelElement.Add(new XAttribute("Theme", LevelType + ""));
            SpecialEvent_xdoc_levelData.Root.Add(LevelElement);
            if (doSaveXML)
                CommitSpecialEventLevelDataXML();
        }
        else if (LevelType != string.Empty)
        {
            // Theme levels get the same Theme attribute and go to Theme_xdoc_levelData.
            LevelElement.Add(new XAttribute("Theme", LevelType + ""));
            Theme_xdoc_levelData.Root.Add(LevelElement);
            if (doSaveXML)
                CommitThemeLevelDataXML();
        }
        else
        {
            // Main-document levels carry no Theme attribute and are matched on LevelNo alone.
            xdoc_levelData.Root.Add(LevelElement);
            if (doSaveXML)
             CommitLevelDataXML();
        }
       
    }

}
