/*
 * Runs the level-failed popup shown during a level tournament. Enabling it clears tournament and
 * episode flags, pauses gameplay, and copies the active gameplay objectives into clones of
 * ObjectiveTemplate. It then marks the level track against UserProfile.CurrentLevel and starts a
 * delayed cross animation on the current level. Disabling it destroys those clones and resets the
 * heart and content so the next showing starts the same way. The close and replay buttons both pop
 * the screen through StackManager after a short delay, and replay first flags that the boost
 * screen should be called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// This class manages the UI for leve failed screen under level tournament.
/// </summary>
public class LevelTournament_LevelFailed : MonoBehaviour,INavigationController {

	/// <summary>
	/// The objective template.
	/// </summary>
	public Transform ObjectiveTemplate;

    /// <summary>
    /// The heart root.
    /// </summary>
    public Transform heartRoot;

    /// <summary>
    /// The inf heart root.
    /// </summary>
    public Transform infHeartRoot;
    /// <summary>
    /// The enable sound.
    /// </summary>
    public AudioClip EnableSound;

    /// <summary>
    /// Played once, 0.2 seconds after the screen is enabled, and only when sound is enabled.
    /// </summary>
    public AudioClip bgSound;

	/// <summary>
	/// The heart break sound.
	/// </summary>
	public AudioClip heartBreakSound;

    /// <summary>
    /// The heart animation.
    /// </summary>
    public Transform HeartAnimation;

    private GameObject offerscreen;

    /// <summary>
    /// The level container.
    /// </summary>
    public Transform LevelContainer;

    /// <summary>
    /// Only icon_CompletedLevel is applied in this class, to markers of levels below the current
    /// one.
    /// </summary>
    public Sprite icon_CurrentLevel, icon_CompletedLevel;

    /// <summary>
    /// Played by StartCrossAnimation 1.2 seconds after the level track is drawn, if sound is
    /// enabled.
    /// </summary>
    public AudioClip CrossMarkAudio;
    /// <summary>
    /// Registers this screen as a prespawned screen.
    /// </summary>
    private void Start()
    {
        // The entry is added only when the list holds no equal entry already, so a repeated call
        // adds no second equal entry.
        PrespawedScreen tempPresapwedScreen = new PrespawedScreen(gameObject,false);
        if (!Singleton<StackManager>.Instance.prespawedScreens.Contains(tempPresapwedScreen))
        {
            Singleton<StackManager>.Instance.prespawedScreens.Add(tempPresapwedScreen);
        }
    }

    /// <summary>
    /// Calls the heart animation.
    /// </summary>
    /// <returns>The heart animation.</returns>
    private IEnumerator CallHeartAnimation()
    {
        // Waits half a second, then shows the breaking heart with its sound for one second. After
        // that it swaps the breaking heart for the static img-heart image under the same parent,
        // and OnDisable hides both again.
        yield return new WaitForSeconds(0.5f);
        HeartAnimation.gameObject.SetActive(true);
        transform.audio_playOneShot(heartBreakSound);
        yield return new WaitForSeconds(1f);
        HeartAnimation.gameObject.SetActive(false);
        HeartAnimation.parent.Find("img-heart").gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when Pop Up should remove from the stack upon hardware back button pressed.
    /// </summary>
    /// <returns><c>true</c>, if back button was called, <c>false</c> otherwise.</returns>
    public bool OnBackButton()
    {
        return true;
    }


    #region MonoBehaviour Callbacks

    /// <summary>
    /// Raises the close button pressed event.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Taps are ignored while input is blocked. Blocking input for 0.5 seconds covers the delay
        // before OnClose, so a second tap cannot queue another pop.
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Invoke("OnClose",0.5f);
        }
    }

    /// <summary>
    /// Replay records that the boost screen should be called. The flag goes on the episode screen's
    /// data when an EpisodeScreenManager instance exists, otherwise in the static
    /// CallBoostOnLevelFailed flag, and the screen is then popped after 0.4 seconds.
    /// </summary>
    public void OnReplayButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            }
            else
            {
                EpisodeScreenManager.CallBoostOnLevelFailed = true;
            }
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
			Invoke("OnClose",0.4f);
        }
    }

	/// <summary>
	/// Waits 0.4 seconds, spawns the GamePlay screen and adds the gameplay components to its root
	/// panel before despawning this window. ShowGameObjective is invoked one second later, after
	/// those components are in place.
	/// </summary>
	private IEnumerator StartGame(int level){
		yield return new WaitForSeconds (0.4f);
		Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay",true,0.7f,true);
		var GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
		GamePlayScreen.AddComponent<GameProcess>();
		GamePlayScreen.AddComponent<GamePlay>();
		GamePlayScreen.AddComponent<CandyGenerator>();
		GamePlayScreen.AddComponent<LevelReader> ();
		GamePlayScreen.AddComponent<MatchIndicator>();
		gameObject.OnWindowDepawned ();
		GamePlayUI.instance.Invoke ("ShowGameObjective", 1f);
	}
    private void OnClose()
    {
        /// Pops up the view that is currently being shown.
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);

    }

    #endregion

    /// <summary>
    /// Displaies the level status.
    /// </summary>
    public void DisplayLevelStatus()
    {
        // Each marker under Level-Back is compared with UserProfile.CurrentLevel. Lower levels get
        // the completed icon, the check mark and an orange-brown outline, and the current level
        // gets the cross animation. Higher levels keep enable hidden and get a grey outline.
        foreach (Transform child in LevelContainer.Find("Level-Back"))
        {
            if (child.name.Contains("level-"))
            {
                // A child named level-4 splits into level and 4, giving 4. Children whose result
                // is 0 are skipped below.
                int level = child.name.Split('-')[1].TryParseInt(0);

                if (level != 0)
                {
                    if (level < UserProfile.CurrentLevel) //Mark active
                    {
                        child.Find("enable").gameObject.SetActive(true);
                        child.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                        child.Find("checkMark").gameObject.SetActive(true);
                        child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(131f / 255, 64f / 255, 0);

                    }
                    else if (level == UserProfile.CurrentLevel) //Crossed
                    {
                        child.Find("enable").gameObject.SetActive(false);
                        // The shared failParticle is moved onto the current level's marker here,
                        // and StartCrossAnimation switches it on 1.2 seconds later. With
                        // CurrentLevel 4, for example, the particle appears over level-4.
                        LevelContainer.Find("Level-Back").Find("failParticle").GetComponent<RectTransform>().anchoredPosition = child.GetComponent<RectTransform>().anchoredPosition;

                        StartCoroutine("StartCrossAnimation", child);
                        child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(57f / 255, 103f / 255, 0);
                    }
                    else //Mark Deactive
                    {
                        child.Find("enable").gameObject.SetActive(false);
                        child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(95f / 255, 95f / 255, 95f / 255);
                    }

                }

            }
        }
    }

    /// <summary>
    /// After a 1.2 second wait it activates the failParticle that DisplayLevelStatus already placed
    /// over the current level.
    /// </summary>
    private IEnumerator StartCrossAnimation(Transform t)
    {
        yield return new WaitForSeconds(1.2f);
        if (AudioManager.isSoundEnabled)
        {
            transform.audio_playOneShot(CrossMarkAudio);
        }

        LevelContainer.Find("Level-Back").Find("failParticle").gameObject.SetActive(true);
    }
    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // Boost, next-level and episode flags are cleared each time the screen appears, so
        // _callBoostScreen is set again only by a replay press during this showing.
        Singleton<StackManager>.Instance.CallBoost = false;
        LevelComplete.pressedNext = false;
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }
        GamePlayUI.instance.HasWatchedVideoInRescue = false;
        // Gameplay stays paused and its background loop is stopped while the popup is shown. The
        // objective list is built before the level track is drawn.
        GamePlayUI.instance.isGamePaused = true;
		GamePlayUI.instance.gameplayBG.Stop();
		ShowLevelObjective ();
		Invoke ("PlayBackGroundSound", 0.2f);
        // In a Level_5 tournament the current level is stored as the episode screen's
        // ResetEventProgress, but only when that screen exists.
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.ResetEventProgress = UserProfile.CurrentLevel;
            }
        }
        else if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10)
        {   
        }
		DisplayLevelStatus();
        // While an infinite-life timer runs, the heart shows the infinity image in place of its
        // text; otherwise the text is shown and the image hidden.
        if(Singleton<LifeController>.Instance.isInfiniteTimer)
		{
			heartRoot.Find("Text").gameObject.SetActive(false);
            heartRoot.Find("img-inf-heart").gameObject.SetActive(true);
		}
		else
        {
            heartRoot.Find("img-inf-heart").gameObject.SetActive(false);
            heartRoot.Find("Text").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns the user interface screen with delay.
    /// </summary>
    /// <returns>The user interface screen with delay.</returns>
    /// <param name="screenName">Screen name.</param>
    private IEnumerator SpawnUIScreenWithDelay(string screenName)
    {
        yield return new WaitForSeconds(0.5f);
        Singleton<StackManager>.Instance.SpawnUIScreen(screenName, false, true);
    }

    private void PlayBackGroundSound()
    {
        if (AudioManager.isSoundEnabled)
			transform.audio_playOneShot(bgSound);
    }

    /// <summary>
    /// The pause flag is left set on disable, and only when a GamePlayUI instance exists.
    /// </summary>
    private void OnDisable()
    {
		if (GamePlayUI.instance != null) {
			GamePlayUI.instance.isGamePaused = true;

		}

		// Only active children under the template's parent are destroyed. Clones are switched
		// active when created, so all of them are removed, while an inactive template is kept.
		foreach (Transform t in ObjectiveTemplate.parent.transform)
		{
			if (t.gameObject.activeSelf)
			{
				Destroy(t.gameObject);
			}
		}
        HeartAnimation.gameObject.SetActive(false);
        HeartAnimation.parent.Find("img-heart").gameObject.SetActive(false);
		// The main content is put back at (-800, 1500) so each showing starts from the same
		// position.
		transform.Find ("LevelFailed-Content/MainContent").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-800f, 1500f);
		 
	}

	/// <summary>
	/// Shows the level objective.
	/// </summary>
	private void ShowLevelObjective()
	{
		// One clone of ObjectiveTemplate is made per active objective in the gameplay objective
		// bar, copying that objective's sprite and remaining count.
		foreach (Transform t in GamePlayUI.instance.ObjectiveRoot)
		{
			if (t.gameObject.activeSelf)
			{
				Transform item = Instantiate(ObjectiveTemplate) as Transform;
				item.SetParent(ObjectiveTemplate.parent);
				item.localScale = Vector3.one;
				item.localPosition = Vector3.one;
				item.GetChild(0).GetComponent<Image>().sprite = t.Find("img-objective").GetComponent<Image>().sprite;
				item.GetChild(1).GetComponent<Text>().text = t.Find("txt-Count").GetComponent<Text>().text;

				// A count of 0 or less, such as "0", shows the fourth child and hides the third.
				// Any positive count does the reverse.
				if (t.Find("txt-Count").GetComponent<Text>().text.TryParseInt(0) <= 0)
				{
					item.GetChild(2).gameObject.SetActive(false);
					item.GetChild(3).gameObject.SetActive(true);
				}
				else
				{
					item.GetChild(3).gameObject.SetActive(false);
					item.GetChild(2).gameObject.SetActive(true);
				}

				// Sprites with these exact names get fixed sizes, and popsicle matches any name
				// that contains it. Every other sprite is set to its native size.
				if (item.GetChild(0).GetComponent<Image>().sprite.name.Equals("bird-1"))
				{
					item.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(89, 69);
				}
				else if (item.GetChild(0).GetComponent<Image>().sprite.name.Equals("worm-full"))
				{
					item.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(76, 68);
				}
				else if (item.GetChild(0).GetComponent<Image>().sprite.name.Equals("objLayer"))
				{
					item.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(76,74);
				}
				else if (item.GetChild(0).GetComponent<Image>().sprite.name.Equals("objFish"))
				{
					item.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(76,74);
				}
				else if (item.GetChild(0).GetComponent<Image>().sprite.name.Contains("popsicle"))
				{
					item.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(75,75);
				}
				else
				{
					item.GetChild(0).GetComponent<Image>().SetNativeSize();
				}
				item.gameObject.SetActive(true);
			}
		}
	}
}
