/*
 * Runs a two-step scripted tutorial overlay on the game board. Start locks orientation, builds a
 * separately sorted canvas under the gameplay UI canvas, adds a tinted background, and hands a
 * fixed set of board blocks to BlackBgHelp and GamePlayUI.HelpMatchCandyCount. It then shows a
 * localized help dialog, starts the hand animation and re-enables input. finish1Start2 launches
 * Start2, which clears helpRoot's children and rebuilds the same overlay for a second block set.
 * Throughout, showMatch and showMatchStop hand control to each other over the shared candyList,
 * and finishThisHelp tears everything down, which also runs OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LannoLin.Controllers;
using System.Collections.Generic;


public class FruitTartHelp : MonoBehaviour {

    Transform block, candy;
    /// <summary>
    /// helpRoot is the parent of every overlay object this component creates, and finishThisHelp
    /// destroys it. okBtn is built by GenerateSkipBtn and its alpha is raised by SetSkipBtnTap.
    /// </summary>
    GameObject maskBg, helpRoot, okBtn;
    Transform block1, block2;
    Camera boardCam;
    /// <summary>
    /// Holds the two candies of the current step. It is cleared and refilled at each step, read by
    /// showMatch and showMatchStop, and sent "stopHint" again in OnDisable.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();
    /// <summary>
    /// Gate for the skip button: a tap on it has no effect until SetSkipBtnTap sets this to true.
    /// </summary>
    bool SkipBtnTap;
    Text helpokText;

    /// <summary>
    /// Unity runs Start as a coroutine, so the two waits at the end spread setup over 0.5 s. Input
    /// is enabled only after the hand animation has had 0.3 s to start.
    /// </summary>
    IEnumerator Start()
    {
        // The lock stays in place until finishThisHelp unlocks it.
        Singleton<OrientationDetector>.Instance.LockOrientation(true);

        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("FruitTartHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // A Canvas with overrideSorting makes the overlay use its own sortingOrder of 2 instead of
        // inheriting the parent canvas's order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;


        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y but forces the anchored z to 0.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f); 
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        // The background colour is RGB (32, 8, 37) out of 255, fully opaque.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);


        // These values sit on the shared BlackBgHelp instance; Start2 writes the same numbers
        // again.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345.0f, -500.0f, -600.0f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110.0f, -378.0f, -1200.0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        // First step: the candies at [2][3] and [2][4]. showMatch is started by name so that
        // StopCoroutine("showMatch") in finishThisHelp can stop it.
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
        StartCoroutine("showMatch");

        // Builds 26 entries in this order: the two candy blocks, all of row 3 (cols 0 to 7),
        // [4][2], [4][5], [5][2], [5][5], all of row 6, then [7][2], [7][5], [8][2] and [8][5].
        // The same list, in the same order, goes to BlackBgBlock, HelpMatchCandyCount and
        // StartHandAnimation.
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][5]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // Clearing before AddRange leaves exactly this step's 26 blocks in the shared list. The
        // list is cleared again by finish1Start2, by a skip tap and by FinishThisHelp.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // Only in portrait, and only z changes: the objective root's parent moves to z = -650.
        // Start2 and OnDisable set it back to 0.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120.0f, -380.0f, -200.0f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		// The LocaleText_uGUI component is added before setTextWithID writes the localized string
		// for this step.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
        LocalizationExtention.setTextWithID(helpText, "txtFruitTartHelp1");

        // Keeps the Fairy child's x and y and forces its z to -5.
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5.0f);

        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

        // Only LandscapeLeft and Portrait are handled below. In any other orientation the dialog
        // keeps the localPosition (-120, -380, -200) set earlier.
        BlackBgHelp.instance.PortraitPosition = new Vector2(125.0f, 275.0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170.0f, 265.0f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;            
        }
        
        // Timeline from this point: 0.2 s, then the hand animation starts over the same block
        // list; 0.3 s later, input is enabled.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Advances to the second step. It empties the shared match list and calls BlackBgBlockDisable
    /// before Start2 rebuilds the overlay.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    IEnumerator Start2()
    {
        // In portrait this restores the objective root's z to 0 and turns off its canvas override
        // sorting. The second-step setup below turns both back on.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;

            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }

        BlackBgHelp.instance.StopHandAnimation();
        Singleton<InputController>.Instance.DisableInput();

        // Removes the hand under the background clone by its path when it exists. The loop below
        // then destroys every remaining child of helpRoot.
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);

        // Destroy is deferred until the end of the frame, so the children can be enumerated safely
        // while they are destroyed. helpRoot itself is kept and reused.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Two 0.5 s waits make a 1 s pause between teardown and rebuild, with input disabled again
        // between them.
        yield return new WaitForSeconds(0.5f);
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(0.5f);

        // A new background is built under the same helpRoot. Here only its colour and its anchored
        // z are set.
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);

        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345.0f, -500.0f, -600.0f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110.0f, -378.0f, -1200.0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        candyList.Clear();
        // Second step: the candies at [4][3] and [4][4], with the hint loop restarted on them.
        candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        StartCoroutine("showMatch");

        // Also 26 entries: the two candy blocks, row 3 cols 0 to 2 and 5 to 7, [4][2], [4][5], row
        // 5 cols 2 to 5, all of row 6, then [7][2], [7][5], [8][2] and [8][5].
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][5]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // Override sorting is re-enabled here because it was set to false at the start of Start2.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;            
        }

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120.0f, -380.0f, -200.0f);
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		LocalizationExtention.setTextWithID (helpText, "txtFruitTartHelp2");

        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5.0f);

        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

        // The tag positions are not written here, so the values Start left on the shared
        // BlackBgHelp instance remain.
        BlackBgHelp.instance.PortraitPosition = new Vector2(125.0f, 275.0f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170.0f, 265.0f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Arms the skip button and raises the button image and its text from alpha 0.5 to 1. The null
    /// checks cover calls made before GenerateSkipBtn has created them.
    /// </summary>
    void SetSkipBtnTap()
    {
        SkipBtnTap = true;
        if (okBtn != null)
        {
            okBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        if (helpokText != null)
        {
            helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1f);
        }
    }

    /// <summary>
    /// Touch-up and mouse-button-1-up share one handler. OnDisable removes both, so the
    /// subscriptions must stay paired or the handler would outlive the component.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        // Runs when the component is destroyed by finishThisHelp. Portrait restores z to 0, and
        // override sorting is switched off in every orientation.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;            
        }

        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
        StopCoroutine("showMatchStop");
        // Each candy is null-checked because it may already have been destroyed on the board.
        if (candyList.Count > 0)
        {
            foreach (GameObject obj in candyList)
            {
                if (obj != null)
                {
                    obj.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }
        }
    }

    /// <summary>
    /// Creates the skip button dimmed to alpha 0.5. Its name must be "SkipBtn", the exact string
    /// OnTouchUpEvent compares against.
    /// </summary>
    void GenerateSkipBtn()
    {
        okBtn = null;
        okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
        okBtn.name = "SkipBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        okBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
        // Both layouts put the button at z = -210. As with the dialog, only LandscapeLeft and
        // Portrait get a position.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -470f, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }


        // The label is the "btnTxt" child. It is localized, then dimmed to alpha 0.5 to match the
        // button image.
        GameObject helpokTxt = okBtn.transform.Find("btnTxt").gameObject;
        helpokText = null;
        helpokText = helpokTxt.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        LocalizationExtention.setTextWithID(helpokText, "txt_skip");
        helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    /// <summary>
    /// Casts from boardCam through the touch point. The 2D raycast reaches at most 10 units and
    /// hits only layer 8 (mask 1 &lt;&lt; 8 = 256). Names are compared exactly, including the
    /// "(Clone)" suffix Unity appends to instantiated objects.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, (1 << 8));
        if (hit.collider != null)
        {
            if (hit.transform.name.Equals("btnPurple(Clone)"))
            {
                if (InputController.canInput)
                {
                    Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                    Singleton<InputController>.Instance.EnableInput();
                    Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                }
            }

            if (hit.transform.name.Equals("SkipBtn"))
            {
                // Needs both global input permission and SkipBtnTap. The string passed to Invoke
                // must match the lowercase finishThisHelp, which runs 0.5 s later.
                if (InputController.canInput && SkipBtnTap)
                {
                    Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                    GamePlayUI.instance.HelpMatchCandyCount.Clear();
                    BlackBgHelp.instance.BlackBgBlockDisable();
                    Invoke("finishThisHelp", 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Public finish path: it clears isHelpOn, which the skip path does not, then calls
    /// finishThisHelp after 0.1 s.
    /// </summary>
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp", 0.1f);
    }

    /// <summary>
    /// Final teardown: it stops both hint coroutines by name, unpauses, resets FruitTartHelpCount
    /// to 0 and unlocks orientation. It then destroys helpRoot and this component, and destroying
    /// the component triggers OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.FruitTartHelpCount = 0;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        Destroy(transform.GetComponent<FruitTartHelp>());
        
    }

    /// <summary>
    /// Hint loop: this waits 3 s, then starts showMatchStop. That waits another 3 s, sends
    /// "stopHint" and restarts this one. So "stopHint" fires at 6 s, 12 s and so on after a step
    /// begins, for as long as candyList is non-empty.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            StartCoroutine("showMatchStop");
        }
    }

    IEnumerator showMatchStop()
    {
        yield return new WaitForSeconds(3f);
        // An empty candyList ends the loop, because showMatch is not restarted.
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
}
