/*
 * Runs the same kind of tutorial overlay as the other help component, built around one candy.
 * Start locks orientation, builds a sorted overlay root under the gameplay canvas, masks all but
 * thirteen board cells, shows a localized dialog placed by orientation and starts a hand
 * animation. It enables input about 0.5 s later. Touch and mouse up events are raycast through the
 * board camera; a SkipBtn hit or a call to FinishThisHelp leads to finishThisHelp, which resets
 * PowerBreakHelpCount, unpauses and destroys both the overlay root and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using LannoLin.Controllers;

public class PowerBreakHelp : MonoBehaviour {

	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	private Camera boardCam;

	/// <summary>
	/// Holds only the candy of cell [4][4], which is also the first entry of blockViewlist.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();     
	IEnumerator Start () {

		OrientationDetector.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		// The root's name matters: PowerHide.OnDisable calls PlaceGameplayPowers for any root not
		// named VideoHelp.
		helpRoot = new GameObject ("PowerBreakHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;

		// Adding PowerHide to this active object runs its OnEnable at once; destroying helpRoot
		// later runs its OnDisable.
		helpRoot.AddComponent<PowerHide> ();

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
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		candyList.Clear ();
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		// Started by name so that the StopCoroutine string calls in finishThisHelp can stop it.
		StartCoroutine ("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		// The list is [4][4] followed by second indices 1, 3, 5 and 7 for first indices 2, 4 and
		// 6, which gives 1 + 12 = 13 cells.
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][7]);

		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][7]);

		blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// A copy of the cell list; FinishThisHelp and the skip path both clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// move canvas to front
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempObjectivePosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			// In portrait only, the objective panel's parent moves to z -650, and OnDisable moves
			// it back to 0.
			tempObjectivePosition.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempObjectivePosition;
		}

		// dialog box

		GameObject helpDialog = GameObject.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		// Starts at zero scale and stays unseen until something scales it up; the StartAnimation
		// trigger is set just after.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_jaybreaker");

		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 270);
		// Only the landscape dialog spot is specific to this help; the portrait and tag positions
		// are the same as in the other help.
		BlackBgHelp.instance.LandScapePosition = new Vector2 (335, 280);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
		// In orientations other than LandscapeLeft and Portrait, the local position set above
		// stays. anchoredPosition only changes x and y, so z remains -7.6.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (0.2f);
		// Started from an IEnumerator, so stopping by name does not reach it; it ends at the
		// latest when this component is destroyed.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist,0,3));


		yield return new WaitForSeconds (0.3f);

		InputController.Instance.EnableInput ();

	}

	/// <summary>
	/// Clears isHelpOn and the highlight immediately, then runs finishThisHelp after 0.1 s.
	/// </summary>
	public void FinishThisHelp() {
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Invoke finds the method by exact, case-sensitive name; renaming finishThisHelp breaks
		// this call without a compile error.
		Invoke ("finishThisHelp",0.1f);
	}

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
		// PowerHide.OnDisable also turns this override off, so either path leaves the objective
		// panel unsorted.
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
		// The last argument is a layer mask that limits which colliders can be hit within 10 units
		// along the ray.
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 256);
		if (hit.collider != null) {

			if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput ) {
				InputController.Instance.DisableInputForDelay (0.5f);
				InputController.Instance.EnableInput ();
				UIAudioController.Instance.PlayButtonTapSound ();
			}
			// Clears the highlight now and tears down after 0.5 s, leaving
			// GamePlay.instance.isHelpOn as it is.
			if (hit.transform.name.Equals("SkipBtn") && InputController.canInput ) {
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke("finishThisHelp",0.5f);
			}
		}
	}

	/// <summary>
	/// Stops both named hint coroutines, resets PowerBreakHelpCount, unpauses and unlocks
	/// orientation before the destroys, which take effect at the end of the frame and fire both
	/// OnDisable handlers.
	/// </summary>
	public void finishThisHelp(){
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlay.instance.PowerBreakHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<PowerBreakHelp> ());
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
	/// With one candy, each 6 s cycle sends stopHint to the [4][4] candy while it still exists,
	/// then restarts showMatch.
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
