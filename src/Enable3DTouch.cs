/*
 * Records the player's yes or no answer on 3D Touch through AudioManager, blocks input for 1 s and
 * closes the popup 0.5 s later through OnClose. When disabled while a GamePlay instance exists, it
 * clears the help state, stores that the help was shown and removes the Help3DTouch component.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using LannoLin;

public class Enable3DTouch : MonoBehaviour
{
    public void OnYesButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            LannoLin.Controllers.InputController.Instance.DisableInputForDelay(1);

            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);

            AudioManager.Update3DTouchAvailableStatus(true);

            Invoke("OnClose", .5f);            
        }
    }

    public void OnNoButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            LannoLin.Controllers.InputController.Instance.DisableInputForDelay(1);

            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);

            AudioManager.Update3DTouchAvailableStatus(false);

            Invoke("OnClose", .5f);            
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }


	void OnDisable()
	{
		// Without a GamePlay instance none of this runs, so HasShown3DTouchHelp stays unset.
		if (GamePlay.instance != null) {
			GamePlay.instance.isHelpOn = false;
			PlayerPrefs.SetInt ("HasShown3DTouchHelp",1);
			if (GamePlay.instance.GetComponent<Help3DTouch> () != null)
				Destroy (GamePlay.instance.GetComponent<Help3DTouch> ());
		}
	}
}
