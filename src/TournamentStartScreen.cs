/*
 * Shows the tournament start popup. On start it clears doShowStartScreen, locks input for a second
 * and plays its clip after 0.75 s. A close tap pops the UI stack, and disabling the popup asks the
 * episode screen to check for a tournament popup.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class TournamentStartScreen : MonoBehaviour
{
    public AudioClip a_audio;
    IEnumerator Start()
    {
        Singleton<TournamentController>.Instance.doShowStartScreen = false;
        Singleton<InputController>.Instance.DisableInputForDelay(1f);
        // The clip plays after a 0.75 s wait inside the 1 s input lock.
        yield return new WaitForSeconds(0.75f);
        Singleton<UIAudioController>.Instance.PlaySoundClip(a_audio);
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

    void OnDisable()
    {
        EpisodeScreenManager.instance.CheckForTournamentPopup();
    }


}
