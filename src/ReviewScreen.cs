/*
 * Rating prompt with yes, no and close buttons. Each button is gated by InputController.canInput,
 * locks input for half a second and then runs its action through a by-name Invoke 0.4 seconds
 * later. Yes opens the application review page and closes, no closes and for users flagged above
 * 13 logs and spawns the ReviewFeedback screen, and close only closes. Start waits one second
 * after spawn, then sets the z offset, re-enables input and logs the screen view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
public class ReviewScreen : MonoBehaviour
{


	public void OnYesClick(Button clickedButton)
	{

		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
			Invoke("onyes", 0.4f);
		}

	}


	IEnumerator Start()
	{
		yield return new WaitForSeconds(1f);
		transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -700f);
		Singleton<InputController>.Instance.EnableInput();
		Singleton<FlurryController>.Instance.LogFlurryScreen("Rate_Us_Screen",false,true,"Flurry;GoogleAnalytics;Firebase");
	}

	void onyes()
	{
		
		UserProfile.instance.OpenApplicationReviewPage();
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}

	public void OnNoClick(Button clickedButton)
	{

		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button, true);
			Invoke("onNo", 0.4f);
		}

	}

	public void OnCloseClick(Button clickedButton)
	{

		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
			Invoke("OnClose", 0.4f);
		}

	}

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}

	void onNo()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		// Users not flagged above 13 only get the close; the feedback screen is offered to the
		// others.
		if (Constants.isAgeAbove13) {
			Singleton<FlurryController> .Instance .LogFlurryScreen ("Feedback_Screen",false,true,"Flurry;GoogleAnalytics;Firebase");
			Singleton<StackManager>.Instance.SpawnUIScreen("ReviewFeedback", false, true);
		}
	}
}
