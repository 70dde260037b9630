/*
 * Drives an age-entry keypad popup. Digit buttons append to the text field and copy it into
 * userAge, and Cancel clears both. OK works only once at least one digit exists: it stores the
 * age, tells the main-menu loader whether it is above 13, then closes the panel through the stack
 * manager. The OK button and its label sit at 0.8 alpha while the entry is empty and go to full
 * alpha once a digit is typed. Outside debug builds, analytics events are logged when the popup
 * opens and when an age is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterAge : MonoBehaviour
{
    public Text inputField;
    public Image btnOk;
    public GameObject imgBlink;
    public string userAge = string.Empty;

    void Start()
    {
        Invoke("LogAgePopupOpened", 1f);
        // Starts dimmed because userAge begins empty; NumberPressed restores full alpha and
        // CancelPressed dims it again.
        btnOk.color = new Color(1, 1, 1, 0.8f);
        btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;

        Color x = btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor;
        x.a = 0.8f;
        btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor = x;
    }

    void LogAgePopupOpened()
    {
        if (!Debug.isDebugBuild)
        {
            Singleton<GoogleFlurryInitializer>.Instance.LogFlurryEventForAgePopupOpen();
        }
    }

    void OnEnable()
    {
        // The side-panel flag stays true only while this popup is enabled; OnDisable clears it.
        Singleton<LannoLin.Controllers.GameUIController>.Instance.isSidePanelOpen = true;
        if (btnOk != null)
        {
            // Japanese and Korean locales get the "ok" string id, and every other locale gets
            // "txtContinue".
            if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "JA" ||
                Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "KO")
            {
                btnOk.transform.Find("txt_ok").GetComponent<Text>().setTextWithID("ok");
            }
            else
            {
                btnOk.transform.Find("txt_ok").GetComponent<Text>().setTextWithID("txtContinue");
            }
        }
    }

    void OnDisable()
    {
        Singleton<LannoLin.Controllers.GameUIController>.Instance.isSidePanelOpen = false;
    }
    /// <summary>
    /// The button's GameObject name must be a digit string, since it is both parsed with int.Parse
    /// and appended as text.
    /// </summary>
    public void NumberPressed(Transform btnName)
    {
        if (imgBlink != null)
        {
            if (imgBlink.activeSelf) imgBlink.SetActive(false);
        }

        Singleton<UIAudioController>.Instance.PlayButtonTapSound();
        // Caps the entry at three digits; further presses still play the tap sound but change
        // nothing.
        if (userAge.Length < 3)
        {
            // A leading zero is dropped, because 0 is appended only after another digit: pressing
            // 0 then 5 gives "5", while 1 then 0 gives "10".
            if (int.Parse(btnName.name) == 0)
            {
                if (userAge.Length > 0)
                {
                    inputField.text += btnName.name;
                    userAge = inputField.text;
                }
            }
            else
            {
                inputField.text += btnName.name;
                userAge = inputField.text;
            }
            
                // Full alpha is applied only for a non-empty entry, so a lone 0 leaves the button
                // dimmed.
                if (userAge.Length > 0)
                {
                    btnOk.color = new Color(1, 1, 1, 1);
                    btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;
                    
                    Color x1 = btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor;
                    x1.a = 1f;
                    btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor = x1;
                }
            
        }
    }

    /// <summary>
    /// Restores the empty state from Start: the blink indicator shows again, text and userAge are
    /// cleared, and the button goes back to 0.8 alpha.
    /// </summary>
    public void CancelPressed(Transform button)
    {
        if (imgBlink != null)
        {
            imgBlink.SetActive(true);
        }
        inputField.text = string.Empty;
        userAge = inputField.text;
        btnOk.color = new Color(1, 1, 1, 0.8f);
        btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;

        Color x1 = btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor;
        x1.a = 0.8f;
        btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor = x1;


        Singleton<UIAudioController>.Instance.PlayButtonTapSound();
    }


    public void OKPressed(Transform button)
    {

        // The IsInvoking checks keep repeated taps from queuing a second Enterdetails or OnClose
        // while the 0.3 s and 0.5 s delays are pending.
        if (userAge.Length > 0 && !IsInvoking("Enterdetails") && !IsInvoking("OnClose"))
        {
            
            Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            Singleton<UIAudioController>.Instance.OnButtonTap(button, ButtonTypes.green_button_type_2, false);
            Invoke("Enterdetails", 0.3f);
        }
    }
    /// <summary>
    /// Stores the age in the profile and in PlayerPrefs under "userage", then branches on it. For
    /// example, "14" sets isAgeAbove13 and passes true, while "13" or "9" turns off AWSSync, clears
    /// the flag and passes false.
    /// </summary>
    void Enterdetails()
    {
        UserProfile.Me_Age = int.Parse(userAge);
        PlayerPrefs.SetInt("userage", int.Parse(userAge));
        if (!Debug.isDebugBuild)
        {
            Singleton<GoogleFlurryInitializer>.Instance.LogFlurryEventForAgeEntered();
        }

        if (int.Parse(userAge) > 13)
        {
            Constants.isAgeAbove13 = true;
            // Needs an active GameObject named "Cameras" that carries MainMenuDataLoadAsync.
            GameObject.Find("Cameras").GetComponent<MainMenuDataLoadAsync>().UserAgeFetched(true);
            if (!Debug.isDebugBuild)
            {
                Singleton<GoogleFlurryInitializer>.Instance.LogFlurryEventForAgeEnteredAbove13();
            }
        }
        else
        {
            Constants.AWSSync = false;
            Constants.isAgeAbove13 = false;
            GameObject.Find("Cameras").GetComponent<MainMenuDataLoadAsync>().UserAgeFetched(false);
        }
        // The panel is popped through the stack manager 0.5 s after the age is recorded.
        Invoke("OnClose", 0.5f);
    }
    void OnClose()
    {
        Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);
    }
    public void onPrivacyPolicyClicked()
    {
        Singleton<UIAudioController>.Instance.PlayButtonTapSound();
        // The privacy policy page opens 0.3 s after the tap sound.
        Invoke("OpenURL", 0.3f);
    }
    void OpenURL()
    {
        Application.OpenURL("http://www.lannolin.com/family_privacy_policy.php");
    }
}
