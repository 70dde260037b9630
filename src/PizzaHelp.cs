/*
 * Runs a one-time pizza tutorial overlay on the game board. Start builds a separately sorted
 * canvas under the gameplay UI, dims the board around six chosen cells, shows a localized dialog
 * and a hand animation, and then re-enables input. The pizza block's plate sprites get sorting
 * order 2 during the help, and FinishThisHelp sets them back to 0. Two coroutines call each other
 * by name every three seconds, sending a stopHint trigger to the listed candies. finishThisHelp is
 * reached by Invoke from FinishThisHelp or from a SkipBtn tap, and it stops that loop, unpauses
 * the game, unlocks orientation and destroys the overlay and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class PizzaHelp : MonoBehaviour {
	/// <summary>
	/// Holds one entry, added in Start. FinishThisHelp reads index 0, so Start must already have
	/// run.
	/// </summary>
	private List<BlockManager> pizzaList = new List<BlockManager>();
	/// <summary>
	/// Candies that get the stopHint trigger on each pass of the hint loop. Null entries are
	/// skipped there.
	/// </summary>
	private List<GameObject> candyList = new List<GameObject>();
	private Transform block;
	private Transform candy;
	private GameObject maskBg;

	private GameObject helpRoot;
	private Transform block1, block2;
	/// <summary>
	/// Board camera that turns touch positions into rays in OnTouchUpEvent.
	/// </summary>
	private Camera boardCam;
	/// <summary>
	/// Runs as a coroutine so the hand animation and input re-enable can be delayed after setup.
	/// </summary>
	IEnumerator Start()
	{
		// Locked for as long as the help is shown. finishThisHelp unlocks it.
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("PizzaHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		
		// Gives the overlay its own Canvas with overrideSorting, so its sortingOrder of 2 applies
		// regardless of the parent canvas.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		var blackBg = (GameObject) Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);		
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.03137255f, 0.14509805f, 1f);
		// Keeps the prefab's anchored x and y and only zeroes z.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110f, -378f, -1200f);
		candyList.Clear();
		candyList.Add(GamePlay.instance._BlockList[2][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][2]._Candy);
		candyList.Add(GamePlay.instance._BlockList[2][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][1]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][3]._Candy);
		candyList.Add(GamePlay.instance._BlockList[3][4]._Candy);
        pizzaList.Add(GamePlay.instance._BlockList[2][1]);
        SetPizzaLayer(pizzaList[0]);
		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it.
		StartCoroutine("showMatch");
		List <BlockManager> blockViewlist = new List<BlockManager>();			 
		blockViewlist.Add(GamePlay.instance._BlockList[2][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
		// The same six cells go to BlackBgBlock and into HelpMatchCandyCount. The finish and skip
		// paths clear that list again.
		BlackBgHelp.instance.BlackBgBlock(blockViewlist);


		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

		// In portrait the objective panel is pulled to z -650. OnDisable sets it back to 0 in the
		// same orientation.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			var tempPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            tempPos.z = -650f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempPos;
		}

		var helpDialog = (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		// Starts at zero scale, and the StartAnimation trigger is set further down.
		helpDialog.transform.localScale = Vector3.zero;

		var helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txt_help_pizza");
		Vector3 fairyPos =  helpDialog.transform.Find("Fairy").localPosition;
		helpDialog.transform.Find("Fairy").localPosition = new Vector3(fairyPos.x, fairyPos.y,-5f);
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		helpDialog.GetComponent<Animator>().SetTrigger("StartAnimation");

		    
		BlackBgHelp.instance.PortraitPosition = new Vector2(125, 200);
		BlackBgHelp.instance.LandScapePosition = new Vector2(125,  280);
		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36f, -10f);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(36f, -10f);
		// Only LandscapeLeft and Portrait are placed here. Any other orientation keeps the
		// prefab's anchored position.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Input is re-enabled about 0.5 s after setup: 0.2 s before the hand animation, then 0.3 s
		// more.
		yield return new WaitForSeconds(0.2f);

		StartCoroutine(BlackBgHelp.instance.StartHandAnimation(blockViewlist,5,3));    
		yield return new WaitForSeconds(0.3f);

		Singleton<InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Restores the pizza sprites and help flags at once, then finishes with a 0.1 s delay through
	/// Invoke.
	/// </summary>
	public void FinishThisHelp() {
		ResetPizzaLayer(pizzaList[0]);
		GamePlay.instance.isHelpOn = false;
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		Invoke("finishThisHelp", 0.1f);
	}
		
	/// <summary>
	/// Touch-up and mouse-button-1-up both go to the same handler. OnDisable removes both.
	/// </summary>
	void OnEnable() {
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable() {
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			var tempPos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
			tempPos.z = 0f;
			GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = tempPos;
		}
		// Runs in every orientation, unlike the z reset above it.
		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
   
   	/// <summary>
   	/// Builds a button named SkipBtn under the overlay, and OnTouchUpEvent matches that exact name.
   	/// Its position is set only for LandscapeLeft and Portrait.
   	/// </summary>
   	void GenerateSkipBtn()
	{
		
		var go1 = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		go1.name = "SkipBtn";
		go1.transform.SetParent(helpRoot.transform);
		go1.transform.localScale = new Vector3(1f, 1f, 1f);
        
        btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0f, -490f,-210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0f, -350f, -210f);
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			go1.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			go1.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}


		var btnTxt = go1.transform.Find("btnTxt").gameObject;

		var text = btnTxt.GetComponent<Text>();
        text.gameObject.AddComponent<LocaleText_uGUI>();
        text.setTextWithID("txt_skip");

	}
		
	/// <summary>
	/// Casts from the board camera with distance 10 and layer mask 256, which is layer 8 only. It
	/// then reacts by object name, and only while InputController.canInput is true.
	/// </summary>
	void OnTouchUpEvent( Vector2 pos ) {
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
		if (hit.collider != null) {
			if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput) {
				Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
				Singleton<InputController>.Instance.EnableInput();
			   	Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			}
			if (hit.transform.name.Equals("SkipBtn") && InputController.canInput) {
				Singleton<UIAudioController>.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				// The skip path clears the highlight list and dim blocks and then waits 0.5 s
				// before finishing.
				Invoke("finishThisHelp", 0.5f);
			}
		}
	}

	/// <summary>
	/// Both coroutines are stopped by name, because each one restarts the other. Destroying this
	/// component afterwards also runs OnDisable, which unsubscribes the touch handlers.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine("showMatch");
		StopCoroutine("showMatchStop");
		GamePlay.instance.PizzaHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy (helpRoot);
		Destroy (GetComponent<PizzaHelp>());
	}

	/// <summary>
	/// Waits 3 s, then starts showMatchStop if any candies are listed. With an empty list the loop
	/// ends.
	/// </summary>
	IEnumerator showMatch() {
		yield return new WaitForSeconds(3f);
		if(candyList.Count > 0)
		{
			StartCoroutine("showMatchStop");
		}
	}

	/// <summary>
	/// Waits 3 s, sends stopHint to each non-null candy, and then restarts showMatch. A full cycle
	/// takes 6 s.
	/// </summary>
	IEnumerator showMatchStop() {
		yield return new WaitForSeconds(3f);
		if(candyList.Count > 0)
		{
			foreach(GameObject obj in candyList)
			{
				if(obj != null)
				{
					obj.GetComponent<Animator> ().SetTrigger ("stopHint");
				}
			}
			StartCoroutine("showMatch");
		}
	}

    /// <summary>
    /// Puts the plate image and every child of fruitPizza/plate at sorting order 2, the same as the
    /// overlay canvas. ResetPizzaLayer walks the same paths back to 0.
    /// </summary>
    void SetPizzaLayer(BlockManager block)
    {
        block._Block.transform.Find("fruitPizza/plateImg").GetComponent<tk2dSprite>().SortingOrder = 2;
        foreach (Transform layer in block._Block.transform.Find("fruitPizza/plate"))
        {
            layer.GetComponent<tk2dSprite>().SortingOrder = 2;
        }
    }

    void ResetPizzaLayer(BlockManager block)
    {
        block._Block.transform.Find("fruitPizza/plateImg").GetComponent<tk2dSprite>().SortingOrder = 0;
        foreach (Transform layer in block._Block.transform.Find("fruitPizza/plate"))
        {
            layer.GetComponent<tk2dSprite>().SortingOrder = 0;
        }
    }
}
