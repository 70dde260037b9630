/*
 * Hides or shows a particle container by scaling it to zero or one as StackManager reports screen
 * status changes, keyed to the screen name in PopupToCheck. The subscription lasts from OnEnable
 * to OnDisable, and OnDisable also leaves the container at zero scale.
 */
using LannoLin.Controllers;
using UnityEngine;

public class BoostHandHide : MonoBehaviour
{
    public Transform ParticleContainer;
    public bool isContainsCheck;
    public string PopupToCheck = "EpisodeScreen";

    public bool ActiveStatus = true;
    private void OnEnable()
    {
        if (ParticleContainer != null)
        {
            ActiveStatus = ParticleContainer.gameObject.activeSelf;
        }
        StackManager.OnScreenStatusUpdatedEvent += StackManager_OnScreenStatusUpdatedEvent;
    }

    private void StackManager_OnScreenStatusUpdatedEvent(bool arg1, string arg2)
    {
        if (ParticleContainer != null)
        {
            // A true flag for a screen other than PopupToCheck hides the container, unless
            // isContainsCheck is set and that name contains PopupToCheck. Any other update checks
            // the top of the stack instead, and restores scale one only if the container was
            // active at OnEnable.
            if (arg1 && arg2 != PopupToCheck)
            {
                ParticleContainer.localScale = Vector3.zero;
                if (isContainsCheck && arg2.Contains(PopupToCheck))
                {
                    ParticleContainer.localScale = Vector3.one;
                }
            }
            else
            {
                var screen = Singleton<StackManager>.Instance.PeekScreen();
                if (screen != null)
                {
                    if (screen.name == PopupToCheck || (isContainsCheck && screen.name.Contains(PopupToCheck)))
                    {
                        if (ActiveStatus)
                        {
                            ParticleContainer.localScale = Vector3.one;
                        }
                    }
                }

            }
        }
    }

    private void OnDisable()
    {
        if (ParticleContainer != null)
        {
            ParticleContainer.localScale = Vector3.zero;
        }
        StackManager.OnScreenStatusUpdatedEvent -= StackManager_OnScreenStatusUpdatedEvent;

    }
}
