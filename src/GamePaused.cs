/*
 * Runs the pause panel. Enabling it stops the match hint, marks the game paused, locks
 * orientation, lifts the pause button's canvas above the panel, and hides or moves the vibrate and
 * 3D-touch buttons depending on device support. Escape and outside clicks are ignored until
 * EnableOtherClick runs one second later. Resume, outside click, Escape and exit all end in
 * OnCloseAnimation, which shrinks the buttons, slides the other children away and restores the
 * pause button's sorting after half a second. OnDisable resumes the game unless exit was pressed.
 */
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class GamePaused : MonoBehaviour
{
    public Transform SettingContent;
    [HideInInspector]
    public bool isPanelOpen = false;
    /// <summary>
    /// Makes OnCloseAnimation start its tweens once per opening; OnEnable resets it.
    /// </summary>
    bool isCloseCalled=false;
    /// <summary>
    /// Set by EnableOtherClick; Escape and outside clicks do nothing while it is false.
    /// </summary>
    bool isOtherClickEnable = false;
    /// <summary>
    /// When true, OnDisable does not resume the game or reset the pause button.
    /// </summary>
    bool isQuitPressed = false;
    /// <summary>
    /// OnEnable runs on every opening, so this keeps the 3D-touch button's stored positions from
    /// being lowered more than once.
    /// </summary>
    bool is3DTouchShifted = false;
    private void OnEnable()
    {
        MatchIndicator.instance.StopHint();
        StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.GamePlaySetting_Button_sound));
        // Blocks input for 0.5 s while the panel opens.
        InputController.Instance.DisableInputForDelay(0.5f);
        GamePlayUI.instance.isGamePaused = true;
        OrientationDetector.Instance.LockOrientation();
        isCloseCalled = false;
        // Sort order 2 draws the pause button above the panel; OnDisable and SetPauseButtonCanvase
        // set it back to 0 with override off.
        GamePlayUI.instance.btnPause.GetComponent<Canvas>().overrideSorting = true;
        GamePlayUI.instance.btnPause.GetComponent<Canvas>().sortingOrder = 2;

        if (!AudioManager.isVibrateSupported)
        {
            Transform t1 = transform.Find("Paused-Content/Conent/btn-vibrate");
            if (t1 != null)
            {
                t1.gameObject.SetActive(false);
            }
        }
        // The 3D-touch button stays visible only when the audio manager's flag and the device's
        // pressure support are both true.
        if (!AudioManager.is3DTouchAvailable|| !UnityEngine.Input.touchPressureSupported)
        {
            Transform t1 = transform.Find("Paused-Content/Conent/btn-3dTouch");
            if (t1 != null)
            {
                t1.gameObject.SetActive(false);
            }
        }
        else if(!AudioManager.isVibrateSupported && !is3DTouchShifted)
        {
            Transform t1 = transform.Find("Paused-Content/Conent/btn-3dTouch");
            if (t1 != null)
            {
                Vector3 postoion = t1.GetComponent<RectTransform>().anchoredPosition3D;
                Vector3 PosmoveUp = new Vector3(postoion.x, postoion.y - 90, postoion.z);
                UIPopup_Position up = t1.GetComponent<UIPopup_Position>();

                // With the vibrate button hidden, the 3D-touch button's portrait and landscape
                // positions drop 90 units on y, so a stored y of 0 becomes -90.
                up.PortraitPostion = new Vector2(up.PortraitPostion.x, up.PortraitPostion.y - 90);
                up.LandscapePosition = new Vector2(up.LandscapePosition.x, up.LandscapePosition.y - 90);
                is3DTouchShifted = true;
            }
        }
        // Orientation stays locked and outside clicks stay disabled until this fires one second
        // later.
        Invoke("EnableOtherClick", 1);
    }
    private void EnableOtherClick()
    {
        OrientationDetector.Instance.UnlockOrientation();
        isOtherClickEnable = true;
    }
    private void OnDisable()
    {
        MatchIndicator.instance.StartHint();
        if (!isQuitPressed)
        {
            GamePlayUI.instance.isGamePaused = false;
            GamePlayUI.instance.btnPause.GetComponent<Canvas>().sortingOrder = 0;
            GamePlayUI.instance.btnPause.GetComponent<Canvas>().overrideSorting = false;
            GamePlayUI.instance.ResumeGame();
        }
    }
    private void Update()
    {
        // Escape runs only the close animation, without the StackManager back call that onClose
        // adds.
        if (Input.GetKeyDown(KeyCode.Escape)==true&&isOtherClickEnable==true)
        {
            OnCloseAnimation();
        }
    }
    private void OnCloseAnimation()
    {
        if (!isCloseCalled)
        {
            isCloseCalled = true;
            // Children other than Paused-Content slide to anchored position (0, -900) over 0.5 s.
            foreach (Transform t in transform)
            {
                if (t.name.Equals("Paused-Content"))
                {
                    
                    // Buttons are reversed so the last in the hierarchy shrinks first, each
                    // starting 0.05 s after the previous one; with four buttons the delays are 0,
                    // 0.05, 0.10 and 0.15 s. Each Animator is disabled before its button's scale
                    // tween starts.
                    List<Button> buttons = t.Find("Conent").GetComponentsInChildren<Button>().ToList();
                    buttons.Reverse();
                    float delay = 0;
                    foreach (Button b in buttons)
                    {
                        b.GetComponent<Animator>().enabled = false;
                        b.transform.DOScale(Vector3.zero, 0.15f).SetDelay(delay);
                        delay += 0.05f;
                    }
                }
                else
                    t.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -900), 0.5f);
            }
            // Restarts the background's DOTween animation with id "1".
            transform.Find("blackbg").GetComponent<DOTweenAnimation>().DORestartById("1");
            // 0.5 s matches the slide-out duration.
            Invoke("SetPauseButtonCanvase", 0.5f);
        }
    }
    void SetPauseButtonCanvase()
    {
        GamePlayUI.instance.btnPause.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.btnPause.GetComponent<Canvas>().overrideSorting = false;
    }
    public void OnExitButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            // OnExit runs 0.4 s after the tap sound.
            Invoke("OnExit", 0.4f);

        }
    }
    public void OnOtherPlaceClicked()
    {
        if (isOtherClickEnable && InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            onClose();
        }
    }
    void OnExit()
    {
        // Set before the close starts so that OnDisable skips the resume.
        isQuitPressed = true;
        OnCloseAnimation();
        GamePlayUI.instance.OnQuitButtonPressed();
    }
    public void ActivateSettingsPanel()
    {
        GamePlayUI.instance.isGamePaused = true;
        // Pushes PausedScreen onto the stack, enables the panel's Image and collider, and sets its
        // z to -481.
        StackManager.Instance.SpawnUIScreen("PausedScreen", false);
        isPanelOpen = true;
        GetComponent<Image>().enabled = true;
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetComponent<RectTransform>().anchoredPosition3D.x, GetComponent<RectTransform>().anchoredPosition3D.y, -481);
    }
    public void OnResumeButtonPressed(Button clickedButton, bool ignoreInput = false)
    {
        // ignoreInput lets a caller bypass the input gate.
        if (InputController.canInput || ignoreInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_blue);
            Invoke("onClose", 0.4f);
        }
    }
    private void onClose()
    {
        OnCloseAnimation();
        StackManager.Instance.OnBackButtonPressed(true);
    }
}
