using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// In-app purchases over the store plugin (UM_InAppPurchaseManager). Holds the game's product
/// list (InAppData), registers it with the store, buys a product, and rewards it only when the
/// store reports the purchase paid: the reward goes through UserProfile.UpdateInappInAWS, which
/// raises OnPurchaseCompleted with success. A purchase the store does not report paid raises
/// OnPurchaseCompleted with failure and rewards nothing.
/// </summary>
public class InAppDataManager : Singleton<InAppDataManager>
{
	/// <summary>Raised with the product id and whether the purchase was paid and rewarded.</summary>
	public static event Action<string, bool> OnPurchaseCompleted;

	/// <summary>
	/// The game's products. The first entries are the coin packs of the coin shop, in the order
	/// of its rows. Prices are the store's display text once the store has connected.
	/// </summary>
	public List<SkuData> InAppData = new List<SkuData>();

	[HideInInspector]
	public string CurrancyCode = "USD";
	[HideInInspector]
	public string OrderReceiptId = string.Empty;
	[HideInInspector]
	public string PurchaseToken = string.Empty;
	[HideInInspector]
	public string PurchaseReceipt = string.Empty;
	[HideInInspector]
	public string Signature = string.Empty;
	[HideInInspector]
	public bool isVerifiedInApp;
	/// <summary>Set while a purchase the store delivers without a request of this session (an
	/// earlier, unfinished one) is rewarded, so no success popup is shown for it.</summary>
	[HideInInspector]
	public bool CalledFromAwake;
	/// <summary>The number of products the store listed; 0 or less until it has connected.</summary>
	[HideInInspector]
	public int ProductListReceived;

	private const string SkuPrefix = "com.lannolin.tap.blast.";
	private const string PendingOrderKey = "PendingPurchaseOrderId";

	private bool isPurchaseRequested;

	protected override void Awake()
	{
		base.Awake();
		if (InAppData.Count == 0)
		{
			FillProductList();
		}
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnServiceConnected;
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinished;
	}

	void Start()
	{
		InitInAppProducts();
	}

	void OnDestroy()
	{
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnServiceConnected;
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinished;
	}

	#region Products

	/// <summary>
	/// The product list the game sells, with its USD prices and rewards. Offer products get their
	/// rewards and discount from the server offer (DataBaseManager.GetUserOfferData).
	/// </summary>
	void FillProductList()
	{
		// Coin packs, in the order of the coin shop's rows.
		AddProduct("coins1", "0.99", "Stack Of Coins", 0, Coins(20));
		AddProduct("coins2", "4.99", "Bag Of Coins", 0, Coins(120));
		AddProduct("coins3", "9.99", "Piles Of Coins", 0, Coins(260));
		AddProduct("coins4", "19.99", "Chest Of Coins", 0, Coins(560));
		AddProduct("coins5", "49.99", "Vault Of Coins", 0, Coins(1500));
		AddProduct("coins6", "99.99", "Ultimate Coins Pack", 0, Coins(3200));

		// Startup offer (StartupScreen).
		AddProduct("startupoffercoins1", "1.99", "Startup Offer Coins 1", 50, Coins(100));
		AddProduct("startupoffercoins2", "0.99", "Startup Offer Coins 2", 50, Coins(45));
		AddProduct("startupofferbundl1", "0.99", "Starter Pack", 70, Bundle(20, 1, 1));

		// Dynamic offer products (OfferController); the server offer replaces their rewards.
		AddProduct("spuseroffercoins1", "1.99", "Coins Offer 1.99", 50, Coins(90));
		AddProduct("spuseroffercoins2", "4.99", "Coins Offer 4.99", 50, Coins(240));
		AddProduct("spuseroffercoins3", "9.99", "Coins Offer 9.99", 50, Coins(520));
		AddProduct("spuserofferbundle1", "1.99", "Bundle Offer 1.99", 50, Bundle(40, 1, 2));
		AddProduct("spuserofferbundle2", "4.99", "Bundle Offer 4.99", 50, Bundle(100, 3, 6));
		AddProduct("spuserofferbundle3", "9.99", "Bundle Offer 9.99", 50, Bundle(220, 5, 12));

		// Theme sale: one coin pack and one bundle for players who have not paid yet, and one of
		// each per price step for paying players (ThemeSaleMangaer.GetNextHighestSku).
		AddProduct("salecoins", "1.99", "Sale Coins", 40, Coins(80));
		AddProduct("salebundle", "1.99", "Sale Bundle", 40, Bundle(40, 1, 2));
		AddProduct("payingsalecoins1", "4.99", "Sale Coins 4.99", 40, Coins(200));
		AddProduct("payingsalecoins2", "9.99", "Sale Coins 9.99", 40, Coins(420));
		AddProduct("payingsalecoins3", "19.99", "Sale Coins 19.99", 40, Coins(900));
		AddProduct("payingsalecoins4", "49.99", "Sale Coins 49.99", 40, Coins(2400));
		AddProduct("payingsalebundle1", "4.99", "Sale Bundle 4.99", 40, Bundle(100, 3, 6));
		AddProduct("payingsalebundle2", "9.99", "Sale Bundle 9.99", 40, Bundle(220, 5, 12));
		AddProduct("payingsalebundle3", "19.99", "Sale Bundle 19.99", 40, Bundle(450, 10, 24));
		AddProduct("payingsalebundle4", "49.99", "Sale Bundle 49.99", 40, Bundle(1200, 25, 48));

		// Super sale (SuperSale): 80 coins, at 2.99 without and 0.99 with the special offer.
		AddProductWithId("com.icecream.match.3.puzzle.specialoffer01", "2.99", "Special Offer 2.99", 40, Coins(80));
		AddProductWithId("com.icecream.match.3.puzzle.specialoffer02", "0.99", "Special Offer 0.99", 80, Coins(80));
	}

