using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// The support form opened from the settings: the player's e-mail (filled in when the game knows
/// it), the kind of query and the message go to the server's support table. A form with an empty
/// e-mail or message is not sent; the answer is shown in the common message popup.
/// </summary>
public class SupportScreen : MonoBehaviour
{
	public InputField EmailText;
	public Dropdown QueryType;
	public InputField MessageText;

	void OnEnable()
	{
		if (UserProfile.UserEmailId != "NA")
		{
			EmailText.text = UserProfile.UserEmailId;
		}
	}

	public void OnSendClick(Button clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
			if (EmailText.text.Trim().Length == 0 || MessageText.text.Trim().Length == 0)
			{
				Singleton<StackManager>.Instance.ShowMessage("txt_note", "msg_support_empty", false);
			}
			else if (UserProfile.instance.isInternetAvailable())
			{
				Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
				Singleton<DataBaseManager>.Instance.InsertSupportData(EmailText.text.Trim(), QueryType.options[QueryType.value].text, MessageText.text, OnSent);
			}
			else
			{
				Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
			}
		}
	}

	/// <summary>
	/// A sent message closes the form; on a failure the form stays open with its text.
	/// </summary>
	void OnSent(DataBaseManager.RequestStatus status)
	{
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		if (status == DataBaseManager.RequestStatus.Success)
		{
			Singleton<StackManager>.Instance.OnBackButtonPressed(true);
			Singleton<StackManager>.Instance.ShowMessage("txt_note", "msg_support_sent", false);
		}
		else
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
		}
	}
}
