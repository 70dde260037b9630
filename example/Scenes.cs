using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Lays the game's scenes on the stand-in engine, as Unity would load them from the scene
    /// files: the GameObjects each scene holds, with the game's own components and the references
    /// the scene sets on them. Each object is built inactive and its fields are set before it is
    /// switched on, so Awake sees them, as when Unity loads a scene; objects wake in the order
    /// they are laid. Prefabs are not laid: screens loaded from Resources are blank placeholders.
    /// </summary>
    public static class Scenes
    {
        public const string LoadingScene = "LoadingScene";
        public const string GameEditor = "GameEditor";

        /// <summary>
        /// The single-instance services of the boot scene, one GameObject each, in waking order.
        /// They are named like scripts in a scene file; a script the build does not hold is
        /// reported missing, as Unity does, and its object is laid without it.
        /// </summary>
        private static readonly string[] BootServices =
        {
            "KeyManager", "Constants", "InputController", "OrientationDetector", "IpAddressManager",
            "LocaleManager", "NotificationController", "SecurityChecker", "AdvertIdController",
            "CampaignManager", "Conversions", "SpotAdsManager", "SessionManager",
            "FacebookManager", "FlurryController", "FirebaseHandler", "AppsFlyerManager",
            "OneSignalController", "GoogleAnalyticsManager", "GameAnalyticsController",
            "GoogleFlurryInitializer", "DeviceController", "GameCurrencyManager", "AudioReplaceManager",
            "InAppDataManager", "InAppoffersManager", "OfferController", "ThemeSaleMangaer",
            "StartupOfferController", "LifeController", "DailyRewardManager", "GameServices",
            "AdMobController", "AdMobController_BoostScreen", "AdMobController_Interstitial",
            "CrossPromotionBannerManager", "Spin_Timer", "Trophy_Timer", "TournamentManager",
            "TournamentController", "TournamentTimerController", "StarTournamentController",
            "StarTournamentTimerController", "LevelTournamentManager", "LevelTournamentTimer",
            "LevelTournamentTimer_Repeat", "TrophyTournamentManager", "LevelGiftEventController",
            "LevelGiftEventTimerController", "LevelAverageRetryController", "AssetBundleLoader",
            "GameDataManager", "CreatorManager"
        };

        /// <summary>
        /// Lays the named scene. Also the answer to SceneManager.LoadScene (EngineLoop.SceneRequested).
        /// </summary>
        public static void Lay(string sceneName)
        {
            switch (sceneName)
            {
                case LoadingScene:
                    LayLoadingScene();
                    break;
                case GameEditor:
                    LayGameEditorScene();
                    break;
                default:
                    Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                    break;
            }
        }

        /// <summary>
        /// The game's scene: services, the UI canvas with its screens, and the start-up loader.
        /// </summary>
        private static void LayLoadingScene()
        {
            List<GameObject> roots = new List<GameObject>();

            foreach (string service in BootServices)
            {
                AddScript(NewRoot(service, roots), service);
            }

            // The frequency checks and the hard-level data for the map share one object.
            GameObject frequency = NewRoot("FrequencyManager", roots);
            AddScript(frequency, "FrequencyManager");
            AddScript(frequency, "SetHardLevelData");

            // Interface sounds and the menu music.
            GameObject uiAudio = NewRoot("UIAudioController", roots);
            uiAudio.AddComponent<AudioSource>();
            UIAudioController audioController = uiAudio.AddComponent<UIAudioController>();
            audioController.UIBGSound = NewChild("UIBGSound", uiAudio.transform).AddComponent<AudioSource>();
            audioController.LevelcomplateSound = NewChild("LevelCompleteSound", uiAudio.transform).AddComponent<AudioSource>();

            // The game's music during a level.
            NewRoot("GameplayBGSound", roots).AddComponent<AudioSource>();

            // Cameras: the loader sits on "Cameras" (EnterAge finds it there by name).
            GameObject cameras = NewRoot("Cameras", roots);
            GameObject mainCamera = NewChild("Main Camera", cameras.transform);
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            Camera uiCamera = NewChild("UICamera", cameras.transform).AddComponent<Camera>();

            // The UI canvas: screen stack, loading screens, sync overlays and the main menu.
            GameObject uiCanvas = NewRoot("UICanvas", roots);
            uiCanvas.AddComponent<RectTransform>();
            Canvas canvas = uiCanvas.AddComponent<Canvas>();
            canvas.worldCamera = uiCamera;
            uiCanvas.AddComponent<GraphicRaycaster>();
            // The click of the gameplay screen's power buttons plays on it.
            uiCanvas.AddComponent<AudioSource>();

            GameObject mainMenu = NewScreen("MainMenu", uiCanvas.transform);
            mainMenu.AddComponent<MainScene>();
            mainMenu.SetActive(false);

            foreach (string overlay in new[] { "CommonSync", "Facebook-Sync", "Facebook-Sync-Successful", "Facebook-Sync-Unsuccessful" })
            {
                NewScreen(overlay, uiCanvas.transform).SetActive(false);
            }

            GameObject loadingHintScreen = NewScreen("LoadingHintScreen", uiCanvas.transform);
            loadingHintScreen.AddComponent<Image>();
            loadingHintScreen.AddComponent<LoadingHint>();
            loadingHintScreen.SetActive(false);

            GameObject loadingScreen = NewScreen("LoadingScreen", uiCanvas.transform);
            loadingScreen.AddComponent<Image>();
            loadingScreen.AddComponent<Loading>();
            loadingScreen.SetActive(false);

            // The creator's panel: the options tab and the level selector and level manager buttons
            // it opens; CreatorManager shows it in creator mode.
            GameObject creatorPanel = NewScreen("CreatorPanel", uiCanvas.transform);
            CreatorUI creatorUI = creatorPanel.AddComponent<CreatorUI>();
            creatorUI.btnOpenOptions = NewScreen("btnOpenOptions", creatorPanel.transform).AddComponent<Button>();
            NewScreen("icon", creatorUI.btnOpenOptions.transform);
            creatorUI.btnOpenOptions.onClick.AddListener(creatorUI.OnButtonOptionPressed);
            creatorUI.btnSelectLevel = NewScreen("btnSelectLevel", creatorPanel.transform).AddComponent<Button>();
            creatorUI.btnSelectLevel.onClick.AddListener(creatorUI.OnBtnLevelSelectorPressed);
            creatorUI.btnReplaceLevel = NewScreen("btnReplaceLevel", creatorPanel.transform).AddComponent<Button>();
            creatorUI.btnReplaceLevel.onClick.AddListener(creatorUI.OnBtnOpenEditorPressed);
            creatorUI.btnSelectLevel.gameObject.SetActive(false);
            creatorUI.btnReplaceLevel.gameObject.SetActive(false);
            creatorPanel.SetActive(false);
            roots.Find(root => root.name == "CreatorManager").GetComponent<CreatorManager>().SpawningScreen = creatorPanel;

            // The particle pool's root; it is switched on when the board first needs it.
            GameObject particleSpawner = new GameObject("ParticleSpawner");
            particleSpawner.SetActive(false);

            GameUIController gameUI = uiCanvas.AddComponent<GameUIController>();
            gameUI.UICamera = uiCamera;
            gameUI.UICanvas = canvas;
            gameUI.loadingScreen = loadingScreen;
            gameUI.loadingHintScreen = loadingHintScreen;
            gameUI.particleSpawnerObject = particleSpawner;

            StackManager stack = uiCanvas.AddComponent<StackManager>();
            stack.UIScreensContainer = ScriptableObject.CreateInstance<UIScreenPrefabContainer>();
            stack.prespawedScreens.Add(new PrespawedScreen(mainMenu, true));

            // The player's data and the server.
            UserProfile userProfile = NewRoot("UserProfile", roots).AddComponent<UserProfile>();
            userProfile.levelSequenceScriptable = DefaultLevelSequences();
            userProfile.rewardimageslist = RewardImages();

            GameObject dataBase = NewRoot("DataBaseManager", roots);
            DataBaseManager dataBaseManager = dataBase.AddComponent<DataBaseManager>();
            dataBaseManager.CommonSync = uiCanvas.transform.Find("CommonSync").gameObject;
            dataBaseManager.FacebookSync = uiCanvas.transform.Find("Facebook-Sync").gameObject;
            dataBaseManager.FacebookSyncSuccess = uiCanvas.transform.Find("Facebook-Sync-Successful").gameObject;
            dataBaseManager.FacebookSyncUnsuccess = uiCanvas.transform.Find("Facebook-Sync-Unsuccessful").gameObject;

            AddScript(NewRoot("UpdateManager", roots), "UpdateManager");

            cameras.AddComponent<MainMenuDataLoadAsync>();

            Wake(roots);
        }

        /// <summary>
        /// The level editor's scene: its camera, the object that shows the ids, and the editor
        /// with the containers of the board it builds and its two palettes.
        /// </summary>
        private static void LayGameEditorScene()
        {
            List<GameObject> roots = new List<GameObject>();

            GameObject mainCamera = NewRoot("Main Camera", roots);
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();

            NewRoot("Ids", roots);

            GameObject editorObject = NewRoot("GameEditor", roots);
            Transform board = editorObject.transform;
            global::GameEditor editor = editorObject.AddComponent<global::GameEditor>();
            editor.BlockContainer = NewChild("BlockContainer", board);
            editor.InnerGridContainer = NewChild("InnerGridContainer", board);
            editor.InnerGridID = NewChild("InnerGridID", board);
            editor.CandyContainer = NewChild("CandyContainer", board);
            editor.ExtraContainer = NewChild("ExtraContainer", board);
            editor.objectRoot1 = NewChild("ObjectRoot1", board);
            editor.objectRoot11 = NewChild("ObjectRoot11", board);
            editor.objectRoot2 = NewChild("ObjectRoot2", board);
            editor.blockScroll = NewChild("BlockScroll", board);
            editor.candyScroll = NewChild("CandyScroll", board);
            editor.SelectedObjectText1 = NewChild("SelectedObjectText1", board).AddComponent<TextMesh>();
            editor.SelectedObjectText2 = NewChild("SelectedObjectText2", board).AddComponent<TextMesh>();

            EngineLoop.SetResource("Prefabs/Block_Editor", BlockEditorPrefab());
            EngineLoop.SetResource("Prefabs/Candy_Editor", CandyEditorPrefab());

            Wake(roots);
        }

        /// <summary>
        /// The editor's cell prefab: its sprite, the two sticks and the goal-path mark (hidden
        /// until the editor shows them), the edge with its number (not drawn until shown) and the
        /// path count.
        /// </summary>
        private static GameObject BlockEditorPrefab()
        {
            GameObject block = new GameObject("Block_Editor");
            block.AddComponent<tk2dSprite>();
            NewChild("stickH", block.transform).AddComponent<tk2dSprite>();
            NewChild("stickV", block.transform).AddComponent<tk2dSprite>();
            NewChild("goalPath", block.transform);
            foreach (string hidden in new[] { "stickH", "stickV", "goalPath" })
            {
                block.transform.Find(hidden).gameObject.SetActive(false);
            }
            GameObject edge = NewChild("Edge", block.transform);
            edge.AddComponent<MeshRenderer>().enabled = false;
            GameObject edgeText = NewChild("txt_Edge", edge.transform);
            edgeText.AddComponent<MeshRenderer>().enabled = false;
            edgeText.AddComponent<TextMesh>();
            NewChild("txt_path", block.transform).AddComponent<TextMesh>();
            return block;
        }

        /// <summary>
        /// The editor's candy prefab: its sprite and the big blast mark (hidden until shown).
        /// </summary>
        private static GameObject CandyEditorPrefab()
        {
            GameObject candy = new GameObject("Candy_Editor");
            candy.AddComponent<tk2dSprite>();
            NewChild("PowerBlastObjBig", candy.transform).SetActive(false);
            return candy;
        }

        /// <summary>
        /// The level-sequence asset the player's profile holds: the sequence the profile starts
        /// every player on (id 1), which keeps the default unlock and tutorial levels.
        /// </summary>
        private static LevelSequenceManager DefaultLevelSequences()
        {
            LevelSequenceManager sequences = ScriptableObject.CreateInstance<LevelSequenceManager>();
            sequences.lst_LevelSequenceDetails.Add(new LevelSequenceDetails { sequenceId = 1 });
            return sequences;
        }

        /// <summary>
        /// The reward-image asset: one image per reward kind (placeholders: art is not laid).
        /// </summary>
        private static RewardImagesScriptable RewardImages()
        {
            RewardImagesScriptable images = ScriptableObject.CreateInstance<RewardImagesScriptable>();
            foreach (GameRewardType rewardType in Enum.GetValues(typeof(GameRewardType)))
            {
                images.rewardImages.Add(new RewardImagesScriptable.RewardImageDetails
                {
                    rewardType = rewardType,
                    rewardImage = Resources.Load<Sprite>("RewardImages/" + rewardType)
                });
            }
            return images;
        }

        private static GameObject NewRoot(string name, List<GameObject> roots)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        private static GameObject NewChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        private static GameObject NewScreen(string name, Transform canvas)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(canvas, false);
            return go;
        }

        /// <summary>
        /// Adds the game's script of this name, or reports it missing.
        /// </summary>
        private static Component AddScript(GameObject go, string scriptName)
        {
            Type type = Array.Find(typeof(Constants).Assembly.GetTypes(), t => t.Name == scriptName);
            if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                Debug.LogWarning("The referenced script (" + scriptName + ") on '" + go.name + "' is missing!");
                return null;
            }
            return go.AddComponent(type);
        }

        /// <summary>
        /// Switches the scene's objects on in laying order: each wakes (Awake, OnEnable) as the
        /// scene comes in.
        /// </summary>
        private static void Wake(List<GameObject> roots)
        {
            foreach (GameObject go in roots)
            {
                go.SetActive(true);
            }
        }
    }
}
