/*
 * Closes the help screen through StackManager's back handling when input is allowed, disabling
 * input briefly first.
 */
using LannoLin.Controllers;
using UnityEngine;


public class HelpScreen : MonoBehaviour
{
    public void OnCloseButtonPressed()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }
}
