/*
 * Runs the level-failed screen. Start registers it once as a prespawned screen with the stack
 * manager, and each OnEnable resets session flags and pauses gameplay. OnEnable then copies the
 * active gameplay objectives into rows, counts a retry in the stored level data, optionally syncs
 * it remotely, and shows either an infinite-life heart or a heart-break animation. The close and
 * replay buttons lock input and, after a short delay, pop this screen through the stack manager's
 * back handling. OnDisable undoes what OnEnable built: it destroys the objective rows, drops the
 * orientation handler and resets the heart and content position.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelFail : MonoBehaviour, INavigationController {
    /// <summary>
    /// Row template that ShowLevelObjective clones into its own parent. OnDisable destroys every
    /// active child of that parent, so the template survives only while it is inactive.
    /// </summary>
    public Transform ObjectiveTemplate;
    public Transform heartRoot;
    public Transform infHeartRoot;
    public AudioClip EnableSound;
    public AudioClip bgSound;
    public AudioClip heartBreakSound;
    /// <summary>
    /// Its parent must hold a child named "img-heart", which is toggled alongside it.
    /// </summary>
    public Transform HeartAnimation;
    public GameObject objText;
    private GameObject offerscreen;

    /// <summary>
    /// The entry is added only if the stack manager's list does not already contain an equal one.
    /// </summary>
    private void Start() {
        PrespawedScreen flScreen = new PrespawedScreen(gameObject, false);
        if (!Singleton<StackManager>.Instance.prespawedScreens.Contains(flScreen)) { Singleton<StackManager>.Instance.prespawedScreens.Add(flScreen); }
    }

    /// <summary>
    /// Runs over about 1.5 seconds: the heart animation appears after 0.5 s, then after another 1 s
    /// it is swapped for the static heart image.
    /// </summary>
    private IEnumerator CallHeartAnimation() {
        yield return new WaitForSeconds(0.5f);
        HeartAnimation.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        HeartAnimation.gameObject.SetActive(false);
        HeartAnimation.parent.Find("img-heart").gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the hard-level particle text, closes the panel inside "FacebookContainer" and returns
    /// true unconditionally.
    /// </summary>
    public bool OnBackButton() {
        GetComponent<ResetHardLevelDesign>().txtHardParticle.SetActive(false);

        transform.Find("FacebookContainer").GetComponent<FacebookPanel>().ExitFacebookPanel();
        return true;
    }

    public void OnCloseButtonPressed(Transform clickedButton) {
        if (InputController.canInput) {
            // Input stays locked for the same 0.5 s that OnClose is delayed, so repeated taps
            // cannot queue extra closes. OnClose is invoked by its string name, so renaming it
            // would silently stop the close.
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnReplayButtonPressed(Transform clickedButton) {
        

        if (InputController.canInput) {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // The boost-screen request goes to the live episode manager's data when one exists;
            // otherwise it is parked in the static flag.
            if (EpisodeScreenManager.instance != null) {
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            } else {
                EpisodeScreenManager.CallBoostOnLevelFailed = true;
            }

            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            // Closes after 0.4 s, which is inside the 0.5 s input lock.
            Invoke("OnClose", 0.4f);
        }
    }

    /// <summary>
    /// After 0.4 s this spawns the GamePlay screen and adds the gameplay components to its root
    /// panel in this order. It then despawns this window and asks the gameplay UI to show the
    /// objective one second later.
    /// </summary>
    private IEnumerator StartGame(int level) {
        yield return new WaitForSeconds(0.4f);
        Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 0.7f, true);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<CandyGenerator>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();

        gameObject.OnWindowDepawned();
    
        GamePlayUI.instance.Invoke("ShowGameObjective", 1f);
    }

    /// <summary>
    /// Closing goes through the stack manager's back handling rather than deactivating this object
    /// directly.
    /// </summary>
    private void OnClose() {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    private void OnEnable() {
        // The container is shown only when an episode manager exists, the episode is not special
        // and the child is present.
        if (EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && transform.Find("FacebookContainer")!=null) { transform.Find("FacebookContainer").gameObject.SetActive(true); }

        // Clears the pending boost, next-level, unlock and rescue-video flags left over from the
        // failed attempt.
        Singleton<StackManager>.Instance.CallBoost = false;
        LevelComplete.pressedNext = false;
        if (EpisodeScreenManager.instance != null) {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }
        GamePlayUI.instance.HasWatchedVideoInRescue = false;
        Singleton<StartupOfferController>.Instance.doShowPopup = true;
        // Marks gameplay as paused and stops its background audio while this screen is open.
        GamePlayUI.instance.isGamePaused = true;
        GamePlayUI.instance.gameplayBG.Stop();
        // This must run while GamePlayUI.ObjectiveRoot still holds the attempt's objectives,
        // because their sprites and counts are copied from it.
        ShowLevelObjective();

        Invoke("PlayBackGroundSound", 0.2f);

        Singleton<SessionManager>.Instance.UpdateTotalRetries();

        #region To LocalDatabase Level Data

        // Level data is keyed by the current level and the running special theme.
        LevelData node = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        if (node != null) {
            // Only a level whose stored score is 0 or less gets the objective name, retry count,
            // push tags and retry analytics here. A level already scored is saved without those
            // changes.
            if (node.LevelScore <= 0) {
                string levelObjectiveName = string.Empty;
                // Drops the first character of the objective name, so "xABC" becomes "ABC". An
                // empty name is kept as is because removing from an empty string would throw.
                if (GamePlayUI.instance.LevelObjectiveName.Length > 0) {
                    levelObjectiveName = GamePlayUI.instance.LevelObjectiveName.Remove(0, 1);
                } else {
                    levelObjectiveName = GamePlayUI.instance.LevelObjectiveName;
                }
                node.ObjectiveType = levelObjectiveName;

                node.TotalLevelRetry += 1;
                if (Constants.isOneSignalEnable) {
                    Singleton<OneSignalController>.Instance.SetTag("LastLevelTotalRetry", node.TotalLevelRetry.ToString());
                    Singleton<OneSignalController>.Instance.SetTag("UserLastLevel", node.LevelNo.ToString());

                }
                Singleton<FlurryController>.Instance.LogFlurryScreen("Level_" + UserProfile.CurrentLevel + "_Retry", true, true, "Flurry;GoogleAnalytics;Firebase");
            }
            UserProfile.instance.UpdateLevelData(node, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
        } else {
            //Set default values into Level data and Update to DB
            UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
            node = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
            string LevelObjectiveName = string.Empty;

            if ((GamePlayUI.instance.LevelObjectiveName.Length > 0)) {
                LevelObjectiveName = GamePlayUI.instance.LevelObjectiveName.Remove(0, 1);
            } else {
                LevelObjectiveName = GamePlayUI.instance.LevelObjectiveName;
            }
            node.ObjectiveType = LevelObjectiveName;
            node.TotalCoins = UserProfile.CoinBalance;
            node.TotalLevelRetry += 1;
        }
        // Saves the node from either branch to the local store.
        UserProfile.instance.UpdateLevelData(node, true, UserProfile.instance.GetCurrentRunningSpecialTheme());

        #endregion To LocalDatabase Level Data

        // Remote sync needs the sync flag, a network connection and an empty special-theme name.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty) {
            Singleton<DataBaseManager>.Instance.UpdateUserLevelData(node);
            Singleton<DataBaseManager>.Instance.UpdateUserProfileData(false, null, false);
        }
        // The title is filled 0.1 s later instead of immediately.
        Invoke("SetTitleText", 0.1f);
        // Paired with the unsubscribe in OnDisable; without it, each showing would add another
        // handler.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelFail;
        Singleton<FlurryController>.Instance.LogFlurryScreen("Level_Failed", false, true, "Flurry;GoogleAnalytics;Firebase");
        if (objText != null) {
            // The objective text is shown only for the "EN" locale.
            if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale != "EN") {
                objText.SetActive(false);
            } else {
                objText.SetActive(true);
            }
        }
        // With the infinite timer, the infinite heart image replaces the heart-break animation and
        // the heart text.
        if (Singleton<LifeController>.Instance.isInfiniteTimer) {
            heartRoot.Find("Text").gameObject.SetActive(false);
            heartRoot.GetComponent<Image>().enabled = true;
            heartRoot.Find("level_fail_heart").gameObject.SetActive(false);
            objText.SetActive(false);
            heartRoot.Find("img-inf-heart").gameObject.SetActive(true);

        } else {

            heartRoot.Find("img-inf-heart").gameObject.SetActive(false);

            objText.SetActive(true);
            // Alpha starts at 0 so HeartBreakAnim can fade the text in after the heart pops up.
            heartRoot.Find("Text").GetComponent<Text>().color = new Color32(255, 255, 255, 0);

            heartRoot.Find("Text").gameObject.SetActive(true);
            heartRoot.GetComponent<Image>().enabled = false;
            StartCoroutine(HeartBreakAnim());
        }
    }

    /// <summary>
    /// Timeline: the heart starts at zero scale with its Animator off. After 0.8 s it scales to
    /// full over 0.25 s with an overshoot ease, and on completion the Animator starts and the text
    /// fades in over 0.5 s. About 0.8 s after the tween starts, the break sound plays. If
    /// "level_fail_heart" is missing, nothing runs and the text stays transparent.
    /// </summary>
    private IEnumerator HeartBreakAnim() {
        Transform levelFailheart = heartRoot.Find("level_fail_heart");
        if (levelFailheart != null) {
            levelFailheart.localScale = Vector3.zero;
            levelFailheart.GetComponent<Animator>().enabled = false;
            levelFailheart.gameObject.SetActive(true);
            levelFailheart.Find("heart").gameObject.SetActive(true);
            levelFailheart.Find("heart_break").gameObject.SetActive(false);
            yield return new WaitForSeconds(0.8f);
            levelFailheart.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).OnComplete(() => {
                levelFailheart.GetComponent<Animator>().enabled = true;

                heartRoot.Find("Text").GetComponent<Text>().DOFade(1, 0.5f).SetEase(Ease.Linear);
            });
            yield return new WaitForSeconds(0.8f);
            if (AudioManager.isSoundEnabled) {
                transform.audio_playOneShot(heartBreakSound);
            }
        }
    }

    /// <summary>
    /// Locks input for 1 s, which covers the 0.5 s wait before the startup screen is spawned.
    /// </summary>
    private void StartupOfferController_OnStartupOfferStarted() {
        Singleton<InputController>.Instance.DisableInputForDelay(1.0f);
        StartCoroutine(SpawnUIScreenWithDelay("StartupScreen"));
    }

    private IEnumerator SpawnUIScreenWithDelay(string screenName) {
        yield return new WaitForSeconds(0.5f);
        Singleton<StackManager>.Instance.SpawnUIScreen(screenName, false, true);
    }

    private void PlayBackGroundSound() {
        if (AudioManager.isSoundEnabled) {
            transform.audio_playOneShot(bgSound);
        }
    }

    private void SetTitleText() {
        // The current level number is passed to replace the "###" token in the localized
        // "txt_levelFailed" text, so level 12 supplies "12".
        transform.Find("LevelFailed-Content/MainContent/Top-Panel/Image-Header").Find("Text").GetComponent<Text>().setFormattedTextWithID("txt_levelFailed", new TextFormation("###", UserProfile.CurrentLevel.ToString()));
    }

    public void HandleOnOrientationChangedLevelFail(ScreenOrientation obj) {
    }

    public void OnLikeLevelButtonPressed() {
    }

    public void OnDislikeLevelButtonPressed() {
    }

    public void EnableLikeLevelPanel() {
    }

    private void OnDisable() {

        if (offerscreen != null) {
            Destroy(offerscreen);
        }
        if (GamePlayUI.instance != null) {
            // The paused flag is set again on disable, guarded because the gameplay UI may already
            // be gone.
            GamePlayUI.instance.isGamePaused = true;
        }
        // Destroy is deferred to the end of the frame in Unity, so the loop can destroy children
        // while iterating the parent.
        foreach (Transform transObj in ObjectiveTemplate.parent) {
            if (transObj.gameObject.activeSelf) {
                Destroy(transObj.gameObject);
            }
        }

        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelFail;
        HeartAnimation.gameObject.SetActive(false);
        HeartAnimation.parent.Find("img-heart").gameObject.SetActive(false);
        // Moves the main content to (-800, 1500) so the next showing starts from that position.
        transform.Find("LevelFailed-Content/MainContent").GetComponent<RectTransform>().anchoredPosition = new Vector2(-800, 1500);
    }

    /// <summary>
    /// Builds one row per active objective under ObjectiveRoot, copying its sprite and count text
    /// into children 0 and 1 of a template clone.
    /// </summary>
    private void ShowLevelObjective() {
        foreach (Transform transObj in GamePlayUI.instance.ObjectiveRoot) {
            if (transObj.gameObject.activeSelf) {
                Transform ObjectiveScreen = Instantiate(ObjectiveTemplate) as Transform;
                ObjectiveScreen.SetParent(ObjectiveTemplate.parent);
                ObjectiveScreen.localScale = Vector3.one;
                ObjectiveScreen.localPosition = Vector3.one;
                ObjectiveScreen.GetChild(0).GetComponent<Image>().sprite = transObj.Find("img-objective").GetComponent<Image>().sprite;
                ObjectiveScreen.GetChild(1).GetComponent<Text>().text = transObj.Find("txt-Count").GetComponent<Text>().text;

                // A count that parses to 0 or less shows child 3 and hides child 2; a positive
                // count does the reverse.
                if (transObj.Find("txt-Count").GetComponent<Text>().text.TryParseInt(0) <= 0) {
                    ObjectiveScreen.GetChild(2).gameObject.SetActive(false);
                    ObjectiveScreen.GetChild(3).gameObject.SetActive(true);
                } else {
                    ObjectiveScreen.GetChild(3).gameObject.SetActive(false);
                    ObjectiveScreen.GetChild(2).gameObject.SetActive(true);
                }

                // Some sprites get a fixed icon size and the rest use their native size. For
                // example, a sprite whose name contains "worm" gets 76x68, while "objLayer" and
                // "objFish" both get 76x74.
                if (ObjectiveScreen.GetChild(0).GetComponent<Image>().sprite.name.Equals("bird-1")) {
                    ObjectiveScreen.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(89, 69);
                } else if (ObjectiveScreen.GetChild(0).GetComponent<Image>().sprite.name.Contains("worm")) {
                    ObjectiveScreen.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(76, 68);
                } else if (ObjectiveScreen.GetChild(0).GetComponent<Image>().sprite.name.Equals("objLayer")) {
                    ObjectiveScreen.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(76, 74);
                } else if (ObjectiveScreen.GetChild(0).GetComponent<Image>().sprite.name.Equals("objFish")) {
                    ObjectiveScreen.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(76, 74);
                } else if (ObjectiveScreen.GetChild(0).GetComponent<Image>().sprite.name.Contains("popsicle")) {
                    ObjectiveScreen.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
                } else {
                    ObjectiveScreen.GetChild(0).GetComponent<Image>().SetNativeSize();
                }
                ObjectiveScreen.gameObject.SetActive(true);
            }
        }
    }
}
