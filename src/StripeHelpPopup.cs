/*
 * Closes a help popup on tap, and on disable tells the gameplay object's StripeHelp component that
 * the help is finished.
 */
using UnityEngine;
using LannoLin.Controllers;

public class StripeHelpPopup : MonoBehaviour {

	
	public void OnClose()
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.5f);
			StackManager.Instance.OnBackButtonPressed (true);
		}
	}

	void OnDisable()
	{
		GamePlay.instance.transform.GetComponent<StripeHelp> ().FinishThisHelp ();
	}

}
