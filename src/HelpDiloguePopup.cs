/*
 * Shows a help dialog for the current level and notifies the matching gameplay help component when
 * the dialog goes away. On enable it looks up the level's HelpDetails entry. For each known
 * HelpDesc value it points the text's LocaleText_uGUI at a text ID, fills the text right away, and
 * places the panel according to orientation. On disable it repeats the lookup and calls
 * FinishThisHelp on the component of that type on GamePlay. Closing goes through StackManager's
 * back handling and is gated by the shared input flag.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class HelpDiloguePopup : MonoBehaviour
{
    public Text textContent;

    private void OnEnable()
    {
        // All four conditions must hold: help is enabled, no special theme is running, and help
        // data is loaded and non-empty. Otherwise the dialog keeps whatever text and layout it
        // had. OnDisable repeats the same test, so both sides agree on whether a help entry
        // applies.
        if (Constants.showHelp && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && GamePlayUI.instance.HelpDetails != null && GamePlayUI.instance.HelpDetails.lst_HelpDetails.Count > 0)
        {
            // List.Find returns the first entry whose HelpLevel equals the current level, or null
            // when none does. A null result skips all text and layout changes below, but the
            // default position is still set.
            HelpDetails helpUnlockDetails = GamePlayUI.instance.HelpDetails.lst_HelpDetails.Find(o => o.HelpLevel == UserProfile.CurrentLevel);

            // Default panel position for cases that do not set their own: (50, 170) in
            // landscape-right and (0, 200) in any other orientation.
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
            {
                transform.Find("MainContent/MainContent").localPosition = new Vector3(50, 170, 0);
            }
            else
            {
                transform.Find("MainContent/MainContent").localPosition = new Vector3(0, 200, 0);
            }


            if (helpUnlockDetails != null)
            {
                // A HelpDesc value not listed here leaves the text as it was last set.
                switch (helpUnlockDetails.HelpDesc)
                {
                    case "coloredgumballhelp":
                        // The LocaleText_uGUI component is added only if the text object lacks it
                        // and is reused on later enables. It gets the same ID whose localized
                        // string is written directly into the text below.
                        if (textContent.gameObject.GetComponent<LocaleText_uGUI>() == null)
                        {
                            var localizu = textContent.gameObject.AddComponent<LocaleText_uGUI>();
                            localizu.txtID = "txt_help_colored_gumball";
                        }
                        else
                        {
                            textContent.gameObject.GetComponent<LocaleText_uGUI>().txtID = "txt_help_colored_gumball";
                        }
                        textContent.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_help_colored_gumball");
                        break;
                    case "licorisemachinehelp":
                        if (textContent.gameObject.GetComponent<LocaleText_uGUI>() == null)
                        {
                            var localizu = textContent.gameObject.AddComponent<LocaleText_uGUI>();
                            localizu.txtID = "txtLicoriceHelp2";
                        }
                        else
                        {
                            textContent.gameObject.GetComponent<LocaleText_uGUI>().txtID = "txtLicoriceHelp2";
                        }
                        textContent.text =  Singleton<LocaleManager>.Instance.GetTextFromID("txtLicoriceHelp2");
                        // This case overrides the default position set above: (-285, 220) in
                        // landscape-right and (0, 280) otherwise.
                        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(-285, 220, 0);
                        }
                        else
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(0, 280, 0);
                        }
                        break;
                    case "largepizzahelp":
                        if (textContent.gameObject.GetComponent<LocaleText_uGUI>() == null)
                        {
                            var localizu = textContent.gameObject.AddComponent<LocaleText_uGUI>();
                            localizu.txtID = "txt_help_large_pizza";
                        }
                        else
                        {
                            textContent.gameObject.GetComponent<LocaleText_uGUI>().txtID = "txt_help_large_pizza";
                        }
                        textContent.text =  Singleton<LocaleManager>.Instance.GetTextFromID("txt_help_large_pizza");
                        break;
                    case "bigjawbreakerhelp":
                        if (textContent.gameObject.GetComponent<LocaleText_uGUI>() == null)
                        {
                            var localizu = textContent.gameObject.AddComponent<LocaleText_uGUI>();
                            localizu.txtID = "txt_help_jaybreaker";
                        }
                        else
                        {
                            textContent.gameObject.GetComponent<LocaleText_uGUI>().txtID = "txt_help_jaybreaker";
                        }
                        textContent.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_help_jaybreaker");
                        // Only this case resizes the panel (420 by 230) and its text (400 by 85).
                        // No other path in this class changes these sizes, so they stay in effect
                        // for later enables.
                        transform.Find("MainContent/MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(420, 230);
                        transform.Find("MainContent/MainContent/Content/Text").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 85);
                        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(150, 200, 0);
                        }
                        else
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(100, 215, 0);
                        }
                        break;
                    case "bubblemachinehelp":
                        if (textContent.gameObject.GetComponent<LocaleText_uGUI>() == null)
                        {
                            var localizu = textContent.gameObject.AddComponent<LocaleText_uGUI>();
                            localizu.txtID = "txtBubbleMachine";
                        }
                        else
                        {
                            textContent.gameObject.GetComponent<LocaleText_uGUI>().txtID = "txtBubbleMachine";
                        }
                        textContent.text = Singleton<LocaleManager>.Instance.GetTextFromID("txtBubbleMachine");
                        // Same portrait placement as the licorice case, (0, 280); in
                        // landscape-right the Y value is 215 instead of 220.
                        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(-285, 215, 0);
                        }
                        else
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(0, 280, 0);
                        }
                        break;
                    case "bigwormwithmorehealthhelp":
                        if (textContent.gameObject.GetComponent<LocaleText_uGUI>() == null)
                        {
                            var localizu = textContent.gameObject.AddComponent<LocaleText_uGUI>();
                            localizu.txtID = "txtBigWorm";
                        }
                        else
                        {
                            textContent.gameObject.GetComponent<LocaleText_uGUI>().txtID = "txtBigWorm";
                        }

                        textContent.text =  Singleton<LocaleManager>.Instance.GetTextFromID("txtBigWorm");
                        // Same as the default position, except the landscape Y value is 210
                        // instead of 170.
                        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(50, 210, 0);
                        }
                        else
                        {
                            transform.Find("MainContent/MainContent").localPosition = new Vector3(0, 200, 0);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The tap sound plays only when input is allowed. Closing then goes through OnClose, which
    /// checks canInput again before disabling input and popping the screen.
    /// </summary>
    public void OnContinuePressed()
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(transform);
            OnClose();
        }
    }


    /// <summary>
    /// When input is blocked, this call does nothing and the dialog stays open.
    /// </summary>
    public void OnClose()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay();
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }


    /// <summary>
    /// Runs whenever the dialog object is disabled, however it was closed. It looks up the entry
    /// for the current level again instead of keeping the one from OnEnable, so it acts on whatever
    /// level and settings are current at that moment.
    /// </summary>
    private void OnDisable()
    {
        if (Constants.showHelp && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && GamePlayUI.instance.HelpDetails != null && GamePlayUI.instance.HelpDetails.lst_HelpDetails.Count > 0)
        {
            HelpDetails helpUnlockDetails = GamePlayUI.instance.HelpDetails.lst_HelpDetails.Find(o => o.HelpLevel == UserProfile.CurrentLevel);
            if (helpUnlockDetails != null)
            {
                // Each listed HelpDesc selects one help component type on GamePlay's transform and
                // calls its FinishThisHelp. Unlisted values call nothing.
                switch (helpUnlockDetails.HelpDesc)
                {
                    case "coloredgumballhelp":
                        GamePlay.instance.transform.GetComponent<ColoredGumBallHelp>().FinishThisHelp();
                        break;
                    case "largepizzahelp":
                        GamePlay.instance.transform.GetComponent<LargePizzaHelp>().FinishThisHelp();
                        break;
                    case "licorisemachinehelp":
                        GamePlay.instance.transform.GetComponent<LicorizeMachineHelp>().FinishThisHelp();
                        break;
                    case "bigjawbreakerhelp":
                        GamePlay.instance.transform.GetComponent<BigJawBreakerHelp>().FinishThisHelp();
                        break;
                    case "bubblemachinehelp":
                        GamePlay.instance.transform.GetComponent<BubbleMachineHelp>().FinishThisHelp();
                        break;
                    case "bigwormwithmorehealthhelp":
                        GamePlay.instance.transform.GetComponent<BigWormWithMoreHealthHelp>().FinishThisHelp();
                        break;
                }
            }

        }
    }
}
