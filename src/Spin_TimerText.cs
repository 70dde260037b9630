/*
 * Keeps a Text showing the localized next-free-spin message. It fills the ##:##:## placeholder
 * with 00:00:00 on enable, then with each Spin_Timer update while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spin_TimerText : MonoBehaviour
{
    public Text spinText;
    private void OnEnable() 
    {
        Spin_Timer.OnSpinTimerTextUpdate += UpdateSpinTimerText;
        spinText = transform.GetComponent<Text>();
        spinText.text = LocaleManager.Instance.GetFormattedTextFromID("txtNextFreeSpin", new TextFormation("##:##:##", "00:00:00"));
    }

    void UpdateSpinTimerText(string obj)
    {
        if (spinText != null)
            spinText.text = LocaleManager.Instance.GetFormattedTextFromID("txtNextFreeSpin", new TextFormation("##:##:##", obj));
    }

    void OnDisable()
    {
        Spin_Timer.OnSpinTimerTextUpdate -= UpdateSpinTimerText;
    }
}
