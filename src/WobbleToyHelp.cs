/*
 * Runs a one-off tutorial overlay that highlights seven board cells and explains them in a
 * localized help dialog. Start builds the sorted overlay canvas, backdrop and dialog, passes the
 * cells to BlackBgHelp for highlighting and a hand animation, and re-enables input after two short
 * waits. showMatch and showMatchStop restart each other every 3 s, sending "stopHint" to the seven
 * candies. A skip button can be built half transparent and does nothing when tapped until
 * SetSkipBtnTap raises its alpha and sets SkipBtnTap. Both the skip path and FinishThisHelp lead
 * to finishThisHelp, which stops the loop, restores game state and destroys the overlay and this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WobbleToyHelp : MonoBehaviour {
	Transform block;
	Transform candy;
	GameObject maskBg;
	/// <summary>
	/// Root of every object this help creates, so destroying it removes the backdrop, the dialog
	/// and the skip button together.
	/// </summary>
	GameObject helpRoot;
	Transform block1, block2;
	Camera boardCam;
	/// <summary>
	/// Gate for the skip button: OnTouchUpEvent ignores skip taps while this is false, and only
	/// SetSkipBtnTap sets it to true.
	/// </summary>
	bool SkipBtnTap;
	/// <summary>
	/// The skip button instance, kept so that SetSkipBtnTap can raise its image to full alpha.
	/// </summary>
	GameObject okBtn;
	Text helpokText;
	/// <summary>
	/// Candies that receive "stopHint" in showMatchStop and in OnDisable; null entries are skipped.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Setup runs in the first frame; the hand animation follows 0.2 s later and input returns 0.3
	/// s after that.
	/// </summary>
	IEnumerator Start() {
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("WobbleToyHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
        helpRoot.AddComponent<Canvas>();
        // Its own Canvas with overrideSorting and sortingOrder 2 draws the overlay above the rest
        // of GamePlayUICanvas.
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f, 8f/255f, 37f/255f, 1f);

		// Replaces the z of 0 set through anchoredPosition3D above with -6, leaving x and y
		// unchanged.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);
        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        List<BlockManager> blockViewlist = new List<BlockManager>();

		candyList.Clear ();
		// Seven cells: row 1 columns 2 to 6, plus row 2 columns 3 and 5; blockViewlist below lists
		// the same cells in the same order.
		candyList.Add (GamePlay.instance._BlockList [1] [2]._Candy);
        candyList.Add (GamePlay.instance._BlockList [1] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [1] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [1] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [1] [6]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [3]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [5]._Candy);
        // Started by string name so that finishThisHelp and OnDisable can stop the cycle with
        // StopCoroutine.
        StartCoroutine ("showMatch");

		blockViewlist.Add(GamePlay.instance._BlockList [1] [2]);
        blockViewlist.Add(GamePlay.instance._BlockList [1] [3]);
		blockViewlist.Add(GamePlay.instance._BlockList [1] [4]);
		blockViewlist.Add(GamePlay.instance._BlockList [1] [5]);
		blockViewlist.Add(GamePlay.instance._BlockList [1] [6]);
		blockViewlist.Add(GamePlay.instance._BlockList [2] [3]);
		blockViewlist.Add(GamePlay.instance._BlockList [2] [5]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        // HelpMatchCandyCount, BlackBgHelp and StartHandAnimation all receive the same seven
        // blocks.
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // In portrait the objective panel's parent moves to z -650; OnDisable resets it to 0 only
        // if the orientation is still portrait then.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            temp.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
        }

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
		// Starts at zero scale; nothing in this class rescales it, so its visible size is left to
		// the StartAnimation trigger.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_FruitBlock");

        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);

        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

        BlackBgHelp.instance.PortraitPosition = new Vector2(125, -250);
        BlackBgHelp.instance.LandScapePosition = new Vector2(125, -150);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);

        // Only LandscapeRight and Portrait reposition the dialog; other orientations keep the
        // localPosition set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (0.2f);
		// The arguments 4 and 3 are passed to StartHandAnimation as they are, together with the
		// seven blocks.
		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 4, 3));

		yield return new WaitForSeconds (0.3f);

		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput ();
   
	}
	/// <summary>
	/// Clears the help flag, the counted blocks and the highlight at once, then calls
	/// finishThisHelp by name 0.1 s later.
	/// </summary>
	public void FinishThisHelp()
	{
        GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();

        Invoke("finishThisHelp", 0.1f);
	}
	/// <summary>
	/// Sets the flag and raises the button image and its text from the 0.5 alpha given in
	/// GenerateSkipBtn to 1; the null checks let this run before the button exists.
	/// </summary>
	void SetSkipBtnTap()
	{
		SkipBtnTap = true;
		if(okBtn!=null)
		{
			okBtn.GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		if(helpokText!=null)
		{
			helpokText.color = new Color (helpokText.color.r,helpokText.color.g,helpokText.color.b,1f);
		}
	}
	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Runs when finishThisHelp destroys the component. Besides restoring the objective panel and
	/// unsubscribing, it stops showMatchStop and sends "stopHint" to each remaining candy at once,
	/// so the trigger arrives even if the cycle is cut off early.
	/// </summary>
	void OnDisable()
	{
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            temp.z = 0f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
        }
        GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;

        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		StopCoroutine ("showMatchStop");
		if (candyList.Count > 0) {
            foreach (GameObject g in candyList) {
				if (g != null) {
					g.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
		}
	}
	/// <summary>
	/// Builds the skip button with its image and text at alpha 0.5, the look that matches
	/// SkipBtnTap being false, and stores both in fields for SetSkipBtnTap.
	/// </summary>
	void GenerateSkipBtn()
	{
		okBtn=null;
		okBtn= (GameObject)Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		// OnTouchUpEvent finds the button by this exact name.
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent (helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1f,1f,1f);
		okBtn.GetComponent<Image>().color = new Color(1f,1f,1f,0.5f);

        // In portrait the button goes to y -470; in orientations other than LandscapeRight and
        // Portrait it keeps the prefab's position.
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

        GameObject btnTxt = okBtn.transform.Find("btnTxt").gameObject;
		helpokText=null;
		helpokText = btnTxt.GetComponent<Text> ();
		helpokText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpokText.setTextWithID ("txt_skip");
		// Keeps the localized text's RGB and only lowers its alpha, to match the image.
		helpokText.color = new Color (helpokText.color.r,helpokText.color.g,helpokText.color.b,0.5f);
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		// Casts a 2D ray from the board camera through the touch point, 10 units long and against
		// FrontLayer only; hits are matched by GameObject name.
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hitObj = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << LayerMask.NameToLayer ("FrontLayer"));
		if (hitObj.collider != null) {
			// The "(Clone)" suffix matches a copy of the btnPurple prefab that has not been
			// renamed.
			if (hitObj.transform.name.Equals ("btnPurple(Clone)")) {
				if (LannoLin.Controllers.InputController.canInput) {
					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay (0.5f);
                    Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
					

					Singleton<UIAudioController>.Instance.PlayButtonTapSound ();

				}
			}
			if (hitObj.transform.name.Equals ("SkipBtn")) {
				if (LannoLin.Controllers.InputController.canInput) {
					// Needs both canInput and SkipBtnTap; a tap while either is false is dropped
					// without sound.
					if (SkipBtnTap) {
						Singleton<UIAudioController>.Instance.PlayButtonTapSound ();

                        GamePlayUI.instance.HelpMatchCandyCount.Clear();
                        BlackBgHelp.instance.BlackBgBlockDisable();

                        // Waits 0.5 s before teardown and, unlike FinishThisHelp, leaves
                        // GamePlay.instance.isHelpOn unchanged.
                        Invoke ("finishThisHelp", 0.5f);
					}
				}
			}
		}
	}
	/// <summary>
	/// Stops both hint coroutines, clears the help screen, unpauses, resets WobbleToyHelpCount to
	/// 0, unlocks orientation and destroys helpRoot and this component.
	/// </summary>
	public void finishThisHelp()
	{
        StopCoroutine("showMatch");
        StopCoroutine ("showMatchStop");
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.WobbleToyHelpCount = 0;
        Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
        Destroy (helpRoot);
        Destroy (transform.GetComponent<WobbleToyHelp> ());
    }
	/// <summary>
	/// Waits 3 s, walks the list without acting on it, then starts showMatchStop; an empty
	/// candyList ends the cycle.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
            foreach (GameObject g in candyList) {
				if (g != null) {
                }
            }
			StartCoroutine ("showMatchStop");
		}
	}
	/// <summary>
	/// After 3 s more it sends "stopHint" to each remaining candy and restarts showMatch, giving
	/// triggers at 6 s, 12 s and so on after Start.
	/// </summary>
	IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds (3f);
		if (candyList.Count > 0) {
            foreach (GameObject g in candyList) {
				if (g != null) {
					g.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine ("showMatch");
		}
	}
}
