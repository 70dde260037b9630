/*
 * Runs a one-off tutorial overlay for the small worm. Start builds a separately sorted canvas with
 * a dark backdrop and a help dialog, highlights the two board cells at row 4, columns 3 and 4,
 * lifts every worm candy above the backdrop, and enables input about half a second later. While
 * the overlay is up, showMatch and showMatchStop restart each other every three seconds. Touch-ups
 * are raycast through the board camera, and a Skip hit or FinishThisHelp ends in finishThisHelp.
 * That method tears the overlay down and destroys this component, so OnDisable then restores the
 * objective panel and unhooks the gesture events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Anima2D;
using LannoLin.Controllers;

public class SmallWormHelp : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Gate for the Skip button: stays false until SetSkipBtnTap runs, so a tap on SkipBtn before
    /// that is ignored by OnTouchUpEvent.
    /// </summary>
    private bool SkipBtnTap;
    private GameObject okBtn;
    private Text helpokText;
    /// <summary>
    /// Candy objects whose Animator receives the stopHint trigger from showMatchStop and OnDisable;
    /// cleared and refilled in Start.
    /// </summary>
    private List<GameObject> candyList = new List<GameObject>();
    /// <summary>
    /// Board cells holding a worm candy (tag "43"), collected in Start so their body sprites can be
    /// raised and later put back by ResetViewCandyBlockLayer.
    /// </summary>
    private List<BlockManager> wormList = new List<BlockManager>();

    /// <summary>
    /// Runs as a coroutine: all setup happens in the first frame, the hand animation starts after
    /// 0.2 s, and input is enabled after a further 0.3 s, so the player can act about 0.5 s after
    /// the help appears.
    /// </summary>
    IEnumerator Start()
    {
        // Orientation stays locked until finishThisHelp unlocks it; both calls pass lockScroll
        // true.
        OrientationDetector.Instance.LockOrientation (lockScroll: true);
		boardCam=GameProcess.instance.boardCam;
		helpRoot = new GameObject("SmallWormHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		// Negative z moves the root in front of the rest of the gameplay UI, and the Canvas added
		// below with overrideSorting and sortingOrder 2 sorts it apart from the parent canvas.
		helpRoot.transform.localPosition = new Vector3(0,0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		// Anchored z is zeroed after parenting, and the local z is then set to -6 a few lines
		// below.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color32 (32, 8, 37, 255);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x,blackBg.transform.localPosition.y, -6);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear();
		#region MatchHint
		// The hint always uses the fixed cells _BlockList[4][3] and [4][4]; the loops over
		// candyList skip null entries.
		candyList.Add(GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add(GamePlay.instance._BlockList [4] [4]._Candy);
		// Started by name so that StopCoroutine with the same string in finishThisHelp can stop
		// it.
		StartCoroutine("showMatch");
        blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);

		// The same two cells are highlighted through the backdrop and copied into
		// HelpMatchCandyCount, which FinishThisHelp and the Skip path clear again.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		// In portrait the objective panel's parent is pulled to z -650; OnDisable sets it back to
		// 0 only when still in portrait.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		#endregion
		// Scans every usable block and treats a candy tagged "43" as a worm; each one found is
		// stored in wormList and revealed through the backdrop.
		foreach (var item in GamePlay.instance.totalUsebleBlockList) {
			if (item._Candy != null && item._Candy.tag == "43") {
				wormList.Add (item);
				BlackBgHelp.instance.ViewCandyBlock (item);
			}
		}
		// Must follow the scan so every worm found gets its body layers raised.
		SetViewCandyBlockLayer (wormList);
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
		// The dialog starts at zero scale, and the StartAnimation trigger below is fired on its
		// Animator.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtSmallWorm1");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 300);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-228, 360);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
        // Only LandscapeLeft and Portrait get an explicit dialog position; other orientations keep
        // the prefab's. In landscape the whole help root, not just the dialog, is scaled to 0.8.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
            helpDialog.transform.parent.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(0.2f);
		// Animates over the two highlighted cells; the 1 and 3 are passed straight to BlackBgHelp.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 1, 3));

        yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput();
	}
    /// <summary>
    /// Ends the help in two steps: immediate clean-up of shared state and worm layers, then
    /// finishThisHelp after 0.1 s, found by the exact lowercase string.
    /// </summary>
    public void FinishThisHelp()
    {
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		ResetViewCandyBlockLayer (wormList);
        Invoke("finishThisHelp", 0.1f);
    }
    /// <summary>
    /// Enables Skip and raises the button image and label alpha from the 0.5 set in GenerateSkipBtn
    /// to 1; either may still be null if the button was not built.
    /// </summary>
    void SetSkipBtnTap()
    {
        SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
		}

        if (helpokText != null)
        {
            helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);
        }
    }
    /// <summary>
    /// Touch-up and mouse-button-up gestures both route to one handler; OnDisable removes the same
    /// pair.
    /// </summary>
    void OnEnable()
    {
        //Actions

		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    /// <summary>
    /// Runs when finishThisHelp destroys this component: it undoes the portrait z offset from
    /// Start, turns off the objective panel canvas's sorting override, and sends stopHint to each
    /// non-null candy.
    /// </summary>
    void OnDisable()
    {
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}

		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		StopCoroutine("showMatchStop");
		if (candyList.Count > 0) {
			foreach (var item in candyList) {
				if (item != null) {
					item.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
		}
    }

    /// <summary>
    /// Builds the Skip button under helpRoot, named SkipBtn so OnTouchUpEvent can recognise it, at
    /// half alpha until SetSkipBtnTap.
    /// </summary>
    void GenerateSkipBtn()
    {
		okBtn = null;
		okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1, 1, 1);
		okBtn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

		// As with the dialog, only LandscapeLeft and Portrait receive a position.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
						okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject okBtnText = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
		helpokText = okBtnText.GetComponent<Text>();

		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID ("txt_skip");
		helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    /// <summary>
    /// Casts a 2D ray from the board camera through the touch point, up to distance 10, against
    /// layer 8 only (mask 1 &lt;&lt; 8 = 256); hits are told apart by object name.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray= boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
		///Where our ray hit in World-Space?
		//If we hit a collider, do stuff
		if (hit.collider != null)
		{
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
		        InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput ();
                UIAudioController.Instance.PlayButtonTapSound ();
			}
            // Skip needs input to be allowed and SkipBtnTap set; it clears the highlight state now
            // and finishes after 0.5 s.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput && SkipBtnTap) { 
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();

				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp", 0.5f);
			}
        }
	}
    /// <summary>
    /// Final teardown: stops both hint coroutines, unpauses, resets SmallWormHelpCount to 0,
    /// unlocks orientation, then destroys helpRoot with all its children and this component, which
    /// triggers OnDisable.
    /// </summary>
    public void finishThisHelp()
    {
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
        GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.SmallWormHelpCount = 0;
		OrientationDetector.Instance.UnlockOrientation (lockScroll: true);
		Destroy(helpRoot);
        Destroy(GetComponent<SmallWormHelp>());
    }

	/// <summary>
	/// Waits 3 s, then hands over to showMatchStop as long as candyList is not empty, so the pair
	/// sends stopHint once every 6 s.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds(3);
		if (candyList.Count > 0)
		{	
			foreach (var item in candyList) {
				if (item != null) {
				}
			}
			StartCoroutine("showMatchStop");
		}
	}

	/// <summary>
	/// Waits 3 s, sends stopHint to each non-null candy, then restarts showMatch; an empty list
	/// ends the cycle.
	/// </summary>
	IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3);
		if (candyList.Count > 0)
		{
			foreach (var item in candyList) {
				if (item != null) {
					item.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}
	/// <summary>
	/// Finds Body_B and Body_F under worm/worm on each worm candy and sets their SpriteMeshInstance
	/// sortingOrder to 2; ResetViewCandyBlockLayer sets the same two renderers back to 0.
	/// </summary>
	private void SetViewCandyBlockLayer(List<BlockManager> wormList)
	{
		foreach (var item in wormList) {
			item._Candy.transform.Find ("worm/worm/Body_B").GetComponent<SpriteMeshInstance>().sortingOrder = 2;
			item._Candy.transform.Find ("worm/worm/Body_F").GetComponent<SpriteMeshInstance>().sortingOrder = 2;
		}
	}

	/// <summary>
	/// Reverses SetViewCandyBlockLayer for the same list; called from FinishThisHelp.
	/// </summary>
	private void ResetViewCandyBlockLayer(List<BlockManager> wormList)
	{
		foreach (var item in wormList) {
			item._Candy.transform.Find ("worm/worm/Body_B").GetComponent<SpriteMeshInstance>().sortingOrder = 0;
			item._Candy.transform.Find ("worm/worm/Body_F").GetComponent<SpriteMeshInstance>().sortingOrder = 0;
		}
	}

}
