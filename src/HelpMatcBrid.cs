/*
 * Runs a three-step match tutorial over the game board. Start builds a sorted overlay root under
 * the gameplay canvas, dims the board, and shows a localized help dialog and a hand animation over
 * a chosen set of cells. finish1Start2 and finish2Start3 are called from outside to tear down the
 * current step's children and rebuild the overlay for the next set of cells. Throughout, a pair of
 * coroutines repeatedly sends "stopHint" to the candies in the shared candyList. FinishThisHelp,
 * or a tap on the skip button, ends the tutorial by destroying the overlay root and this
 * component.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpMatcBrid : MonoBehaviour
{
	/// <summary>
	/// Scratch reference, only used in Start2 to reach each cell's block while its collider is
	/// switched off.
	/// </summary>
	private Transform block;

	private Transform candy;

	private GameObject maskBg;

	private GameObject helpRoot;

	private Transform block1;

	private Transform block2;

	private Camera boardCam;

	/// <summary>
	/// Gate for the skip button: OnTouchUpEvent ignores SkipBtn taps until SetSkipBtnTap sets this.
	/// </summary>
	private bool SkipBtnTap;

	/// <summary>
	/// Candies for the current step, replaced by each step and read by showMatchStop when it fires,
	/// so a running hint loop moves to the new step's candies.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Skip button instance from GenerateSkipBtn, parented under helpRoot so it is destroyed with
	/// the overlay.
	/// </summary>
	private GameObject okBtn;

	private Text helpokText;

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the waits at the end delay only the hand
	/// animation and input, not the rest of the frame.
	/// </summary>
	private IEnumerator Start()
	{
		this.boardCam = GameProcess.instance.boardCam;
		// helpRoot holds every overlay object of the current step; Start2, Start3 and
		// finishThisHelp destroy its children or the root itself.
		this.helpRoot = new GameObject("HelpMatcBrid");
		this.helpRoot.AddComponent<RectTransform>();
		this.helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		this.helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		this.helpRoot.transform.localScale = Vector3.one;
		this.helpRoot.AddComponent<PowerHide>();
		// A nested Canvas with overrideSorting uses its own sortingOrder of 2 instead of the
		// parent canvas order, so the overlay draws as its own layer.
		this.helpRoot.AddComponent<Canvas>();
		this.helpRoot.GetComponent<Canvas>().overrideSorting = true;
		this.helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		GameObject blackBg = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(this.helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		// Overrides the z that was zeroed on anchoredPosition3D just above, leaving the background
		// at z -6 while keeping x and y.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		this.candyList.Clear();
		// Step one uses cells [3][3], [4][3] and [5][3], which share the second index.
		this.candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
		this.candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		this.candyList.Add(GamePlay.instance._BlockList[5][3]._Candy);
		// Started by string so that StopCoroutine("showMatch") in finishThisHelp can stop it;
		// Unity stops by name only for coroutines started by name.
		base.StartCoroutine("showMatch");
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// Pushes the objective panel to z -650 in portrait only; OnDisable sets it back to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		// HelpMatchCandyCount mirrors the highlighted cells and is cleared at every step change
		// and on finish.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// The same 3x3 block of cells, [3..5][4..6], is passed to ViewCandyBlock in all three
		// steps.
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][6]);
		GameObject helpDialog = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(this.helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		// The dialog starts at zero scale and is positioned before its StartAnimation trigger is
		// set.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "helpCB3");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 350f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125f, 230f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
		// Orientations other than LandscapeLeft and Portrait keep the localPosition set above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Input opens 0.5 s after setup: 0.2 s before the hand animation starts, then 0.3 s more.
		yield return new WaitForSeconds(0.2f);
		// Run on this component, so the hand animation coroutine stops when this component is
		// destroyed.
		base.StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
		yield break;
	}

	/// <summary>
	/// Advances to step two; clears the tracked cells and the board highlight at once, before the
	/// delayed teardown in Start2.
	/// </summary>
	public void finish1Start2()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		base.StartCoroutine("Start2");
	}

	/// <summary>
	/// Tears down step one, waits, then rebuilds the overlay for step two with five cells and
	/// dialog text "helpCB4".
	/// </summary>
	private IEnumerator Start2()
	{
		BlackBgHelp.instance.StopHandAnimation();
		Singleton<InputController>.Instance.DisableInput();
		if (this.helpRoot.transform != null)
		{
			// Removes the dim background first; the rest of helpRoot's children go after the 0.5 s
			// wait.
			if (this.helpRoot.transform.Find("BlackBgHelp(Clone)"))
			{
				UnityEngine.Object.Destroy(this.helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
			}
		}
		yield return new WaitForSeconds(0.5f);
		// Object.Destroy is deferred to the end of the frame, so children can be destroyed while
		// enumerating the Transform without changing the collection mid-loop.
		IEnumerator enumerator = this.helpRoot.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)enumerator.Current;
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		// Input is disabled before and after the wait, so any re-enable during the 0.5 s is undone
		// before the rebuild.
		Singleton<InputController>.Instance.DisableInput();
		yield return new WaitForSeconds(0.5f);
		Singleton<InputController>.Instance.DisableInput();
		GameObject blackBg = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(this.helpRoot.transform);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		this.candyList.Clear();
		this.candyList.Add(GamePlay.instance._BlockList[4][0]._Candy);
		this.candyList.Add(GamePlay.instance._BlockList[4][1]._Candy);
		this.candyList.Add(GamePlay.instance._BlockList[4][2]._Candy);
		this.candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		this.candyList.Add(GamePlay.instance._BlockList[5][0]._Candy);
		base.StartCoroutine("showMatch");
		blockViewlist.Add(GamePlay.instance._BlockList[4][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][0]);
		// Colliders are switched off for [4][0], [4][1], [4][2] and [5][0]; [4][3] keeps its
		// collider.
		this.block = GamePlay.instance._BlockList[4][0]._Block;
		this.block.GetComponent<BoxCollider2D>().enabled = false;
		this.block = GamePlay.instance._BlockList[4][1]._Block;
		this.block.GetComponent<BoxCollider2D>().enabled = false;
		this.block = GamePlay.instance._BlockList[4][2]._Block;
		this.block.GetComponent<BoxCollider2D>().enabled = false;
		this.block = GamePlay.instance._BlockList[5][0]._Block;
		this.block.GetComponent<BoxCollider2D>().enabled = false;
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][6]);
		GameObject helpDialog = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(this.helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "helpCB4");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 350f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125f, 230f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);
		// Same hand animation as step one but with first argument 3 instead of 1.
		base.StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 3, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
		yield break;
	}

	/// <summary>
	/// Advances to step three; like finish1Start2 it clears the tracked cells and highlight before
	/// starting Start3.
	/// </summary>
	public void finish2Start3()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		base.StartCoroutine("Start3");
	}

	/// <summary>
	/// Tears down step two and rebuilds for step three, which highlights only cell [4][3].
	/// </summary>
	private IEnumerator Start3()
	{
		BlackBgHelp.instance.StopHandAnimation();
		Singleton<InputController>.Instance.DisableInput();
		if (this.helpRoot.transform != null)
		{
			if (this.helpRoot.transform.Find("BlackBgHelp(Clone)"))
			{
				UnityEngine.Object.Destroy(this.helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
			}
		}
		yield return new WaitForSeconds(0.5f);
		IEnumerator enumerator = this.helpRoot.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)enumerator.Current;
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		Singleton<InputController>.Instance.DisableInput();
		// Polls once per frame until InputController.canInput reads true; the rebuild stalls here
		// for as long as it stays false.
		while (!InputController.canInput)
		{
			yield return null;
		}
		// Yields once more before input is disabled again and the overlay is rebuilt.
		yield return new WaitForSeconds(0f);
		Singleton<InputController>.Instance.DisableInput();
		GameObject blackBg = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(this.helpRoot.transform);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		this.candyList.Clear();
		this.candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		base.StartCoroutine("showMatch");
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[3][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][4]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[5][6]);
		GameObject helpDialog = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(this.helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "helpCB4");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 350f);
		// Step three uses its own landscape dialog position, (-180, 200), unlike the (125, 230) of
		// the first two steps.
		BlackBgHelp.instance.LandScapePosition = new Vector2(-180f, 200f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds(0.2f);
		// Hand animation for the single cell, with first argument 0.
		base.StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
		yield break;
	}

	/// <summary>
	/// Arms the skip button and raises the button image and its text from the 0.5 alpha set in
	/// GenerateSkipBtn to full opacity; the null checks let it run before any button exists.
	/// </summary>
	private void SetSkipBtnTap()
	{
		this.SkipBtnTap = true;
		if (this.okBtn != null)
		{
			this.okBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		}
		if (this.helpokText != null)
		{
			this.helpokText.color = new Color(this.helpokText.color.r, this.helpokText.color.g, this.helpokText.color.b, 1f);
		}
	}

	/// <summary>
	/// Touch-up and right-mouse-up both go to one handler; OnDisable removes both so a destroyed
	/// component is not called by the static events.
	/// </summary>
	private void OnEnable()
	{
		IT_Gesture.onTouchUpE += this.OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += this.OnTouchUpEvent;
	}

	private void OnDisable()
	{
		// The orientation is read again here, not remembered from Start, before resetting the
		// objective panel z to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		// Turns off sorting override on the objective panel's canvas so it falls back to the
		// parent canvas order.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= this.OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= this.OnTouchUpEvent;
		// Only showMatchStop is stopped here; showMatch is stopped in finishThisHelp.
		base.StopCoroutine("showMatchStop");
		// Sends stopHint to every candy of the last step still alive, skipping destroyed entries.
		if (this.candyList.Count > 0)
		{
			foreach (GameObject gameObject in this.candyList)
			{
				if (gameObject != null)
				{
					gameObject.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
		}
	}

	/// <summary>
	/// Builds a half-transparent skip button under helpRoot and places it by orientation;
	/// SetSkipBtnTap later makes it opaque and tappable.
	/// </summary>
	private void GenerateSkipBtn()
	{
		this.okBtn = null;
		this.okBtn = UnityEngine.Object.Instantiate<GameObject>(GamePlayUI.instance.PrefabbtnSkip);
		this.okBtn.name = "SkipBtn";
		this.okBtn.transform.SetParent(this.helpRoot.transform);
		this.okBtn.transform.localScale = new Vector3(1f, 1f, 1f);
		this.okBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -470f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			this.okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			this.okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		// The button label is the child "btnTxt", localized with "txt_skip" and faded to alpha 0.5
		// to match the button.
		GameObject gameObject = this.okBtn.transform.Find("btnTxt").gameObject;
		this.helpokText = null;
		this.helpokText = gameObject.GetComponent<Text>();
		this.helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(this.helpokText, "txt_skip");
		this.helpokText.color = new Color(this.helpokText.color.r, this.helpokText.color.g, this.helpokText.color.b, 0.5f);
	}

	/// <summary>
	/// Handles touch-up and mouse-up by casting from the board camera and acting on the hit
	/// object's name.
	/// </summary>
	private void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = this.boardCam.ScreenPointToRay(pos);
		// Layer mask 256 is 1 << 8, so only colliders on layer 8 within distance 10 are hit; the
		// 3D ray origin and direction are converted to Vector2.
		RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		if (raycastHit2D.collider != null)
		{
			// A purple button tap needs canInput; it calls DisableInputForDelay(0.5) followed by
			// EnableInput and plays the tap sound.
			if (raycastHit2D.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<InputController>.Instance.EnableInput();
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			}
			// Skip needs canInput and SkipBtnTap; teardown runs 0.5 s later through Invoke, after
			// the highlight is cleared now.
			if (raycastHit2D.transform.name.Equals("SkipBtn") && InputController.canInput && this.SkipBtnTap)
			{
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				base.Invoke("finishThisHelp", 0.5f);
			}
		}
	}

	/// <summary>
	/// Public end of the tutorial; unlike the skip path, it also clears GamePlay.isHelpOn before
	/// the delayed teardown.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Invoke by name is case-sensitive, so this calls the lowercase finishThisHelp, not this
		// method.
		base.Invoke("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Final teardown shared by both finish paths: stops both hint coroutines, unpauses, resets
	/// BirdHelpCount to 0, then destroys the overlay and this component.
	/// </summary>
	public void finishThisHelp()
	{
		base.StopCoroutine("showMatch");
		base.StopCoroutine("showMatchStop");
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.BirdHelpCount = 0;
		UnityEngine.Object.Destroy(this.helpRoot);
		// Destroying this enabled component runs OnDisable, which unsubscribes the gesture events,
		// resets the objective panel and sends stopHint to the candies.
		UnityEngine.Object.Destroy(base.transform.GetComponent<HelpMatcBrid>());
	}

	/// <summary>
	/// One half of the hint loop: after 3 s it starts showMatchStop, so stopHint is sent every 6 s
	/// while candyList is non-empty.
	/// </summary>
	private IEnumerator showMatch()
	{
		yield return new WaitForSeconds(3f);
		// An empty candyList ends the loop here.
		if (this.candyList.Count > 0)
		{
			base.StartCoroutine("showMatchStop");
		}
		yield break;
	}

	/// <summary>
	/// Other half of the hint loop: after 3 s it sends stopHint to each live candy and starts
	/// showMatch again.
	/// </summary>
	private IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3f);
		if (this.candyList.Count > 0)
		{
			foreach (GameObject gameObject in this.candyList)
			{
				if (gameObject != null)
				{
					gameObject.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
			base.StartCoroutine("showMatch");
		}
		yield break;
	}
}
