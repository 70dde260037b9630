/*
 * Runs a two-step tutorial overlay on the game board that dims the board, highlights chosen grid
 * blocks, shows a help dialog with a hand animation, and loops a hint animation on the highlighted
 * candies. Start builds step one under a dedicated canvas, finish1Start2 tears it down and runs
 * Start2 for step two, and FinishThisHelp or a tap on the skip button ends the help through
 * finishThisHelp. The coroutines and Invoke calls are addressed by string name, so the method
 * names are part of the behaviour. Touch handlers are attached in OnEnable and detached in
 * OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LannoLin.Controllers;
using System;

public class SixLayerHelp : MonoBehaviour {
	Transform block;
	Transform candy;

	/// <summary>
	/// Candies that showMatch and showMatchStop animate; each step refills it, and emptying it ends
	/// the hint loop at its next turn.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	GameObject maskBg;


	/// <summary>
	/// Root object that holds all help visuals; destroying it in finishThisHelp removes the dialog,
	/// the dimmed background and the skip button together.
	/// </summary>
	GameObject helpRoot;

	Transform block1;
	Transform block2;

	/// <summary>
	/// Camera used by OnTouchUpEvent to turn screen taps into board-space rays.
	/// </summary>
	Camera boardCam;

	// Use this for initialization
	IEnumerator Start () {
		// Orientation stays locked for the whole help and is unlocked only in finishThisHelp.
		OrientationDetector.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("SixLayerHelp");
		helpRoot.AddComponent<RectTransform> ();
		// The root gets its own Canvas with overrideSorting and sortingOrder 2, so it draws above
		// the gameplay UI canvas it is parented to.
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;



		GameObject blackBg = Instantiate<GameObject> (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);

		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32 (32, 8, 37, 255);

		// Keeps the prefab's anchored x and y but sets z to 0, so the background sits on the
		// root's plane.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);
		candyList.Clear ();
		// Step one marks twelve cells, indexed as _BlockList[row][column] or however GamePlay lays
		// them out; the same twelve are listed again below as blocks, so both lists must be edited
		// together.
		candyList.Add (GamePlay.instance._BlockList [2] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);

		candyList.Add (GamePlay.instance._BlockList [2] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [7]._Candy);

		candyList.Add (GamePlay.instance._BlockList [3] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [7]._Candy);

		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);

		candyList.Add (GamePlay.instance._BlockList [5] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [6]._Candy);
		// Started by name so that finishThisHelp can stop it with StopCoroutine("showMatch").
		StartCoroutine ("showMatch");
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [2] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [6]);

		// BlackBgBlock receives the blocks that stay visible through the dimmed background.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			// In portrait the objectives panel is pulled forward to z -650 so it shows in front of
			// the overlay; Start2 and OnDisable set it back to 0.
			pos.z = -650;

			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;

		}
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// HelpMatchCandyCount holds the same highlighted blocks; every exit path clears it.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		GameObject helpDialog = Instantiate<GameObject> (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		// Zero scale keeps the dialog invisible until something, such as its Animator, scales it.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtThreeLayer1");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);

		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");


		BlackBgHelp.instance.PortraitPosition = new Vector2 (130f, 280f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (340, 260f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10);
		// Only LandscapeLeft and Portrait place the dialog; in any other orientation it keeps the
		// local position set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;


		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;


		}

		yield return new WaitForSeconds (0.2f);
		// The hand animation starts 0.2 s after the dialog, and input is enabled 0.3 s later, so
		// taps during setup are not handled here.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 1, 3));

		yield return new WaitForSeconds (0.3f);

		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Moves from step one to step two, clearing the highlight state before Start2 rebuilds it.
	/// Start2 is started by name.
	/// </summary>
	public void finish1Start2(){
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");

	}
	IEnumerator Start2 () {

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			// Turns off the objectives panel's canvas sorting override; Start2 turns it back on in
			// portrait before the second dialog appears.
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;

		}




		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput ();

		// Instantiate names the copy after its prefab plus "(Clone)", so this finds the background
		// only if the prefab is named BlackBgHelp.
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		yield return new WaitForSeconds (0.1f);
		// Destroy is deferred to the end of the frame, so removing each child while looping over
		// helpRoot's children does not disturb the loop.
		foreach (Transform child in helpRoot.transform) {
			
			Destroy (child.gameObject);
		}
		// Input is disabled again after each wait, so the board stays locked through the 1.1 s gap
		// between the two steps.
		InputController.Instance.DisableInput ();

		yield return new WaitForSeconds (1f);
		InputController.Instance.DisableInput ();

		GameObject blackBg = Instantiate<GameObject> (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);

		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32 (32, 8, 37, 255);

		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();
		// Step two marks ten cells; as in step one, the candy list and the block list below hold
		// the same cells in the same order.
		candyList.Add (GamePlay.instance._BlockList [3] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [7]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [7]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [6]._Candy);
		// Starts another name-addressed showMatch that cycles over the ten step-two candies.
		StartCoroutine ("showMatch");

		blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [6]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = true;

			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;


		}
		GameObject helpDialog = Instantiate<GameObject> (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		// Unlike step one, this dialog is placed at z -200 and its "tag" child is left as the
		// prefab has it.
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtThreeLayer2");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);

		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (130f, 220f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (310, 260f);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;


		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;


		}
		yield return new WaitForSeconds (0.2f);
		// Passes 0 and 3 where step one passed 1 and 3; the meaning of these arguments belongs to
		// StartHandAnimation.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));
		yield return new WaitForSeconds (0.3f);

		InputController.Instance.EnableInput ();

	}



	/// <summary>
	/// Public way to end the help: clears the highlight state right away and leaves teardown to
	/// finishThisHelp 0.1 s later. The Invoke names the lowercase method, so renaming it would
	/// silently stop the teardown.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke("finishThisHelp", 0.1F);
	}


	void OnEnable(){
		// The same handler serves touch release and mouse release, so the skip tap works on both.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}


	void OnDisable(){

		// Restores the objectives panel's depth whenever the component is disabled or removed,
		// including the removal in finishThisHelp.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0f;

			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;

		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;	
	}

	/// <summary>
	/// Builds the localized skip button under helpRoot. Naming it "SkipBtn" is what lets
	/// OnTouchUpEvent recognize it, since a clone would otherwise be named with "(Clone)".
	/// </summary>
	void GenerateSkipBtn(){
		
		GameObject skipBtn = Instantiate<GameObject> (GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent (helpRoot.transform);
		skipBtn.transform.localScale = new Vector3 (1f, 1f, 1f);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0f, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -350f, -210f);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;


		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// If Portrait
			skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;


		}
		GameObject SkipObj = skipBtn.transform.Find ("btnTxt").gameObject;
		Text btnTxt = SkipObj.GetComponent<Text> ();
		btnTxt.gameObject.AddComponent<LocaleText_uGUI> ();
		btnTxt.setTextWithID ("txt_skip");
	}


	void OnTouchUpEvent(Vector2 pos){
		Ray ray = boardCam.ScreenPointToRay (pos);
		// Casts up to 10 units along the camera ray, and the layer mask 256 (1 << 8) makes only
		// colliders on layer 8 count.
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 256);
		if(hit.collider != null)
		{
			// Both button checks also require InputController.canInput, so taps made while input
			// is disabled are ignored.
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput){
				
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound();
			}
			if(hit.transform.name.Equals("SkipBtn") && InputController.canInput){
				UIAudioController.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				// After a skip tap the sound and unhighlighting happen at once, and teardown
				// follows 0.5 s later.
				Invoke("finishThisHelp", 0.5F);
			}
		}
	}
	/// <summary>
	/// Final teardown: stops both hint coroutines by name, resets SixLayerHelpCount, resumes the
	/// game, unlocks orientation, then destroys the overlay and this component. Removing the
	/// component also runs OnDisable, which detaches the touch handlers.
	/// </summary>
	public void finishThisHelp(){
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlay.instance.SixLayerHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<SixLayerHelp> ());
	}

	/// <summary>
	/// showMatch and showMatchStop restart each other every 3 s, so the hint cycle repeats until
	/// both are stopped or candyList is empty. Null entries are skipped because candies may have
	/// been destroyed.
	/// </summary>
	IEnumerator showMatch(){
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null) {
				}
			}
			StartCoroutine ("showMatchStop");
		}
	}

	IEnumerator showMatchStop(){
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null) {
					// Every 3 s each live candy in the list gets the "stopHint" trigger.
					candy.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
