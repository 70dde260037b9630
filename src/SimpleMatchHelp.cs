/*
 * Runs a two-step tutorial over the match board. It builds its own sorted UI canvas (helpRoot)
 * under the gameplay canvas, darkens the board around the candies in two fixed cells, and shows a
 * localized help dialog with a hand animation. The public finish1Start2 clears step one and runs
 * Start2, which shows a second dialog with an OK button. The OK button, or a tap on an object
 * named SkipBtn, leads to finishThisHelp, which restores game state and destroys helpRoot and this
 * component. Input is off while each step is built, and showMatch and showMatchStop keep
 * restarting each other to send stopHint to the two candies.
 */
using UnityEngine;
using System.Collections;
using LannoLin;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using LannoLin.Controllers;

public class SimpleMatchHelp : MonoBehaviour {

	Transform block, candy;
	GameObject maskBg,helpRoot;
	Transform block1,block2;
	/// <summary>
	/// Candies of the two highlighted cells; read by the hint loop and by OnDisable.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	Camera boardCam;
	/// <summary>
	/// Gates the SkipBtn branch of OnTouchUpEvent; only SetSkipBtnTap sets it to true.
	/// </summary>
	bool SkipBtnTap = false;
	GameObject okBtn;
	Text helpokText;
	/// <summary>
	/// Unity runs this as a coroutine, so the waits below delay the hand animation and the return
	/// of input without blocking the frame.
	/// </summary>
	IEnumerator Start(){
		InputController.Instance.DisableInput();
		OrientationDetector.Instance.LockOrientation(true);

		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("Level1Help");

		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		// The negative z, with the override sorting below, keeps the whole help layer drawn above
		// the rest of the gameplay canvas.
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;



		GameObject blackBg  = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f,8f/255f,37f/255f,1f);
		// Replaces the z that was zeroed just above, so the backdrop ends at -6 inside helpRoot.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200f);


		List<BlockManager> blockViewlist= new List<BlockManager>();
		// Cleared first so the list holds exactly the two candies of row 3, columns 2 and 3.
		candyList.Clear ();
		candyList.Add(GamePlay.instance._BlockList [3] [2]._Candy);
		candyList.Add(GamePlay.instance._BlockList [3] [3]._Candy);

		// Started by its string name so that finishThisHelp can stop it by name.
		StartCoroutine ("showMatch");
		blockViewlist.Add(GamePlay.instance._BlockList [3] [2]);
		blockViewlist.Add(GamePlay.instance._BlockList [3] [3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);






		// In portrait, pushes the objective panel forward to -650; OnDisable sets this z back to
		// 0.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0f - 650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GameObject helpDialog = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -200f);
		// Starts at zero scale, so it is invisible unless the Animator triggered below changes it.
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txt_help_Level_1_1");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


		BlackBgHelp.instance.PortraitPosition  = new Vector2 (125, 130);
		BlackBgHelp.instance.LandScapePosition  = new Vector2 (125, 170);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36,-10);
		// Only LandscapeLeft and Portrait move the dialog; any other orientation keeps the
		// localPosition set above. Orientation was locked at the start of this method.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);

