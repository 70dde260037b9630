/*
 * Runs a scripted tutorial overlay on the game board. Start builds a sorted canvas root under the
 * gameplay UI, dims everything except fixed board blocks, shows a localized dialog and a hand
 * animation, then re-enables input. Outside callers then move it on: finish1Start2 rebuilds the
 * dimming around a chosen block, FinishFirstStep clears the overlay, and FinishThisHelp or a tap
 * on the skip button tears everything down. helpRoot must exist before any later step runs,
 * because each step parents to it or destroys its children. Touch-up and mouse-up events are
 * routed to one handler while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Removes itself in finishThisHelp once the help is over.
/// </summary>
public class LicorizeMachineHelp : MonoBehaviour
{
	private Transform block;

	private Transform candy;

	private GameObject maskBg;

	/// <summary>
	/// Parent of every overlay object this help creates. finish1 destroys its children, and
	/// finishThisHelp destroys the root itself.
	/// </summary>
	private GameObject helpRoot;

	private Transform block1;

	private Transform block2;

	/// <summary>
	/// Read by OnTouchUpEvent to turn screen taps into rays. It is assigned in Start.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Rebuilt in Start and Start2 with the candies of the blocks being highlighted.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Returning IEnumerator makes Unity run Start as a coroutine, so the waits below delay input
	/// without blocking the frame.
	/// </summary>
	private IEnumerator Start()
	{
		// Orientation stays locked until finishThisHelp unlocks it. That keeps the portrait checks
		// here and in finish1 and OnDisable in agreement.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("LicorizeMachineHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// A separate Canvas with overrideSorting and sortingOrder 2 lets the overlay sort on its
		// own instead of inheriting the parent canvas order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		GameObject blackBg = Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);
		// Keeps the prefab's anchored x and y but zeroes its depth within helpRoot.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		// These positions are stored on the shared BlackBgHelp singleton for other code to read.
		// Start2 writes the same values again.
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		candyList.Clear();
		// These are fixed cells, so this help only fits a board that has blocks at these indices.
		candyList.Add(GamePlay.instance._BlockList[4][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][6]._Candy);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
		// Dims the board except the listed blocks.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// In portrait the objective panel's parent is pulled forward to z -650. finish1 and
		// OnDisable put it back to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition4 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition4.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition4;
		}
		GameObject helpDialog = Object.Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		// Starts at zero scale, so it stays invisible until something rescales it, such as the
		// Animator triggered below.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txtLicoriceHelp1");
		Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f, 250f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(200f, 220f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
		// Only LandscapeLeft and Portrait reposition the dialog. Any other orientation keeps the
		// prefab's position.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Input comes back 0.5 s after the overlay appears, with the hand animation starting
		// partway through.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Second step: clears the match tracking and lifts the current dimming, then Start2 rebuilds
	/// it around the given block.
	/// </summary>
	public void finish1Start2(BlockManager block)
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Started by name, so renaming Start2 breaks this call without a compile error.
		StartCoroutine("Start2", block);
	}

	private IEnumerator Start2(BlockManager block)
	{
		GameObject blackBg = Object.Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 8f / 255f, 37f / 255f, 1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[6][6]._Candy);
		candyList.Add(block._Candy);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
		blockViewlist.Add(block);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		// Refilled with exactly the four blocks shown in this step. Every finishing path clears
		// it.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// The popup is looked up by this string name.
		Singleton<StackManager>.Instance.SpawnUIScreen("HelpDiloguePopup", false, true);
		yield return new WaitForSeconds(0.5f);
		Singleton<InputController>.Instance.EnableInput();
	}

	public void FinishFirstStep()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Started by name, so it depends on the method keeping the exact name finish1.
		StartCoroutine("finish1");
	}

	private IEnumerator finish1()
	{
		Singleton<InputController>.Instance.DisableInput();
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		if (helpRoot != null && helpRoot.transform.Find("BlackBgHelp(Clone)/hand") != null)
		{
			Object.Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)/hand").gameObject);
		}
		// This walks the children the way foreach does. Destroy is deferred to the end of the
		// frame, so destroying children here does not disturb the iteration.
		IEnumerator enumerator = helpRoot.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform child = (Transform)enumerator.Current;
				Object.Destroy(child.gameObject);
			}
		}
		finally
		{
			System.IDisposable disposable;
			if ((disposable = enumerator as System.IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
		// Input stays off for about 1.3 s in total before it is turned back on.
		yield return new WaitForSeconds(0.5f);
		Singleton<InputController>.Instance.DisableInput();
		yield return new WaitForSeconds(0.8f);
		Singleton<InputController>.Instance.EnableInput();
	}

	public void FinishThisHelp()
	{
		// The help flag is cleared at once, but teardown waits 0.1 s through Invoke.
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		// Invoke finds the method by name, and the name is case-sensitive. This targets the
		// lowercase finishThisHelp, not this method.
		Invoke("finishThisHelp", 0.1f);
	}

	private void OnEnable()
	{
		// Touch-up and mouse-button-up share one handler. Both are removed in OnDisable so the
		// static events stop calling into this component once it is disabled or destroyed.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	private void OnDisable()
	{
		// Restores the objective panel depth and sorting that Start changed. This also runs when
		// finishThisHelp destroys the component, because Unity calls OnDisable during destruction.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	private void GenerateSkipBtn()
	{
		GameObject btnSkip = Object.Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		// The name must be exactly SkipBtn, because OnTouchUpEvent matches taps by this name.
		btnSkip.name = "SkipBtn";
		btnSkip.transform.SetParent(helpRoot.transform);
		btnSkip.transform.localScale = new Vector3(1f, 1f, 1f);
		global::btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f, -210f);
		global::btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			btnSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = global::btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			btnSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = global::btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject BtnTxt = btnSkip.transform.Find("btnTxt").gameObject;
		Text btnText = BtnTxt.GetComponent<Text>();
		btnText.gameObject.AddComponent<LocaleText_uGUI>();
		btnText.setTextWithID("txt_skip");
	}

	private void OnTouchUpEvent(Vector2 pos)
	{
		// The hit only counts within 10 units and on the layers in mask 256.
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		if (hit.collider != null)
		{
			// Objects are matched by name, and instantiated objects carry the "(Clone)" suffix. A
			// tap only counts while InputController.canInput is true.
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
				// Does the same cleanup as FinishThisHelp, with a longer 0.5 s delay before
				// teardown.
				Invoke("finishThisHelp", 0.5f);
			}
		}
	}

	public void finishThisHelp()
	{
		// Resets the help counter, hides the on-screen help, unpauses and unlocks orientation,
		// then destroys the root with all its children. Removing this component last triggers
		// OnDisable, which restores the objective panel and unsubscribes the touch handlers.
		GamePlay.instance.LicorizeMachineHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Object.Destroy(helpRoot);
		Object.Destroy(base.transform.GetComponent<LicorizeMachineHelp>());
	}
}
