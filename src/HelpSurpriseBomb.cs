/*
 * Runs a scripted help step on the game board. Start builds an overlay canvas under the gameplay
 * UI, dims the board around a fixed set of cells, shows a help dialog and starts a hand animation
 * over those cells. showMatch and showMatchStop start each other in turn so that a "stopHint"
 * trigger reaches two candies every six seconds. Touch-up and mouse-up events, subscribed in
 * OnEnable and removed in OnDisable, are raycast through the board camera. A skip tap, accepted
 * only after SkipBtnTap is set, tears everything down through finishThisHelp, which destroys the
 * overlay and this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class HelpSurpriseBomb : MonoBehaviour {

    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;

    Transform block1;
    Transform block2;
    Camera boardCam;

    /// <summary>
    /// Gates the skip button; SetSkipBtnTap sets it to true and nothing in this class sets it back
    /// to false.
    /// </summary>
    bool SkipBtnTap;
    GameObject okBtn;
    UnityEngine.UI.Text helpokText;

    /// <summary>
    /// Holds the candies at cells [2][3] and [2][4], filled in Start and triggered by the hint loop
    /// and by OnDisable.
    /// </summary>
    List<GameObject> candyList=new List<GameObject>();
    IEnumerator Start(){
        // Orientation stays locked while the help is shown; finishThisHelp unlocks it.
        Singleton<OrientationDetector>.Instance.LockOrientation(true);
        boardCam = GameProcess.instance.boardCam;
        helpRoot = new GameObject("HelpSurpriseBomb");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        // The negative z puts the overlay in front of the gameplay UI it is parented to.
        helpRoot.transform.localPosition = new Vector3(0.0f,0.0f,-500.0f);
        helpRoot.transform.localScale = Vector3.one;  


        helpRoot.AddComponent<PowerHide>();
        // A nested Canvas with overrideSorting uses its own sortingOrder (2 here) rather than
        // inheriting its parent canvas's order.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;


        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y and only zeroes z.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0.0f);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled=true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 255f / 255f);
        blackBg.transform.localPosition= new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6.0f);
        BlackBgHelp.instance.introPortraitPosition= new Vector3(-345f, -500.0f, -600.0f);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378.0f, -1200.0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        // Cleared first so the list holds exactly the two candies added next.
        candyList.Clear();
        candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
        candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
        // Started by name because StopCoroutine with a string only stops coroutines that were
        // started with that same string.
        StartCoroutine("showMatch");
        // This list of 24 cells (2 + 8 + 6 + 2 + 6) is passed to BlackBgBlock, copied into
        // HelpMatchCandyCount and later handed to the hand animation.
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

        blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][7]);

        blockViewlist.Add(GamePlay.instance._BlockList[7][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][5]);

        blockViewlist.Add(GamePlay.instance._BlockList[8][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[8][7]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);


        // In portrait only, the objective panel's parent is moved to z -650; OnDisable puts it
        // back at z 0 under the same condition.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 Pos = (GamePlayUI.instance.ObjectiveRoot.transform.parent).localPosition;
            Pos.z =-650;
            (GamePlayUI.instance.ObjectiveRoot.transform.parent).localPosition = Pos;
        }
 

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200.0f);
        // The dialog starts at zero scale, and its Animator is triggered with "StartAnimation"
        // below.
        helpDialog.transform.localScale = Vector3.zero;

        UnityEngine.UI.Text helpText = helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtSurpriseBombHelp1");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5.0f);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        // These positions are stored on BlackBgHelp and then applied to the dialog by orientation;
        // the tag positions are not read in this class.
        BlackBgHelp.instance.PortraitPosition = new Vector2(125, 275);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-170, 265);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);
        // For any orientation other than these two, the dialog keeps the prefab's anchored
        // position.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The staggered waits start the hand animation 0.2 s in and enable input 0.5 s in, so taps
        // made during setup are not accepted.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
        yield return new WaitForSeconds(0.3f);
        Singleton<InputController>.Instance.EnableInput();
    }
    /// <summary>
    /// Clears the help cell list and the background blocking, then starts the coroutine named
    /// Start2 by string.
    /// </summary>
    public void finish1Start2(){
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Arms the skip button and raises the button image and its label from the 0.5 alpha set in
    /// GenerateSkipBtn to full alpha. The null checks let it run before the button exists.
    /// </summary>
    void SetSkipBtnTap()
    {
        SkipBtnTap = true;
        if (okBtn != null)
        {
            okBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
          
        }
        if (helpokText != null)
        {
            helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1.0f);

        }
    }
    void OnEnable()
    {

        // Both events go to one handler, so a tap and a mouse release are treated alike.
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;

    }
    void OnDisable()
    {
        // Mirrors the portrait-only z change made in Start.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 Pos = (GamePlayUI.instance.ObjectiveRoot.transform.parent).localPosition;
            Pos.z = 0;
            (GamePlayUI.instance.ObjectiveRoot.transform.parent).localPosition = Pos;
        }
        (GamePlayUI.instance.ObjectiveRoot.transform.parent).GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
        // Destroying this component in finishThisHelp also runs OnDisable, so this cleanup happens
        // on every normal exit.
        StopCoroutine("showMatchStop");
        if (candyList.Count > 0)
        {
            foreach (GameObject candy in candyList)
            {
                // Skips candies destroyed since Start.
                if (candy != null)
                {
                 
                    candy.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }
        }
    }


    /// <summary>
    /// Builds the skip button half transparent; SetSkipBtnTap later makes it opaque.
    /// </summary>
    private void GenerateSkipBtn()
    {
        // Overwritten straight away, so any earlier button reference is dropped rather than
        // reused.
        okBtn = null;
        okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        okBtn.name = "SkipBtn";
        okBtn.transform.SetParent(helpRoot.transform);
        okBtn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        okBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 0.5f);


        // Stored on the btnSkip instance and then applied by orientation; in other orientations
        // the prefab position stays.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);  

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D =  btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject helokt = okBtn.transform.Find("btnTxt").gameObject;
        helpokText = null;
        helpokText = helokt.GetComponent<UnityEngine.UI.Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        helpokText.setTextWithID("txt_skip");
        helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    void OnTouchUpEvent(Vector2 pos)
    {
        // The mask 256 is 1 << 8, so only 2D colliders on layer 8 within distance 10 along the ray
        // can be hit.
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);

        if (hit.collider != null)
        {

            // Matches the hit object by its exact name, so renaming the prefab or the clone breaks
            // this branch.
            if (hit.transform.name.Equals("btnPurple(Clone)"))
            {
                if (InputController.canInput)
                {
                    Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                    Singleton<InputController>.Instance.EnableInput();
                    Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                }
            }

            // Skipping needs both InputController.canInput and SkipBtnTap. It clears the help
            // state at once and then tears down after 0.5 s.
            if (hit.transform.name.Equals("SkipBtn"))
            {
                if (InputController.canInput)
                {
                    if (SkipBtnTap)
                    {
                        Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                        GamePlay.instance.isHelpOn = false;
                        GamePlayUI.instance.HelpMatchCandyCount.Clear();
                        BlackBgHelp.instance.BlackBgBlockDisable();
                        // Invoke looks up the lowercase finishThisHelp by name; FinishThisHelp is
                        // a different method.
                        Invoke("finishThisHelp", 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public entry that runs the same cleanup as the skip tap, with a 0.1 s delay before teardown.
    /// </summary>
    public void FinishThisHelp()
    {       
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp", 0.1f);
    }

    public void finishThisHelp()
    {       
        // Stops both hint coroutines by name, since they were started with strings.
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.SurpriseBombHelpCount = 0;
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        // The overlay is destroyed first, then this component, whose OnDisable removes the gesture
        // handlers and restores the objective panel.
        Destroy(helpRoot);
        Destroy( this.transform.GetComponent<HelpSurpriseBomb>());
    }

    /// <summary>
    /// Waits 3 s and hands off to showMatchStop, which waits another 3 s, triggers "stopHint" and
    /// restarts this one. The triggers therefore fire at 6 s, 12 s, 18 s and so on.
    /// </summary>
    IEnumerator showMatch()
    {
        yield return new WaitForSeconds(3.0f);
        // An empty list ends the loop instead of scheduling another round.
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
            // Restarted by name so finishThisHelp can still stop it.
            StartCoroutine("showMatch");
        }

    }
}
