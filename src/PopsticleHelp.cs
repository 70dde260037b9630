/*
 * Runs a two-step in-game tutorial for popsicle blocks. Start builds an overlay canvas under the
 * gameplay UI and dims the board except for a fixed 2x3 group of cells. It then shows a localized
 * help dialog and a hand animation before enabling input. finish1Start2 clears that step and runs
 * Start2, which empties the overlay, waits, and rebuilds it around a second group with the second
 * text. Both the skip path and FinishThisHelp end in finishThisHelp, which unpauses the game,
 * unlocks orientation and destroys the overlay and this component. Meanwhile showMatch and
 * showMatchStop restart each other over candyList, which each step refills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
public class PopsticleHelp : MonoBehaviour
{
	/// <summary>
	/// Holds only the block at row 1, column 3 of _BlockList, added in Start; Start2 and
	/// FinishThisHelp read element 0, so Start must have run before either of them.
	/// </summary>
	List<BlockManager> popsticleList = new  List<BlockManager>();
	Transform    block;
	Transform candy;
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1;
	Transform block2;
	Camera boardCam;
	/// <summary>
	/// Gates the skip button in OnTouchUpEvent; it is set only by SetSkipBtnTap and starts false.
	/// </summary>
	bool SkipBtnTap;
	GameObject okBtn;
	Text helpokText;
	/// <summary>
	/// Candy objects of the highlighted cells, used by the hint loop and by OnDisable; Start and
	/// Start2 each clear and refill it with six entries.
	/// </summary>
	List<GameObject> candyList=new List<GameObject>();

	IEnumerator Start()
	{
		// Orientation stays locked until finishThisHelp unlocks it, so the layout chosen below
		// stays valid for the whole tutorial.
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam=GameProcess.instance.boardCam;
		// The overlay root gets its own Canvas with overrideSorting and sortingOrder 2, so it
		// draws above the gameplay UI canvas it is parented to.
		helpRoot = new GameObject ("PopsticleHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);    
		helpRoot.transform.localPosition =new Vector3 (0f,0f,-500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		GameObject blackBg =(GameObject.Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject);    
		blackBg.transform.SetParent (helpRoot.transform);
		// Keeps the prefab's anchored x and y but forces the anchored z to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled=true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (32f/255f, 8f/255f, 37f/255f, 1f);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		List<BlockManager> blockViewlist = new  List<BlockManager>();
		candyList.Clear ();
		// Cells at rows 1 to 3, columns 3 and 4, in the same order as blockViewlist below.
		candyList.Add ( GamePlay.instance._BlockList[1][3]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[1][4]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[3][3]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[3][4]._Candy);
		// Started by name so the StopCoroutine("showMatch") call in finishThisHelp can stop it.
		StartCoroutine ("showMatch");

		blockViewlist.Add (GamePlay.instance._BlockList[1][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);		
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		popsticleList.Add(GamePlay.instance._BlockList[1][3]);
		// Raises the popsicle block's sprites to sorting order 2 so they stay visible above the
		// dimmed background; FinishThisHelp lowers them again.
		SetParticleLayer(popsticleList[0]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// In portrait the objective panel's parent is pulled forward to z = -650 so it shows
		// through the overlay; Start2 and OnDisable put it back to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 pos=GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z=-650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition=pos;
		}
		// HelpMatchCandyCount is filled with the highlighted cells for this step, and every
		// finishing path clears it.
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		GameObject helpDialog =(GameObject.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject);    
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f,-380,-200);
		helpDialog.transform.localScale = Vector3.zero;
		Text  helpText=helpDialog.transform.Find("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_Popsticle_1");
		var fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f,-250f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125f,-250f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36,-10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36,-10);


		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the local position (-120, -380, -200) set above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition; 
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The hand animation starts 0.2 s after setup, and input is enabled 0.3 s later, so the
		// player can act 0.5 s after the step appears.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 5, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput ();
	}

	/// <summary>
	/// Ends step one by clearing its highlighted cells and dimming, then runs Start2 by name.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}

	IEnumerator Start2()
	{
		Vector3 pos;
		// Undoes the portrait objective-panel change from Start before the overlay is rebuilt; the
		// new step raises it again further down.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation ();
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput ();
		// The hand is removed by path first, then every child of helpRoot is destroyed; Destroy
		// takes effect at the end of the frame, and helpRoot itself is reused.
		if (helpRoot != null && helpRoot.transform.Find ("BlackBgHelp(Clone)/hand") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)/hand").gameObject);
		}
		foreach( Transform child in helpRoot.transform) {
			Destroy( child.gameObject );
		}
		Singleton<LannoLin.Controllers.InputController>.Instance.DisableInput();
		// With input off, this 0.8 s gap lets the old overlay disappear before the second step is
		// built.
		yield return new WaitForSeconds (0.8f);
		GameObject blackBg =(GameObject.Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject);    
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (32f/255f, 8f/255f, 37f/255f, 1f);;
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		List<BlockManager> blockViewlist = new  List<BlockManager>();
		candyList.Clear ();
		// Second group covers rows 1 and 2, columns 2 to 4.
		candyList.Add ( GamePlay.instance._BlockList[1][2]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[1][3]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[1][4]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[2][2]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add ( GamePlay.instance._BlockList[2][4]._Candy);
		StartCoroutine ("showMatch");

		blockViewlist.Add (GamePlay.instance._BlockList[1][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);

		// Reapplies the raised sorting order to the same block as step one, popsticleList[0].
		SetParticleLayer (popsticleList [0]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;

			pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GameObject helpDialog =(GameObject.Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject);    
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f,-380,-200);
		helpDialog.transform.localScale = Vector3.zero;
		Text  helpText=helpDialog.transform.Find("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_Popsticle_2");
		var fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125f,-250f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125f,-250f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition; 
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(0.2f);
		// Same timing as step one, but the hand animation gets 3 as its first count argument
		// instead of 5.
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 3, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput ();
	}

	/// <summary>
	/// Clears the highlighted cells and dimming left by Start2 before the tutorial ends.
	/// </summary>
	public void finish2Start3()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("finishThisHelp");

	}
	/// <summary>
	/// Makes the skip button usable and raises its image and text alpha from the 0.5 set in
	/// GenerateSkipBtn to 1.
	/// </summary>
	private void SetSkipBtnTap()
	{
		SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<Image> ().color = new Color (1,1,1,1f);
		}
		if (helpokText != null) {
			helpokText.color = new Color ( helpokText.color.r,helpokText.color.g,helpokText.color.b, 1f);
		}
	}
	/// <summary>
	/// Both the touch-up and mouse-button-up gestures go to the same handler; OnDisable removes
	/// both.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable()
	{
		// Restores the objective panel's z in portrait and turns off its canvas override in every
		// orientation, since disabling this component ends the tutorial view.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		// Only the stop half of the hint loop is stopped here; stopHint is then sent to every
		// remaining candy so none keeps its hint state.
		StopCoroutine ("showMatchStop");
		if (candyList.Count > 0) {
			foreach (GameObject item in candyList) {
				if (item != null) {
					item.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
		} 

	}
	/// <summary>
	/// Builds the skip button under helpRoot at half alpha; it stays inactive until SetSkipBtnTap
	/// runs.
	/// </summary>
	private void GenerateSkipBtn()
	{
		okBtn = null;
		okBtn = (GameObject.Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject);    
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3 (1f,1f,1f);
		okBtn.GetComponent<Image> ().color = new Color (1,1,1,.5f);
		// The skip position is stored on btnSkip.instance for both orientations, but only
		// LandscapeLeft and Portrait are applied here.
		btnSkip.instance.PortraitSkipBtnPosition=new Vector3 (0, -470, -210);
		btnSkip.instance.LandScapeSkipBtnPosition=new Vector3 (0,-350,-210);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition; 
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		var btnTxt = okBtn.transform.Find ("btnTxt").gameObject;
		helpokText=null;
		helpokText = btnTxt.GetComponent<Text> ();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpokText, "txt_skip");
		helpokText.color = new Color (helpokText.color.r,helpokText.color.g,helpokText.color.b,.5f);
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		// Casts from the board camera through the touch point, up to 10 units, against physics
		// layer 8 only (mask 1 << 8).
		Ray ray = boardCam.ScreenPointToRay(pos);
		var hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1<<8);
		if (hit.collider != null) {
			// Tapping the purple button only plays a sound and calls DisableInputForDelay(0.5f)
			// followed by EnableInput, and only when input is currently allowed.
			if (hit.transform.name.Equals ("btnPurple(Clone)")) {
				if (LannoLin.Controllers.InputController.canInput) {

					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
					Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput ();
					Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
				}
			}
			if (hit.transform.name.Equals ("SkipBtn")) {
				// Skipping needs both global input and SkipBtnTap; it clears the highlight at once
				// and ends the tutorial 0.5 s later.
				if (LannoLin.Controllers.InputController.canInput && SkipBtnTap) {
					Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
					GamePlayUI.instance.HelpMatchCandyCount.Clear();
					BlackBgHelp.instance.BlackBgBlockDisable ();
					Invoke ("finishThisHelp", .5f);
				}
			}

		}

	}
	/// <summary>
	/// Marks help as off and lowers the popsicle block's sorting order before the shared cleanup,
	/// which runs 0.1 s later.
	/// </summary>
	public void FinishThisHelp () 
	{
		GamePlay.instance.isHelpOn=false;
		ResetParticleLayer(popsticleList[0]);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke ("finishThisHelp", .1f);
	}

	/// <summary>
	/// Shared end of the tutorial. Destroying this component disables it, so OnDisable runs and
	/// unsubscribes the gesture handlers.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlayUI.instance.disablehelpOnScreen ();

		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.popsticleHelpCount=0;
		Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		Destroy (transform.GetComponent<PopsticleHelp> ());
	}
	IEnumerator showMatch()
	{
		// Together with showMatchStop this forms a 6 s cycle: 3 s here, then 3 s there before
		// stopHint is sent. The cycle ends once candyList is empty or the coroutines are stopped.
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0) {
			foreach (GameObject item in candyList) {
				if (item != null) {

				}
			}
			StartCoroutine ("showMatchStop");
		}
	}
	IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0) {
			foreach (GameObject item in candyList) {
				if (item != null) {
					item.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}
	/// <summary>
	/// Each path must exist under the block's _Block, or Find returns null and the GetComponent
	/// call throws.
	/// </summary>
	void SetParticleLayer(BlockManager block){
		block._Block.transform.Find ("popsicle/root/popsicle").GetComponent<tk2dSprite> ().SortingOrder = 2;//Set popsicle particle on top
		block._Block.transform.Find ("popsicle/root/glass").GetComponent<tk2dSprite> ().SortingOrder = 2;//Set glass particle on top
		block._Block.transform.Find ("health").GetComponent<MeshRenderer> ().sortingOrder = 2;//Set health particle on top
	}
	void ResetParticleLayer(BlockManager block){
		block._Block.transform.Find ("popsicle/root/popsicle").GetComponent<tk2dSprite> ().SortingOrder = 0;//Set popsicle particle down
		block._Block.transform.Find ("popsicle/root/glass").GetComponent<tk2dSprite> ().SortingOrder = 0;//Set glass particle down
		block._Block.transform.Find ("health").GetComponent<MeshRenderer> ().sortingOrder = 0;//Set health particle down
	}
}
