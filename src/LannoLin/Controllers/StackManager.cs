/*
 * Keeps the app's UI windows on a stack of GameObjects and drives opening and back navigation over
 * it. SpawnUIScreen either reuses an entry from prespawedScreens, by activating it, or
 * instantiates the named prefab from Resources under the UI canvas. In both cases it pushes the
 * window, so PeekScreen reports it as the top. OnBackButtonPressed reads that top window and asks
 * its component whether back is allowed. It then pops the window and hides it if prespawned or
 * destroys it if instantiated, and reopens whatever screen should follow. Every spawn and most
 * closes raise the static OnScreenStatusUpdatedEvent with the window name, and the shop, message
 * and purchase helpers spawn a named window and fill in its fields.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace LannoLin.Controllers
{
    public class StackManager : Singleton<StackManager>
    {
        /// <summary>
        /// The top of the stack is the window the back button acts on. A window appears at most
        /// once, because PushScreen skips windows already present.
        /// </summary>
        public Stack<GameObject> GameWindowStack = new Stack<GameObject>();
        public UIScreenPrefabContainer UIScreensContainer; // Container to hold all the not prespawned screens..

        /// <summary>
        /// Windows kept alive in the scene and toggled with SetActive instead of being
        /// instantiated. Lookups by name or by object use SingleOrDefault, so two entries sharing a
        /// name or an object make those lookups throw.
        /// </summary>
        public List<PrespawedScreen> prespawedScreens = new List<PrespawedScreen>();

        /// <summary>
        /// Raised with true when a window is spawned and with false when back closes it, carrying
        /// the window's name. It is static, so subscribers hear it from any instance.
        /// </summary>
        public static event Action<bool, string> OnScreenStatusUpdatedEvent;

        /// <summary>
        /// Read when back closes a level result window to decide whether BoostScreen opens next. It
        /// is cleared at the end of every OnBackButtonPressed call, whether or not back was
        /// handled.
        /// </summary>
        public bool CallBoost;
        public bool DoCheckTournamentCloseFlow = false;

        public int UnlockEpisodeNumber = -1;
        /// <summary>
        /// Becomes true when MainMenu or GamePlay is pushed and is not reset here. Until then, back
        /// on MainMenu does not offer the quit confirmation.
        /// </summary>
        public static bool isStackReady = false;
        /// <summary>
        /// Handed to the next PurchaseSuccess window by ShowInappSuccessWithDelay and then cleared,
        /// so it applies to one purchase only.
        /// </summary>
        [HideInInspector]
        public bool doOpenRescueScreen = false;


        /// <summary>
        /// Subscribes to the back button and to this class's own status event. OnDisable removes
        /// both, so a disabled manager receives neither.
        /// </summary>
        private void OnEnable()
        {
            InputController.OnBackButtonPressedEvent += OnBackButtonPressed;
            OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;
        }

        private void OnDisable()
        {
            InputController.OnBackButtonPressedEvent -= OnBackButtonPressed;
            OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
        }

        /// <summary>
        /// Raises the status event for callers outside this class. The null check is needed because
        /// invoking an event that has no subscribers throws.
        /// </summary>
        public void InvokeScreenStatusUpdate(bool isSpawned, string popupName)
        {
            if (OnScreenStatusUpdatedEvent != null)
                OnScreenStatusUpdatedEvent.Invoke(isSpawned, popupName);
        }

        /**
     * Description: On back button action listener..
     */
        public void OnBackButtonPressed(bool ignoreInput = false)
        {
            // Back is handled only when input is enabled and no load is running, unless the caller
            // forces it with ignoreInput.
            if ((InputController.canInput && InputController.isLoading == false) || ignoreInput)
            {
                // Input is locked for half a second to absorb repeated presses. During gameplay
                // this is skipped when the top window's name contains Level-Objective or the stack
                // is empty.
                if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
                {
                    GameObject myGO = PeekScreen(); // Check the screen on top..
                    if (myGO != null && !myGO.name.Contains("Level-Objective"))
                        InputController.Instance.DisableInputForDelay(0.5f);
                }
                else
                {
                    InputController.Instance.DisableInputForDelay(0.5f);
                }


                // Full screens with a prespawned entry and isScreen set take the first branch.
                // Popups, and windows instantiated from Resources (which have no entry), take the
                // second.
                GameObject gameWindow = PeekScreen(); // Check the screen on top..
                PrespawedScreen prespawedScreen = GetPrespawnedScreenData(gameWindow);

                // isPopupDespawned is true when OnWindowDepawned already hid the window with a
                // transition. doCloseScreen is cleared whenever the window must stay open.
                // Together they decide the final hide or destroy step.
                bool isPopupDespawned = false;
                bool doCloseScreen = true;

                if (gameWindow != null && prespawedScreen != null && prespawedScreen.isScreen)
                {

                    // doAllowPerformBack returns false for any screen name it does not list, so
                    // such full screens ignore back.
                    if (doAllowPerformBack(prespawedScreen)) // Check if we can perform the back opertaion on the current screen. This was a special case for Boost screen.
                    {
                        // MainMenu is never popped. Back there only opens QuitConfirm-Game, and
                        // only once the stack is marked ready.
                        if (gameWindow.name == "MainMenu")
                        {
                            if (isStackReady)
                            {
                                //Initiate an exit confirm screen.
                                bool canSpawnQuit = true;
                                if (canSpawnQuit)
                                {
                                    SpawnUIScreen("QuitConfirm-Game", false, true);
                                }
                            }
                            doCloseScreen = false;
                        }
                        else if (gameWindow.name == "EpisodeScreen" && UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
                        {
                            // While a special theme runs, back on EpisodeScreen clears the
                            // tournament and special-episode state and restarts the episode
                            // screen's StateManager coroutine, instead of closing anything.
                            TournamentManager.Instance.IsTournamentLevelRunning = false;
                            EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = false;
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            
                            EpisodeScreenManager.instance.StartCoroutine("StateManager");
                            doCloseScreen = false;
                        }
                        else
                        {
                            // After the pop, the screen now on top is spawned again, which
                            // reactivates it and reruns its spawn hooks. PushScreen does not add
                            // it a second time because it is still in the stack.
                            StackManager.Instance.PopScreeen(); // Pop the current screen from the stack...
                            isPopupDespawned = gameWindow.OnWindowDepawned(); // If the screen has a popup transition OnMenuDespawned function will return true else false..

                            GameObject lastScreen = StackManager.Instance.PeekScreen();
                            if (lastScreen == null)
                            {
                                Debug.Log("Last screen is null..");
                            }
                            StackManager.Instance.SpawnUIScreen(lastScreen.name, false, 0f, true);

                            if (OnScreenStatusUpdatedEvent != null)
                                OnScreenStatusUpdatedEvent.Invoke(false, gameWindow.name);

                        }

                    }
                    else
                    {
                        doCloseScreen = false;
                    }
                }
                else
                {
                    // Popups and non-prespawned windows close when doAllowPerformBackForWindow
                    // agrees, which it does by default for names it does not recognise.
                    if (gameWindow != null) // Some of these screens will be popup...
                    {
                        doCloseScreen = doAllowPerformBackForWindow(gameWindow);
                        if (doCloseScreen)
                        {
                            StackManager.Instance.PopScreeen(); // Pop the current screen from the stack...
                            isPopupDespawned = gameWindow.OnWindowDepawned(); // If the screen has a popup transition OnMenuDespawned function will return true else false..
                            if (OnScreenStatusUpdatedEvent != null)
                                OnScreenStatusUpdatedEvent.Invoke(false, gameWindow.name);

                            // Closing BoostScreen returns to EpisodeScreen with a one-second load,
                            // unless an active child of the UI canvas named EpisodeScreen already
                            // exists.
                            if (gameWindow.name == "BoostScreen")
                            {
                                Transform t = GameUIController.Instance.UICanvas.transform.Find("EpisodeScreen");
                                if (t == null || (t != null && !t.gameObject.activeSelf))
                                {
                                    SpawnUIScreen("EpisodeScreen", true, 1f, true);
                                }
                            }

                            else if (gameWindow.name == "LevelComplete" || gameWindow.name == "LevelFail" || gameWindow.name == "CageModeRewardsPopup" ||
                            gameWindow.name == "DailyRewardFailed" || gameWindow.name == "LevelTournament_5_LevelFailed" ||
                            gameWindow.name == "LevelTournament_10_LevelFailed" || gameWindow.name == "LevelTournament_10_LevelComplete")
                            {
                                // Level result windows pop one more entry, the window beneath
                                // them, and hide it. BoostScreen then opens only when CallBoost is
                                // set, lives remain and no special theme runs. For example,
                                // CallBoost true with 3 lives opens BoostScreen, while 0 lives
                                // goes back to the episode screen or the main menu.
                                PopScreeen().SetActive(false); // Pop the current screen from the stack...
                                if (CallBoost == true && LifeController.Instance.livesCount > 0 && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
                                {
                                    SpawnUIScreen("BoostScreen", false, 1f, true);
                                }
                                else
                                {
                                    // Leftover boost windows are popped and hidden in this order.
                                    // Afterwards the creator sort flow returns to MainMenu, and
                                    // anything else to EpisodeScreen.
                                    if (PeekScreen().name == "BoostScreen")
                                        PopScreeen().SetActive(false);
                                    if (PeekScreen().name == "LevelTournament_5_Boost")
                                        PopScreeen().SetActive(false);
                                    if (PeekScreen().name == "LevelTournament_10_Boost")
                                        PopScreeen().SetActive(false);


                                    if (GamePlayUI.withCreator && GamePlayUI.enableSortFlow)
                                        SpawnUIScreen("MainMenu", true, 1f, true);
                                    else
                                        SpawnUIScreen("EpisodeScreen", true, 1f, true);
                                }

                            }
                            else if (gameWindow.name == "Rescue" || gameWindow.name == "Rescue-Ad")
                            {
                                // Backing out of either rescue window ends the rescue in gameplay,
                                // passing false as the result.
                                if (GamePlayUI.instance != null)
                                {
                                    GamePlayUI.instance.OnGameRescueFinished(false);
                                }

                            }
                        }
                    }

                }

                // Windows with a prespawned entry are only hidden so they can be reused, while
                // windows instantiated from Resources are destroyed. Nothing happens here when the
                // despawn transition already took the window away.
                if (!isPopupDespawned && doCloseScreen)
                {
                    if (prespawedScreen != null && gameWindow != null)
                    {
                        gameWindow.SetActive(false); // Close the screen..
                    }
                    else if (gameWindow != null)
                    {
                        GameObject.Destroy(gameWindow); // Else destroy the object..
                    }
                }
            }



            CallBoost = false;
        }

        /// <summary>
        /// Starts play: opens GamePlay behind a 1.5 s loading hint and records FirstLaunchLevelPlay
        /// as 2. After the spawn it attaches the gameplay components to the root panel, hides the
        /// boost background and takes one life.
        /// </summary>
        void SpawnGameplay()
        {
            SpawnUIScreen("GamePlay", true, 1.5f, true);
            PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2); // Set the Gameplay spawn to 2 (Init Lives , Init GamePlay UoI)
            GameObject gameplay = GamePlayUI.instance.GamePlayRootPanel;
            gameplay.AddComponent<GameProcess>();
            gameplay.AddComponent<GamePlay>();
            gameplay.AddComponent<CandyGenerator>();
            gameplay.AddComponent<LevelReader>();
            gameplay.AddComponent<MatchIndicator>();
            if (GameUIController.Instance.BoostBG != null)
                GameUIController.Instance.BoostBG.gameObject.SetActive(false);

            LifeController.Instance.ReduceLife(1);
        }

        void OnScreenStatusUpdated(bool isSpawned, string screenName)
        {
        }


        /// <summary>
        /// Pops the Screen from the stack
        /// </summary>
        /// <returns>The popped screen GameObject</returns>
        public GameObject PopScreeen()
        {
            // Returns null instead of throwing on an empty stack. Callers that read .name or call
            // SetActive on the result rely on the stack holding a window.
            if (GameWindowStack.Count != 0)
            {
                GameObject myGo = GameWindowStack.Pop();
                return myGo;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Gets the peeked screen. Doesnt remove the screen from the stack..
        /// </summary>
        /// <returns>The peeked screen GameObject.</returns>
        public GameObject PeekScreen()
        {
            // Same empty-stack rule as PopScreeen: null when nothing is open.
            if (GameWindowStack.Count != 0)
            {
                GameObject myGo = GameWindowStack.Peek();
                return myGo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pushes the screen to the Stack.
        /// </summary>
        /// <param name="PushObject">Push object.</param>
        public void PushScreen(GameObject PushObject)
        {
            // An object already in the stack is not pushed again and keeps its place, so spawning
            // a screen that lies lower in the stack does not move it to the top.
            if (GameWindowStack.Contains(PushObject) == false)
                GameWindowStack.Push(PushObject);

            // Pushing MainMenu or GamePlay marks the stack ready. It also asks
            // OrientationDetector, when present, to run callOrientationChangedEvent half a second
            // later through Unity's Invoke by method name.
            if (PushObject.name == "MainMenu" || PushObject.name == "GamePlay")
            {
                isStackReady = true;
                if (OrientationDetector.Instance != null)
                    OrientationDetector.Instance.Invoke("callOrientationChangedEvent", 0.5f);
            }

        }

        /// <summary>
        /// Spawns the UI screen.
        /// </summary>
        /// <returns>The UIscreen.</returns>
        /// <param name="ScreenName">Screen name.</param>
        public GameObject SpawnUIScreen(string _screenName, bool doRequireLoading = false, bool setUIParent = true)
        {
            // Shorthand with no loading delay, passing a loadTime of 0.
            return SpawnUIScreen(_screenName, doRequireLoading, 0f, setUIParent);
        }

        /// <summary>
        /// Spawns the UI screen. Instantiates the game object screen and assigns as a child to the UI panel.
        /// </summary>
        /// <returns>The UIscreen.</returns>
        /// <param name="_screenName">Screen name.</param>
        /// <param name="doRequireLoading">If set to <c>true</c> do require loading.</param>
        /// <param name="setUIParent">If set to <c>true</c> set UI parent.</param>
        public GameObject SpawnUIScreen(string _screenName, bool doRequireLoading, float loadTime, bool setUIParent = true)
        {
            // Looks up the entry by the object's current name. GamePlay takes this path even
            // without an entry, because when loading is requested the branch below creates and
            // registers one.
            PrespawedScreen prespawedScreen = prespawedScreens.SingleOrDefault(item => (item.screenName == _screenName)); // System Linq 

            if (prespawedScreen != null && prespawedScreen.screenObject != null || _screenName == "GamePlay")
            {

                if (doRequireLoading)
                {
                    // Input stays locked for the whole loadTime. GamePlay gets the hint loading
                    // screen and a memory release, and any other screen gets the plain loading
                    // screen.
                    InputController.Instance.DisableInputForDelay(loadTime);
                    if (_screenName == "GamePlay")
                    {
                        if (prespawedScreen == null)
                        {
                            // The first GamePlay spawn instantiates it from Resources, names it
                            // after the screen and registers it as a full screen, so later spawns
                            // reuse it.
                            GameObject go = GetUIScreen(_screenName);

                            go.name = _screenName;
                            prespawedScreen = new PrespawedScreen(go, true);

                            if (StackManager.Instance.prespawedScreens.Contains(prespawedScreen) == false)
                            {
                                StackManager.Instance.prespawedScreens.Add(prespawedScreen);
                            }

                        }

                        GameUIController.Instance.showLoadingHintScreen(loadTime, false);
                        UserProfile.instance.ReleaseAllMemeory();
                    }
                    else
                    {
                        GameUIController.Instance.ShowLoadingScreen(loadTime, false);
                    }
                }

                // When the window animates on spawn, its animated content is first moved to (-800,
                // 1500). For BoostScreen, LevelComplete or LevelFailed content, the first
                // grandchild with an Animator moves. For MainContent or Facebook-Content, the
                // child itself moves if it has an Animator, and the scan stops at that child.
                if (prespawedScreen.screenObject.GetComponent<WindowTransition>() != null && prespawedScreen.screenObject.GetComponent<WindowTransition>().doAnimateOnSpawn)
                {
                    foreach (Transform child in prespawedScreen.screenObject.transform)
                    {
                        if (child.name.Contains("BoostScreen-Content") || child.name.Contains("LevelComplete-Content") || child.name.Contains("LevelFailed-Content"))
                        {
                            foreach (Transform c in child)
                            {
                                Animator a = c.GetComponent<Animator>();
                                if (a != null)
                                {
                                    (c as RectTransform).anchoredPosition = new Vector2(-800f, 1500f);
                                    break;
                                }
                            }
                        }
                        else if (child.name.Contains("MainContent") || child.name.Contains("Facebook-Content"))
                        {
                            Animator a = prespawedScreen.screenObject.transform.Find(child.name).GetComponent<Animator>();
                            if (a != null)
                            {
                                (child as RectTransform).anchoredPosition = new Vector2(-800f, 1500f);
                            }
                            break;
                        }

                    }
                }

                // Order here: activate, call OnWindowSpawned, raise the status event, hide the
                // previous top if needed, then push.
                prespawedScreen.screenObject.SetActive(true); // Spawn the screen


                prespawedScreen.screenObject.OnWindowSpawned();

                if (OnScreenStatusUpdatedEvent != null && prespawedScreen != null)
                    OnScreenStatusUpdatedEvent.Invoke(true, prespawedScreen.screenName);

                // A full screen not yet in the stack hides the current top, so only one screen
                // shows. Popups (isScreen false) and screens already in the stack leave the top
                // visible.
                if (prespawedScreen.isScreen && !GameWindowStack.Contains(prespawedScreen.screenObject))
                {
                    GameObject peekGO = PeekScreen();
                    if (peekGO != null)
                        peekGO.SetActive(false);
                    
                }
                
                PushScreen(prespawedScreen.screenObject); // Push the screen to the stack.
                return prespawedScreen.screenObject; // Return the spawned screen.
            }
            else
            {
                // Not prespawned: a fresh instance from Resources, named exactly as requested so
                // later name checks match. It is parented to the UI canvas unless setUIParent is
                // false and set to unit scale. It gets no prespawned entry, so back destroys it
                // rather than hiding it.
                GameObject go = GetUIScreen(_screenName + "");
                go.name = _screenName;

                if (setUIParent)
                    go.transform.SetParent(GameUIController.Instance.UICanvas.transform);
                go.transform.localScale = Vector3.one;
                
                // Facebook-Connection windows use their own rect reset; all others use the general
                // one.
                if (_screenName.Contains("Facebook-Connection"))
                {
                    go.ResetRectTransformFB();
                }
                else
                {
                    go.ResetRectTransform();
                    
                }

                // Same off-screen placement of animated content as in the prespawned branch.
                if (go.GetComponent<WindowTransition>() != null && go.GetComponent<WindowTransition>().doAnimateOnSpawn)
                {
                    foreach (Transform child in go.transform)
                    {
                        if (child.name.Contains("BoostScreen-Content") || child.name.Contains("LevelComplete-Content") || child.name.Contains("LevelFailed-Content"))
                        {
                            foreach (Transform c in child)
                            {
                                Animator a = c.GetComponent<Animator>();
                                if (a != null)
                                {
                                    (c as RectTransform).anchoredPosition = new Vector2(-800f, 1500f);
                                    break;
                                }
                            }
                        }
                        else if (child.name.Contains("MainContent") || child.name.Contains("Facebook-Content"))
                        {
                            Animator a = go.transform.Find(child.name).GetComponent<Animator>();
                            if (a != null)
                            {
                                (child as RectTransform).anchoredPosition = new Vector2(-800f, 1500f);
                            }
                            break;
                        }
                        
                    }
                }

                go.SetActive(true);
                go.transform.SetAsLastSibling(); // Bring it to the front...
                go.OnWindowSpawned();
                if (OnScreenStatusUpdatedEvent != null && go != null)
                    OnScreenStatusUpdatedEvent.Invoke(true, go.name);
                PushScreen(go); // Push the screen to the stack.
              
                return go; // Return the spawned screen.
            }

        }



        /// <summary>
        /// Spawns the prefab from resources folder..
        /// </summary>
        /// <param name="path">path of the prefab</param>
        /// <param name="SpawnIfDuplicate">spawns the object even if a object with the same name was already in the scene</param>
        /// <returns></returns>
        public GameObject SpawnPrefabFromResources(string path, bool SpawnIfDuplicate = false)
        {
            // Without SpawnIfDuplicate, the last path segment is taken as the object name, and
            // nothing spawns while an active object with that name exists. For example,
            // UI/Popups/Toast is skipped while a Toast object is active, and null is returned.
            GameObject obj = null;
            bool doSpawn = false;
            if (!SpawnIfDuplicate)
            {
                string[] nameSplits = path.Split('/');
                if (!GameObject.Find((string.Empty + nameSplits[nameSplits.Length - 1])))
                {
                    doSpawn = true;
                }

            }
            else
            {
                doSpawn = true;
            }
            if (doSpawn)
            {
                obj = Instantiate((GameObject)Resources.Load(path)); // Spawn from Resources..
                // Instantiate appends (Clone) to the name. Removing it keeps the name equal to the
                // prefab's, so the duplicate check above finds the object next time.
                obj.name = obj.name.Replace("(Clone)", string.Empty);
            }
            return obj; // Return the spawned Object
        }
        /// <summary>
        /// Logs which power purchase led to the shop, with names beginning Cage_ in cage mode and
        /// GamePlay_ otherwise. Then it opens either the offer shop or the coin shop variant set by
        /// the ShopScreenType preference; for example, type 2 spawns ShopScreen_Coin_2.
        /// </summary>
        public void OpenCoinShopScreen(string lastscreen)
        {
            // offerString adds _Offer to every analytics name while an offer runs.
            string offerString = string.Empty;
            if (OfferController.Instance.isOfferAvailable)
            {
                offerString = "_Offer";
            }
            if (lastscreen.Contains("powerPurchase"))  // For new shop
            {
                // The checks run in order and the first substring match wins.
                if (lastscreen.Contains("powerPurchase1"))
                {
                    if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode)
                        FlurryController.Instance.LogFlurryScreen("Cage_Power_Purchase_Hammer_Coins_Shop" + offerString);
                    else
                        FlurryController.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Hammer_Coins_Shop" + offerString);
                }
                else if (lastscreen.Contains("powerPurchase2"))
                {
                    if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode)
                        FlurryController.Instance.LogFlurryScreen("Cage_Power_Purchase_Swap_Coins_Shop" + offerString);
                    else
                        FlurryController.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Swap_Coins_Shop" + offerString);
                }
                else if (lastscreen.Contains("powerPurchase3"))
                {
                    if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode)
                        FlurryController.Instance.LogFlurryScreen("Cage_Power_Purchase_Vertical_Coins_Shop" + offerString);
                    else
                        FlurryController.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Vertical_Coins_Shop" + offerString);
                }
                else if (lastscreen.Contains("powerPurchase4 "))
                {
                    if (GamePlayUI.instance != null && GamePlayUI.instance.IsCageMode)
                        FlurryController.Instance.LogFlurryScreen("Cage_Power_Purchase_Horizontal_Coins_Shop" + offerString);
                    else
                        FlurryController.Instance.LogFlurryScreen("GamePlay_Power_Purchase_Horizontal_Coins_Shop" + offerString);
                }
            }
            GameObject Screen = null;
            // Stored statically, before the spawn, for the shop screen to read.
            ShopScreen.lastScreen = lastscreen;
            if (OfferController.Instance.isOfferAvailable)
            {
                FlurryController.Instance.LogFlurryScreen("Coins_Offer_Shop_Screen");
                Screen = SpawnUIScreen("ShopScreen_Offer", false, true);

            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Coins_Shop_Screen");
                Screen = SpawnUIScreen("ShopScreen_Coin_" + PlayerPrefs.GetInt("ShopScreenType", 0), false, true);

            }
            // The spawned window is renamed ShopScreen whichever prefab was used. Because
            // screenName reads the object's name, a prespawned shop is found under that name
            // afterwards.
            Screen.name = "ShopScreen";
        }
        
        /// <summary>
        /// Same flow for the older coin shop. Analytics names begin with Boost_Power_Purchase_ and
        /// lastScreen goes to ShopScreen_Coins. The prefab name is ShopScreen_Coin_Old_ plus the
        /// ShopScreenType preference, with _Offer appended while an offer runs, for example
        /// ShopScreen_Coin_Old_1_Offer.
        /// </summary>
        public void OpenCoinShopScreen_old(string lastscreen)
        {
            string offerString = string.Empty;
            if (OfferController.Instance.isOfferAvailable)
            {
                offerString = "_Offer";
            }
            if (lastscreen.Contains("powerPurchase"))  // For old shop
            {
                if (lastscreen.Contains("powerPurchase7"))
                {
                    FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_Rainbow_Coins_Shop" + offerString);
                }
                else if (lastscreen.Contains("powerPurchase9"))
                {
                    FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_Bomb_Coins_Shop" + offerString);
                }
                else if (lastscreen.Contains("powerPurchase11"))
                {
                    FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_OnFire_Coins_Shop" + offerString);
                }
                else if (lastscreen.Contains("powerPurchase12"))
                {
                    FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_ExtraMove_Coins_Shop" + offerString);
                }
            }
            GameObject Screen = null;
            ShopScreen_Coins.lastScreen = lastscreen;
            if (OfferController.Instance.isOfferAvailable)
            {
                FlurryController.Instance.LogFlurryScreen("Coin_Offer_Shop_Screen");
                Screen = SpawnUIScreen("ShopScreen_Coin_Old_" + PlayerPrefs.GetInt("ShopScreenType", 0) + "_Offer", false, true);
            }
            else
            {
                FlurryController.Instance.LogFlurryScreen("Coin_Shop_Screen");
                Screen = SpawnUIScreen("ShopScreen_Coin_Old_" + PlayerPrefs.GetInt("ShopScreenType", 0), false, true);
            }
            Screen.name = "ShopScreen";
        }

        /// <summary>
        /// Gets the prespawned screen data.
        /// </summary>
        /// <returns>The prespawned screen data.</returns>
        /// <param name="_screenObject">Screen object.</param>
        public PrespawedScreen GetPrespawnedScreenData(GameObject _screenObject)
        {
            // Matches by object reference, not by name. It returns null when the window has no
            // entry, which is how back tells instantiated windows from prespawned ones.
            return prespawedScreens.SingleOrDefault(item => (item.screenObject == _screenObject));
        }

        /// <summary>
        /// Does allow perform back on the passed screen.
        /// </summary>
        /// <returns><c>true</c> if this instance do allow perform back on the specified _screenName; otherwise, <c>false</c>.</returns>
        /// <param name="_screenName">Screen name.</param>
        public bool doAllowPerformBack(PrespawedScreen _screenName)
        {
            // Defers to the OnBackButton of the component that matches the screen name. Names not
            // listed keep false, which blocks back on that screen.
            bool doPerformBack = false;
            switch(_screenName.screenName)
            {
                case"MainMenu":
                doPerformBack = _screenName.screenObject.GetComponent <MainScene>().OnBackButton();
                break;
                case"EpisodeScreen":
                doPerformBack = _screenName.screenObject.GetComponent<EpisodeScreen>().OnBackButton();
                break;
                case"BoostScreen":
                 doPerformBack = _screenName.screenObject.GetComponent<BoostScreen>().OnBackButton();
                break;

                 case"GamePlay":
                 doPerformBack = _screenName.screenObject.GetComponent<GamePlayUI>().OnBackButton();
                break;

                case"LevelComplete":
                 doPerformBack = _screenName.screenObject.GetComponent<LevelComplete>().OnBackButton();
                break;

                case"WatchVideo_Boost":
                 doPerformBack = _screenName.screenObject.GetComponent<BoostScreen_WatchVideo>().OnBackButton();
                break;

                case"LevelFail":
                 doPerformBack = _screenName.screenObject.GetComponent<LevelFail>().OnBackButton();
                break;
            }

            return doPerformBack;

        }


        public bool doAllowPerformBackForWindow(GameObject _window)
        {
            // Matches by substring, so variants whose names contain these words match too. A
            // missing BoostScreen, LevelFail or LevelComplete component allows back, while
            // WatchVideo_Boost always asks its component. Names matching none of these allow back.
            if (_window.name.Contains("BoostScreen"))
            {
                if (_window.GetComponent<BoostScreen>() != null)
                    return _window.GetComponent<BoostScreen>().OnBackButton();
                return true;
            }
            else if (_window.name.Contains("WatchVideo_Boost"))
            {
                return _window.GetComponent<BoostScreen_WatchVideo>().OnBackButton();
            }
            else if (_window.name.Contains("LevelFail"))
            {
                if (_window.GetComponent<LevelFail>() != null)
                    return _window.GetComponent<LevelFail>().OnBackButton();
                return true;
            }
            else if (_window.name.Contains("LevelComplete"))
            {
                if (_window.GetComponent<LevelComplete>() != null)
                    return _window.GetComponent<LevelComplete>().OnBackButton();
                return true;
            }
            return true;
        }

        /// <summary>
        /// Hides the prespawned EpisodeScreen without popping it, so it stays in the stack.
        /// </summary>
        public void DisableEpisodeScreen()
        {
            PrespawedScreen prespawedScreen = prespawedScreens.SingleOrDefault(item => (item.screenName == "EpisodeScreen")); // System Linq 
            if (prespawedScreen != null && prespawedScreen.screenObject != null)
            {
                prespawedScreen.screenObject.SetActive(false);
            }
        }

        public void OnLevelCompleteScreen()
        {
        }

        public void ShowMessage(string titleID, string messageID, bool doSetAsLastSibling = false)
        {
            // A message id of msg_internet is also logged as Connection_Error before the popup
            // opens.
            if (messageID.Equals("msg_internet"))
            {
                FlurryController.Instance.LogFlurryScreen("Connection_Error");
            }
            // Title and body are localized through LocaleManager. doSetAsLastSibling brings a
            // reused popup to the front; an instantiated popup is already placed there by
            // SpawnUIScreen.
            GameObject screen = StackManager.Instance.SpawnUIScreen("CommonPopup", false, 0f, true);
            if (screen != null)
            {
                screen.GetComponent<CommonPopup>().txtTitle.text = LocaleManager.Instance.GetTextFromID(titleID);
                screen.GetComponent<CommonPopup>().txtContent.text = LocaleManager.Instance.GetTextFromID(messageID);
                if (doSetAsLastSibling)
                {
                    screen.GetComponent<RectTransform>().SetAsLastSibling();
                }
            }
            else
            {
            }
        }

        public void ShowInappSuccess(bool doSetAsLastSibling = false)
        {
            // Same front-ordering rule as ShowMessage, without any text to fill in.
            GameObject screen = StackManager.Instance.SpawnUIScreen("PurchaseSuccess", false, 0f, true);
            if (screen != null)
            {
                if (doSetAsLastSibling)
                {
                    screen.GetComponent<RectTransform>().SetAsLastSibling();
                }
            }
            else
            {
            }
        }
        /// <summary>
        /// Must be run with StartCoroutine. Input is locked for GamePlay.TimeDecreaseFactor seconds
        /// while it waits. The spawned PurchaseSuccess then gets the sku and the pending rescue
        /// flag, which is cleared right after.
        /// </summary>
        public IEnumerator ShowInappSuccessWithDelay(SkuData skuData, float delay)
        {
            InputController.Instance.DisableInputForDelay(GamePlay.TimeDecreaseFactor * 1f);
            yield return new WaitForSeconds(delay);

            GameObject screen = StackManager.Instance.SpawnUIScreen("PurchaseSuccess", false, 0f, true);
            screen.GetComponent<PurchaseSuccess>().ProductId = skuData.sku;
            screen.GetComponent<PurchaseSuccess>().doOpenRescue = doOpenRescueScreen;
            doOpenRescueScreen = false;
        }

        public IEnumerator ShowGoldSuccessWithDelay(CoinData skuData)
        {
            // Input is locked for one second, and WaitForSeconds(0) still postpones the spawn to a
            // later frame.
            InputController.Instance.DisableInputForDelay(1f);
            yield return new WaitForSeconds(0f);
            var purchaseSucess = StackManager.Instance.SpawnUIScreen("Purchase_Gold_Success", false, 0f, true);
            purchaseSucess.GetComponent<Purchase_Gold_Success>().ProductId = skuData.sku;
        }

        /// <summary>
        /// Same as InvokeScreenStatusUpdate.
        /// </summary>
        public void invokeScreenStatusMethod(bool isSpawned, string name)
        {
            if (OnScreenStatusUpdatedEvent != null)
            {
                OnScreenStatusUpdatedEvent.Invoke(isSpawned , name);
            }
        }

        

        void AssignScreenToPrespawned(GameObject obj)
        {

        }

        /// <summary>
        /// Loads the named prefab from Resources and instantiates it without a parent. The clone
        /// keeps Unity's (Clone) suffix, which callers overwrite by setting the name. A name with
        /// no such prefab makes Instantiate throw.
        /// </summary>
        public GameObject GetUIScreen(string _screenName)
        {
            return Instantiate((GameObject)Resources.Load(_screenName)); // Spawn from Resources..
        }
    }

    /// <summary>
    /// Holds the prespawned screen. Not instantiated every time.
    /// </summary>
    [System.Serializable]
    public class PrespawedScreen
    {
        public GameObject screenObject; // Game Object of the screen..
        /// <summary>
        /// True marks a full screen, which hides the window under it when spawned and goes through
        /// the full-screen back path. False marks a popup shown over the window beneath.
        /// </summary>
        public bool isScreen = true;

        public PrespawedScreen(GameObject _screenObject, bool _isScreen)
        {
            screenObject = _screenObject;
            isScreen = _isScreen;
        }

        /// <summary>
        /// Derived from the object's current name, so renaming the object renames the entry. It is
        /// null when no object is set.
        /// </summary>
        public string screenName
        {
            get
            {

                if (screenObject != null)
                {
                    return screenObject.name;
                }

                return null; ;
            }
            set
            {
                screenName = value;
            }
        }
    }


}
