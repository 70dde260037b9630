using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// Popup of the dynamic offer (OfferController): its bundle and/or coin pack with their prices.
/// A purchase closes it. On closing, the view, the click that opened it and any purchase are
/// recorded in the offer tables, and the visit in the shop details.
/// </summary>
public class OfferScreen : MonoBehaviour
{
	public Text txtHeader;
	public StoreSKU bundleButton;
	public StoreSKU coinsButton;

	[HideInInspector]
	public string lastScreen = string.Empty;

	[HideInInspector]
	public bool isPopupClicked;

	private DataBaseManager.PurchaseType purchaseType = DataBaseManager.PurchaseType.None;
	private string clickedInApp = string.Empty;
	private float spentTime = 0f;
	private bool didPurchase = false;
	private bool isPurchasing = false;

	void OnEnable()
	{
		Singleton<OfferController>.Instance.CurrentOfferShowCount++;
		Singleton<FlurryController>.Instance.LogFlurryScreen("Offer_Screen");
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
		// A start timestamp until OnDisable turns it into the seconds spent.
		spentTime = Time.realtimeSinceStartup;
	}

	void Start()
	{
		SetOfferData();
	}

	void OnDisable()
	{
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;

		spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
		if (Constants.AWSSync)
		{
			Singleton<DataBaseManager>.Instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Offer Popup");
			Singleton<DataBaseManager>.Instance.UpdateIndividualOfferTable(purchaseType, DataBaseManager.OfferPurchasedFrom.OfferPopup, isPopupClicked);
			Singleton<DataBaseManager>.Instance.UpdateAllUsersOfferTable(Singleton<OfferController>.Instance.GetOfferDynamoDbName(), purchaseType, DataBaseManager.OfferPurchasedFrom.OfferPopup, isPopupClicked);
		}
		if (didPurchase)
		{
			UserProfile.instance.ResetShopCountOnPurchase();
		}
	}

	/// <summary>
	/// With the "Both" type the first offer SKU is the bundle and the second the coin pack;
	/// "Bundle" offers only the bundle, any other type only the coin pack.
	/// </summary>
	void SetOfferData()
	{
		OfferController offer = Singleton<OfferController>.Instance;
		if (txtHeader != null)
		{
			if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
			{
				txtHeader.text = offer.GetOfferTitle();
			}
			else
			{
				txtHeader.text = Singleton<LocaleManager>.Instance.GetTextFromID("txtOfferTitle");
			}
		}

		string bundleSku = string.Empty;
		string coinsSku = string.Empty;
		if (offer.GetOfferType() == "Both")
		{
			bundleSku = offer.OfferInAppSkus[0];
			coinsSku = offer.OfferInAppSkus[1];
		}
		else if (offer.GetOfferType() == "Bundle")
		{
			bundleSku = offer.OfferInAppSkus[0];
		}
		else
		{
			coinsSku = offer.OfferInAppSkus[0];
		}
		SetButton(bundleButton, bundleSku);
		SetButton(coinsButton, coinsSku);
	}

	void SetButton(StoreSKU button, string sku)
	{
		SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
		if (skuData == null)
		{
			button.gameObject.SetActive(false);
			return;
		}
		button.sku = skuData.sku;
		button.isConsumable = skuData.isconsumable == 1;
		button.transform.Find("Text").GetComponent<Text>().text = skuData.price;
		button.gameObject.SetActive(true);
	}

	public void OnBuyButtonPressed(Transform clicked)
	{
		if (InputController.canInput)
		{
			// Input stays off until OnPurchase finds no connection or the purchase result arrives.
			Singleton<InputController>.Instance.DisableInput();
			Singleton<UIAudioController>.Instance.OnButtonTap(clicked, ButtonTypes.green_button_type_2, true);
			StartCoroutine("OnPurchase", clicked);
		}
	}

	IEnumerator OnPurchase(Transform btn)
	{
		yield return new WaitForSeconds(0.4f);
		if (!UserProfile.instance.isInternetAvailable())
		{
			Singleton<InputController>.Instance.EnableInput();
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
		}
		else
		{
			string sku = btn.GetComponent<StoreSKU>().sku;
			SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
			if (skuData != null)
			{
				clickedInApp = skuData.inappdescription;
				UserProfile.instance.FlurryForOfferPurchase(OfferDescription(skuData), false);
			}
			isPurchasing = true;
			Singleton<InAppDataManager>.Instance.PurchaseProduct(sku);
		}
	}

	/// <summary>"coins_4.99" or "bundle_4.99", the names the offer analytics use.</summary>
	string OfferDescription(SkuData skuData)
	{
		return (skuData.sku.Contains("bundle") ? "bundle_" : "coins_") + skuData.baseprice;
	}

	void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		isPurchasing = false;
		Singleton<InputController>.Instance.EnableInput();
		if (didSucceded)
		{
			didPurchase = true;
			purchaseType = ProductId.Contains("coins") ? DataBaseManager.PurchaseType.Coins : DataBaseManager.PurchaseType.Bundle;
			SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(ProductId);
			if (skuData != null)
			{
				UserProfile.instance.FlurryForOfferPurchase(OfferDescription(skuData), true);
			}
			if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == transform.name)
			{
				Singleton<StackManager>.Instance.OnBackButtonPressed(true);
			}
		}
		else if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == transform.name)
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_note", "txt_inapp_fail", false);
		}
	}

	/// <summary>
	/// The offer's time is over. During a purchase the screen waits for the purchase result.
	/// </summary>
	void OfferController_OnOfferCompleted()
	{
		if (!isPurchasing && Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == transform.name)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(1f);
			Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		}
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
			Invoke("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}
}
