/*
 * Runs a three-step tutorial overlay over the game board that demonstrates a match and the special
 * candy it leaves behind. Start builds its own sorted canvas under the gameplay UI canvas, dims
 * the board except five fixed cells, shows a localized dialog, loops two rocket highlights and a
 * hand animation, then enables input. The public methods finish1Start2 and finish2Start3 tear the
 * current step down and run Start2, which highlights the surviving candy, and Start3, which shows
 * a final dialog with an OK button. The OK button, FinishThisHelp or a SkipBtn tap lead to
 * finishThisHelp, which stops every loop, restores pause and orientation state and destroys the
 * overlay and this component. helpRoot, candyList and the Rocket fields are shared by these
 * coroutines, so Start must have run before any later step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LannoLin.Controllers;

public class StripeHelp : MonoBehaviour {
	private Transform block;
	private Transform candy;

	private GameObject maskBg;
	private GameObject helpRoot;

	private Transform Rocket;
	private Transform Rocket1;
	private Transform block1;
	private Transform block2;
	private Camera boardCam;
	/// <summary>
	/// The OK button built by GenerateOKBtn in the third step; its click ends the help.
	/// </summary>
	private GameObject okBtn;
	private Text helpokText;

	/// <summary>
	/// Candies whose hint animation showMatchStop resets: the five step-one cells at first, then
	/// only the single candy chosen in Start2.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine. Orientation is locked here and unlocked only
	/// in finishThisHelp.
	/// </summary>
	IEnumerator Start(){
		OrientationDetector.Instance.LockOrientation(true);

		boardCam = GameProcess.instance.boardCam;
		// Every object a step builds is parented under helpRoot. Destroying its children clears
		// one step, and destroying helpRoot ends the help.
		helpRoot=new GameObject ("StripeHelp");
		helpRoot.AddComponent<RectTransform> ();

		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.gameObject.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// A separate Canvas with overrideSorting lets sortingOrder 2 place the overlay regardless
		// of where helpRoot sits under its parent.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;


		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled=true;
		// The dimming sprite is forced visible and given an opaque dark colour.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f,8f/255f,37f/255f,1.0f);
		// Only z of the anchored position is reset to 0; x and y are kept.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);

		candyList.Clear ();
		// Cells [3][3] through [6][3] plus [6][4] form the demonstrated match. Their candies feed
		// the hint loop, and their BlockManagers below feed the cutout and hand animation.
		candyList.Add (GamePlay.instance._BlockList [3] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [6] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [6] [4]._Candy);
		// Started by name so StopCoroutine("showMatch") in finishThisHelp can stop it.
		StartCoroutine("showMatch");
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [4]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		// Each rocket hint tracks its own highlight, replacing it on every pass. StopRocketHint
		// despawns both.
		StartCoroutine ("RocketHint", blockViewlist [1]);
		// Cell [3][3] gets a highlight rotated 90°, and cell [4][3] one rotated 180° by
		// RocketHint. Both are started by name so StopRocketHint can stop them.
		StartCoroutine ("RocketHint1", blockViewlist [0]);

		// Holds the same five cells. Every teardown path clears it before the next step fills it
		// again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

		// In portrait, the objective panel's parent is pulled to z -650 so it shows in front of
		// the dimming. Each teardown and OnDisable put it back at z 0.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);

		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		// The dialog is created at zero scale before its Animator is triggered below.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		((Component)helpText).gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_Level_2_1");

		GameObject HStripe = Instantiate (GamePlayUI.instance.HelpStripe);
		HStripe.transform.SetParent (helpRoot.transform);
		HStripe.transform.localScale = Vector3.one;
		// Only in landscape is the stripe illustration offset by (45, 55); every other orientation
		// uses the origin.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
			HStripe.transform.localPosition = new Vector3(45,55,0);
		else
			HStripe.transform.localPosition = new Vector3 (0, 0, 0);


		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);

		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		// These positions are written to the shared BlackBgHelp instance, and the branch below
		// copies the one for the current orientation. Orientations other than Landscape or
		// Portrait leave the dialog where it is.
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125, 200);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);

		if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Landscape)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.LandScapePosition;
		else if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.PortraitPosition;
		// Input stays off for 0.5 s in all, 0.2 s before the hand animation and 0.3 s after it, so
		// no tap lands while the step is still being built.
		yield return new WaitForSeconds (0.2f);
		StartCoroutine( BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Each pass waits 2 s, then restarts itself by name, so it repeats until
	/// StopCoroutine("RocketHint").
	/// </summary>
	IEnumerator RocketHint(BlockManager b){
		if (Rocket != null) ParticleSpawner.ParticlePool.Despawn(Rocket);
		Rocket = ParticleSpawner.ParticlePool.Spawn ("candy_rocket_highlight");
		Rocket.GetComponent<SpriteRenderer> ().sortingOrder = 3;
		// The highlight sits 0.035 units below the candy at z -1.
		Rocket.transform.position = new Vector3 (b._Candy.transform.position.x, b._Candy.transform.position.y - 0.035f, -1f);
		// Scaled slightly past the candy's world scale. For example, a lossyScale of 0.8 gives 0.8
		// × 1.0625 = 0.85.
		Rocket.transform.localScale = b._Candy.transform.lossyScale * 1.0625f;
		Rocket.transform.localEulerAngles = new Vector3 (0, 0, 180f);
		Rocket.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		StartCoroutine ("RocketHint", b);
	}

	/// <summary>
	/// Same loop as RocketHint, but rotated 90° and stored in Rocket1.
	/// </summary>
	IEnumerator RocketHint1(BlockManager b){
		if (Rocket1 != null) ParticleSpawner.ParticlePool.Despawn(Rocket1);
		Rocket1 = ParticleSpawner.ParticlePool.Spawn ("candy_rocket_highlight");
		Rocket1.GetComponent<SpriteRenderer> ().sortingOrder = 3;
		Rocket1.transform.position = new Vector3 (b._Candy.transform.position.x, b._Candy.transform.position.y - 0.035f, -1f);
		Rocket1.transform.localScale = b._Candy.transform.lossyScale * 1.0625f;
		Rocket1.gameObject.SetActive (true);
		Rocket1.transform.localEulerAngles = new Vector3 (0, 0, 90f);
		yield return new WaitForSeconds (2f);
		StartCoroutine ("RocketHint1", b);
	}

	public void StopRocketHint(){
		if (Rocket != null) ParticleSpawner.ParticlePool.Despawn(Rocket);
		// The field is nulled after despawn so that no later call hands the same pooled object
		// back twice.
		Rocket = null;
		if (Rocket1 != null) ParticleSpawner.ParticlePool.Despawn(Rocket1);
		Rocket1 = null;
		// Stopping by name ends every coroutine of that name that was started by string on this
		// behaviour.
		StopCoroutine("RocketHint");
		StopCoroutine("RocketHint1");

	}

	/// <summary>
	/// Clears the step-one cells and the cutout before Start2 rebuilds them.
	/// </summary>
	public void finish1Start2(){
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start2");
	}



	/// <summary>
	/// Undoes step one: the objective panel goes back to z 0 with sorting off, the hand stops,
	/// input is disabled and the overlay children are destroyed. Destroy takes effect at the end of
	/// the frame.
	/// </summary>
	IEnumerator Start2(){
		Vector3 pos = new Vector3 ();
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput ();

		if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null) {
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}

		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		// Waits 1.3 s in total, disabling input again after 0.5 s, before building step two.
		yield return new WaitForSeconds (0.5f);
		InputController.Instance.DisableInput ();
		yield return new WaitForSeconds (0.8f);

		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled=true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f,8f/255f,37f/255f,1.0f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);
		// Scans the step-one candies for the first live one tagged "1" or "2". The list is then
		// narrowed to it, so the hint loops target only that candy.
		GameObject candy = GetPowerCreatedBlock (candyList);

		candyList.Clear ();
		candyList.Add (candy);

		// Starts the hint loop by name again, now over the narrowed candyList.
		StartCoroutine("showMatch");
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance.GetBlockFromCandy (candy));

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// Portrait again brings the objective panel forward with its own sorting, mirroring the
		// reset at the top of this step.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);

		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -7.6f);
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		((Component)helpText).gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_Level_2_2");


		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);

		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125, 200);
		if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Landscape)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.LandScapePosition;
		else if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.PortraitPosition;
		yield return new WaitForSeconds (0.2f);
		// Same hand animation as step one but called with 0 instead of 1 as its second argument,
		// over the single cell.
		StartCoroutine( BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}
	/// <summary>
	/// Clears step two's cells and cutout before Start3 rebuilds the overlay.
	/// </summary>
	public void finish2Start3(){
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start3");
	}




	/// <summary>
	/// Same teardown as Start2, followed by 1.5 s of waiting during which input is disabled twice
	/// more.
	/// </summary>
	IEnumerator Start3(){
		Vector3 pos = new Vector3 ();
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput ();

		if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null) {
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}

		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		yield return new WaitForSeconds (0.5f);
		InputController.Instance.DisableInput ();

		yield return new WaitForSeconds (1f);
		InputController.Instance.DisableInput ();

		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled=true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f,8f/255f,37f/255f,1.0f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		// An empty list is passed, so no cell is named for the cutout in this step.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = true;
			pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}


		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);

		helpDialog.transform.SetParent (helpRoot.transform);
		// This dialog uses z -200 instead of -7.6, keeps its tag visible and sits at y 0 rather
		// than 200.
		helpDialog.transform.localPosition = new Vector3 (-120, -380, -200f);
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		((Component)helpText).gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_Level_1_2");



		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find ("Fairy").localPosition = new Vector3 (fairyPos.x, fairyPos.y, -5f);

		helpDialog.GetComponent<Animator> ().SetTrigger ("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 0);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125, 0);
		if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Landscape)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.LandScapePosition;
		else if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.PortraitPosition;
		// Unlike the earlier steps, this one ends with a button instead of a hand animation.
		GenerateOKBtn ();

		yield return new WaitForSeconds (0.5f);

		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Starts the coroutine by name, matching how the other steps are launched.
	/// </summary>
	public void PopupStripeHelp(){
		StartCoroutine ("PopupStripeHelpCoroutine");
	}

	/// <summary>
	/// Tears down the current step exactly as Start2 does, but after 1 s it spawns a separate
	/// "StripeHelp" UI screen through StackManager instead of building another step.
	/// </summary>
	IEnumerator PopupStripeHelpCoroutine(){
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation ();
		InputController.Instance.DisableInput ();

		if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null) {
			Destroy (helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}

		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		yield return new WaitForSeconds (1f);
		InputController.Instance.DisableInputForDelay (0.5f);
		StackManager.Instance.SpawnUIScreen ("StripeHelp", false, true);
	}

	/// <summary>
	/// Returns the first candy whose tag is "1" or "2", or null. A destroyed (null) entry is
	/// skipped.
	/// </summary>
	private GameObject GetPowerCreatedBlock (List<GameObject> candyList) {
		foreach(GameObject size in candyList) {
			// List order decides. If the second and fourth entries both qualify, the second is
			// returned.
			if (size != null && (size.tag == "1" || size.tag =="2")) {
				return size;
			}
		}
		return null;
	}

	/// <summary>
	/// isHelpOn is cleared right away, while the overlay teardown is deferred 0.1 s through Invoke
	/// on the lower-case finishThisHelp. The two method names differ only by case.
	/// </summary>
	public void FinishThisHelp (){
		GamePlay.instance.isHelpOn = false;

		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Touch-up and mouse-up events share one handler. OnDisable removes both subscriptions, so the
	/// pair must stay matched.
	/// </summary>
	void OnEnable ()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Also runs when finishThisHelp destroys this component. Here overrideSorting is cleared in
	/// every orientation, while z is reset only in portrait.
	/// </summary>
	void OnDisable()
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	private void GenerateOKBtn(){
		// A GraphicRaycaster lets the uGUI Button under helpRoot's Canvas receive clicks.
		helpRoot.AddComponent<GraphicRaycaster>();
		okBtn=null;
		// The skip-button prefab is reused and renamed "OKBtn". Its click is wired to
		// OnOKButtonPressed.
		okBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "OKBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1, 1, 1);
		okBtn.GetComponent<Image> ().color = new Color (1, 1, 1, 1f);
		okBtn.GetComponent<Button> ().onClick.AddListener (delegate {
			OnOKButtonPressed();
		});

		// The same position is written for both orientations into the shared btnSkip instance
		// fields.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (-50f, -160, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (-50f, -160, -210f);
		if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Landscape)
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D=btnSkip.instance.LandScapeSkipBtnPosition;
		else if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Portrait)
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D=btnSkip.instance.PortraitSkipBtnPosition;
		GameObject gmOKText = okBtn.transform.Find ("btnTxt").gameObject;
		helpokText = null;
		helpokText = gmOKText.GetComponent<Text> ();
		((Component)helpokText).gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpokText, "ok");
		// Forces the label fully opaque while keeping its RGB values.
		helpokText.color = new Color (helpokText.color.r, helpokText.color.g, helpokText.color.b, 1f);
	}

	public void OnOKButtonPressed(){
		FinishThisHelp ();
	}

	void OnTouchUpEvent (Vector2 pos)
	{
		// Casts from the board camera through the touch point, 10 units long, against layer 8 only
		// (mask 1 << 8 = 256).
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << 8);

		if (hit.collider != null) {
			// For btnPurple, input is disabled for a delay and immediately re-enabled, and only
			// the tap sound plays.
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput) {
				InputController.Instance.DisableInputForDelay (0.5f);
				InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound();
			}
			// A SkipBtn tap schedules finishThisHelp after 0.5 s. Unlike FinishThisHelp, it does
			// not clear GamePlay.instance.isHelpOn.
			if(hit.transform.name.Equals("SkipBtn") && InputController.canInput )
			{
				UIAudioController.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp",0.5f);
			}
		}
	}

	/// <summary>
	/// The final teardown: hint and match loops are stopped by name, StripeHelpCount is reset to 0
	/// and the game is unpaused. Destroying helpRoot removes every object any step built, and
	/// destroying this component runs OnDisable.
	/// </summary>
	public void finishThisHelp(){		
		StopRocketHint();
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
		GamePlay.instance.StripeHelpCount = 0;

		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation(true);
		Destroy (helpRoot);
		Destroy (this.transform.GetComponent<StripeHelp>());
	}

	/// <summary>
	/// Waits 3 s, then hands off to showMatchStop while candyList is non-empty. One full cycle of
	/// the pair takes 6 s.
	/// </summary>
	IEnumerator showMatch(){
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject size in candyList) {
				if (size != null) {
				}
			}
			StartCoroutine ("showMatchStop");
		}
	}

	/// <summary>
	/// After 3 s, each live candy's Animator gets "stopHint" and showMatch is restarted. The loop
	/// ends at the first check that finds candyList empty.
	/// </summary>
	IEnumerator showMatchStop(){
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (GameObject size in candyList) {
				if (size != null) {
					size.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