	void AddProduct(string name, string baseprice, string description, int discount, List<PurchaseRewards> rewards)
	{
		AddProductWithId(SkuPrefix + name, baseprice, description, discount, rewards);
	}

	void AddProductWithId(string sku, string baseprice, string description, int discount, List<PurchaseRewards> rewards)
	{
		SkuData data = new SkuData
		{
			sku = sku,
			baseprice = baseprice,
			price = "$" + baseprice,
			currencycode = "USD",
			priceamountmicros = (long)Math.Round(baseprice.TryParseFloat(0f) * 1000000.0),
			inappdescription = description,
			rewardtext = rewards.Find(f => f.rewardtype == "coins").rewardvalue.ToString(),
			isconsumable = 1,
			discount = discount,
			purchaserewardsdata = rewards
		};
		data.actualprice = RemoveCurrenncySymbol(data.price, discount.ToString());
		InAppData.Add(data);
	}

	static List<PurchaseRewards> Coins(int coins)
	{
		return new List<PurchaseRewards> { new PurchaseRewards("coins", coins) };
	}

	/// <summary>
	/// Coins, each of the eight powers, and hours of infinite lives.
	/// </summary>
	static List<PurchaseRewards> Bundle(int coins, int eachPower, int infiniteLifeHours)
	{
		List<PurchaseRewards> rewards = Coins(coins);
		for (int power = 1; power <= 8; power++)
		{
			rewards.Add(new PurchaseRewards("power-" + power, eachPower));
		}
		rewards.Add(new PurchaseRewards("power-20", infiniteLifeHours));
		return rewards;
	}

	public SkuData GetSkuDataForKey(string sku)
	{
		return InAppData.Find(f => f.sku == sku);
	}

	public SkuData GetSkuDataForDescriptions(string id)
	{
		return InAppData.Find(f => f.inappdescription == id);
	}

	#endregion

	#region Store

