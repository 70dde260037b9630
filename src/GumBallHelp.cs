/*
 * Runs a tutorial overlay for one board setup: it puts the four cells at [1][3], [1][4], [1][5]
 * and [2][4] in focus, shows a localized help dialog and a hand animation, and then turns input
 * back on. showMatch and showMatchStop call each other every three seconds to send "stopHint" to
 * those candies. Touch-ups are raycast against layer 8 for the purple button and, once enabled,
 * the skip button. The skip path and FinishThisHelp both clear HelpMatchCandyCount and turn off
 * the block mask, then call finishThisHelp after a delay to unpause, unlock orientation and
 * destroy the overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;

public class GumBallHelp : MonoBehaviour {

    Transform block, candy;
	GameObject maskBg,helpRoot;
	Transform block1;
	Transform block2;
	Camera boardCam;
	/// <summary>
	/// Candies of the four cells in the same order as blockViewlist in Start; entries are
	/// null-checked before use, so an empty cell does no harm.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	
	/// <summary>
	/// Gates the skip button in OnTouchUpEvent; only SetSkipBtnTap sets it, also raising the button
	/// and label alpha from 0.5 to 1.
	/// </summary>
	bool SkipBtnTap;
	GameObject okBtn;
	Text helpokText;
	
	IEnumerator Start()
	{
		// Orientation stays locked until finishThisHelp, so the portrait-only z change below and
		// its reset in OnDisable always see the same orientation.
		OrientationDetector.Instance.LockOrientation(true);	
		
        boardCam = GameProcess.instance.boardCam;
        
		helpRoot = new GameObject("GumBallHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition=new Vector3(0,0,-500);
		helpRoot.transform.localScale=Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		// A nested Canvas with overrideSorting uses its own sortingOrder of 2 instead of the
		// parent canvas order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		
		GameObject blackBg = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color32(32,8,37,255);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6);
		
		// These values are written to the shared BlackBgHelp singleton and stay set after this
		// help ends.
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345,-500,-600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110,  -378,-1200);
		
		List<BlockManager> blockViewlist= new List<BlockManager>();
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		
		// Started by name so StopCoroutine("showMatch") in finishThisHelp can stop it; a coroutine
		// started by string can only be stopped by string.
		StartCoroutine("showMatch");
		
		blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 objectiveRootNodePosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objectiveRootNodePosition.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objectiveRootNodePosition;
		}
		
		// Replaced with the four focused blocks; the finish and skip paths both clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		
		GameObject helpDialog = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120,-380,-200);
		helpDialog.transform.localScale = Vector3.zero;
        
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_colored_gumball");

        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5);
        
        helpDialog.GetComponent<Animator>().SetTrigger ("StartAnimation");
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(125,-250);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125,-150);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36,-10);
		
		if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

        // Hand animation begins 0.2 s in and input is enabled 0.3 s after that, 0.5 s after the
        // dialog appears.
        yield return new WaitForSeconds (0.2f);
        StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist,3,3));
        
        yield return new WaitForSeconds (0.3f);
        InputController.Instance.EnableInput();
    }
	
	/// <summary>
	/// Unlike the skip path, this also sets isHelpOn to false and waits only 0.1 s before teardown.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Invoke matches names case-sensitively, so this calls the lowercase finishThisHelp, not
		// this method.
		Invoke("finishThisHelp",0.1f);
	}
	
	void SetSkipBtnTap()
	{	
		SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
		}
		
		if (helpokText != null) {
			helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b,1f);
		}
	}
	
	void OnEnable ()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// Also runs when finishThisHelp destroys this component, so the gesture handlers are removed
	/// and the portrait z goes back to 0 on every exit path.
	/// </summary>
	void OnDisable ()
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 objectiveRootNodePosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objectiveRootNodePosition.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objectiveRootNodePosition;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		StopCoroutine("showMatchStop");
		if (candyList.Count > 0)
		{
			foreach(GameObject item in candyList)
			{
				if(item!=null)
				{
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
		}
	}
	
	/// <summary>
	/// Button image and label start at half alpha; SetSkipBtnTap brings both to full alpha once
	/// skipping is allowed.
	/// </summary>
	void GenerateSkipBtn()
	{
		okBtn = null;
		okBtn = GameObject.Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1f,1f,1f);
		okBtn.GetComponent<Image>().color = new Color (1, 1, 1, 0.5f);
		
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }
        
        GameObject helpobj = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
		helpokText = helpobj.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        helpokText.setTextWithID("txt_skip");
        helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b,0.5f);
	}
	
	void OnTouchUpEvent (Vector2 pos)
	{	
		Ray ray =  boardCam.ScreenPointToRay(pos);
		// Mask 1 << 8 limits hits to layer 8 within a distance of 10 along the board camera's ray.
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10f, 1 << 8);
		if (hit.collider != null) {
			// Buttons are matched by GameObject name, so a renamed prefab clone would no longer
			// respond.
			if (hit.transform.name.Equals ("btnPurple(Clone)")&& InputController.canInput) {
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound ();
			}
			// Needs both canInput and SkipBtnTap; a tap before SetSkipBtnTap is ignored.
			if (hit.transform.name.Equals ("SkipBtn")&& InputController.canInput&&SkipBtnTap) {
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke("finishThisHelp",0.5f);
			}
		}
	}
	
	
	/// <summary>
	/// Destroying helpRoot removes the dialog, mask background and skip button together, since all
	/// were parented to it.
	/// </summary>
	public void finishThisHelp()
	{	
        StopCoroutine("showMatch");
        StopCoroutine("showMatchStop");
        
        GamePlayUI.instance.disablehelpOnScreen();
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.FruitBasketHelpCount = 0;
        OrientationDetector.Instance.UnlockOrientation(true);
        Destroy(helpRoot);
        // Removing the component fires OnDisable, which unsubscribes the touch handlers and sends
        // "stopHint" to the candies.
        Destroy(transform.GetComponent<GumBallHelp>());
	}
	
	
	/// <summary>
	/// Waits 3 s, then hands over to showMatchStop; with an empty candyList the cycle ends here.
	/// </summary>
	IEnumerator showMatch()
	{	
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0)
		{
			foreach(GameObject item in candyList)
			{
				if(item!=null)
				{
				}
			}
			
			StartCoroutine("showMatchStop");
		}
	}
	
	/// <summary>
	/// Second half of a 6 s cycle: after 3 s every non-null candy gets "stopHint", then showMatch
	/// starts again.
	/// </summary>
	IEnumerator showMatchStop()
	{		
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0)
		{
			foreach(GameObject item in candyList)
			{
				if(item!=null)
				{
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}
	
}
