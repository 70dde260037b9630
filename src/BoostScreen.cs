using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pre-level booster screen of the map's levels: it shows the level and its goals, lets the player
/// arm the boosters (6 extra moves, 7 rainbow, 8 bomb), buy one for coins or win one by watching a
/// video, and starts the level with them. The tournament levels have their own screen
/// (LevelTournament_Boost); this one is for the normal map.
/// </summary>
public class BoostScreen : MonoBehaviour
{
    public Text levelTitle;
    public Transform ObjectiveRootContainer;

    [SerializeField]
    public List<PowerDetails> powerDetails = new List<PowerDetails>();

    public Transform powerContainer;

    public GameObject PlayButton;

    public GameObject topCoinPanel;

    // The boosters of this screen and their coin prices.
    private static readonly int[] BoostPowerIds = { 6, 7, 8 };

    // The power offered for the rewarded video; 0 until one is picked.
    private int Power_Id_Watch;

    private bool isStarting;

    void Start()
    {
        PrespawedScreen tmpPrespawedScreen = new PrespawedScreen(gameObject, false);
        if (!StackManager.Instance.prespawedScreens.Contains(tmpPrespawedScreen))
        {
            StackManager.Instance.prespawedScreens.Add(tmpPrespawedScreen);
        }
    }

    void OnEnable()
    {
        isStarting = false;
        if (topCoinPanel != null)
        {
            topCoinPanel.SetActive(true);
        }
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }
        PlayerPrefs.SetString("PowerPurchasePowerId", string.Empty);
        AdMobController.OnAdVideoCompleted += OnAdVideoCompleted;
        if (levelTitle != null)
        {
            levelTitle.setFormattedTextWithID("txt_level", new TextFormation("###", UserProfile.CurrentLevel.ToString()));
        }
        DisplayObjectives();
        GetPowerData();
        FlurryController.Instance.LogFlurryScreen("Boost_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
    }

    void OnDisable()
    {
        AdMobController.OnAdVideoCompleted -= OnAdVideoCompleted;
        if (topCoinPanel != null)
        {
            topCoinPanel.SetActive(false);
        }
        // The objective slots get their neutral names back for the next level.
        if (ObjectiveRootContainer != null)
        {
            int i = 1;
            foreach (Transform item in ObjectiveRootContainer)
            {
                item.gameObject.SetActive(false);
                item.name = "objective-" + i;
                i++;
            }
        }
    }

