using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The "Facebook-Connection" popup that asks the player to log in with Facebook. Screens opened
/// offline clear isConnectionCalled, and the popup then only says that there is no connection.
/// After a login the popup closes; LastScreen "Message_Box" then opens the Facebook inbox. After a
/// login that did not succeed the popup stays open.
/// </summary>
public class LoginToFacebook : MonoBehaviour
{
	[HideInInspector]
	public bool isConnectionCalled = true;

	[HideInInspector]
	public string LastScreen = string.Empty;

	private bool isLoginCalled;

	void OnEnable()
	{
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
		Singleton<FlurryController>.Instance.LogFlurryScreen("Facebook_Connect_Screen");
	}

	void OnDisable()
	{
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;
	}

	public void OnConnectButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect);
			Invoke("OnConnect", 0.5f);
		}
	}

	void OnConnect()
	{
		if (!isConnectionCalled || !UserProfile.instance.isInternetAvailable())
		{
			OnClose();
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
		}
		else if (!isLoginCalled)
		{
			// Input stays off until the login result arrives.
			isLoginCalled = true;
			Singleton<InputController>.Instance.DisableInput();
			Singleton<FacebookManager>.Instance.Login();
		}
	}

	void OnLoginCompleted(bool isLoggedIn)
	{
		if (!isLoginCalled)
		{
			return;
		}
		isLoginCalled = false;
		Singleton<InputController>.Instance.EnableInput();
		if (isLoggedIn)
		{
			OnClose();
			if (LastScreen == "Message_Box")
			{
				Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Inbox");
			}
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
	}
}