	/// <summary>
	/// Registers the products with the store and connects; the prices are taken from the store's
	/// list when it answers.
	/// </summary>
	public void InitInAppProducts()
	{
		foreach (SkuData data in InAppData)
		{
			if (UM_InAppPurchaseManager.GetProductById(data.sku) == null)
			{
				UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct
				{
					id = data.sku,
					AndroidId = data.sku,
					IOSId = data.sku,
					IsConsumable = data.isconsumable == 1,
					LocalizedPrice = data.price
				});
			}
		}
		UM_InAppPurchaseManager.Client.Connect();
	}

	void OnServiceConnected(UM_BillingConnectionResult result)
	{
		if (result.isSuccess)
		{
			foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
			{
				SkuData data = GetSkuDataForKey(product.id);
				if (data != null && !string.IsNullOrEmpty(product.LocalizedPrice))
				{
					data.price = product.LocalizedPrice;
				}
			}
			ProductListReceived = UM_InAppPurchaseManager.InAppProducts.Count;
		}
		else
		{
			ProductListReceived = 0;
			Debug.Log("InApp: store not connected: " + result.message);
		}
	}

	/// <summary>
	/// Asks the store to buy the product. The answer comes later through OnPurchaseFinished; when
	/// the store is not connected the purchase fails at once.
	/// </summary>
	public void PurchaseProduct(string sku)
	{
		if (ProductListReceived <= 0 || !UM_InAppPurchaseManager.Client.IsConnected)
		{
			InitInAppProducts();
			CallPurchaseFailedEvent(sku);
			return;
		}
		isPurchaseRequested = true;
		UM_InAppPurchaseManager.Client.Purchase(sku);
	}

	void OnPurchaseFinished(UM_PurchaseResult result)
	{
		string sku = result.product != null ? result.product.id : string.Empty;
		CalledFromAwake = !isPurchaseRequested;
		isPurchaseRequested = false;

		SkuData skuData = GetSkuDataForKey(sku);
		if (!result.isSuccess || skuData == null)
		{
			CalledFromAwake = false;
			CallPurchaseFailedEvent(sku);
			return;
		}

		// Paid: the order is kept for the purchase records, then the product is rewarded.
		OrderReceiptId = result.TransactionId ?? string.Empty;
		PurchaseToken = OrderReceiptId;
		PurchaseReceipt = OrderReceiptId;
		Signature = string.Empty;
		ReVerifyInAppPurchase();
		PlayerPrefs.SetString("ProductId", sku);
		PlayerPrefs.SetString(PendingOrderKey, OrderReceiptId);

		UserProfile.instance.UpdateInappInAWS(skuData, CalledFromAwake);
		SendPurchaseRecord();
	}

	/// <summary>
	/// Checks the current order's receipt again: an order of the Google Play store carries a
	/// "GPA." order id; a missing or other order id is not verified.
	/// </summary>
	public void ReVerifyInAppPurchase()
	{
		isVerifiedInApp = !string.IsNullOrEmpty(OrderReceiptId) && OrderReceiptId.StartsWith("GPA.");
	}

	/// <summary>
	/// Writes the purchase record of the last paid order to the server; until that succeeds the
	/// order stays pending, and CompletePendingTransaction sends it again after the next sync.
	/// </summary>
	void SendPurchaseRecord()
	{
		if (Constants.AWSSync)
		{
			Singleton<DataBaseManager>.Instance.UpdateUserPurchaseData((status) =>
			{
				if (status == DataBaseManager.RequestStatus.Success)
				{
					PlayerPrefs.DeleteKey(PendingOrderKey);
				}
			});
		}
	}

	/// <summary>
	/// Called once the profile has synced: sends the record of a paid order whose record has not
	/// reached the server yet.
	/// </summary>
	public void CompletePendingTransaction()
	{
		string pendingOrder = PlayerPrefs.GetString(PendingOrderKey, string.Empty);
		if (!string.IsNullOrEmpty(pendingOrder))
		{
			OrderReceiptId = pendingOrder;
			SendPurchaseRecord();
		}
	}

	/// <summary>
	/// Tells the screens that the product has been bought and rewarded.
	/// </summary>
	public void CallPurchaseCompleteEvent(string sku)
	{
		if (OnPurchaseCompleted != null)
		{
			OnPurchaseCompleted(sku, true);
		}
	}

	void CallPurchaseFailedEvent(string sku)
	{
		if (OnPurchaseCompleted != null)
		{
			OnPurchaseCompleted(sku, false);
		}
	}

	#endregion

	#region Prices

	/// <summary>
	/// The price before the discount, with the price's currency symbol: "$0.99" at 50% gives
	/// "$1.98".
	/// </summary>
	public string GetActualPriceFromDiscount(string price, string discount)
	{
		string symbol = new string(price.Where(c => !char.IsDigit(c) && c != '.' && c != ',' && !char.IsWhiteSpace(c)).ToArray());
		return symbol + RemoveCurrenncySymbol(price, discount);
	}

	/// <summary>
	/// The price before the discount as a plain number, without the currency symbol: "$0.99" at
	/// 50% gives "1.98". A discount of 0 gives the price itself.
	/// </summary>
	public string RemoveCurrenncySymbol(string price, string discount)
	{
		string number = new string(price.Where(c => char.IsDigit(c) || c == '.' || c == ',').ToArray()).Replace(',', '.');
		float value = number.TryParseFloat(0f);
		float percent = discount.TryParseFloat(0f);
		if (percent > 0f && percent < 100f)
		{
			value = value * 100f / (100f - percent);
		}
		return value.ToString("0.00", CultureInfo.InvariantCulture);
	}

	#endregion
}
