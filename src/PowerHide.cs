/*
 * While its help root is enabled, hides the power panel, raises the objective canvas to sorting
 * order 2 and, except on level 7, moves candyPathContainer to z -2.19. Disabling reverses these,
 * then shows the power panel or resumes the game according to HelpLevelNoList and the level.
 */
using UnityEngine;
using DG.Tweening;

public class PowerHide : MonoBehaviour {

	Transform candyPathContainer;
	void OnEnable () {
			GamePlayUI.instance.HidePowerPanel ();
			if (UserProfile.CurrentLevel != 7) {
				candyPathContainer = GameProcess.instance.gameBoard.transform.Find ("candyPathContainer");

				if (candyPathContainer != null) {
					candyPathContainer.localPosition = new Vector3 (candyPathContainer.localPosition.x, candyPathContainer.localPosition.y, -2.19f);
				}
			}
			GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting = true;
			GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder = 2;
				
	}

    void OnDisable () {
        GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting = false;
		foreach (Transform child in GamePlayUI.instance.ObjectiveRoot) {
			if(child.gameObject.activeSelf && child.Find ("img-objective/img-status/yes_fb_inbox") != null){
				child.Find ("img-objective/img-status/yes_fb_inbox").GetComponent<Canvas> ().sortingOrder = 0;
			}
		}
		// Stays null on level 7 or when the child is missing, so then nothing is restored.
		if (candyPathContainer != null) {
				candyPathContainer.localPosition = new Vector3 (candyPathContainer.localPosition.x, candyPathContainer.localPosition.y, -0.19f);
		}
		if (!GamePlayUI.instance.HelpLevelNoList.Contains (UserProfile.CurrentLevel)) {
            GamePlayUI.instance.ShowPowerPanel(0);
		} else if (UserProfile.CurrentLevel != 1){
            GamePlayUI.instance.ResumeGame();
        }
			
		// The help roots are named PositiveObjectHelp or PowerBreakHelp, so they pass this check.
		if(this.transform.name != "VideoHelp"){
			GamePlay.instance.PlaceGameplayPowers ();
		}
	}
}
