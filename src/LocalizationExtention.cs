using UnityEngine.UI;

/// <summary>
/// Puts localized texts on uGUI Texts. A Text that carries a LocaleText_uGUI also takes the id,
/// so it follows later language changes.
/// </summary>
public static class LocalizationExtention
{
    public static void setTextWithID(this Text text, string id)
    {
        LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
        if (localeText != null)
            localeText.txtID = id;
        text.text = LocaleManager.Instance.GetTextFromID(id);
    }

    /// <summary>
    /// Puts a text that is not localized on the Text; a LocaleText_uGUI on it stops replacing it.
    /// </summary>
    public static void setText(this Text text, string value)
    {
        LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
        if (localeText != null)
            localeText.txtID = string.Empty;
        text.text = value;
    }

    public static void setFormattedTextWithID(this Text text, string id, params TextFormation[] formations)
    {
        text.text = LocaleManager.Instance.GetFormattedTextFromID(id, formations);
    }

    public static string GetTextFromID(string id)
    {
        return LocaleManager.Instance.GetTextFromID(id);
    }
}
