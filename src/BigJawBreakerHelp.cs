/*
 * Runs an in-game help overlay. Start locks orientation, builds a sorted UI root with a dark mask,
 * hands three 2x2 board groups to BlackBgBlock, raises the objective panel in portrait, spawns the
 * help dialogue and enables input half a second later. Touch-up events hitting layer-8 colliders
 * handle a purple button tap and the skip button. FinishThisHelp and the skip tap both clear the
 * mask and, after a delay, call finishThisHelp by name. That method resets state and destroys the
 * root and this component, whose OnDisable then undoes the objective tweaks and unsubscribes the
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BigJawBreakerHelp : MonoBehaviour {
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	List<GameObject> candyList = new List<GameObject>();
	private Camera boardCam;

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so everything before the yield happens at
	/// once and input is re-enabled only 0.5 s later. It needs the GameProcess, GamePlayUI,
	/// GamePlay and BlackBgHelp instances to exist already.
	/// </summary>
	IEnumerator Start () {
		Singleton<OrientationDetector>.Instance.LockOrientation(true);
		boardCam = GameProcess.instance.boardCam;

		//create help root
		helpRoot = new GameObject("BigJawBreakerHelp");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0,0,-500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		// A nested Canvas with overrideSorting uses its own sortingOrder of 2 instead of
		// inheriting the parent canvas order.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;
		
		//create bg mask
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
        blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(32f/255f, 8f/255f, 37f/255f, 1f);

		// Keeps the mask's anchored x and y but forces its z to 0 relative to the help root.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		
		BlackBgHelp.instance.introPortraitPosition = new Vector3(-345,-500,-600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3(-110, -378, -1200f);

        candyList.Clear();
        // The twelve cells form three 2x2 groups on the diagonal, at rows and columns 0-1, 3-4 and
        // 6-7. The board therefore needs at least 8 rows of at least 8 entries, or the indexing
        // throws.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[0][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[0][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[1][1]);

        blockViewlist.Add(GamePlay.instance._BlockList[3][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);

        blockViewlist.Add(GamePlay.instance._BlockList[6][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][7]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[7][7]);

        BlackBgHelp.instance.BlackBgBlock(blockViewlist);
        // The z of -650 set here in portrait is put back to 0 by OnDisable.
        if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 anchorpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            anchorpos.z = -650;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = anchorpos;
        }
        
        Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("HelpDiloguePopup", false);

        yield return new WaitForSeconds(0.5f);
        Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
	}

	/// <summary>
	/// Public exit that also clears isHelpOn and waits 0.1 s. The Invoke string must match the
	/// lowercase finishThisHelp, which is the method it runs.
	/// </summary>
	public void FinishThisHelp()
	{
		GamePlay.instance.isHelpOn = false;
        GamePlayUI.instance.HelpMatchCandyCount.Clear();
        BlackBgHelp.instance.BlackBgBlockDisable();
        Invoke("finishThisHelp", 0.1f);
	}

    /// <summary>
    /// Handlers are attached only while the component is enabled. Destroying the component in
    /// finishThisHelp fires OnDisable, which detaches them.
    /// </summary>
    private void OnEnable()
    {
        IT_Gesture.onTouchUpE += OnTouchUpEvent;
        IT_Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    private void OnDisable()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            Vector3 anchorpos = GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition;
            anchorpos.z = 0;
            GamePlayUI.instance.ObjectiveRoot.transform.parent.localPosition = anchorpos;
        }

		GamePlayUI.instance.ObjectiveRoot.transform.parent.GetComponent<Canvas>().overrideSorting = false;
        IT_Gesture.onTouchUpE -= OnTouchUpEvent;
        IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

	/// <summary>
	/// Builds a localized skip button under the help root. Only LandscapeLeft and Portrait move it;
	/// any other orientation keeps the prefab's anchored position.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject instantiateSkip = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		instantiateSkip.name="SkipBtn";
		instantiateSkip.transform.SetParent(helpRoot.transform);
		instantiateSkip.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0,-490,-210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0,-350,-210);
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			instantiateSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			instantiateSkip.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		// If the btnTxt child is absent, Find returns null and this line throws.
		GameObject spriteBtnSkip = instantiateSkip.transform.Find("btnTxt").gameObject;
		Text txt = spriteBtnSkip.GetComponent<Text>();
		txt.gameObject.AddComponent<LocaleText_uGUI>();
		txt.setTextWithID("txt_skip");

	}

	/// <summary>
	/// Casts a ray from the board camera through the release point. The mask 256 (1 &lt;&lt; 8)
	/// limits hits to layer 8, and the ray stops at 10 units. Matching is by exact object name, and
	/// both branches require InputController.canInput.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin,  ray.direction,10, 256);
		if(hit.collider!=null)
		{
			if(hit.transform.name.Equals("btnPurple(Clone)") && LannoLin.Controllers.InputController.canInput)
			{
				LannoLin.Controllers.InputController.Instance.DisableInputForDelay(0.5f);
				LannoLin.Controllers.InputController.Instance.EnableInput();
				UIAudioController.Instance.PlayButtonTapSound();
			}
			
			// Unlike FinishThisHelp, this path leaves isHelpOn unchanged and waits 0.5 s before
			// finishThisHelp runs.
			if(hit.transform.name.Equals("SkipBtn") && LannoLin.Controllers.InputController.canInput)
			{
				UIAudioController.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable();
				Invoke("finishThisHelp", 0.5f);
			}
		}
	}

	/// <summary>
	/// Runs through Invoke after a delay. It zeroes BigJawBreakerHelpCount, unpauses the game and
	/// unlocks orientation before destroying the help root. Destroying this component last fires
	/// OnDisable, which restores the objective panel and removes the gesture handlers.
	/// </summary>
	public void finishThisHelp()
	{
		GamePlay.instance.BigJawBreakerHelpCount = 0;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
		Destroy(helpRoot);
		Destroy(transform.GetComponent<BigJawBreakerHelp>());
	}

	void SetPizzaLayer(BlockManager block)
	{
	}
	void ResetPizzaLayer(BlockManager block)
	{
	}
}