		if(blockViewlist.Count > 0)
		{
			StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist,0,3));
		}
		yield return new WaitForSeconds(0.3f);
		// Input comes back 0.5 s after the board is set up: 0.2 s before the hand animation and
		// 0.3 s after it.
		InputController.Instance.EnableInput();

	}


	/// <summary>
	/// Ends step one: empties the help match list, removes the board highlight, then starts Start2
	/// by name.
	/// </summary>
	public  void finish1Start2(){
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start2");
	}
	
	IEnumerator Start2(){
		BlackBgHelp.instance.StopHandAnimation();
		InputController.Instance.DisableInput();


		// Both lookups rely on Unity naming instantiated objects with a "(Clone)" suffix. If the
		// hand or the first dialog is already gone, that step is skipped.
		if(helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
		{
			Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}

		if(helpRoot.transform != null && helpRoot.transform.Find("HelpBox1(Clone)") != null)
		{
			Destroy(helpRoot.transform.Find("HelpBox1(Clone)").gameObject);
		}
		
		yield return new WaitForSeconds(0.5f);
		// Disabled again after each wait, so input stays off for the whole second before the
		// second dialog is built.
		InputController.Instance.DisableInput();
		
		yield return new WaitForSeconds(0.5f);
		InputController.Instance.DisableInput();

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200f);

		List<BlockManager> blockViewlist= new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		GameObject helpDialog = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -200f);
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txt_help_Level_1_2");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		// Step two centres the dialog vertically (y = 0) in both orientations, unlike step one's y
		// of 130 or 170.
		BlackBgHelp.instance.PortraitPosition  = new Vector2 (125, 0);
		BlackBgHelp.instance.LandScapePosition  = new Vector2 (125, 0);
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// GenerateOKBtn already re-enables input. The call after the wait enables it again.
		GenerateOKBtn();
		yield return new WaitForSeconds(0.5f);
		InputController.Instance.EnableInput();
	}
	/// <summary>
	/// Differs from finishThisHelp only by case. Invoke finds the lower-case method by its string
	/// name and runs it after 0.1 s, once the flag and highlight are cleared here.
	/// </summary>
	public void FinishThisHelp(){
		GamePlay.instance.isHelpOn = false;
		
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke("finishThisHelp",0.1f);
	}
	/// <summary>
	/// Makes the OK button and its label fully opaque and lets SkipBtn taps through.
	/// </summary>
	void SetSkipBtnTap(){
		SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
		}
		
		if (helpokText != null) {
			helpokText.color = new Color (helpokText.color.r, helpokText.color.g, helpokText.color.b, 1f);
		}
	}



	void OnEnable() {
		// Touch-up and mouse-up events both go to the same handler. OnDisable removes both so no
		// callback reaches this component after it is destroyed.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// Also runs when finishThisHelp destroys this component, undoing the portrait z change from
	/// Start.
	/// </summary>
	void OnDisable() {
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		// Only showMatchStop is stopped here. The candies get stopHint directly so no hint is left
		// running.
		StopCoroutine ("showMatchStop");
		if (candyList.Count > 0) {
			foreach (GameObject candyobj in candyList) {
				if (candyobj != null) {
					candyobj.GetComponent<Animator> ().SetTrigger ("stopHint");
				
				}

			}
		}
	}

	void GenerateOKBtn()
	{
		// Gives helpRoot's separately sorted canvas its own raycaster, which the OK button's click
		// needs.
		helpRoot.AddComponent<GraphicRaycaster>();
		okBtn = null;
		okBtn = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "OKBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1,1,1);
		
		okBtn.GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		// Clicking OK ends the whole help through FinishThisHelp.
		okBtn.GetComponent<Button>().onClick.AddListener(() => { OnOKButtonPressed();});
		
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(-50, -160, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(-50, -160, -210);
		
		// Both orientation positions are the same (-50, -160, -210). Any other orientation leaves
		// the prefab's position.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject helpTextObj = okBtn.transform.Find("btnTxt").gameObject;
		
		helpokText = null;
		helpokText = helpTextObj.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID("ok");
		
		helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b, 1f);
		
		InputController.Instance.EnableInput();
	}
	public void OnOKButtonPressed()
	{
		FinishThisHelp();
	}
	
	void OnTouchUpEvent(Vector2 pos) {
		
		Ray ray = boardCam.ScreenPointToRay(pos); //ScreenPointToRay will need a Vector3 instead of Vector2, and it will implicitly convert in this transition
		// Casts along the board camera's ray for up to 10 units, hitting only colliders on layer
		// 8.
		RaycastHit2D raycastHit = Physics2D.Raycast (ray.origin, ray.direction, 10, (1 << 8));
		if (raycastHit.collider != null )
		{
			// A purple button tap while input is allowed plays the tap sound and calls
			// DisableInputForDelay and then EnableInput.
			if(raycastHit.transform.name.Equals ("btnPurple(Clone)")&&InputController.canInput)
			{
				InputController.Instance.DisableInputForDelay (0.5f);
				InputController.Instance.EnableInput ();
				
				UIAudioController.Instance.PlayButtonTapSound();
			}
			
			if(raycastHit.transform.name.Equals ("SkipBtn")&&InputController.canInput && SkipBtnTap)
			{
				UIAudioController.Instance.PlayButtonTapSound();
					
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				// Same teardown as FinishThisHelp but after 0.5 s, and GamePlay.instance.isHelpOn
				// is not changed on this path.
				Invoke("finishThisHelp",0.5f);
			}
		}
	}

	public void finishThisHelp()
	{
		// Both hint coroutines are stopped because each one restarts the other.
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.SimpleMatchHelpCount = 0;
		OrientationDetector.Instance.UnlockOrientation (true);
		
		GamePlayUI.instance.ShowPowerPanel (0f);
		Destroy(helpRoot);
		// Removes only this component, not its GameObject; Unity then calls OnDisable for the
		// final cleanup.
		Destroy (this.transform.GetComponent<SimpleMatchHelp> ());
		
	}



	/// <summary>
	/// With the chain started at t = 0: showMatchStop starts at 3 s, stopHint fires at 6 s, and
	/// showMatch starts again. The cycle repeats every 6 s for as long as candyList is non-empty.
	/// </summary>
	IEnumerator showMatch(){
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			StartCoroutine("showMatchStop");
		}

	}

	IEnumerator showMatchStop(){
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject candyobj in candyList) {
				// Candies destroyed during play are skipped rather than triggered.
				if (candyobj != null) {
					candyobj.GetComponent<Animator> ().SetTrigger ("stopHint");

				}
				
			}
			StartCoroutine ("showMatch");
		}
		
	}
}
