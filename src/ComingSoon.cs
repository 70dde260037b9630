/*
 * A popup that pauses gameplay while shown and closes through the screen stack after any of its
 * three buttons. On disable it sets EpisodeScreenManager's current episode number to
 * CurrentEpisodeNumber, or to the user's total when that is unset. It then resumes play unless the
 * shop screen is on the stack top, and optionally calls the state manager.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

public class ComingSoon : MonoBehaviour
{
    /// <summary>
    /// When true, OnDisable ends by calling EpisodeScreenManager's callStatemanager.
    /// </summary>
    public bool doCallStateManager = false;

    /// <summary>
    /// All three handlers follow one pattern: a half-second input lock, a tap sound for their
    /// button type, then OnClose after 0.5 s.
    /// </summary>
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button,true);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnPositionPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2,true);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnNegativePressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.purple_button,true);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnEnable()
    {
        if (GamePlayUI.instance)
            GamePlayUI.instance.isGamePaused = true;
    }
	
	/// <summary>
	/// -1 means unset, in which case OnDisable uses UserProfile's TotalEpisodes instead.
	/// </summary>
	public int CurrentEpisodeNumber = -1;

    void OnDisable()
    {	
		if(CurrentEpisodeNumber != -1)
		{
			EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = CurrentEpisodeNumber;
		}
		else
		{
			EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.TotalEpisodes;
		}
		
        // Play resumes when PeekScreen returns null or any screen not named ShopScreen; with the
        // shop on top the game stays paused.
        GameObject previousScreen = LannoLin.Controllers.StackManager.Instance.PeekScreen();
        if (previousScreen != null && previousScreen.name != "ShopScreen")
        {
            if (GamePlayUI.instance)
                GamePlayUI.instance.isGamePaused = false;
        }
        else
        {
            if (previousScreen == null && GamePlayUI.instance)
                GamePlayUI.instance.isGamePaused = false;
        }
        if(doCallStateManager)
            EpisodeScreenManager.instance.callStatemanager();
    }

    void OnClose()
    {
        LannoLin.Controllers.StackManager.Instance.OnBackButtonPressed(true);
    }
}
