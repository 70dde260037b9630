/*
 * Language picker that lists every available locale from LocaleManager as a clone of the template
 * row. Each clone is named after its locale's languageName so it can be found by name later. Start
 * builds the list and then applies the stored "CurrentLanguage" preference, English by default.
 * While the picker is enabled, OnLocaleChangedEvent moves the toggle from the previous row to the
 * new locale's row. Tapping a row changes the locale using the button's name and records the
 * choice in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SelectLanguage : MonoBehaviour
{
    public Transform languagePanel;
    public Transform langaugeButtonTemplate;
    private Toggle CurrentSelectedLanguage;
    private void Start()
    {
        CreateLanguageList();
        // The list must exist first because OnLocaleChanged finds rows by name. OnEnable has
        // already subscribed before Start runs, so the handler is attached if ChangeLocale raises
        // the event at once.
        SetCurrentLanguage();
        Singleton<FlurryController> .Instance .LogFlurryScreen("Languages_Screen",false,true,"Flurry;GoogleAnalytics;Firebase");
    }

    private void OnEnable()
    {
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
    }
    private void OnDisable()
    {
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
    }

    private void OnLocaleChanged(Locale locale)
    {
        if (CurrentSelectedLanguage != null)
            CurrentSelectedLanguage.GetComponent<Toggle>().isOn = false;
        // If no row has this name, for example for a locale that is not available, the previous
        // toggle is still turned off and none is turned on.
        Transform newLangauge = languagePanel.Find(locale.languageName);
        if (newLangauge != null)
        {
            CurrentSelectedLanguage = newLangauge.Find("Toggle").GetComponent<Toggle>();
            CurrentSelectedLanguage.isOn = true;
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.close_button,true);
			Invoke("OnClose", 0.5f);
        }
    }
    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void OnLanguageSelected(Button languageButton)
    {
        PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);
        // Passes the button's name, which for rows built by CreateLanguageList is the locale's
        // languageName.
        Singleton<LocaleManager>.Instance.ChangeLocale(languageButton.name);
		Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
    }

    private void CreateLanguageList()
    {
        foreach (Locale locale in Singleton<LocaleManager>.Instance.locales)
        {
            if (locale.isAvailable)
            {
                Transform langauge = Instantiate(langaugeButtonTemplate) as Transform;
                langauge.SetParent(languagePanel);
                langauge.name = locale.languageName;
                // Reparenting keeps the world transform, so scale and z are reset to keep the row
                // at unit size on the panel's plane.
                langauge.localScale = Vector3.one;
                Vector3 anchoredPosition = langauge.GetComponent<RectTransform>().anchoredPosition;
                anchoredPosition.z = 0;
                langauge.GetComponent<RectTransform>().anchoredPosition3D = anchoredPosition;
                langauge.Find("Image-icon").GetComponent<Image>().sprite = locale.languageFlag;
                langauge.Find("Text-LangName").GetComponent<Text>().text = locale.languageTitle;
                langauge.gameObject.SetActive(true);
            }
        }

        // English, when it is available, is moved to the top; the other rows keep the order of
        // locales.
        if (languagePanel.Find("English") != null)
        {
            languagePanel.Find("English").SetAsFirstSibling();
        }
        // A value of 1 scrolls the ScrollRect to its top.
        languagePanel.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    private void SetCurrentLanguage()
    {
        string langCode = PlayerPrefs.GetString("CurrentLanguage", "English");
        Singleton<LocaleManager>.Instance.ChangeLocale(langCode);
    }
    
}
