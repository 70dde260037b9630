/*
 * Runs a scripted oven tutorial step. Start locks orientation and builds an overlay canvas with a
 * dimmed backdrop. It then highlights twenty cells, shows a localized help dialog with its tag
 * hidden, starts a hand animation and re-enables input. While the component is enabled, touch-up
 * and mouse-up events are raycast into the board to catch a skip button. FinishThisHelp or the
 * skip tap clear the help state and call finishThisHelp after a delay, which unlocks orientation
 * and destroys the overlay and this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
public class OpenCloseHelp : MonoBehaviour
{
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1, block2;
	private Camera boardCam;
	/// <summary>
	/// Filled in Start with the _Candy of cells [4][3] and [4][4].
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// Start runs as a coroutine; orientation stays locked until finishThisHelp.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);

		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject("OpenCloseHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting=true;
		// overrideSorting lets this canvas draw at its own order 2.
		helpRoot.GetComponent<Canvas>().sortingOrder=2;
		
		
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);

		blackBg.transform.Find("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f,8f/255f,37f/255f,1f);
		// Keeps the anchored x and y and sets z to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
		



		
		// 인트로 개선
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList[4][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][4]._Candy);
		
		// Twenty cells passed to BlackBgBlock and StartHandAnimation: [4][3], [4][4], [3][1..7],
		// [5][1..7], and [6][1], [6][7], [7][1], [7][7].
		List<BlockManager> blockViewlist= new List<BlockManager>();

		// The first two entries are the row 4 cells; StartHandAnimation is given index 0 of this
		// list (3 is the hand's sorting order), so changing the order moves the hand.
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [7]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [7]);
		
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);


		
		// In portrait the objective panel's parent moves to z -650; OnDisable puts it back to 0.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
		
			Vector3 tempPosz = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempPosz.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition= tempPosz;
		}
		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		// The dialog is invisible at zero scale until rescaled; the StartAnimation trigger below
		// is the only step here that acts on it.
		helpDialog.transform.localScale = Vector3.zero;
		UnityEngine.UI.Text helpText = helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();

		helpText.setTextWithID("txtOpenCloseOven");

		Vector3 fairyPos= helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5f);


		// 숨기기
		helpDialog.transform.Find("tag").gameObject.SetActive (false);

		
		
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

		// 포지션 초기화
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f,200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125f,280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f,-10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f,-10f);
		
		
		// Only LandscapeLeft and Portrait reposition the dialog; other orientations keep the local
		// position above.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		
		
		
		// Input returns 0.5 s after setup: 0.2 s, the hand animation, then 0.3 s.
		yield return new WaitForSeconds (0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 0, 3));
		
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}


	/// <summary>
	/// Clears the help flag, highlight count and backdrop at once, then defers teardown 0.1 s by
	/// string name through Invoke, so the name finishThisHelp must not change.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke("finishThisHelp", 0.1f);
	}
	
	void OnEnable ()
	{
		// Touch events
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		// Both events share one handler; OnDisable unsubscribes both when finishThisHelp destroys
		// the component.
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	
	void OnDisable ()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempPosz = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempPosz.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition= tempPosz;
		}
		// The objective panel canvas stops overriding sorting on exit in any orientation.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting=false;
		
		
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	
	/// <summary>
	/// Builds the skip button under helpRoot, so it must run after Start. It is named SkipBtn for
	/// the name match in OnTouchUpEvent and is drawn at the prefab's own alpha.
	/// </summary>
	void GenerateSkipBtn () 
	{
		GameObject okBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		okBtn.name ="SkipBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3 (1f, 1f, 1f);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f,-490f,-210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f,-350f,-210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {

			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D= btnSkip.instance.LandScapeSkipBtnPosition;

		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D= btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject btntxt = okBtn.transform.Find ("btnTxt").gameObject;
		UnityEngine.UI.Text helpText = btntxt.GetComponent<UnityEngine.UI.Text>();

		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID("txt_skip");
	}
	
	
	void OnTouchUpEvent (Vector2 pos)
	{
		Ray rayc = boardCam.ScreenPointToRay ((Vector3)pos);
		// Mask 256 is 1 << 8: only layer 8 colliders, within 10 units.
		RaycastHit2D tmp = Physics2D.Raycast (rayc.origin, rayc.direction, 10f, 256);
		if(tmp.collider != null)
		{
			if (tmp.transform.name.Equals ("btnPurple(Clone)")) {
				if(InputController.canInput)
				{
					Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
					Singleton<InputController>.Instance.EnableInput();
					
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();					
				}
				
			}
			
			// 스킵버튼 처리
			
			if (tmp.transform.name.Equals ("SkipBtn")) {
				// Here the skip tap is gated only by InputController.canInput.
				if(InputController.canInput)
				{
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();
					GamePlay.instance.isHelpOn = false;
					GamePlayUI.instance.HelpMatchCandyCount.Clear();
					BlackBgHelp.instance.BlackBgBlockDisable();
					// The 0.5 s delay lets the tap sound and overlay fade happen before teardown;
					// isHelpOn is cleared at once on this path.
					Invoke("finishThisHelp", 0.5f);
				}
				
			}
		}
	}
	/// <summary>
	/// Called by name through Invoke. It zeroes OpenCloseHelpCount, unpauses the game, unlocks
	/// orientation, then destroys the overlay and this component, which runs OnDisable.
	/// </summary>
	public void finishThisHelp(){
		
		GamePlay.instance.OpenCloseHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy (helpRoot);
		Destroy (transform.GetComponent<OpenCloseHelp>());
	}
}
