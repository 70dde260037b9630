/*
 * Runs a three-step tutorial overlay above the board. Start builds a sorted canvas root (helpRoot)
 * under the gameplay UI, darkens the screen, highlights seven board cells, and shows a localized
 * dialog and a hand animation before enabling input. finish1Start2 and finish2Start3, which
 * nothing in this class calls, tear the current step down and run Start2 and then Start3. Step two
 * narrows the highlight to the candy tagged "3" among step one's cells, and step three shows only
 * a dialog and an OK button. The OK button, or a tap on a "SkipBtn", ends the help through
 * finishThisHelp, which destroys helpRoot and this component. Meanwhile showMatch and
 * showMatchStop restart each other every three seconds over candyList until they are stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// The component removes itself when the help ends, so adding it again starts over from step one.
/// </summary>
public class BombHelp : MonoBehaviour {
	Transform block;
	Transform candy;
	GameObject maskBg;
	Transform block1;
	Transform block2;

	/// <summary>
	/// Cached in Start and used only by OnTouchUpEvent to turn screen points into rays.
	/// </summary>
	Camera boardCam;

	/// <summary>
	/// Candies the hint loop acts on. Start fills it with seven, and Start2 replaces them with the
	/// single tagged candy. showMatch keeps looping only while the list is non-empty.
	/// </summary>
	private List<GameObject> candyList= new List<GameObject>();
	/// <summary>
	/// Set by GenerateOKBtn in step three; its click handler ends the help.
	/// </summary>
	GameObject okBtn;
	Text helpokText;
	/// <summary>
	/// Parent of every object the help creates. Destroying it in finishThisHelp removes the
	/// overlay, dialogs and buttons together.
	/// </summary>
	GameObject helpRoot;

	/// <summary>
	/// Unity runs this Start as a coroutine, and it is step one; input is enabled only 0.5 s after
	/// the setup finishes.
	/// </summary>
	IEnumerator Start () {

		// Locked here and unlocked only in finishThisHelp, so the orientation checks in every step
		// see the same value.
		OrientationDetector.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		//Root of help stuff
		helpRoot = new GameObject ("BombHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// With its own Canvas and overrideSorting, the help draws at sortingOrder 2 regardless of
		// the parent canvas's order.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		//4.5 Feb 27,2019 - dark overlay
		GameObject BlackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		BlackBg.transform.SetParent (helpRoot.transform);
		BlackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		BlackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		// Opaque dark tint (alpha 255) on the overlay sprite; Start2 and Start3 repeat the same
		// colour.
		BlackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32(32, 8, 37, 255);

		//4.2.0 Nov 2, 2018 - hack black transparency
		BlackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (BlackBg.GetComponent<RectTransform>().anchoredPosition.x, BlackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		// Stored on the BlackBgHelp singleton and not read again in this class; each step writes
		// the same two values.
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);

		//Step1 Gift
		//Hide all candy...show only those candy to swap ongoing
		candyList.Clear ();
		// The same seven cells, row 4 columns 1–4 and row 5 columns 2–4, go into candyList here
		// and into blockViewlist below, in the same order, so the hinted candies match the
		// highlighted blocks.
		candyList.Add (GamePlay.instance._BlockList [4] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);

		candyList.Add (GamePlay.instance._BlockList [5] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [4]._Candy);

		// Started by name so finishThisHelp can stop it with StopCoroutine("showMatch"); its first
		// pass ends three seconds from now.
		StartCoroutine ("showMatch");

		//3.2.2 - 16-jan-2018
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add (GamePlay.instance._BlockList [4] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);

		blockViewlist.Add (GamePlay.instance._BlockList [5] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [4]);

		// Each later step calls BlackBgBlockDisable before passing its own block list.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		//If Portrait...then adjust the Objective Parent...Add z axis forward or backward...to overshadow the block and objectives
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			// Portrait only: moves the objectives' parent to z -650. Start2, Start3 and OnDisable
			// put it back to 0.
			Vector3 temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}

		//3.2.2 - 16-jan-2018
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// Mirrors the highlighted blocks; finish1Start2, finish2Start3, FinishThisHelp and the
		// skip path clear it.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		//4.5-Mar3 - Help dialog
		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		// Created at zero scale, and this code never sets a nonzero scale, leaving that to the
		// "StartAnimation" trigger below.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Level_3_1");

		//4.3.2 - fairy shold be last layer in the help dialog
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		// Keeps the fairy's x and y and sets only its depth to -5.
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		// Hidden in steps one and two; step three leaves the tag visible.
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);

		//4.4 - 15-oct intro help dialog new position so no more camera 
		//Help Dialog Popups
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		//4.2.0 - AUG/21/2018 - Start fix
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125,200);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36,-10);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			// Only the x and y change. In portrait, localPosition (-120, -380, -7.6) becomes (125,
			// 200, -7.6). Any orientation other than these two keeps the localPosition set above.
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		//end fix - 4.2.0 

		//2.7.6
		yield return new WaitForSeconds (0.2f);
		// The hand starts 0.2 s after setup, and input is enabled 0.3 s after that.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 2, 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}
	/// <summary>
	/// Ends step one. The highlight bookkeeping is cleared at once, then Start2 runs by name.
	/// </summary>
	public void finish1Start2(){
		//Fix - 16-jan-2018
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}
		
	/// <summary>
	/// Step two tears down step one, keeps input off for a full second, then rebuilds the overlay
	/// around the single candy tagged "3".
	/// </summary>
	IEnumerator Start2(){
		Vector3 temp;
		//If Portrait...then adjust the Objective Parent...Add z axis forward or backward...to overshadow the block and objectives
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
			// Undone again further down in this step, where overrideSorting is set back to true.
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}

		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput();

		//Step2(2 Pink)
		if (helpRoot != null && helpRoot.transform.Find ("BlackBgHelp(Clone)/hand") != null) {
			// The hand sits under the overlay clone. Destroy takes effect at frame end, so the
			// loop below can still walk every child safely.
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)/hand").gameObject);
		}
		// Empties helpRoot but keeps it and its Canvas, so the new step reuses the same sorted
		// root.
		foreach (Transform child in helpRoot.transform){
			Destroy (child.gameObject);
		}
		yield return new WaitForSeconds (0.5f);

		//Disable input again
		InputController.Instance.DisableInput();

		yield return new WaitForSeconds (0.5f);

		//3.2.2 - 16-jan-2018- Set the hide candy show candy
		GameObject helpRootBlackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		helpRootBlackBg.transform.SetParent (helpRoot.transform);
		helpRootBlackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		helpRootBlackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		helpRootBlackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32(32, 8, 37, 255);

		//4.2.0 Nov 2, 2018 - hack black transparency
		helpRootBlackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (helpRootBlackBg.GetComponent<RectTransform>().anchoredPosition.x, helpRootBlackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);

		// Searches step one's seven candies. If none is tagged "3", candyList ends up holding one
		// null: showMatch skips it, and GetBlockFromCandy receives null.
		GameObject candy = GetPowerCreatedBlock (candyList);
		candyList.Clear ();
		candyList.Add (candy);
		// Starts another showMatch under the same name. finishThisHelp's StopCoroutine by name
		// stops all of them.
		StartCoroutine ("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add (GamePlay.instance.GetBlockFromCandy (candy));
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		//If Portrait...then adjust the Objective Parent...Add z axis forward or backward...to overshadow the block and objectives
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}

		//4.5-Mar3 - Help dialog
		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Level_3_2");

		//4.3.2 - fairy shold be last layer in the help dialog
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);

		//4.4 - 15-oct intro help dialog new position so no more camera 
		//Help Dialog Popups
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");


		//4.2.0 - AUG/21/2018 - Start fix
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125,200);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		//end fix - 4.2.0 

		//Hand...."help_btnPurple_neutral"
		yield return new WaitForSeconds (0.2f);

		// Same call as in step one, but with the one-block list and 0 instead of 2.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));

		//4.2.1 - 23rd NOV 2018.Timing issue...help TS and e-sign appeared 1st time fix
		yield return new WaitForSeconds (0.3f);
		// Input comes back 0.5 s after the dialog is set up, the same as in step one.
		InputController.Instance.EnableInput();

	}

	/// <summary>
	/// Ends step two the same way finish1Start2 ends step one, then runs Start3.
	/// </summary>
	public void finish2Start3(){
		//Fix - 16-jan-2018
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start3");
	}
		
	/// <summary>
	/// Step three keeps input off for 1.3 s in total, calling DisableInput three times, before
	/// building a dialog-only screen with an OK button.
	/// </summary>
	IEnumerator Start3(){
		Vector3 temp;
		//If Portrait...then adjust the Objective Parent...Add z axis forward or backward...to overshadow the block and objectives
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}

		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput();

		//Step2(2 Pink)
		if (helpRoot != null && helpRoot.transform.Find ("BlackBgHelp(Clone)/hand") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)/hand").gameObject);
		}
		foreach (Transform child in helpRoot.transform){
			Destroy (child.gameObject);
		}
		yield return new WaitForSeconds (0.5f);

		//Disable input again
		InputController.Instance.DisableInput();

		//Wait for candy to create..then start handanimation
		yield return new WaitForSeconds (0.8f);

		//Disable input again
		InputController.Instance.DisableInput();

		//3.2.2 - 16-jan-2018- Show the hide candy no candy specific to help
		GameObject helpRootBlackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		helpRootBlackBg.transform.SetParent (helpRoot.transform);
		helpRootBlackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		helpRootBlackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		helpRootBlackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32(32, 8, 37, 255);

		//4.2.0 Nov 2, 2018 - hack black transparency
		helpRootBlackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (helpRootBlackBg.GetComponent<RectTransform>().anchoredPosition.x, helpRootBlackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		// With an empty list, no board block is passed for highlighting in this step, and
		// HelpMatchCandyCount stays cleared from finish2Start3.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		//If Portrait...then adjust the Objective Parent...Add z axis forward or backward...to overshadow the block and objectives
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}

		//4.5-Mar3 - Help dialog
		GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		// Deeper z (-200) than the other dialogs; the anchoredPosition assignment below keeps it.
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Level_1_2");

		//4.3.2 - fairy shold be last layer in the help dialog
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);

		//4.4 - 15-oct intro help dialog new position so no more camera 
		//Help Dialog Popups
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		//4.2.0 - AUG/21/2018 - Start fix
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 0);
		// Both orientations give y 0 here, against 200 in steps one and two.
		BlackBgHelp.instance.LandScapePosition = new Vector2(125,0);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		//end fix - 4.2.0 

		// Create button
		GenerateOKBtn ();
		//Important!!
		yield return new WaitForSeconds (0.5f);
		// GenerateOKBtn has already enabled input; this waits 0.5 s and enables it again.
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Returns the first candy in list order that is non-null and tagged "3", or null if there is
	/// none. Destroyed Unity objects compare equal to null and are skipped.
	/// </summary>
	GameObject GetPowerCreatedBlock(List<GameObject> candyList ){
		foreach(GameObject candy in candyList){
			if (candy != null && candy.tag == "3") {
				return candy;
			}
		}
		//Not possible at all to come to this stage
		return null;
	}

	//4.2.0 - OCT/25/2018 v-ok4
	void GenerateOKBtn(){
		// Lets uGUI clicks reach the button under this nested Canvas. Only step three calls it.
		helpRoot.AddComponent<GraphicRaycaster>();
		okBtn = null;
		// Reuses the skip-button prefab but renames it "OKBtn", so the "SkipBtn" name check in
		// OnTouchUpEvent does not match it.
		okBtn = (GameObject)Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "OKBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1,1,1);
		okBtn.GetComponent<Image> ().color = new Color(1, 1, 1, 1);
		// Click path: OnOKButtonPressed, then FinishThisHelp, then finishThisHelp after 0.1 s.
		okBtn.GetComponent<Button>().onClick.AddListener (() => {
			OnOKButtonPressed();
		});

		//4.2.0 - position
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (-50, -160, -210);
		// Both orientations use (-50, -160, -210). The values are written to the btnSkip singleton
		// and read straight back.
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (-50, -160, -210);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		
		GameObject textOBJ = okBtn.transform.Find ("btnTxt").gameObject;
		helpokText = null;
		helpokText = textOBJ.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID ("ok");
		// Keeps the text's RGB and forces alpha to 1.
		helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b, 1);
		InputController.Instance.EnableInput();
	}

	public void OnOKButtonPressed(){
		FinishThisHelp();
	} 

	/// <summary>
	/// Clears isHelpOn and the highlight at once, then calls finishThisHelp 0.1 s later by name.
	/// The two methods differ only in letter case, so renaming the lower-case one breaks this
	/// Invoke.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke ("finishThisHelp", 0.1f);
	}
	void OnEnable(){
		// Both touch-up and mouse-up go to the same handler; OnDisable removes both.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Runs when finishThisHelp destroys this component. The z reset happens only in portrait, but
	/// overrideSorting is reset in every orientation.
	/// </summary>
	void OnDisable(){
		//If Portrait...then adjust the Objective Parent...Add z axis forward or backward...to overshadow the block and objectives
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}
		//4.4 - Feb9 Fix
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	// Create skip button
	void GenerateSkipBtn()
	{
		// Builds a button named "SkipBtn", the name OnTouchUpEvent looks for. It gets no onClick
		// listener, so a skip is detected through the board raycast.
		GameObject skipBTN = (GameObject)Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		skipBTN.name = "SkipBtn";
		skipBTN.transform.SetParent (helpRoot.transform);
		skipBTN.transform.localScale = new Vector3(1,1,1);

		//4.2.0 - position
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -490, -210);
		// Portrait sits lower, at y -490, than landscape at y -350; both use z -210.
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -350, -210);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipBTN.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			skipBTN.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject textOBJ = skipBTN.transform.Find ("btnTxt").gameObject;
		Text skipText = textOBJ.GetComponent<Text>();
		skipText.gameObject.AddComponent<LocaleText_uGUI>();
		skipText.setTextWithID ("txt_skip");
	}

	//4.2.0 - OCT/24/2018 -fix help on swipe instead tapups
	void OnTouchUpEvent(Vector2 pos){
		// Casts a 2D ray up to 10 units long, against layer 8 only (mask 1 << 8 = 256). Hits are
		// identified by GameObject name.
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << 8);

		if(hit.collider != null){
			// Only when input is allowed: starts a 0.5 s input delay, calls EnableInput and plays
			// the tap sound.
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput){
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput ();
				UIAudioController.Instance.PlayButtonTapSound ();

			}
			// Same teardown as FinishThisHelp, except isHelpOn is not cleared and the delay is 0.5
			// s.
			if(hit.transform.name.Equals("SkipBtn") && InputController.canInput){
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke ("finishThisHelp", 0.5f);
			}
		}
	}

	//End help
	public void finishThisHelp(){
		// Stopping by name works only because both loops were started with string names.
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		// Resets the game's help counter and pause state before the objects go away.
		GamePlay.instance.BombHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation (true);
		Destroy(helpRoot);
		// Removing the component fires OnDisable, which restores the objectives' parent and
		// unsubscribes the touch handlers.
		Destroy (gameObject.GetComponent<BombHelp>());
	}

	//2.7.8
	IEnumerator showMatch(){
		// First half of a six-second cycle: this waits 3 s, then hands over to showMatchStop.
		yield return new WaitForSeconds (3f);

		//1. Check if that candy is still there...if yes..then only
		if (candyList.Count > 0) {

			foreach (GameObject candy in candyList) {
				if (candy != null) {
				}
			}
			// showMatchStop waits another 3 s and restarts this coroutine. "stopHint" therefore
			// fires about 6, 12 and 18 s after the first start, and so on.
			StartCoroutine ("showMatchStop");
		}
	}

	IEnumerator showMatchStop(){
		yield return new WaitForSeconds (3f);
		//1. Check if that candy is still there...if yes..then only
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList) {
				if (candy != null) {
					// Every live candy in the list must have an Animator; destroyed ones were
					// skipped by the null check.
					candy.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
