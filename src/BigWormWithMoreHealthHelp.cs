/*
 * Runs a one-off in-game tutorial step that highlights three worm blocks on the board. Start locks
 * orientation, builds a sorting-overriding root under the gameplay canvas, adds a dark background,
 * hands twelve blocks to BlackBgHelp and raises the worms' sprite sorting orders, then opens a
 * dialogue popup and re-enables input after half a second. Teardown starts from FinishThisHelp or
 * a tap on SkipBtn: both reset the sorting orders, clear the help flags and the background, then
 * invoke finishThisHelp after a delay. That method restores game state and destroys the root and
 * this component. OnEnable and OnDisable keep the touch handler registered only while the
 * component is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class BigWormWithMoreHealthHelp : MonoBehaviour
{
	Transform block;
	Transform candy;
	GameObject maskBg;
	/// <summary>
	/// Root of everything this help creates; the background and skip button are parented here so
	/// that destroying it in finishThisHelp removes them together.
	/// </summary>
	GameObject helpRoot;
	Transform block1;
	Transform block2;
	/// <summary>
	/// Board camera taken in Start; OnTouchUpEvent casts its rays through this camera.
	/// </summary>
	private Camera boardCam;
	/// <summary>
	/// The three blocks whose worm sprites are raised in Start; the same list is passed to
	/// ResetViewCandyBlockLayer, so it must keep its contents until teardown.
	/// </summary>
	List<BlockManager> wormList = new List<BlockManager>();
	List<GameObject> candyList = new List<GameObject>();

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, which allows the timed wait before input is
	/// re-enabled.
	/// </summary>
	IEnumerator Start ()
	{
		OrientationDetector.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;

		// Create root holder
		helpRoot = new GameObject("BigWormWithMoreHealthHelp");
		// The RectTransform is added before parenting so the root sits in the UI hierarchy as a
		// rect.
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		// SetParent keeps the world position by default, so the local position and scale are set
		// afterwards to place the root relative to the canvas.
		helpRoot.transform.localPosition = new Vector3(0f ,0f, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// With overrideSorting on, this Canvas sorts its children by its own order of 2 instead of
		// inheriting the parent canvas's order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;


		//Add back Ground
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		// Channels are given as 0–255 values divided by 255; for example 32/255 ≈ 0.125. Alpha
		// 255/255 = 1 makes the background fully opaque.
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32.0f / 255.0f,8.0f / 255.0f,37.0f / 255.0f,255.0f / 255.0f);
		// Keeps the prefab's anchored x and y but sets z to 0 on the new parent.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		// The portrait and landscape intro positions are stored on the BlackBgHelp singleton, not
		// on the instance created above.
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

		candyList.Clear();
		List<BlockManager> blockViewlist = new List<BlockManager>();

		// Three 2×2 groups of cells: indices [3..4][3..4], [6..7][0..1] and [6..7][6..7]. For
		// example, the group starting at [6][0] also covers [6][1], [7][0] and [7][1].
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);

		blockViewlist.Add(GamePlay.instance._BlockList[6][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][1]);
		
		blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][7]);

		// Only the first cell of each group is treated as a worm. These are [3][3], [6][0] and
		// [6][6], the top-left cells of the three groups above.
		wormList.Add(GamePlay.instance._BlockList[3][3]);
		wormList.Add(GamePlay.instance._BlockList[6][0]);
		wormList.Add(GamePlay.instance._BlockList[6][6]);

		SetViewCandyBlockLayer (wormList);
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);

		// Only in portrait, the objective panel's parent is moved to z = -650. OnDisable moves it
		// back to 0 under the same check, and orientation is locked until finishThisHelp, so both
		// checks see the same orientation.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = new Vector3 (
				GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition.x,
				GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition.y,
				-650);
		}

		// Input is re-enabled only once the popup has been requested and 0.5 s has passed.
		StackManager.Instance.SpawnUIScreen("HelpDiloguePopup", false, true);
		yield return new WaitForSeconds(0.5f);
		InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Public teardown path, the same as the skip-button branch except for the delay: 0.1 s here
	/// against 0.5 s there.
	/// </summary>
	public void FinishThisHelp ()
	{
		ResetViewCandyBlockLayer (wormList);
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		// Invoke looks the method up by its string name, so renaming finishThisHelp would make
		// this call silently do nothing.
		Invoke ("finishThisHelp", 0.1f);
	}

	void OnEnable()
	{
		// Touch-up and mouse-up events both go to the same handler.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	/// <summary>
	/// Destroying this component in finishThisHelp triggers OnDisable, so the cleanup below also
	/// runs at the normal end of the help.
	/// </summary>
	void OnDisable()
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = new Vector3 (
				GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition.x,
				GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition.y,
				0);
		}

		// Turns off the objective canvas's sorting override whenever this component is disabled.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		// Unsubscribing here stops the static gesture events from calling into a disabled or
		// destroyed component.
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// The object must be named exactly "SkipBtn" because OnTouchUpEvent recognises the button by
	/// name. Both orientation positions are written to the btnSkip singleton, and one is then
	/// applied.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject skipBtnObject = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		skipBtnObject.name = "SkipBtn";
		skipBtnObject.transform.SetParent(helpRoot.transform);
		skipBtnObject.transform.localScale = new Vector3(1, 1, 1);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

		// Only LandscapeLeft and Portrait set a position; any other orientation keeps the prefab's
		// own placement.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			// LandScape
			skipBtnObject.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			skipBtnObject.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject btnTxt = skipBtnObject.transform.Find("btnTxt").gameObject;
		Text helpText = btnTxt.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_skip");
	}

	void OnTouchUpEvent(Vector2 pos){
		// The screen point becomes a ray from the board camera, and a 2D raycast up to 10 units
		// checks only layer 8. The mask 1 << 8 = 256 leaves the other layers out.
		Ray ray 	   = boardCam.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10.0f, 1 << 8);
		if(hit.collider != null)
		{
			// Unity appends "(Clone)" to the names of instantiated objects, so this matches only
			// an instance of the purple button prefab. Both branches are ignored while
			// InputController.canInput is false.
			if (hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound();
            }
			// Same teardown as FinishThisHelp, plus a tap sound; the final step runs 0.5 s later.
			if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				UIAudioController.Instance.PlayButtonTapSound();
				ResetViewCandyBlockLayer (wormList);
				GamePlay.instance.isHelpOn = false;
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp", 0.5f);
			}
        }
    }

	/// <summary>
	/// Final step, reached only through Invoke. It clears the help counter, unpauses, unlocks
	/// orientation, then destroys the root and this component.
	/// </summary>
	public void finishThisHelp()
	{
		GamePlay.instance.BigWormWithMoreHealthHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation(true);

		Destroy (helpRoot);
		// Removing this component runs OnDisable, which unsubscribes the touch handler and
		// restores the objective panel.
		Destroy(this.transform.GetComponent<BigWormWithMoreHealthHelp>());


	}

	/// <summary>
	/// Sets fixed sorting orders on the named parts of each worm so they draw in a set stack. The
	/// order is body 3, headphones 4, bar image 5, eyes, brows and mouths 6, corneas and tongue 7,
	/// and eyelid variants 8. Every value is higher than the 2 given to the help root's canvas.
	/// Each path must exist under every block's _Block; a missing one makes Find return null, and
	/// the following GetComponent call throws, leaving later parts and later worms unchanged.
	/// </summary>
	void SetViewCandyBlockLayer(List<BlockManager>wormList)
	{
		foreach (BlockManager element in wormList) {
			element._Block.transform.Find("ring/bar/img").GetComponent<SpriteRenderer>().sortingOrder = 5;

			element._Block.transform.Find("ring/worm/Body_B").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 3;
			element._Block.transform.Find("ring/worm/Body_F").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 3;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone").GetComponent<SpriteRenderer>().sortingOrder = 4;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_R").GetComponent<SpriteRenderer>().sortingOrder = 4;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_L").GetComponent<SpriteRenderer>().sortingOrder = 4;

			// The open eye (6) sits under the cornea (7), and the closed and half-closed lids (8)
			// sit above both.
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Close_R").GetComponent<SpriteRenderer>().sortingOrder = 8;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_R").GetComponent<SpriteRenderer>().sortingOrder = 8;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_Bottom_R").GetComponent<SpriteRenderer>().sortingOrder = 8;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Close_L").GetComponent<SpriteRenderer>().sortingOrder = 8;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_L").GetComponent<SpriteRenderer>().sortingOrder = 8;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_Bottom_L").GetComponent<SpriteRenderer>().sortingOrder = 8;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Cornea_R/Cornea").GetComponent<SpriteRenderer>().sortingOrder = 7;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Cornea_L/Cornea").GetComponent<SpriteRenderer>().sortingOrder = 7;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/EyeBrow_R/EyeBrow_R").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/EyeBrow_L/EyeBrow_L").GetComponent<SpriteRenderer>().sortingOrder = 6;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Idle").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Angry").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_O").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Hit").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Sleep").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile_1").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Afraid").GetComponent<SpriteRenderer>().sortingOrder = 6;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Tongue").GetComponent<SpriteRenderer>().sortingOrder = 6;
			// The tongue gets 7 so it draws above the mouth sprites, which use 6.
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Tongue_Bone/Tongue").GetComponent<SpriteRenderer>().sortingOrder = 7;
		}
	}

	/// <summary>
	/// Walks the same paths as SetViewCandyBlockLayer and sets each sorting order to 0 rather than
	/// to a saved value. The two methods must list the same parts, or some part keeps its raised
	/// order.
	/// </summary>
	void ResetViewCandyBlockLayer(List<BlockManager>wormList)
	{
		foreach (BlockManager element in wormList) {
			element._Block.transform.Find("ring/bar/img").GetComponent<SpriteRenderer>().sortingOrder = 0;

			element._Block.transform.Find("ring/worm/Body_B").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Body_F").GetComponent<Anima2D.SpriteMeshInstance> ().sortingOrder = 0;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_R").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Head_Phone/HeadPhone_2_L").GetComponent<SpriteRenderer>().sortingOrder = 0;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Close_R").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_R").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Eye_Half_Close_Bottom_R").GetComponent<SpriteRenderer>().sortingOrder = 0;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Close_L").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_L").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Eye_Half_Close_Bottom_L").GetComponent<SpriteRenderer>().sortingOrder = 0;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/Cornea_R/Cornea").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/Cornea_L/Cornea").GetComponent<SpriteRenderer>().sortingOrder = 0;

			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_R/EyeBrow_R/EyeBrow_R").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Eye_L/EyeBrow_L/EyeBrow_L").GetComponent<SpriteRenderer>().sortingOrder = 0;
			
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Idle").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Angry").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_O").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Hit").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Sleep").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Smile_1").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Afraid").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/M_Tongue").GetComponent<SpriteRenderer>().sortingOrder = 0;
			element._Block.transform.Find("ring/worm/Bones/Root/Hip/Head/Head_1/Head_2/Face_Part/Mouth/Tongue_Bone/Tongue").GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
	}
}
