/*
 * Runs a scripted help overlay for a board with two pizza blocks. Start locks orientation, builds
 * a sorted UI root under the gameplay canvas, darkens the screen through BlackBgHelp around a
 * fixed set of board cells, and raises the two pizzas above the overlay. It then opens a dialogue
 * popup and enables input after half a second. While the component is enabled, touch-up and
 * right-mouse-up events are raycast against the board. FinishThisHelp undoes the pizza sorting and
 * hides the overlay, then finishThisHelp, called by name through Invoke, resets shared game state
 * and destroys the root and this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LargePizzaHelp : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Holds the two pizza blocks raised in Start; FinishThisHelp reads indices 0 and 1, so it must
    /// not run before Start has filled the list.
    /// </summary>
    List<BlockManager> pizzaList = new List<BlockManager>();
    List<GameObject> candyList = new List<GameObject>();

    /// <summary>
    /// Declared as IEnumerator so Unity runs Start as a coroutine, letting the half-second wait at
    /// the end delay input without blocking the frame.
    /// </summary>
    private IEnumerator Start()
    {
        Singleton<OrientationDetector>.Instance.LockOrientation(true);

        boardCam = GameProcess.instance.boardCam;

        helpRoot = new GameObject("LargePizzaHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
        helpRoot.transform.localScale = Vector3.one;

        helpRoot.AddComponent<PowerHide>();
        // A nested Canvas with overrideSorting set lets sortingOrder 2 apply to this subtree on
        // its own, independent of the parent canvas order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        // Create Black Bg
        GameObject blackBg = Instantiate<GameObject>(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        // Divides 0–255 components into Unity's 0–1 colour range, with alpha 1 for a fully opaque
        // background.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(20/255f, 8/255f, 37/255f, 1f);

        // Keeps the prefab's x and y and zeroes only z.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
                                                                               blackBg.GetComponent<RectTransform>().anchoredPosition.y,
                                                                               0);

        // These fields live on the shared BlackBgHelp instance, so every help that sets them
        // overwrites what an earlier help left.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        candyList.Clear();
        List<BlockManager> blockViewlist = new List<BlockManager>();


        // Collects 15 cells: first index 5 with second index 1 to 7 (7 cells), then first index 6
        // and 7 each with second index 1, 2, 6 and 7 (4 cells each). An index past the board's
        // size throws.
        blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][7]);

        blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][7]);

        blockViewlist.Add(GamePlay.instance._BlockList[7][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][7]);

        // [5][1] and [5][6] are also in blockViewlist; only these two get their sprite sorting
        // raised.
        pizzaList.Add(GamePlay.instance._BlockList[5][1]);
        pizzaList.Add(GamePlay.instance._BlockList[5][6]);

        // Move pizzas to front
        SetPizzaLayer(pizzaList[0]);
        SetPizzaLayer(pizzaList[1]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        // In portrait, the objective UI parent is moved to z -650; OnDisable puts z back to 0
        // under the same portrait check.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 tempPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            tempPos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempPos;
        }

        // Spawn HelpDiloguePopup
        Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("HelpDiloguePopup", false, true);

        // wait for black bg intro animation
        yield return new WaitForSeconds(.5f);
        // Input is enabled only after the 0.5 s wait, so the touch handler's canInput checks
        // reject taps made before then.
        Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
    }

    // call when help finish
    public void FinishThisHelp()
    {
        // Move pizzas to their original positions
        ResetPizzaLayer(pizzaList[0]);
        // Sorting goes back to 0 for both pizzas before the overlay is removed.
        ResetPizzaLayer(pizzaList[1]);

        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        // Invoke looks the method up by its string name, so renaming finishThisHelp would stop
        // teardown without a compile error.
        Invoke("finishThisHelp", .1f);
    }

    private void OnEnable()
    {
        // The gesture events are static, so the handler is added here and removed in OnDisable;
        // destroying this component in finishThisHelp triggers OnDisable and detaches it.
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

        // This class never sets overrideSorting on that canvas; it only clears it here.
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// Creates a skip button named "SkipBtn", the name OnTouchUpEvent matches. LandscapeLeft and
    /// Portrait get fixed anchored positions; any other orientation keeps the prefab's position.
    /// </summary>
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
        // Text comes from the localisation key "txt_skip" through the added LocaleText_uGUI
        // component.
        txt.setTextWithID("txt_skip");
    }

    private void OnTouchUpEvent(Vector2 pos)
    {
        // Casts a 2D ray from the board camera's x/y origin along its x/y direction, 10 units
        // long; the mask 1 << 8 keeps only hits on layer 8.
        Ray touchPoint = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(touchPoint.origin.x, touchPoint.origin.y), new Vector2(touchPoint.direction.x, touchPoint.direction.y), 10f, 1 << 8);

        if (hit.collider != null)
        {
            // Unity appends "(Clone)" to instantiated objects, so this matches a prefab instance
            // that has not been renamed.
            if (hit.transform.name.Equals("btnPurple(Clone)") && LannoLin.Controllers.InputController.canInput)
            {
                Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);

                Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();

                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }

            // Unlike FinishThisHelp, this path leaves isHelpOn and the pizza sorting orders as
            // they are, and it waits 0.5 s before teardown.
            if (hit.transform.name.Equals("SkipBtn") && LannoLin.Controllers.InputController.canInput)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();

                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                Invoke("finishThisHelp", .5f);
            }
        }
    }

    public void finishThisHelp()
    {
        GamePlay.instance.LargePizzaHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        // Destroying helpRoot also destroys its children, including the black background and any
        // skip button.
        Destroy(helpRoot);
        Destroy(this.transform.GetComponent<LargePizzaHelp>());
    }

    /// <summary>
    /// Sets sorting order 2 on the plate image and on every direct child of "fruitPizza/plate";
    /// foreach over a Transform visits only direct children. A missing path makes Find return null
    /// and the following call throw.
    /// </summary>
    private void SetPizzaLayer(BlockManager block)
    {
        block._Block.transform.Find("fruitPizza/plateImg").GetComponent<tk2dSprite>().SortingOrder = 2;
        foreach (Transform candyPlate in block._Block.transform.Find("fruitPizza/plate"))
        {
            candyPlate.GetComponent<tk2dSprite>().SortingOrder = 2;
        }
    }

    /// <summary>
    /// Writes 0 rather than a saved value, so the sprites must have been at 0 before SetPizzaLayer
    /// ran.
    /// </summary>
    private void ResetPizzaLayer(BlockManager block)
    {
        block._Block.transform.Find("fruitPizza/plateImg").GetComponent<tk2dSprite>().SortingOrder = 0;
        foreach (Transform candyPlate in block._Block.transform.Find("fruitPizza/plate"))
        {
            candyPlate.GetComponent<tk2dSprite>().SortingOrder = 0;
        }
    }
}
