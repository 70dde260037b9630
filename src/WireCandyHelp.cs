/*
 * Runs a one-off tutorial overlay that highlights the two board cells _BlockList[1][4] and
 * _BlockList[2][4] and explains them in a localized help dialog. Start builds a separately sorted
 * canvas under the gameplay UI and fills it with a dimmed backdrop and the dialog. It hands the
 * two blocks to BlackBgHelp for highlighting and a hand animation, then re-enables input.
 * Meanwhile showMatch and showMatchStop restart each other on 3-second waits, sending "stopHint"
 * to both candies every six seconds. Touch-up events raycast the board camera for the skip button,
 * and both skipping and FinishThisHelp end in finishThisHelp, which stops the loop, restores game
 * state and destroys the overlay and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WireCandyHelp : MonoBehaviour {
	Transform block;
	Transform candy;
	GameObject maskBg;
	/// <summary>
	/// Root of every object this help creates, so destroying it in finishThisHelp removes the
	/// backdrop, the dialog and any skip button together.
	/// </summary>
	GameObject helpRoot;
	Transform block1, block2;
	Camera boardCam;
	/// <summary>
	/// Candies that receive "stopHint" in showMatchStop; it is filled once in Start, and entries
	/// that become null are skipped by both loops.
	/// </summary>
	List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Runs as a coroutine: all setup happens in the first frame, the hand animation starts 0.2 s
	/// later, and input returns 0.3 s after that.
	/// </summary>
	IEnumerator Start() {
		Singleton<OrientationDetector>.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("WireCandyHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
        // Its own Canvas with overrideSorting and sortingOrder 2 draws the overlay above the rest
        // of GamePlayUICanvas, whatever its place in the hierarchy.
        helpRoot.AddComponent<Canvas>();
        helpRoot.GetComponent<Canvas>().overrideSorting = true;
        helpRoot.GetComponent<Canvas>().sortingOrder = 2;

        GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
        blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f, 8f/255f, 37f/255f, 1f);

        // Keeps the backdrop's anchored x and y but sets its z to 0 relative to helpRoot, which
        // itself sits at local z -500.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500, -600);
        BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200);

        candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [1] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [4]._Candy);
		// Started by string name so that finishThisHelp can stop it with
		// StopCoroutine("showMatch").
		StartCoroutine ("showMatch");

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);

        // The same list goes to BlackBgHelp, to HelpMatchCandyCount and later to
        // StartHandAnimation, so all three refer to the same two blocks.
        BlackBgHelp.instance.BlackBgBlock(blockViewlist);

        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

        // In portrait the objective panel's parent moves to z -650; OnDisable sets it back to 0,
        // but only if the orientation is portrait at that moment.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 temp = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            temp.z = -650f;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
        }

        GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -7.6f);
		// Starts at zero scale, and nothing in this class rescales it, so its visible size is left
		// to the StartAnimation trigger below.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_wirerblock");

        Vector3 fairyPos = helpDialog.transform.Find("Fairy").localPosition;
        helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y, -5f);

        helpDialog.transform.Find("tag").gameObject.SetActive(false);
        helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

        BlackBgHelp.instance.PortraitPosition = new Vector2(125, -250);
        BlackBgHelp.instance.LandScapePosition = new Vector2(125, -150);

        BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
        BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36, -10);

        // Only LandscapeRight and Portrait are handled; any other orientation leaves the dialog at
        // the localPosition set above.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (0.2f);

		StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));

		yield return new WaitForSeconds (0.3f);

		// Input comes back about 0.5 s after Start began, once both waits have passed.
		Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput ();
	}
	/// <summary>
	/// Clears the help flag, the counted blocks and the highlight at once, then runs finishThisHelp
	/// 0.1 s later through Invoke, which looks it up by name.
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
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Runs when finishThisHelp destroys this component: it undoes Start's z shift of the objective
	/// panel, turns off its sorting override and unsubscribes both gesture events.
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
	}
	/// <summary>
	/// Names the button "SkipBtn", the exact name OnTouchUpEvent compares hits against; in
	/// orientations other than LandscapeRight and Portrait it keeps the prefab's position.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject skipBtn= (GameObject)Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent (helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1f,1f,1f);

        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -490, -210);
        btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
        }
        else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
        }

		GameObject btnTxt = skipBtn.transform.Find("btnTxt").gameObject;
		Text btnText = btnTxt.GetComponent<Text> ();
		btnText.gameObject.AddComponent<LocaleText_uGUI> ();
		btnText.setTextWithID ("txt_skip");
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		// Casts a 2D ray from the board camera through the touch point, up to 10 units long and
		// against FrontLayer only; hits are told apart purely by GameObject name.
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hitObj = Physics2D.Raycast (ray.origin, ray.direction, 10, 1 << LayerMask.NameToLayer ("FrontLayer"));
		if (hitObj.collider != null) {
			// Instantiated prefabs get the "(Clone)" suffix, so this matches a copy of the
			// btnPurple prefab that has not been renamed.
			if (hitObj.transform.name.Equals ("btnPurple(Clone)")) {
				if (LannoLin.Controllers.InputController.canInput) {
					Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay (0.5f);
                    Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();	

					Singleton<UIAudioController>.Instance.PlayButtonTapSound ();

				}
			}
			if (hitObj.transform.name.Equals ("SkipBtn")) {
				if (LannoLin.Controllers.InputController.canInput) {
					Singleton<UIAudioController>.Instance.PlayButtonTapSound ();

                    // Does the same clearing as FinishThisHelp but waits 0.5 s before teardown and
                    // does not touch GamePlay.instance.isHelpOn.
                    GamePlayUI.instance.HelpMatchCandyCount.Clear();
                    BlackBgHelp.instance.BlackBgBlockDisable();

                    Invoke ("finishThisHelp", 0.5f);
				}
			}
		}
	}
	/// <summary>
	/// Stops both hint coroutines by name, resets WireCandyHelpCount to 0, unpauses, unlocks
	/// orientation, then destroys helpRoot and this component, which triggers OnDisable.
	/// </summary>
	public void finishThisHelp()
	{
        StopCoroutine("showMatch");
        StopCoroutine ("showMatchStop");
		GamePlay.instance.WireCandyHelpCount = 0;
        GamePlayUI.instance.disablehelpOnScreen ();
        GamePlayUI.instance.isGamePaused = false;
        Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
        Destroy (helpRoot);
        Destroy (transform.GetComponent<WireCandyHelp> ());
    }
	/// <summary>
	/// First half of a 6-second cycle: it waits 3 s, walks the list without acting on it, then
	/// starts showMatchStop; an empty candyList ends the cycle.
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
	/// Second half: 3 s later it sends "stopHint" to each candy still present and restarts
	/// showMatch, so the triggers land 6 s, 12 s, 18 s and so on after Start.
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
