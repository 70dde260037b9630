/*
 * Runs a one-off tutorial overlay for the shaped honeycomb board. Start locks orientation, builds
 * a help root on the gameplay canvas, dims the board around a fixed set of blocks, shows a
 * localized help dialog, starts a hand animation, and only then enables input. Touch-up events are
 * raycast through the board camera to react to the purple and skip buttons. FinishThisHelp and
 * finishThisHelp tear everything down and destroy this component. While it runs, showMatch and
 * showMatchStop call each other in a loop that sends "stopHint" to the three candies in candyList.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using UnityEngine.UI;

public class ShapedHCHelp : MonoBehaviour {

	private	Transform block;
	private	Transform candy;
	private	GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	private	Camera boardCam;
	/// <summary>
	/// Candies the hint loop targets; filled in Start and read by the coroutines and OnDisable.
	/// </summary>
	private	List<GameObject> candyList = new List<GameObject>();
	/// <summary>
	/// Gates the skip path in OnTouchUpEvent; nothing in this class sets it.
	/// </summary>
	private bool SkipBtnTap;
	private GameObject okBtn;
	private Text helpokText;

	IEnumerator Start()
	{
		OrientationDetector.Instance.LockOrientation ();

		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("ShapedHCHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500f);

		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		// overrideSorting lets this root draw with its own sortingOrder of 2 instead of the parent
		// canvas's order.
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
	
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color32(32, 8, 37, 255);     

		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6);

		// Intro positions are stored on the shared BlackBgHelp instance, so they stay set after
		// this help ends.
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345,-500,-600);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110,-378,-1200);  

		List<BlockManager> blockViewlist = new List<BlockManager>();
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][4]._Candy);
		// Started by name so StopCoroutine("showMatch") in finishThisHelp can end it.
		StartCoroutine("showMatch");
		// Fifteen blocks: the same three from candyList, then [4][2..4], [6][2..4], [7][0],
		// [7][1], [8][1], [7][5], [7][6] and [8][5].
		blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][0]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[8][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[7][6]);
		blockViewlist.Add(GamePlay.instance._BlockList[8][5]);

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// HelpMatchCandyCount now holds the same fifteen blocks; the skip and finish paths clear
		// it.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		// The z set here is put back to 0 in OnDisable, which checks the same portrait condition.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 temp =  GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = -650;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120, -380, -200);
		// Zero scale keeps the dialog hidden when it is created.
		helpDialog.transform.localScale = Vector3.zero;

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txtShapedHoneycomb");

		var tmp = helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3 (tmp.x, tmp.y, -5);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");


		BlackBgHelp.instance.PortraitPosition = new Vector2 (160, 295);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (230, 290);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (36, -10);	

		// Only Landscape and Portrait are handled; any other orientation leaves the prefab's own
		// anchored position.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Input is re-enabled about half a second after setup: 0.2s, then the hand animation
		// starts, then 0.3s more.
		yield return new WaitForSeconds (0.2f);
		StartCoroutine(BlackBgHelp.instance.StartHandAnimation (blockViewlist , 1 , 3));
		yield return new WaitForSeconds (0.3f);
		InputController.Instance.EnableInput ();
	}

	void OnEnable()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable()
	{
		// Undoes the portrait z shift from Start; also clears the objective canvas's sorting
		// override and drops both gesture handlers so no touch reaches a destroyed component.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			Vector3 temp =  GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			temp.z = 0;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = temp;
		}
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas> ().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
		// Only showMatchStop is stopped here by name; the loop below stops the candy hints
		// directly.
		StopCoroutine ("showMatchStop");

		if(candyList.Count > 0)
		{
			foreach(var item in candyList)
			{
				if(item != null)
				{					
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}
			}
		}
	}

	void OnTouchUpEvent(Vector2 pos)
	{
		
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Hits only colliders on layer 8 within distance 10 along the board camera's ray.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,10,1<<8);
		if(hit.collider!=null)
		{
			if (hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				InputController.Instance.DisableInputForDelay (0.5f);
				InputController.Instance.EnableInput ();
				UIAudioController.Instance.PlayButtonTapSound ();

			
			}
			if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				// Clears the highlight at once and ends the help 0.5s later through Invoke.
				if (SkipBtnTap) {
					UIAudioController.Instance.PlayButtonTapSound ();
					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					BlackBgHelp.instance.BlackBgBlockDisable ();
				
					// Invoke looks the method up by its exact name, so this reaches the lowercase
					// finishThisHelp, not FinishThisHelp.
					Invoke ("finishThisHelp", 0.5f);
				
				}
			}
		} 
	}

	/// <summary>
	/// Public entry to end the help: clears isHelpOn and the highlight, then runs the teardown 0.1s
	/// later.
	/// </summary>
	public void  FinishThisHelp()
	{
		
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
	
		Invoke ("finishThisHelp", 0.1f);
	}

	/// <summary>
	/// Stops both hint coroutines, hides the help screen, unpauses, resets ShapedHCHelpCount to 0
	/// and unlocks orientation. It destroys only the help root and this component, not the
	/// GameObject, and OnDisable then unhooks the gesture events.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine ("showMatch");
		StopCoroutine ("showMatchStop");
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlay.instance.ShapedHCHelpCount = 0;

		OrientationDetector.Instance.UnlockOrientation (); 
		Destroy(helpRoot);
		Destroy (transform.GetComponent<ShapedHCHelp>());
	}

	/// <summary>
	/// Together with showMatchStop this forms a 6-second cycle: wait 3s here, start showMatchStop,
	/// wait 3s there, send stopHint, restart here. It repeats while candyList is not empty.
	/// </summary>
	IEnumerator showMatch()
	{

		yield return new WaitForSeconds(3);

		if(candyList.Count > 0)
		{
			StartCoroutine("showMatchStop");

		}
	}

	IEnumerator showMatchStop()
	{		

		yield return new WaitForSeconds(3);

		// Null entries are skipped, so candies destroyed on the board do not break the loop.
		if (candyList.Count > 0) {
			foreach(var item in candyList)
			{
				if(item != null)
				{				
					item.GetComponent<Animator>().SetTrigger("stopHint");
				}							
			}
			StartCoroutine("showMatch");
		}
	}
}
