/*
 * Shows a help panel for one in-game power in either a portrait or a landscape container, chosen
 * by screen orientation. On enable it reads the power ID from GamePlayUI, subscribes to
 * orientation changes, and applies the current orientation at once. Each orientation change shows
 * one container and resets the hidden one's position. It then re-binds the name and description
 * texts under the visible container and replays its "TriggerIn" animation with the selected
 * power's icon and texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpForInGamePower : MonoBehaviour
{
    private Text powerName;
    private Text powerDescreption;
    public GameObject potraitContainer;
    public GameObject LandscapeContainer;
    private Transform powerContainer;
    /// <summary>
    /// 1-based ID of the power shown; it stays -1 until the first enable copies it from GamePlayUI.
    /// </summary>
    private int powerID = -1;

    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        // Lets this Canvas use its own sort order instead of inheriting its parent's, so the panel
        // can draw above other UI.
        transform.GetComponent<Canvas>().overrideSorting = true;
        powerID = GamePlayUI.instance.helpPowerID;
        OrientationDetector_OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        if (obj == ScreenOrientation.LandscapeRight)
        {
            // The portrait container returns to (0, 350) before hiding, so its next appearance
            // starts from there. The landscape container likewise returns to (-400, 0) below.
            potraitContainer.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 350);
            potraitContainer.SetActive(false);

            LandscapeContainer.SetActive(true);
            powerContainer = LandscapeContainer.transform.Find("MainContent/PowerContainer");
        }
        else
        {
            LandscapeContainer.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-400, 0);
            LandscapeContainer.SetActive(false);

            potraitContainer.SetActive(true);
            powerContainer = potraitContainer.transform.Find("MainContent/PowerContainer");
        }
        // Texts are looked up as siblings of PowerContainer in the newly visible container, so
        // after a rotation they refer to that container.
        powerName = powerContainer.parent.Find("PowerName").GetComponent<Text>();
        powerDescreption = powerContainer.parent.Find("PowerDescreption").GetComponent<Text>();
        SetPowerData();
    }



    private void SetPowerData()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            LandscapeContainer.transform.GetComponent<Animator>().SetTrigger("TriggerIn");
        }
        else
        {
            potraitContainer.transform.GetComponent<Animator>().SetTrigger("TriggerIn");
        }

        for (int i = 0; i < powerContainer.childCount; i++)
        {
            // Children are 0-based while powerID is 1-based. For example, powerID 3 shows child 2
            // and hides every other child. An ID outside 1 to childCount hides them all.
            if (i == powerID - 1)
            {
                powerContainer.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                powerContainer.GetChild(i).gameObject.SetActive(false);
            }
        }
        // IDs other than 1 to 4 leave the texts' previous IDs and contents unchanged.
        switch (powerID)
        {
            case 1:
                powerName.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchseTitle1";
                powerName.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchseTitle1");
                powerDescreption.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchse1";
                powerDescreption.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchse1");
                break;
            case 2:
                powerName.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchseTitle2";
                powerName.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchseTitle2");
                powerDescreption.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchse2";
                powerDescreption.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchse2");
                break;
            case 3:
                powerName.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchseTitle3";
                powerName.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchseTitle3");
                powerDescreption.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchse3";
                powerDescreption.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchse3");
                break;
            case 4:
                powerName.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchseTitle4";
                powerName.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchseTitle4");
                powerDescreption.transform.GetComponent<LocaleText_uGUI>().txtID = "txt_pwrPurchse4";
                powerDescreption.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_pwrPurchse4");
                break;
            default:
                break;
        }
    }



    public void PanelTriggerOut()
    {
        // Plays the exit animation on whichever container matches the current orientation.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            LandscapeContainer.transform.GetComponent<Animator>().SetTrigger("TriggerOut");
        }
        else
        {
            potraitContainer.transform.GetComponent<Animator>().SetTrigger("TriggerOut");
        }
    }

    private void OnDisable()
    {
        // Unsubscribes to match OnEnable. It then hides this power's child in the container bound
        // last, which is the one for the orientation at the time of disable.
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        powerContainer.GetChild(powerID - 1).gameObject.SetActive(false);
    }
}
