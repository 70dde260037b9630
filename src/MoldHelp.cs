/*
 * Runs a two-step guided help on the game board, with all of its overlay objects built under one
 * helpRoot canvas. Start builds that overlay: a dark background, five highlighted board cells, a
 * localized help dialog and a hand animation, and it enables input once these are in place.
 * finish1Start2 and its coroutine Start2 clear the first step's overlay children and, after a
 * pause, rebuild the background over three of those cells and register them in HelpMatchCandyCount
 * before opening a dialogue popup. FinishFirstStep runs finish1, which clears the overlay without
 * building a new step. FinishThisHelp or a tap on SkipBtn leads to finishThisHelp, which unpauses
 * the game, unlocks orientation and destroys the overlay and this component.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class MoldHelp : MonoBehaviour
{
    /// <summary>
    /// Holds the candies of the currently highlighted cells; each step clears it before adding, so
    /// two steps' entries never mix.
    /// </summary>
    private List<GameObject> candyList = new List<GameObject>();
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    /// <summary>
    /// Parent of every overlay object for this help; step teardowns destroy its children but keep
    /// it, and only finishThisHelp destroys the root itself.
    /// </summary>
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    /// <summary>
    /// Assigned from GameProcess in Start and used by OnTouchUpEvent to turn screen touches into
    /// rays.
    /// </summary>
    private Camera boardCam;

    /// <summary>
    /// Unity runs this Start as a coroutine, so the waits at the end delay the hand animation by
    /// 0.2s and re-enable input only after 0.5s in total.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        //==== SCREEN ORIENTATION CODE ==========
        OrientationDetector.Instance.LockOrientation(true);
        //==== SCREEN ORIENTATION CODE ==========

        boardCam = GameProcess.instance.boardCam;

        // The root gets its own Canvas with overrideSorting and sortingOrder 2, so the help draws
        // by that order rather than inheriting the gameplay canvas order.
        helpRoot = new GameObject("MoldHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        // The BlackBg child is forced active and visible and tinted opaque dark purple, and the
        // anchored position keeps x and y but sets z to 0.
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f, 8f/255f, 37f/255f, 255f/255f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

        // Intro positions are set per orientation on the shared BlackBgHelp instance before it is
        // used below.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        candyList.Clear();
        // Cells [3][4], [4][4] and [5][4] share the second index and [3][2], [3][6] share the
        // first; the same five cells are added in the same order to both lists.
        candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[5][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][6]._Candy);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);


        //==== SCREEN ORIENTATION CODE ==========
        if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            // In portrait only, the objective panel's parent is moved to z -650; Start2, finish1
            // and OnDisable set it back to 0.
            var pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        //==== SCREEN ORIENTATION CODE ==========

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
        // Scale zero keeps the dialog invisible until its scale changes; the StartAnimation
        // trigger is fired on its Animator below.
        helpDialog.transform.localScale = Vector3.zero;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // The LocaleText_uGUI component is added before the text is set by the key
        // txtGumball_help.
        helpText.setTextWithID("txtGumball_help");
        
        var tempFairyPos = helpDialog.transform.Find("Fairy").localPosition;
        // Only the Fairy's z changes, to -5; its x and y are kept.
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(tempFairyPos.x, tempFairyPos.y, -5);

        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

        //==== SCREEN ORIENTATION CODE ==========
        BlackBgHelp.instance.PortraitPosition = new Vector2(125, 250);
        // Only LandscapeRight and Portrait are matched below; in any other orientation the dialog
        // keeps the position set above.
        BlackBgHelp.instance.LandScapePosition = new Vector2(200, 260);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10f);
        //==== SCREEN ORIENTATION CODE ==========

        //==== SCREEN ORIENTATION CODE ==========
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        //==== SCREEN ORIENTATION CODE ==========

        yield return new WaitForSeconds(.2f);
        // Started through this component, so the hand animation coroutine is tied to this
        // component.
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
        yield return new WaitForSeconds(.3f);
        
        InputController.Instance.EnableInput();
    }

    /// <summary>
    /// Clears the match list and the block overlay first, then starts Start2 by name.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        StartCoroutine(nameof(Start2));
    }
    
    /// <summary>
    /// Sequence: tear down, wait 0.5s, disable input again, wait 1.7s, rebuild, open popup, wait
    /// 0.5s, enable input; about 2.7s in all.
    /// </summary>
    private System.Collections.IEnumerator Start2()
    {
        //==== SCREEN ORIENTATION CODE ==========
        if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            var pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;

            // Here sorting override is cleared only in portrait, while finish1 and OnDisable clear
            // it in every orientation.
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }
        //==== SCREEN ORIENTATION CODE ==========

        BlackBgHelp.instance.StopHandAnimation();
        InputController.Instance.DisableInput();

        // The hand under BlackBgHelp(Clone) is destroyed first; the loop below then destroys every
        // remaining child, since Destroy takes effect at frame end and iterating is unaffected.
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        }

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        yield return new WaitForSeconds(.5f);
        // Disabling again after the wait means any enable made during the first 0.5s does not last
        // through the 1.7s pause.
        InputController.Instance.DisableInput();

		yield return new WaitForSeconds(1.7f);

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 255f / 255f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
            blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        candyList.Clear();
        // The second step keeps three of the first step's five cells: [5][4], [3][2] and [3][6].
        candyList.Add(GamePlay.instance._BlockList[5][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][6]._Candy);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        // HelpMatchCandyCount now holds exactly these three cells; every finishing path clears it
        // again.
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        
        StackManager.Instance.SpawnUIScreen("HelpDiloguePopup", false, true);

        yield return new WaitForSeconds(.5f);
        InputController.Instance.EnableInput();
    }

    /// <summary>
    /// Ends the current step without starting another: clears the match list and block overlay,
    /// then starts finish1 by name.
    /// </summary>
    public void FinishFirstStep()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine(nameof(finish1));
    }
    
    /// <summary>
    /// Unlike Start2, this resets the objective panel's z and sorting in every orientation and
    /// rebuilds nothing; input comes back after 1.3s.
    /// </summary>
    private System.Collections.IEnumerator finish1()
    {
        InputController.Instance.DisableInput();

        var pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
        pos.z = 0f;
        GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;

        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        }

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        yield return new WaitForSeconds(.5f);
        InputController.Instance.DisableInput();

        yield return new WaitForSeconds(.8f);

        InputController.Instance.EnableInput();
    }

    /// <summary>
    /// Clears isHelpOn at once and runs finishThisHelp 0.1s later; the skip path waits 0.5s and
    /// leaves isHelpOn unchanged.
    /// </summary>
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke(nameof(finishThisHelp), .1f);
    }

    /// <summary>
    /// Touch up and mouse up both route to the same handler; OnDisable removes both.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Unity also calls OnDisable when this component is destroyed, so finishThisHelp ends with the
    /// objective panel reset and the handlers removed.
    /// </summary>
    private void OnDisable()
    {
        //==== SCREEN ORIENTATION CODE ==========
        if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            var pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }

        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        //==== SCREEN ORIENTATION CODE ==========

        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// The button is named SkipBtn so OnTouchUpEvent's name check can match it, and it is parented
    /// under helpRoot so finishThisHelp destroys it.
    /// </summary>
    void GenerateSkipBtn()
    {
        GameObject prefabSkipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        prefabSkipBtn.name = "SkipBtn";
        prefabSkipBtn.transform.SetParent(helpRoot.transform);
        prefabSkipBtn.transform.localScale = new Vector3(1f, 1f, 1f);

        //==== SCREEN ORIENTATION CODE ==========
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490F, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350F, -210);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            prefabSkipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else  if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            prefabSkipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        //==== SCREEN ORIENTATION CODE ==========

        GameObject skipBtnTextObj = prefabSkipBtn.transform.Find("btnTxt").gameObject;
        Text btnSkipText = skipBtnTextObj.GetComponent<Text>();
        btnSkipText.gameObject.AddComponent<LocaleText_uGUI>();
        btnSkipText.setTextWithID("txt_skip");
    }

    private void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        // A 2D ray of length 10 from the camera ray's origin, hitting only colliders on layer 8.
        var hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
        if (hit.collider != null)
        {
            // A tap on btnPurple(Clone) only plays the tap sound and calls the input methods; it
            // does not advance the help here.
            if (hit.transform.name.Equals("btnPurple(Clone)"))
            {
                if (InputController.canInput)
                {
                    InputController.Instance.DisableInputForDelay(.5f);
                    InputController.Instance.EnableInput();
                    UIAudioController.Instance.PlayButtonTapSound();
                }
            }

            // Skipping performs the same cleanup as FinishThisHelp but waits 0.5s before
            // finishThisHelp.
            if (hit.transform.name.Equals("SkipBtn"))
            {
                if (InputController.canInput)
                {
                    UIAudioController.Instance.PlayButtonTapSound();
                    GamePlayUI.instance.HelpMatchCandyCount.Clear();
                    BlackBgHelp.instance.BlackBgBlockDisable();
                    Invoke(nameof(finishThisHelp), .5f);
                }
            }
        }
    }

    /// <summary>
    /// Resets MoldHelpCount, hides the help screen, unpauses and unlocks orientation before
    /// destroying the overlay root with all its children.
    /// </summary>
    public void finishThisHelp()
    {
        GamePlay.instance.MoldHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;

        //===== SCREEN ORIENTATION CODE ==============
        OrientationDetector.Instance.UnlockOrientation(true);
        //===== SCREEN ORIENTATION CODE ==============
        Destroy(helpRoot);
        // Destroying this component triggers OnDisable, which unsubscribes the touch handlers.
        Destroy(transform.GetComponent<MoldHelp>());
    }
}
