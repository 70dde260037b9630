/*
 * Runs a one-off help overlay on the game board. Start builds a sorted UI canvas with a dark
 * background and a help dialog, highlights six fixed board cells, plays a hand animation and then
 * turns input back on. Touch-up and mouse-up events raycast from the board camera, and a hit on
 * the skip button schedules finishThisHelp. finishThisHelp resets the shared help state, unlocks
 * orientation and destroys both the overlay and this component. While it runs, showMatch and
 * showMatchStop restart each other every three seconds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using LannoLin.Controllers;

public class CoconutHelp : MonoBehaviour
{
	private Transform block;
	private Transform candy;
	private GameObject maskBg;

	private GameObject helpRoot;

	private Transform block1;
	private Transform block2;
	private Camera boardCam;
	private List<GameObject> candyList = new List<GameObject> ();

	/// <summary>
	/// Start runs as a coroutine, so the setup spreads over frames. Input is re-enabled only after
	/// both waits, 0.2 s plus 0.3 s, have passed.
	/// </summary>
	private IEnumerator Start()
	{
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("CoconutHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// The added Canvas overrides its parent's sorting and uses sortingOrder 2, so the overlay
		// is drawn by its own order rather than the parent canvas's.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;
		var blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (32f / 255f, 8f / 255f, 37f / 255f, 1f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = 
			new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);
		// candyList is filled from the same six cells as blockViewlist below, so the hint loops
		// and the highlight act on the same candies.
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [2] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [5]._Candy);
		StartCoroutine ("showMatch");

		var blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [2] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);

		// The field block is only a scratch reference here and ends up holding cell [3][5]. The
		// three [3][...] cells lose their BoxCollider2D, so raycasts no longer hit them. The three
		// [2][...] cells keep their colliders.
		block = GamePlay.instance._BlockList [3] [3]._Block;
		block.GetComponent<BoxCollider2D> ().enabled = false;
		block = GamePlay.instance._BlockList [3] [4]._Block;
		block.GetComponent<BoxCollider2D> ().enabled = false;
		block = GamePlay.instance._BlockList [3] [5]._Block;
		block.GetComponent<BoxCollider2D> ().enabled = false;

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// In portrait only, the objective panel's parent is moved to z -650. OnDisable moves it
		// back to z 0 under the same orientation check.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		// HelpMatchCandyCount is shared with GamePlayUI. The skip path and FinishThisHelp both
		// clear it.
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		var helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.zero;
		var helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Coconut");
		var fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f, 277f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125f, -200f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10f);
		// Only LandscapeLeft and Portrait reposition the dialog. In any other orientation it keeps
		// the position set above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 1, 3));

		yield return new WaitForSeconds (0.3f);
		Singleton<InputController>.Instance.EnableInput ();
	}

	/// <summary>
	/// The two static gesture events are subscribed here and unsubscribed in OnDisable. Destroying
	/// this component calls OnDisable, so no delegate is left pointing at it.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	void OnDisable()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// The per-orientation positions are stored on the btnSkip singleton first, then copied to the
	/// new button. Orientations other than LandscapeLeft and Portrait keep the prefab position.
	/// </summary>
	private void GenerateSkipBtn()
	{
		var skipBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent (helpRoot.transform);
		skipBtn.transform.localScale = new Vector3 (1, 1, 1);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0f, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -350f, -210f);
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}	
		var go = skipBtn.transform.Find ("btnTxt").gameObject;
		var text = go.GetComponent<Text> ();
		text.gameObject.AddComponent<LocaleText_uGUI> ();
		text.setTextWithID ("txt_skip");
	}

	/// <summary>
	/// The ray comes from the board camera and the cast is limited to 10 units and the given layer
	/// mask. Each branch acts only when InputController.canInput is true.
	/// </summary>
	private void OnTouchUpEvent(Vector2 pos)
	{	
		RaycastHit2D hit;
		Ray ray;
		ray = boardCam.ScreenPointToRay(pos);
		hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
		if (hit.collider != null) {
			if (hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
				Singleton<InputController>.Instance.EnableInput ();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
			}	
			// Skipping clears the highlight at once and defers teardown by 0.5 s.
			if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable();
				// Invoke looks up the method by its exact, case-sensitive name, so this calls the
				// lowercase finishThisHelp, not FinishThisHelp.
				Invoke ("finishThisHelp", 0.5f);
			}
		}
	}

	/// <summary>
	/// Public path for ending the help from outside. Unlike the skip path, it also clears
	/// GamePlay.isHelpOn, and it delays teardown by only 0.1 s.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke ("finishThisHelp", 0.1f);
	}

	public void finishThisHelp(){
		// Stopping by name works because both loops were started with their string names. Stopping
		// them first keeps either one from restarting the other after teardown.
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlay.instance.CoconutHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		// Removing this component, rather than its GameObject, leaves the host object alive. The
		// removal also triggers OnDisable, which unhooks the touch handlers and resets the
		// objective panel.
		Destroy (GetComponent<CoconutHelp> ());
	}

	/// <summary>
	/// After 3 s this starts showMatchStop, which after another 3 s starts this again. The chain
	/// stops when candyList is empty or when finishThisHelp stops both loops.
	/// </summary>
	IEnumerator showMatch(){		
		yield return new WaitForSeconds (3.0f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null) {
				}
			}
			StartCoroutine ("showMatchStop");
		}
	}
	IEnumerator showMatchStop(){		
		yield return new WaitForSeconds (3.0f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				// Unity's null check also skips candies destroyed since the list was built, for
				// example ones removed by a match.
				if (candy != null) {
					candy.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
