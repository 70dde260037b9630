/*
 * Runs a two-step scripted tutorial over the game board for the big worm. Start builds an overlay
 * canvas under the gameplay UI with a dark background, highlights fixed board cells and worm
 * blocks, and shows a localized dialog and a hand animation before re-enabling input.
 * finish1Start2 tears that layout down and runs Start2, which rebuilds it for a six-cell group.
 * Both steps share helpRoot, candyList and wormList. Worm blocks are lifted by raising their
 * sprite sorting orders and dropped back to 0 on exit. Exit goes through FinishThisHelp or a skip
 * tap, and both schedule finishThisHelp by name, which restores game state and destroys the
 * overlay and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;
using System;

/// <summary>
/// The component removes itself at the end of finishThisHelp, so a fresh instance is needed for
/// each run of the tutorial.
/// </summary>
public class BigWormHelp : MonoBehaviour {
	Transform block, candy;
	GameObject maskBg = null, helpRoot = null;
	Transform block1, block2;
	Camera boardCam;
	GameObject okBtn;
	/// <summary>
	/// These are the candies whose hint animation the showMatch/showMatchStop cycle drives. Start
	/// puts two entries here, and Start2 replaces them with six.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	public List<BlockManager> tempMatchList = new List<BlockManager>();
	/// <summary>
	/// This list only grows here: two blocks after Start and six after Start2. It is never cleared,
	/// so the final ResetViewCandyBlockLayer lowers all six.
	/// </summary>
	List<BlockManager> wormList = new List<BlockManager>();

	/// <summary>
	/// Touch release and mouse-button-1 release both go to one handler. OnDisable removes both
	/// handlers, and destroying the component in finishThisHelp runs OnDisable.
	/// </summary>
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// This undoes the portrait-only z shift that Start applies to the objective root's parent
	/// (-650 back to 0). The condition matches Start's, and it holds because the orientation is
	/// locked while the help runs.
	/// </summary>
	void OnDisable()
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempObjLocalPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempObjLocalPos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempObjLocalPos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Start runs as a coroutine so it can pause before the hand animation and again before input
	/// is enabled.
	/// </summary>
	IEnumerator Start () {
		// Locking keeps the Portrait/LandscapeLeft checks below valid until finishThisHelp unlocks
		// the orientation.
		OrientationDetector.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;

		// helpRoot owns every object this tutorial creates. Destroying it in finishThisHelp, or
		// clearing its children in Start2, removes the whole overlay.
		helpRoot = new GameObject("BigWormHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		// A z of -500 puts the overlay in front of the gameplay UI contents along the camera axis.
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide>();
		// With its own Canvas, override sorting and sortingOrder 2, the overlay draws
		// independently of the parent canvas's order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		GameObject blackBg1 = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg1.transform.SetParent(helpRoot.transform);
		blackBg1.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg1.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg1.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1);

		// This keeps the background's anchored x and y but forces z to 0 within helpRoot.
		blackBg1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg1.GetComponent<RectTransform>().anchoredPosition.x, blackBg1.GetComponent<RectTransform>().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);


		// The two candies at cells [2][4] and [2][3] feed the hint loop started next.
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		// The loop is started by string so that finishThisHelp can stop it with
		// StopCoroutine("showMatch").
		StartCoroutine("showMatch");

		List<BlockManager> mYObject1 = new List<BlockManager>();
		mYObject1.Add(GamePlay.instance._BlockList[2][3]);
		mYObject1.Add(GamePlay.instance._BlockList[2][4]);

		// These calls expose two 2x2 squares of cells, [1..2][5..6] and [5..6][1..2]. The first
		// cell of each square, [1][5] and [5][1], goes into wormList below.
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[2][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[2][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][1]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][2]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][1]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][2]);

		wormList.Add(GamePlay.instance._BlockList[5][1]);
		wormList.Add(GamePlay.instance._BlockList[1][5]);
		// The worm sprites on those two blocks are raised to sorting orders 3–8 so they show above
		// the dark background.
		SetViewCandyBlockLayer(wormList);

		// The two cells the player is meant to act on, [2][3] and [2][4], get the background
		// cut-out.
		BlackBgHelp.instance.BlackBgBlock(mYObject1);

		// In portrait the objective panel is pulled forward to z -650. OnDisable puts it back.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempObjLocalPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempObjLocalPos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempObjLocalPos;
		}

		// HelpMatchCandyCount is set to the same two blocks given to BlackBgBlock. finish1Start2,
		// FinishThisHelp and the skip path each clear it.
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (mYObject1);

		GameObject helpDialog1 = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		// The dialog starts at zero scale, so it is not visible at its set scale until something
		// rescales it.
		helpDialog1.transform.localScale = Vector3.zero;
		Text helpText1 = helpDialog1.transform.Find ("HelpText").GetComponent<Text>();
		// LocaleText_uGUI is added before setTextWithID, which then sets the text from the given
		// ID.
		helpText1.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText1.setTextWithID ("txt_help_BigWorm_1");
		Vector3 fairyPos = helpDialog1.transform.Find ("Fairy").localPosition;
		// Only the fairy's z is changed (to -5); its x and y stay as the prefab sets them.
		helpDialog1.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog1.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog1.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		// These positions are written into the shared BlackBgHelp instance and then read back just
		// below. Orientations other than LandscapeLeft and Portrait leave the dialog's anchored
		// position unchanged.
		BlackBgHelp.instance.PortraitPosition = new Vector2(130, -450);
		BlackBgHelp.instance.LandScapePosition = new Vector2(420, -210);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition= BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Input comes back 0.5 s after setup: the hand animation starts at 0.2 s, and input is
		// enabled 0.3 s after that.
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (mYObject1, 1, 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}


	/// <summary>
	/// This is the public step from the first stage to the second. It clears the match cells and
	/// the background cut-out, then starts Start2 by name.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start2");

	}
	/// <summary>
	/// Start2 tears down the first stage's overlay, waits for input to become available, and
	/// rebuilds the same kind of overlay for the six-cell group.
	/// </summary>
	IEnumerator Start2()
	{
		BlackBgHelp.instance.StopHandAnimation ();
		// The first two worms are lowered to order 0 here. They are raised again below, once the
		// four new worms have been appended to wormList.
		ResetViewCandyBlockLayer (wormList);
		InputController.Instance.DisableInput ();
		// The background clone is destroyed first. The remaining children follow after 0.1 s.
		// Because Destroy takes effect at the end of the frame, looping over the children while
		// destroying them does not skip any.
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (0.1f);
		if (helpRoot.transform != null) {
			foreach (Transform child in helpRoot.transform) {
				Destroy (child.gameObject);
			}
		}

		// Input is disabled here, then the loop yields one frame at a time until
		// InputController.canInput turns true. Only code outside this class can set it back, so
		// this wait depends on that code.
		InputController.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);

		GameObject blackBg2 = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg2.transform.SetParent(helpRoot.transform);
		blackBg2.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg2.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg2.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1);

		blackBg2.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg2.GetComponent<RectTransform>().anchoredPosition.x, blackBg2.GetComponent<RectTransform>().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);


		// The six candies in the block of cells [6..7][5..7] replace the first stage's two candies
		// in the hint loop.
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[6][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][6]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[7][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[7][6]._Candy);
		candyList.Add(GamePlay.instance._BlockList[7][7]._Candy);
		StartCoroutine("showMatch");

		List<BlockManager> mYObject2 = new List<BlockManager>();
		mYObject2.Add(GamePlay.instance._BlockList[6][5]);
		mYObject2.Add(GamePlay.instance._BlockList[6][6]);
		mYObject2.Add(GamePlay.instance._BlockList[6][7]);
		mYObject2.Add(GamePlay.instance._BlockList[7][5]);
		mYObject2.Add(GamePlay.instance._BlockList[7][6]);
		mYObject2.Add(GamePlay.instance._BlockList[7][7]);
		// All six cells get the cut-out, and the same six are copied into HelpMatchCandyCount
		// below.
		BlackBgHelp.instance.BlackBgBlock(mYObject2);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (mYObject2);

		// These 16 calls expose four 2x2 squares: [0..1][3..4], [3..4][0..1], [3..4][6..7] and
		// [6..7][3..4]. The first cell of each square is added to wormList below.
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[0][3]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[0][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][3]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[1][4]);

		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][0]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][1]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][7]);

		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][0]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][1]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][7]);

		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][3]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[6][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][3]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[7][4]);

		wormList.Add(GamePlay.instance._BlockList[0][3]);
		wormList.Add(GamePlay.instance._BlockList[3][0]);
		wormList.Add(GamePlay.instance._BlockList[3][6]);
		wormList.Add(GamePlay.instance._BlockList[6][3]);
		// wormList now holds six blocks: [5][1], [1][5], [0][3], [3][0], [3][6] and [6][3]. All
		// six are raised again, including the two that were just reset.
		SetViewCandyBlockLayer(wormList);

		// This step uses the same dialog prefab and local position as the first, with the second
		// text ID. Here the scale is left as the prefab gives it.
		GameObject helpDialog1 = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		Text helpText1 = helpDialog1.transform.Find ("HelpText").GetComponent<Text>();
		helpText1.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText1.setTextWithID ("txt_help_BigWorm_2");
		Vector3 fairyPos = helpDialog1.transform.Find ("Fairy").localPosition;
		helpDialog1.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);
		helpDialog1.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog1.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		// The dialog positions are overwritten for this step. The tag positions keep the values
		// set in Start.
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 280);
		BlackBgHelp.instance.LandScapePosition = new Vector2(550, 200);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition= BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds (0.2f);
		// The hand animation runs over the six cells with arguments 0 and 3, compared with 1 and 3
		// in the first step. Input again comes back 0.5 s later.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (mYObject2, 0, 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// This returns the first candy tagged "4", or null when no candy has that tag or the list is
	/// empty. A null entry in the list would throw on the tag read.
	/// </summary>
	GameObject GetPowerCreatedBlock(List<GameObject> candyList)
	{
		foreach (GameObject candy in candyList)
		{
			if (candy.tag == "4")
			{
				return candy;
			}
		}
		return null;
	}

	void GenerateOKBtn()
	{
		// uGUI buttons under helpRoot's own Canvas receive clicks only when that Canvas has a
		// GraphicRaycaster, so it is added before the button is created.
		helpRoot.AddComponent<GraphicRaycaster>();
		okBtn = null;
		okBtn=Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "OKBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1, 1, 1);
		// Setting the image colour to opaque white makes the button fully visible whatever tint
		// the prefab carries.
		okBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
		// A click runs OnOKButtonPressed, then FinishThisHelp, and teardown follows 0.1 s later.
		okBtn.GetComponent<Button>().onClick.AddListener(() => { OnOKButtonPressed(); });

		// These positions are written into the shared btnSkip instance and then applied here.
		// GenerateSkipBtn writes the same fields, with portrait y -490 instead of -470.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -470, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -350, -210);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D= btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject btnTextObj = okBtn.transform.Find ("btnTxt").gameObject;
		// The button text is kept in a field, and its alpha is forced to 1 while the RGB values
		// are kept.
		helpokText = null;
		helpokText = btnTextObj.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpokText.setTextWithID ("ok");
		helpokText.color = new Color (helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);

		InputController.Instance.EnableInput();
	}
	/// <summary>
	/// This holds the OK button's label, which GenerateOKBtn assigns.
	/// </summary>
	Text helpokText=null;


	public void OnOKButtonPressed()
	{
		FinishThisHelp ();
	}

	/// <summary>
	/// Game state is restored right away (help flag off, match cells cleared, cut-out disabled, all
	/// worms lowered). The object teardown is delayed 0.1 s. Invoke calls by the exact string name,
	/// so the lowercase finishThisHelp is the target, and renaming it would break the call without
	/// a compile error.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable();
		ResetViewCandyBlockLayer (wormList);
		Invoke ("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// The skip button gets no onClick listener. A tap on it is recognised in OnTouchUpEvent, which
	/// matches the hit object's name "SkipBtn".
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject skipBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1, 1, 1);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -350, -210);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D= btnSkip.instance.LandScapeSkipBtnPosition;
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject skipTextObj = skipBtn.transform.Find ("btnTxt").gameObject;
		Text skipText = skipTextObj.GetComponent<Text>();
		skipText.gameObject.AddComponent<LocaleText_uGUI> ();
		skipText.setTextWithID ("txt_skip");
	}

	/// <summary>
	/// Taps are cast from the board camera, so only objects hit by that physics ray are recognised
	/// here. Clicks on uGUI buttons do not pass through this method.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The 2D ray is 10 units long and tests only colliders on layer 8 (mask 1<<8 = 256).
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1<<8);
		if (hit.collider != null)
		{
			// A tap on the purple button plays the tap sound and handles input only when input is
			// currently allowed.
			if (hit.transform.name.Equals("btnPurple(Clone)"))
			{
				if (InputController.canInput)
				{
					InputController.Instance.DisableInputForDelay(0.5f);
					InputController.Instance.EnableInput();
					UIAudioController.Instance.PlayButtonTapSound();

				}
			}
			// The skip tap repeats FinishThisHelp's state reset inline, then schedules the same
			// finishThisHelp teardown.
			if (hit.transform.name.Equals("SkipBtn"))
			{
				if (InputController.canInput)
				{
					UIAudioController.Instance.PlayButtonTapSound();
					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					BlackBgHelp.instance.BlackBgBlockDisable();
					GamePlay.instance.isHelpOn = false;
					ResetViewCandyBlockLayer (wormList);
					// A skip waits 0.5 s before teardown, longer than the OK path's 0.1 s, which
					// leaves time for the tap sound.
					Invoke ("finishThisHelp", 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// This is the final teardown shared by the OK and skip paths. It stops both hint coroutines by
	/// name, which works because both were started by name.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine("showMatch");
		StopCoroutine ("showMatchStop");
		// bigWormHelpCount is reset to 0, help objects on screen are disabled, the game is
		// unpaused and the orientation lock is released.
		GamePlay.instance.bigWormHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation(true);
		// Destroying helpRoot removes every object created here. Destroying this component then
		// runs OnDisable, which restores the objective panel and unsubscribes the gesture
		// handlers.
		Destroy(helpRoot);
		Destroy (transform.GetComponent<BigWormHelp> ());
	}
	/// <summary>
	/// showMatch and showMatchStop restart each other, giving a 6 s cycle: 3 s here, then 3 s in
	/// showMatchStop. The cycle ends when candyList is empty at a check or when finishThisHelp
	/// stops it.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList)
			{
				if (candy != null)
				{
				}
			}
			StartCoroutine("showMatchStop");
		}
	}
	/// <summary>
	/// After 3 s this sends "stopHint" to each candy's Animator, then hands control back to
	/// showMatch.
	/// </summary>
	IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject candy in candyList)
			{
				// Destroyed candies compare equal to null under Unity's == operator, so candies
				// removed from the board are skipped.
				if (candy != null)
				{
					candy.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}

	/// <summary>
	/// This raises parts of each worm block's sprite hierarchy so they draw above the dark
	/// background. The body is at 3, the headphones at 4, the bar image at 5, the eyes, brows and
	/// mouths at 6, the corneas and tongue at 7, and the closed and half-closed eyelids at 8, above
	/// the eye at 6. If any listed child path is missing, Find returns null and the call throws,
	/// stopping the loop.
	/// </summary>
	void SetViewCandyBlockLayer(List<BlockManager> wormList){
		foreach (BlockManager block in wormList) {
			block._Block.transform.Find ("ring/bar/img").GetComponent<SpriteRenderer> ().sortingOrder = 5;
			block._Block.transform.Find ("ring/worm/Body_B").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 3;
			block._Block.transform.Find ("ring/worm/Body_F").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 3;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone").GetComponent<SpriteRenderer> ().sortingOrder = 4;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_R").GetComponent<SpriteRenderer> ().sortingOrder = 4;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_L").GetComponent<SpriteRenderer> ().sortingOrder = 4;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Close_R").GetComponent<SpriteRenderer> ().sortingOrder = 8;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_R").GetComponent<SpriteRenderer> ().sortingOrder = 8;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_Bottom_R").GetComponent<SpriteRenderer> ().sortingOrder = 8;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Close_L").GetComponent<SpriteRenderer> ().sortingOrder = 8;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_L").GetComponent<SpriteRenderer> ().sortingOrder = 8;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_Bottom_L").GetComponent<SpriteRenderer> ().sortingOrder = 8;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Cornea_R/Cornea").GetComponent<SpriteRenderer> ().sortingOrder = 7;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Cornea_L/Cornea").GetComponent<SpriteRenderer> ().sortingOrder = 7;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/EyeBrow_R/EyeBrow_R").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/EyeBrow_L/EyeBrow_L").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Idle").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Angry").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_O").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Hit").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Sleep").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile_1").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Afraid").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Tongue").GetComponent<SpriteRenderer> ().sortingOrder = 6;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Tongue_Bone/Tongue").GetComponent<SpriteRenderer> ().sortingOrder = 7;
		}
	}
	/// <summary>
	/// This is the inverse of SetViewCandyBlockLayer over the same child paths: every listed sprite
	/// goes back to sorting order 0. It throws the same way on a missing path.
	/// </summary>
	void ResetViewCandyBlockLayer(List<BlockManager> wormList){
		foreach (BlockManager block in wormList) {
			block._Block.transform.Find ("ring/bar/img").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Body_B").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Body_F").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_R").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_L").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Close_R").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_R").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_Bottom_R").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Close_L").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_L").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_Bottom_L").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Cornea_R/Cornea").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Cornea_L/Cornea").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/EyeBrow_R/EyeBrow_R").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/EyeBrow_L/EyeBrow_L").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Idle").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Angry").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_O").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Hit").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Sleep").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile_1").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Afraid").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Tongue").GetComponent<SpriteRenderer> ().sortingOrder = 0;
			block._Block.transform.Find ("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Tongue_Bone/Tongue").GetComponent<SpriteRenderer> ().sortingOrder = 0;
		}
	}
}
