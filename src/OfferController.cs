using System;
using UnityEngine;

/// <summary>
/// Holds the server-driven limited-time offer that DataBaseManager fills from the offer tables,
/// and tells the screens when its countdown and the offer itself start and end. The countdown
/// runs before the offer opens; the offer then runs for OfferHours.
/// </summary>
public class OfferController : Singleton<OfferController>
{
	public static event Action OnOfferStarted;
	public static event Action OnOfferCompleted;
	public static event Action OnOfferCountDownStarted;
	public static event Action OnOfferCountDownCompleted;

	[HideInInspector]
	public bool isOfferAvailable;
	[HideInInspector]
	public bool isOfferCountDownStarted;
	[HideInInspector]
	public bool OfferCountdownCompleted;

	[HideInInspector]
	public string OfferTitle = string.Empty;
	[HideInInspector]
	public string OfferDynamoDBName = string.Empty;
	/// <summary>"Both" (bundle and coins), "Bundle", or any other value for coins only.</summary>
	[HideInInspector]
	public string OfferPurchaseType = string.Empty;
	/// <summary>The time the offer opens, as DateTime text.</summary>
	[HideInInspector]
	public string OfferStartDate = string.Empty;
	[HideInInspector]
	public float OfferHours;
	/// <summary>The offer's SKUs; with "Both", [0] is the bundle and [1] the coin pack.</summary>
	[HideInInspector]
	public string[] OfferInAppSkus = new string[0];
	[HideInInspector]
	public int OfferDiscount;
	[HideInInspector]
	public int CoinsOfferDiscount;

	[HideInInspector]
	public int CurrentPurchaseCount;
	public int MaxOfferPurchaseCount = 1;
	[HideInInspector]
	public int CurrentOfferShowCount;
	public int MaxOfferPopupShowCount = 3;

	public string GetOfferTitle()
	{
		return OfferTitle;
	}

	public string GetOfferDynamoDbName()
	{
		return OfferDynamoDBName;
	}

	public string GetOfferType()
	{
		return OfferPurchaseType;
	}

	/// <summary>
	/// Counts a purchase of an offer SKU. Once the allowed purchases are used the offer popup is
	/// no longer shown, and the next offer load does not reopen the offer.
	/// </summary>
	public void UpdateOfferPurchaseCount()
	{
		CurrentPurchaseCount++;
	}

	public void CallOfferStartedEvent()
	{
		isOfferAvailable = true;
		if (OnOfferStarted != null)
		{
			OnOfferStarted();
		}
	}

	public void CallOfferCompletedEvent()
	{
		isOfferAvailable = false;
		if (OnOfferCompleted != null)
		{
			OnOfferCompleted();
		}
	}

	public void CallOfferCountDownStartedEvent()
	{
		isOfferCountDownStarted = true;
		OfferCountdownCompleted = false;
		if (OnOfferCountDownStarted != null)
		{
			OnOfferCountDownStarted();
		}
	}

	public void CallOfferCountDownCompletedEvent()
	{
		isOfferCountDownStarted = false;
		OfferCountdownCompleted = true;
		if (OnOfferCountDownCompleted != null)
		{
			OnOfferCountDownCompleted();
		}
	}
}
