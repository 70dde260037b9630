/*
 * Shows the player's life count and refill timer while the panel is enabled. OnEnable writes the
 * current count, subscribes to the life controller's static count and timer events, then asks the
 * controller to refresh its timer data. OnDisable removes both handlers, so a disabled panel
 * receives no updates.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LifePanel : MonoBehaviour {

    public Text txtLives;
    public Text txtTimer;

    void OnEnable()
    {
        txtLives.text = Singleton<LifeController>.Instance.livesCount.ToString();
        // These subscriptions are removed in OnDisable; without that, a destroyed panel would stay
        // on the static events.
        LifeController.OnLifeCountUpdatedEvent += LifeController_OnLifeCountUpdatedEvent;
        LifeController.OnLifeTimerUpdateEvent += LifeController_OnLifeTimerUpdateEvent;
        Singleton<LifeController>.Instance.RefreshTimerData();
    }
void OnDisable()
    {
        LifeController.OnLifeCountUpdatedEvent -= LifeController_OnLifeCountUpdatedEvent;
        LifeController.OnLifeTimerUpdateEvent -= LifeController_OnLifeTimerUpdateEvent;
    }

    /// <summary>
    /// With finite lives, the number is shown and the "icon-infinte" sibling is hidden if present.
    /// The timer shows the localized full text when the controller's count equals its maximum. With
    /// infinite lives, the icon replaces the number, or "∞" is written when no icon exists.
    /// </summary>
    private void LifeController_OnLifeCountUpdatedEvent(int livesCount, bool isInfiniteLives)
    {
        if (!isInfiniteLives)
        {
            txtLives.gameObject.SetActive(true);
            if (txtLives.transform.parent.Find("icon-infinte"))
                txtLives.transform.parent.Find("icon-infinte").gameObject.SetActive(false);
            txtLives.text = livesCount.ToString();
            if (Singleton<LifeController>.Instance.livesCount == Singleton<LifeController>.Instance.maxLivesCount)
                txtTimer.setTextWithID("txt_full");
        }
        else
        {

            if (txtLives.transform.parent.Find("icon-infinte"))
            {
                txtLives.gameObject.SetActive(false);
                txtLives.transform.parent.Find("icon-infinte").gameObject.SetActive(true);
            }
            else
            {
                txtLives.gameObject.SetActive(true);
                txtLives.text = "∞";
            }
        }
    }

    private void LifeController_OnLifeTimerUpdateEvent(string remainingTime, bool isInfiniteLives)
    {
        if (!isInfiniteLives)
        {
            // Any timer string containing "FULL" is swapped for the localized full text. In
            // infinite mode the incoming string is shown unchanged.
            if (remainingTime.Contains("FULL"))
            {
                txtTimer.setTextWithID("txt_full");
            }
            else
            {

                txtTimer.text = remainingTime;
            }
        }
        else
        {
            txtTimer.text = remainingTime;
        }
    }
}
