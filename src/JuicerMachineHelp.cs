/*
 * Runs a two-step tutorial overlay on the game board. Start builds an overlay root with its own
 * sorting canvas, a dark backdrop that leaves five board cells visible through BlackBgHelp, a
 * localized dialog and a hand animation, then enables input. finish1Start2 ends step one and runs
 * Start2, which clears the overlay's children and rebuilds it around a different pair of cells.
 * Throughout, showMatch and showMatchStop restart each other every three seconds. Taps arrive
 * through IT_Gesture events subscribed in OnEnable, and both exit paths end in finishThisHelp,
 * which unlocks orientation and destroys the overlay and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class JuicerMachineHelp : MonoBehaviour
{
    /// <summary>
    /// Candy objects of the highlighted pair; refilled at each step and read by showMatch,
    /// showMatchStop and OnDisable, which send them the "stopHint" trigger.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();
    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;
    Transform block1, block2;
    Camera boardCam;
    /// <summary>
    /// Gate for the skip tap in OnTouchUpEvent; only SetSkipBtnTap sets it to true.
    /// </summary>
    bool SkipBtnTap;
    GameObject okBtn;
    Text helpokText;


    /// <summary>
    /// Runs as a coroutine so the hand animation and input enabling can be delayed after the
    /// overlay is built.
    /// </summary>
    IEnumerator Start()
    {
        // Orientation stays locked for the whole tutorial and is released in finishThisHelp.
        Singleton<OrientationDetector>.Instance.LockOrientation(true);
        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("JuicerMachineHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        // The negative local z places the overlay root in front of the gameplay canvas content.
        helpRoot.transform.localPosition = new Vector3(0, 0, -500f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        // A separate Canvas with overrideSorting and order 2 lets the overlay draw above content
        // at lower sorting orders regardless of its parent canvas.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;
        GameObject blackBg = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the backdrop's anchored x and y but forces its anchored z to 0.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true; ;
        // Opaque dark tint (alpha 1); Start2 applies the same colour to its new backdrop.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378f, -1200);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // Step one highlights the candies in cells [3][4] and [4][4]; Start2 uses [4][4] and
        // [4][5].
        candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        // Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it.
        StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        // Cells [5][0], [5][4] and [5][8] stay visible in both steps; Start2 and FinishThisHelp
        // relayer the juicer part of [5][4].
        blockViewlist.Add(GamePlay.instance._BlockList[5][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][8]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        // The same five cells go into HelpMatchCandyCount; every exit path clears this list.
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        // In portrait the objective panel's parent is pulled to z -650 so it shows over the
        // backdrop; Start2 and OnDisable put it back to 0.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        GameObject helpDialog = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -200.0f);
        // The dialog starts at zero scale.
        helpDialog.transform.localScale = Vector3.zero;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txtJuicerMachineHelp1");
  
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 275f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170f, 150f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
        // Only LandscapeLeft and Portrait are handled; any other orientation keeps the
        // localPosition set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        // Input is enabled 0.5 s after the dialog appears: 0.2 s before the hand animation starts,
        // then 0.3 s more.
        yield return new WaitForSeconds(0.2f);
        // Passes 0 here; Start2 passes 1 with the same list and the same 3.
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
        yield return new WaitForSeconds(0.3f);
        InputController.Instance.EnableInput();
    }
    /// <summary>
    /// Public entry for the second step: clears step one's highlight state before the rebuild
    /// coroutine runs.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }
    IEnumerator Start2(){
        
        Vector3 pos;
        // Undoes step one's portrait z offset and sorting override on the objective panel.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }
        BlackBgHelp.instance.StopHandAnimation();
        // Input stays off during the rebuild and is disabled again after the first half second; it
        // returns only at the end of this coroutine.
        InputController.Instance.DisableInput();
        // The hand is destroyed by its path first, then every remaining overlay child is destroyed
        // in the loop below.
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        }
        // Destroy is deferred to the end of the frame, so removing children while iterating the
        // transform does not disturb the loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // Two half-second waits give a full second between teardown and the new overlay.
        yield return new WaitForSeconds(0.5f);
        InputController.Instance.DisableInput();
        yield return new WaitForSeconds(0.5f);
        GameObject blackBg = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378f, -1200);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);
        // A second showMatch cycle is started for the new candy pair.
        StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][8]);
        
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        // Moves the juicer cell's mixer-top to z -2.2; FinishThisHelp moves it to 0.3.
        SetJuicerMachineLayer(GamePlay.instance._BlockList[5][4]._Candy);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            // Re-enables the panel's sorting override that was turned off at the start of this
            // step.
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        GameObject helpDialog = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -200.0f);
        helpDialog.transform.localScale = Vector3.zero;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpText, "txtJuicerMachineHelp2");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 275f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170f, 150f);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
        yield return new WaitForSeconds(0.3f);
        InputController.Instance.EnableInput();
    }
    /// <summary>
    /// Arms the skip tap and raises the button and its label from the 0.5 alpha set in
    /// GenerateSkipBtn to full opacity.
    /// </summary>
    void SetSkipBtnTap()
    {
        SkipBtnTap = true;
        if (okBtn != null)
            okBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        if (helpokText != null)
            helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);
    }
    /// <summary>
    /// Subscribes touch-up and mouse-button-up to the same handler; OnDisable removes both.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Runs when the component is disabled or destroyed, including through finishThisHelp, so the
    /// panel is restored and the hints are stopped on every exit.
    /// </summary>
    void OnDisable()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
        // Stops the stop-half of the hint cycle, then sends "stopHint" to each candy that still
        // exists.
        StopCoroutine("showMatchStop");
        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                if (candy != null)
                {
                    candy.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }
        }
    }
    /// <summary>
    /// Creates the skip button under the overlay root, half transparent and named "SkipBtn" so
    /// OnTouchUpEvent can recognise it by name.
    /// </summary>
    void GenerateSkipBtn()
    {
        okBtn = null;
        okBtn = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        okBtn.name = "SkipBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1, 1, 1);
        ((Image)okBtn.GetComponent<Image>()).color = new Color(1, 1, 1, 0.5f);
        // The portrait and landscape positions differ only in y; the z of -210 keeps the button in
        // front of the backdrop.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350f, -210f);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            ((RectTransform)okBtn.transform).GetComponent<RectTransform>().anchoredPosition3D =  btnSkip.instance.LandScapeSkipBtnPosition;
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
            ((RectTransform)okBtn.transform).GetComponent<RectTransform>().anchoredPosition3D =   btnSkip.instance.PortraitSkipBtnPosition;
        GameObject okBtnText = okBtn.transform.Find("btnTxt").gameObject;
        // Keeps a reference to the label so SetSkipBtnTap can restore its alpha.
        helpokText = null;
        helpokText = okBtnText.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpokText, "txt_skip");
        helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    /// <summary>
    /// Converts the screen point through the board camera and tests hits by object name.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
    {
        Ray pointerRay = boardCam.ScreenPointToRay(pos);

        // The 2D raycast runs 10 units and hits only layer 8 (mask 1<<8 = 256).
        RaycastHit2D hit = Physics2D.Raycast(pointerRay.origin, pointerRay.direction, 10f, 1<<8);

        if (hit.collider != null)
        {
            // A tap on the purple button plays the tap sound after calling
            // DisableInputForDelay(0.5f) and EnableInput.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<InputController>.Instance.EnableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }
            // A skip needs input allowed and SkipBtnTap set; it clears the highlight now and ends
            // the tutorial 0.5 s later.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput && SkipBtnTap)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", 0.5f);
            }
        }
    }
    /// <summary>
    /// Public exit: resets the juicer layer on cell [5][4], clears isHelpOn and the highlights,
    /// then ends the tutorial 0.1 s later.
    /// </summary>
    public void FinishThisHelp()
    {
        ResetJuicerMachineLayer(GamePlay.instance._BlockList[5][4]._Candy);
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp",0.1f);
    }

    /// <summary>
    /// Final teardown shared by both exits: stops both hint coroutines, unpauses, resets
    /// JuicerMachineHelpCount, unlocks orientation, then destroys the overlay root with all its
    /// children and this component.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlayUI.instance.disablehelpOnScreen();

        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.JuicerMachineHelpCount = 0;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        Destroy(GetComponent<JuicerMachineHelp>());
    }

    /// <summary>
    /// Each coroutine waits 3 s and starts the other while candyList is non-empty. Starting at t=0,
    /// showMatchStop begins at 3 s, sends stopHint at 6 s, and showMatch runs again until 9 s. An
    /// empty list ends the cycle.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                if (candy != null)
                {
                }
            }
            StartCoroutine("showMatchStop");
        }
    }

    IEnumerator showMatchStop()
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                if (candy != null)
                {
                    candy.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }
            StartCoroutine("showMatch");
        }
    }

    /// <summary>
    /// Needs a "Juice_machine/mixer-top" child; if Find returns null, the position access throws.
    /// </summary>
    void SetJuicerMachineLayer(GameObject candy)
    {
        Vector3 rePos = candy.transform.Find("Juice_machine/mixer-top").transform.position;
        rePos.z = -2.2f;
        candy.transform.Find("Juice_machine/mixer-top").transform.position = rePos;
    }
    /// <summary>
    /// Sets the same world z back to 0.3 and has the same child requirement as
    /// SetJuicerMachineLayer.
    /// </summary>
    void ResetJuicerMachineLayer(GameObject candy)
    {
        Vector3 rePos = candy.transform.Find("Juice_machine/mixer-top").transform.position;
        rePos.z = 0.3f;
        candy.transform.Find("Juice_machine/mixer-top").transform.position = rePos;
    }
}
