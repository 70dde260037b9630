/*
 * Runs a one-step tutorial overlay. Start builds a sorted canvas root under the gameplay UI, dims
 * the board except for twelve listed blocks, moves the objective panel to z -650 in portrait,
 * opens the HelpDiloguePopup screen through StackManager and re-enables input after 0.5 s.
 * FinishThisHelp, or a hit on SkipBtn, later schedules finishThisHelp, which resets
 * ColoredFruitBasketHelpCount, unpauses, unlocks orientation and destroys the root and this
 * component. Destroying the component runs OnDisable, which restores the objective panel and
 * removes the touch handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections.Generic;

public class ColoredGumBallHelp : MonoBehaviour
{
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	/// <summary>
	/// Parent of the dim background; finishThisHelp destroys it whole.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;	
	private Camera boardCam;
	private List<GameObject> candyList = new List<GameObject> ();

	/// <summary>
	/// Runs as a coroutine so input can be re-enabled after a delay. The orientation locked here is
	/// unlocked only in finishThisHelp.
	/// </summary>
	private IEnumerator Start ()
	{
		OrientationDetector.Instance.LockOrientation (true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("ColoredGumBallHelp");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();
		// The own Canvas with overrideSorting lets sortingOrder 2 apply to the tutorial no matter
		// what order the parent canvas has.
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;
		GameObject blackBg = GameObject.Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32 (32, 8, 37, 255);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345, -500, -600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378, -1200);

		candyList.Clear ();
		// Six candies at first index 5 to 7 and second index 2 and 6.
		candyList.Add (GamePlay.instance._BlockList [5] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [6]._Candy);
		candyList.Add (GamePlay.instance._BlockList [6] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [6] [6]._Candy);
		candyList.Add (GamePlay.instance._BlockList [7] [2]._Candy);
		candyList.Add (GamePlay.instance._BlockList [7] [6]._Candy);
		// The six candy blocks come first, then the six at second index 3 and 5 on the same first
		// indices; all twelve go to BlackBgBlock. Unlike ColorChangerHelp, this list is not copied
		// into HelpMatchCandyCount.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [5] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [2]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [6]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [6] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [5]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		// Only portrait moves the objective panel's parent to z -650, and OnDisable sets it back
		// to 0.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 objTransformPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objTransformPos.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objTransformPos;
		}
		// The dialog here is a StackManager screen rather than a prefab instantiated under
		// helpRoot.
		StackManager.Instance.SpawnUIScreen ("HelpDiloguePopup", false, true);

		yield return new WaitForSeconds (.5f);
		InputController.Instance.EnableInput ();
	}

	/// <summary>
	/// Invokes the lowercase finishThisHelp by name after 0.1 s. The two names differ only in case,
	/// and Invoke looks the method up by its string.
	/// </summary>
	public void FinishThisHelp ()
	{
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		Invoke ("finishThisHelp", .1f);
	}

	/// <summary>
	/// Both touch-up and mouse-up events go to one handler, and OnDisable removes both.
	/// </summary>
	void OnEnable ()
	{ 
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;

	}

	/// <summary>
	/// Runs when finishThisHelp destroys this component. The z reset applies in portrait only, but
	/// overrideSorting is turned off in any orientation.
	/// </summary>
	void OnDisable ()
	{
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 objTransformPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			objTransformPos.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = objTransformPos;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = false;

		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;


	}

	private void GenerateSkipBtn ()
	{
		
		GameObject btnSkipPrefab = GameObject.Instantiate (GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		// Must match the name OnTouchUpEvent compares hits against.
		btnSkipPrefab.name = "SkipBtn";
		btnSkipPrefab.transform.SetParent (helpRoot.transform);
		btnSkipPrefab.transform.localScale = new Vector3 (1, 1, 1);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0, -490, -210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0, -350, -210);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape) {
			btnSkipPrefab.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
			
		} else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			btnSkipPrefab.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
			
		}
		GameObject skiptxtPrefab = btnSkipPrefab.transform.Find ("btnTxt").gameObject;
		Text skiptxt = skiptxtPrefab.GetComponent<Text> ();
		skiptxt.gameObject.AddComponent<LocaleText_uGUI> ();
		skiptxt.setTextWithID ("txt_skip");
	}

	/// <summary>
	/// Only colliders on layer 8 within 10 units of the ray origin are hit, and they are matched by
	/// GameObject name.
	/// </summary>
	void OnTouchUpEvent (Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10.0f, 1 << 8);
		if (hit.collider != null) {
			
			if (hit.transform.name.Equals ("btnPurple(Clone)")) {
				if (InputController.canInput) {
					
					InputController.Instance.DisableInputForDelay (0.5f);
					InputController.Instance.EnableInput ();
					
					UIAudioController.Instance.PlayButtonTapSound ();
				}
			}
			
			// Acts only while InputController.canInput is true, and waits 0.5 s before
			// finishThisHelp.
			if (hit.transform.name.Equals ("SkipBtn")) {
				if (InputController.canInput) {
					UIAudioController.Instance.PlayButtonTapSound ();
					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					
					BlackBgHelp.instance.BlackBgBlockDisable ();
					Invoke ("finishThisHelp", .5f);
				}
			}
		}
		

	}

	/// <summary>
	/// Resets ColoredFruitBasketHelpCount to 0, unpauses, unlocks the orientation locked in Start,
	/// then destroys helpRoot and this component, which triggers OnDisable.
	/// </summary>
	public void finishThisHelp ()
	{
		GamePlay.instance.ColoredFruitBasketHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		OrientationDetector.Instance.UnlockOrientation (true);
		Destroy (helpRoot);
		Destroy (transform.GetComponent<ColoredGumBallHelp> ());
	}
}
