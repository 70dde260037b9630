/*
 * Runs a three-step guided overlay on top of the game board. Start builds a sorted canvas root
 * under the gameplay canvas, darkens the board, highlights nine cells, shows a localized dialog
 * with a hand animation and then enables input. finish1Start2 and finish2Start3 are called from
 * outside, each clearing the current highlight and running the next step coroutine, which empties
 * helpRoot and rebuilds the overlay. Step two highlights only the candy tagged "4" among the first
 * nine, and step three shows a final message with an OK button. The OK button, or a touch on
 * "SkipBtn", leads to finishThisHelp, which destroys helpRoot and this component. helpRoot,
 * candyList and the shared GamePlayUI and BlackBgHelp settings carry state between steps, so Start
 * must have run before either step method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class RainbowHelp : MonoBehaviour
{
	private Transform block;

	private Transform candy;

	private GameObject maskBg;

	private GameObject helpRoot;

	private Transform block1;

	private Transform block2;

	private Camera boardCam;

	private GameObject okBtn;

	private Text helpokText;

	/// <summary>
	/// Holds the nine candies during step one and only the candy picked by GetPowerCreatedBlock
	/// afterwards; the hint loop sends stopHint to each non-null entry for as long as the list is
	/// not empty.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Unity runs this as a coroutine, so input is enabled only 0.5 s after the overlay appears:
	/// 0.2 s before the hand animation starts and 0.3 s after it.
	/// </summary>
	private IEnumerator Start()
	{
		// The lock holds for all three steps and is released only in finishThisHelp.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("RainbowHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// The root gets its own Canvas with overrideSorting at order 2, so the overlay draws above
		// the rest of the gameplay canvas whatever its order among siblings.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		GameObject blackBg = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(value: true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		// Keeps the anchored x and y but forces z to 0, so the background sits on the root's
		// plane, which is itself at z -500.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		candyList.Clear();
		// The nine cells form a pyramid: row 3 column 3, row 4 columns 2 to 4, and row 5 columns 1
		// to 5. They assume a board that has these cells.
		candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][5]._Candy);
		// Started by string name because finishThisHelp stops it by name, and Unity can only stop
		// a coroutine that way if it was started by name.
		StartCoroutine("showMatch");
		// Must name the same nine cells as candyList so that the highlighted cells and the hinted
		// candies agree.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// Every finish path clears this list again before the next step or teardown.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// In portrait the objective panel's parent is pulled to z -650 so it stays in front of the
		// overlay; Start2, Start3 and OnDisable reset it to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 pos2 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos2.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos2;
		}
		GameObject helpDialog = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		// The dialog is created at zero scale, and nothing in this file sets its scale back, so
		// whether it shows depends on the StartAnimation trigger.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_Level_4_1");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find("tag").gameObject.SetActive(value: false);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		// Both orientations use (125, 200). Only LandscapeLeft and Portrait assign an anchored
		// position, so any other orientation keeps the localPosition set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125f, 200f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);
		// Started on this component, so destroying it in finishThisHelp also ends this nested
		// coroutine.
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 2, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Clears the step-one highlight right away; the rest of the teardown and rebuild runs in
	/// Start2.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start2");
	}

	private IEnumerator Start2()
	{
		// Undoes the portrait z shift and sorting override from Start before the overlay is
		// rebuilt.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 pos2 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos2.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos2;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation();
		Singleton<InputController>.Instance.DisableInput();
		// The hand is destroyed on its own, and then every remaining child of helpRoot is
		// destroyed. Destroy is deferred to the end of the frame, so the loop can go through the
		// transform while it removes children.
		if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
		{
			UnityEngine.Object.Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}
		foreach (Transform child in helpRoot.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		yield return new WaitForSeconds(0.1f);
		// Input is turned off again after the first wait, so it stays off for the full 1.1 s pause
		// even if something else enabled it during the first 0.1 s.
		Singleton<InputController>.Instance.DisableInput();
		yield return new WaitForSeconds(1f);
		GameObject blackBg = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(value: true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		// Searches the step-one candies. If none has tag "4", null is stored, and showMatchStop
		// skips it.
		GameObject candy = GetPowerCreatedBlock(candyList);
		// From here the hint loop targets only this one candy.
		candyList.Clear();
		candyList.Add(candy);
		StartCoroutine("showMatch");
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance.GetBlockFromCandy(candy));
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			Vector3 pos2 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos2.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos2;
		}
		GameObject helpDialog = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// Same dialog layout as step one, with a different text id.
		helpText.setTextWithID("txt_help_Level_4_2");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find("tag").gameObject.SetActive(value: false);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125f, 200f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);
		// The hand now runs over a single cell, passing 0 where step one passed 2.
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}

	public void finish2Start3()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("Start3");
	}

	private IEnumerator Start3()
	{
		// Restores the objective panel the same way Start2 does before this step's teardown.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 pos2 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos2.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos2;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		}
		BlackBgHelp.instance.StopHandAnimation();
		Singleton<InputController>.Instance.DisableInput();
		if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
		{
			UnityEngine.Object.Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}
		foreach (Transform child2 in helpRoot.transform)
		{
			UnityEngine.Object.Destroy(child2.gameObject);
		}
		yield return new WaitForSeconds(0.5f);
		Singleton<InputController>.Instance.DisableInput();
		// Together with the 0.5 s wait above, this loop keeps input off for about 4 s (0.5 + 35 ×
		// 0.1). DisableInput is called again on every tick.
		for (int num = 0; num < 35; num++)
		{
			Singleton<InputController>.Instance.DisableInput();
			yield return new WaitForSeconds(0.1f);
		}
		Singleton<InputController>.Instance.DisableInput();
		GameObject blackBg = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(value: true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		// Unlike the earlier steps, this background is tinted opaque white.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		// HelpMatchCandyCount is not refilled here, so it stays empty after finish2Start3 cleared
		// it.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = true;
			Vector3 pos2 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos2.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos2;
		}
		GameObject helpDialog = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		// Uses z -200 instead of the -7.6 of the earlier steps, and the "tag" child is not hidden
		// in this step.
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_Level_1_2");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		// The dialog moves down to y 0 for both orientations, from the 200 used before.
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 0f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125f, 0f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// GenerateOKBtn already enables input itself, and the call below enables it again after
		// 0.5 s.
		GenerateOKBtn();
		yield return new WaitForSeconds(0.5f);
		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Returns the first entry that is non-null and tagged "4", in list order, or null if none
	/// matches. Destroyed candies compare equal to null under Unity's rules and are skipped.
	/// </summary>
	private GameObject GetPowerCreatedBlock(List<GameObject> candyList)
	{
		foreach (GameObject item in candyList)
		{
			if (item != null && item.tag == "4")
			{
				return item;
			}
		}
		return null;
	}

	private void GenerateOKBtn()
	{
		// uGUI Buttons on a Canvas receive clicks only through a GraphicRaycaster, so the OK
		// button becomes clickable only once this is added.
		helpRoot.AddComponent<GraphicRaycaster>();
		okBtn = null;
		okBtn = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "OKBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1f, 1f, 1f);
		okBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		// A click goes to OnOKButtonPressed and then to FinishThisHelp.
		okBtn.GetComponent<Button>().onClick.AddListener(delegate
		{
			OnOKButtonPressed();
		});
		// Overwrites the shared btnSkip positions with the same value for both orientations before
		// they are read below.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(-50f, -160f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(-50f, -160f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject textObj = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
		helpokText = textObj.GetComponent<Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID("ok");
		// Keeps the prefab's text RGB but forces full opacity.
		helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1f);
		Singleton<InputController>.Instance.EnableInput();
	}

	public void OnOKButtonPressed()
	{
		FinishThisHelp();
	}

	/// <summary>
	/// Marks help as off at once; the teardown follows 0.1 s later. Invoke matches names
	/// case-sensitively, so it calls the lowercase finishThisHelp.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Subscribes the touch and mouse-button-up handlers while enabled; OnDisable removes them.
	/// </summary>
	private void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// Unity calls OnDisable when the component is destroyed, so finishThisHelp's Destroy also
	/// detaches the gesture handlers and restores the objective panel here.
	/// </summary>
	private void OnDisable()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 pos2 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			pos2.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos2;
		}
		// Runs in every orientation, while the z reset above runs only in portrait.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Builds a button named "SkipBtn", the name that OnTouchUpEvent matches to end the help. It
	/// uses its own positions and a localized skip label.
	/// </summary>
	private void GenerateSkipBtn()
	{
		GameObject skipBtn = UnityEngine.Object.Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1f, 1f, 1f);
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
		GameObject textObj = skipBtn.transform.Find("btnTxt").gameObject;
		Text skipText = textObj.GetComponent<Text>();
		skipText.gameObject.AddComponent<LocaleText_uGUI>();
		skipText.setTextWithID("txt_skip");
	}

	/// <summary>
	/// Casts a 2D ray from the board camera through the released screen point, up to distance 10
	/// and against layer mask 256, and then acts on the name of the collider hit.
	/// </summary>
	private void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		// Touches that hit no collider are ignored.
		if (!(hit.collider != null))
		{
			return;
		}
		// Both name checks also need InputController.canInput, so touches made while input is
		// disabled do nothing.
		if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<InputController>.Instance.EnableInput();
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
		}
		if (hit.transform.name.Equals("SkipBtn") && InputController.canInput)
		{
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			GamePlayUI.instance.HelpMatchCandyCount.Clear();
			BlackBgHelp.instance.BlackBgBlockDisable();
			Invoke("finishThisHelp", 0.5f);
		}
	}

	/// <summary>
	/// Stops both hint coroutines by name, resets RainbowHelpCount to 0, unpauses the game and
	/// unlocks orientation. It then destroys helpRoot with all overlay children, and then this
	/// component.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
		GamePlay.instance.RainbowHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		UnityEngine.Object.Destroy(helpRoot);
		UnityEngine.Object.Destroy(base.transform.GetComponent<RainbowHelp>());
	}

	/// <summary>
	/// showMatch and showMatchStop alternate, each waiting 3 s, so stopHint fires every 6 s (at 6
	/// s, 12 s and so on after a start). The loop ends when candyList is empty at a check or when
	/// it is stopped by name.
	/// </summary>
	private IEnumerator showMatch()
	{
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0)
		{
			StartCoroutine("showMatchStop");
		}
	}

	private IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3f);
		if (candyList.Count > 0)
		{
			foreach (GameObject item in candyList)
			{
				if (item != null)
				{
					// Each non-null candy must have an Animator.
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}
}
