/*
 * Runs a two-stage in-game tutorial over the board. Start builds an overlay canvas under the
 * gameplay UI. It dims the board except six fixed cells, lifts the candies of four of them and
 * shows a localized help dialog with a pointing-hand animation. finish1Start2 clears that stage
 * and runs Start2, which after a pause dims the board again and highlights every cell whose candy
 * is tagged "13"; once that is up and HoneyBeeHelpCount equals 2, the next touch ends the help.
 * finishThisHelp does the final teardown, and destroying this component then runs OnDisable to
 * undo the objective panel changes and unsubscribe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HoneyBeeHelp : MonoBehaviour
{
    /// <summary>
    /// Filled by AddHoneyCombInList in Start2 and used as the second stage's visible cells.
    /// </summary>
    List<BlockManager> honeyCombList = new List<BlockManager>();
    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;
    /// <summary>
    /// Set true only at the end of Start2, after its last one-second wait, so touches during the
    /// transition do not end the help.
    /// </summary>
    bool isHoneyCombHighlighted;
    /// <summary>
    /// The four cells whose candy "main" renderer is raised to sorting order 4 in Start and put
    /// back to 0 at the top of Start2.
    /// </summary>
    List<BlockManager> honeyBeeList = new List<BlockManager>();
    Transform block1;
    Transform block2;
    List<GameObject> candyList = new List<GameObject>();
    /// <summary>
    /// Board camera used to turn touch positions into rays in OnTouchUpEvent.
    /// </summary>
    Camera boardCam;
    /// <summary>
    /// Unity runs this Start as a coroutine. The orientation locked here is unlocked only in
    /// finishThisHelp.
    /// </summary>
    IEnumerator Start()
    {
		OrientationDetector.Instance.LockOrientation();
		boardCam = GameProcess.instance.boardCam;
		// The root gets its own Canvas with overrideSorting and order 2, so its draw order is set
		// apart from the parent gameplay canvas; z of -500 moves it toward the camera.
		helpRoot = new GameObject("HoneyBeeHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0,0,-500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		// Children are found by name, so renaming "BlackBg" in the prefab makes Find return null
		// and the next call throw.
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);

        // Keeps the anchored x and y and only zeroes z.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);
        candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
		// The six cells left visible through the dim; the same list is copied into
		// HelpMatchCandyCount and passed to the hand animation.
		List<BlockManager> blockViewlist = new List<BlockManager>();
         blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
         blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][4]);
        honeyBeeList.Add((GamePlay.instance._BlockList[4][1]));
        honeyBeeList.Add((GamePlay.instance._BlockList[4][4]));
        honeyBeeList.Add((GamePlay.instance._BlockList[4][7]));
        honeyBeeList.Add((GamePlay.instance._BlockList[7][4]));
        SetTextLayer(honeyBeeList);
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        // In portrait the objective panel's parent is pulled to z -650; Start2 and OnDisable set
        // it back to 0.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 localpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localpos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localpos;
        }
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f,-380f,-7.6f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtBigHit_help");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5f);
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
        BlackBgHelp.instance.PortraitPosition = new Vector2(125, 290);
        BlackBgHelp.instance.LandScapePosition = new Vector2(300, 280);
        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);
        // Only LandscapeLeft and Portrait are placed; any other orientation keeps the prefab's
        // position.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
		helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
       helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The hand animation starts 0.2 s after the dialog, and input is enabled 0.5 s after that.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0));
        yield return new WaitForSeconds(0.5f);
        LannoLin.Controllers.InputController.Instance.EnableInput();
    }

    /// <summary>
    /// Clears the first stage's visible cells and dim, then starts Start2 by its string name, so
    /// renaming Start2 breaks this call.
    /// </summary>
    public void finish1Start2()
    {
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    IEnumerator Start2()
    {
        // Candies return to sorting order 0 before the overlay is torn down.
        ResetTextLayer(honeyBeeList);
        LannoLin.Controllers.InputController.Instance.DisableInput();
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 localpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localpos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localpos;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        }
        BlackBgHelp.instance.StopHandAnimation();
        LannoLin.Controllers.InputController.Instance.DisableInput();
        // The hand lives under the black-background instance and is destroyed by path. The loop
        // then destroys every direct child of helpRoot, including the dialog and the dim; Destroy
        // takes effect at frame end, so removing children while iterating is allowed.
        if(helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
            Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // The two waits add up to 3 s before the second dim appears. Input stays disabled through
        // the InputController, but Update reads raw touches, so the tap that ends this stage still
        // registers.
        yield return new WaitForSeconds(0.5f);
        LannoLin.Controllers.InputController.Instance.DisableInput();
        yield return new WaitForSeconds(2.5f);
		// Builds the same dim as Start, since the first one was destroyed above.
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);
        yield return new WaitForSeconds(0.5f);

        // Brings back the portrait lift undone at the top of this coroutine and turns
        // overrideSorting back on.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
            Vector3 localpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localpos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localpos;
        }
        // Scans the whole board, so the highlighted cells depend on where candies tagged "13" sit
        // at this moment.
        AddHoneyCombInList();
        List<BlockManager> blockViewlist = new List<BlockManager>();
        foreach(BlockManager b in honeyCombList)
        {
            blockViewlist.Add(b);
        }
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        yield return new WaitForSeconds(1f);
        isHoneyCombHighlighted = true;

    }
    /// <summary>
    /// Reads Input.touches directly, so only touches in TouchPhase.Began count and mouse clicks do
    /// not. Setting HoneyBeeHelpCount to 3 makes the outer test false on later frames.
    /// </summary>
    private void Update()
    {
        if(GamePlay.instance.HoneyBeeHelpCount == 2 && isHoneyCombHighlighted)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if(Input.touches[i].phase == TouchPhase.Began)
                {
                    GamePlay.instance.HoneyBeeHelpCount = 3;
                    FinishThisHelp();
                }
            }
        }
    }
    /// <summary>
    /// Clears isHelpOn and the dim now, then calls the lowercase finishThisHelp by string name
    /// after 0.1 s.
    /// </summary>
    public void FinishThisHelp()
    {
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp", 0.1f);
    }
    void AddHoneyCombInList()
    {
        foreach (List<BlockManager> bm in GamePlay.instance._BlockList)
        {
            foreach (BlockManager block in bm)
            {
                // Cells with no candy are skipped; the tag is compared as the string "13".
                if (block._Candy != null && block._Candy.tag.Equals("13"))
                {
                    honeyCombList.Add(block);
                }
            }
        }
    }
    /// <summary>
    /// Both gesture events share one handler; OnDisable removes them, which also happens when
    /// finishThisHelp destroys this component.
    /// </summary>
    void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    void OnDisable()
    {
        // The z reset happens only in portrait, but overrideSorting is cleared in every
        // orientation.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 localpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            localpos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localpos;
        }
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;

    }
    void GenerateSkipBtn()
    {
        GameObject skipPrefab = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        skipPrefab.name = "SkipBtn";
        skipPrefab.transform.SetParent(helpRoot.transform);
        skipPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210f);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210f);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            skipPrefab.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipPrefab.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        GameObject BtnText = skipPrefab.transform.Find("btnTxt").gameObject;
        Text btnTxt = BtnText.GetComponent<Text>();
        btnTxt.gameObject.AddComponent<LocaleText_uGUI>();
        btnTxt.setTextWithID("txt_skip");
    }
	/// <summary>
	/// The screen point becomes a ray from the board camera; the 2D raycast reaches 10 units and
	/// the mask 1 &lt;&lt; 8 hits only colliders on layer 8. Buttons are matched by GameObject
	/// name, and Instantiate appends "(Clone)".
	/// </summary>
	void OnTouchUpEvent(Vector2 pos){
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10f, 1 << 8);
		if (hit.collider != null) {
            if (hit.transform.name.Equals("btnPurple(Clone)"))
            {
                if (LannoLin.Controllers.InputController.canInput == true)
                {
                    LannoLin.Controllers.InputController.Instance.DisableInputForDelay(0.5f);
                    LannoLin.Controllers.InputController.Instance.EnableInput();
                    UIAudioController.Instance.PlayButtonTapSound();
                }
            }
            // "SkipBtn" is the name GenerateSkipBtn gives the skip button instance.
            if (hit.transform.name.Equals("SkipBtn"))
            {
                if (LannoLin.Controllers.InputController.canInput == true)
                {
                    UIAudioController.Instance.PlayButtonTapSound();
                    GamePlayUI.instance.HelpMatchCandyCount.Clear();
                    BlackBgHelp.instance.BlackBgBlockDisable();
                    // Unlike FinishThisHelp, this path leaves isHelpOn unchanged and waits 0.5 s
                    // before teardown.
                    Invoke("finishThisHelp", 0.5f);
                }
            }
        }
	}
    /// <summary>
    /// Resets HoneyBeeHelpCount to 0, unpauses, enables input and unlocks the orientation locked in
    /// Start. It then destroys the overlay and removes this component, which triggers OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
        GamePlay.instance.HoneyBeeHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        LannoLin.Controllers.InputController.Instance.EnableInput();
		OrientationDetector.Instance.UnlockOrientation();
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HoneyBeeHelp>());
    }
    /// <summary>
    /// Each cell must have a candy with a "main" child carrying a MeshRenderer, or this throws;
    /// order 4 lifts those candies, and ResetTextLayer puts them back to 0.
    /// </summary>
    void SetTextLayer(List<BlockManager> lst)
    {
        foreach(BlockManager c in lst)
        {
            c._Candy.transform.Find("main").GetComponent<MeshRenderer>().sortingOrder = 4;
        }
    }
    void ResetTextLayer(List<BlockManager> lst)
    {
        foreach (BlockManager c in lst)
        {
            c._Candy.transform.Find("main").GetComponent<MeshRenderer>().sortingOrder = 0;
        }
    }

}
