/*
 * Feedback popup in which the user types into SubmissionText, and OnValueChange keeps OkButton
 * enabled and fully opaque only while the trimmed text is non-empty. A confirm tap plays its sound
 * and locks input briefly. 0.4 seconds later, onyes sends the text through
 * DataBaseManager.InsertFeedbackData when a connection is available, closing the popup on success
 * and showing an error otherwise. The close button and a successful send both leave through
 * StackManager.OnBackButtonPressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class ReviewFeedbackScreen : MonoBehaviour
{

	public InputField SubmissionText;
	public Button OkButton;


	void OnEnable()
	{
		SubmissionText.ActivateInputField();
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(1f);
		transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -700f);
	}

	void disableEditing()
	{
	}

	public void OnEndEditTextField(string Text)
	{
		// Cancelling before invoking keeps a single pending call, so each end-edit restarts the
		// half-second wait.
		CancelInvoke("disableEditing");
		Invoke("disableEditing", 0.5f);
	}

	public void OnValueChange(string Text)
	{
		// Reads the field rather than the parameter; input of only spaces trims to length 0, so
		// the button stays disabled and is drawn at 0.6 alpha.
		if (SubmissionText.text.Trim().Length > 0)
		{
			OkButton.interactable = true;
			OkButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			OkButton.interactable = false;
			OkButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
		}

	}

	public void OnYesClick(Button clickedButton)
	{

		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
			// Invoke looks the method up by its name string, so renaming onyes breaks this call
			// without a compile error.
			Invoke("onyes", 0.4f);
		}

	}

	private void onyes()
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			// This call and DisableCommonSync in the callback bracket the request; the callback
			// runs DisableCommonSync for every status, not only success.
			Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
			Singleton<InputController>.Instance.DisableInputForDelay(1f);
			Singleton<DataBaseManager>.Instance.InsertFeedbackData(
				SubmissionText.text,
				(status) =>
				{
					Singleton<InputController>.Instance.DisableInputForDelay(1f);
					Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
					if (status == DataBaseManager.RequestStatus.Success)
					{
						onCLose();
					}
					else
					{
						// Any non-success status shows the same message as the offline case.
						Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
					}
				}
				);
		}
		else
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
		}
	}

	public void OnCloseClick(Transform clickedButton)
	{

		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
			Invoke("onCLose", 0.4f);
		}
	}

	private void onCLose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}
}