    #region Objectives
    /// <summary>
    /// The goals of the file the board will play (the bundled level until the gameplay screen
    /// first opens), in the objective slots: jelly layers, stones, the orders with their counts,
    /// ingredients; the score to reach when the level has no other goal.
    /// </summary>
    void DisplayObjectives()
    {
        if (ObjectiveRootContainer == null)
        {
            return;
        }
        XDocument file = LevelReader.LevelFileToPlay();
        Object asset = Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel);
        if (file == null && asset == null)
        {
            return;
        }
        XElement root = (file ?? XDocument.Parse(asset.ToString())).Root;
        bool[] objectives = root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();
        if (objectives.Length > 1 && objectives[1])
        {
            XElement jelly = root.Element("JellyObjectiveCount") ?? root.Element("LockObjectiveCount");
            SetObjective("ObjJelly", "objLayer", jelly != null ? jelly.Value : "0");
        }
        if (objectives.Length > 3 && objectives[3] && root.Element("StoneObjectiveCount") != null)
        {
            SetObjective("ObjStone", "objWalnut", root.Element("StoneObjectiveCount").Value);
        }
        if (objectives.Length > 2 && objectives[2] && root.Element("Orders") != null)
        {
            List<string> orderNo = root.Element("Orders").Element("No").Value.Split(',').ToList();
            List<string> orderCounts = root.Element("Orders").Element("Counts").Value.Split(',').ToList();
            for (int i = 0; i < orderNo.Count; i++)
            {
                int no = orderNo[i].TryParseInt();
                SetObjective("img-gameobjective-" + no, no < 7 ? "Candy_" + (no + 1) : "obj_" + no, i < orderCounts.Count ? orderCounts[i] : "0");
            }
        }
        if (objectives.Length > 5 && objectives[5] && root.Element("Ingredient") != null)
        {
            SetObjective("ObjIng", "objFish", root.Element("Ingredient").Value);
        }
        if (objectives[0] && !objectives.Skip(1).Any(o => o))
        {
            XElement target = root.Element("TargetScore");
            SetObjective("ObjScore", "objScore", target != null ? target.Value : root.Element("Star").Value.Split(',')[0]);
        }
    }

    void SetObjective(string slotName, string spriteName, string count)
    {
        foreach (Transform item in ObjectiveRootContainer)
        {
            if (!item.gameObject.activeSelf && item.name.StartsWith("objective-"))
            {
                item.gameObject.SetActive(true);
                item.name = slotName;
                Transform image = item.Find("img-objective");
                if (image != null && image.GetComponent<Image>() != null)
                {
                    image.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", spriteName);
                }
                Transform countText = item.Find("txt-Count");
                if (countText != null && countText.GetComponent<Text>() != null)
                {
                    countText.GetComponent<Text>().text = count;
                }
                return;
            }
        }
    }
    #endregion

    #region Boosters
    /// <summary>
    /// Fresh booster state for this showing: the counts from the player's stock, nothing armed,
    /// no free booster.
    /// </summary>
    public void GetPowerData()
    {
        foreach (int powerId in BoostPowerIds)
        {
            // Unlocked here as LevelTournament_Boost does, once the map reaches level 8 (where the
            // daily reward unlocks them too).
            if (UserProfile.LastUnlokedLevel >= 8)
            {
                PlayerPrefs.SetInt("Power_" + powerId + "_Status", 1);
            }
            PowerDetails powerDetail = GetOrAddPowerDetail(powerId);
            if (powerDetail == null)
            {
                continue;
            }
            powerDetail.isUsed = false;
            powerDetail.isGetFreePower = false;
            powerDetail.GetFreePowerCount = 0;
            powerDetail.isFromDirectPurchase = false;
            SetPowerData(powerId);
        }
        InputController.Instance.EnableInput();
    }

    /// <summary>
    /// New counts after a purchase; what is armed stays armed.
    /// </summary>
    public void UpdatePowerData()
    {
        foreach (int powerId in BoostPowerIds)
        {
            if (GetOrAddPowerDetail(powerId) != null)
            {
                SetPowerData(powerId);
            }
        }
    }

    /// <summary>
    /// The entry of powerDetails for that booster with the player's count and lock from the
    /// profile; null when the profile has no such power.
    /// </summary>
    PowerDetails GetOrAddPowerDetail(int powerId)
    {
        PowerData profilePower = UserProfile.instance.GetPowerDetails(powerId);
        if (profilePower == null)
        {
            return null;
        }
        bool isLocked = PlayerPrefs.GetInt("Power_" + powerId + "_Status", 0) == 0;
        PowerDetails powerDetail = powerDetails.Find(o => o.power_id == powerId);
        if (powerDetail == null)
        {
            powerDetail = new PowerDetails(powerId, profilePower._powerCount, isLocked, 0);
            powerDetails.Add(powerDetail);
        }
        powerDetail.power_count = profilePower._powerCount;
        powerDetail.isLocked = isLocked;
        return powerDetail;
    }

    /// <summary>
    /// Redraws one booster's slot: locked, armed (check mark), in stock (its count) or to buy.
    /// </summary>
    public void SetPowerData(int powerNumber)
    {
        if (powerContainer == null)
        {
            return;
        }
        Transform slot = powerContainer.Find("power-" + powerNumber);
        PowerDetails powerDetail = powerDetails.Find(o => o.power_id == powerNumber);
        if (slot == null)
        {
            return;
        }
        bool unlocked = powerDetail != null && !powerDetail.isLocked;
        bool free = unlocked && powerDetail.isGetFreePower;
        SetChildActive(slot, "img-locked", !unlocked);
        SetChildActive(slot, "checkmark", unlocked && (powerDetail.isUsed || free));
        SetChildActive(slot, "add-button", unlocked && !powerDetail.isUsed && !free && powerDetail.power_count <= 0);
        SetChildActive(slot, "count-button", unlocked && !powerDetail.isUsed && !free && powerDetail.power_count > 0);
        Transform count = slot.Find("count-button/txt-count");
        if (unlocked && count != null && count.GetComponent<Text>() != null)
        {
            count.GetComponent<Text>().text = powerDetail.power_count.ToString();
        }
    }

    static void SetChildActive(Transform parent, string childName, bool active)
    {
        Transform child = parent.Find(childName);
        if (child != null)
        {
            child.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// A tap on a booster: one in stock is armed or disarmed; with none, one is bought for coins
    /// and armed (a second tap gives the coins back), or the coin shop opens when coins are short.
    /// </summary>
    public void OnPowerClick(int powerNumber)
    {
        if (!InputController.canInput)
        {
            return;
        }
        PowerDetails powerDetail = powerDetails.Find(o => o.power_id == powerNumber);
        if (powerDetail == null || powerDetail.isLocked)
        {
            return;
        }
        UIAudioController.Instance.PlayButtonTapSound();
        int powerPrice = PowerPrice(powerNumber);
        if (powerDetail.power_count > 0 && !powerDetail.isFromDirectPurchase)
        {
            powerDetail.isUsed = !powerDetail.isUsed;
        }
        else if (powerDetail.isFromDirectPurchase)
        {
            powerDetail.isFromDirectPurchase = false;
            // Booked against the spend the buy made: the balance goes up, the spent totals down.
            UserProfile.DeductCoins(-powerPrice);
            UserProfile.UpdateCoinBalance();
            UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) - 1);
            powerDetail.power_count = UserProfile.instance.GetPowerCount(powerNumber);
            powerDetail.isUsed = false;
        }
        else if (UserProfile.CoinBalance >= powerPrice)
        {
            UserProfile.DeductCoins(powerPrice);
            UserProfile.UpdateCoinBalance();
            UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) + 1);
            powerDetail.power_count = UserProfile.instance.GetPowerCount(powerNumber);
            powerDetail.isFromDirectPurchase = true;
            powerDetail.isUsed = true;
        }
        else
        {
            StackManager.Instance.OpenCoinShopScreen("BoostScreen" + powerNumber);
            return;
        }
        SetPowerData(powerNumber);
    }

    /// <summary>
    /// Coin price of a booster: 15 for extra moves, 10 for the rainbow, 8 for the bomb.
    /// </summary>
    static int PowerPrice(int powerNumber)
    {
        switch (powerNumber)
        {
            case 6: return 15;
            case 7: return 10;
            case 8: return 8;
        }
        return 0;
    }
    #endregion

    #region Video reward
    /// <summary>
    /// Offers a booster for watching a video (the same one until a video is finished).
    /// </summary>
    public void onWatchVideoTap(Button clickedButton)
    {
        if (!InputController.canInput)
        {
            return;
        }
        InputController.Instance.DisableInputForDelay(0.5f);
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1, true);
        if (!UserProfile.instance.isInternetAvailable())
        {
            StackManager.Instance.ShowMessage("txt_error", "msg_internet");
            return;
        }
        if (Power_Id_Watch == 0)
        {
            Power_Id_Watch = BoostPowerIds[Random.Range(0, BoostPowerIds.Length)];
        }
        GameObject watchVideo = StackManager.Instance.SpawnUIScreen("WatchVideo_Boost", false, true);
        watchVideo.GetComponent<BoostScreen_WatchVideo>().ObjBoostScreen = transform;
        watchVideo.GetComponent<BoostScreen_WatchVideo>().Power_Id = Power_Id_Watch;
        watchVideo.GetComponent<BoostScreen_WatchVideo>().isWatchVideoScreen = true;
    }

    /// <summary>
    /// The video was watched: the reward screen adds the offered booster free.
    /// </summary>
    void OnAdVideoCompleted()
    {
        if (Power_Id_Watch == 0)
        {
            return;
        }
        GameObject watchVideo = StackManager.Instance.SpawnUIScreen("WatchVideo_Boost", false, true);
        watchVideo.GetComponent<BoostScreen_WatchVideo>().ObjBoostScreen = transform;
        watchVideo.GetComponent<BoostScreen_WatchVideo>().Power_Id = Power_Id_Watch;
        watchVideo.GetComponent<BoostScreen_WatchVideo>().isWatchVideoScreen = false;
        Power_Id_Watch = 0;
    }

    /// <summary>
    /// After the video reward, the level starts at once.
    /// </summary>
    public void WatchVideo_StartGame()
    {
        if (!isStarting)
        {
            StartCoroutine(StartGame(UserProfile.CurrentLevel));
        }
    }
    #endregion

    #region Play and close
    public void OnPlayButtonPressed(Button clickedButton)
    {
        if (!InputController.canInput || isStarting)
        {
            return;
        }
        InputController.Instance.DisableInputForDelay(0.5f);
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
        UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
        StartCoroutine(StartGame(UserProfile.CurrentLevel));
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            StackManager.Instance.OnBackButtonPressed(true);
        }
    }

    /// <summary>
    /// Back closes the screen (the stack does it) and takes the coin panel away.
    /// </summary>
    public bool OnBackButton()
    {
        if (topCoinPanel != null)
        {
            topCoinPanel.SetActive(false);
        }
        return true;
    }

    /// <summary>
    /// Closes this screen and starts the level: the gameplay screen comes up with its board
    /// components (it hides this screen), the armed boosters go with it, and a life is taken.
    /// </summary>
    IEnumerator StartGame(int level)
    {
        isStarting = true;
        gameObject.OnWindowDepawned();
        OnBackButton();
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }
        InputController.Instance.DisableInputForDelay(0.5f);
        StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);
        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        // A booster bought here can no longer be given back once the level starts.
        foreach (PowerDetails item in powerDetails)
        {
            item.isFromDirectPurchase = false;
        }
        GamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(powerDetails);
        // While the trophy tournament runs, winning this level moves the trophy bar, and the
        // powers of the trophy held go on its board.
        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
        {
            PlayerPrefs.SetInt("TrophyLevelStatus", level);
            GamePlayScreen.GetComponent<GameProcess>().TrophyPowerDetails.AddRange(TrophyTournamentManager.Instance.GetTrophyPowers());
        }
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<CandyGenerator>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();
        LifeController.Instance.ReduceLife(1);
        StackManager.Instance.DisableEpisodeScreen();
    }
    #endregion
}
