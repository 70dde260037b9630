/*
 * Runs a tutorial overlay on the live board. Start is a Unity coroutine: it locks orientation,
 * builds a sorted overlay root under the gameplay canvas and darkens everything except twelve
 * fixed board cells. It then shows a localized dialog placed by orientation, starts a hand
 * animation over those cells and finally enables input. Touch and mouse up events are raycast
 * through the board camera, and a hit on SkipBtn leads to finishThisHelp, as does FinishThisHelp.
 * Teardown destroys the overlay root, whose PowerHide restores the HUD, and then this component,
 * whose OnDisable unhooks the gesture events; meanwhile showMatch and showMatchStop hand off to
 * each other every three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public class PositiveObjectHelp : MonoBehaviour {

	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	private Camera boardCam;

	/// <summary>
	/// Candies of the highlighted cells, filled once in Start; the showMatch/showMatchStop loop
	/// walks this list and keeps going only while it is non-empty.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();    

	/// <summary>
	/// Because it returns IEnumerator, Unity runs Start as a coroutine, so the two waits near the
	/// end delay input by about 0.5 s without blocking frames.
	/// </summary>
	IEnumerator Start () {

		OrientationDetector.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject ("PositiveObjectHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		// A z of -500 puts the overlay in front of the gameplay UI. helpRoot is the one object
		// destroyed at teardown, so everything parented to it goes with it.
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;

		// Adding PowerHide to this active object runs its OnEnable straight away, hiding the power
		// panel and raising the objective canvas; destroying helpRoot later runs its OnDisable,
		// which reverses that.
		helpRoot.AddComponent<PowerHide> ();

		// A nested Canvas with overrideSorting draws the overlay at sorting order 2 whatever the
		// parent canvas order is.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		// create help related visuals - BG, Block candy align

		// Mask BG
		GameObject blackBg = GameObject.Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (32.0f / 255.0f, 8.0f / 255.0f, 37.0f / 255.0f, 1.0f);
		// Keeps the instantiated background's anchored x and y but forces its z to 0 inside the
		// overlay.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		candyList.Clear ();
		// The two indices pick a cell of GamePlay's block grid. blockViewlist below repeats the
		// same twelve cells in the same order, so a change here needs the same change there.
		candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][7]._Candy);
		// Started by string name so that StopCoroutine("showMatch") in finishThisHelp can stop it;
		// the string overload only stops coroutines that were started by name.
		StartCoroutine ("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][7]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][7]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// HelpMatchCandyCount gets a copy of the cell list; both FinishThisHelp and the skip path
		// clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// move canvas to front
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempObjectivePosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			// In portrait the objective panel's parent is pulled to z -650 so it sits in front of
			// the overlay; OnDisable sets z back to 0, again only in portrait.
			tempObjectivePosition.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempObjectivePosition;
		}

		// dialog box

		GameObject helpDialog = GameObject.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		// The dialog starts at zero scale, so it is not seen until something scales it up; the
		// StartAnimation trigger is set right after.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txtHelpPowerJar");

		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 270);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (350, 275);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the local position set above. Assigning anchoredPosition changes only x and y, so the z
		// of -7.6 stays.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (0.2f);
		// Started from an IEnumerator rather than by name, so the StopCoroutine calls in
		// finishThisHelp do not reach it; it ends at the latest when this component is destroyed.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist,2,3));

		yield return new WaitForSeconds (0.3f);

		InputController.Instance.EnableInput ();

	}

	/// <summary>
	/// Clears GamePlay.instance.isHelpOn and the highlight at once, then defers the rest of
	/// teardown by 0.1 s.
	/// </summary>
	public void FinishThisHelp() {
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Invoke finds the method by its exact, case-sensitive name, so this targets lowercase
		// finishThisHelp; renaming that method breaks the call with no compile error.
		Invoke ("finishThisHelp",0.1f);
	}

	/// <summary>
	/// Each subscription is paired with a removal in OnDisable; one handler serves both event
	/// sources.
	/// </summary>
	void OnEnable() {
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable() {

		// move canvas to back
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempObjectivePosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempObjectivePosition.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempObjectivePosition;
		}
		// PowerHide.OnDisable also switches this override off, so the objective panel falls back
		// to its parent's sorting whichever runs first.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	void GenerateSkipBtn(){
		GameObject btnSkipObj = GameObject.Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		btnSkipObj.name = "SkipBtn";
		btnSkipObj.transform.SetParent (helpRoot.transform);
		btnSkipObj.transform.localScale = new Vector3(1f, 1f, 1f);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			
			btnSkipObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			btnSkipObj.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject txtObj = btnSkipObj.transform.Find("btnTxt").gameObject;
		Text txt = txtObj.GetComponent<Text>();
		txt.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(txt, "txt_skip");
	}

	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Tests 2D colliders up to 10 units along the board camera's ray; the last argument is a
		// layer mask, so only colliders on the layers it selects can be hit.
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 256);
		if (hit.collider != null) {

		if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput ) {
			InputController.Instance.DisableInputForDelay (0.5f);
			InputController.Instance.EnableInput ();
				UIAudioController.Instance.PlayButtonTapSound ();
			}
		// Clears the highlight now and tears down after 0.5 s; unlike FinishThisHelp, this path
		// leaves GamePlay.instance.isHelpOn as it is.
		if (hit.transform.name.Equals("SkipBtn") && InputController.canInput ) {
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke("finishThisHelp",0.5f);
			}
		}
	}

	/// <summary>
	/// Reached through Invoke by name. It stops both hint coroutines, resets
	/// PositiveObjectHelpCount, unpauses and unlocks orientation, then destroys the overlay root
	/// and this component. Destroy takes effect at the end of the frame and fires
	/// PowerHide.OnDisable and this class's OnDisable.
	/// </summary>
	public void finishThisHelp(){
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlay.instance.PositiveObjectHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
        
        GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<PositiveObjectHelp> ());
	}

	IEnumerator showMatch() {
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject temp in candyList) {
				if (temp != null) {
				}
			}
			StartCoroutine("showMatchStop");
		}
	}

	/// <summary>
	/// Each pass waits 3 s, sends stopHint to every candy still alive and restarts showMatch, so
	/// the pair cycles every 6 s until stopped or the list is empty. Unity's overloaded null check
	/// skips destroyed candies.
	/// </summary>
	IEnumerator showMatchStop() {
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject temp in candyList) {
				if (temp != null) {
					temp.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}
}
