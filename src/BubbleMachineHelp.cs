/*
 * Runs a tutorial overlay over the board that highlights eight cells. Start locks orientation,
 * builds a separately sorted canvas root with a dimmed background, highlights the cells and asks
 * StackManager to show the help popup, then enables input 0.5 s later. Touch and mouse-up gestures
 * raycast through the board camera onto layer 8; a skip hit, or FinishThisHelp, clears the
 * highlight and later calls finishThisHelp. finishThisHelp resets state, unlocks orientation and
 * destroys the overlay and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class BubbleMachineHelp : MonoBehaviour
{
	Transform block;
	Transform candy;

	GameObject maskBg;

	/// <summary>
	/// Parent of the background and any skip button; destroyed as a whole in finishThisHelp.
	/// </summary>
	private GameObject helpRoot;
	Transform block1;
	Transform block2;

	private Camera boardCam;
	/// <summary>
	/// Only ever cleared here; no cells are added to it.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	IEnumerator Start()
	{
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("BubbleMachineHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		// overrideSorting lets this canvas use its own sortingOrder of 2 instead of the parent
		// canvas order.
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		// Backgorund
		GameObject blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		// Opaque dark purple: 32/255 ≈ 0.125, 8/255 ≈ 0.031, 37/255 ≈ 0.145.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);

		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		candyList.Clear();
		List<BlockManager> blockViewlist = new List<BlockManager>();
		// Eight cells: second index 4 across first index 1–6, plus [3][3] and [4][3].
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// UI over Block
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			// Portrait only: moves the objective panel's parent to z -650; OnDisable resets it to
			// 0 under the same check.
			Vector3 position = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			position.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = position;
		}

		// Instead of building a dialog, asks StackManager to spawn the "HelpDiloguePopup" screen;
		// input is enabled 0.5 s later.
		Singleton<StackManager>.Instance.SpawnUIScreen("HelpDiloguePopup", false, true);
		yield return new WaitForSeconds(0.5f);
		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Clears isHelpOn and the highlight at once; the final teardown in finishThisHelp follows 0.1
	/// s later.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke("finishThisHelp", 0.1f);
	}

	void OnEnable()
	{
		// OnDisable removes both handlers, and it also runs when finishThisHelp destroys this
		// component.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;

	}
	/// Called when script gets disabled
	void OnDisable()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 position = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			position.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = position;
		}
		// Sorting override is switched off in every orientation, not only portrait.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Skip Button
	/// </summary>
	private void GenerateSkipBtn()
	{
		GameObject btnSkip = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		// The name "SkipBtn" is what OnTouchUpEvent matches a hit against.
		btnSkip.name = "SkipBtn";
		btnSkip.transform.SetParent(helpRoot.transform);
		btnSkip.transform.localScale = new Vector3(1, 1, 1);

		// global:: is needed because the local variable btnSkip hides the btnSkip type.
		global::btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
		global::btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			btnSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = global::btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			btnSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = global::btnSkip.instance.PortraitSkipBtnPosition;
		}
		
		GameObject btnText = btnSkip.transform.Find("btnTxt").gameObject;
		Text skipText = btnText.GetComponent<Text>();
		skipText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(skipText, "txt_skip");
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);

		// Length 10 with mask 1 << 8 limits hits to colliders on layer 8.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, (1 << 8));

		if (hit.collider != null)
		{
			if (hit.transform.name.Equals("btnPurple(Clone)"))
			{
				if (InputController.canInput)
				{
					Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
					Singleton<InputController>.Instance.EnableInput();
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				}
			}
			if (hit.transform.name.Equals("SkipBtn"))
			{
				if (InputController.canInput)
				{
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();
					GamePlayUI.instance.HelpMatchCandyCount.Clear();
					BlackBgHelp.instance.BlackBgBlockDisable();
					// Waits 0.5 s, longer than FinishThisHelp's 0.1 s, and leaves isHelpOn
					// unchanged.
					Invoke("finishThisHelp", 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Resets the help counter, unpauses the game, unlocks orientation, then destroys the root and
	/// this component; Unity performs both destroys at the end of the frame.
	/// </summary>
	public void finishThisHelp()
	{
		GamePlay.instance.BubbleMachineHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy(helpRoot);
		Destroy(transform.GetComponent<BubbleMachineHelp>());
	}
}
