/*
 * Runs a two-stage in-game help sequence on top of the gameplay UI. Start builds an overlay canvas
 * (helpRoot), highlights the board blocks at [3][3] and [3][4], shows a localized dialog and a
 * hand animation, and starts a three-second hint loop on those two candies. Stage two begins only
 * when finish1Start2 is called: Start2 clears the overlay, keeps input disabled for 7 s, then
 * shows a second dialog with an OK button. The OK button, or a touch on an object named SkipBtn,
 * leads to finishThisHelp, which unpauses the game, unlocks orientation and destroys the overlay
 * and this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;


public class RainbowBombHelp : MonoBehaviour {
     Transform block, candy;
     GameObject maskBg, helpRoot;

    public List<BlockManager> tempMatchList = new List<BlockManager>();

    Transform block1;

    Transform block2;
     /// <summary>
     /// Candies that the hint loop sends "stopHint" to; filled once in Start with the two
     /// highlighted cells and read by showMatch and showMatchStop.
     /// </summary>
     List<GameObject> candyList = new List<GameObject>();

     /// <summary>
     /// Camera used by OnTouchUpEvent to turn screen touches into board rays; it is set in Start.
     /// </summary>
     Camera boardCam;
     GameObject okBtn;
     Text helpokText;

    // Use this for initialization
    IEnumerator Start() {
		// Start runs as a coroutine; orientation stays locked until finishThisHelp unlocks it.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
        // helpRoot owns every object this help creates, so destroying it in finishThisHelp removes
        // them all; its own Canvas with overrideSorting and sortingOrder 2 draws it above the rest
        // of the gameplay canvas, and z -500 places it in front.
        helpRoot = new GameObject("RainbowBombHelp");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

        blackBg.transform.SetParent(helpRoot.transform);

        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255, 37f / 255, 1);
        // Keeps the background's anchored x and y but forces z to 0 relative to helpRoot.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

        // The two candies are stored before the hint loop starts, so showMatch finds a non-empty
        // list after its first wait.
        candyList.Clear();

        candyList.Add(GamePlay.instance._BlockList[3][3]._Candy );
        candyList.Add(GamePlay.instance._BlockList[3][4]._Candy );

		// Started by name so that finishThisHelp can stop it with StopCoroutine("showMatch").
		StartCoroutine("showMatch");
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		// The same two blocks are handed to BlackBgHelp for highlighting and stored in
		// HelpMatchCandyCount; finish1Start2, FinishThisHelp and the SkipBtn path clear that list
		// again.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

		// In portrait only, the objective panel's parent is pulled to z -650 so it sits in front
		// of the overlay; Start2 and OnDisable put it back to z 0.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 helpRootpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			helpRootpos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = helpRootpos;
		}

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);

        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);	
        helpDialog.transform.localScale = Vector3.zero;

        Text helpText= helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_PowerCombination");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
        helpDialog.transform.Find("tag").gameObject.SetActive(false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125, 200);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36f, -10f);
		
		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the localPosition set above.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Input is re-enabled only after both waits, 0.5 s in total after the dialog is triggered.
		yield return new WaitForSeconds(0.2f);

		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
        yield return new WaitForSeconds(0.3f);
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();

    }

   /// <summary>
   /// Ends stage one by removing the highlight and starting Start2 by name. Nothing here stops
   /// showMatch, so the hint loop on the two candies keeps running into stage two.
   /// </summary>
   public void finish1Start2() {
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
        StartCoroutine("Start2");
    }

    IEnumerator Start2() {
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}

		// Hand and dialog are removed and input is blocked before the pause that follows.
		BlackBgHelp.instance.StopHandAnimation ();
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();

        if (helpRoot != null) {
			// The hand is looked up by its path under the cloned background and destroyed
			// explicitly, then each direct child of helpRoot is destroyed; helpRoot itself stays
			// so stage two can reuse it.
			if (helpRoot.transform.Find ("BlackBgHelp(Clone)/hand") != null) {
				Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)/hand").gameObject);
			}
            foreach (Transform child in helpRoot.transform) {
                Destroy(child.gameObject);
            }
        }

        // Input is disabled again and again, for 6.5 s and then five 0.1 s steps, 7 s in all,
        // before the second dialog appears.
        yield return new WaitForSeconds(6.5f);
        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
        for (int i = 0; i < 5; i++) {
			Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
			yield return new WaitForSeconds(0.1f);
		}
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32 / 255f, 8 / 255f, 37 / 255f, 1);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager>();
		// An empty list is passed, so this call highlights no board block while the background is
		// shown.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);

        helpDialog.transform.SetParent(helpRoot.transform);
        // z is -200 here, against -7.6 for the stage-one dialog.
        helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
		helpDialog.transform.localScale = Vector3.zero;

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_Level_1_2");
        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);	
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		
		// Stage two uses y 0 instead of 200, so the dialog sits lower than in stage one.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 0);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125, 0);

		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// The OK button is the exit created in stage two; its click leads through FinishThisHelp
		// to finishThisHelp.
		GenerateOKBtn();
        yield return new WaitForSeconds(0.5f);
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
    }

    /// <summary>
    /// Returns the first object whose tag is the string "4", or null when none matches or the list
    /// is empty.
    /// </summary>
    GameObject GetPowerCreatedBlock( List<GameObject> candyList ) {
        foreach (var item in candyList) {
            if (item.tag == "4") {
                return item;
            }
        }
        return null;
    }



	void GenerateOKBtn()
	{
		// helpRoot has its own Canvas, so it needs its own GraphicRaycaster for the Button below
		// to receive clicks.
		helpRoot.AddComponent<GraphicRaycaster> ();
		okBtn = null;
        // The skip-button prefab is reused and renamed OKBtn; the new name keeps it from matching
        // the SkipBtn check in OnTouchUpEvent.
        okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        okBtn.name = "OKBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1, 1, 1);
		Image image =okBtn.GetComponent<Image> ();
		image.color = new Color (1f, 1f, 1f, 1f);

		okBtn.GetComponent<Button> ().onClick.AddListener (()=>{OnOKButtonPressed();});
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (-50f, -160f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (-50f, -160f, -210f);
		
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

        GameObject helpTextObj = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
        helpokText = helpTextObj.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID("ok");
		// Only alpha is forced to 1; red, green and blue keep the prefab's values.
		helpokText.color = new Color (helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);

		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
	}
	public void OnOKButtonPressed(){
		FinishThisHelp ();
	}
    /// <summary>
    /// Invoke finds the method by its case-sensitive name string, so this reaches the lowercase
    /// finishThisHelp after 0.1 s rather than calling itself.
    /// </summary>
    public void FinishThisHelp() {
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke ("finishThisHelp" , 0.1f);
	}

	/// <summary>
	/// Touch release and mouse release go to one handler; OnDisable removes both, and it also runs
	/// when finishThisHelp destroys this component.
	/// </summary>
	void OnEnable() {
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable() {
		// Undoes the portrait z shift and the sorting override on the objective panel's canvas, so
		// the panel returns to normal whichever path ends the help.
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// The name SkipBtn is what OnTouchUpEvent matches; portrait and landscape get different
    /// heights.
    /// </summary>
    void GenerateSkipBtn() {
        GameObject skipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
        skipBtn.name = "SkipBtn";
        skipBtn.transform.SetParent(helpRoot.transform);
        skipBtn.transform.localScale = new Vector3(1, 1, 1);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);
		
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
        GameObject helpText = skipBtn.transform.Find("btnTxt").gameObject;
        Text SkipText = helpText.GetComponent<Text>();
		SkipText.gameObject.AddComponent<LocaleText_uGUI>();
		SkipText.setTextWithID("txt_skip");
    }

    void OnTouchUpEvent(Vector2 pos) {

        // The touch becomes a ray from boardCam, cast in 2D from the ray origin along the ray's x
        // and y direction for up to 10 units, against layer 8 only (mask 1 << 8 = 256).
        Ray ray = boardCam.ScreenPointToRay(pos);
        Vector2 ray2D = new Vector2(ray.direction.x, ray.direction.y);
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), ray2D, 10.0f, 1 << 8);

        if (hit.collider != null) {
            // Objects are recognized by name, including the "(Clone)" suffix Unity adds to
            // instantiated prefabs; both branches require InputController.canInput.
            if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput) {
				Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
				
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            }
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput) {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				// Same clean-up as FinishThisHelp, except that isHelpOn is not cleared here and
				// finishThisHelp runs after 0.5 s.
				Invoke ("finishThisHelp" , 0.5f);
			}
        }
    }

     /// <summary>
     /// Final tear-down. The hint coroutines can be stopped by name because they were started by
     /// name. Destroying helpRoot removes the overlay and all its children, and destroying this
     /// component triggers OnDisable.
     /// </summary>
     public void finishThisHelp() {
		
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        GamePlay.instance.RainbowBombHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
        GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        Destroy(GetComponent<RainbowBombHelp>());
    }

    /// <summary>
    /// showMatch and showMatchStop restart each other after a 3 s wait each, so "stopHint" is sent
    /// every 6 s, for example at 6, 12 and 18 s after Start. The loop ends when candyList is empty
    /// or finishThisHelp stops both.
    /// </summary>
    IEnumerator showMatch() {

        yield return new WaitForSeconds(3);

        if (candyList.Count > 0) {
            StartCoroutine("showMatchStop");
        }
    }

    IEnumerator showMatchStop() {

        yield return new WaitForSeconds(3);

        if (candyList.Count > 0) {

            foreach (GameObject item in candyList) {
                // A candy destroyed on the board compares equal to null in Unity, so it is skipped
                // while the others still get the trigger.
                if (item != null) {
                    item.GetComponent<Animator>().SetTrigger("stopHint");
                }
            }
            StartCoroutine("showMatch");
        }
    }
}
