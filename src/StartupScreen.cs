/*
 * Shows a startup offer screen that picks one of three store products by cycling on the offer's
 * show count. It fills the matching coin or bundle panel from that product's store data and writes
 * the product id onto the buy button's StoreSKU. A buy tap reads the id back from the button and
 * starts the purchase. The purchase-completed event then turns input back on and closes the screen
 * after a successful startup-offer purchase. OnEnable subscribes and stamps the start time;
 * OnDisable unsubscribes, turns the stamp into seconds spent and, when syncing is on, logs the
 * visit, the offer shown and whether it was bought.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Globalization;
using LannoLin.Controllers;
using UnityEngine.UI;

public class StartupScreen : MonoBehaviour {

	/// <summary>
	/// Holds the enable timestamp while the screen is open; OnDisable overwrites it with whole
	/// seconds spent, and OnApplicationFocus shifts it forward by paused time.
	/// </summary>
	float spentTime = 0f;
	float pauseStartTime = 0f;
	/// <summary>
	/// Set only by a successful startup-offer purchase; drives the logged purchase flag and the
	/// shop-count reset on disable.
	/// </summary>
	bool didPurchase = false;

	public Transform CoinsContent,BundleContent;

	[SerializeField] private AudioClip a_sale;
	private string lastScreen = "LevelFail";
	string clickedInApp = string.Empty;
	/// <summary>
	/// Analytics label suffix for the shown offer, replaced by SetStarterPackData before any click
	/// or success event reads it.
	/// </summary>
	private string FlurryText = "Startup_Offer_1_99";


	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (1f);
			UIAudioController.Instance.OnButtonTap (clickedButton.transform, ButtonTypes.close_button, true);
			StackManager.Instance.OnBackButtonPressed (true);
		}
	}

	void Start () {

		// Start runs once per component, so the sale clip plays 0.75 s after the first enable
		// only.
		Invoke ("PlaySaleClip", 0.75f);
	}


	void PlaySaleClip()
	{
		UIAudioController.Instance.PlaySoundClip (a_sale);
	}

	void OnEnable()
	{
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		spentTime = Time.realtimeSinceStartup;

		SetStarterPackData();

		FlurryController.Instance.LogFlurryScreen ("Startup_Offer_Screen",false, true, "Flurry;GoogleAnalytics;Firebase");
	}

	private void SetStarterPackData()
	{
		string sku = "com.lannolin.tap.blast.startupofferbundl1";
		{
			// The show count picks the offer in a cycle of three: remainder 1 gives the first
			// coins pack, 2 the second, 0 the bundle; a count of 5 gives 5 % 3 = 2, the second
			// coins pack.
			if (Singleton<StartupOfferController> .Instance.GetOfferShowCount() % 3 == 1) {
				sku = "com.lannolin.tap.blast.startupoffercoins1";
				FlurryText = "Startup_Offer_1_99";
			} else if (Singleton<StartupOfferController> .Instance.GetOfferShowCount() % 3 == 2) {
				sku = "com.lannolin.tap.blast.startupoffercoins2";
				FlurryText = "Startup_Offer_0_99";
			} else {
				sku = "com.lannolin.tap.blast.startupofferbundl1";
				FlurryText = "Starter_Pack_Offer_0_99";
			}
		}

		// The product id decides which panel is filled and shown; the other panel is left as it
		// is.
		if (sku.Contains ("coins")) {
			SkuData data = InAppDataManager.Instance.GetSkuDataForKey (sku);
			CoinsContent.parent.Find ("Sale-Container/Image-Sale/Text-offer").GetComponent<Text> ().text = data.discount.ToString () + "%";

			// The reward text must parse as an integer or this throws; it is grouped in invariant
			// culture, so 12000 becomes 12,000, then put into the localized template at its ###
			// mark.
			string coinString = int.Parse (data.rewardtext).ToString ("##,#", CultureInfo.InvariantCulture);
			coinString = LocaleManager.Instance.GetTextFromID ("txt_coins_TB").Replace ("###", coinString);
			CoinsContent.Find ("Text").GetComponent<Text> ().text = coinString;
			CoinsContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = data.price;
			CoinsContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().sku = data.sku;
			CoinsContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().isConsumable = (data.isconsumable == 1) ? true : false;
			CoinsContent.parent.Find ("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text> ().text = InAppDataManager.Instance.GetActualPriceFromDiscount (data.price, data.discount.ToString ());
			CoinsContent.gameObject.SetActive (true);
		} else {
			SkuData data = InAppDataManager.Instance.GetSkuDataForKey (sku);
			BundleContent.parent.Find ("Sale-Container/Image-Sale/Text-offer").GetComponent<Text> ().text = data.discount.ToString () + "%";

			string coinString = int.Parse (data.rewardtext).ToString ("##,#", CultureInfo.InvariantCulture);
			coinString = LocaleManager.Instance.GetTextFromID ("txt_coins_TB").Replace ("###", coinString);
			// Counts non-coin rewards with a nonzero value; rewards of coins 5000, bomb 2 and
			// rocket 0 give 1, shown as the powers suffix after the coin text.
			List<PurchaseRewards> list = data.purchaserewardsdata.FindAll (p => (p.rewardtype != "coins" && p.rewardvalue != 0));
			coinString = coinString + " + " + LocaleManager.Instance.GetTextFromID ("txtPowers").Replace ("###", list.Count.ToString ());
			BundleContent.Find ("Text").GetComponent<Text> ().text = coinString;
			BundleContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = data.price;
			BundleContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().sku = data.sku;
			BundleContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().isConsumable = (data.isconsumable == 1) ? true : false;
			BundleContent.parent.Find ("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text> ().text = InAppDataManager.Instance.GetActualPriceFromDiscount (data.price, data.discount.ToString ());
			BundleContent.gameObject.SetActive (true);
		}
	}

	void OnDisable()
	{
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		// Enabled at 10.0, paused from 20.3 to 30.2 and disabled at 40.5 gives a stamp of 10 + (31
		// - 21) = 20, so ceil(40.5 - 20) = 21 seconds.
		spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
		if(spentTime < 0f)
		{
			// A negative span becomes a random whole number from 3 to 6, as the int overload
			// excludes the upper bound.
			spentTime = UnityEngine.Random.Range(3,7);
		}
		if (Constants.AWSSync) {
			DataBaseManager.Instance.InsertUserShopDetails (lastScreen,spentTime,clickedInApp,UserProfile.instance.GetShopCountBeforePurchase(),"Startup Offer");

			// Repeats the cycle-of-three mapping, so the logged offer name matches the shown offer
			// while the show count is unchanged.
			if(StartupOfferController.Instance.GetOfferShowCount() % 3 == 1){
				DataBaseManager.Instance.InsertStarterOfferData("coin1",(didPurchase)?1:0);
			}else if(StartupOfferController.Instance.GetOfferShowCount() % 3 == 2){
				DataBaseManager.Instance.InsertStarterOfferData("coin2",(didPurchase)?1:0);
			}else{
				DataBaseManager.Instance.InsertStarterOfferData("bundle1",(didPurchase)?1:0);
			}
		}
		if (didPurchase) {
			UserProfile.instance.ResetShopCountOnPurchase ();
		}
	}

	public void OnBuyButtonPressed(Transform clicked)
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInput ();
			UIAudioController.Instance.OnButtonTap (clicked.transform, ButtonTypes.green_button_type_2, true);
			// Started by name so it can take the tapped button, whose StoreSKU holds the product
			// chosen in SetStarterPackData.
			StartCoroutine ("OnPurchase", clicked);
		}
	}

	IEnumerator OnPurchase(Transform btn)
	{
		yield return new WaitForSeconds (0.4f);
		if (!UserProfile.instance.isInternetAvailable ()) {
			InputController.Instance.EnableInput ();
			StackManager.Instance.ShowMessage ("txt_error", "msg_internet");
		} else {
			FlurryController.Instance.LogFlurryScreen ("Click_on_" + FlurryText, false, true, "Flurry;GoogleAnalytics;Firebase");
			InAppDataManager.Instance.PurchaseProduct (btn.GetComponent<StoreSKU>().sku);
			SkuData dt = InAppDataManager.Instance.GetSkuDataForKey (btn.GetComponent<StoreSKU>().sku);
			if (dt != null) {
				// Kept for the shop log written on disable; stays empty if the product has no
				// store data.
				clickedInApp = dt.inappdescription;
			}
		}
	}

	void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		// Runs for any product's result while enabled, so input comes back even after a failed
		// purchase.
		InputController.Instance.EnableInput ();
		if (didSucceded) {
			FlurryController.Instance.LogFlurryScreen ("Successful_" + FlurryText, false, true, "Flurry;GoogleAnalytics;Firebase");
			// A success for any other product id is logged but leaves the screen open and the
			// purchase flag unset.
			if (ProductId != string.Empty && ProductId.Contains ("startupoffer")) {
				didPurchase = true;
				StackManager.Instance.OnBackButtonPressed (true);
			}
		}
	}

	void OnApplicationFocus (bool isFocus)
	{
		if (isFocus) {
			// Adding the paused span to the stored timestamp moves the start forward, so paused
			// time drops out of the seconds worked out on disable.
			spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
		}else
		{
			pauseStartTime =	Mathf.Ceil(Time.realtimeSinceStartup);
		}	
	}

}
