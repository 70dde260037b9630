/*
 * Runs a scripted tutorial step over the board. Start locks orientation and builds an overlay
 * canvas with a dimmed backdrop. It then highlights four cells, raises eight worm cells, shows a
 * localized help dialog and a hand animation, and finally re-enables input. While the component is
 * enabled, touch-up and mouse-up events are raycast into the board to catch the skip button, and
 * showMatch and showMatchStop restart each other to send stopHint to the highlighted candies.
 * Teardown is finishThisHelp, reached after a delay, which unlocks orientation and destroys the
 * overlay and this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
public class MovableWormHelp : MonoBehaviour
{
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1, block2;
	private Camera boardCam;
	/// <summary>
	/// Gates the skip button: taps on SkipBtn are ignored until SetSkipBtnTap sets this to true.
	/// </summary>
	private bool SkipBtnTap=false;
	/// <summary>
	/// okBtn and helpokText stay null until GenerateSkipBtn runs, which is why SetSkipBtnTap checks
	/// both before touching them.
	/// </summary>
	private GameObject okBtn;
	private UnityEngine.UI.Text helpokText ;
	
	
	
	/// <summary>
	/// Candies that get the periodic stopHint trigger, taken from cells [2..5][1] in Start;
	/// OnDisable sends the trigger once more to each non-null entry.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Eight worm cells lifted above the backdrop in Start; FinishThisHelp passes the same list to
	/// ResetViewCandyBlockLayer.
	/// </summary>
	List<BlockManager> wormList = new List<BlockManager>();

	// Use this for initialization
	IEnumerator Start ()
	{

		// Unity runs an IEnumerator Start as a coroutine, so all setup happens at once and only
		// the hand animation and input wait on the yields at the end. Orientation stays locked
		// until finishThisHelp, so the orientation branches below hold for the whole step.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);

		boardCam = GameProcess.instance.boardCam;

		helpRoot = new GameObject("MovableWormHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		helpRoot.AddComponent<Canvas>();
		// With overrideSorting on, this canvas draws at its own sortingOrder 2 instead of
		// inheriting the parent canvas order.
		helpRoot.GetComponent<Canvas>().overrideSorting=true;
		helpRoot.GetComponent<Canvas>().sortingOrder=2;
		
		
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		// Keeps the anchored x and y and zeroes z; the transform z is then pushed to -6 below.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);

		blackBg.transform.Find("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f,8f/255f,37f/255f,1f);

		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6f );

		// 인트로 개선
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);

		// The same four cells, in this order, feed BlackBgBlock, HelpMatchCandyCount and
		// StartHandAnimation.
		List<BlockManager> blockViewlist= new List<BlockManager>();

		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList[2][1]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][1]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][1]._Candy);
		candyList.Add (GamePlay.instance._BlockList[5][1]._Candy);
		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it; a
		// name-based stop only affects coroutines started by name.
		StartCoroutine("showMatch");


		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [1]);
		
		
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);		
		
		// Cleared first so the count holds exactly these four blocks; both exit paths clear it
		// again.
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);
		// In portrait the objective panel's parent is moved to z -650; OnDisable puts z back to 0
		// under the same check.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {

			Vector3 tempPosz = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempPosz.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition= tempPosz;
		}

		wormList.Add (GamePlay.instance._BlockList [2] [3]);
		wormList.Add (GamePlay.instance._BlockList [2] [4]);
		wormList.Add (GamePlay.instance._BlockList [3] [2]);
		wormList.Add (GamePlay.instance._BlockList [3] [5]);
		wormList.Add (GamePlay.instance._BlockList [4] [2]);
		wormList.Add (GamePlay.instance._BlockList [4] [5]);
		wormList.Add (GamePlay.instance._BlockList [5] [3]);
		wormList.Add (GamePlay.instance._BlockList [5] [4]);

		// Each worm cell goes through ViewCandyBlock, then SetViewCandyBlockLayer lifts its body
		// and shadow sorting orders.
		foreach (var sortblock in wormList) {
			BlackBgHelp.instance.ViewCandyBlock (sortblock);

		}

		SetViewCandyBlockLayer (wormList);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -200f);
		// At zero scale the dialog is invisible until something rescales it; the StartAnimation
		// trigger below is the only step here that acts on it.
		helpDialog.transform.localScale = Vector3.zero;
		UnityEngine.UI.Text helpText = helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		// LocaleText_uGUI is added to the same object just before the text is set by ID.
		helpText.setTextWithID("txt_help_Level_1_1");
		
		
		Vector3 fairyPos= helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5f);
		
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

		// 포지션 초기화
		BlackBgHelp.instance.PortraitPosition = new Vector2(125f,255f);
		// These BlackBgHelp fields are shared state, written here and read right below to place
		// the dialog.
		BlackBgHelp.instance.LandScapePosition = new Vector2(380f,280f);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f,-10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f,-10f);
		
		
		// Only LandscapeLeft and Portrait are handled; any other orientation keeps the local
		// position set earlier.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		// Input comes back 0.5 s after setup: 0.2 s until the hand animation starts, then 0.3 s
		// more.
		yield return new WaitForSeconds (0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 3, 3));
		
		yield return new WaitForSeconds(0.3f);
		Singleton<InputController>.Instance.EnableInput();
	}


	/// <summary>
	/// Clears the help flag, the highlight count and the backdrop at once, puts the worm sorting
	/// orders back, then leaves destruction to finishThisHelp after 0.1 s. Invoke finds the method
	/// by its string name, so renaming finishThisHelp breaks this call without a compile error.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();

		ResetViewCandyBlockLayer (wormList);

		Invoke("finishThisHelp", 0.1f);

	}

	/// <summary>
	/// Arms the skip button and raises its image and text from the 0.5 alpha set in GenerateSkipBtn
	/// to full alpha.
	/// </summary>
	private void SetSkipBtnTap(){
		SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,1f);
		}
		if (helpokText != null) {
			helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b,1f);
		}

	}

	
	/// <summary>
	/// Touch-up and mouse-up share one handler; OnDisable removes both, which also happens when
	/// finishThisHelp destroys this component.
	/// </summary>
	void OnEnable ()
	{
		// Touch events
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	
	void OnDisable ()
	{
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 tempPosz = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempPosz.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition= tempPosz;
		}
		// Sorting override on the objective panel canvas is switched off on exit whatever the
		// orientation.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting=false;
		
		
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		
		// OnDisable stops showMatchStop by name and sends stopHint to each non-null candy.
		StopCoroutine("showMatchStop");
		if (candyList.Count > 0) {
			foreach (var sortblock in candyList) {
				if (sortblock != null) {
					sortblock.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Creates the skip button under helpRoot, so it must run after Start has built helpRoot. It is
	/// named SkipBtn so OnTouchUpEvent can match it by name, and it starts at half alpha until
	/// SetSkipBtnTap.
	/// </summary>
	void GenerateSkipBtn () 
	{
		okBtn = null;
		okBtn = Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		okBtn.name ="SkipBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3 (1f, 1f, 1f);
		okBtn.GetComponent<UnityEngine.UI.Image> ().color = new Color(1f,1f,1f,0.5f);



		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f,-470f,-210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f,-350f,-210f);
		// Same orientation rule as the dialog: other orientations keep the prefab's anchored
		// position.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {

			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D= btnSkip.instance.LandScapeSkipBtnPosition;

		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			okBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D= btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject btntxt = okBtn.transform.Find ("btnTxt").gameObject;
		helpokText = null;
		helpokText = btntxt.GetComponent<UnityEngine.UI.Text>();
		helpokText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpokText.setTextWithID("txt_skip");
		helpokText.color = new Color(helpokText.color.r,helpokText.color.g,helpokText.color.b,0.5f);
	}
	
	
	void OnTouchUpEvent (Vector2 pos)
	{
		Ray rayc = boardCam.ScreenPointToRay ((Vector3)pos);
		// 256 is 1 << 8, so only colliders on layer 8 are hit, within 10 units along the board
		// camera's ray.
		RaycastHit2D tmp = Physics2D.Raycast (rayc.origin, rayc.direction, 10f, 256);
		if(tmp.collider != null)
		{
			// Hits are matched by GameObject name; Unity appends "(Clone)" to instantiated
			// prefabs.
			if (tmp.transform.name.Equals ("btnPurple(Clone)")) {
				if(InputController.canInput)
				{
					Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
					Singleton<InputController>.Instance.EnableInput();
					
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();					
				}
				
			}

			if (tmp.transform.name.Equals ("SkipBtn")) {
				// Needs both global input and SkipBtnTap; teardown waits 0.5 s.
				if(InputController.canInput && SkipBtnTap)
				{
					Singleton<UIAudioController>.Instance.PlayButtonTapSound();
					GamePlayUI.instance.HelpMatchCandyCount.Clear();
					BlackBgHelp.instance.BlackBgBlockDisable();
					Invoke("finishThisHelp", 0.5f);
				}
				
			}
		}


	}
	/// <summary>
	/// Public and named for Invoke. It stops both hint coroutines, unpauses the game, zeroes
	/// MovableWormHelpCount and unlocks orientation. Last it destroys the overlay and this
	/// component, whose OnDisable then runs.
	/// </summary>
	public void finishThisHelp(){
		
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
		
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.MovableWormHelpCount=0;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy (helpRoot);
		Destroy (transform.GetComponent<MovableWormHelp>());
	}


	/// <summary>
	/// With candies present the two coroutines form a 6 s cycle: 3 s here, 3 s in showMatchStop,
	/// stopHint, then back here. An empty candyList ends the cycle.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			StartCoroutine("showMatchStop");
		}
	}
	
	IEnumerator showMatchStop()
	{		
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
			foreach (var sortblock in candyList) {
				if (sortblock != null) {
					sortblock.GetComponent<Animator> ().SetTrigger ("stopHint");
				} 
			}
			StartCoroutine("showMatch");
		}
	}

	/// <summary>
	/// Sets body order 2 and shadow 4; ResetViewCandyBlockLayer restores 0 and 3. Each _Candy needs
	/// both child paths, or Find returns null and GetComponent throws.
	/// </summary>
	private void SetViewCandyBlockLayer(List<BlockManager> wormList)

	{

		foreach (var block in wormList) {

			block._Candy.transform.Find ("worm/worm/Body_F").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 2;
			block._Candy.transform.Find ("worm/worm/Bones/Shadow").GetComponent<SpriteRenderer> ().sortingOrder = 4;
		}

	}

	private void ResetViewCandyBlockLayer(List<BlockManager> wormList)

	{
		
		foreach (var block in wormList) {
			block._Candy.transform.Find ("worm/worm/Body_F").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 0;
			block._Candy.transform.Find ("worm/worm/Bones/Shadow").GetComponent<SpriteRenderer> ().sortingOrder = 3;
		}



	}
}
