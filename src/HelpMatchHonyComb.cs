/*
 * Runs a two-step honeycomb match tutorial over the game board. Start builds its own sorted canvas
 * under the gameplay UI, dims the board except column 3 in rows 0 to 3, shows a localized dialog
 * and a hand animation, then turns input on. finish1Start2 clears that step and runs Start2, which
 * empties the overlay and rebuilds it around rows 0 to 2 with the second text. While candyList has
 * entries, showMatch and showMatchStop start each other every three seconds and send "stopHint" to
 * its candies. A skip-button tap or FinishThisHelp ends in finishThisHelp, which stops the loops,
 * restores game state, unlocks orientation and destroys the overlay and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;


public class HelpMatchHonyComb : MonoBehaviour
{
    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;
    Transform block1;
    Transform block2;
    /// <summary>
    /// Camera that turns screen touch positions into rays in OnTouchUpEvent; taken from GameProcess
    /// at the start of Start.
    /// </summary>
    Camera boardCam;

    /// <summary>
    /// Skip-button taps are ignored until SetSkipBtnTap sets this to true.
    /// </summary>
    bool SkipBtnTap;


    /// <summary>
    /// Candies that receive the "stopHint" trigger from showMatchStop and OnDisable; the show loop
    /// only keeps going while this list is non-empty.
    /// </summary>
    List<GameObject> candyList = new List<GameObject>();
    /// <summary>
    /// Skip button made by GenerateSkipBtn; null until then, which is why SetSkipBtnTap checks it.
    /// </summary>
    GameObject okBtn;
    Text helpokText;

    /// <summary>
    /// Unity runs this Start as a coroutine, so the waits at the end delay the hand animation and
    /// input without blocking the frame. Orientation stays locked until finishThisHelp unlocks it.
    /// </summary>
    IEnumerator Start()
    {
        Singleton<OrientationDetector>.Instance.LockOrientation(true);
        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("HelpMatchHonyComb");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // The overlay gets its own Canvas with overrideSorting and sortingOrder 2, so its sorting
        // no longer follows the parent gameplay canvas.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y and only sets z to 0.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        // Tints the dimming sprite with a fixed colour at full alpha.
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32.0f / 255.0f, 8.0f / 255.0f, 37.0f / 255.0f, 255.0f / 255.0f);

        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);
        // Intro positions for portrait and landscape are stored on the BlackBgHelp singleton for
        // its own use.
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345.0f, -500.0f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110.0f, -378.0f, -1200.0f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        // Cleared first so the list holds only this step's candies.
        candyList.Clear();

        // Candies from column index 3 in rows 0 to 3 of _BlockList. They are added before
        // showMatch starts, so its first check after three seconds sees four entries.
        candyList.Add(GamePlay.instance._BlockList[0][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
        // Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it.
        StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[0][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        // The same four blocks are passed to BlackBgBlock and copied into HelpMatchCandyCount.
        // That list is cleared first so entries from an earlier step are not kept.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // In portrait only, the objective panel's parent is moved to z -650. Start2 and OnDisable
        // set it back to 0.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }

        // Row 6, column 3 is handed to ViewCandyBlock as well as the four matched blocks.
        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][3]);

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120.0f, -380.0f, -200.0f);
        // The dialog is created at zero scale; the "StartAnimation" trigger is fired on its
        // Animator below.
        helpDialog.transform.localScale = Vector3.zero;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();

        helpText.gameObject.AddComponent<LocaleText_uGUI>();

        // The text is set through a locale ID rather than a literal string.
        helpText.setTextWithID("txt_help_HoneyComb_1");


        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        // Only the fairy's z changes; x and y are kept.
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


        // Dialog positions for each orientation, stored on BlackBgHelp and applied just below.
        BlackBgHelp.instance.PortraitPosition = new Vector2(125, -453);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170, 230);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);


        // Only LandscapeLeft and Portrait are handled. In any other orientation the dialog keeps
        // the localPosition set when it was created (-120, -380, -200).
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The hand animation starts 0.2 s in. Input is enabled 0.5 s in, after the animation has
        // started.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 2, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Public entry to the second step. It clears the highlighted blocks and removes the dimming
    /// before Start2 rebuilds them.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();

        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }
    /// <summary>
    /// Tears down the first step, waits one second with input disabled, then rebuilds the overlay
    /// around three blocks with the second help text.
    /// </summary>
    IEnumerator Start2()
    {
        Vector3 pos = new Vector3();
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0.0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;

            // Resetting z alone is not enough here; sorting override on the objective canvas is
            // also turned off until the rebuild below turns it on again.
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }


        BlackBgHelp.instance.StopHandAnimation();
        Singleton<InputController>.Instance.DisableInput();
        // The hand under the dimming prefab is destroyed by path before the loop that removes the
        // rest of the overlay's children.
        if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
        {
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        }

        // Destroy is deferred until the end of the frame, so the children can be looped over while
        // being destroyed.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // Two half-second waits give one second before the rebuild starts.
        yield return new WaitForSeconds(0.5f);

        Singleton<InputController>.Instance.DisableInput();
        yield return new WaitForSeconds(0.5f);

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32.0f / 255.0f, 8.0f / 255.0f, 37.0f / 255.0f, 255.0f / 255.0f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345.0f, -500.0f, -600f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110.0f, -378.0f, -1200f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        // The list is replaced with three candies (rows 0 to 2). The show loop reads this field,
        // so any running loop uses the new entries.
        candyList.Clear();

        candyList.Add(GamePlay.instance._BlockList[0][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        StartCoroutine("showMatch");
        blockViewlist.Add(GamePlay.instance._BlockList[0][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][3]);

        // In portrait, the objective canvas gets sorting override again and is moved back to z
        // -650 after the reset at the top.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120.0f, -380.0f, -200.0f);
        helpDialog.transform.localScale = Vector3.zero;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();

        helpText.setTextWithID("txt_help_HoneyComb_2");


        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


        BlackBgHelp.instance.PortraitPosition = new Vector2(125, -453);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170, 230);

        // As in Start, only LandscapeLeft and Portrait reposition the dialog.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        yield return new WaitForSeconds(0.2f);
        // The hand animation now gets 1 instead of the 2 used in the first step, with the same
        // three blocks.
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }
    /// <summary>
    /// Enables skipping and raises the button and its label from the 0.5 alpha set in
    /// GenerateSkipBtn to full alpha. Both checks guard against the button not having been made
    /// yet.
    /// </summary>
    void SetSkipBtnTap()
    {
        SkipBtnTap = true;
        if (okBtn != null)
        {
            okBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        if (helpokText != null)
        {
            helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1.0f);
        }
    }
    /// <summary>
    /// Both touch-up and mouse-up events route to one handler. OnDisable removes both, so no
    /// handler is left after this component is destroyed.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    /// <summary>
    /// Also runs when finishThisHelp destroys this component, so it restores the objective panel
    /// and stops candy hints on every exit path.
    /// </summary>
    void OnDisable()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            pos.z = 0.0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
        }
        // Sorting override is turned off in every orientation, while the z reset above happens
        // only in portrait.
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
        StopCoroutine("showMatchStop");

        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                // A destroyed candy compares equal to null under Unity's object comparison, so it
                // is skipped.
                if (candy != null)
                {
                    candy.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }
        }

    }


    /// <summary>
    /// Builds the skip button half-transparent. Its name must stay "SkipBtn" because OnTouchUpEvent
    /// finds it by that exact name.
    /// </summary>
    void GenerateSkipBtn()
    {
        okBtn = null;
        okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);

        okBtn.name = "SkipBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        okBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

        // Positions are stored on the btnSkip singleton, and only LandscapeLeft and Portrait apply
        // them.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        GameObject btnTextGo = okBtn.transform.Find("btnTxt").gameObject;
        helpokText = null;
        helpokText = btnTextGo.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();

        helpokText.setTextWithID("txt_skip");

        helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    /// <summary>
    /// Casts a 2D ray from boardCam through the touch point, at most 10 units long, against layer 8
    /// only (mask 1 &lt;&lt; 8 = 256). Hits are told apart by GameObject name.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
    {
        Ray touchRay;

        touchRay = boardCam.ScreenPointToRay(pos);

        RaycastHit2D hit = Physics2D.Raycast(touchRay.origin, touchRay.direction, 10, 1 << (8));
        if (hit.collider != null)
        {
            // A tap on the purple button needs InputController.canInput. It calls
            // DisableInputForDelay(0.5f) and then EnableInput, then plays the tap sound.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<InputController>.Instance.EnableInput();
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }
            // Skipping needs input allowed and SkipBtnTap set. The state is cleared at once, and
            // the teardown runs 0.5 s later.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput && SkipBtnTap)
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
    /// Public finish that clears the same state as a skip tap, then tears down after 0.1 s. Invoke
    /// matches the exact method name, so it calls the lowercase finishThisHelp, not this method.
    /// </summary>
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp", 0.1f);
    }

    /// <summary>
    /// Final teardown. It stops both named show coroutines, unpauses the game and sets
    /// honeyCombHelpCount back to 0. It then unlocks orientation and destroys the overlay and this
    /// component, which triggers OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.honeyCombHelpCount = 0;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatchHonyComb>());
    }
    /// <summary>
    /// showMatch and showMatchStop start each other by name. Example: showMatch starts at 0 s and
    /// starts showMatchStop at 3 s. That fires "stopHint" at 6 s and restarts showMatch, so the
    /// next hint stop is at 12 s. The chain ends when candyList is empty at a check.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3.0f);
        if (candyList.Count > 0)
        {
            StartCoroutine("showMatchStop");
        }
    }
    IEnumerator showMatchStop()
    {
        yield return new WaitForSeconds(3.0f);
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
