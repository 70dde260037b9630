/*
 * Runs a scripted tutorial for the worm-egg mechanic on top of the game board. The Start coroutine
 * locks orientation and builds a sorted overlay canvas under the gameplay UI. It then has
 * BlackBgHelp dim the board around nine fixed cells and places a localized help dialog. After
 * short delays it starts the hand animation over those cells and re-enables input. Touch-up events
 * are raycast through the board camera, and a hit on "SkipBtn" clears the highlight and schedules
 * finishThisHelp. finishThisHelp resets the help state, unlocks orientation and destroys both the
 * overlay root and this component. OnDisable undoes the portrait depth change on the objective
 * panel and removes the gesture handlers that OnEnable added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LannoLin.Controllers;
using LannoLin;
using System.Collections.Generic;
using DG.Tweening;

public class WormEggHelp : MonoBehaviour
{


	Transform block, candy;
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1, block2;
	Camera boardCam;
	
	/// <summary>
	/// Holds the candies at grid cells [2][4] and [3][4]; only showMatch and showMatchStop read it.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();

	// Use this for initialization
	IEnumerator Start ()
    {

		// Orientation is unlocked only in finishThisHelp, so the help has to end through that
		// method for rotation to come back.
		OrientationDetector.Instance.LockOrientation();
		boardCam = GameProcess.instance.boardCam;
		
		
		helpRoot = new GameObject ("WormEggHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		// The z of -500 plus the overriding canvas with sortingOrder 2 put the whole help overlay
		// in front of the regular gameplay UI.
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;
		
		GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32(32,8,37,255);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);
		
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [2] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [4]._Candy);


		// The same nine-cell list, in this order, goes to BlackBgBlock, HelpMatchCandyCount and
		// StartHandAnimation; the first two entries are the candyList cells.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		
		blockViewlist.Add (GamePlay.instance._BlockList [2] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [6]);
		
		blockViewlist.Add (GamePlay.instance._BlockList [4] [0]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [8]);
		
		
		blockViewlist.Add (GamePlay.instance._BlockList [6] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [6]);
		
		
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		
		// In portrait the objective panel's parent is pulled forward to z -650; OnDisable puts it
		// back to 0 when still in portrait.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}

	
		// HelpMatchCandyCount is cleared again by FinishThisHelp and by the skip path.
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		
		
		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		// The dialog starts at zero scale and is started through its Animator's "StartAnimation"
		// trigger below.
		helpDialog.transform.localScale = Vector3.zero;



		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtWorm_help");
		
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find("tag").gameObject.SetActive(false);

		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		
		
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 290);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (300, 280);
		
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
		
		// Only LandscapeLeft and Portrait are handled; any other orientation keeps the
		// localPosition set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		// The hand starts 0.2 s in and input comes back 0.3 s later, so taps do nothing for about
		// the first 0.5 s.
		yield return new WaitForSeconds(0.2f);
		
		
		
		
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist,1,3));
		
		yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput();
		
		
		
	}


	public void FinishThisHelp() {
		
		// Unlike the skip path, this also clears GamePlay.instance.isHelpOn, then defers the
		// lowercase finishThisHelp by 0.1 s.
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke ("finishThisHelp", 0.1f);
	}

	void OnEnable() {
		// Touch release and mouse-button release both go to one handler; OnDisable removes both.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable() {
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}

		// Expects the objective panel's parent to carry a Canvas.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Spawns the skip button under helpRoot. Its name "SkipBtn" is the one OnTouchUpEvent matches,
	/// and the positions stored on btnSkip.instance let that button reposition itself when the
	/// orientation changes.
	/// </summary>
	void GenerateSkipBtn() {
		GameObject goSkipBtn = (GameObject)Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		goSkipBtn.name = "SkipBtn";
		goSkipBtn.transform.SetParent (helpRoot.transform);
		goSkipBtn.transform.localScale = new Vector3(1f,1f,1f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0,-490,-210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0,-350,-210);
		
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			goSkipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			goSkipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		
		GameObject txtSkip = goSkipBtn.transform.Find ("btnTxt").gameObject;
		Text txtMsg = txtSkip.GetComponent<Text> ();
		txtMsg.gameObject.AddComponent<LocaleText_uGUI>();
		txtMsg.setTextWithID("txt_skip");
	}


	void OnTouchUpEvent(Vector2 pos){
		
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Casts up to 10 units along the board camera ray; mask 256 is 1 << 8, so only colliders
		// on layer 8 are hit.
		RaycastHit2D hit2D = Physics2D.Raycast(ray.origin,ray.direction,10,256);
		if (hit2D.collider != null) {
			if(hit2D.transform.name.Equals("btnPurple(Clone)") && InputController.canInput){
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound();
				
			}
			// Same cleanup as FinishThisHelp except isHelpOn, with a longer 0.5 s delay before
			// finishThisHelp.
			if(hit2D.transform.name.Equals("SkipBtn")  && InputController.canInput){
				
				UIAudioController.Instance.PlayButtonTapSound();
				
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke ("finishThisHelp", .5f);
				
			}
		}
	}



	public void finishThisHelp()
	{
		// showMatch and showMatchStop start each other by name, so stopping them by name here ends
		// that cycle.
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		
		
		GamePlay.instance.WormEggHelpCount =0;
		GamePlayUI.instance.disablehelpOnScreen();

		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation();
		Destroy (helpRoot);
		// Removes only this component; the GameObject it sits on stays.
		Destroy (transform.GetComponent<WormEggHelp> ());

	}
	

	
	
	/// <summary>
	/// While candyList has entries, this waits 3 s and starts showMatchStop, which waits 3 s and
	/// starts this again, so the pair alternates every 3 s until finishThisHelp stops them.
	/// </summary>
	IEnumerator showMatch(){
		
		yield return new WaitForSeconds (3);
		
		if (candyList.Count > 0) {
			
			foreach (GameObject go in candyList) {
				if (go != null) {
					
				}
				
			}
			StartCoroutine ("showMatchStop");
		}
		
	}

	IEnumerator showMatchStop(){

		yield return new WaitForSeconds (3);
		
		if (candyList.Count > 0) {
			
			foreach (GameObject go in candyList) {
				if (go!=null) {
					
				}
				
			}
			StartCoroutine ("showMatch");
		}
		
	}


}
