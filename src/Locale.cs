using UnityEngine;

/// <summary>
/// One language the game can show: its code (e.g. "EN"), the name its list row and the saved
/// choice use, the title shown to the player, its flag, and whether it can be chosen.
/// </summary>
[System.Serializable]
public class Locale
{
    public string languageLocale;
    public string languageName;
    public string languageTitle;
    public Sprite languageFlag;
    public bool isAvailable;
}
