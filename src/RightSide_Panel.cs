/*
 * Side panel with settings, map and inbox tabs that spawn their content screens through
 * StackManager, parent them under this panel and slide the panel in or out with the
 * DOTweenAnimation on this object. The methods share GameUIController.isSidePanelOpen,
 * currentPanel and the three content transforms, which DeActivatePanel or SyncCompleted destroy,
 * pop and reset. Tab taps go through SetPanelActive into the managePanel coroutine, which flips
 * the open flag. Tapping the open tab closes the panel, while tapping another tab tears down at
 * once and reruns managePanel to open the new one. Escape re-sends the current tab to close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using LannoLin.Controllers;

public class RightSide_Panel : MonoBehaviour
{
    [HideInInspector]
    public Transform SettingContent;
    [HideInInspector]
    public Transform MapContent;
    [HideInInspector]
    public Transform MessageContent;
    /// <summary>
    /// Tab button images; their sprites swap between sprite_enable and sprite_disable, and each has
    /// an "img-arrow" child that marks the open tab.
    /// </summary>
    public Image SettingsButton;
    public Image MapButton;
    public Image InboxButton;
    /// <summary>
    /// Index of the open tab, using the same numbering as CurrentPanel: 1 settings, 2 map, 3 inbox,
    /// 0 when nothing is open.
    /// </summary>
    [HideInInspector]
    public int currentPanel = 0;
    public Sprite sprite_enable;
    public Sprite sprite_disable;
    /// <summary>
    /// Backdrop that is shown only while a tab is open.
    /// </summary>
    public GameObject go_Background;
    /// <summary>
    /// Badge object whose "txt-badge" child shows the inbox count.
    /// </summary>
    public GameObject FBBadge;
    /// <summary>
    /// Episode id held between onChangeMap and the delayed MapChange.
    /// </summary>
    int MapNumber = 1;
    public Sprite small_bg;
    /// <summary>
    /// Set once a close has started so that onClosePresses acts only once; it is cleared when a tab
    /// opens and set again by Close_Restart and ExitEpisode.
    /// </summary>
    private bool isClosePressCalled;
    // Use this for initialization
    void Start()
    {
        // For users not flagged above 13, the panel uses the smaller background at 88 by 180 and
        // hides the inbox tab, leaving settings and map.
        if (!Constants.isAgeAbove13)
        {
            base.transform.Find("right-side-panel").GetComponent<Image>().sprite = small_bg;
            base.transform.Find("right-side-panel").GetComponent<RectTransform>().sizeDelta = new Vector2(88, 180);
            InboxButton.gameObject.SetActive(false);

        }
    }

    void OnEnable()         //Opening canvas
    {
        // The backdrop starts hidden; managePanel shows it only after a tab opens.
        go_Background.SetActive(false);


    }

    void OnDisable()       //closing canvas
    {
        go_Background.SetActive(false);
    }


    void DisableSettingsContent()
    {
        SettingsButton.sprite = sprite_disable;
        MapButton.sprite = sprite_disable;
        InboxButton.sprite = sprite_disable;
        SettingContent.gameObject.SetActive(false);
    }

    void Update()               // back key only working for some particular button
    {
        //Condition               (back key pressed),(user can input for ui,app),(side panel is also open),(check for content status)

		if (Input.GetKeyDown(KeyCode.Escape) && InputController.canInput && Singleton<GameUIController>.Instance.isSidePanelOpen && isSidePenalScreen(Singleton<StackManager>.Instance.PeekScreen().name)) 
        {
            // Re-sending the current tab's name makes managePanel take its close path. For
            // example, currentPanel 2 gives "map", SelectPanel then equals currentPanel, and the
            // close tween plays before DeActivatePanel. The condition limits this to moments when
            // the top stack screen is one of the three content screens.
            SetPanelActive(CurrentPanelName(currentPanel));
        }
    }

    private bool isSidePenalScreen(string name)     // method for checking screen is from side panel or not
    {
        // These names must match the screen names passed to SpawnUIScreen in managePanel, because
        // the top stack entry is compared by name.
        if (name.Equals("settings-screen-content") || name.Equals("Map-screen-content") || name.Equals("Facebook-Inbox"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same numbering as currentPanel; any unrecognised name gives 0.
    /// </summary>
    private int CurrentPanel(string ClickedButton)      //setting index according to button
    {
        if (ClickedButton.Equals("map"))
        {
            return 2;
        }
        else if (ClickedButton.Equals("inbox"))
        {
            return 3;
        }
        else if (ClickedButton.Equals("settings"))
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Inverse of CurrentPanel; any other index gives an empty string. Update only calls this while
    /// the panel is open, so the flip in managePanel leads to its close path with SelectPanel 0.
    /// </summary>
    private string CurrentPanelName(int Clickid)       //setting string content for clicked button index
    {
        if (Clickid == 1)
        {
            return "settings";
        }
        else if (Clickid == 2)
        {
            return "map";
        }
        else if (Clickid == 3)
        {
            return "inbox";
        }
        else
        {
            return string.Empty;
        }
    }

    public void UpdateBadge(int Number)           //Update notification badge for facebook inbox
    {
        // Zero hides the badge; any other value, negatives included, shows it with the number as
        // text, so 5 shows "5".
        if (Number == 0)
        {
            FBBadge.SetActive(false);
        }
        else
        {
            FBBadge.SetActive(true);
            FBBadge.transform.Find("txt-badge").GetComponent<Text>().text = Number.ToString();
        }
    }

    IEnumerator managePanel(string clickedButton)
    {
        // Flipping first decides the branch: a closed panel opens the tapped tab, while an open
        // panel goes to the close path even when a different tab was tapped.
        Singleton<GameUIController>.Instance.isSidePanelOpen = !Singleton<GameUIController>.Instance.isSidePanelOpen; //boolean to check side panel opacity


        if (Singleton<GameUIController>.Instance.isSidePanelOpen)
        {
            switch (clickedButton)
            {
                case "map":             //when map button is clicked

                // Opening a tab re-arms onClosePresses.
                isClosePressCalled = false;
                MapButton.sprite = sprite_enable;
                currentPanel = 2;
                // The spawned screen is reparented under this panel so that it moves with the
                // slide tween.
                MapContent = Singleton<StackManager>.Instance.SpawnUIScreen("Map-screen-content", false, 0f, true).transform;
                MapContent.transform.SetParent(this.transform);
                MapContent.gameObject.SetActive(true);
                MapContent.GetComponent<RectTransform>().sizeDelta = new Vector2(515, 889);
                MapContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(82, 110);
                // SetParent keeps the world position by default, so local z is reset to 0 to keep
                // the content on the panel's plane.
                MapContent.localPosition = new Vector3(MapContent.localPosition.x, MapContent.localPosition.y, 0);
                MapButton.transform.Find("img-arrow").gameObject.SetActive(true);
                InboxButton.transform.Find("img-arrow").gameObject.SetActive(false);
                SettingsButton.transform.Find("img-arrow").gameObject.SetActive(false);
				Singleton<UIAudioController>.Instance.OnButtonTap(MapButton.transform,ButtonTypes.None,true);

                // Moving the button strip to the last sibling draws it over the content just
                // added, since later UI siblings render on top.
                MapContent.parent.Find("right-side-panel").SetAsLastSibling();
                break;

                case "inbox":       //when inbox button is clicked

				isClosePressCalled = false;
                InboxButton.sprite = sprite_enable;
                currentPanel = 3;

                MessageContent = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Inbox", false, 0f, true).transform;
                MessageContent.transform.SetParent(this.transform);
                MessageContent.gameObject.SetActive(true);
                MessageContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, 110);
                MessageContent.localPosition = new Vector3(MessageContent.localPosition.x, MessageContent.localPosition.y, 0);
                MessageContent.GetComponent<RectTransform>().sizeDelta = new Vector2(516, 889);

                Singleton<UIAudioController>.Instance.OnButtonTap(InboxButton.transform, ButtonTypes.None, true);

                MapButton.transform.Find("img-arrow").gameObject.SetActive(false);
                InboxButton.transform.Find("img-arrow").gameObject.SetActive(true);
                SettingsButton.transform.Find("img-arrow").gameObject.SetActive(false);
                MessageContent.parent.Find("right-side-panel").SetAsLastSibling();
                break;

            case "settings":                //when settings button is clicked
				isClosePressCalled = false;
                SettingsButton.sprite = sprite_enable;
                currentPanel = 1;

                SettingContent = Singleton<StackManager>.Instance.SpawnUIScreen("settings-screen-content", false, 0f, true).transform;

                SettingContent.transform.SetParent(this.transform);
                SettingContent.gameObject.SetActive(true);
                SettingContent.GetComponent<RectTransform>().anchoredPosition = new Vector3(80, 100, 0);
                SettingContent.localPosition = new Vector3(SettingContent.localPosition.x, SettingContent.localPosition.y, 0);
                SettingContent.GetComponent<RectTransform>().sizeDelta = new Vector2(520, 800);
				Singleton<UIAudioController>.Instance.OnButtonTap(SettingsButton.transform, ButtonTypes.None, true);

                MapButton.transform.Find("img-arrow").gameObject.SetActive(false);
                InboxButton.transform.Find("img-arrow").gameObject.SetActive(false);
                SettingsButton.transform.Find("img-arrow").gameObject.SetActive(true);
                SettingContent.parent.Find("right-side-panel").SetAsLastSibling();
                break;
            }

            go_Background.SetActive(true);
            // An unfinished slide is killed before the end value is rebuilt, so that two tweens
            // never drive the transform at once.
            if (DOTween.IsTweening(this.transform))
            {
                DOTween.Kill(this.transform);
            }
            // The end position depends on orientation and tab: LandscapeRight uses x -410 for
            // settings and -385 for map or inbox, every other orientation uses -485, and all use y
            // -150.
            if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
            {
                if (clickedButton == "settings")
                {
                    GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(-410, -150, 0f);
                    GetComponent<DOTweenAnimation>().CreateTween();
                }
                else
                {
                    GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(-385, -150, 0f);
                    GetComponent<DOTweenAnimation>().CreateTween();
                }
            }
            else
            {
                GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(-485, -150, 0f);
                GetComponent<DOTweenAnimation>().CreateTween();
            }
            // Restarts the tweens with id "0", the opening slide configured above; the close paths
            // use ids "1" and "2".
            GetComponent<DOTweenAnimation>().DORestartById("0");

        }
        else
        {
            // SelectPanel is the tapped tab's index, or 0 for an unrecognised name.
            int SelectPanel = 0;
            switch (clickedButton)
            {
                case "map":
                    SelectPanel = 2;
                    break;
                case "inbox":
                    SelectPanel = 3;
                    break;
                case "settings":
                    SelectPanel = 1;
                    break;
            }
            MapButton.sprite = sprite_disable;
            InboxButton.sprite = sprite_disable;
            SettingsButton.sprite = sprite_disable;

            switch (clickedButton)
            {
                case "map":
                    Singleton<UIAudioController>.Instance.OnButtonTap(MapButton.transform, ButtonTypes.None, false);
                    break;
                case "inbox":
                    Singleton<UIAudioController>.Instance.OnButtonTap(InboxButton.transform, ButtonTypes.None, false);
                    break;
                case "settings":
                    Singleton<UIAudioController>.Instance.OnButtonTap(SettingsButton.transform, ButtonTypes.None, false);
                    break;
            }

            Singleton<GameUIController>.Instance.isSidePanelOpen = false;
            go_Background.SetActive(false);
            // The same tab or an unknown name plays the closing tween and tears down after 0.35
            // seconds. A different tab, for example map open (2) and inbox tapped (3), tears down
            // now, re-enables input and starts managePanel again, which flips the flag back to
            // open and shows the inbox.
            if (currentPanel == SelectPanel || SelectPanel == 0)
            {
                GetComponent<DOTweenAnimation>().DORestartById("1");

                Invoke("DeActivatePanel", 0.35f);
            }
            else
            {
                DeActivatePanel();
                Singleton<InputController>.Instance.EnableInput();
                // This restart does not go through SetPanelActive, so it skips that method's
                // canInput check.
                StartCoroutine("managePanel", clickedButton);
                yield return 0;
            }
        }
    }

    public void SetPanelActive(string clickedButton)       //Checking input and disable input for delay for responsiveness  
    {

        // While input is locked, further taps are ignored, so the coroutine is not restarted
        // mid-slide.
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.6f);
            StartCoroutine("managePanel", clickedButton);
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
        }

    }

    public void DeActivatePanel()          // For removing popup from stack and destroying object
    {
        // Destroys whichever content exists, pops one stack entry and resets all panel state, so
        // it can follow any of the close paths.
        if (SettingContent != null)
        {
            Destroy(SettingContent.gameObject);
        }
        if (MapContent != null)
        {
            Destroy(MapContent.gameObject);
        }
        if (MessageContent != null)
        {
            Destroy(MessageContent.gameObject);
        }


        Singleton<StackManager>.Instance.PopScreeen();
        Singleton<StackManager>.Instance.InvokeScreenStatusUpdate(false, this.transform.name);


        SettingContent = null;
        MapContent = null;
        MessageContent = null;
        currentPanel = 0;
        Singleton<GameUIController>.Instance.isSidePanelOpen = false;
        MapButton.transform.Find("img-arrow").gameObject.SetActive(false);
        InboxButton.transform.Find("img-arrow").gameObject.SetActive(false);
        SettingsButton.transform.Find("img-arrow").gameObject.SetActive(false);

    }
    /// <summary>
    /// Close path used after a login: resets sprites and the backdrop, then removes the open
    /// content from the stack and destroys it. CurrentScreen is captured once, before the three
    /// checks.
    /// </summary>
    public void SyncCompleted()
    {

        MapButton.sprite = sprite_disable;
        InboxButton.sprite = sprite_disable;
        SettingsButton.sprite = sprite_disable;

        go_Background.SetActive(false);

        GameObject CurrentScreen = null;
        if (Singleton<StackManager>.Instance.PeekScreen() != null)
        {
            CurrentScreen = Singleton<StackManager>.Instance.PeekScreen();
        }
        if (SettingContent != null)
        {
            // If another screen sits above the content, for example a login screen over
            // "Map-screen-content", both are popped and the top one is pushed back, so only the
            // content is removed; if the content is on top, a single pop removes it.
            if (CurrentScreen != null && CurrentScreen.name != SettingContent.name)
            {
                Singleton<StackManager>.Instance.PopScreeen();
                Singleton<StackManager>.Instance.PopScreeen();
                Singleton<StackManager>.Instance.PushScreen(CurrentScreen);
            }
            else
            {
                Singleton<StackManager>.Instance.PopScreeen();
            }
            Destroy(SettingContent.gameObject);
        }
        if (MapContent != null)
        {
            if (CurrentScreen != null && CurrentScreen.name != MapContent.name)
            {
                Singleton<StackManager>.Instance.PopScreeen();
                Singleton<StackManager>.Instance.PopScreeen();
                Singleton<StackManager>.Instance.PushScreen(CurrentScreen);
            }
            else
            {
                Singleton<StackManager>.Instance.PopScreeen();
            }
            Destroy(MapContent.gameObject);
        }
        if (MessageContent != null)
        {
            if (CurrentScreen != null && CurrentScreen.name != MessageContent.name)
            {
                Singleton<StackManager>.Instance.PopScreeen();
                Singleton<StackManager>.Instance.PopScreeen();
                Singleton<StackManager>.Instance.PushScreen(CurrentScreen);
            }
            else
            {
                Singleton<StackManager>.Instance.PopScreeen();
            }
            Destroy(MessageContent.gameObject);
        }




        SettingContent = null;
        MapContent = null;
        MessageContent = null;
        currentPanel = 0;
		Singleton<GameUIController>.Instance.isSidePanelOpen = false;

    }

    public void onClosePresses(bool isLoginCalled = false) // Method for closing popup from other screen
    {
		if(!isClosePressCalled)                            //checkinng close is get called or not
        {
			isClosePressCalled = true;
			Singleton<InputController> .Instance .DisableInputForDelay (1f);

        MapButton.sprite = sprite_disable;
        InboxButton.sprite = sprite_disable;
        SettingsButton.sprite = sprite_disable;

        go_Background.SetActive(false);
        GetComponent<DOTweenAnimation>().DORestartById("1");
			// isLoginCalled selects SyncCompleted instead of DeActivatePanel, and either one runs
			// after the 0.35-second closing tween.
			if (!isLoginCalled)
			{
				Invoke("DeActivatePanel", 0.35f);
			}
			else
			{
				Invoke("SyncCompleted", 0.35f);
			}
        }
    }
    public void Close_Restart()            //Call for close when we open rhs panel from pause and use back key to close panel
    {

        MapButton.sprite = sprite_disable;
        InboxButton.sprite = sprite_disable;
        SettingsButton.sprite = sprite_disable;
		isClosePressCalled = true;
        go_Background.SetActive(false);
        GetComponent<DOTweenAnimation>().DORestartById("2");   //mow close for restart
        // Unlike onClosePresses, teardown runs at once without waiting for the tween, and the flag
        // set above makes a later onClosePresses do nothing.
        DeActivatePanel();
    }

    public void onExitEpisode()            //exit episode without click close
    {
        Close_Restart();
        // Half a second after the immediate close, ExitEpisode sends a back press if input is
        // allowed at that moment.
        Invoke("ExitEpisode", 0.5f);
    }

    private void ExitEpisode()
    {
        if (InputController.canInput) {
            Singleton<InputController> .Instance .DisableInputForDelay (.5f);
			isClosePressCalled = true;
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
        
    }

    public void onChangeMap(int EpisodeId)      //method for change episode
    {
        // Timing example: onChangeMap(4) closes the panel at once, MapChange starts the map
        // coroutine with 4 at 0.2 seconds, and ExitEpisode's back press follows at 0.5 seconds.
        MapNumber = EpisodeId;
        onExitEpisode();
        Invoke("MapChange", .2f);
    }
    private void MapChange()
    {

        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(EpisodeScreen.instance.UpdateMapPosition(MapNumber));
    }


}
