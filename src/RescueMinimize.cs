/*
 * While enabled, keeps the gameplay power panel and pause button hidden, reapplying this on every
 * orientation change; a tap on the gameplay screen acts as a back press, and disabling reopens the
 * rescue screen.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using LannoLin.Controllers;

public class RescueMinimize : MonoBehaviour
{  
    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += ChangeOrientation;
        // Applied once right away so the panels are hidden without waiting for a rotation.
        ChangeOrientation(OrientationDetector.Instance.currentOrientation);
    }
    private void ChangeOrientation(ScreenOrientation orientation)
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.HidePowerPanel();
            GamePlayUI.instance.HidePauseButton();
        }
    }
  
    public void TapOnGamePlayScreen()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            StackManager.Instance.OnBackButtonPressed(true);

        }
    }
    private void OnDisable()
    {
     
        // Removes the handler added in OnEnable, so each enable leaves only one subscription.
        OrientationDetector.OnOrientationChanged -= ChangeOrientation;
        if (GamePlayUI.instance != null)
            GamePlayUI.instance.OpenRescueScreen();

    }
}
