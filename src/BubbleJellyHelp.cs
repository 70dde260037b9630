/*
 * Runs a tutorial overlay on top of the game board. Start locks the screen orientation and builds
 * a separately sorted canvas root under the gameplay UI canvas. It then adds a dimmed background,
 * highlights a fixed set of 30 board cells, shows a localized help dialog placed for the current
 * orientation, starts a hand animation and finally enables input. While enabled, the component
 * listens for touch-up and mouse-up gestures and raycasts them through the board camera. A skip
 * hit, or a call to FinishThisHelp, clears the highlight and later calls finishThisHelp, which
 * restores game state, unlocks orientation and destroys the overlay and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class BubbleJellyHelp : MonoBehaviour
{
	Transform block;
	Transform candy;
		
	GameObject maskBg;
		
	/// <summary>
	/// Parent of the background, dialog and skip button; destroying it in finishThisHelp removes
	/// all of them at once.
	/// </summary>
	private GameObject helpRoot;
	Transform block1;
	Transform block2;

	/// <summary>
	/// Set in Start and used by OnTouchUpEvent to turn screen points into rays.
	/// </summary>
	private Camera boardCam;
	/// <summary>
	/// Candies of the highlighted cells, read by the showMatch/showMatchStop cycle.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	IEnumerator Start()
	{
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("BubbleJellyHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		// With overrideSorting on, this canvas draws at its own sortingOrder (2) instead of
		// inheriting the parent canvas order.
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		// Backgorund
		GameObject blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);

		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		// Opaque dark purple: 32/255 ≈ 0.125, 8/255 ≈ 0.031, 37/255 ≈ 0.145.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);

		// Keeps the anchored x and y and only zeroes the anchored z.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x , blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		candyList.Clear();
		// Cells are first index 1–3 with second index 1–7 (21 cells), then first index 4–6 with
		// second index 3–5 (9 cells), 30 in all. blockViewlist below repeats the same cells, so
		// the two lists must change together.
		candyList.Add(GamePlay.instance._BlockList[1][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][6]._Candy);
		candyList.Add(GamePlay.instance._BlockList[1][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][6]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][6]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][7]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[5][5]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][5]._Candy);

		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it; Unity
		// only stops string-started coroutines by their string.
		StartCoroutine("showMatch");

		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][7]);

		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][7]);


		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][7]);

		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][5]);

		blockViewlist.Add(GamePlay.instance._BlockList[5][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[5][5]);

		blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][5]);



		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		// Replaces any earlier contents with the same 30 cells; both FinishThisHelp and the skip
		// path clear it again.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

		// UI over Block
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			// Portrait only: moves the objective panel's parent to z -650. OnDisable puts it back
			// to z 0 under the same orientation check.
			Vector3 position = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			position.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = position;
		}
	

		//Help Dialogue
		GameObject helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380,-7.6f);
		// Zero scale keeps the dialog hidden until it is rescaled.
		helpDialog.transform.localScale = Vector3.zero;

		// Help Text
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		// The LocaleText_uGUI component is added before setTextWithID sets the text by its ID.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText, "txt_help_BubbleJelly");

		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.transform.Find("tag").gameObject.SetActive(false);

		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 277);
		BlackBgHelp.instance.LandScapePosition = new Vector2(380, 275);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);

		// Only LandscapeLeft and Portrait are handled; in any other orientation the dialog keeps
		// the position the prefab gives it.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Timeline: the hand animation starts 0.2 s in, over the highlighted cells with arguments
		// 3 and 3, and input is enabled 0.3 s after that, 0.5 s in total.
		yield return new WaitForSeconds(0.2f);

		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 3, 3));

		yield return new WaitForSeconds(0.3f);

		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Public way to end the help: clears isHelpOn and the highlight at once, then finishThisHelp
	/// runs 0.1 s later through Invoke.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke("finishThisHelp",0.1f);
	}

	void OnEnable()
	{
		// IT_Gesture events are reached through the class, so OnDisable removes these handlers; it
		// also runs when finishThisHelp destroys this component.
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
		// Unlike the z reset above, sorting override is turned off in every orientation.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Skip Button
	/// </summary>
	private void GenerateSkipBtn()
	{
		// Renamed to "SkipBtn" so that OnTouchUpEvent can recognize a hit on it by name.
		GameObject btnSkip = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		btnSkip.name = "SkipBtn";
		btnSkip.transform.SetParent(helpRoot.transform);
		btnSkip.transform.localScale = new Vector3(1, 1, 1);

		// global:: is needed because the local variable btnSkip hides the btnSkip type name.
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

		// Ray length 10 with mask 1 << 8 means only colliders on layer 8 can be hit.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, (1 << 8));
	
		if (hit.collider != null)
		{
			// "btnPurple(Clone)" is the name Unity gives an instantiated copy of a prefab named
			// btnPurple.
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
					// Waits 0.5 s rather than 0.1 s; unlike FinishThisHelp, this path leaves
					// GamePlay.instance.isHelpOn unchanged.
					Invoke("finishThisHelp", 0.5f);
				}	
			}
		}
	}

	/// <summary>
	/// Teardown: stops both hint coroutines by name, resets the help counter, unpauses, unlocks
	/// orientation, then destroys the overlay root and this component (Unity destroys them at the
	/// end of the frame).
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
		GamePlay.instance.BubbleJellyHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy(helpRoot);
		Destroy(transform.GetComponent<BubbleJellyHelp>());
	}
	/// <summary>
	/// Waits 3 s and then hands off to showMatchStop, which hands back after another 3 s, giving a
	/// 6 s loop. The loop runs only while candyList has entries and lasts until finishThisHelp
	/// stops it.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds(3.0f);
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
	IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3.0f);
		if (candyList.Count > 0)
		{
			foreach (GameObject candy in candyList)
			{
				// Destroyed candies compare equal to null in Unity and are skipped.
				if (candy != null)
				{
					// Each remaining candy must carry an Animator, or GetComponent returns null
					// here.
					candy.transform.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}
}
