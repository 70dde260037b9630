/*
 * Runs the popup that asks the player to confirm quitting a tournament level. Each button checks
 * the input gate, blocks input for 0.5 seconds and acts after the same delay: close and keep
 * playing only pop this screen, while quit also stops the gameplay music, starts the level quit
 * and sets isQuittingGame. OnEnable pauses gameplay, clears that flag and draws the level track
 * and heart display. OnDisable unpauses and, unless isQuittingGame is set, resumes play and
 * restores the pause button and power panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Collections.Generic;

/// <summary>
/// This class manages the UI for Confirm quit tournament.
/// </summary>
public class LevelTournament_QuitConfirmLevel : MonoBehaviour {

	/// <summary>
	/// The is quitting game.
	/// </summary>
	private bool isQuittingGame;
    /// <summary>
    /// Its Level-Back child holds the level markers, named like level-3, that DisplayLevelStatus
    /// restyles.
    /// </summary>
    public Transform LevelContainer;
    public Sprite icon_CurrentLevel, icon_CompletedLevel;
    public Transform heartRoot;
    public List<Transform> RegularModeFairy = new List<Transform>();

    #region MonoBehaviour Callbacks
    /// <summary>
    /// Raises the close button pressed event.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Blocking input for 0.5 seconds covers the delay before OnClose, so repeated taps do not
        // queue more pops.
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Raises the close event.
    /// </summary>
    private void OnClose()
    {
        /// Pops up the view that is currently being shown.
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Raises the keep playing button pressed event.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnKeepPlayingButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            Invoke("OnClose", 0.5f);
        }
	}
	
    /// <summary>
    /// Raises the quit button pressed event.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
	public void OnQuitButtonPressed (Button clickedButton) 
	{
		if (InputController.canInput)
		{
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Invoke("OnQuit", 0.5f);
		}
	}

    /// <summary>
    /// Raises the quit event.
    /// </summary>
    private void OnQuit()
    {
        /// Pops up the view that is currently being shown.
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);
		// The screen is popped first, then the gameplay music is stopped and OnLevelQuit is called
		// with a 0.4 second delay. isQuittingGame is read by OnDisable to skip resuming play.
		GamePlayUI.instance.gameplayBG.Stop ();
		if (GamePlayUI.instance != null) {

			GamePlayUI.instance.OnLevelQuit(0.4f);
			isQuittingGame = true;

		}
    }
    #endregion

    /// <summary>
    /// Every branch sets the enable image and check mark explicitly, so state left from an earlier
    /// showing is overwritten. With CurrentLevel 3, level-1 and level-2 get the completed icon and
    /// check mark. Level-3 gets the current icon with enable hidden, and level-4 onward stay plain
    /// with a grey outline.
    /// </summary>
    public void DisplayLevelStatus()
    {
        foreach (Transform child in LevelContainer.Find("Level-Back"))
        {
            if (child.name.Contains("level-"))
            {
                int level = child.name.Split('-')[1].TryParseInt(0);

                if (level != 0)
                {
                    if (level < UserProfile.CurrentLevel) //Mark active
                    {
                        child.Find("enable").gameObject.SetActive(true);
                        child.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                        child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(131f / 255, 64f / 255, 0);
                        child.Find("checkMark").gameObject.SetActive(true);

                    }
                    else if (level == UserProfile.CurrentLevel) //Crossed
                    {
                        child.Find("enable").gameObject.SetActive(false);
                        child.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                        child.Find("checkMark").gameObject.SetActive(false);
                        child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(57f / 255, 103f / 255, 0);
                    }
                    else //Mark Deactive
                    {
                        child.Find("enable").gameObject.SetActive(false);
                        child.Find("checkMark").gameObject.SetActive(false);
                        child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(95f / 255, 95f / 255, 95f / 255);
                    }

                }
            }
        }
    }
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		GamePlayUI.instance.isGamePaused = true;
		// Cleared on every showing, so a quit flag left from an earlier showing cannot keep
		// OnDisable from resuming play.
		isQuittingGame = false;
        DisplayLevelStatus();
        if (Singleton<LifeController>.Instance.isInfiniteTimer)
        {
            heartRoot.Find("Text").gameObject.SetActive(false);
            heartRoot.Find("img-inf-heart").gameObject.SetActive(true);
        }
        else
        {
            heartRoot.Find("img-inf-heart").gameObject.SetActive(false);
            heartRoot.Find("Text").gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Sets the hearts.
	/// </summary>
	private void SetHearts()
	{
		// Shows one heart more than livesCount, using the first five children of Image-Hearts.
		// With livesCount 2, children 0 to 2 are active and 3 and 4 are hidden. The hearts object
		// needs at least five children.
		Transform hearts = transform.Find("MainContent/Content/Image-Hearts");
		for (int i = 0; i < 5; i++)
		{
			if (i < Singleton<LifeController>.Instance.livesCount + 1)
			{
				hearts.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				hearts.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		// Unpausing happens whenever a GamePlayUI instance exists. Resuming the game, showing the
		// pause button and power panel, and resetting the pause button's canvas sorting happen
		// only when the popup closed without quitting.
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = false;
			if (!isQuittingGame)
			{
				GamePlayUI.instance.ResumeGame();
				GamePlayUI.instance.ShowPauseButton();
				GamePlayUI.instance.ShowPowerPanel(0f);
				GamePlayUI.instance.btnPause.GetComponent<Canvas>().sortingOrder = 0;
				GamePlayUI.instance.btnPause.GetComponent<Canvas>().overrideSorting = false;
			}
		}
	}
}
