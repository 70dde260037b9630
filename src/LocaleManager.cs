using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Serves the game's texts by id in the chosen language. The languages are listed in
/// Resources/Localization/Locales.xml; each has a text table Resources/Localization/&lt;file&gt;.xml
/// of &lt;Text id="..."&gt;...&lt;/Text&gt; entries. An id with no text gives an empty string.
/// The choice is saved under the PlayerPrefs key "CurrentLanguage" (the language name).
/// </summary>
public class LocaleManager : Singleton<LocaleManager>
{
    private const string LocalizationFolder = "Localization/";
    private const string DefaultLanguageName = "English";

    public List<Locale> locales = new List<Locale>();
    public Locale currentLocale;

    /// <summary>
    /// Whether the board shows the praise texts after good moves; the texts exist in every
    /// language here.
    /// </summary>
    public bool doShowSatisfactionText = true;

    public static event Action<Locale> OnLocaleChangedEvent;

    private readonly Dictionary<string, string> localeFiles = new Dictionary<string, string>();
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    protected override void Awake()
    {
        base.Awake();
        LoadLocales();
        currentLocale = FindLocale(PlayerPrefs.GetString("CurrentLanguage", DefaultLanguageName));
        if (currentLocale == null)
            currentLocale = FindLocale(DefaultLanguageName);
        LoadTexts(currentLocale);
    }

    public Locale GetCurrentLocale()
    {
        return currentLocale;
    }

    /// <summary>
    /// Switches to the language with this name (or code). An unknown or unavailable language is
    /// ignored.
    /// </summary>
    public void ChangeLocale(string language)
    {
        Locale locale = FindLocale(language);
        if (locale == null || !locale.isAvailable)
            return;

        if (locale != currentLocale)
        {
            currentLocale = locale;
            LoadTexts(currentLocale);
        }
        PlayerPrefs.SetString("CurrentLanguage", currentLocale.languageName);
        PlayerPrefs.Save();

        if (OnLocaleChangedEvent != null)
            OnLocaleChangedEvent(currentLocale);
    }

    public string GetTextFromID(string id)
    {
        string text;
        if (id != null && texts.TryGetValue(id, out text))
            return text;
        return string.Empty;
    }

    public string GetFormattedTextFromID(string id, params TextFormation[] formations)
    {
        string text = GetTextFromID(id);
        foreach (TextFormation formation in formations)
        {
            text = text.Replace(formation.placeholder, formation.value);
        }
        return text;
    }

    private Locale FindLocale(string language)
    {
        return locales.Find(l => l.languageName == language || l.languageLocale == language);
    }

    private void LoadLocales()
    {
        locales.Clear();
        localeFiles.Clear();

        TextAsset list = Resources.Load<TextAsset>(LocalizationFolder + "Locales");
        if (list == null)
        {
            Debug.LogError("LocaleManager: Resources/" + LocalizationFolder + "Locales not found");
            return;
        }

        XDocument doc = XDocument.Parse(list.text);
        foreach (XElement element in doc.Root.Elements("Locale"))
        {
            Locale locale = new Locale
            {
                languageLocale = (string)element.Attribute("languageLocale"),
                languageName = (string)element.Attribute("languageName"),
                languageTitle = (string)element.Attribute("languageTitle"),
                isAvailable = (string)element.Attribute("isAvailable") == "true"
            };
            locale.languageFlag = Resources.Load<Sprite>(LocalizationFolder + "Flags/" + locale.languageLocale);
            locales.Add(locale);
            localeFiles[locale.languageName] = (string)element.Attribute("file");
        }
    }

    private void LoadTexts(Locale locale)
    {
        texts = new Dictionary<string, string>();
        if (locale == null)
            return;

        TextAsset table = Resources.Load<TextAsset>(LocalizationFolder + localeFiles[locale.languageName]);
        if (table == null)
        {
            Debug.LogError("LocaleManager: text table for " + locale.languageName + " not found");
            return;
        }

        XDocument doc = XDocument.Parse(table.text);
        foreach (XElement element in doc.Root.Elements("Text"))
        {
            texts[(string)element.Attribute("id")] = element.Value;
        }
    }
}
