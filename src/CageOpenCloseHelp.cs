/*
 * Runs a two-step tutorial over the puzzle board. The coroutine Start builds an overlay under the
 * gameplay canvas, dims the board except for a fixed set of cells, shows a localized dialog and a
 * hand animation, then re-enables input. When finish1Start2 is called, it tears that step down and
 * runs Start2, which rebuilds the overlay with the second message. FinishThisHelp or a tap on the
 * skip button leads to finishThisHelp, which unpauses the game, unlocks orientation and removes
 * the overlay and this component. helpRoot, candyList and boardCam are shared by all of these
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class CageOpenCloseHelp : MonoBehaviour {

	private Transform block;
	private Transform candy;

	private GameObject maskBg;
	private GameObject helpRoot; 
	/// <summary>
	/// Candy objects for the current step: three cells of row 4 in the first step, two in the
	/// second. showMatch and showMatchStop keep running only while this list is non-empty.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Camera used by OnTouchUpEvent to turn screen touches into board rays; it is set in Start, so
	/// touches handled before Start runs would find it null.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the waits below delay only this setup,
	/// not the rest of the frame.
	/// </summary>
	private IEnumerator Start () {
		
		// Orientation stays locked for the whole tutorial and is unlocked only in finishThisHelp.
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		// Every object this help creates is parented under helpRoot, so that destroying helpRoot
		// in finishThisHelp removes all of them together.
		helpRoot = new GameObject ("CageOpenCloseHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// Giving helpRoot its own Canvas with overrideSorting and sortingOrder 2 draws the overlay
		// above the rest of the gameplay canvas.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		GameObject blackBg = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);

		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		(blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ()).enabled = true;
		// The dimming sprite is tinted a dark colour with alpha 1, so the board behind it is fully
		// hidden except for the cells opened by BlackBgBlock.
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color(32f/255f, 8f/255f, 37f/255f, 1f);

		// Only the z of the anchored position is reset to 0; x and y keep the prefab's values.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);


		// The indices are [row][column]; the grid must hold at least 7 rows and 8 columns, or
		// these lookups throw.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [5]._Candy);

		// Cells left visible through the dimming layer: the three candies of row 4 plus the other
		// cells listed below.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [1] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [4]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// In portrait, the objectives panel is pushed to z -650 so it sits in front of the
		// overlay; OnDisable and Start2 put it back to z 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// HelpMatchCandyCount receives the same cells that are uncovered, and each teardown path
		// clears it first.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);

		// The dialog starts at scale zero, presumably for its StartAnimation trigger to grow it
		// into view.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtOpenclose_help1");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f, 295f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (200f, -295f);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10f); 

		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the local position set above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition; 
		} 
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Input is enabled again only about 0.5 seconds after setup, after the hand animation has
		// started.
		yield return new WaitForSeconds(0.2f);

		StartCoroutine(BlackBgHelp.instance.StartHandAnimation (blockViewlist, 1, 3));

		yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Clears the first step's highlight and dimming, then starts Start2 by name so it can be found
	/// by that string.
	/// </summary>
	public void finish1Start2(){
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}

	private IEnumerator Start2(){

		// Undoes Start's portrait change: the objectives panel goes back to z 0 and loses its
		// sorting override, and is brought forward again further down.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		}

		BlackBgHelp.instance.StopHandAnimation ();

		InputController.Instance.DisableInput ();
		// The first dimming prefab is destroyed at once by its clone name; the 0.1 second wait
		// lets that go through before the remaining children of helpRoot are cleared.
		if (helpRoot.transform != null) {
			if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
				Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
			}
		}
		yield return new WaitForSeconds(0.1f);
		// Only the children are destroyed; helpRoot itself is kept and filled again for the second
		// step.
		foreach (Transform item in helpRoot.transform){
			Destroy (item.gameObject);
		}

		InputController.Instance.DisableInput ();

		// The one-second pause, with input disabled before and after it, leaves a gap with no
		// touches between the two messages.
		yield return new WaitForSeconds (1f);

		InputController.Instance.DisableInput ();

		GameObject blackBg = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);

		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		(blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ()).enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color(32f/255f, 8f/255f, 37f/255f, 1f);

		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();

		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);

		// showMatch is started by name so that finishThisHelp can stop it with StopCoroutine on
		// the same string.
		StartCoroutine("showMatch");

		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		// Unlike the first step, the opened cells are [4][3] and [4][4] plus [2][4] in place of
		// [1][4]; [4][5] is left out.
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [4]);


		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// Restores the portrait sorting override and z -650 that the start of Start2 removed.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = true;

			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GameObject helpDialog = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);

		// This dialog sits at z -200, where the first step's dialog sat at z -7.6.
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtOpenclose_help2");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f, 295f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (200f, -295f);

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition; 
		} 
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);

		// The hand animation gets 0 as its second argument here, where the first step passes 1.
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));

		yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Teardown for the normal end of the help: it clears the help flag, highlight and dimming,
	/// then calls finishThisHelp by name after 0.1 seconds.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke ("finishThisHelp", 0.1f);
	}
	/// <summary>
	/// Touch-up and mouse-button-up go to the same handler, and OnDisable detaches both again.
	/// </summary>
	private void OnEnable() {
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	private void OnDisable() {
		
		// The objectives panel's z is reset only in portrait, but its sorting override is turned
		// off in every orientation.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}

		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Creates the skip button under helpRoot and places it by orientation. The name "SkipBtn" is
	/// what OnTouchUpEvent compares against, so the two must match.
	/// </summary>
	private void GenerateSkipBtn() {
		GameObject BtnSkip = UnityEngine.Object.Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		BtnSkip.name = "SkipBtn";
		BtnSkip.transform.SetParent (helpRoot.transform);
		BtnSkip.transform.localScale = new Vector3 (1.0f, 1.0f, 1f);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0f, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -350f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) 
		{
			BtnSkip.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} 
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			BtnSkip.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject skipTxt = BtnSkip.transform.Find ("btnTxt").gameObject;
		Text skipText = skipTxt.GetComponent<Text>();
		skipText.gameObject.AddComponent<LocaleText_uGUI>();
		skipText.setTextWithID("txt_skip");
	}

	/// <summary>
	/// Casts a 2D ray from the board camera through the touch point, up to 10 units, hitting only
	/// colliders on layer 8, and reacts by object name.
	/// </summary>
	void OnTouchUpEvent( Vector2 pos )
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction, 10.0f, 1<<8);

		if (hit2D.collider!=null) {
			if (hit2D.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				InputController.Instance.DisableInputForDelay (0.5f);
				InputController.Instance.EnableInput (); 
				UIAudioController.Instance.PlayButtonTapSound ();
			}
			// Skip does the same teardown as FinishThisHelp but waits 0.5 seconds and leaves
			// GamePlay.instance.isHelpOn unchanged.
			if (hit2D.transform.name.Equals ("SkipBtn") && InputController.canInput)
			{
				UIAudioController.Instance.PlayButtonTapSound ();

				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke ("finishThisHelp", 0.5f);
			}
		}
	}
		
	/// <summary>
	/// This is the target of the string-based Invoke calls, so renaming it breaks them. Destroying
	/// this component also runs OnDisable, which detaches the touch handlers.
	/// </summary>
	public void finishThisHelp(){
		// StopCoroutine with a string stops only coroutines that were started with a string, which
		// is how showMatch and showMatchStop are launched.
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlay.instance.CageOpenCloseHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		Destroy (transform.GetComponent<CageOpenCloseHelp> ());
	}
		
	/// <summary>
	/// Runs every 3 seconds in turn with showMatchStop, each starting the other for as long as
	/// candyList is non-empty.
	/// </summary>
	private IEnumerator showMatch(){
		yield return new WaitForSeconds (3);
		if (candyList.Count > 0) {
			foreach (GameObject item in candyList) {
				if (item != null) {
				}
			}

			StartCoroutine ("showMatchStop");
		}
	}

	private IEnumerator showMatchStop(){
		yield return new WaitForSeconds (3);
		if (candyList.Count > 0) {
			foreach (GameObject item in candyList) {
				if (item != null) {
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
