/*
 * Runs the in-app coin shop screen: it fills coin packs and any active coin or bundle offer from
 * the in-app catalogue, starts purchases, and reacts to their results. Enabling the screen
 * subscribes to purchase and offer events and records where the shop was opened from
 * (ShopScreen.lastScreen). Disabling it unsubscribes, reopens or spawns the follow-up screen for
 * that source, and reports time spent and purchases to the database manager. A scroll callback and
 * an orientation callback share a cropped check rectangle that switches a shine child on each
 * tracked item while it overlaps that area.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using TMPro;
using System.Globalization;

/// <summary>
/// Purchases finish asynchronously, so state set when a button is pressed (clickedInApp, offer
/// descriptions) is read again when InAppDataManager raises OnPurchaseCompleted and when the screen
/// is disabled.
/// </summary>
public class NewShopScreen : MonoBehaviour {

	/// <summary>
	/// Paired by index with InAppDataManager.InAppData in SetShopData, so the catalogue must hold
	/// at least as many entries as this list.
	/// </summary>
	public List<Transform> lstShopTransforms = new List<Transform>();
	public Transform ShopContentRoot;
	public Transform LoadingScreen;
	public Transform OfferTitlePanel;

	/// <summary>
	/// Semicolon-joined inappdescription of every product tapped during this visit, e.g. "A" then
	/// "A;B", sent with the shop details on disable.
	/// </summary>
	private string clickedInApp = string.Empty;
	public List<RectTransform> lstBundlePowers = new List<RectTransform>();
	

	/// <summary>
	/// Holds the enable timestamp until OnDisable turns it into the elapsed seconds.
	/// </summary>
	float spentTime = 0;
	float pauseStartTime = 0;
	bool didPurchase = false;
	/// <summary>
	/// Holds the enum's default until a successful purchase sets it through
	/// CheckInAppPurchaseStatus.
	/// </summary>
	DataBaseManager.PurchaseType purchaseType;
	[Header("Halloween Sale")]
	
	[SerializeField]
	public List<RectTransform> rectToCheck = new List<RectTransform>();

	public RectTransform visibleRect;
	/// <summary>
	/// Overlap area for the shine check, rebuilt from ymin_origin/ymax_origin on each orientation
	/// change.
	/// </summary>
	Rect checoutRect;
	float ymin_origin;
	float ymax_origin;

	string offerDescreptionBundle = string.Empty;
	string offerDescreptionCoins = string.Empty;
	#region CallBack Methods
	/// <summary>
	/// Input is disabled for the same half second as the Invoke delay, so a second tap cannot
	/// schedule another close.
	/// </summary>
	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton.transform, ButtonTypes.close_button, true);
			Invoke("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}
	#endregion
	
	#region LifeCycle methods
	/// <summary>
	/// Handlers added here are removed in OnDisable, so re-enabling the screen never stacks
	/// duplicate subscriptions.
	/// </summary>
	void OnEnable()
	{
		if (Singleton<InAppDataManager>.Instance.ProductListReceived <= 0)
		{
			Singleton<InAppDataManager>.Instance.InitInAppProducts();
		}
		OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		SetShopData();
		Invoke("AfterSpawnShopscreen", 1f);
		UserProfile.instance.UpdateShopOpenCount();
		// Life, rescue and power-purchase sources set the NotEnoughConditionTriggerd preference;
		// EpisodeScreen and any other source leave it unchanged.
		switch (ShopScreen.lastScreen)
		{
			case "LifeScreen":
				PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
				break;
			case "Rescue":
			case "Rescue-Ad":
				PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
				break;
			case "powerPurchase1":
			case "powerPurchase2":
			case "powerPurchase3":
			case "powerPurchase4":
			case "powerPurchase5":
			case "powerPurchase6":
			case "powerPurchase7":
			case "powerPurchase8":
			case "powerPurchase9":
			case "powerPurchase10":
				PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
				break;
			case "EpisodeScreen":
				break;
		}
		spentTime = Time.realtimeSinceStartup;
	}

	void DisplaySalePopup()
	{
		if (Singleton<ThemeSaleMangaer>.Instance.CheckIfThemeSaleAvailable() && Singleton<ThemeSaleMangaer>.Instance.DisplaySessioncount < Singleton<ThemeSaleMangaer>.Instance.TotalDisplaySessionCount)
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("ThemeSale_Single", false, true);
		}
	}

	/// <summary>
	/// A completed offer closes the shop, with input blocked for a second so no button fires while
	/// the screen is leaving.
	/// </summary>
	void OfferController_OnOfferCompleted()
	{
		Singleton<InputController>.Instance.DisableInputForDelay(1f);
		OnClose();
	}

	/// <summary>
	/// Pauses gameplay while the shop is shown, then stores the untouched vertical bounds of
	/// visibleRect so orientation changes can always crop from the original values.
	/// </summary>
	void Start()
	{
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = true;
		}
		checoutRect = visibleRect.rect;
		ymin_origin = checoutRect.yMin;
		ymax_origin = checoutRect.yMax;

		Invoke("OnChangeOrientation", 0.2f);
	}

	/// <summary>
	/// The scroll position argument is ignored; each tracked rect is compared in visibleRect's
	/// space against checoutRect, and its shine child is active only while they overlap.
	/// </summary>
	public void OnScrollvalueChange(Vector2 pos)
	{
		rectToCheck.ForEach(o =>
		{
			if (o.RectRelativeTo(visibleRect).Overlaps(checoutRect))
			{
				o.transform.Find("coin_shine_halloween_sale").gameObject.SetActive(true);
			}
			else
			{
				o.transform.Find("coin_shine_halloween_sale").gameObject.SetActive(false);
			}

		});
	}

	/// <summary>
	/// Runs one second after enabling; for the life source it reports the screen status, and
	/// clearing lastScreen means later reads no longer see "LifeScreen".
	/// </summary>
	void AfterSpawnShopscreen()
	{
		if (ShopScreen.lastScreen == "LifeScreen")
		{
			Singleton<StackManager>.Instance.invokeScreenStatusMethod(true, transform.name);
			ShopScreen.lastScreen = string.Empty;
		}
	}

	/// <summary>
	/// The lastScreen value picks the return path: rescue sources reopen the rescue screen, the old
	/// coin shop is reopened, and power sources spawn a power purchase popup.
	/// </summary>
	void OnDisable()
	{
		string rewardScreen = string.Empty;
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;
		if (ShopScreen.lastScreen == "Rescue")
		{
			rewardScreen = "Rescue";
			GamePlayUI.instance.OpenRescueScreen();
		}
		else if (ShopScreen.lastScreen == "Rescue-Ad")
		{
			rewardScreen = "Rescue-Ad";
			GamePlayUI.instance.OpenRescueScreen();
		}
		else if (ShopScreen.lastScreen == "ShopScreen_Coin_Old")
		{
			Singleton<StackManager>.Instance.OpenCoinShopScreen_old("ShopScreen");
		}
		else if (ShopScreen.lastScreen.Contains("powerPurchase"))
		{
			int powerid = 0;
			switch (ShopScreen.lastScreen)
			{
				case "powerPurchase1":
					rewardScreen = "Sugar Surge";
					powerid = 1;
					break;
				case "powerPurchase2":
					rewardScreen = "Scoop Power";
					powerid = 2;
					break;
				case "powerPurchase3":
					rewardScreen = "Swap Power";
					powerid = 3;
					break;
				case "powerPurchase4":
					rewardScreen = "Glacier Maker";
					powerid = 4;
					break;

				case "powerPurchase5":
					rewardScreen = "Rocket Power";
					powerid = 5;
					break;
				case "powerPurchase6":
					rewardScreen = "Plus Power";
					powerid = 6;
					break;
				case "powerPurchase7":
					rewardScreen = "Rainbow";
					powerid = 7;
					break;
				case "powerPurchase8":
					rewardScreen = "Bomb + Plus";
					powerid = 8;
					break;
				case "powerPurchase9":
					rewardScreen = "Rocket Pop";
					powerid = 9;
					break;
				case "powerPurchase10":
					rewardScreen = "Bomb + Stripe";
					powerid = 10;
					break;
			}
			if (powerid != 0)
			{
				// A bundle bought during this visit sets HasPurchasedPowerBundle; the popup is
				// then skipped once and the flag is reset so it affects only this close.
				var shouldSpawn = true;
				if(UserProfile.instance.HasPurchasedPowerBundle)
				{
					shouldSpawn = false;
					UserProfile.instance.HasPurchasedPowerBundle = false;
				}
				// Ids 7 to 10 use the PowerPurchase popup, pushed to z -1300; ids 1 to 6 use
				// PowerPurchase_Gameplay.
				if (powerid > 6)
				{
					if (shouldSpawn)
					{
						var obj = Singleton<StackManager>.Instance.SpawnUIScreen("PowerPurchase", false, 0.5f, true);
						if (obj != null)
						{
							obj.GetComponent<PowerPurchase>().Power_Id = powerid;
							obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(obj.GetComponent<RectTransform>().anchoredPosition3D.x, obj.GetComponent<RectTransform>().anchoredPosition3D.y, -1300);
						}
					}
				}
				else
				{
					if (shouldSpawn)
					{
						var obj1 = Singleton<StackManager>.Instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f, true);
						if (obj1 != null)
						{
							obj1.GetComponent<PowerPurchase_Gameplay>().Power_Id = powerid;
						}
					}
				}
			}
		}
		else if (ShopScreen.lastScreen == "EpisodeScreen")
		{
			rewardScreen = "Episode";
		}
		else if (ShopScreen.lastScreen == "LifeScreen")
		{
			rewardScreen = "Life";
		}
		else
			rewardScreen = ShopScreen.lastScreen;
		// Unpauses only during gameplay, which pairs with the pause set in Start.
		if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
		{
			GamePlayUI.instance.isGamePaused = false;
		}

		// Elapsed time is rounded up, e.g. enabled at 10.2 and closed at 25.7 gives ceil(15.5) =
		// 16 seconds; a negative result is replaced by a random whole number from 3 to 6.
		spentTime = Mathf.Ceil((Time.realtimeSinceStartup - spentTime));
		if (spentTime < 0)
		{
			spentTime = UnityEngine.Random.Range(3, 7);
		}
		if (Constants.AWSSync)
		{
			Singleton<DataBaseManager>.Instance.InsertUserShopDetails(rewardScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Coins Shop With Offers");
			// Offer tables are updated here only when the last successful purchase was coins.
			if (purchaseType == DataBaseManager.PurchaseType.Coins)
			{
				Singleton<DataBaseManager>.Instance.UpdateIndividualOfferTable(purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
				Singleton<DataBaseManager>.Instance.UpdateAllUsersOfferTable(Singleton<OfferController>.Instance.GetOfferDynamoDbName(), purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
			}
		}

		if (didPurchase)
		{
			UserProfile.instance.ResetShopCountOnPurchase();
		}
		// Cleared last so the next opening starts without a stale source.
		ShopScreen.lastScreen = string.Empty;
	}

	void ShowLoading()
	{
		if (LoadingScreen != null)
		{
			LoadingScreen.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Stores the rounded-up time when focus is lost; on return the pause length is added to the
	/// start timestamp, so time spent away is left out of the duration.
	/// </summary>
	void OnApplicationFocus(bool isFocus)
	{
		if (isFocus)
		{
			spentTime += (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
		}
		else
		{
			pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
		}
	}

	void FinishLoading()
	{
		if (LoadingScreen != null)
		{
			LoadingScreen.gameObject.SetActive(false);
		}
	}
	#endregion
	#region UI Update Methods
	/// <summary>
	/// Each shop item takes the catalogue entry at its own index; reward amounts are formatted with
	/// grouping, e.g. "12500" becomes "12,500".
	/// </summary>
	void SetShopData()
	{
		int i = 0;
		foreach (Transform item in lstShopTransforms)
		{
			SkuData skuItem = Singleton<InAppDataManager>.Instance.InAppData[i];
			item.Find("Button/btn-buy").GetComponent<StoreSKU>().sku = skuItem.sku;
			item.Find("Button/btn-buy").GetComponent<StoreSKU>().isConsumable = skuItem.isconsumable == 1 ? true : false;
			item.Find("Text/Text").GetComponent<Text>().text = int.Parse(skuItem.rewardtext).ToString("##,#",CultureInfo.InvariantCulture);
			item.Find("Button/btn-buy").Find("Text").GetComponent<Text>().text = skuItem.price;
			i++;
		}
		// After any earlier purchase, each item is moved to the top in list order, so A, B, C end
		// up as C, B, A above the other children.
		if (UserProfile.GetTotalInAppCount() >= 1)
		{
			foreach (Transform item in lstShopTransforms)
			{
				item.SetAsFirstSibling();
			}
		}

		// Offer panels are enabled after the reordering and also call SetAsFirstSibling, so they
		// sit above the coin packs; with "Both" the bundle is placed last and ends up on top.
		if (Singleton<OfferController>.Instance.isOfferAvailable)
		{
			OfferTitlePanel.gameObject.SetActive(true);
			if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale=="EN")
			{
				OfferTitlePanel.Find("Offer-Title/Text").GetComponent<Text>().text = Singleton<OfferController>.Instance.GetOfferTitle();
			}
			else
			{
				OfferTitlePanel.Find("Offer-Title/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txtOfferTitle");
			}

			// With "Both", slot 1 of OfferInAppSkus is the coin offer and slot 0 the bundle; with
			// a single type, slot 0 is used.
			if (Singleton<OfferController>.Instance.GetOfferType() == "Both")
			{
				EnableOfferCoin(Singleton<OfferController>.Instance.OfferInAppSkus[1]);
				EnableOfferBundle(Singleton<OfferController>.Instance.OfferInAppSkus[0]);
			}
			else if (Singleton<OfferController>.Instance.GetOfferType() == "Bundle")
			{
				EnableOfferBundle(Singleton<OfferController>.Instance.OfferInAppSkus[0]);
			}
			else
			{
				EnableOfferCoin(Singleton<OfferController>.Instance.OfferInAppSkus[0]);
			}
		}
	}

	/// <summary>
	/// Fills the coin offer card, putting the formatted amount into the localized "###" placeholder
	/// and keeping "coins_" plus the base price for analytics.
	/// </summary>
	void EnableOfferCoin(string sku)
	{
		SkuData skuItem = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
		Transform contentCoin = ShopContentRoot.Find("Content-Coin");
		var coinText=int.Parse(skuItem.rewardtext).ToString("##,#",CultureInfo.InvariantCulture);
		coinText = Singleton<LocaleManager>.Instance.GetTextFromID("txt_coins_TB").Replace("###", coinText);
		contentCoin.Find("Left/Text").GetComponent<Text>().text = coinText;
		offerDescreptionCoins = "coins_" + skuItem.baseprice;
		contentCoin.Find("Right/btn-buy").Find("Text").GetComponent<Text>().text = skuItem.price;
		contentCoin.Find("Right/btn-buy").GetComponent<StoreSKU>().sku = skuItem.sku;
		contentCoin.Find("Right/btn-buy").GetComponent<StoreSKU>().isConsumable = skuItem.isconsumable == 1 ? true : false;


		// Picks one coin image by reward: 250 shows Image-Coin-1, 150 shows Image-Coin-2, 50 shows
		// Image-Coin-3.
		int rewardCoin = int.Parse(skuItem.rewardtext);
		if (rewardCoin >= 200)
		{
			contentCoin.Find("Right/Image-Coin-1").gameObject.SetActive(true);
		}
		else if (rewardCoin >= 100)
		{
			contentCoin.Find("Right/Image-Coin-2").gameObject.SetActive(true);
		}
		else
		{
			contentCoin.Find("Right/Image-Coin-3").gameObject.SetActive(true);
		}

		contentCoin.Find("Right/btn-buy/Image-offer/Text").GetComponent<Text>().text = Singleton<OfferController>.Instance.CoinsOfferDiscount.ToString() + "%";
		contentCoin.gameObject.SetActive(true);
		contentCoin.SetAsFirstSibling();
	}

	/// <summary>
	/// Shows each non-zero reward of the bundle SKU by matching its rewardtype to the name of a
	/// power icon in lstBundlePowers.
	/// </summary>
	void EnableOfferBundle(string sku)
	{
		SkuData skuItem = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
		Transform contentBundle = ShopContentRoot.Find("Content-Bundle");
		var lstRewards = skuItem.purchaserewardsdata.FindAll(f => f.rewardvalue != 0);

		for (int index = 0; index < lstRewards.Count; index++)
		{

			var obj = lstBundlePowers.Find(f => f.name == lstRewards[index].rewardtype);
			// Rewards typed "power-20" are shown with an "h" suffix; others show the plain value.
			if (lstRewards[index].rewardtype == "power-20")
			{
				obj.Find("Text").GetComponent<Text>().text = lstRewards[index].rewardvalue.ToString() + "h";
			}
			else
				obj.Find("Text").GetComponent<Text>().text = lstRewards[index].rewardvalue.ToString();
			obj.gameObject.SetActive(true);
			// Icons are placed in rows of three: indices 0 to 2 in Layout-1, 3 to 5 in Layout-2,
			// and the rest in Layout-3.
			if (index <= 2)
			{
				obj.SetParent(contentBundle.Find("Left/Powers-Content/Layout-1"));
			}
			else if (index <= 5)
			{
				obj.SetParent(contentBundle.Find("Left/Powers-Content/Layout-2"));
			}
			else
			{
				obj.SetParent(contentBundle.Find("Left/Powers-Content/Layout-3"));
			}
		}

		offerDescreptionBundle = "bundle_" + skuItem.baseprice;
		contentBundle.Find("Right/btn-buy").Find("Text").GetComponent<Text>().text = skuItem.price;
		contentBundle.Find("Right/btn-buy").GetComponent<StoreSKU>().sku = skuItem.sku;
		contentBundle.Find("Right/btn-buy").GetComponent<StoreSKU>().isConsumable = skuItem.isconsumable == 1 ? true : false;
		int rewardPowerHour = skuItem.purchaserewardsdata.Find(f => f.rewardtype == "power-20").rewardvalue;
		var price = skuItem.baseprice;
		float value= price.TryParseFloat(0);
		// Picks the bundle image by base price: 24.99 shows Image-Bundle-1, 9.99 shows
		// Image-Bundle-2, 0.99 shows Image-Bundle-3, and below 0.99 no image is shown.
		if (value > 19.99)
		{
			contentBundle.Find("Right/Image-Bundle-1").gameObject.SetActive(true);
		}
		else if (value > 4.99)
		{
			contentBundle.Find("Right/Image-Bundle-2").gameObject.SetActive(true);
		}
		else if (value >= 0.99)
		{
			contentBundle.Find("Right/Image-Bundle-3").gameObject.SetActive(true);
		}

		contentBundle.Find("Right/btn-buy/Image-offer/Text").GetComponent<Text>().text = Singleton<OfferController>.Instance.OfferDiscount.ToString() + "%";
		contentBundle.gameObject.SetActive(true);
		contentBundle.SetAsFirstSibling();
	}

	/// <summary>
	/// Input stays disabled until OnPurchaseCompletedEvent, the no-internet delay, or the missing
	/// StoreSKU branch turns it back on.
	/// </summary>
	public void OnPurchaseButtonPressed(Button btn)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInput();
			Singleton<UIAudioController>.Instance.OnButtonTap(btn.transform, ButtonTypes.green_button_type_2, true);
			StartCoroutine("OnPurchase", btn);
		}
	}

	/// <summary>
	/// Waits 0.4 seconds after the tap sound, then checks connectivity before contacting the store.
	/// </summary>
	IEnumerator OnPurchase(Button btn)
	{
		yield return new WaitForSeconds(0.4f);
		if (!UserProfile.instance.isInternetAvailable())
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
		}
		else if (btn.transform.GetComponent<StoreSKU>() != null)
		{
			string sku = btn.transform.GetComponent<StoreSKU>().sku;
			SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
			if (skuData != null)
			{
				// The separator is added only once something is already recorded.
				clickedInApp = clickedInApp + (clickedInApp.Length > 1 ? ";" : string.Empty) + skuData.inappdescription;
			}
			// Logs the attempt with false; the same description is logged with true after a
			// successful purchase.
			if (skuData.inappdescription.Contains("Bundle Offer"))
			{
				UserProfile.instance.FlurryForOfferPurchase(offerDescreptionBundle, false);
			}
			else if (skuData.inappdescription.Contains("Coins Offer"))
			{
				UserProfile.instance.FlurryForOfferPurchase(offerDescreptionCoins, false);
			}
			else
			{
				UserProfile.instance.FlurryForCoinsPurchase(skuData.inappdescription, false);
			}
			// The result arrives later through InAppDataManager.OnPurchaseCompleted, handled by
			// OnPurchaseCompletedEvent.
			Singleton<InAppDataManager>.Instance.PurchaseProduct(sku);
		}
		else
		{
			Singleton<InputController>.Instance.EnableInput();
		}
	}

	int FlurryInappreasonId()
	{
		int reasonId = 8;
		switch (ShopScreen.lastScreen)
		{
			case "Rescue":
				reasonId = 1;
				break;
			case "powerPurchase1":
				reasonId = 2;
				break;
			case "powerPurchase2":
				reasonId = 3;
				break;
			case "powerPurchase3":
				reasonId = 4;
				break;
			case "powerPurchase4":
				reasonId = 5;
				break;
			case "powerPurchase5":
				reasonId = 6;
				break;
			case "powerPurchase6":
				reasonId = 7;
				break;
			case "EpisodeScreen":
				reasonId = 8;
				break;
			case "LifeScreen":
				reasonId = 9;
				break;
			case "BoostScreen":
				reasonId = 10;
				break;
		}

		return reasonId;
	}

	#endregion

	/// <summary>
	/// Rebuilds checoutRect from the stored originals on each call, so repeated calls never shrink
	/// it twice. Outside LandscapeLeft it is cropped by 200 units on each side (-500..500 becomes
	/// -300..300), and the shine check runs again.
	/// </summary>
	public void OnChangeOrientation()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			checoutRect = visibleRect.rect;
			checoutRect.yMin = ymin_origin;
			checoutRect.yMax = ymax_origin;
			OnScrollvalueChange(Vector2.zero);
		}
		else
		{
			checoutRect = visibleRect.rect;
			checoutRect.yMin = ymin_origin;
			checoutRect.yMax = ymax_origin;
			checoutRect.yMin = checoutRect.yMin + 200f;
			checoutRect.yMax = checoutRect.yMax - 200f;
			OnScrollvalueChange(Vector2.zero);
		}
	}
	#region in-App purchase methods
	/// <summary>
	/// Input is re-enabled for every outcome, which releases the lock set in
	/// OnPurchaseButtonPressed.
	/// </summary>
	void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		Singleton<InputController>.Instance.EnableInput();
		if (didSucceded)
		{
			didPurchase = true;
			// Must run before the offer table updates below, because they read the purchaseType it
			// sets.
			CheckInAppPurchaseStatus(ProductId);
			if (ProductId.Contains("spuseroffer"))
			{
				Singleton<DataBaseManager>.Instance.UpdateIndividualOfferTable(purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
				Singleton<DataBaseManager>.Instance.UpdateAllUsersOfferTable(Singleton<OfferController>.Instance.GetOfferDynamoDbName(), purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
				// During gameplay the flag only stops the power popup on close; outside gameplay
				// an active BoostScreen also reloads its power data.
				if (ProductId.Contains("bundle"))
				{
					if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
					{
						UserProfile.instance.HasPurchasedPowerBundle = true;
					}
					else
					{
						GameObject boostObject = GameObject.Find("BoostScreen");
						if (boostObject != null && boostObject.activeInHierarchy)
						{
							UserProfile.instance.HasPurchasedPowerBundle = true;
							var boostScreen = boostObject.GetComponent<BoostScreen>();
							boostScreen.GetPowerData();
						}
					}
				}
			}

			var currSku = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(ProductId);
			if (currSku.inappdescription.Contains("Bundle Offer"))
			{
				UserProfile.instance.FlurryForOfferPurchase(offerDescreptionBundle, true);
			}
			else if (currSku.inappdescription.Contains("Coins Offer"))
			{
				UserProfile.instance.FlurryForOfferPurchase(offerDescreptionCoins, true);
			}
			else
			{
				UserProfile.instance.FlurryForCoinsPurchase(currSku.inappdescription, true);
			}
		}
		else if ((Singleton<StackManager>.Instance.PeekScreen() != null) && (Singleton<StackManager>.Instance.PeekScreen().name == transform.name))
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_note", "txt_inapp_fail", false);
		}

	}

	/// <summary>
	/// Any SKU that does not contain "coins" is counted as a bundle.
	/// </summary>
	void CheckInAppPurchaseStatus(string sku)
	{
		if (sku.Contains("coins"))
		{
			purchaseType = DataBaseManager.PurchaseType.Coins;
		}
		else
		{
			purchaseType = DataBaseManager.PurchaseType.Bundle;
		}

	}
	#endregion
}
