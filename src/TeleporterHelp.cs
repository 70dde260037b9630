/*
 * Runs a two-step teleporter tutorial overlay on the game board. Start builds a sorted UI root
 * under the gameplay canvas, dims the board except chosen cells, lifts the two teleporter visuals
 * above the dim layer, shows a localized dialog and a hand animation, then enables input.
 * finish1Start2, which is public, ends that step, and Start2 rebuilds the overlay with the blocked
 * and visible cell sets swapped. Meanwhile showMatch and showMatchStop pass control back and forth
 * on three-second waits to send a stopHint trigger to the candies in candyList. FinishThisHelp and
 * a SkipBtn tap both end in finishThisHelp, which stops those timers, resets game flags and
 * destroys helpRoot and this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;

public class TeleporterHelp : MonoBehaviour
{

    Transform block, candy;
    /// <summary>
    /// helpRoot is the parent of every object this tutorial creates; Start2 clears its children
    /// between steps and finishThisHelp destroys it whole.
    /// </summary>
    GameObject maskBg, helpRoot;
    /// <summary>
    /// Candies whose Animator gets the stopHint trigger each hint cycle; both steps fill it with
    /// the same six cells, [1][5] through [6][5], and the hint loop runs only while it is
    /// non-empty.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();
    public List<BlockManager> tempMatchList = new List<BlockManager>();
    Transform block1, block2;
    /// <summary>
    /// Used by OnTouchUpEvent to turn screen touches into board rays; assigned from GameProcess at
    /// the top of Start.
    /// </summary>
    Camera boardCam;
    /// <summary>
    /// Set only by GenerateOKBtn.
    /// </summary>
    GameObject okBtn;
    Text helpokText;
    /// <summary>
    /// The two teleporter cells, [0][5] and [4][3], whose sorting orders are raised in Start and
    /// must be put back by ResetViewCandyBlockLayer in Start2 or FinishThisHelp.
    /// </summary>
    List<BlockManager> teleportList = new List<BlockManager>();
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the waits at the end delay the hand
    /// animation and input without blocking the frame. Orientation is locked here and unlocked only
    /// in finishThisHelp.
    /// </summary>
    IEnumerator Start()
    {
        OrientationDetector.Instance.LockOrientation(true);
        boardCam = GameProcess.instance.boardCam;
        // The RectTransform must be added before the Canvas so the root is a UI element; the
        // Canvas with overrideSorting and sortingOrder 2 draws the overlay above the gameplay
        // canvas it is parented to.
        helpRoot = new GameObject("TeleporterHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;
        //Generate Manipulate blackbg
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        // The dim background is parented to helpRoot so Start2 and finishThisHelp remove it with
        // the root; its SpriteRenderer is forced on and tinted, and its anchored z is zeroed while
        // x and y are kept.
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255, 8f / 255, 37f / 255);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        // These intro positions live on the BlackBgHelp singleton; Start2 writes the same values
        // again.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        // Cleared before filling so a rerun never doubles the list; the fixed indices need a board
        // at least seven cells in the first dimension and six in the second, or the lookups throw.
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[1][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[5][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[6][5]._Candy);
        // Started by name so finishThisHelp can stop it with StopCoroutine(string); a coroutine
        // started from an IEnumerator would not be stopped that way.
        StartCoroutine("showMatch");

        // Step one: the six cells [1][5] to [6][5] are passed to BlackBgBlock and become the help
        // match set, while the five cells made visible below, [1][3] to [4][3] and [0][5], are
        // shown but are not in that set.
        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][5]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);


        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[2][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][3]);

        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[0][5]);


        // Both teleporter endpoints are among the visible cells above; raising their layers puts
        // the teleporter sprite at order 1 and its particles at 4.
        teleportList.Add(GamePlay.instance._BlockList[0][5]);
        teleportList.Add(GamePlay.instance._BlockList[4][3]);
        SetViewCandyBlockLayer(teleportList);

        // HelpMatchCandyCount is a shared list on GamePlayUI; it is filled here and again below,
        // and cleared on every exit so no stale cells remain.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // Only in portrait is the objective panel's parent moved to z -650; OnDisable sets it back
        // to 0 under the same portrait check.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }


        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        // The dialog is created at zero scale here, unlike in Start2, and its Animator gets the
        // StartAnimation trigger below.
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);

        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.zero;
        // LocaleText_uGUI is added before setTextWithID is called; the dialog's tag child is
        // hidden and the Fairy is moved to z -5.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtTeleportal");
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(helpDialog.transform.Find("Fairy").localPosition.x, helpDialog.transform.Find("Fairy").localPosition.y, -5);
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

        // Positions are stored on the BlackBgHelp singleton and then applied by orientation; an
        // orientation that is neither Landscape nor Portrait leaves the prefab's own position.
        BlackBgHelp.instance.PortraitPosition = new Vector2(130, -450);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-70, -280);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }


        // Input is enabled 0.5 s after the dialog is set up: 0.2 s before the hand animation
        // starts and 0.3 s after.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 3, 3));


        yield return new WaitForSeconds(0.3f);
        InputController.Instance.EnableInput();



    }
    /// <summary>
    /// Ends step one by clearing the help match set and the dim blocking before Start2 builds step
    /// two. Start2 is started by name, but finishThisHelp stops only the two hint coroutines, not
    /// this one.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");

    }
    IEnumerator Start2()
    {


        // Teleporter layers go back to 0 here; step two does not raise them again.
        BlackBgHelp.instance.StopHandAnimation();
        ResetViewCandyBlockLayer(teleportList);

        InputController.Instance.DisableInput();
        // The dim background is destroyed first, then after 0.1 s every remaining child of
        // helpRoot, including the step-one dialog; Destroy takes effect at the end of the frame,
        // so the foreach over the children is not disturbed.
        if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
        {

            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        }
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Input is disabled and the loop then waits for InputController.canInput to be true again;
        // this coroutine never enables it, so step two waits on other code, then for a further 0.5
        // s.
        InputController.Instance.DisableInput();
        while (!InputController.canInput)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);


        //Generate Manipulate blackbg
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        // Step two rebuilds the same dim background and hint list as Start, and showMatch is
        // started again by name.
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255, 8f / 255, 37f / 255);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[1][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[5][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[6][5]._Candy);
        StartCoroutine("showMatch");

        // Step two swaps roles: [1][3] to [4][3] plus [0][5] are blocked and form the help match
        // set, and the six cells [1][5] to [6][5] are made visible along with them.
        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[0][5]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);



        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[2][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][5]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][5]);


        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[2][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][3]);
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][3]);

        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[0][5]);

        // Unlike Start, this dialog keeps its prefab scale, shows the txtFruitMixer1 text and is
        // placed by a new pair of positions.
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtFruitMixer1");
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(helpDialog.transform.Find("Fairy").localPosition.x, helpDialog.transform.Find("Fairy").localPosition.y, -5);
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


        BlackBgHelp.instance.PortraitPosition = new Vector2(125, 280);
        BlackBgHelp.instance.LandScapePosition = new Vector2(550, 200);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // Same 0.2 s and 0.3 s timing as Start; the hand animation gets the new cell list with
        // different numeric arguments.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
        yield return new WaitForSeconds(0.3f);

        InputController.Instance.EnableInput();

    }



    /// <summary>
    /// Returns the first candy in the given list whose tag is "4", or null when none match or the
    /// list is empty. The parameter hides the candyList field, so only the passed list is searched.
    /// </summary>
    GameObject GetPowerCreatedBlock(List<GameObject> candyList)
    {
        foreach (GameObject cc in candyList)
        {
            if (cc.tag == "4")
            {
                return cc;
            }
        }
        return null;
    }

    void GenerateOKBtn()
    {
        // The GraphicRaycaster on the root's Canvas lets the uGUI Button receive clicks; the skip
        // button is instead recognized through the board raycast in OnTouchUpEvent.
        helpRoot.AddComponent<GraphicRaycaster>();
        okBtn = null;
        // Built from the skip-button prefab but renamed OKBtn, so the SkipBtn name check in
        // OnTouchUpEvent does not match it.
        okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
        okBtn.name = "OKBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1, 1, 1);
        okBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        okBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnOKButtonPressed();
        });
        // Overwrites the positions on the btnSkip singleton; GenerateSkipBtn writes its own
        // values, portrait y -490 instead of -470, so whichever ran last decides what the
        // singleton holds.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210f);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject oktxt = okBtn.transform.Find("btnTxt").gameObject;
        helpokText = null;
        helpokText = oktxt.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        helpokText.setTextWithID("ok");
        // Forces full alpha on the label while keeping its RGB.
        helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);

        InputController.Instance.EnableInput();
    }

    public void OnOKButtonPressed()
    {
        FinishThisHelp();
    }
    /// <summary>
    /// Exit path for the OK button: clears isHelpOn, the help set, the dim blocking and the
    /// teleporter layers, then calls finishThisHelp by name after 0.1 s. Invoke resolves the string
    /// at run time, so it must match the lowercase method exactly and a mismatch gives no compile
    /// error.
    /// </summary>
    public void FinishThisHelp()
    {

        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        ResetViewCandyBlockLayer(teleportList);
        Invoke("finishThisHelp", 0.1f);
    }

    /// <summary>
    /// Subscribes on enable and unsubscribes in OnDisable, so the static gesture events stop
    /// calling this component once it is disabled or destroyed.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        // Undoes the z change made in Start. Destroying the component in finishThisHelp triggers
        // OnDisable, so this restore also runs on each normal exit.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }


    /// <summary>
    /// Builds the skip button under helpRoot from the same prefab. It gets no click listener; a tap
    /// is recognized in OnTouchUpEvent by the object name SkipBtn, so that name must not change.
    /// </summary>
    void GenerateSkipBtn()
    {

        GameObject skipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
        skipBtn.name = "SkipBtn";
        skipBtn.transform.SetParent(helpRoot.transform);
        skipBtn.transform.localScale = new Vector3(1, 1, 1);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210f);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        GameObject skiptxt = skipBtn.transform.Find("btnTxt").gameObject;
        Text skipText = skiptxt.GetComponent<Text>();
        skipText.gameObject.AddComponent<LocaleText_uGUI>();
        skipText.setTextWithID("txt_skip");

    }

    void OnTouchUpEvent(Vector2 pos)
    {
        // Rays come from the board camera; layer mask 256 is bit 8, so only colliders on layer 8
        // within distance 10 are hit.
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D raycastHit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
        if (raycastHit.collider != null)
        {
            // A btnPurple(Clone) hit, while input is allowed, disables input for a delay,
            // re-enables it at once and plays the tap sound.
            if (raycastHit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {

                InputController.Instance.DisableInputForDelay(0.5f);

                InputController.Instance.EnableInput();
                UIAudioController.Instance.PlayButtonTapSound();
            }
            // A SkipBtn hit ends the tutorial after 0.5 s; unlike FinishThisHelp, this path leaves
            // isHelpOn and the teleporter sorting orders as they are.
            if (raycastHit.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                UIAudioController.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", 0.5f);
            }


        }

    }
    /// <summary>
    /// Final teardown for every exit: stops both hint coroutines by the names they were started
    /// with, zeroes TeleporterHelpCount, hides the help UI, unpauses and unlocks orientation, then
    /// destroys helpRoot and this component, which runs OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlay.instance.TeleporterHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        OrientationDetector.Instance.UnlockOrientation(true);

        Destroy(helpRoot);
        Destroy(transform.GetComponent<TeleporterHelp>());
    }

    /// <summary>
    /// Hint timer: showMatch waits 3 s and hands off to showMatchStop, which waits another 3 s,
    /// sends stopHint to each remaining candy and restarts showMatch. Starting at t = 0, stopHint
    /// fires at 6, 12, 18 s and so on, until candyList is empty or finishThisHelp stops both.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3);
        if (candyList.Count > 0)
        {
            StartCoroutine("showMatchStop");
        }

    }


    IEnumerator showMatchStop()
    {
        yield return new WaitForSeconds(3);
        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                // Candies destroyed in the meantime compare equal to null under Unity's overloaded
                // check and are skipped.
                if (candy != null)
                {
                    candy.GetComponent<Animator>().SetTrigger("stopHint");
                }

            }
            StartCoroutine("showMatch");
        }

    }


    /// <summary>
    /// Lifts each teleporter cell above the dim layer: the base sprite goes to sorting order 1 and
    /// its three particle renderers to 4. Green is checked before blue; a cell with neither gets
    /// only the sprite change, and a missing teleportImage child throws.
    /// </summary>
    void SetViewCandyBlockLayer(List<BlockManager> wormList)
    {
        foreach (BlockManager holeBlock in wormList)
        {
            holeBlock._Block.transform.Find("teleport/teleportImage").GetComponent<SpriteRenderer>().sortingOrder = 1;


            if ((holeBlock._Block.transform.Find("teleport/teleporter_green")) != null)
            {
                holeBlock._Block.transform.Find("teleport/teleporter_green").GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
                holeBlock._Block.transform.Find("teleport/teleporter_green/inner_glow").GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
                holeBlock._Block.transform.Find("teleport/teleporter_green/inner_glow (2)").GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
            }
            else if ((holeBlock._Block.transform.Find("teleport/teleporter_blue")) != null)
            {
                holeBlock._Block.transform.Find("teleport/teleporter_blue").GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
                holeBlock._Block.transform.Find("teleport/teleporter_blue/inner_glow").GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
                holeBlock._Block.transform.Find("teleport/teleporter_blue/inner_glow (1)").GetComponent<ParticleSystemRenderer>().sortingOrder = 4;
            }




        }
    }
    /// <summary>
    /// Inverse of SetViewCandyBlockLayer, returning every order to 0; the child paths in both
    /// methods must stay identical or some renderers keep the raised order.
    /// </summary>
    void ResetViewCandyBlockLayer(List<BlockManager> wormList)
    {
        foreach (BlockManager holeBlock in wormList)
        {
            holeBlock._Block.transform.Find("teleport/teleportImage").GetComponent<SpriteRenderer>().sortingOrder = 0;

            if ((holeBlock._Block.transform.Find("teleport/teleporter_green")) != null)
            {
                holeBlock._Block.transform.Find("teleport/teleporter_green").GetComponent<ParticleSystemRenderer>().sortingOrder = 0;
                holeBlock._Block.transform.Find("teleport/teleporter_green/inner_glow").GetComponent<ParticleSystemRenderer>().sortingOrder = 0;
                holeBlock._Block.transform.Find("teleport/teleporter_green/inner_glow (2)").GetComponent<ParticleSystemRenderer>().sortingOrder = 0;
            }
            else if ((holeBlock._Block.transform.Find("teleport/teleporter_blue")) != null)
            {
                holeBlock._Block.transform.Find("teleport/teleporter_blue").GetComponent<ParticleSystemRenderer>().sortingOrder = 0;
                holeBlock._Block.transform.Find("teleport/teleporter_blue/inner_glow").GetComponent<ParticleSystemRenderer>().sortingOrder = 0;
                holeBlock._Block.transform.Find("teleport/teleporter_blue/inner_glow (1)").GetComponent<ParticleSystemRenderer>().sortingOrder = 0;
            }

        }
    }



}
