/*
 * Drives a special-event popup whose buttons close it or start the special episode. On start, a
 * panel named "SpecialEvent_Unlocked" fills its content text from the "christmasholidays_msg"
 * localized entry, formatted with the total special-event level count. A second later the panel is
 * placed at z -600. Each public button handler works only while InputController.canInput is true.
 * It locks input for half a second, plays a tap sound for its button type, and then schedules
 * OnClose, or playButtonPressed for the play button, by name with Invoke.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SpecailEvent_Locked_Status : MonoBehaviour
{
    public Text txtTitle;
    public Text txtContent;
    public Button btnPositive;
    public Button btnNegative;
    public Button btnClose;

    IEnumerator Start()
    {
        // The object's own name selects the variant, so only the unlocked panel gets the formatted
        // message.
        if (transform.name.Equals("SpecialEvent_Unlocked"))
        {
            txtContent.setFormattedTextWithID("christmasholidays_msg", new TextFormation("##", UserProfile.TotalSpecialEventLevles.ToString()));
        }
        yield return new WaitForSeconds(1f);
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -600);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            // The 0.5 s input lock matches the Invoke delay, so repeated taps in that window fail
            // the canInput check and schedule nothing more.
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnPositionPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnPlayButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
            Invoke("playButtonPressed", 0.5f);
        }
    }

    /// <summary>
    /// Starts the special episode only when the episode screen is not already in one. Either way
    /// the popup then closes.
    /// </summary>
    void playButtonPressed()
    {
        if (!EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            // Example: LastUnlokedLevel 11 with special level 0 stores special level 1, while
            // LastUnlokedLevel 10 leaves it at 0.
            if (UserProfile.LastUnlokedLevel > 10 && UserProfile.SpecialEvent_LastUnlokedLevel == 0)
                UserProfile.SetSpecialEventLastUnlokedLevel(1);

            EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = true;
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            // The coroutine is started on the EpisodeScreenManager, so it belongs to that object
            // and keeps running after this popup closes.
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
        OnClose();
    }

    public void OnNegativePressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button, true);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnCloseWorngPower(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            // This handler closes after 0.2 s rather than the 0.5 s the other buttons use.
            Invoke("OnClose", 0.2f);

        }
    }

    /// <summary>
    /// Starts the wrong-power canvas coroutine with false, raises power count 3 by one, and
    /// refreshes that power's game text.
    /// </summary>
    void UpdatePowerStatus()
    {
        StartCoroutine(PowerPanel.instance.SetCanvasForWrongPower(false));
        UserProfile.instance.SetPowerCount(3, UserProfile.instance.GetPowerCount(3) + 1, false);
        GamePlayUI.instance.setGamePowerTextCount(3);
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Every close path ends here, popping the popup through the StackManager back-button handling.
    /// </summary>
    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

}
