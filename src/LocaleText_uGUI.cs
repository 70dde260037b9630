using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the Text on this object showing the text with id txtID in the current language, and
/// refreshes it when the language changes.
/// </summary>
public class LocaleText_uGUI : MonoBehaviour
{
    public string txtID;

    void OnEnable()
    {
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
        UpdateText();
    }

    void OnDisable()
    {
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
    }

    private void OnLocaleChanged(Locale locale)
    {
        UpdateText();
    }

    private void UpdateText()
    {
        Text text = GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(txtID))
            text.text = LocaleManager.Instance.GetTextFromID(txtID);
    }
}
