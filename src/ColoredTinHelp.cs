/*
 * Runs a one-time tutorial overlay for a board mechanic. The Start coroutine locks orientation and
 * builds a sorted UI root under the gameplay canvas with a tinted backdrop and a localized help
 * dialog. It also hands six fixed cells to BlackBgHelp for highlighting and a hand animation.
 * While the overlay is up, showMatch and showMatchStop restart each other every three seconds. A
 * skip-button tap or a FinishThisHelp call schedules finishThisHelp, which destroys the root and
 * this component, and OnDisable then restores the objective panel and drops the touch handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LannoLin.Controllers;


public class ColoredTinHelp : MonoBehaviour {

	Transform block;

	Transform candy;

	GameObject maskBg;

	GameObject helpRoot;

	Transform block1;

	Transform block2;

	Camera boardCam;

	/// <summary>
	/// Candies of the highlighted cells, filled in Start and read by the hint loop; a destroyed
	/// candy compares equal to null in Unity, which is why the loop checks each entry.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Unity runs Start as a coroutine, so everything before the first yield happens in one frame
	/// and the later waits delay only the hand animation and input re-enable.
	/// </summary>
	IEnumerator Start(){

		// Locked here and unlocked only in finishThisHelp, so the orientation-specific positions
		// chosen below stay valid while the help is shown.
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject("ColoredTinHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// The nested Canvas with overrideSorting uses its own sortingOrder of 2 instead of
		// inheriting the parent canvas's order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;


		var blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive (true);
		(blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ()).enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (32f / 255f, 8f / 255f, 37f / 255f, 1f);
		// Keeps the anchored x and y but zeroes z so the backdrop sits at the help root's depth.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110,-378, -1200);


		// These six cells are listed again below as BlockManagers, so both lists must be edited
		// together.
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][3]._Candy);


		// Started by string name so finishThisHelp can stop it with StopCoroutine("showMatch"); a
		// string stop does not reach coroutines started from an IEnumerator.
		StartCoroutine("showMatch");

		var blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// Replaced rather than appended so cells from an earlier help do not linger;
		// FinishThisHelp and the skip path clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// Moves the objective panel's parent to z -650 in portrait only; OnDisable resets z to 0
		// under the same check, which holds because orientation is locked.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}

		GameObject helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		// The dialog starts at zero scale, so it stays invisible unless its Animator sets a scale
		// after the trigger below.
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_coloredTin");

		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		// Written to the shared BlackBgHelp instance and read straight back to place the dialog;
		// in any orientation other than LandscapeRight or Portrait the dialog keeps the
		// localPosition set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125f, 280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10f);
		
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The hand animation starts 0.2 s after the dialog trigger, and input returns 0.3 s after
		// that.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation (blockViewlist, 4, 3));

		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();

	}

	/// <summary>
	/// Clears the highlight state at once and defers teardown by 0.1 s; Invoke resolves the
	/// lowercase finishThisHelp by exact name, not this method.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();

		Invoke("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Removed again in OnDisable, so destroying the component in finishThisHelp also detaches both
	/// handlers.
	/// </summary>
	void OnEnable(){
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable(){
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		} 
		// Runs on every disable, including the one Unity raises when finishThisHelp destroys this
		// component.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting=false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}


	private void GenerateSkipBtn()
	{
		var skipBtn = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		// OnTouchUpEvent matches this exact name, so renaming the clone stops the skip tap from
		// being recognised.
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3 (1, 1, 1);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -350, -210);

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			skipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		var skipBtnText = skipBtn.transform.Find("btnTxt").gameObject;
		var text = skipBtnText.GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		text.setTextWithID("txt_skip");
	
	}

	/// <summary>
	/// Casts from the board camera along the touch ray for at most 10 units against layer 8 only,
	/// then acts on the hit object's exact name; "(Clone)" is the suffix Instantiate appends.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos){
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
		if (hit.collider != null) {
			if (hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<InputController>.Instance.EnableInput ();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();

			}
			if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				// Same cleanup as FinishThisHelp except that isHelpOn is not changed and teardown
				// waits 0.5 s.
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp", 0.5f);
			}
		}

	}

	/// <summary>
	/// Stops both hint coroutines by name, resets the help counter, unpauses, unlocks orientation,
	/// then destroys the overlay root and this component, which fires OnDisable.
	/// </summary>
	public void finishThisHelp(){


		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");

		GamePlay.instance.ColoredTinHelpCount = 0;

		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;

		Singleton<OrientationDetector> .Instance.UnlockOrientation(true);
		Destroy(helpRoot);

		Destroy (transform.GetComponent<ColoredTinHelp> ());


	}



	IEnumerator showMatch(){
		yield return new WaitForSeconds(3f);
		if(candyList.Count>0)
		{
			foreach(var candy in candyList)
			{
				if(candy != null)
				{
				}	
			}
			StartCoroutine("showMatchStop");
		}	
	}

	/// <summary>
	/// After three seconds sends "stopHint" to each surviving candy's Animator and restarts
	/// showMatch, so with a non-empty list the pair cycles every six seconds until finishThisHelp
	/// stops it.
	/// </summary>
	IEnumerator showMatchStop(){
		yield return new WaitForSeconds(3f);
		if(candyList.Count>0)
		{
			foreach(var candy in candyList)
			{
				if(candy != null)
				{
					candy.GetComponent<Animator>().SetTrigger("stopHint");
				}
				
			}	
			StartCoroutine("showMatch");
		}	
	}
}
