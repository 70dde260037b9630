/*
 * Drives the life refill screen. Enabling it logs the screen view. Every button handler checks
 * InputController.canInput, locks input for 0.5 seconds, plays a tap sound and then runs its
 * action through a delayed Invoke. The ask-lives and send-lives actions share one routing: offline
 * opens the Facebook connection screen with isConnectionCalled cleared, a logged-in user has this
 * screen closed and the matching Facebook lives screen opened, and anyone else gets the connection
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook.MiniJSON;
using LannoLin.Controllers;

public class FullLifeScreen : MonoBehaviour
{
    #region Callbacks
    /// <summary>
    /// On Enable.
    /// </summary>
    void OnEnable()
    {
        FlurryController.Instance.LogFlurryScreen("Life_Refill_Screen");
    }

    /// <summary>
    /// On Disable.
    /// </summary>
    void OnDisable()
    {
    }

    /// <summary>
    /// Called when Login completed
    /// </summary>
    /// <param name="isLoggedIn"></param>
    void OnLoginCompleted(bool isLoggedIn)
    {

    }

    /// <summary>
    /// On close button pressed.
    /// </summary>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            // Invoke resolves OnClose by its string name, so renaming that method breaks both
            // close paths silently.
            Invoke("OnClose", 0.5F);
        }
    }
    /// <summary>
    /// On Great Button Pressed.
    /// </summary>
    public void OnGreatButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnClose", 0.5F);
        }
    }
    /// <summary> 
    /// On close the script.
    /// </summary>
    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// On ask lives button pressed.
    /// </summary>
    public void OnAskLivesButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);
            Invoke("OnAskLives", 0.5F);
        }
    }

    private void OnAskLives()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            // Offline users still get the connection screen, with isConnectionCalled set to false
            // on its LoginToFacebook component.
            GameObject g = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            g.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else if (FacebookManager.Instance.isUserLoggedIn())
        {
            // This screen is popped before the lives screen is spawned, so the new screen replaces
            // it on the stack rather than stacking above it.
            OnClose();
            StackManager.Instance.SpawnUIScreen("Facebook-Lives", false, 0.7f, true);
        }
        else
        {
            // Not logged in: the connection screen is opened over this one, which stays
            // underneath.
            StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.7f, true);
        }
    }

    /// <summary>
    /// On send lives button pressed.
    /// </summary>
    public void OnSendLivesButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);
            Invoke("OnSendLives", 0.5F);
        }

    }

    /// <summary>
    /// Same routing as OnAskLives, but a logged-in user is sent to the send-lives screen.
    /// </summary>
    private void OnSendLives()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject g = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            g.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else if (FacebookManager.Instance.isUserLoggedIn())
        {
            OnClose();
            StackManager.Instance.SpawnUIScreen("Facebook-SendLives", false, 0.7f, true);
        }
        else
        {
            StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.7f, true);
        }
    }


    #endregion Callbacks
}
