using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The gift event's close popup: the event is over and the boxes not won are lost. Closing it
/// lets the map place the boxes still to win (none now) and go on with its popups; the start and
/// winner popups close the same way.
/// </summary>
public class LevelGiftEventClose : MonoBehaviour
{
	/// <summary>
	/// Whether the boxes drop onto the map when the popup closes.
	/// </summary>
	protected bool doAnimateBoxes = false;

	public void OnClosePressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
			Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		}
	}

	void OnDisable()
	{
		EpisodeScreenManager.instance.SetLevelGiftboxes(0.5f, doAnimateBoxes);
	}
}
