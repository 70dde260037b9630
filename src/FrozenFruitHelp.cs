/*
 * Shows a one-time tutorial overlay over ten fixed board cells in two groups of five. The Start
 * coroutine locks orientation and builds a sorted UI root with a tinted backdrop and a localized
 * dialog. It disables the second group's colliders and passes all ten cells to BlackBgHelp for
 * highlighting and a hand animation. showMatch and showMatchStop meanwhile restart each other
 * every three seconds. A skip-button tap or FinishThisHelp schedules finishThisHelp, which
 * destroys the root and this component, and OnDisable then restores the objective panel and
 * unsubscribes from touch events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LannoLin.Controllers;


/// <summary>
/// Lives only for one help session: finishThisHelp destroys this component along with the overlay
/// root it created.
/// </summary>
public class FrozenFruitHelp : MonoBehaviour {

	Transform block;

	Transform candy;

	GameObject maskBg;

	/// <summary>
	/// Root of every object this help creates; destroying it in finishThisHelp removes the backdrop
	/// and dialog together.
	/// </summary>
	GameObject helpRoot;

	Transform block1;

	Transform block2;

	Camera boardCam;

	/// <summary>
	/// Candies of the ten highlighted cells; destroyed candies compare equal to null in Unity, so
	/// the hint loop skips them.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();

	IEnumerator Start(){

		// Paired with UnlockOrientation in finishThisHelp; the positions picked below for the
		// current orientation rely on it not changing while the help is open.
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject("FrozenFruitHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// With overrideSorting the nested Canvas uses its own sortingOrder of 2 rather than the
		// parent canvas's order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;


		var blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive (true);
		(blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ()).enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (32f / 255f, 8f / 255f, 37f / 255f, 1f);
		// Keeps the anchored x and y and zeroes z so the backdrop sits at the help root's depth.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110,-378, -1200);


		// Cells [1][1]..[1][5] and [2][1]..[2][5]; the BlockManager list below repeats them in the
		// same order and must stay in step.
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[1][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);


		// Started by string name because finishThisHelp stops it with StopCoroutine("showMatch"),
		// which reaches only coroutines started by name.
		StartCoroutine("showMatch");



		var blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);

		// The block field is reused as scratch to disable the BoxCollider2D on each of
		// [2][1]..[2][5]; 2D physics queries ignore disabled colliders, so those five cells stop
		// registering hits while [1][1]..[1][5] keep theirs.
		block = GamePlay.instance._BlockList[2][1]._Block;

		block.GetComponent<BoxCollider2D>().enabled = false;

		block = GamePlay.instance._BlockList[2][2]._Block;

		block.GetComponent<BoxCollider2D>().enabled = false;

		block = GamePlay.instance._BlockList[2][3]._Block;

		block.GetComponent<BoxCollider2D>().enabled = false;

		block = GamePlay.instance._BlockList[2][4]._Block;

		block.GetComponent<BoxCollider2D>().enabled = false;

		block = GamePlay.instance._BlockList[2][5]._Block;

		block.GetComponent<BoxCollider2D>().enabled = false;


		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// Moves the objective panel's parent to z -650 in portrait only; OnDisable sets z back to
		// 0 under the same orientation test.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		// Cleared before filling so no cells from an earlier help remain; FinishThisHelp and the
		// skip path clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);


		GameObject helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		// Zero scale keeps the dialog invisible unless its Animator sets a scale after the trigger
		// below.
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();

		helpText.setTextWithID("txt_help_FrozenFruit");

		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		// Stored on the shared BlackBgHelp instance and immediately read back to place the dialog;
		// the negative y values differ from the other help's positive ones, and in orientations
		// other than LandscapeRight or Portrait the dialog keeps its earlier localPosition.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f, -280f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125f, -200f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10f);
		
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Hand animation begins 0.2 s after the dialog trigger; input is re-enabled 0.3 s later.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation (blockViewlist, 2, 3));

		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();

	}

	/// <summary>
	/// Clears the shared highlight state immediately and defers teardown by 0.1 s; Invoke picks the
	/// lowercase finishThisHelp by exact name.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke("finishThisHelp", 0.1f);
	}
		
	/// <summary>
	/// Unsubscribed in OnDisable, which Unity also calls when finishThisHelp destroys this
	/// component.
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
		// Runs on every disable, including the one triggered by the Destroy in finishThisHelp.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting=false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}


	private void GenerateSkipBtn()
	{
		var skipBtn = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		// OnTouchUpEvent compares against this exact name, so the clone must keep it for skip taps
		// to register.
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
	/// Casts from the board camera along the touch ray for up to 10 units against layer 8 only,
	/// then branches on the hit object's exact name; "(Clone)" is the suffix Instantiate appends.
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
				// Same cleanup as FinishThisHelp except that isHelpOn is left unchanged and the
				// teardown delay is 0.5 s.
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp", 0.5f);
			}
		}

	}

	/// <summary>
	/// Stops both hint coroutines by name, zeroes FrozenFruitHelpCount, unpauses, unlocks
	/// orientation, then destroys the overlay root and this component, which fires OnDisable.
	/// </summary>
	public void finishThisHelp(){


		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");

		GamePlay.instance.FrozenFruitHelpCount = 0;


		GamePlayUI.instance.disablehelpOnScreen ();
		 
		GamePlayUI.instance.isGamePaused = false;

		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy(helpRoot);

		Destroy (transform.GetComponent<FrozenFruitHelp> ());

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
	/// showMatch, so with a non-empty list the pair repeats every six seconds until stopped by
	/// name.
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
