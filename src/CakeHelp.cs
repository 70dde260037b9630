/*
 * Runs a three-step guided tutorial over the game board. Each step places a black-background
 * prefab, passes three cells in a line to BlackBgHelp.BlackBgBlock, shows a localized help dialog
 * and starts a hand animation over those cells. Start builds step one under a dedicated canvas
 * root, helpRoot, that all later tutorial UI is parented to. finish1Start2 and finish2Start3
 * destroy that root's children and rebuild the same layout for the next cells, and each step also
 * publishes its cells to GamePlayUI.HelpMatchCandyCount and starts the showMatch/showMatchStop
 * loop on their candies. Touch-up and mouse-up events go to OnTouchUpEvent, whose skip branch,
 * like FinishThisHelp, ends in finishThisHelp, which restores game state, destroys the root and
 * removes this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;

public class CakeHelp : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    /// <summary>
    /// Root for every piece of tutorial UI. Start2 and Start3 destroy its children between steps
    /// and finishThisHelp destroys it whole, so anything parented here goes away with the tutorial.
    /// </summary>
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    /// <summary>
    /// Cached in Start from GameProcess; OnTouchUpEvent casts its rays through this camera.
    /// </summary>
    private Camera boardCam;
    /// <summary>
    /// Gate for the skip button: OnTouchUpEvent ignores taps on SkipBtn until SetSkipBtnTap sets
    /// this.
    /// </summary>
    private bool SkipBtnTap = false;
    /// <summary>
    /// Skip button and its label, created by GenerateSkipBtn at half alpha; SetSkipBtnTap raises
    /// both to full alpha.
    /// </summary>
    private GameObject okBtn = null;
    private Text helpokText = null;
    /// <summary>
    /// Candies of the cells used in the current step. Each step clears and refills it with three
    /// entries, and showMatchStop and OnDisable send "stopHint" to every non-null entry.
    /// </summary>
    private List<GameObject> candyList = new List<GameObject>{};

    /// <summary>
    /// Unity runs this as a coroutine. It builds step one on the cells at row index 3, columns 1 to
    /// 3, then waits 0.2 s before starting the hand animation and another 0.3 s before enabling
    /// input, so input is only enabled once the hand animation has started.
    /// </summary>
    private IEnumerator Start()
    {
        // Orientation stays locked until finishThisHelp unlocks it, so the per-orientation
        // positions chosen below stay matched to the screen.
        Singleton<OrientationDetector>.Instance.LockOrientation(true);
        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("CakeHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // A separate Canvas with overrideSorting draws the tutorial at sortingOrder 2,
        // independently of the parent canvas's order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GameObject blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y but zeroes its anchored z; the later localPosition
        // assignment then sets local z to -6.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255, 8f/255, 37f/255, 255f/255);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);
        
        // Intro positions are stored per orientation on BlackBgHelp; Start2 and Start3 set the
        // same values again before their own BlackBgBlock calls.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200);
        List<BlockManager> blockViewlist = new List<BlockManager> { };
        this.candyList.Clear();
        // Candies are captured before showMatch starts, so its first pass three seconds later sees
        // all three entries.
        candyList.Add(GamePlay.instance._BlockList[3][1]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
        // Started by name so finishThisHelp can stop it with StopCoroutine("showMatch"); a
        // coroutine started from an IEnumerator object cannot be stopped by its name.
        this.StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        // BlackBgHelp receives the same three cells; HelpMatchCandyCount is then replaced with
        // them so readers of that list see exactly this step's cells.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // In portrait the objective panel's parent is moved to z -650; Start2, Start3 and
        // OnDisable put it back to 0.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            var pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }

        GameObject helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
        // Zero scale keeps the dialog invisible until something rescales it; only the Animator
        // trigger below is fired here.
        helpDialog.transform.localScale = Vector3.zero;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // LocaleText_uGUI is added before setTextWithID so the text comes from a localization key;
        // steps two and three use keys ending in _2 and _3 on the same prefab.
        helpText.setTextWithID("txt_help_cake_1");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        // The tag positions are set only in this step; steps two and three leave whatever values
        // are stored here.
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 220f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(300f, 240f);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);

        // Only LandscapeLeft and Portrait get an anchored position; any other orientation keeps
        // the localPosition set above, (-120, -380, -200).
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        yield return new WaitForSeconds(0.2f);
        // The hand animation gets this step's cells with arguments 0 and 3; steps two and three
        // pass 1 and 3.
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Advances to step two. The shared cell list is cleared and BlackBgBlockDisable is called
    /// first, so step one's cells are released before Start2 waits 1.5 s and builds the next step.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Rebuilds the tutorial for step two on the cells at row index 4, columns 3 to 5. Teardown
    /// runs first: the portrait objective panel returns to z 0 without a sorting override, the hand
    /// stops, and input stays disabled through the 1.5 s gap.
    /// </summary>
    private IEnumerator Start2()
    {
        Vector3 pos;
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }
        BlackBgHelp.instance.StopHandAnimation();
        Singleton<InputController>.Instance.DisableInput();
        // The hand is looked up by path under the background clone and destroyed before the loop
        // below, which then destroys the remaining children of helpRoot, the clone included.
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        }
        // Destroy takes effect at the end of the frame, so the children stay in the hierarchy
        // while this loop walks them.
        foreach (Transform childTransform in helpRoot.transform)
        {
            Destroy(childTransform.gameObject);
        }
        yield return new WaitForSeconds(.5f);
        // Input is disabled again after the first wait, so an enable issued elsewhere during that
        // half second does not last into the rebuild.
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(1f);
        GameObject blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255, 8f / 255, 37f / 255, 255f / 255);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200);
        List<BlockManager> blockViewlist = new List<BlockManager> { };
        this.candyList.Clear();
        // A horizontal run of three on row index 4, columns 3 to 5.
        candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
        candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);
        this.StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        // Turns the sorting override back on before moving the panel to z -650, undoing the
        // teardown at the top of this method.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }

        GameObject helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
        helpDialog.transform.localScale = Vector3.zero;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_cake_2");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 220f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(300f, 240f);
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
    /// Same release-and-advance sequence as finish1Start2, moving on to step three.
    /// </summary>
    public void finish2Start3()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start3");
    }

    /// <summary>
    /// Same sequence as Start2, but for a vertical run at rows 5 to 7 in column 3, with text key
    /// txt_help_cake_3.
    /// </summary>
    private IEnumerator Start3()
    {
        Vector3 pos;
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }
        BlackBgHelp.instance.StopHandAnimation();
        Singleton<InputController>.Instance.DisableInput();
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        }
        foreach (Transform childTransform in helpRoot.transform)
        {
            Destroy(childTransform.gameObject);
        }
        yield return new WaitForSeconds(.5f);
        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(1f);
        GameObject blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255, 8f / 255, 37f / 255, 255f / 255);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200);
        List<BlockManager> blockViewlist = new List<BlockManager> { };
        this.candyList.Clear();
        // Here the first index varies, so the chosen cells run down column 3 rather than along a
        // row.
        candyList.Add(GamePlay.instance._BlockList[5][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[6][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[7][3]._Candy);
        this.StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }

        GameObject helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
        helpDialog.transform.localScale = Vector3.zero;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_cake_3");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 220f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(300f, 240f);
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
    /// Enables the skip button. It sets the flag that OnTouchUpEvent checks and raises the button
    /// image and label from GenerateSkipBtn's half alpha to full alpha. The null checks let it run
    /// before the button exists; the flag is still set.
    /// </summary>
    private void SetSkipBtnTap()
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
    /// Touch-up and mouse-button-up gestures both go to the same handler; OnDisable removes both,
    /// so no handler stays attached after this component is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Runs when the component is disabled or destroyed, including through finishThisHelp. It
    /// undoes the portrait z shift, turns off the objective panel's sorting override in every
    /// orientation, unsubscribes both input events and sends "stopHint" to the current candies.
    /// </summary>
    private void OnDisable()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            var pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;

        this.StopCoroutine("showMatchStop");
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
    /// Creates the skip button under helpRoot at half alpha with a localized "txt_skip" label,
    /// placed per orientation through positions stored on btnSkip. Because it is parented to
    /// helpRoot, the teardown in Start2, Start3 and finishThisHelp destroys it too.
    /// </summary>
    private void GenerateSkipBtn()
    {
        okBtn = null;
        okBtn = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        okBtn.name = "SkipBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1f, 1f, 1f);
        okBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);

        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

        // Any orientation other than LandscapeLeft and Portrait keeps the prefab's own anchored
        // position.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        GameObject temp = okBtn.transform.Find("btnTxt").gameObject;
        helpokText = null;
        helpokText = temp.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        helpokText.setTextWithID("txt_skip");
        helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    /// <summary>
    /// Handles every touch-up or mouse-up while the component is enabled. The ray goes through
    /// boardCam, and Physics2D.Raycast with a maximum distance of 10 and layer mask 256 (bit 8)
    /// returns only colliders on layer 8. Buttons are matched by GameObject name, so renaming the
    /// clone or the SkipBtn object breaks the match.
    /// </summary>
    private void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
        if (hit.collider != null)
        {
            if (hit.transform.name == "btnPurple(Clone)" && InputController.canInput)
            {
                // The purple button only calls the InputController delay-and-enable pair and plays
                // the tap sound; it does not advance or end the tutorial.
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<InputController>.Instance.EnableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }
            // Skip needs input enabled and SkipBtnTap set. Invoke matches method names
            // case-sensitively, so this schedules the lowercase finishThisHelp after 0.5 s;
            // GamePlay.isHelpOn is not changed on this path.
            if (hit.transform.name == "SkipBtn" && InputController.canInput && SkipBtnTap)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GamePlayUI.instance.HelpMatchCandyCount.Clear();
                BlackBgHelp.instance.BlackBgBlockDisable();
                this.Invoke("finishThisHelp", 0.5f);
            }
        }
    }

    /// <summary>
    /// Public shutdown: clears isHelpOn and the shared cell list, releases the blocked cells, then
    /// schedules finishThisHelp by name 0.1 s later.
    /// </summary>
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        this.Invoke("finishThisHelp", 0.1f);
    }

    /// <summary>
    /// Final teardown. Both loop coroutines are stopped by name, the game is unpaused,
    /// CakeHelpCount is reset to 0 and orientation is unlocked, and then helpRoot and everything
    /// under it is destroyed. Destroying this component triggers OnDisable, which unsubscribes the
    /// input handlers and resets the objective panel.
    /// </summary>
    public void finishThisHelp()
    { 
        this.StopCoroutine("showMatch");
        this.StopCoroutine("showMatchStop");

        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.CakeHelpCount = 0;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        Destroy(this.GetComponent<CakeHelp>());
    }

    /// <summary>
    /// First half of the hint loop: waits 3 s, then hands off to showMatchStop if the list is
    /// non-empty; an empty list ends the loop. Only the waiting and the hand-off have an effect
    /// here.
    /// </summary>
    private IEnumerator showMatch()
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
            this.StartCoroutine("showMatchStop");
        }
    }
    /// <summary>
    /// Second half: after another 3 s, sends "stopHint" to each non-null candy and restarts
    /// showMatch, giving a 6 s cycle. For example, a step started at t = 0 sends stopHint at 6 s,
    /// 12 s and so on, until the loop is stopped by name or the list is empty.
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
            this.StartCoroutine("showMatch");
        }
    }
}
