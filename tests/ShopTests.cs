/*
 * Exercises the purchase paths through a simulated engine loop. Boot registers bare prefabs for
 * the screens a purchase can end on, then lays the loading scene until the main menu is up. Each
 * test then drives a coin-pack or power purchase and checks four things: the coin ledger, the
 * saved PurchaseDetails.xml records, the screen on top of StackManager's stack, and the Errors
 * collection. The helpers that open screens use StackManager.Instance, so they must run after
 * Boot.
 */
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>A screen prefab where StackManager loads it from (Resources), built inactive as a prefab is.</summary>
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<RectTransform>();
		return go;
	}

	static Transform Child(string name, Transform parent)
	{
		Transform child = new GameObject(name).transform;
		child.SetParent(parent);
		return child;
	}

	static void Register(GameObject prefab)
	{
		// Resources are keyed by the GameObject's name, so each name given to Prefab must be the
		// exact name the game asks for, such as "CommonPopup" or "PurchaseSuccess".
		EngineLoop.SetResource(prefab.name, prefab);
		prefab.SetActive(true);
	}

	/// <summary>Boots the game to its main menu with the screens the purchase shows laid as prefabs.</summary>
	void Boot()
	{
		GameObject popup = Prefab("CommonPopup");
		CommonPopup common = popup.AddComponent<CommonPopup>();
		// The bare popup has no children, so the two Text fields it uses are created and wired by
		// hand.
		common.txtTitle = Child("Title", popup.transform).gameObject.AddComponent<Text>();
		common.txtContent = Child("Content", popup.transform).gameObject.AddComponent<Text>();
		Register(popup);
		GameObject success = Prefab("PurchaseSuccess");
		success.AddComponent<PurchaseSuccess>();
		Register(success);

		// Ten simulated seconds let the loading scene finish and reach the main menu before any
		// test step runs.
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(10);
	}

	/// <summary>Opens the coin shop (one row of packs) with the device online and taps the row's buy button.</summary>
	void BuyFirstPackInCoinShop()
	{
		GameObject prefab = Prefab("ShopScreen_Coin_0");
		NewShopScreen shop = prefab.AddComponent<NewShopScreen>();
		shop.visibleRect = prefab.GetComponent<RectTransform>();
		Transform row = Child("Row", prefab.transform);
		// Builds Row/Button/btn-buy with a Text child, which is the path that the Find call in the
		// tap below looks up.
		Transform buy = Child("btn-buy", Child("Button", row));
		buy.gameObject.AddComponent<Button>();
		buy.gameObject.AddComponent<StoreSKU>();
		Child("Text", buy).gameObject.AddComponent<Text>();
		Child("Text", Child("Text", row)).gameObject.AddComponent<Text>();
		// The single row becomes index 0 of lstShopTransforms, the one the tap below reads.
		shop.lstShopTransforms.Add(row);
		Register(prefab);

		// The device is set online before the shop opens.
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		StackManager.Instance.OpenCoinShopScreen("EpisodeScreen");
		EngineLoop.RunSeconds(1);
		// The component is read again from the top of the stack, so the tap goes to the screen
		// StackManager actually opened.
		shop = StackManager.Instance.PeekScreen().GetComponent<NewShopScreen>();
		shop.OnPurchaseButtonPressed(shop.lstShopTransforms[0].Find("Button/btn-buy").GetComponent<Button>());
		EngineLoop.RunSeconds(2);
	}

	static int SavedPurchaseCount()
	{
		// Counts the PurchasedProduct elements under the root of the persisted
		// PurchaseDetails.xml, so the count is zero when nothing was recorded.
		return XMLParser.ParseXML("PurchaseDetails.xml", XMLParser.FileLocation.PersistantResource, true).Root.Elements("PurchasedProduct").Count();
	}

	[Fact]
	public void ACoinPackTheStoreLeavesUnpaidAddsNoCoins()
	{
		Boot();
		int coins = UserProfile.CoinBalance;

		// Nothing arms TestNextPurchaseSucceeds here, so the store leaves the purchase unpaid and
		// a CommonPopup is expected on top.
		BuyFirstPackInCoinShop();

		Assert.Equal(coins, UserProfile.CoinBalance);
		Assert.Equal(0, UserProfile.GetPurchasedCoin());
		Assert.Equal(0, SavedPurchaseCount());
		Assert.Equal("CommonPopup", StackManager.Instance.PeekScreen().name);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ACoinPackTheStoreReportsPaidCreditsItsCoinsAndIsRecorded()
	{
		Boot();
		int coins = UserProfile.CoinBalance;
		// The test expects the coin shop's first row to sell InAppData[0], and takes its "coins"
		// reward as the amount to credit.
		int packCoins = InAppDataManager.Instance.InAppData[0].purchaserewardsdata.Find(r => r.rewardtype == "coins").rewardvalue;

		// This arms only the next purchase, so it must come before the tap.
		UM_InAppPurchaseManager.TestNextPurchaseSucceeds();
		BuyFirstPackInCoinShop();

		// For example, a balance of 10 and a 50-coin pack must give 60, with 50 also counted as
		// purchased coin.
		Assert.Equal(coins + packCoins, UserProfile.CoinBalance);
		Assert.Equal(packCoins, UserProfile.GetPurchasedCoin());
		Assert.Equal(1, SavedPurchaseCount());
		Assert.Equal("PurchaseSuccess", StackManager.Instance.PeekScreen().name);
		// A paying player's theme sale moves to the price step above the pack's.
		Assert.True(ThemeSaleMangaer.Instance.isPayingUser);
		Assert.Equal("4.99", ThemeSaleMangaer.Instance.HighestNextAmount);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	/// <summary>Opens the power pack popup for power 8 (3 for 25 coins), as the coin shop reopens it, and taps Buy.</summary>
	void BuyPowerEight()
	{
		GameObject prefab = Prefab("PowerPurchase");
		PowerPurchase popup = prefab.AddComponent<PowerPurchase>();
		popup.PowerContainer = Child("PowerContainer", prefab.transform);
		// The content child for power 8 starts hidden, as it is in the prefab.
		Child("Content_08", popup.PowerContainer).gameObject.SetActive(false);
		popup.Title = Child("Title", prefab.transform).gameObject.AddComponent<Text>();
		Child("btn-buy", prefab.transform).gameObject.AddComponent<Button>();
		Register(prefab);

		popup = StackManager.Instance.SpawnUIScreen("PowerPurchase", false, 0.5f, true).GetComponent<PowerPurchase>();
		// Power_Id is set on the spawned popup before RunSeconds lets it run any frames.
		popup.Power_Id = 8;
		EngineLoop.RunSeconds(1);
		popup.OnBuyButtonClick(popup.transform.Find("btn-buy").GetComponent<Button>());
		EngineLoop.RunSeconds(1);
	}

	[Fact]
	public void BuyingAPowerWithCoinsDeductsThePriceAndAddsThePower()
	{
		Boot();
		// 30 free coins against a price of 25 for the pack leaves 30 − 25 = 5.
		UserProfile.AddCoins(30, true, "Free");
		int powers = UserProfile.instance.GetPowerCount(8);

		BuyPowerEight();

		Assert.Equal(5, UserProfile.CoinBalance);
		Assert.Equal(powers + 3, UserProfile.instance.GetPowerCount(8));
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void APowerCostingMoreThanTheCoinsBuysNothingAndOpensTheCoinShop()
	{
		Boot();
		// 20 coins is below the price of 25, so nothing is deducted and the coin shop opens
		// instead.
		UserProfile.AddCoins(20, true, "Free");
		int powers = UserProfile.instance.GetPowerCount(8);

		BuyPowerEight();

		Assert.Equal(20, UserProfile.CoinBalance);
		Assert.Equal(powers, UserProfile.instance.GetPowerCount(8));
		Assert.Equal("ShopScreen", StackManager.Instance.PeekScreen().name);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	static int Saved(string element)
	{
		// Reads the integer "value" attribute of a named child of UserData.xml's root; int.Parse
		// throws if that attribute is absent.
		return int.Parse(XMLParser.ParseXML("UserData.xml", XMLParser.FileLocation.PersistantResource, true).Root.Element(element).Attribute("value").Value);
	}

	[Fact]
	public void TheCoinLedgerKeepsTheBalanceEqualToFreePlusPurchasedLessSpent()
	{
		Boot();

		UserProfile.AddCoins(100, true, "Free");
		// Called without the extra arguments, the 50 coins are counted as purchased, as the
		// PurchasedCoin assertion below expects.
		UserProfile.AddCoins(50);
		Assert.True(UserProfile.DeductCoins(30));
		// 500 exceeds the 120 held, so the deduction is refused and the ledger stays at 100 + 50 −
		// 30 = 120.
		Assert.False(UserProfile.DeductCoins(500));

		Assert.Equal(120, Saved("Coin"));
		Assert.Equal(100, Saved("FreeCoin"));
		Assert.Equal(50, Saved("PurchasedCoin"));
		Assert.Equal(30, Saved("SpentCoin"));
		Assert.Equal(120, UserProfile.CoinBalance);
	}

	[Fact]
	public void AServerOfferGivesItsCoinPackTheCoinsDiscountAndItsBundleTheBundleDiscount()
	{
		// An adult age and online reachability are set before Boot, because the offer depends on
		// server sync.
		PlayerPrefs.SetInt("userage", 20);
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Boot();
		SkuData coins = InAppDataManager.Instance.InAppData.Find(f => f.sku.EndsWith(".spuseroffercoins1"));
		SkuData bundle = InAppDataManager.Instance.InAppData.Find(f => f.sku.EndsWith(".spuserofferbundle1"));
		// A single offer row (id 5) carries both SKUs, joined by a comma. Each SKU must then get
		// its own discount: CoinsDiscountValue for the coin pack and DiscountValue for the bundle.
		DataBaseManager.Instance.Context.SaveAsync(new DynamicOfferDetails { OfferId = 5, Sku = coins.sku + "," + bundle.sku,
			DiscountValue = 60, CoinsDiscountValue = 30, Coins = 100 }, r => { });

		DataBaseManager.Instance.SetUserOfferId(5);
		EngineLoop.RunSeconds(1);

		Assert.Equal(30, coins.discount);
		Assert.Equal("100", coins.rewardtext);
		Assert.Equal(60, bundle.discount);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}
}
