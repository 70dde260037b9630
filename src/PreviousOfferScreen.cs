/*
 * Shows the offer timer screen and logs it to Flurry each time it is enabled. It closes either
 * through its buttons or as soon as OfferController reports the countdown finished. Closing goes
 * back through StackManager and, if isPopupClicked was set, records the offer click in
 * DataBaseManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using LannoLin.Controllers;

public class PreviousOfferScreen : MonoBehaviour {

    public Text txtHeader;

    [HideInInspector]
    public bool isPopupClicked;

    void OnEnable()
    {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Offer_Timer_Screen");
        // OnDisable removes this handler, so a finished countdown closes the screen only while it
        // is enabled.
        OfferController.OnOfferCountDownCompleted += OfferController_OnOfferCountDownCompleted;
    }

    void Start()
    {
        if (txtHeader != null)
        {
            // English uses the offer's own title; every other locale uses the localized
            // txtOfferTitle text.
            if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
            {
                txtHeader.text = Singleton<OfferController>.Instance.GetOfferTitle();
            }
            else
            {
                txtHeader.text = Singleton<LocaleManager>.Instance.GetTextFromID("txtOfferTitle");
            }
        }
    }

    void OnDisable()
    {
        OfferController.OnOfferCountDownCompleted -= OfferController_OnOfferCountDownCompleted;
    }

    void OfferController_OnOfferCountDownCompleted()
    {
        // Closes at once instead of after the usual button delay, and blocks input for 0.5
        // seconds.
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        OnClose();
    }

    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        // The click is recorded after the back navigation has been requested, and only when
        // isPopupClicked is true.
        if (isPopupClicked)
        {
            Singleton<DataBaseManager>.Instance.UpdateIndividualOfferCountdownClick();
        }
    }
}
