using System;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// The main menu, the first screen once the game has loaded. Play opens the episode map.
/// isGameLoaded and dataLoadProgress tell how far the start-up loading is; OnMainMenuInitiazed
/// is raised the first time the menu shows after loading.
/// </summary>
public class MainScene : MonoBehaviour, INavigationController
{
    public static event Action OnMainMenuInitiazed;

    public static bool isGameLoaded = false;

    /// <summary>
    /// From 0 to 1 while the player's data loads.
    /// </summary>
    public static float dataLoadProgress = 0f;

    private bool isInitialized = false;

    void OnEnable()
    {
        if (isGameLoaded && !isInitialized)
        {
            isInitialized = true;
            if (OnMainMenuInitiazed != null)
                OnMainMenuInitiazed();
        }
    }

    public void OnPlayButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(1f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            StackManager.Instance.SpawnUIScreen("EpisodeScreen", true, 1f, true);
        }
    }

    /// <summary>
    /// Offers the Facebook connection on the menu.
    /// </summary>
    public void SpawnFacebookPopup()
    {
        StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
    }

    /// <summary>
    /// Back on the menu asks whether to quit (the screen stack spawns the confirmation); not while
    /// the game is still loading.
    /// </summary>
    public bool OnBackButton()
    {
        return isGameLoaded;
    }
}
