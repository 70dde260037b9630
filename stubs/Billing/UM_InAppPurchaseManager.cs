// Stand-in for the Ultimate Mobile billing plugin's UM_InAppPurchaseManager and its Client: the store
// connects and lists the products the game registers in InAppProducts, but no purchase is ever paid:
// every purchase ends with isSuccess false, unless a test has called TestNextPurchaseSucceeds.
// Results come on a later frame, as the store's did.
using StandIns;
using System;
using System.Collections.Generic;

public static class UM_InAppPurchaseManager
{
	static bool nextPurchaseSucceeds;

	public static UM_InAppClient Client { get; } = new UM_InAppClient();

	public static List<UM_InAppProduct> InAppProducts { get; } = new List<UM_InAppProduct>();

	public static UM_InAppProduct GetProductById(string id)
	{
		return InAppProducts.Find(p => p.id == id);
	}

	/// <summary>Test hook (no plugin counterpart): the next purchase, and only that one, ends paid.
	/// Only tests call it.</summary>
	public static void TestNextPurchaseSucceeds()
	{
		nextPurchaseSucceeds = true;
	}

	internal static bool TakeTestPurchase()
	{
		bool paid = nextPurchaseSucceeds;
		nextPurchaseSucceeds = false;
		return paid;
	}
}

public class UM_InAppClient
{
	public event Action<UM_BillingConnectionResult> OnServiceConnected;
	public event Action<UM_PurchaseResult> OnPurchaseFinished;

	public bool IsConnected { get; private set; }

	internal UM_InAppClient()
	{
	}

	public void Connect()
	{
		SdkCallbacks.Post(() =>
		{
			IsConnected = true;
			if (OnServiceConnected != null)
				OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true, message = "Connected" });
		});
	}

	public void Purchase(string productId)
	{
		UM_PurchaseResult result = new UM_PurchaseResult { product = UM_InAppPurchaseManager.GetProductById(productId) };
		if (UM_InAppPurchaseManager.TakeTestPurchase())
		{
			result.isSuccess = true;
			result.TransactionId = "TEST-" + Guid.NewGuid().ToString("N");
		}
		SdkCallbacks.Post(() =>
		{
			if (OnPurchaseFinished != null)
				OnPurchaseFinished(result);
		});
	}
}
