/*
 * Update prompt screen. Enabling it logs the screen view and clears the profile flag that requests
 * it. Both buttons check the shared input gate, disable input briefly, play a tap sound, and then
 * run their action by name half a second later.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GameUpdateScreen : MonoBehaviour
{
    private void OnEnable()
    {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Game_Update");
        UserProfile.instance.doShowUpdateScreen = false;
    }

    public void OnUpdatePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            Invoke("OnUpdate", 0.5f);
        }
    }

    private void OnUpdate()
    {
       
        // Without a connection, only an error message is shown and the screen stays open.
        // Otherwise the URL held in RateUsURL opens and the screen closes.
        if (!UserProfile.instance.isInternetAvailable())
        {
            Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
        }
        else
        {            
            Application.OpenURL(UserProfile.instance.RateUsURL);
            OnClose();
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }
}
