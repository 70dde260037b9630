/*
 * Runs a one-off tutorial overlay for the two-layer jawbreaker board. Start locks orientation,
 * builds a help root on the gameplay canvas, dims the board around fixed blocks, shows a localized
 * dialog, starts a hand animation and then enables input. A skip button can be built half
 * transparent and later made fully visible and tappable. Touch-up events are raycast through the
 * board camera to react to it. FinishThisHelp and finishThisHelp tear down the overlay and destroy
 * this component, while showMatch and showMatchStop loop "stopHint" over candyList.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using UnityEngine.UI;

public class TwoLayerJawbreakerHelp : MonoBehaviour {

	private	Transform block;
	private	Transform candy;
	private	GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	private	Camera boardCam;
	/// <summary>
	/// Read by the hint coroutines and OnDisable; filled once in Start.
	/// </summary>
	private	List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Set only by SetSkipBtnTap; until then taps on SkipBtn are ignored.
	/// </summary>
	private bool SkipBtnTap;
	/// <summary>
	/// The skip button built by GenerateSkipBtn; null until it runs.
	/// </summary>
	private GameObject okBtn;
	private Text helpokText;

	IEnumerator Start()
	{
		OrientationDetector.Instance.LockOrientation ();

		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("TwoLayerJawbreakerHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500f);

		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		// With overrideSorting the root uses its own sortingOrder of 2 rather than the parent
		// canvas's order.
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
	
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32(32, 8, 37, 255);     

		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6);

		// These positions are written to the shared BlackBgHelp instance and persist after this
		// help ends.
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345,-500,-600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110,-378,-1200);  

		List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		// The same candy, [2][4], is added twice, so the list count is 2 and each stopHint pass
		// triggers it twice.
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		// Started by name so finishThisHelp can stop it with StopCoroutine("showMatch").
		StartCoroutine("showMatch");
		// 21 entries in all: [2][4] twice, columns 0 and 8 for indices 1 to 5, and the 3-by-3
		// group [3..5][3..5].
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);

		blockViewlist.Add(GamePlay.instance._BlockList[1][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][8]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][8]);

		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);

		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);

		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][5]);

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// HelpMatchCandyCount mirrors blockViewlist, duplicate included, until finish1Start2, the
		// skip path or FinishThisHelp clears it.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// OnDisable restores z to 0 under the same portrait check.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 temp =  GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
		// Zero scale keeps the dialog hidden at creation.
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txt2LayerJawbreaker");

		var tmp = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3 (tmp.x, tmp.y, -5);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


		BlackBgHelp.instance.PortraitPosition = new Vector2 (100, 250);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (150, 290);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);	

		// Orientations other than Landscape and Portrait keep the prefab's anchored position.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// 0.2s before the hand animation starts, then 0.3s more before input is re-enabled.
		yield return new WaitForSeconds (0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation (blockViewlist, 1, 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Clears the highlight list and the dimming but leaves the help root, handlers and hint loop
	/// running; the help is not ended here.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable (); 
	}

	/// <summary>
	/// Turns on the skip path and raises the button image and text to full alpha. The null checks
	/// make it harmless before GenerateSkipBtn has run.
	/// </summary>
	private void SetSkipBtnTap()
	{		
		SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
		}
		if (helpokText != null) {
			helpokText.color = new Color (helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);
		}
	}

	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable()
	{
		// Reverses the portrait z shift, clears the objective canvas's sorting override and
		// removes both gesture handlers.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 temp =  GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		// Only showMatchStop is stopped by name here; the loop below sends stopHint to each
		// remaining candy.
		StopCoroutine ("showMatchStop");
		if(candyList.Count > 0)
		{
			foreach(var item in candyList)
			{
				if(item != null)
				{					
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
		}
	}

	void GenerateSkipBtn()
	{
		// okBtn and helpokText are replaced on each call, so a second call leaves the first button
		// in the scene untracked.
		okBtn = null;
		okBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		// The name is set to "SkipBtn" because OnTouchUpEvent matches hits by that exact name.
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3 (1, 1, 1);
		// Starts at half alpha; SetSkipBtnTap raises it to 1 along with the label.
		okBtn.GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -470, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -350, -210);
		// Skip positions are set on the shared btnSkip instance before use; other orientations
		// keep the prefab position.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape) {
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else 
			if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject SkipTextObj = okBtn.transform.Find ("btnTxt").gameObject;
		helpokText = null;
		// Cached so SetSkipBtnTap can change the label's alpha later.
		helpokText = SkipTextObj.GetComponent<Text> ();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID ("txt_skip");
		helpokText.color = new Color (helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
	}

	void OnTouchUpEvent(Vector2 pos)
	{

		Ray ray =boardCam.ScreenPointToRay(pos);
		// Physics2D hit on layer 8 only, within 10 units along the board camera's ray.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,10,1<<8);
		if(hit.collider!=null)
		{
			// Plays the tap sound and resets input timing; it does not end or advance the help.
			if (hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				InputController.Instance.DisableInputForDelay (0.5f);
				InputController.Instance.EnableInput ();
				UIAudioController.Instance.PlayButtonTapSound ();


			}
			if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				// Skip clears the highlight at once and ends the help after 0.5s.
				if (SkipBtnTap) {
					UIAudioController.Instance.PlayButtonTapSound ();
					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					BlackBgHelp.instance.BlackBgBlockDisable ();
				
					// Invoke matches by exact name, so this runs lowercase finishThisHelp.
					Invoke ("finishThisHelp", 0.5f);

				}
			}
		} 
	}

	/// <summary>
	/// Public end of the help: clears isHelpOn and the highlight, then schedules teardown after
	/// 0.1s.
	/// </summary>
	public void  FinishThisHelp()
	{

		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();

		Invoke ("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Stops both hint coroutines, hides the help screen, unpauses, resets
	/// TwoLayerJawbreakerHelpCount to 0 and unlocks orientation. It destroys the help root and this
	/// component only; OnDisable then removes the gesture handlers.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.TwoLayerJawbreakerHelpCount = 0;

		OrientationDetector.Instance.UnlockOrientation (); 
		Destroy(helpRoot);
		Destroy (transform.GetComponent<TwoLayerJawbreakerHelp>());
	}

	/// <summary>
	/// Alternates with showMatchStop every 3 seconds while candyList holds entries.
	/// </summary>
	IEnumerator showMatch()
	{

		yield return new WaitForSeconds(3);

		if(candyList.Count > 0)
		{
			StartCoroutine("showMatchStop");

		}
	}

	IEnumerator showMatchStop()
	{		

		yield return new WaitForSeconds(3);

		// Null candies are skipped, and showMatch is restarted only inside this check, so an empty
		// list ends the loop.
		if (candyList.Count > 0) {
			foreach(var item in candyList)
			{
				if(item != null)
				{				
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}							
			}
			StartCoroutine("showMatch");
		}
	}

}
