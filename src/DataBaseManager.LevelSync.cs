/*
 * Merges the level progress fetched from the server with the locally held level list, then saves
 * the result, uploads what needs uploading, and refreshes unlock state, preferences, the player's
 * own friend-leaderboard rows and the episode map. CompareServerLevels does the merge on sorted
 * copies of lstUserLocalLevelsData and lstUserServerLevelsData and hands the result to
 * GameDataManager.Update_Level_Data. After saving the level XML it reads UserProfile.LevelDetails
 * back to derive the new last unlocked level. It ends by emptying the server list and calling
 * SyncCompleted, which clears the sync flags and starts follow-up work such as tournament checks,
 * in-app lookups and analytics user IDs. GA_InappUserType separately buckets purchase count and
 * total spend into analytics dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Both level lists must be non-null, because each is sorted with OrderBy.
    /// UserProfile.LevelDetails must be non-empty by the Max call near the end, or Max throws.
    /// </summary>
    public void CompareServerLevels()
    {
        // Tracks, for the current server-only entry, whether a score was generated for it, so the
        // removal step at the end of that branch keeps the level queued for upload.
        bool levelAdded = false;

        // These are sorted copies; the merge replaces and appends elements in these lists rather
        // than in the source lists.
        List<LevelData> lstUserLocalData = lstUserLocalLevelsData.OrderBy(f => f.LevelNo).ToList();
        List<LevelData> lstFetchedServerData = lstUserServerLevelsData.OrderBy(f => f.LevelNo).ToList();

        // lastUnlockedBeforeSync is compared later, here and in SyncCompleted, to decide whether
        // the map refresh and the profile update run. With no local levels it keeps whatever value
        // it already had.
        if (UserProfile.LevelDetails.Count > 0)
        {
            lastUnlockedBeforeSync = UserProfile.LevelDetails.Max(o => o.LevelNo);
        }

        // lstLevelAdded collects the level numbers passed to Update_Level_Data; lstLevelsToBeSync
        // collects the level numbers to upload.
        List<int> lstLevelAdded = new List<int>();
        List<int> lstLevelsToBeSync = new List<int>();

        // Every local level starts as an upload candidate, and the merge removes those the server
        // already matches or beats.
        for (int i = 0; i < lstUserLocalData.Count; i++)
        {
            lstLevelsToBeSync.Add(lstUserLocalData[i].LevelNo);
        }

        // The test compares a count, not a level number. Example: LastUnlokedLevel 5 and server
        // levels 1, 2, 4 (count 3) adds placeholders for 3 and 5. They are appended at the end, so
        // the list is no longer sorted, which the merge loop does not need.
        if (lstFetchedServerData.Count < UserProfile.LastUnlokedLevel)
        {
            for (int i = 1; i <= UserProfile.LastUnlokedLevel; i++)
            {
                int index = lstFetchedServerData.FindIndex(f => f.LevelNo == i);

                if (index < 0)
                {
                    LevelData _levelData = new LevelData
                    {
                        EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(i, string.Empty),
                        Unique_Id = UserProfile.uniqueId,
                        FB_Id = Singleton<FacebookManager>.Instance.MeId,
                        LevelNo = i,
                        TotalCoins = UserProfile.CoinBalance
                    };

                    lstFetchedServerData.Add(_levelData);
                }
            }
        }

        // Each server entry falls into one of three cases: the level exists locally, it is missing
        // locally but at or below the last unlocked level, or it lies beyond the last unlocked
        // level.
        for (int i = 0; i < lstFetchedServerData.Count; i++)
        {
            int localIndex = lstUserLocalData.FindIndex(f => f.LevelNo == lstFetchedServerData[i].LevelNo);

            if (localIndex > -1)
            {
                // A higher server score wins. The server record replaces the local one and the
                // level leaves the upload list, since the server already holds the better result.
                if (lstFetchedServerData[i].LevelScore > lstUserLocalData[localIndex].LevelScore)
                {
                    lstLevelAdded.Add(lstFetchedServerData[i].LevelNo);
                    lstUserLocalData[localIndex] = lstFetchedServerData[i];

                    int tmpIndex = lstLevelsToBeSync.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (tmpIndex > -1)
                    {
                        lstLevelsToBeSync.RemoveAt(tmpIndex);
                    }
                }
                else if (lstFetchedServerData[i].LevelScore == lstUserLocalData[localIndex].LevelScore)
                {
                    // Equal positive scores mean both sides agree, so nothing needs uploading.
                    if (lstFetchedServerData[i].LevelScore > 0)
                    {
                        int tmpIndex = lstLevelsToBeSync.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                        if (tmpIndex > -1)
                        {
                            lstLevelsToBeSync.RemoveAt(tmpIndex);
                        }
                    }
                    else
                    {
                        // With both scores zero, the current last unlocked level is simply
                        // unplayed, so it is skipped and stays queued from the initial fill.
                        if (lstFetchedServerData[i].LevelNo == UserProfile.LastUnlokedLevel)
                            continue;

                        // Other zero-score levels below the last unlocked level, within
                        // TotalLevels, get a generated score and star count from the level's XML
                        // asset.
                        if (lstUserLocalData[localIndex].LevelNo <= UserProfile.TotalLevels && lstUserLocalData[localIndex].LevelNo < UserProfile.LastUnlokedLevel)
                        {
                            XDocument xdoc_Mapdata = null;

                            // The asset is loaded twice, and parsing relies on the loaded object's
                            // ToString giving the XML text, as a TextAsset does. If the asset is
                            // missing, no score is generated and the level stays queued with its
                            // zero score.
                            if (Resources.Load("Xmls/Levels/Level-" + lstUserLocalData[localIndex].LevelNo) != null)
                            {
                                xdoc_Mapdata = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + lstUserLocalData[localIndex].LevelNo).ToString());
                            }

                            if (xdoc_Mapdata != null)
                            {
                                // The Star element is a comma-separated list, and indexes 0, 1 and
                                // 2 are read as the 1-, 2- and 3-star bounds. Fewer than three
                                // values throw IndexOutOfRangeException.
                                int[] _intPatern = xdoc_Mapdata.Root.Element("Star").Value.Split(',').Select(s => s.TryParseInt()).ToArray();

                                int startCount = 1;
                                int randomNum = UnityEngine.Random.Range(_intPatern[0], _intPatern[2]);

                                // Levels 1 to 20 always get three stars and a score from the int
                                // Range overload, whose maximum is exclusive. Example: bounds
                                // 100,200,300 give 300 to 899.
                                if (lstFetchedServerData[i].LevelNo <= 20)
                                {
                                    startCount = 3;
                                    randomNum = UnityEngine.Random.Range(_intPatern[2], _intPatern[2] * 3);
                                }
                                else
                                {
                                    // Multiplying by 1.5f selects the float Range overload, which
                                    // includes both ends, and the cast truncates. Example: bounds
                                    // 100,200,300 give 100 to 450; 320 earns 3 stars, 250 earns 2
                                    // and 150 earns 1.
                                    randomNum = (int)UnityEngine.Random.Range(_intPatern[0], _intPatern[2] * 1.5f);

                                    if (randomNum >= _intPatern[2])
                                        startCount = 3;
                                    else if (randomNum >= _intPatern[1])
                                        startCount = 2;
                                }

                                // The generated result is written to both the local record and the
                                // server entry, so whichever one is used later carries it.
                                lstUserLocalData[localIndex].LevelStar = startCount;
                                lstUserLocalData[localIndex].LevelScore = randomNum;

                                lstFetchedServerData[i].LevelStar = startCount;
                                lstFetchedServerData[i].LevelScore = randomNum;

                                // Objectives is parsed with bool.Parse, so any element other than
                                // true or false throws FormatException. The second flag selects
                                // the "Jelly" objective type.
                                bool[] _boolObj = xdoc_Mapdata.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();

                                if (_boolObj[1])
                                    lstFetchedServerData[i].ObjectiveType = "Jelly";
                                else
                                    lstFetchedServerData[i].ObjectiveType = "Other";

                                // The level is reported as changed and, still being in
                                // lstLevelsToBeSync from the initial fill, its generated score is
                                // uploaded.
                                lstLevelAdded.Add(lstFetchedServerData[i].LevelNo);
                            }
                        }
                    }
                }
            }
            else if (lstFetchedServerData[i].LevelNo <= UserProfile.LastUnlokedLevel)
            {
                // A server-only level at or below the last unlocked level.
                levelAdded = false;

                // A zero-score level other than the current one gets a generated score, becomes a
                // local record and is queued for upload.
                if (lstFetchedServerData[i].LevelScore == 0 && lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
                {
                    if (lstFetchedServerData[i].LevelNo <= UserProfile.TotalLevels)
                    {
                        levelAdded = true;
                        // levelAdded is already true here, so even a missing asset keeps the final
                        // removal step from running for this level.
                        XDocument xdoc_Mapdata = null;

                        if (Resources.Load("Xmls/Levels/Level-" + lstFetchedServerData[i].LevelNo) != null)
                        {
                            xdoc_Mapdata = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + lstFetchedServerData[i].LevelNo).ToString());
                        }

                        if (xdoc_Mapdata != null)
                        {
                            int[] _intPatern = xdoc_Mapdata.Root.Element("Star").Value.Split(',').Select(s => s.TryParseInt()).ToArray();

                            int startCount = 1;
                            int randomNum = UnityEngine.Random.Range(_intPatern[0], _intPatern[1]);

                            if (lstFetchedServerData[i].LevelNo <= 20)
                            {
                                startCount = 3;
                                randomNum = UnityEngine.Random.Range(_intPatern[2], _intPatern[2] * 3);
                            }
                            else
                            {
                                randomNum = (int)UnityEngine.Random.Range(_intPatern[0], _intPatern[2] * 1.5f);

                                if (randomNum >= _intPatern[2])
                                    startCount = 3;
                                else if (randomNum >= _intPatern[1])
                                    startCount = 2;
                            }

                            // The server entry, with its generated score and stars, becomes the
                            // new local record.
                            LevelData _levelData = lstFetchedServerData[i];

                            _levelData.LevelScore = randomNum;
                            _levelData.LevelStar = startCount;

                            bool[] _boolObj = xdoc_Mapdata.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();

                            if (_boolObj[1])
                                lstFetchedServerData[i].ObjectiveType = "Jelly";
                            else
                                lstFetchedServerData[i].ObjectiveType = "Other";

                            lstUserLocalData.Add(_levelData);
                            lstLevelsToBeSync.Add(lstFetchedServerData[i].LevelNo);
                        }
                    }
                }
                else if (lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
                    lstUserLocalData.Add(lstFetchedServerData[i]);
                else
                {
                    // The current last unlocked level is always added locally and queued for
                    // upload, without a duplicate queue entry.
                    lstUserLocalData.Add(lstFetchedServerData[i]);

                    int index = lstLevelsToBeSync.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (index < 0)
                    {
                        lstLevelsToBeSync.Add(lstFetchedServerData[i].LevelNo);
                    }
                }

                // Every server-only entry at or below the last unlocked level is reported as
                // changed, whichever sub-case handled it.
                lstLevelAdded.Add(lstFetchedServerData[i].LevelNo);

                // Taken together with the branches above, only generated levels and the current
                // level stay queued.
                if (!levelAdded && lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
                {
                    int tmpIndex = lstLevelsToBeSync.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (tmpIndex > -1)
                    {
                        lstLevelsToBeSync.RemoveAt(tmpIndex);
                    }
                }
            }
            else
            {
                // Levels beyond the last unlocked level are accepted from the server as they are
                // and are not uploaded.
                lstLevelAdded.Add(lstFetchedServerData[i].LevelNo);
                lstUserLocalData.Add(lstFetchedServerData[i]);
            }
        }

        lstLevelAdded = lstLevelAdded.OrderBy(f => f).ToList();
        lstUserLocalData = lstUserLocalData.OrderBy(f => f.LevelNo).ToList();

        // Update_Level_Data gets the sorted changed level numbers and the full merged list. The
        // code after it reads UserProfile.LevelDetails, so this call and SaveAllXML come first.
        Singleton<GameDataManager>.Instance.Update_Level_Data(lstLevelAdded, lstUserLocalData);

        //Check if synced data level is latest or not
        //if not make it latest
        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
        // Using LevelDetails.Count as a level number assumes levels run 1..Count. If that level is
        // the last unlocked one and has a positive score, it is queued for upload and a default
        // node is created for the next level.
        LevelData lastLevelData = UserProfile.instance.GetLevelData(UserProfile.LevelDetails.Count, string.Empty);
        if (UserProfile.LastUnlokedLevel == UserProfile.LevelDetails.Count && lastLevelData.LevelScore > 0)
        {
            int tmpIndex = lstLevelsToBeSync.FindIndex(f => f == lastLevelData.LevelNo);
            if (tmpIndex < 0)
            {
                lstLevelsToBeSync.Add(lastLevelData.LevelNo);
            }

            tmpIndex = lstUserLocalData.FindIndex(f => f.LevelNo == lastLevelData.LevelNo);
            if (tmpIndex < 0)
            {
                lstUserLocalData.Add(lastLevelData);
            }

            // The new node raises the LevelDetails maximum, so the next step picks up the
            // following level as unlocked.
            UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.LastUnlokedLevel + 1, string.Empty);
        }

        if (lstLevelsToBeSync.Count > 0)
        {
            UploadUserLevelData(lstLevelsToBeSync, lstUserLocalData);
        }

        // The cap keeps the unlock within TotalLevels. Example: maximum 61 and TotalLevels 60 give
        // 60.
        int lastLevelMaxCount = UserProfile.LevelDetails.Max(o => o.LevelNo);
        lastLevelMaxCount = lastLevelMaxCount >= UserProfile.TotalLevels ? UserProfile.TotalLevels : lastLevelMaxCount;
        UserProfile.SetLastUnlokedLevel(lastLevelMaxCount);
        PlayerPrefs.SetInt("unlockedEpisode", UserProfile.instance.GetEpisodeNumberFromLevelNumber(lastLevelMaxCount, string.Empty));
        UserProfile.instance.SetStoryBoardPrefs();
        // EpisodeReward values of "NA" and EpisodeTime values of "0" count as absent, as do empty
        // strings, so those preferences are left untouched.
        if (!string.IsNullOrEmpty(EpisodeReward) && EpisodeReward != "NA")
        {
            UserProfile.instance.SetEpisodeRewardPrefs(UserProfile.LastUnlokedLevel, EpisodeReward, UserProfile.instance.GetEpisodeRewardStatus(), Singleton<FacebookManager>.Instance.isUserChanged, EpisodeTime);
        }

        if (!string.IsNullOrEmpty(EpisodeTime) && EpisodeTime != "0")
        {
            UserProfile.instance.SetEpisodeStartTimePrefs(UserProfile.LastUnlokedLevel, EpisodeTime);
        }

        // The map is refreshed only after an account switch or when the sync unlocked further
        // levels. StartCoroutine by name requires a coroutine method called StateManager on
        // EpisodeScreenManager.
        if (Singleton<FacebookManager>.Instance.isUserChanged || lastLevelMaxCount > lastUnlockedBeforeSync)
        {
            PlayerPrefs.SetInt("hasLevelSynced", 1);
            PlayerPrefs.SetInt("IsNewUser", 1);

            if (EpisodeScreenManager.instance && EpisodeScreenManager.instance.gameObject.activeInHierarchy)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                EpisodeScreenManager.instance.RemoveRightPanel();
                EpisodeScreenManager.instance.StartCoroutine("StateManager");

                EpisodeScrollManager.Instance.SyncMapProgress(true);
                EpisodeScrollManager.Instance.SetcurrentUnlockParticle_sync();
            }
        }

        // Updates the player's own row among the playing friends to the new last unlocked level.
        int index1 = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);

        if (index1 > -1)
        {
            Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index1].LastUnlockedLevel = UserProfile.LastUnlokedLevel;
        }

        // Any unlock past level 1 marks the first story step as done.
        if (lastLevelMaxCount > 1)
        {
            PlayerPrefs.SetInt("StoryStep1Completed", 1);
        }

        //Update Friends Level data
        lstUserLocalLevelsData = UserProfile.LevelDetails;

        // Inserts or updates the player's own entry in lstFriendsLevelData for every local level,
        // keyed by FB id and level number.
        for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
        {
            int index = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == Singleton<FacebookManager>.Instance.MeId && f.LevelNo == lstUserLocalLevelsData[i].LevelNo);

            if (index == -1)
            {
                Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData(Singleton<FacebookManager>.Instance.MeId,
                lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore, UserProfile.uniqueId));
            }
            else
            {
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].FB_Id = Singleton<FacebookManager>.Instance.MeId;
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].LevelNo = lstUserLocalLevelsData[i].LevelNo;
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].LevelScore = lstUserLocalLevelsData[i].LevelScore;
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].Unique_Id = UserProfile.uniqueId;
            }
        }

        // Reset to 1 on every sync.
        PlayerPrefs.SetInt("NumberOfBrag", 1);

        // After an account switch every listed power status is zeroed. SyncCompleted then sets
        // powers 12, 4 and 3 back to 1 by level threshold.
        if (Singleton<FacebookManager>.Instance.isUserChanged)
        {
            PlayerPrefs.SetInt("Power_1_Status", 0);
            PlayerPrefs.SetInt("Power_2_Status", 0);
            PlayerPrefs.SetInt("Power_3_Status", 0);
            PlayerPrefs.SetInt("Power_4_Status", 0);
            PlayerPrefs.SetInt("Power_7_Status", 0);
            PlayerPrefs.SetInt("Power_9_Status", 0);
            PlayerPrefs.SetInt("Power_11_Status", 0);
            PlayerPrefs.SetInt("Power_12_Status", 0);
        }

        // Replacing the buffer with an empty list lets the next fetch start from nothing.
        lstUserServerLevelsData.Clear();
        lstUserServerLevelsData = null;
        lstUserServerLevelsData = new List<LevelData>();

        // SyncCompleted runs last because it consumes isUserChanged, which the steps above still
        // read.
        SyncCompleted();
    }

    /// <summary>
    /// Clears the sync flags, records completion preferences, re-enables level-gated powers and
    /// starts follow-up requests, all based on the LastUnlokedLevel that CompareServerLevels just
    /// set.
    /// </summary>
    void SyncCompleted()
    {
        // isUserChanged is cleared only here, after the offer data is reset and the startup offer
        // is checked again.
        if (Singleton<FacebookManager>.Instance.isUserChanged)
        {
            Singleton<FacebookManager>.Instance.isUserChanged = false;
            ResetOfferData();
            Singleton<StartupOfferController>.Instance.CheckforStartupOffer();

        }

        // The in-progress flag is cleared before the UI and follow-up calls run.
        isSyncInProgress = false;

        EnableSyncSuccessIcon();
        DisableCommonSync(false);

        isSyncBefore = true;

        PlayerPrefs.SetInt("BragLevel", UserProfile.LastUnlokedLevel);
        // When every level is unlocked, a positive score on the final level marks the game
        // complete. If that level has no record, a default node is created. Otherwise gameComplete
        // is reset to 0.
        if (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels)
        {
            LevelData tmpLevelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty);
            if (tmpLevelData != null)
            {
                if (tmpLevelData.LevelScore > 0)
                {
                    PlayerPrefs.SetInt("gameComplete", UserProfile.TotalLevels);
                    PlayerPrefs.SetInt("LastLevelComplete_" + UserProfile.TotalLevels + string.Empty, 1);
                }
            }
            else
            {
                UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.LastUnlokedLevel, string.Empty);
            }
        }
        else
        {
            PlayerPrefs.SetInt("gameComplete", 0);
        }


        // Level thresholds unlock powers: above 25 power 12, above 50 power 3, above 36 power 4.
        // They reapply the statuses cleared after an account switch.
        if (UserProfile.LastUnlokedLevel > 25)
        {
            PlayerPrefs.SetInt("Power_12_Status", 1);
        }

        if (UserProfile.LastUnlokedLevel > 50)
        {
            PlayerPrefs.SetInt("Power_3_Status", 1);
        }

        if (UserProfile.LastUnlokedLevel > 36)
        {
            PlayerPrefs.SetInt("Power_4_Status", 1);
        }

        CheckIfNewLevelExists();

        if (UserProfile.GetTotalInAppCount() > 0)
        {
            GetCurrentUserInapp();
        }

        // The unique id is logged only for non-live user types or debug builds.
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live || Debug.isDebugBuild)
        {
            Debug.Log("UId: " + UserProfile.uniqueId);
        }

        // Analytics and attribution user IDs are set only when Constants.isAgeAbove13 is true.
        if (Constants.isAgeAbove13)
        {
            Singleton<FlurryController>.Instance.LogFlurryUserID(UserProfile.uniqueId);
            Singleton<GameAnalyticsController>.Instance.SetUserID(UserProfile.uniqueId);
            Singleton<FirebaseHandler>.Instance.Firebase_setUserId(UserProfile.uniqueId);
            Singleton<AppsFlyerManager>.Instance.SetCustomerId(UserProfile.uniqueId);
        }

        CheckForTournaments();

        // UpdateUserProfileData runs here if extra coins were added, and again below if the sync
        // raised the unlock, so it can run twice in one sync.
        if (isExtraCoinsAdded)
        {
            UpdateUserProfileData();
        }

        CheckForSpotAdBanners();

        Singleton<InAppDataManager>.Instance.CompletePendingTransaction();

        CalledFirstTime = false;

        UserProfile.instance.CheckIfOtherGameInstalled(true);

        // lastUnlockedBeforeSync was captured at the start of CompareServerLevels.
        if (UserProfile.LastUnlokedLevel > lastUnlockedBeforeSync)
        {
            UpdateUserProfileData();
        }
    }
    /// <summary>
    /// Gates each event by unlock level: gift events above 15, trophy tournaments above 20, level
    /// tournaments and both InitTournament calls above 30.
    /// </summary>
    public void CheckForTournaments()
    {
        if (UserProfile.LastUnlokedLevel > 15)
        {
            // When a positive gift event id exists, gifts were completed and no gift event levels
            // are stored, completion is reported; otherwise the event details are fetched.
            if (PlayerPrefs.GetString("GiftEventId", "0").TryParseInt() > 0 && PlayerPrefs.GetInt("CompletedGifts", 0) > 0 &&
                string.IsNullOrEmpty(PlayerPrefs.GetString("GiftEventLevels", string.Empty)))
            {
                UpdateGiftEventCompleteUser(PlayerPrefs.GetString("GiftEventId", "0"), true);
            }
            else
            {
                GetEpisodeLevelEventDetails();
            }
        }

        if (UserProfile.LastUnlokedLevel > 30)
        {
            // A stored completion flag reports the finished tournament instead of fetching new
            // details.
            if (PlayerPrefs.GetInt("LevelTournamentCompleted", 0) == 1)
            {
                UpdateLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId", "0"), true);
            }
            else
            {
                GetLevelTournamentDetails();
            }
        }

        if (UserProfile.LastUnlokedLevel > 30)
        {
            Singleton<TournamentController>.Instance.InitTournament();
        }

        if (UserProfile.LastUnlokedLevel > 30)
        {
            Singleton<StarTournamentController>.Instance.InitTournament();
        }

        if (UserProfile.LastUnlokedLevel > 20 && PlayerPrefs.GetInt("TrophyTournamentStarted", 0) == 0)
        {
            GetTrophyTournamentDetails();
        }
    }

    /// <summary>
    /// Dimension 1 buckets the purchase count: 100 and up, 50 to 99, 11 to 49, 1 to 10, and 0.
    /// Example: 12 purchases give "LP_Dolphin".
    /// </summary>
    public void GA_InappUserType()
    {
        int totalInappCount = PlayerPrefs.GetInt("TotalInAppCount", 0);
        if (totalInappCount >= 100)
        {
            Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1, "BP_Whale");
        }
        else if (totalInappCount >= 50)
        {
            Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1, "MP_Shark");
        }
        else if (totalInappCount >= 11)
        {
            Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1, "LP_Dolphin");
        }
        else if (totalInappCount >= 1)
        {
            Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1, "VLP_Star_Fish");
        }
        else
        {
            Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1, "Non_Payers");
        }

        if (totalInappCount > 0)
        {
            // Requires a TotalSpentAmount element with a value attribute in the user XML, or the
            // lookup throws NullReferenceException.
            float totalAmountSpent = UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value.TryParseFloat(0.99f);
            // The bands are $10 wide and use strict greater-than. Example: 45.00 gives "GT_39_99";
            // exactly 49.99 also gives "GT_39_99", because it is not above 49.99f.
            if (totalAmountSpent > 189.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_189_99");
            }
            else if (totalAmountSpent > 179.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_179_99");
            }
            else if (totalAmountSpent > 169.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_169_99");
            }
            else if (totalAmountSpent > 159.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_159_99");
            }
            else if (totalAmountSpent > 149.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_149_99");
            }
            else if (totalAmountSpent > 139.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_139_99");
            }
            else if (totalAmountSpent > 129.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_129_99");
            }
            else if (totalAmountSpent > 119.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_119_99");
            }
            else if (totalAmountSpent > 109.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_109_99");
            }
            else if (totalAmountSpent > 99.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_99_99");
            }
            else if (totalAmountSpent > 89.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_89_99");
            }
            else if (totalAmountSpent > 79.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_79_99");
            }
            else if (totalAmountSpent > 69.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_69_99");
            }
            else if (totalAmountSpent > 59.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_59_99");
            }
            else if (totalAmountSpent > 49.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_49_99");
            }
            else if (totalAmountSpent > 39.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_39_99");
            }
            else if (totalAmountSpent > 29.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_29_99");
            }
            else if (totalAmountSpent > 19.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_19_99");
            }
            else if (totalAmountSpent > 9.99f)
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_9_99");
            }
            else
            {
                Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "LT_9_99");
            }

        }
    }

    void StartGame()
    {
    }

    /// <summary>
    /// GroupBy keeps keys in order of first appearance, so this removes duplicate level numbers
    /// without reordering. Example: 3, 5, 3 becomes 3, 5.
    /// </summary>
    void UploadUserLevelData(List<int> lstserverLevelNo, List<LevelData> lstLocalData)
    {
        lstserverLevelNo = lstserverLevelNo.GroupBy(f => f).Select(f => f.FirstOrDefault()).ToList();

        // Starts the helper with the deduplicated numbers, the merged local list and a starting
        // argument of 0.
        UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, 0);
    }
}
