/*
 * Shows a tournament-closed popup. On start it clears the controller's doShowCloseScreen flag and
 * locks input for a second. A close tap pops the UI stack. On disable it resets tournament data
 * and asks the episode screen to check for a tournament popup.
 */
using UnityEngine;
using LannoLin.Controllers;

public class TournamentClosedScreen : MonoBehaviour
{

    void Start()
    {
        Singleton<TournamentController>.Instance.doShowCloseScreen = false;
        Singleton<InputController>.Instance.DisableInputForDelay(1f);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    private void OnDisable()
    {
        // Because this runs in OnDisable, the reset and the popup check happen however the screen
        // is removed.
        Singleton<TournamentController>.Instance.ResetTournamentData();
        EpisodeScreenManager.instance.CheckForTournamentPopup();
    }


}
