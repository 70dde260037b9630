/*
 * Shows a timed sale screen whose price, discount and product id depend on whether the offers
 * manager reports an active offer. It fills the coin and time texts from localized templates and
 * buys that product when buy is tapped. The purchase-completed event, subscribed only while
 * enabled, turns input back on, closes the screen if it is on top of the stack and tells the stack
 * whether to reopen the rescue screen. On disable it logs the time spent when syncing is on,
 * reopens the rescue screen if lastScreen is still Rescue, and resets the shop count after a
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SuperSale : MonoBehaviour {

	public Button btnBuy;
	public Text txt_coins,txt_offer,txt_offertime,txt_timer;

	/// <summary>
	/// Set by whoever opens this screen; Rescue routes back to the rescue screen, and a successful
	/// purchase clears it so OnDisable does not reopen it itself.
	/// </summary>
	[HideInInspector]
	public string lastScreen = string.Empty;
	string sku = string.Empty;
	float spentTime = 0f;
	float pauseStartTime = 0f;
	bool didPurchase = false;
	string clickedInApp = string.Empty;

	void OnEnable()
	{
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		LocalizationExtention.setTextWithID (txt_coins, "txt_coins_TB");
		LocalizationExtention.setTextWithID (txt_offertime, "txt_specialoffertime");

		// An active-offer result of 1 gives the 0.99 product at 80%; any other value gives the
		// 2.99 product at 40%.
		if (Singleton<InAppoffersManager>.Instance.IsOfferActive () == 1) {
			btnBuy.transform.Find ("Text").GetComponent<Text>().text = "$ 0.99";
			{
				txt_offer.text = "80%";
				txt_offertime.text = txt_offertime.text.Replace ("###", "48");
				txt_coins.text = txt_coins.text.Replace ("###", "80");
			}
			sku = "com.icecream.match.3.puzzle.specialoffer02";
		} else {
			{
				btnBuy.transform.Find ("Text").GetComponent<Text>().text = "$ 2.99";
				txt_offer.text = "40%";
				txt_offertime.text = txt_offertime.text.Replace ("###", "48");
				txt_coins.text = txt_coins.text.Replace ("###", "80");
			}
			sku = "com.icecream.match.3.puzzle.specialoffer01";
		}
		spentTime = Time.realtimeSinceStartup;
	}

	void OnDisable()
	{
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		if (lastScreen == "Rescue") {
			GamePlayUI.instance.OpenRescueScreen ();
		}
		if (Constants.AWSSync) {
			// Whole-second span since enable; the focus handler has already moved the stamp past
			// paused time, and a negative span becomes a random 3 to 6.
			spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
			if(spentTime < 0f)
			{
				spentTime = Random.Range(3,7);
			}
			if (Constants.AWSSync) {
				DataBaseManager.Instance.InsertUserShopDetails (lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(),"Super Sale");
			}
		}	
		if (didPurchase) {
			UserProfile.instance.ResetShopCountOnPurchase ();
		}
	}

	public void OnBuyButtonPressed(Transform clicked)
	{
		InputController.Instance.DisableInput ();
		UIAudioController.Instance.OnButtonTap (clicked.transform, ButtonTypes.green_button_type_2, true);
		// The purchase starts 0.5 s later; input stays off until the no-internet branch or the
		// purchase result turns it back on.
		Invoke ("OnPurchase", 0.5f);
	}

	void OnPurchase()
	{
		if (!UserProfile.instance.isInternetAvailable ()) {
			InputController.Instance.EnableInput ();
			StackManager.Instance.ShowMessage ("txt_error", "msg_internet");
		} else {
			if(sku != string.Empty)
			{
				InAppDataManager.Instance.PurchaseProduct (sku);
				SkuData dt = InAppDataManager.Instance.GetSkuDataForKey (sku);
				if (dt != null) {
					clickedInApp = dt.inappdescription;
				}
				dt = null;
			}
		}
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.5f);
			UIAudioController.Instance.OnButtonTap (clickedButton.transform, ButtonTypes.close_button, true);
			Invoke ("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		StackManager.Instance.OnBackButtonPressed (true);
	}

	private void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		InputController.Instance.EnableInput ();
		if (didSucceded) {
			didPurchase = true;
			bool openRescueScreen= false;
			if(lastScreen == "Rescue")
			{
				openRescueScreen = true;
				lastScreen = string.Empty;
			}
			// Closes only when this screen is on top of the stack, matched by object name, so a
			// screen opened above it is not popped.
			if(StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == this.transform.name)
			{
				StackManager.Instance.OnBackButtonPressed (true);
			}
			// Hands the rescue choice to the stack manager, since lastScreen has just been cleared
			// for OnDisable.
			StackManager.Instance.doOpenRescueScreen = openRescueScreen;
		}else
		{
			StackManager.Instance.ShowMessage ("txt_note", "txt_inapp_fail");
		}
	}

	void OnApplicationFocus (bool isFocus)
	{
		if (isFocus) {
			spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
		}else
		{
			pauseStartTime =	Mathf.Ceil(Time.realtimeSinceStartup);
		}	
	}

}
