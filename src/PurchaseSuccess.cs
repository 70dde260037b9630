using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// Shown after a product has been bought and rewarded. Closing it returns to the screen below,
/// and reopens the rescue screen when the purchase was made from the rescue flow.
/// </summary>
public class PurchaseSuccess : MonoBehaviour
{
	[HideInInspector]
	public string ProductId = string.Empty;

	[HideInInspector]
	public bool doOpenRescue;

	void OnEnable()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Purchase_Success_Screen");
	}

	public void OnGreatButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
			Invoke("OnClose", 0.5f);
		}
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			Invoke("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		if (doOpenRescue && GamePlayUI.instance != null)
		{
			doOpenRescue = false;
			GamePlayUI.instance.OpenRescueScreen();
		}
	}
}
