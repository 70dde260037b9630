using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The theme sale offered during special events. Players who have not paid see the plain sale
/// products; paying players see the products one price step above their highest purchase
/// (4.99, 9.99, 19.99, 49.99). The sale is switched on by the server constant EnableThemeSale and
/// ends once a sale product has been bought.
/// </summary>
public class ThemeSaleMangaer : Singleton<ThemeSaleMangaer>
{
	public enum SaleStatus
	{
		Enable,
		Disable
	}

	public static event Action<SaleStatus> OnSaleStatusUpdate;

	/// <summary>How many times the sale screen has been shown this session.</summary>
	[HideInInspector]
	public int DisplaySessioncount;
	/// <summary>How many times a session may show the sale screen.</summary>
	public int TotalDisplaySessionCount = 3;

	[HideInInspector]
	public bool isPayingUser;
	/// <summary>The price step of the sale for a paying player, e.g. "9.99".</summary>
	[HideInInspector]
	public string HighestNextAmount = string.Empty;

	public int MaxSalePurchaseCount = 1;

	private float highestPurchasedPrice;

	private static readonly string[] PriceSteps = { "4.99", "9.99", "19.99", "49.99" };

	private const string SalePurchaseCountKey = "ThemeSalePurchaseCount";

	/// <summary>
	/// Works out the highest price the player has paid, from the local purchase records and the
	/// server purchase history, and from it the sale's price step.
	/// </summary>
	public void SetHighestPurchasedSkuPrice()
	{
		highestPurchasedPrice = 0f;
		if (UserProfile.instance != null && UserProfile.instance.xdoc_purchaseDetails != null)
		{
			foreach (XElement product in UserProfile.instance.xdoc_purchaseDetails.Root.Descendants("PurchasedProduct"))
			{
				XAttribute sku = product.Attribute("sku");
				if (sku != null)
				{
					UpdateHighestPrice(Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku.Value));
				}
			}
		}
		if (Singleton<DataBaseManager>.Instance != null)
		{
			foreach (string inAppType in Singleton<DataBaseManager>.Instance.lstUserInAppTypes)
			{
				UpdateHighestPrice(Singleton<InAppDataManager>.Instance.GetSkuDataForDescriptions(inAppType));
			}
		}

		isPayingUser = highestPurchasedPrice > 0f;
		HighestNextAmount = PriceSteps[PriceSteps.Length - 1];
		foreach (string step in PriceSteps)
		{
			if (step.TryParseFloat(0f) > highestPurchasedPrice)
			{
				HighestNextAmount = step;
				break;
			}
		}
	}

	void UpdateHighestPrice(SkuData skuData)
	{
		if (skuData != null)
		{
			highestPurchasedPrice = Mathf.Max(highestPurchasedPrice, skuData.baseprice.TryParseFloat(0f));
		}
	}

	/// <summary>
	/// The sale products the player is offered: a coin pack and a bundle.
	/// </summary>
	public List<SkuData> GetNextHighestSku()
	{
		int step = Array.IndexOf(PriceSteps, HighestNextAmount) + 1;
		string coins = isPayingUser ? "payingsalecoins" + step : "salecoins";
		string bundle = isPayingUser ? "payingsalebundle" + step : "salebundle";
		return Singleton<InAppDataManager>.Instance.InAppData.FindAll(f => f.sku.EndsWith("." + coins) || f.sku.EndsWith("." + bundle));
	}

	/// <summary>
	/// True when the server has switched the sale on, its products exist and no sale product has
	/// been bought yet.
	/// </summary>
	public bool CheckIfThemeSaleAvailable()
	{
		return PlayerPrefs.GetInt("EnableThemeSale", 0) == 1
			&& PlayerPrefs.GetInt(SalePurchaseCountKey, 0) < MaxSalePurchaseCount
			&& GetNextHighestSku().Count > 0;
	}

	/// <summary>
	/// Whether the sale screen shows the bundle (true) or the coin pack: the shows of a session
	/// alternate, starting with the bundle.
	/// </summary>
	public bool isDisplayResult()
	{
		return DisplaySessioncount % 2 == 1;
	}

	/// <summary>
	/// Counts a bought sale product; the sale ends when the allowed purchases are used.
	/// </summary>
	public void UpdateSalePurchaseCount()
	{
		PlayerPrefs.SetInt(SalePurchaseCountKey, PlayerPrefs.GetInt(SalePurchaseCountKey, 0) + 1);
		if (!CheckIfThemeSaleAvailable())
		{
			UpdateSaleStatus(SaleStatus.Disable);
		}
	}

	public void UpdateSaleStatus(SaleStatus status)
	{
		if (OnSaleStatusUpdate != null)
		{
			OnSaleStatusUpdate(status);
		}
	}
}
