/*
 * Runs a two-step tutorial overlay on the game board. Start builds a sorted canvas root under the
 * gameplay UI, dims the board except for listed blocks, shows a localized help dialog and a hand
 * animation, then re-enables input. The public finish1Start2 clears step one and runs Start2,
 * which empties the same root and rebuilds it for a second set of blocks. FinishThisHelp, or a hit
 * on SkipBtn, later schedules finishThisHelp, which unpauses, unlocks orientation and destroys
 * both the root and this component. helpRoot and candyList are shared across these steps, and
 * OnDisable undoes the objective panel changes and the touch subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections.Generic;

public class ColorChangerHelp : MonoBehaviour {
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	/// <summary>
	/// Parent of everything the tutorial creates. Start2 empties and refills it between steps, and
	/// finishThisHelp destroys it whole.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;	
	/// <summary>
	/// Assigned in Start and used by OnTouchUpEvent to turn screen touches into rays on the board.
	/// </summary>
	private Camera boardCam;
	/// <summary>
	/// Holds the candies of the blocks the current step highlights. It is refilled for each step
	/// and checked by the showMatch/showMatchStop cycle.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Unity runs this Start as a coroutine because it returns IEnumerator, so the waits at the end
	/// can delay the hand animation and input without blocking the frame. Orientation is locked
	/// first so the portrait and landscape branches below stay valid until finishThisHelp unlocks
	/// it.
	/// </summary>
	private IEnumerator Start () {
		OrientationDetector.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("ColorChangerHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition =new Vector3(0,0,-500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// With its own Canvas and overrideSorting set, the tutorial uses sortingOrder 2 no matter
		// what order the parent canvas has.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;
		GameObject blackBg = GameObject.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		// The prefab's BlackBg child is activated, its renderer enabled and then tinted. The next
		// line zeroes the anchored z while keeping x and y.
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color =new Color32(32,8,37,255);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		// These values are written to the shared BlackBgHelp singleton, and Start2 writes the same
		// values again for step two.
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110,-378, -1200);

		candyList.Clear ();
		// Step one's candies sit at first index 4, second index 2 to 4 of _BlockList.
		candyList.Add (GamePlay.instance._BlockList [4] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);
		// Holds the three candy blocks followed by four more, seven in all. The same list goes to
		// BlackBgBlock, HelpMatchCandyCount and StartHandAnimation, so reordering it changes what
		// each of those calls receives.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add (GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add (GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add (GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add (GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add (GamePlay.instance._BlockList[5][1]);
		blockViewlist.Add (GamePlay.instance._BlockList[5][6]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// Only in portrait is the objective panel's parent moved to z -650. Start2 and OnDisable
		// both set z back to 0.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 objTransformPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objTransformPos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objTransformPos;
		}
		
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		GameObject helpDialog = GameObject.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120,-380,-7.6f);
		helpDialog.transform.localScale = Vector3.zero;
		
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();

		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtColorchanger_help1");

		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		// These positions are stored on the shared singleton and then read back to place the
		// dialog. If the orientation is neither exactly Landscape nor Portrait, neither branch
		// runs and the dialog keeps the localPosition set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(125,230);
		BlackBgHelp.instance.LandScapePosition = new Vector2(150,220);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The hand animation starts 0.2 s after setup, and input returns 0.3 s after that, 0.5 s
		// after the first wait began.
		yield return new WaitForSeconds(0.2f);

		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist,1, 3));

		yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Ends step one by clearing the match-count list and lifting the dim mask before Start2
	/// rebuilds both. Start2 is started by its name string, so renaming the method would break this
	/// call without any compile error.
	/// </summary>
	public void finish1Start2 () {
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Tears down step one and builds step two on the same helpRoot. Input is disabled during the
	/// teardown and the 1.1 s of waiting, and re-enabled only at the end.
	/// </summary>
	private IEnumerator Start2 () {
		Vector3 objTransformPos;
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			objTransformPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objTransformPos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objTransformPos;
			// overrideSorting is turned off here and turned back on in the portrait branch further
			// down, together with the z reset and the later move back to -650.
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput();

        // Instantiate appends (Clone) to object names, so this finds the step-one dim background,
        // if its prefab is named BlackBgHelp, and destroys it before the general sweep.
        if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (0.1f);
		// Destroy takes effect at the end of the frame, so destroying children while iterating
		// over helpRoot.transform does not upset the loop.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		InputController.Instance.DisableInput();
		yield return new WaitForSeconds(1f);
		InputController.Instance.DisableInput();
		GameObject blackBg = GameObject.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color =new Color32(32,8,37,255);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110,-378, -1200);
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		// candyList is refilled before showMatch starts just below, and showMatch first reads it 3
		// s later. Step two targets second index 5, first index 3 to 5.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [3] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [5]._Candy);


		/*showMatch*/
		StartCoroutine ("showMatch");
		blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [5]);

		// Three more blocks follow the three candy blocks, six in all, and the list goes to
		// BlackBgBlock, HelpMatchCandyCount and the hand animation.
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [6]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = true;
			objTransformPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objTransformPos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objTransformPos;
		}
		GameObject helpDialog = GameObject.Instantiate (GamePlayUI.instance.PrefabHelpBox1 ) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120,-380,-200);
		helpDialog.transform.localScale = Vector3.zero;
		
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();

		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtColorchanger_help2");

		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2(125,230);
		// Only the landscape dialog position changes from step one. The tag positions are not set
		// again, so they keep step one's values on the singleton.
		BlackBgHelp.instance.LandScapePosition = new Vector2(-100,200);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		yield return new WaitForSeconds(0.2f);

		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist,0, 3));

		yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput();
	}
	
	/// <summary>
	/// Ends the tutorial: clears isHelpOn and the match list, lifts the mask, then invokes the
	/// lowercase finishThisHelp by name after 0.1 s. The two method names differ only in case, and
	/// Invoke looks the method up by its string.
	/// </summary>
	public void FinishThisHelp() {
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke ("finishThisHelp", .1f);
	}

	/// <summary>
	/// Both touch-up and mouse-up events go to OnTouchUpEvent. Removing them in OnDisable keeps a
	/// destroyed component from leaving a handler behind.
	/// </summary>
	void OnEnable () { 
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;

	}

	/// <summary>
	/// Runs when finishThisHelp destroys this component. It restores the objective panel's z in
	/// portrait only, but turns off its overrideSorting in any orientation.
	/// </summary>
	void OnDisable() {
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 objTransformPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objTransformPos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objTransformPos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;


	}
    private void GenerateSkipBtn()
    {

        GameObject btnSkipPrefab = GameObject.Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
        // This name is the string OnTouchUpEvent compares hits against, so renaming one without
        // the other stops the skip check from matching.
        btnSkipPrefab.name = "SkipBtn";
        btnSkipPrefab.transform.SetParent(helpRoot.transform);
        btnSkipPrefab.transform.localScale = new Vector3(1, 1, 1);
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            btnSkipPrefab.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;

        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            btnSkipPrefab.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;

        }

        GameObject skiptxtPrefab = btnSkipPrefab.transform.Find("btnTxt").gameObject;

       Text skiptxt = skiptxtPrefab.GetComponent<Text>();
        skiptxt.gameObject.AddComponent<LocaleText_uGUI>();
        skiptxt.setTextWithID("txt_skip");
    }

    /// <summary>
    /// Casts a ray from the board camera through the touch point. Only colliders on layer 8 within
    /// 10 units count, and hits are told apart by GameObject name.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos) {
		Ray ray = boardCam.ScreenPointToRay( pos );
		RaycastHit2D hit = Physics2D.Raycast( ray.origin, ray.direction, 10.0f, 1 << 8);
		if (hit.collider != null) {
			
			if (hit.transform.name.Equals ("btnPurple(Clone)")) {
				if (InputController.canInput) {

					InputController.Instance.DisableInputForDelay(0.5f);
					InputController.Instance.EnableInput();
					
					UIAudioController.Instance.PlayButtonTapSound ();
				}
			}

            // Runs the same teardown as FinishThisHelp, but only while InputController.canInput is
            // true, and it waits 0.5 s before calling finishThisHelp.
            if (hit.transform.name.Equals("SkipBtn"))
            {
                if (InputController.canInput)

                {
                    UIAudioController.Instance.PlayButtonTapSound();
                    
                    GamePlay.instance.isHelpOn = false;
                    GamePlayUI.instance.HelpMatchCandyCount.Clear();
                    BlackBgHelp.instance.BlackBgBlockDisable();
                    Invoke("finishThisHelp", .5f);
                }
            }
        }

		
		
		
	}

	

	
	/// <summary>
	/// Final teardown: stops the showMatch pair by name, resets ColorChangerHelpCount to 0,
	/// unpauses, unlocks the orientation locked in Start, then destroys helpRoot and this
	/// component, which triggers OnDisable.
	/// </summary>
	public void finishThisHelp() {
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlay.instance.ColorChangerHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation(true);
		Destroy (helpRoot);
		Destroy (transform.GetComponent<ColorChangerHelp>());
	}

	/// <summary>
	/// showMatch and showMatchStop restart each other by name every 3 s while candyList is not
	/// empty. Stopping both names in finishThisHelp ends the cycle, and an empty candyList ends it
	/// at the next check.
	/// </summary>
	IEnumerator showMatch () {
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null){
				}
			}
			StartCoroutine ("showMatchStop");
		}
	}
	
	IEnumerator showMatchStop () {
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null){
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
