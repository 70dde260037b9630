using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// Shown after a coin pack of the old coin shop has been bought and rewarded.
/// </summary>
public class Purchase_Gold_Success : MonoBehaviour
{
	[HideInInspector]
	public string ProductId = string.Empty;

	void OnEnable()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Purchase_Gold_Success_Screen");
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

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}
}
