/*
 * Runs a tournament rescue popup. Enabling it shows the tournament blast count, clears the
 * rescue-done and continue flags, and locks input for a second. Close and continue both pop the UI
 * stack. OnDisable then opens the rescue screen if continue was chosen, and otherwise reports the
 * rescue finished with false.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class TournamentRescueScreen : MonoBehaviour {

    public Text txtScore;
    bool isContinueButtonClicked=false;

	void OnEnable ()
    {
        txtScore.text = GamePlay.instance.TournamentBlastCounter.ToString();
        GamePlayUI.instance.isRescueDone = false;
        isContinueButtonClicked = false;
        Singleton<InputController>.Instance.DisableInputForDelay(1f);
	}
	
	/// <summary>
	/// Flips the "TournamentShowRescue" pref between 0 and 1, with a missing key counting as 0, so
	/// the first call stores 1. The flip runs whether or not input is allowed, and canInput only
	/// decides whether a new lock starts.
	/// </summary>
	public void OnSelectAllButtonPressed(bool state)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);           
        }
        if (PlayerPrefs.GetInt("TournamentShowRescue",0) == 0)
        {
            PlayerPrefs.SetInt("TournamentShowRescue", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TournamentShowRescue", 0);
        }
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            // Close waits 0.5 s before popping, while continue pops at once.
            Invoke("OnClose", 0.5f);
        }
    }
    public void OnContinuePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // The flag is set before closing so that OnDisable, which runs when the popup goes
            // away, takes the continue route.
            isContinueButtonClicked = true;
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            OnClose();
        }
    }
    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
    void OnDisable()
    {
        if (isContinueButtonClicked)
            GamePlayUI.instance.OpenRescueScreen();
        else
            GamePlayUI.instance.OnGameRescueFinished(false);
    }

}
