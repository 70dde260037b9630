/*
 * Shows a tutorial overlay for spreading jelly. Start locks orientation, builds its own sorted
 * canvas with a dark backdrop, highlights the 2x2 block of board cells at rows 3–4 and columns
 * 3–4, and shows a localized help dialog and a hand animation. Input is enabled about 0.5 s after
 * starting. showMatch and showMatchStop keep calling each other every 3 s to send stopHint to
 * those four candies. A Skip tap or FinishThisHelp leads to finishThisHelp, which resets
 * SpreadJellyHelpCount and destroys the overlay and this component; OnDisable then restores the
 * objective panel and unhooks the gesture handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Anima2D;
using LannoLin.Controllers;

public class SpreadJellyHelp : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Gate read by OnTouchUpEvent; only SetSkipBtnTap sets it true.
    /// </summary>
    private bool SkipBtnTap;
    private GameObject okBtn;
    private Text helpokText;
	/// <summary>
	/// The four hinted candies; showMatchStop and OnDisable fire stopHint on each non-null entry.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();

    /// <summary>
    /// Coroutine: setup happens at once, the hand animation waits 0.2 s, and input waits another
    /// 0.3 s.
    /// </summary>
    IEnumerator Start()
    {
        OrientationDetector.Instance.LockOrientation (lockScroll: true);
		boardCam=GameProcess.instance.boardCam;
		helpRoot = new GameObject("SpreadJellyHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		// z -500 moves the overlay toward the camera, and its own Canvas with overrideSorting and
		// sortingOrder 2 lets it sort apart from GamePlayUICanvas.
		helpRoot.transform.localPosition = new Vector3(0,0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color32 (32, 8, 37, 255);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x,blackBg.transform.localPosition.y, -6);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		#region MatchHint
		// Fixed cells at _BlockList rows 3 and 4, columns 3 and 4, in the same order as
		// blockViewlist below.
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList [3] [3]._Candy);
		candyList.Add(GamePlay.instance._BlockList [3] [4]._Candy);
		candyList.Add(GamePlay.instance._BlockList [4] [3]._Candy);
		candyList.Add(GamePlay.instance._BlockList [4] [4]._Candy);
		// Started by string so finishThisHelp can stop it with StopCoroutine("showMatch").
		StartCoroutine("showMatch");
		blockViewlist.Add (GamePlay.instance._BlockList [3] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);

		// Highlights the four cells and records them in HelpMatchCandyCount, which FinishThisHelp
		// and the Skip path clear again.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		// Portrait only: moves the objective panel's parent to z -650; OnDisable returns it to 0
		// under the same orientation check.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}
		#endregion


		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
		// Zero scale at creation; the StartAnimation trigger is then set on the dialog's Animator.
		helpDialog.transform.localScale = Vector3.zero;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_SpreadJelly");
		Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x,fairyPos.y,-5);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 250);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (125, 275);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);
        // Landscape leaves the root at scale 1; positions exist only for LandscapeLeft and
        // Portrait, and other orientations keep the prefab's.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (0.2f);
		// The hand animation runs over the same four cells; 1 and 3 are passed to BlackBgHelp
		// unchanged.
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist, 1, 3));

        yield return new WaitForSeconds(0.3f);
		InputController.Instance.EnableInput();
	}
    /// <summary>
    /// Clears isHelpOn and the highlight at once, then calls finishThisHelp by its exact lowercase
    /// name 0.1 s later.
    /// </summary>
    public void FinishThisHelp()
    {
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
        Invoke("finishThisHelp", 0.1f);
    }
    /// <summary>
    /// Unlocks Skip and restores the button image and label to full alpha; the null checks cover
    /// the case where GenerateSkipBtn has not run.
    /// </summary>
    void SetSkipBtnTap()
    {
        SkipBtnTap = true;
		if (okBtn != null) {
			okBtn.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
		}

        if (helpokText != null)
        {
            helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 1);
        }
    }
    void OnEnable()
    {
        //Actions

		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }
    /// <summary>
    /// Runs when finishThisHelp destroys the component. The portrait check mirrors Start so z goes
    /// back to 0, and each non-null candy gets stopHint.
    /// </summary>
    void OnDisable()
    {
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
			Vector3 localPosition = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			localPosition.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = localPosition;
		}

		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		StopCoroutine("showMatchStop");
		if (candyList.Count > 0) {
			foreach (var item in candyList) {
				if (item != null) {
					item.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
		}
    }

    /// <summary>
    /// Named SkipBtn because OnTouchUpEvent matches hits by name; starts at alpha 0.5 and is
    /// positioned only for LandscapeLeft and Portrait.
    /// </summary>
    void GenerateSkipBtn()
    {
		okBtn = null;
		okBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		okBtn.name = "SkipBtn";
		okBtn.transform.SetParent(helpRoot.transform);
		okBtn.transform.localScale = new Vector3(1, 1, 1);
		okBtn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0, -470, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0, -350, -210);

		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
						okBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		GameObject okBtnText = okBtn.transform.Find("btnTxt").gameObject;
		helpokText = null;
		helpokText = okBtnText.GetComponent<Text>();

		helpokText.gameObject.AddComponent<LocaleText_uGUI>();
		helpokText.setTextWithID ("txt_skip");
		helpokText.color = new Color(helpokText.color.r, helpokText.color.g, helpokText.color.b, 0.5f);
    }

    /// <summary>
    /// A ray from the board camera through the screen point is cast in 2D up to length 10 on layer
    /// 8 alone (1 &lt;&lt; 8); buttons are told apart by GameObject name.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray= boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
		///Where our ray hit in World-Space?
		//If we hit a collider, do stuff
		if (hit.collider != null)
		{
			if(hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
		        InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput ();
                UIAudioController.Instance.PlayButtonTapSound ();
			}
            // Needs both canInput and SkipBtnTap; clears the highlight now and finishes 0.5 s
            // later.
            if (hit.transform.name.Equals("SkipBtn") && InputController.canInput && SkipBtnTap) { 
				UIAudioController.Instance.PlayButtonTapSound ();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();

				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke("finishThisHelp", 0.5f);
			}
        }
	}
    /// <summary>
    /// Stops both hint coroutines, unpauses the game, zeroes SpreadJellyHelpCount, unlocks
    /// orientation, and destroys helpRoot (with the backdrop, dialog and button) and then this
    /// component.
    /// </summary>
    public void finishThisHelp()
    {
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
        GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.SpreadJellyHelpCount = 0;
		OrientationDetector.Instance.UnlockOrientation (lockScroll: true);
		Destroy(helpRoot);
        Destroy(GetComponent<SpreadJellyHelp>());
    }

	/// <summary>
	/// After 3 s, hands off to showMatchStop while candyList holds entries.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds(3);
		if (candyList.Count > 0)
		{	
			foreach (var item in candyList) {
				if (item != null) {
				}
			}
			StartCoroutine("showMatchStop");
		}
	}

	/// <summary>
	/// After 3 s, fires stopHint on each non-null candy and restarts showMatch. This gives one
	/// stopHint every 6 s until the coroutines are stopped or the list is empty.
	/// </summary>
	IEnumerator showMatchStop()
	{
		yield return new WaitForSeconds(3);
		if (candyList.Count > 0)
		{
			foreach (var item in candyList) {
				if (item != null) {
					item.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}
}
