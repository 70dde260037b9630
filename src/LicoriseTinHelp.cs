/*
 * Runs a scripted help overlay for a licorice tin level. Start locks orientation and builds a
 * sorted UI root with a dark background around 12 fixed board cells. It disables colliders on some
 * of those cells and stores them in GamePlayUI.HelpMatchCandyCount. It then shows a localised help
 * dialog positioned for the current orientation, starts BlackBgHelp's hand animation and enables
 * input after 0.5 s. The candies of those cells take part in a hint loop: showMatch and
 * showMatchStop restart each other every 3 s until finishThisHelp stops both by name. Teardown
 * follows the same FinishThisHelp, Invoke and finishThisHelp path as the other help screens,
 * driven by the skip button or an external call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LicoriseTinHelp : MonoBehaviour
{

    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Candy objects of the 12 highlighted cells, read by showMatch and showMatchStop on every pass
    /// of the hint loop.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();

    private IEnumerator Start()
    {
        Singleton<OrientationDetector>.Instance.LockOrientation(true);

        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("LicoriseTinHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
        helpRoot.transform.localScale = Vector3.one;

        helpRoot.AddComponent<PowerHide>();
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        // Create Black Bg
        GameObject blackBg = Instantiate<GameObject>(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(20/255f, 8/255f, 37/255f, 1f);

        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
                                                                               blackBg.GetComponent<RectTransform>().anchoredPosition.y,
                                                                               0);


        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        candyList.Clear();

        // Takes the candies at [2][1] to [2][7] (7) and [3][2] to [3][6] (5), 12 in all: the same
        // cells later added to blockViewlist.
        candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][6]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][7]._Candy);

        candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][6]._Candy);

        // Started by string name because StopCoroutine with a string only stops coroutines that
        // were started by that same string, as finishThisHelp does.
        StartCoroutine("showMatch");

        List<BlockManager> blockViewlist = new List<BlockManager>();


        blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][7]);

        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);

        // The block field is reused as a scratch variable. Colliders are turned off on 7 cells,
        // [2][1], [2][7] and [3][2] to [3][6], leaving [2][2] to [2][6] with their colliders on.
        block = GamePlay.instance._BlockList[2][1]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;
        block = GamePlay.instance._BlockList[2][7]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;
        block = GamePlay.instance._BlockList[3][6]._Block;
        block.GetComponent<BoxCollider2D>().enabled = false;

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 tempPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            tempPos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempPos;
        }

        // Replaces the shared list's contents with the 12 highlighted blocks; FinishThisHelp and
        // the skip path clear it again.
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);


        // The dialog starts at zero scale, so it stays invisible until its Animator runs after the
        // "StartAnimation" trigger below.
        GameObject helpDialog = Instantiate<GameObject>(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
        helpDialog.transform.localScale = Vector3.zero;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // Dialog text comes from the localisation key "txt_help_LicoriseTin".
        helpText.setTextWithID("txt_help_LicoriseTin");

        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        // Only z changes, to -5; x and y stay as the prefab set them.
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);

        // The tag child is hidden, although tag positions are still written to BlackBgHelp below.
        helpDialog.transform.Find("tag").gameObject.SetActive(false);

        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


        // Anchored position by orientation: LandscapeLeft gives (125, -200) and Portrait gives
        // (125, 250). anchoredPosition changes only x and y, so the z of -7.6 from localPosition
        // stays. Other orientations keep (-120, -380).
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 250f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(125f, -200f);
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

        // Timing from here: the hand animation over blockViewlist starts at 0.2 s, and input is
        // enabled at 0.5 s, matching the single half-second wait in the pizza help.
        yield return new WaitForSeconds(.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 2, 3));
        yield return new WaitForSeconds(.3f);

        Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
    }

    // call when help finish
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        // Delays teardown by 0.1 s after the overlay is disabled; the name string must match
        // finishThisHelp exactly.
        Invoke("finishThisHelp", .1f);
    }

    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    private void OnDisable()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 tempPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            tempPos.z = 0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempPos;
        }

        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    private void GenerateSkipBtn()
    {
        GameObject skipBtnObj = Instantiate<GameObject>(GamePlayUI.instance.PrefabbtnSkip);
        skipBtnObj.name = "SkipBtn";
        skipBtnObj.transform.SetParent(helpRoot.transform);
        skipBtnObj.transform.localScale = new Vector3(1f, 1f, 1f);

        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            skipBtnObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipBtnObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        GameObject btnTxt = skipBtnObj.transform.Find("btnTxt").gameObject;
        Text txt = btnTxt.GetComponent<Text>();
        txt.gameObject.AddComponent<LocaleText_uGUI>();
        txt.setTextWithID("txt_skip");
    }

    private void OnTouchUpEvent(Vector2 pos)
    {
        Ray touchPoint = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(touchPoint.origin.x, touchPoint.origin.y), new Vector2(touchPoint.direction.x, touchPoint.direction.y), 10f, 1 << 8);

        if (hit.collider != null)
        {
            if (hit.transform.name.Equals("btnPurple(Clone)") && LannoLin.Controllers.InputController.canInput)
            {
                Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);

                Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();

                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }

            if (hit.transform.name.Equals("SkipBtn") && LannoLin.Controllers.InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();

                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                // The skip path leaves isHelpOn unchanged and waits 0.5 s before teardown.
                Invoke("finishThisHelp", .5f);
            }
        }
    }

    public void finishThisHelp()
    {
        // Both coroutines are stopped because each starts the other; stopping only one would let
        // the one currently waiting restart the loop.
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");

        // Setting this counter to 0 is the only change this class makes to GamePlay's counters.
        GamePlay.instance.LicoriseTinHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        // Destroying the component also runs OnDisable, which detaches the gesture handlers and
        // resets the objective UI.
        Destroy(this.transform.GetComponent<LicoriseTinHelp>());
    }

    /// <summary>
    /// Waits 3 s, walks candyList while skipping destroyed entries, then hands over to
    /// showMatchStop. With an empty candyList the chain stops here.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            foreach (GameObject candySpt in candyList)
            {
                // Unity's overloaded null comparison is true for destroyed objects, so candies
                // removed from the board are skipped.
                if (candySpt != null)
                {
                }
            }

            // Started by string name so that StopCoroutine("showMatchStop") in finishThisHelp can
            // reach it.
            StartCoroutine("showMatchStop");
        }
    }

    /// <summary>
    /// Waits 3 s, sends the "stopHint" trigger to each candy that still exists, then restarts
    /// showMatch. Starting at t=0, stopHint fires at 6 s, 12 s, 18 s and so on.
    /// </summary>
    IEnumerator showMatchStop()
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            foreach (GameObject candySpt in candyList)
            {
                if (candySpt != null)
                {
                    // Throws if a remaining candy has no Animator component.
                    candySpt.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }

            StartCoroutine("showMatch");
        }
    }
}
