/*
 * Runs a two-stage, orientation-aware tutorial overlay over the game board. Start builds a UI root
 * under the gameplay canvas and passes eight listed cells to BlackBgHelp.BlackBgBlock. It also
 * raises the sorting order of six candies' worm parts, shows a localized dialog and a hand
 * animation, then enables input. An outside call to finish1Start2 tears that down and runs Start2,
 * which rebuilds the overlay with the first two highlighted cells moved from [..][3] to [..][5]
 * and starts a 3-second showMatch/showMatchStop cycle. FinishThisHelp, or a tap on an object named
 * SkipBtn, schedules finishThisHelp by name; that stops the cycle, restores game state and
 * destroys the root and this component, and OnDisable then undoes the layer and objective-panel
 * changes and drops the touch handlers.
 */
using System.Collections;
using System.Collections.Generic;
using Anima2D;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class TinGeneratorHelp : MonoBehaviour
{
	private Transform block;

	private Transform candy;

	private GameObject maskBg;

	/// <summary>
	/// Root of every object this help creates; finishThisHelp destroys it, which removes the
	/// dialog, dark background and any skip button in one call.
	/// </summary>
	private GameObject helpRoot;

	private Transform block1;

	private Transform block2;

	/// <summary>
	/// Camera used to turn touch positions into rays in OnTouchUpEvent; it is set at the top of
	/// Start, after OnEnable has already subscribed the touch handler.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Candies of the two cells that differ between the stages; refilled at each stage and checked
	/// by showMatch/showMatchStop, whose cycle continues only while the list is non-empty.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Candies of cells [3][4] to [8][4]; filled once in Start and never cleared, so Start2 and
	/// OnDisable change layers on the same six objects.
	/// </summary>
	private List<GameObject> candyListForWorm = new List<GameObject>();

	/// <summary>
	/// Builds stage one without waiting, then waits 0.2 s before starting the hand animation and a
	/// further 0.3 s before enabling input, so taps are only accepted after the dialog and hand
	/// have begun.
	/// </summary>
	private IEnumerator Start()
	{
		// Orientation stays locked for the whole help; finishThisHelp is where it is unlocked.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("TinGeneratorHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		// Local z of -500, plus the overriding Canvas below with sorting order 2, lets this
		// subtree sort on its own rather than with the parent canvas.
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		// The dark background is parented under helpRoot so destroying the root also removes it.
		GameObject blackBg = Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		// Colour channels are 32/255, 8/255 and 37/255 with full alpha; Start2 gives its copy the
		// same colour.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		// Keeps the background's anchored x and y and only forces its z to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		candyList.Clear();
		// The two candies at [2][3] and [3][3], which are also the first two of the eight
		// highlighted cells.
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
		// Cells passed to BlackBgBlock: [2][3], [3][3] and [3][4] through [8][4]; the same list
		// later fills HelpMatchCandyCount and drives the hand animation.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[8][4]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// These six candies belong to the last six entries of blockViewlist; each must contain the
		// tin_machine/worm hierarchy that SetViewCandyBlockLayer walks.
		candyListForWorm.Add(GamePlay.instance._BlockList[3][4]._Candy);
		candyListForWorm.Add(GamePlay.instance._BlockList[4][4]._Candy);
		candyListForWorm.Add(GamePlay.instance._BlockList[5][4]._Candy);
		candyListForWorm.Add(GamePlay.instance._BlockList[6][4]._Candy);
		candyListForWorm.Add(GamePlay.instance._BlockList[7][4]._Candy);
		candyListForWorm.Add(GamePlay.instance._BlockList[8][4]._Candy);
		SetViewCandyBlockLayer(candyListForWorm);
		// In portrait the objective panel's parent is pulled to z -650; Start2 and OnDisable put
		// it back to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		// Cleared before filling so only this stage's eight cells are listed; finish1Start2,
		// FinishThisHelp and the skip tap clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		GameObject helpDialog = Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		// The dialog starts at zero scale and is then given the StartAnimation trigger.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		// LocaleText_uGUI is added before setTextWithID is called; the skip button text uses the
		// same order.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtFruitTin_help");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		// The tag child is hidden in stage one only; Start2 leaves it as the prefab has it.
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 290f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(150f, 280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
		// Only LandscapeLeft and Portrait get an anchored position; any other orientation keeps
		// the localPosition set above, (-120, -380, -7.6).
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 9));
		yield return new WaitForSeconds(0.3f);
		// Input is enabled last, after both waits; Start2 ends the same way.
		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Public step from stage one to stage two: clears the counted cells and the background's
	/// blocking before Start2 rebuilds them.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Started by name, so only StopCoroutine with the same string could end it.
		StartCoroutine("Start2");
	}

	/// <summary>
	/// Tears down stage one over about 1.1 s with input disabled, then rebuilds the overlay with
	/// the first two highlighted cells at [2][5] and [3][5] instead of [2][3] and [3][3].
	/// </summary>
	private IEnumerator Start2()
	{
		// Sets the six worms back to order 0 while the old overlay is removed; they are raised
		// again further down.
		ResetViewCandyBlockLayer(candyListForWorm);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 objectivePos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objectivePos.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objectivePos;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation();
		Singleton<InputController>.Instance.DisableInput();
		// Matches by the name Unity gives an instantiated copy, the prefab name plus (Clone).
		if (helpRoot.transform != null && helpRoot.transform.Find("BlackBgHelp(Clone)") != null)
		{
			Object.Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds(0.1f);
		// Destroy is deferred to the end of the frame, so removing children while iterating the
		// transform does not disturb the loop.
		foreach (Transform item in helpRoot.transform)
		{
			Object.Destroy(item.gameObject);
		}
		// Input is disabled again on both sides of the 1 s pause, keeping it off until the closing
		// EnableInput.
		Singleton<InputController>.Instance.DisableInput();
		yield return new WaitForSeconds(1f);
		Singleton<InputController>.Instance.DisableInput();
		GameObject blackBg = Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		// candyList is refilled before showMatch starts, so its first check after 3 s sees the two
		// new candies.
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);
		// Started by name so finishThisHelp can stop it with StopCoroutine(string), which only
		// stops coroutines started by name.
		StartCoroutine("showMatch");
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[8][4]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// Reuses the worm list from Start; the six [..][4] cells are the same in both stages.
		SetViewCandyBlockLayer(candyListForWorm);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// In portrait the objective parent's Canvas override is turned back on along with z -650,
		// reversing what the top of Start2 set.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			Vector3 objectivePos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objectivePos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objectivePos;
		}
		GameObject helpDialog = Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		// Dialog z is -200 here against -7.6 in stage one.
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtFruitTin_help");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 290f);
		// Landscape position changes to (-140, 230) for stage two; the portrait one stays (125,
		// 290).
		BlackBgHelp.instance.LandScapePosition = new Vector2(-140f, 230f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);
		// Same hand animation as stage one but with 0 instead of 1 as the second argument.
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 9));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Ends the help after 0.1 s: isHelpOn is cleared at once, and the teardown runs in
	/// finishThisHelp through Invoke.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Invoke finds the method by exact, case-sensitive name, so this targets the lowercase
		// finishThisHelp, not this method; renaming it means updating both Invoke strings.
		Invoke("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Both the touch-up and onMouse1UpE events go to one handler, so either kind of release is
	/// hit-tested the same way.
	/// </summary>
	private void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// Also runs when finishThisHelp destroys this component, so the worm layers and objective
	/// panel are restored on that exit; the handlers are removed here to match OnEnable.
	/// </summary>
	private void OnDisable()
	{
		ResetViewCandyBlockLayer(candyListForWorm);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		// Unlike the z reset, the Canvas override is cleared in every orientation.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Builds a localized skip button under helpRoot; its name SkipBtn is what OnTouchUpEvent
	/// compares against.
	/// </summary>
	private void GenerateSkipBtn()
	{
		GameObject skipBtn = Object.Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1f, 1f, 1f);
		// Positions are stored on the btnSkip singleton and then applied, using the same
		// LandscapeLeft/Portrait split as the dialogs.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject btnTxtObject = skipBtn.transform.Find("btnTxt").gameObject;
		Text text = btnTxtObject.GetComponent<Text>();
		text.gameObject.AddComponent<LocaleText_uGUI>();
		text.setTextWithID("txt_skip");
	}

	private void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Layer mask 256 is 1 << 8, so only colliders on layer 8 within 10 units along the ray are
		// hit.
		RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		if (hit2D.collider != null)
		{
			// Both checks require InputController.canInput, so taps during the disabled stretches
			// of Start and Start2 are ignored.
			if (hit2D.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<InputController>.Instance.EnableInput();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			}
			// Skip clears the same state as FinishThisHelp but waits 0.5 s and leaves isHelpOn
			// unchanged.
			if (hit2D.transform.name.Equals("SkipBtn") && InputController.canInput)
			{
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke("finishThisHelp", 0.5f);
			}
		}
	}

	/// <summary>
	/// Final teardown, reached through Invoke by name from FinishThisHelp and the skip tap.
	/// </summary>
	public void finishThisHelp()
	{
		// Both halves of the 3 s cycle are stopped, since either may be the one currently waiting.
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
		GamePlay.instance.TinGeneratorHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Object.Destroy(helpRoot);
		// Destroying the component rather than its GameObject triggers OnDisable for the remaining
		// cleanup.
		Object.Destroy(base.transform.GetComponent<TinGeneratorHelp>());
	}

	/// <summary>
	/// Waits 3 s and, if candyList is not empty, starts showMatchStop, which waits 3 s and starts
	/// this again; the pair alternates every 3 s until stopped by name or candyList is found empty.
	/// </summary>
	private IEnumerator showMatch()
	{
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0)
		{
			foreach (GameObject candy in candyList)
			{
				if (candy != null)
				{
				}
			}
			StartCoroutine("showMatchStop");
		}
	}

	private IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0)
		{
			foreach (GameObject candy in candyList)
			{
				if (candy != null)
				{
				}
			}
			StartCoroutine("showMatch");
		}
	}

	/// <summary>
	/// Walks a fixed set of child paths under each candy and sets sorting orders: shadow 6, body
	/// meshes 3, mouth parts and base eye sprites 6, corneas 7, and the Eye_1, Close and Half_Close
	/// overlays 8. For example, Cornea at 7 draws above Eye_R at 6 and below Eye_Close_R at 8.
	/// Every path must exist: Find returns null for a missing one and the next GetComponent call
	/// then throws.
	/// </summary>
	private void SetViewCandyBlockLayer(List<GameObject> wormList)
	{
		Transform obj = null;
		foreach (GameObject worm in wormList)
		{
			obj = worm.transform.Find("tin_machine/worm/Bones/Shadow");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Body_B");
			// Body parts are Anima2D SpriteMeshInstance components rather than SpriteRenderers and
			// get the lowest order, 3, under the face parts.
			obj.GetComponent<SpriteMeshInstance>().sortingOrder = 3;
			obj = worm.transform.Find("tin_machine/worm/Body_F");
			obj.GetComponent<SpriteMeshInstance>().sortingOrder = 3;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_1_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Close_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_B_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/EB_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Cornea_R/Cornea");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 7;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_1_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Close_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_B_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 8;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/EB_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Cornea_L/Cornea");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 7;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Angry");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Hit");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_O");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile_2");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Afraid");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Sleep");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Tongue");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Angry_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Teeth_Smile");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Tongue_Bone/Tongue");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 6;
		}
	}

	/// <summary>
	/// Puts every part changed by SetViewCandyBlockLayer back to sorting order 0; the two path
	/// lists must stay identical so that no part is left raised.
	/// </summary>
	private void ResetViewCandyBlockLayer(List<GameObject> wormList)
	{
		Transform obj = null;
		foreach (GameObject worm in wormList)
		{
			obj = worm.transform.Find("tin_machine/worm/Bones/Shadow");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Body_B");
			obj.GetComponent<SpriteMeshInstance>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Body_F");
			obj.GetComponent<SpriteMeshInstance>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_1_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Close_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_B_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/EB_R");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Cornea_R/Cornea");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_1_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Close_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_B_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/EB_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Cornea_L/Cornea");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Angry");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Hit");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_O");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile_2");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Afraid");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Sleep");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Tongue");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Angry_L");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Teeth_Smile");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
			obj = worm.transform.Find("tin_machine/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Tongue_Bone/Tongue");
			obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
	}
}
