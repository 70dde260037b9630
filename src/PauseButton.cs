using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// The pause button of the gameplay screen: opens the pause screen and slides in and out with the
/// objective panel.
/// </summary>
public class PauseButton : MonoBehaviour
{
	/// <summary>
	/// Opens the pause screen. Nothing happens while input is locked, while the level is being
	/// finished or while the game is already paused.
	/// </summary>
	public void PauseGame()
	{
		if (!InputController.canInput || GamePlayUI.instance.isGamePaused)
			return;
		if (GamePlay.instance == null || GamePlay.instance.gameComplete || GamePlay.instance.gameOver || GamePlay.instance.inSugerCrush)
			return;
		InputController.Instance.DisableInputForDelay(0.5f);
		GamePlayUI.instance.PauseGame();
		StackManager.Instance.SpawnUIScreen("PausedScreen", false);
	}

	public void ShowPauseButton()
	{
		gameObject.SetActive(true);
		transform.DOScale(Vector3.one, 0.2f);
	}

	public void HidePauseButton()
	{
		transform.DOScale(Vector3.zero, 0.2f);
	}
}
