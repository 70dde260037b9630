/*
 * Runs a two-step tutorial overlay on the board. Start builds a separately sorted canvas, dims
 * everything except the blocks at [1..6][4], shows a localized dialog and a hand animation, then
 * turns input on. finish1Start2 tears that step down and runs Start2, which rebuilds the overlay
 * around block [6][4] alone with a second text. FinishThisHelp, or a tap on an object named
 * "SkipBtn", schedules finishThisHelp, which stops the hint loop, unpauses, unlocks orientation
 * and destroys the overlay and this component. While candyList is non-empty, showMatch and
 * showMatchStop alternate so that every six seconds each listed candy gets the "stopHint" trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;
using TMPro;

public class IngredientHelp : MonoBehaviour
{
    private Transform block;

    private Transform candy;

    private GameObject maskBg;

    private GameObject helpRoot;

    private List<GameObject> candyList = new List<GameObject>();

    private Transform block1;

    private Transform block2;

    /// <summary>
    /// Camera used to turn touch positions into rays in OnTouchUpEvent; it is set in Start, so a
    /// touch before Start runs would find it null.
    /// </summary>
    private Camera boardCam;

    /// <summary>
    /// First tutorial step. Orientation is locked before any layout so that the orientation checks
    /// below and the positions chosen from them stay consistent until finishThisHelp unlocks it.
    /// </summary>
    private IEnumerator Start()
    {
        Singleton<OrientationDetector>.Instance.LockOrientation(true);
        boardCam = GameProcess.instance.boardCam;
        // Root that owns every overlay object; destroying it in finishThisHelp removes the dim
        // layer, the dialogs and any skip button together.
        helpRoot = new GameObject("IngredientHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // Its own Canvas with overrideSorting set sorts this subtree at order 2, independent of
        // the parent canvas order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;
        GameObject blackBg = Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(value: true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f);
        // Keeps the anchored x and y but forces z to 0, so the dim layer sits at the depth of
        // helpRoot (-500) rather than the prefab's depth.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
        // candyList feeds the showMatch/showMatchStop loop; it is cleared first so the step's
        // candies replace, rather than add to, any earlier ones.
        candyList.Clear();
        // All six cells are column 4, rows 1 to 6; the grid must have at least 7 rows and 5
        // columns or these indexes throw.
        candyList.Add(GamePlay.instance._BlockList[1][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[5][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[6][4]._Candy);
        // Started by name because only a coroutine started with a string can be stopped by
        // StopCoroutine("showMatch") in finishThisHelp.
        StartCoroutine("showMatch");
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
        // The same six blocks are handed to the dim layer, and below to HelpMatchCandyCount and
        // the hand animation, so all three refer to one set.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        // In portrait the objective panel's parent is pulled forward to z -650; Start2 and
        // OnDisable put z back to 0.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localPosition.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
        }
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        GameObject helpDialog = Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
        // Zero scale hides the dialog unless the Animator triggered below sets its scale.
        helpDialog.transform.localScale = Vector3.zero;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Ingredient_1");
        Vector3 localPosition2 = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(localPosition2.x, localPosition2.y, -5f);
        helpDialog.transform.Find("tag").gameObject.SetActive(value: false);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 270f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-160f, 130f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
        // Only LandscapeLeft and Portrait are handled; any other orientation leaves the dialog at
        // the localPosition set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The delays are 0.2 s before the hand animation and 0.3 s more before input is enabled,
        // so the player can act about 0.5 s after Start begins.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 3, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Ends the first step. HelpMatchCandyCount is cleared and the dim layer disabled before Start2
    /// runs, so the old six blocks stop being tracked.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Second tutorial step. It undoes the portrait layout of the first step, clears helpRoot, then
    /// after a pause rebuilds the overlay for block [6][4] alone.
    /// </summary>
    private IEnumerator Start2()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }
        BlackBgHelp.instance.StopHandAnimation();
        Singleton<InputController>.Instance.DisableInput();
        if (helpRoot.transform != null)
        {
            if (helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
            {
                Object.Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
            }
        }
        // The 0.1 s wait gives the named destroy above time to finish before the remaining
        // children are removed.
        yield return new WaitForSeconds(0.1f);
        // Destroy takes effect at the end of the frame, so removing children while enumerating
        // helpRoot.transform does not break the loop.
        foreach (Transform item in helpRoot.transform)
        {
            Object.Destroy(item.gameObject);
        }
        // Input is disabled again before and after the 1 s pause, so no tap is handled while the
        // board is neither dimmed nor highlighted.
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(1f);
        Singleton<InputController>.Instance.DisableInput();
        GameObject blackBg = Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        // The hint loop now covers a single candy; because candyList is not empty, the loop keeps
        // running for the new step.
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[6][4]._Candy);
        StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localPosition.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
        }
        GameObject helpDialog = Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        // z is -200 here against -7.6 in Start, and the portrait position below is y 200 instead
        // of 270; unlike Start, the "tag" child stays visible.
        helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
        helpDialog.transform.localScale = Vector3.zero;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_Ingredient_2");
        Vector3 localPosition2 = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(localPosition2.x, localPosition2.y, -5f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 200f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-160f, 130f);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        yield return new WaitForSeconds(0.2f);
        // The second argument is 0 here against 3 in Start; both calls pass 3 as the last
        // argument.
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Public end of the tutorial. isHelpOn is cleared at once, and the teardown runs 0.1 s later
    /// through Invoke by method name, so renaming finishThisHelp would silently stop the teardown.
    /// </summary>
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp", 0.1f);
    }

    /// <summary>
    /// Touch-up and mouse-button-1-up both route to one handler; OnDisable removes both, which
    /// keeps the static events from holding a destroyed component.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Also runs when finishThisHelp destroys this component, so the objective panel's z and
    /// sorting are restored on every exit path.
    /// </summary>
    private void OnDisable()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localPosition.z = 0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
        }
        // Sorting override is cleared in every orientation, not only portrait, unlike the z reset
        // above.
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// Builds a localized skip button under helpRoot, named "SkipBtn" so that OnTouchUpEvent can
    /// recognise it by name.
    /// </summary>
    private void GenerateSkipBtn()
    {
        GameObject val = Object.Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        val.name = "SkipBtn";
        val.transform.SetParent(helpRoot.transform);
        val.transform.localScale = new Vector3(1f, 1f, 1f);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            val.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            val.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject gameObject = val.transform.Find("btnTxt").gameObject;
        Text text = gameObject.GetComponent<Text>();
        text.gameObject.AddComponent<LocaleText_uGUI>();
        text.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Casts from the board camera through the touch point. Layer mask 256 is bit 8, so only
    /// colliders on layer 8 within distance 10 can be hit. Buttons are identified by object name,
    /// and each action needs InputController.canInput to be true.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
        if (raycastHit2D.collider != null)
        {
            if (raycastHit2D.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<InputController>.Instance.EnableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }
            // Skip does the same work as FinishThisHelp but waits 0.5 s instead of 0.1 s before
            // finishThisHelp.
            if (raycastHit2D.transform.name.Equals("SkipBtn") && InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GamePlay.instance.isHelpOn = false;
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", 0.5f);
            }
        }
    }

    /// <summary>
    /// Final teardown. The hint coroutines are stopped by name, the help counter is reset to 0 and
    /// the game is unpaused. Destroying helpRoot removes every overlay child, and destroying this
    /// component fires OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlay.instance.IngredientHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Object.Destroy(helpRoot);
        Object.Destroy(GetComponent<IngredientHelp>());
    }

    /// <summary>
    /// Half of a six-second cycle: wait 3 s, then hand over to showMatchStop. An empty candyList
    /// ends the cycle here.
    /// </summary>
    private IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3f);
        if (candyList.Count > 0)
        {
            StartCoroutine("showMatchStop");
        }
    }

    /// <summary>
    /// Waits another 3 s, sends "stopHint" to each candy that still exists, then restarts
    /// showMatch. Destroyed candies compare equal to null in Unity and are skipped.
    /// </summary>
    private IEnumerator showMatchStop()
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
}
