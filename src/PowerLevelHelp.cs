/*
 * Runs a two-step tutorial for a level that introduces a power: swap, hammer, horizontal stripe or
 * vertical stripe, chosen by comparing UserProfile.CurrentLevel with four level numbers. OnEnable
 * works out those numbers from profile data and hooks touch-up events. Start dims the screen,
 * shows a help dialog and, through showPower, leaves one power button visible with a pointing
 * hand. Public methods that nothing in this class calls drive the rest: finish1Start2 runs Start2,
 * which rebuilds the overlay around one board block, and finishHelp1 leads to finishHelp, which
 * ends in callMe or, on the swap level, swapDone. Every overlay object lives under helpRoot, and
 * callMe destroys it and this component, so OnDisable then undoes the orientation lock, canvas
 * sorting and event hooks.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;

public class PowerLevelHelp : MonoBehaviour
{
		Transform block;
		Transform candy;
		GameObject maskBg;
		GameObject helpRoot;
		GameObject hand;
		Transform block1;
		Transform block2;
		Camera boardCam;
		GameObject handParent;
	/// <summary>
	/// Level that gets the swap tutorial; no profile data read in OnEnable changes it.
	/// </summary>
	int SwapPowerLevel = 17;
	/// <summary>
	/// Defaults for the other three tutorial levels, overwritten in OnEnable when the profile lists
	/// the matching Desc_obj.
	/// </summary>
	int hammerLevel = 11;
	int HStripeLevel = 15;
	int VStripeLevel = 19;
		/// <summary>
		/// Locks orientation for the whole tutorial, resolves the per-power tutorial levels and
		/// subscribes the tap handler.
		/// </summary>
		void OnEnable() {
				Singleton<OrientationDetector>.Instance.LockOrientation (true);
				// First pass: each unlock entry with a known Desc_obj sets that power's level,
				// unknown names are ignored, and a repeated name keeps the last entry's value.
				UserProfile.instance.ObjUnlockDetails.lst_ObjectUnlock.ForEach(o=> 
					{
						switch(o.Desc_obj)
						{
						case "Hammer":
							this.hammerLevel=o.Level_obj;
							break;
						case "Horizontal_Stripe":
							this.HStripeLevel=o.Level_obj;
							break;
						case "Vertical_Stripe":
							this.VStripeLevel=o.Level_obj;
							break;
						}
					});
				// Inside the sequence range (both ends inclusive) a second pass runs and overrides
				// the first, e.g. unlock Hammer at 11 and sequence Hammer at 25 leave hammerLevel
				// at 25.
				if (UserProfile.CurrentLevel >= UserProfile.instance.levelSequenceDetails.startLevel && UserProfile.CurrentLevel <= UserProfile.instance.levelSequenceDetails.endLevel) 
				{
					UserProfile.instance.levelSequenceDetails.objectSequence.ForEach (o => {
						switch (o.Desc_obj) {
						case "Hammer":
						this.hammerLevel = o.Level_obj;
							break;
						case "Horizontal_Stripe":
						this.HStripeLevel = o.Level_obj;
							break;
						case "Vertical_Stripe":
						this.VStripeLevel = o.Level_obj;
							break;
						}
					});
				}
						// Touch-up and mouse-button-up both feed OnTouchUpEvent; OnDisable removes
						// exactly these two handlers, so the pair must stay matched.
						IT_Gesture.onTouchUpE += this.OnTouchUpEvent;
						IT_Gesture.onMouse1UpE += this.OnTouchUpEvent;
		}
		/// <summary>
		/// Builds the first help screen; as a coroutine it runs up to its first yield on the first
		/// frame and finishes after the 0.3 s wait.
		/// </summary>
		IEnumerator Start() {
						// In portrait the objectives panel is pushed to z -650 so it sits in front
						// of the dim layer; Start2 and OnDisable set it back to 0.
						if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
								Vector3 pos1 = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
								pos1.z = -650f;
								GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos1;
						}
						boardCam = GameProcess.instance.boardCam;
						// helpRoot holds every overlay object; later steps find children by their
						// "(Clone)" names, so the prefab names must not change.
						helpRoot = new GameObject ("PowerLevelHelp");
						helpRoot.AddComponent <RectTransform> ();
						helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
						helpRoot.transform.localPosition = new Vector3 (0, 0, -500);
						helpRoot.transform.localScale = Vector3.one;
						helpRoot.AddComponent<PowerHide> ();

						// A Canvas with override sorting at order 2 draws the overlay above the
						// game UI; showPower lifts the chosen power button to the same order.
						helpRoot.AddComponent <Canvas> ();
						helpRoot.GetComponent <Canvas> ().overrideSorting = true;
						helpRoot.GetComponent <Canvas> ().sortingOrder = 2;
						
						GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
						blackBg.transform.SetParent (helpRoot.transform);
						// Keeps the prefab's anchored x and y but forces z to 0.
						blackBg.GetComponent <RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent <RectTransform> ().anchoredPosition.x, blackBg.GetComponent <RectTransform> ().anchoredPosition.y, 0);
						blackBg.transform.Find ("BlackBg").gameObject.FadeInAlpha (0.2f, 0.92f);
						GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
						helpDialog.transform.SetParent (helpRoot.transform);
						// The dialog starts at zero scale; the StartAnimation trigger set further
						// down is what shows it.
						helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x-100f, 320, -7.6f);
						helpDialog.transform.localScale = Vector3.zero;

						Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
						helpDialog.transform.Find ("Fairy").localPosition = new Vector3( fairyPos.x, fairyPos.y, -5f);

						/***************LOCALIZATION START******************/
						GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
						helptextObj.transform.GetComponent<RectTransform>().sizeDelta=new Vector2(320,200);
						
						Text helpText = helptextObj.GetComponent<Text> ();
						helpText.gameObject.AddComponent<LocaleText_uGUI> ();
						// Swap is tested first, so it wins if another power shares its level; a
						// level matching none of the four leaves the prefab's text unchanged.
						if (UserProfile.CurrentLevel == SwapPowerLevel) 
						{
								helpText.setTextWithID ("txt_help_swappower_2");
						} else if (UserProfile.CurrentLevel == hammerLevel) 
						{
			helpText.setTextWithID ("txt_help_HammerPpwer_1");
						} else if (UserProfile.CurrentLevel == HStripeLevel) 
						{
			helpText.setTextWithID ("txt_help_HorizontalStripe_1");
						} else if (UserProfile.CurrentLevel == VStripeLevel) 
						{
			helpText.setTextWithID ("txt_help_VerticleStripe_1");
						}
						/***************LOCALIZATION ENDS******************/
						/***************POSITIONING START******************/

						helpDialog.GetComponent <Animator> ().SetTrigger ("StartAnimation");
						List <BlockManager> blockViewlist = new List<BlockManager> ();
						// An empty list means no board block is uncovered during this first step.
						BlackBgHelp.instance.BlackBgBlock (blockViewlist);
						BlackBgHelp.instance.PortraitPosition = new Vector2 (125, -250f);
						BlackBgHelp.instance.LandScapePosition = new Vector2 (150, -131);
						BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, 9);
						BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, 9);
						RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
						
						// Only LandscapeLeft and Portrait move the dialog, and only LandscapeLeft
						// moves its tag; any other orientation keeps the prefab placement.
						if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
								helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
								TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
						} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
								helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
						}
						// showPower runs 0.1 s later while this coroutine goes on to its own 0.3 s
						// wait.
						Invoke ("showPower", 0.1f);
						yield return new WaitForSeconds (0.3f);
						// Input comes back only after the wait, by which time showPower has
						// already run.
						InputController.Instance.EnableInput ();
				}
		/// <summary>
		/// Opens the power panel at index 0 and keeps only buttons whose name contains this level's
		/// digit: "1" for hammer, "2" for horizontal stripe, "4" for vertical stripe, and "3" for
		/// swap and any other level. All other buttons are hidden. Each kept button is lifted to
		/// sorting order 2 and gets a hand prefab child with its HandClick animation, offset
		/// differently in LandscapeLeft than in every other orientation. If several names contain
		/// the digit, each gets a hand, and handParent keeps only the last one.
		/// </summary>
		void showPower()
		{
			GamePlayUI.instance.ShowPowerPanel (0);
				if (UserProfile.CurrentLevel ==  hammerLevel) {
						for (int i=0; i<PowerPanel.instance.powersList.Count; i++) {
								// Contains matches the digit anywhere in the GameObject name.
								if (PowerPanel.instance.powersList [i].name.Contains ("1")) {
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().overrideSorting = true;
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().sortingOrder = 2;
										handParent = (GameObject)Instantiate (GamePlayUI.instance.PrefabhandParent);
										handParent.transform.SetParent (PowerPanel.instance.powersList [i]);
										if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (45, 10, 0);
										} else {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (40, -05, 0);
										}
										handParent.transform.GetComponent<Animator> ().SetBool ("HandClick", true);
										
								} else {
										PowerPanel.instance.powersList [i].gameObject.SetActive (false);
								}
						}
			
				} else if (UserProfile.CurrentLevel ==  HStripeLevel) {
			
						for (int i=0; i<PowerPanel.instance.powersList.Count; i++) {
								if (PowerPanel.instance.powersList [i].name.Contains ("2")) {
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().overrideSorting = true;
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().sortingOrder = 2;
										handParent = (GameObject)Instantiate (GamePlayUI.instance.PrefabhandParent);
										handParent.transform.SetParent (PowerPanel.instance.powersList [i]);
										if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (45, 10, 0);
										} else {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (40, -05, 0);
										}
										handParent.transform.GetComponent<Animator> ().SetBool ("HandClick", true);
								} else {
										PowerPanel.instance.powersList [i].gameObject.SetActive (false);
								}
								
						}
				} else if (UserProfile.CurrentLevel ==  VStripeLevel) {
			
						for (int i=0; i<PowerPanel.instance.powersList.Count; i++) {
								if (PowerPanel.instance.powersList [i].name.Contains ("4")) {
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().overrideSorting = true;
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().sortingOrder = 2;
										handParent = (GameObject)Instantiate (GamePlayUI.instance.PrefabhandParent);
										handParent.transform.SetParent (PowerPanel.instance.powersList [i]);
										if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (45, 10, 0);
										} else {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (40, -05, 0);
										}
										handParent.transform.GetComponent<Animator> ().SetBool ("HandClick", true);
								} else {
										PowerPanel.instance.powersList [i].gameObject.SetActive (false);
								}
						}
				} else {
						// This branch serves the swap level and any level that matches none of the
						// three power levels.
						for (int i=0; i<PowerPanel.instance.powersList.Count; i++) {
								if (PowerPanel.instance.powersList [i].name.Contains ("3")) {
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().overrideSorting = true;
										PowerPanel.instance.powersList [i].GetComponent <Canvas> ().sortingOrder = 2;
										handParent = (GameObject)Instantiate (GamePlayUI.instance.PrefabhandParent);
										handParent.transform.SetParent (PowerPanel.instance.powersList [i]);
										if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (45, 10, 0);
										} else {
												handParent.transform.localPosition = Vector3.zero + new Vector3 (40, -05, 0);
										}
										handParent.transform.GetComponent<Animator> ().SetBool ("HandClick", true);
								} else {
										PowerPanel.instance.powersList [i].gameObject.SetActive (false);
								}
						}
				}
		}
		/// <summary>
		/// Ends the first step by clearing the block highlight and removing the hand, then starts
		/// the second step; Start2 is started by name.
		/// </summary>
		public void finish1Start2() {
				BlackBgHelp.instance.BlackBgBlockDisable ();
				if (handParent != null) {
						Destroy (handParent.gameObject);
						handParent = null;
				}
				StartCoroutine ("Start2");
		}
		
		/// <summary>
		/// Swaps the first dialog for a second one that points at a single board block chosen by
		/// level. Unlike Start, it tests hammer first, so the swap level falls to the final else
		/// branch.
		/// </summary>
		IEnumerator Start2() {
				// The objectives panel goes back to z 0 without override sorting while the screen
				// is rebuilt; near the end of this method it is raised again in portrait.
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
						Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
						pos.z = 0;
						GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
		
						GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = false;
				}
				GamePlayUI.instance.HidePowerPanel ();
				// The black background is looked up with a null check, but HelpBox1(Clone) must
				// exist or the next Find throws.
				if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
						helpRoot.transform.Find ("BlackBgHelp(Clone)").transform.Find ("BlackBg").gameObject.FadeOutAlpha (0.2f,0f, true);
				}
				GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
				// Disabling the Animator stops it from driving the dialog while DOScale shrinks it
				// over 0.25 s.
				h.GetComponent <Animator> ().enabled = false;
				h.transform.DOScale (new Vector3 (0.05f, 0.15f, 1f), 0.25f);
				yield return new WaitForSeconds (0.1f);
				// Destroy takes effect at the end of the frame, so removing children while walking
				// helpRoot.transform does not disturb the loop.
				foreach(Transform child in helpRoot.transform) {
						GameObject.Destroy (child.gameObject);
				}
				// Input stays off through the 0.5 s pause until the new dialog is ready at the end
				// of the method.
				InputController.Instance.DisableInput ();
				
				InputController.Instance.DisableInput ();
				yield return new WaitForSeconds (0.5f);
		
				GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
				blackBg.transform.SetParent (helpRoot.transform);
				blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
				blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
				// This background is shown straight away as an opaque colour rather than faded in
				// like the first one.
				blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (0.1254902f, 0.03137255f, 0.14509805f, 1);
				blackBg.GetComponent <RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent <RectTransform> ().anchoredPosition.x, blackBg.GetComponent <RectTransform> ().anchoredPosition.y, 0);
		
				// One block per power is uncovered, picked by row and column in _BlockList: hammer
				// [0][4], horizontal [2][4], vertical [4][3], and otherwise [3][4], the same block
				// secondHandCall later shows as a candy.
				if (UserProfile.CurrentLevel == hammerLevel) {
						List <BlockManager> blockViewlist = new List<BlockManager> ();
						blockViewlist.Add (GamePlay.instance._BlockList [0] [4]);
						BlackBgHelp.instance.BlackBgBlock (blockViewlist);
						// The hand animation runs as a coroutine of this component, so destroying
						// this component stops it.
						StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));
				} else if (UserProfile.CurrentLevel == HStripeLevel) {
						List <BlockManager> blockViewlist = new List<BlockManager> ();
						blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
						BlackBgHelp.instance.BlackBgBlock (blockViewlist);
						StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));
				} else if (UserProfile.CurrentLevel == VStripeLevel) {
						List <BlockManager> blockViewlist = new List<BlockManager> ();
						blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);
						BlackBgHelp.instance.BlackBgBlock (blockViewlist);
						StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));
				} else {
						List <BlockManager> blockViewlist = new List<BlockManager> ();
						blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
						BlackBgHelp.instance.BlackBgBlock (blockViewlist);
						StartCoroutine (BlackBgHelp.instance.StartHandAnimation (blockViewlist, 0, 3));
				}
		
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
						GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = true;
						Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
						pos.z = -650f;
						GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
				}
		
				GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
				helpDialog.transform.SetParent (helpRoot.transform);
				helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100f, 320, -7.6f);
				helpDialog.transform.localScale = Vector3.zero;
				Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
				helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		
				Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
				helpDialog.transform.Find ("Fairy").localPosition = new Vector3( fairyPos.x, fairyPos.y, -5f);
		
				// The text ID and dialog position depend on the level; the swap level falls to the
				// else branch and gets swappower_3.
				if (UserProfile.CurrentLevel == hammerLevel) {
			helpText.setTextWithID ("txt_help_HammerPpwer_2");
						BlackBgHelp.instance.PortraitPosition = new Vector2 (125, -90);
						BlackBgHelp.instance.LandScapePosition = new Vector2 (150, -25);
				} else if (UserProfile.CurrentLevel == HStripeLevel) {
			helpText.setTextWithID ("txt_help_HorizontalStripe_2");
						BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 270);
						BlackBgHelp.instance.LandScapePosition = new Vector2 (150, -170);
		
				} else if (UserProfile.CurrentLevel == VStripeLevel) {
			helpText.setTextWithID ("txt_help_VerticleStripe_2");
						BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 200);
						BlackBgHelp.instance.LandScapePosition = new Vector2 (150, 250);
		
				} else {
			helpText.setTextWithID ("txt_help_swappower_3");
						BlackBgHelp.instance.PortraitPosition = new Vector2 (125, 200);
						BlackBgHelp.instance.LandScapePosition = new Vector2 (150, 230);
				}
		
				helpDialog.GetComponent <Animator> ().SetTrigger ("StartAnimation");
				
				// The positions chosen above are applied only for LandscapeLeft or Portrait.
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
						helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
				} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
						helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
				}
				yield return new WaitForSeconds (0.3f);
				InputController.Instance.EnableInput ();
		
		}
		/// <summary>
		/// Clears the highlight and any hand object, then runs finishHelp 0.1 s later.
		/// </summary>
		public void finishHelp1()
		{
				BlackBgHelp.instance.BlackBgBlockDisable ();
				if (hand != null) {
						Destroy (hand.gameObject);
						hand = null;
				}
		
				Invoke ("finishHelp", 0.1f);
		}
		/// <summary>
		/// Shows every power button again with default sorting, restarts the panel, and ends the
		/// tutorial through callMe or, on the swap level only, through swapDone.
		/// </summary>
		public void finishHelp() {
				BlackBgHelp.instance.BlackBgBlockDisable ();
				for (int i=0; i<PowerPanel.instance.powersList.Count; i++) {
						PowerPanel.instance.powersList [i].GetComponent <Canvas> ().overrideSorting = false;
						PowerPanel.instance.powersList [i].gameObject.SetActive (true);
				}
				// RestartPowerPanel runs alongside whichever ending coroutine starts next.
				StartCoroutine (RestartPowerPanel ());
				if (UserProfile.CurrentLevel != SwapPowerLevel) {
						StartCoroutine ("callMe");
		
				} else {
						StartCoroutine ("swapDone");
				}
		}
		/// <summary>
		/// Moves the swap tutorial on: block [3][5] is uncovered, [3][4] is shown as a candy, and
		/// the dialog already on screen gets a new text.
		/// </summary>
		public void secondHandCall() {
				if (BlackBgHelp.instance != null) {
						// A coroutine started by name can only be stopped by name, so HandAnim is
						// stopped and restarted by name here, and callMe can stop it the same way.
						BlackBgHelp.instance.StopCoroutine ("HandAnim");
						BlackBgHelp.instance.BlackBgBlockDisable ();
				}
				List <BlockManager> blockViewlist = new List<BlockManager> ();
				blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
				BlackBgHelp.instance.BlackBgBlock (blockViewlist);
				BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [3] [4]);
				BlackBgHelp.instance.StartCoroutine ("HandAnim",blockViewlist);
				// Reuses the dialog already under helpRoot, which must still exist.
				Text helpText = helpRoot.transform.Find ("HelpBox1(Clone)/HelpText").GetComponent<Text> ();
				helpText.setTextWithID ("txt_help_swappower_4");
		}
		/// <summary>
		/// Final teardown: closes the dialog, resets the help and pause flags, shows the pause
		/// button, then destroys helpRoot and this component.
		/// </summary>
		private IEnumerator callMe() {
				if (BlackBgHelp.instance != null) {
						BlackBgHelp.instance.StopCoroutine ("HandAnim");
				}
				// The extra half-second applies only on the swap level, where this runs from the
				// tap on the button in swapDone's dialog.
				if (UserProfile.CurrentLevel == SwapPowerLevel) {
						yield return new WaitForSeconds (0.5f);
				}
				if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
						Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
				}
				GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
				h.GetComponent <Animator> ().enabled = false;
				h.transform.DOScale (new Vector3 (0.05f, 0.15f, 1f), 0.25f);
				yield return new WaitForSeconds (0.1f);
				BlackBgHelp.instance.BlackBgBlockDisable ();
				// Clearing these flags lets normal play resume.
				GamePlay.instance.helpMatch5Stage = 0;
				GamePlayUI.instance.isHelpOnScreen = false;
				GamePlayUI.instance.isGamePaused = false;
				foreach(Transform child in helpRoot.transform) {
						GameObject.Destroy (child.gameObject);
				}
				GamePlayUI.instance.ShowPauseButton ();
				Destroy (helpRoot);
				// Destroying the component makes Unity call OnDisable, which does the rest of the
				// cleanup.
				Destroy (this.transform.GetComponent <PowerLevelHelp> ());
		}
		/// <summary>
		/// Closing stage of the swap tutorial: removes the current overlay, waits on the input
		/// state, then shows a final dialog over the two swapped blocks.
		/// </summary>
		private IEnumerator swapDone() {
				if (helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
						Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
				}
				GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
				h.GetComponent <Animator> ().enabled = false;
				h.transform.DOScale (new Vector3 (0.05f, 0.15f, 1f), 0.25f);
				yield return new WaitForSeconds (0.1f);
				foreach(Transform child in helpRoot.transform) {
						GameObject.Destroy (child.gameObject);
				}
				// Disables input, waits frame by frame until InputController.canInput is true
				// again, then disables it once more and re-enables it after 0.1 s; if nothing sets
				// canInput back to true, the coroutine stays in this loop.
				InputController.Instance.DisableInput ();
				while(InputController.canInput ==false) {
						yield return null;	
				}
				InputController.Instance.DisableInput ();
				yield return new WaitForSeconds (0.1f);
				InputController.Instance.EnableInput ();
									
				BlackBgHelp.instance.BlackBgBlockDisable ();
				GameObject blackBg = (GameObject)Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
				blackBg.transform.SetParent (helpRoot.transform);
				blackBg.GetComponent <RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent <RectTransform> ().anchoredPosition.x, blackBg.GetComponent <RectTransform> ().anchoredPosition.y, 0);
				blackBg.transform.Find ("BlackBg").gameObject.FadeInAlpha (0.2f, 0.92f);
				yield return new WaitForSeconds (0.1f);
				GameObject helpDialog = (GameObject)Instantiate (GamePlayUI.instance.PrefabHelpBox1);
				helpDialog.transform.SetParent (helpRoot.transform);
				helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x-100f, 320, -7.6f);
				helpDialog.transform.localScale = Vector3.zero;
				Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
				helpText.gameObject.AddComponent<LocaleText_uGUI> ();

			helpText.setTextWithID ("txt_help_swappower_5");

				Vector3 fairyPos = helpDialog.transform.Find ("Fairy").localPosition;
				helpDialog.transform.Find ("Fairy").localPosition = new Vector3( fairyPos.x, fairyPos.y, -5f);

				List <BlockManager> blockViewlist = new List<BlockManager>();
				// With an empty block list nothing on the board is uncovered as a block; both
				// swapped cells [3][4] and [3][5] are shown through ViewCandyBlock.
				BlackBgHelp.instance.BlackBgBlock (blockViewlist);
				BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [3] [4]);
				BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [3] [5]);
				BlackBgHelp.instance.PortraitPosition = new Vector2(150, -280f);
				BlackBgHelp.instance.LandScapePosition = new Vector2(150, -180f);
				RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
				
				// In LandscapeLeft the tag is anchored at the dialog's bottom centre and turned
				// 180 degrees; the line after this block then hides the tag in every orientation.
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
						helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
						TagRect.anchorMin = new Vector2 (0.5f, 0f);
						TagRect.anchorMax = new Vector2 (0.5f, 0f);
						TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
						TagRect.localRotation =  Quaternion.Euler(0,0,180);		
				} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
						helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
				}
				helpDialog.transform.Find ("tag").gameObject.SetActive (false);
				// With no tag, the text is moved to y 0 in its parent while its x is kept.
				helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(helpText.GetComponent<RectTransform>().anchoredPosition.x,0f);
				Invoke ("GenerateOkBtn", 0.5f);
		}
		void GenerateOkBtn() {
		}
		/// <summary>
		/// Undoes what OnEnable and the steps changed: objectives depth and sorting, the
		/// orientation lock, the GamePlay help flags and counters, and both event hooks.
		/// </summary>
		void OnDisable() {
				if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
						Vector3 pos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
						pos.z = 0;
						GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = pos;
						}
				GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent <Canvas> ().overrideSorting = false;
				Singleton<OrientationDetector>.Instance.UnlockOrientation (true);
				GamePlay.instance.isHelpOn = false;
				GamePlay.instance.powerLevelHammerHelpCount = 0;
				GamePlay.instance.powerLevelHStripeHelpCount = 0;
				GamePlay.instance.powerLevelVStripeHelpCount = 0;
				IT_Gesture.onTouchUpE -= this.OnTouchUpEvent;
				IT_Gesture.onMouse1UpE -= this.OnTouchUpEvent;
				
			}
		
			/// <summary>
			/// Handles taps on the board camera's view and closes the help when the button named
			/// "btnPurple(Clone)" is hit.
			/// </summary>
			void OnTouchUpEvent(Vector2 pos) {
				Ray ray = boardCam.ScreenPointToRay (pos);
				// The 2D raycast covers 10 units and the mask 1 << 8 selects only layer 8.
				RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10f, (1 << 8));
				if (hit.collider != null && hit.transform.name.Equals ("btnPurple(Clone)")) {
						// Taps are ignored while input is off; the 0.5 s disable that follows
						// keeps a quick second tap from starting callMe twice.
						if (InputController.canInput) {
								InputController.Instance.DisableInputForDelay (0.5f);
								UIAudioController.Instance.PlayButtonTapSound ();
								UIAudioController.Instance.OnButtonTap (hit.transform, ButtonTypes.None, true);
						
								StartCoroutine ("callMe");
						}
				}
			
			}
		
			/// <summary>
			/// Turns the power panel off and back on one frame later, so its own disable and enable
			/// handlers run again after its buttons are restored.
			/// </summary>
			IEnumerator RestartPowerPanel() {
				if (PowerPanel.instance != null) {
						PowerPanel.instance.gameObject.SetActive (false);
						yield return new WaitForEndOfFrame ();
						PowerPanel.instance.gameObject.SetActive (true);
				}
			
			}
}
