using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.IO;
using System.Linq;
public partial class UserProfile : MonoBehaviour
{

    public int GetActivePlayingDay()
    {
        int cmdDay = xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value.TryParseInt();
        return cmdDay;
    }

    public int GetMaxSessionPerDay()
    {
        int _count = 0;
        int _sessionCount = 0;
        string _date = firstPlayingDay.ToString("yyyy-MM-dd");
        foreach (SessionData _data in SessionDetails)
        {
            if (_data.StartTime.Contains(_date))
            {
                _sessionCount++;
            }
            else
            {
                _date = _data.StartTime.Split(' ')[0];
                if (_sessionCount > _count)
                {
                    _count = _sessionCount;
                }
                _sessionCount = 1;
            }
        }
        return Math.Max(_count, _sessionCount);
    }




    /// <summary>
    /// //Update Free Coin in every level   
    /// </summary>
    /// 
    public void UpdateFreeCoinsInLevel(int freeCoinsGiven)
    {
        LevelData _data = GetLevelData(LastUnlokedLevel);
        if (_data != null)
        {
            _data.FreeCoins += freeCoinsGiven;
            UpdateLevelData(_data);
        }
    }

    /// <summary>
    /// //Update FreeRescue in every level,    
    /// </summary>
    /// 
    public void UpdateFreeRescueInLevel()
    {
        if (GetCurrentRunningSpecialTheme() == string.Empty)
        {
            LevelData _data = GetLevelData(LastUnlokedLevel);
            if (_data != null)
            {
                _data.FreeRescue++;
                UpdateLevelData(_data);
            }
        }
    }

    /// <summary>
    /// //Update FreePower in every level,    
    /// </summary>
    /// 
    public void UpdateFreePowersInLevel(int powerCount, bool ignoreCondition = false)
    {
        if (GetCurrentRunningSpecialTheme() == string.Empty || ignoreCondition)
        {
            LevelData _data = GetLevelData(LastUnlokedLevel);
            if (_data != null)
            {
                _data.FreePowers += powerCount;
                UpdateLevelData(_data);
            }
        }
    }


    /// <summary>
    /// //Update AdSeenCount in every level,    
    /// </summary>
    /// 
    public void UpdateTotalAdSeenInLevel()
    {
        if (GetCurrentRunningSpecialTheme() == string.Empty)
        {
            LevelData _data = GetLevelData(LastUnlokedLevel);
            if (_data != null)
            {
                _data.TotalAdSeen++;
                UpdateLevelData(_data);
            }
        }
    }




    public void UpdateShopOpenCount()
    {
        int shopOpenCount = PlayerPrefs.GetInt("ShopOpenCount", 0);
        shopOpenCount++;
        PlayerPrefs.SetInt("ShopOpenCount", shopOpenCount);
        LevelData _data = GetLevelData(LastUnlokedLevel);
        if (_data != null)
        {
            _data.ShopOpenCount++;
            UpdateLevelData(_data);
        }
        UpdatePurchaseShopOpen();
    }

    public static int GetShopOpenCount()
    {
        return _levelDetails.Sum(o => o.ShopOpenCount);
    }

    public void UpdatePurchaseShopOpen()
    {
        int shopOpenCount = PlayerPrefs.GetInt("ShopCountBeforePurchase", 0);
        shopOpenCount++;
        PlayerPrefs.SetInt("ShopCountBeforePurchase", shopOpenCount);
    }

    public int GetShopCountBeforePurchase()
    {
        return PlayerPrefs.GetInt("ShopCountBeforePurchase", 0);
    }
    public void ResetShopCountOnPurchase()
    {
        PlayerPrefs.SetInt("ShopCountBeforePurchase", 0);
    }

    public void UpdateTotalInAppCount()
    {
        int TotalInAppCount = PlayerPrefs.GetInt("TotalInAppCount", 0);
        TotalInAppCount++;
        PlayerPrefs.SetInt("TotalInAppCount", TotalInAppCount);
        if (!GamePlayUI.withCreator)
        {
            if (GetTotalInAppCount() > 0)
            {
                LevelData _data = GetLevelData(LastUnlokedLevel);
                _data.PurchaseCount++;
                UpdateLevelData(_data);
            }
            if(Constants.isOneSignalEnable)
                OneSignalController.Instance.SetTag("TotalInAppCount", TotalInAppCount.ToString());
        }
    }

    public void ResetLevelPurchaseCount()
    {
        PlayerPrefs.SetInt("LevelPurchaseCount", 0);
    }

    public static int GetTotalInAppCount()
    {
        int totalPurchase = PlayerPrefs.GetInt("TotalInAppCount", 0);
        return totalPurchase;
    }

    public static int GetTotalCoinCount()
    {
        int totalCoinPurchase = PlayerPrefs.GetInt("TotalGoldCount", 0);
        return totalCoinPurchase;
    }

    public void CheckMaxSessionCount(int currentSession)
    {
        int maxSessionCount = PlayerPrefs.GetInt("MaxSessionCount", 0);
        if (currentSession > maxSessionCount)
        {
            PlayerPrefs.SetInt("MaxSessionCount", currentSession);
        }
    }

    public void ReleaseAllMemeory()
    {
        GC.Collect();
        Caching.CleanCache();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// When we add new levels in the block that is complete we need to update the last unlocked level
    /// </summary>
    public void UpdateLevelIfCompelteAll()
    {
        if (LastUnlokedLevel == PlayerPrefs.GetInt("TotalLevelBeforeUpdate", 40)) {
            if (PlayerPrefs.GetInt("NewVersionWith" + TotalLevels + "Levels", 0) == 0)
            {
                LevelData lastLevel = GetLevelData(LastUnlokedLevel);
                if (lastLevel != null)
                {
                    if (lastLevel.LevelScore > 0)
                    {
                        int nextLevel = PlayerPrefs.GetInt("TotalLevelBeforeUpdate", 40);
                        //LastUnlokedLevel is complete,starting the level after completeing the unlocked level.
                        nextLevel = nextLevel + 1;
                        if (GetLevelData(nextLevel) == null)
                        {
                            CreatenodeWithDefaultValue(nextLevel, string.Empty);
                        }
                        SetLastUnlokedLevel(nextLevel);
                    }
                }
            }
        }
        PlayerPrefs.SetInt("TotalLevelBeforeUpdate", TotalLevels);

        //This is to see the last level after unlocking the new block
        PlayerPrefs.SetInt("NewVersionWith" + TotalLevels + "Levels", 1);
    }
    public static bool FileExists(string path)
    {
         return File.Exists(Application.persistentDataPath + "/" + path) ? true : false;
    }

    public void UnlockTemporarySpecialLevels()
    {
#if GAME_BUILD
#else
        if (Debug.isDebugBuild)
        {
            List<XElement> levellist = SpecialEvent_xdoc_levelData.Root.Descendants("level").ToList();

            levellist = levellist.FindAll(o =>
            {
                return o.Attribute("Theme").Value == CurrentSpecialEvent;
            }).ToList();

            int LevelCount = levellist.Where(o => o.Attribute("Status").Value.TryParseInt() == 1).Count();
            LevelCount = LevelCount >= TotalSpecialEventLevles ? TotalSpecialEventLevles : LevelCount;

            int UnlockTemporaryLevelCount = 30;
            UnlockTemporaryLevelCount = UnlockTemporaryLevelCount >= TotalSpecialEventLevles ? TotalSpecialEventLevles : UnlockTemporaryLevelCount;

            if (UnlockTemporaryLevelCount != 0)
            {
                if (SpecialEvent_LastUnlokedLevel < UnlockTemporaryLevelCount)
                {

                    for (int i = LevelCount; i <= UnlockTemporaryLevelCount; i++)
                    {
                        if (i == LevelCount)
                        {
                            //if its the last unlocked level I had to incomplte it and set its star 2
                            LevelData _data = new LevelData {
                                EpisodeNumber = GetEpisodeNumberFromLevelNumber(i),
                                Unique_Id = uniqueId, FB_Id = FacebookManager.Instance.MeId, LevelNo = i, TotalCoins = CoinBalance,
                                LevelStar = 2, LevelScore = 12321,Theme = CurrentSpecialEvent
                            };
                            UpdateLevelData(_data, true, CurrentSpecialEvent);
                            int index = SpecialEventLevelDetails.FindIndex(o => o.LevelNo == i);
                            if (index == -1)
                            {
                                SpecialEventLevelDetails.Add(_data);
                            }
                            else
                            {
                                SpecialEventLevelDetails[index] = _data;
                            }
                        }
                        else if (i == TotalSpecialEventLevles)
                        {
                            // For TotalLevels we set the LevelStar = 0 and LevelScore = 0
                            LevelData _data = new LevelData {
                                EpisodeNumber = GetEpisodeNumberFromLevelNumber(i),Unique_Id = uniqueId,
                                FB_Id = FacebookManager.Instance.MeId, LevelNo = i, TotalCoins = CoinBalance,
                                LevelStar = 0, LevelScore = 0, Theme = CurrentSpecialEvent
                            };
                            AddNewDataToXML(_data, true, CurrentSpecialEvent);
                            int index = SpecialEventLevelDetails.FindIndex(o => o.LevelNo == i);
                            if (index == -1)
                            {
                                SpecialEventLevelDetails.Add(_data);
                            }
                            else
                            {
                                SpecialEventLevelDetails[index] = _data;
                            }
                        }
                        else
                        {
                            // Here we take the set LevelStar randomly by Random.Range(1, 4) 
                            LevelData _data = new LevelData {
                                EpisodeNumber = GetEpisodeNumberFromLevelNumber(i),Unique_Id = uniqueId,FB_Id = FacebookManager.Instance.MeId,
                                LevelNo = i,TotalCoins = CoinBalance,LevelStar = (UnityEngine.Random.Range(1, 4)),LevelScore = 12354,
                                Theme = CurrentSpecialEvent
                            };
                            AddNewDataToXML(_data, true, CurrentSpecialEvent);
                            int index = SpecialEventLevelDetails.FindIndex(o => o.LevelNo == i);
                            if (index == -1)
                            {
                                SpecialEventLevelDetails.Add(_data);
                            }
                            else
                            {
                                SpecialEventLevelDetails[index] = _data;
                            }
                        }
                    }
                }
            }

            SetSpecialEventLastUnlokedLevel(UnlockTemporaryLevelCount);
        }
#endif
    }

    int UnlockTemporaryLevels()
    {
#if GAME_BUILD
        return 0;
#else
        if (Debug.isDebugBuild)
        {
            UnlockTemporaryLevelCount = 0;
            List<XElement> levellist = xdoc_levelData.Root.Descendants("level").ToList();
            int LevelCount = levellist.Where(o => o.Attribute("Status").Value.TryParseInt() == 1).Count();
            LevelCount = LevelCount >= TotalLevels ? TotalLevels : LevelCount;
            UnlockTemporaryLevelCount = UnlockTemporaryLevelCount >= TotalLevels ? TotalLevels : UnlockTemporaryLevelCount;

            if (UnlockTemporaryLevelCount != 0)
            {
                if (LevelCount < UnlockTemporaryLevelCount)
                {

                    for (int i = LevelCount + 1; i <= UnlockTemporaryLevelCount; i++)
                    {
                        LevelData _data = new LevelData {
                            EpisodeNumber = GetEpisodeNumberFromLevelNumber(i),
                            Unique_Id = uniqueId, FB_Id = FacebookManager.Instance.MeId, LevelNo = i, TotalCoins = CoinBalance,
                            LevelStar = UnityEngine.Random.Range(1, 4)
                        };
                        AddNewDataToXML(_data);
                    }

                    SetLastUnlokedLevel(UnlockTemporaryLevelCount);
                }
            }
        }
        return 0;
#endif
    }

    #region Quest
    public static List<QuestData> QuestDetails
    {
        get
        {
            return _questDetails;
        }
    }

    /// <summary>
    /// One more step of an active quest: its completed count grows by one, and once it reaches the
    /// quest's count the quest is finished. Both are saved to the quest file.
    /// </summary>
    public void questDetails_completed_count(int id, string _name = "")
    {
        if (Constants.showQuest)
        {
            QuestData _data = _questDetails.Find(o => o.id == id);
            if (_data != null && _data.status == QuestStatus.Active)
            {
                _data.completed_Count++;
                if (_data.completed_Count >= _data.count)
                {
                    _data.status = QuestStatus.Finished;
                }
                xdoc_QuestDetails.Root.Descendants("Quest").First(o => o.Attribute("Id").Value.TryParseInt() == id).Attribute("Completed_Count").Value = _data.completed_Count.ToString();
                UpdateQuestStatus(id, _data.status.ToString());
            }
        }
    }

    /// <summary>
    /// this funciont load quest data from xml.
    /// </summary>
    public void LoadQuestDetails()
    {
        _questDetails = null;
        _questDetails = new List<QuestData>();
        List<XElement> Questlist = xdoc_QuestDetails.Root.Descendants("Quest").ToList();
        foreach (XElement QuestNode in Questlist)
        {
            int id = QuestNode.Attribute("Id").Value.TryParseInt();
            if (id != 0)
            {
                List<RewardDetails> rewardList = new List<RewardDetails>();
                QuestData _data = new QuestData
                {
                    id = id,    //id
                    completed_Count = QuestNode.Attribute("Completed_Count").Value.TryParseInt(), //completed_count
                    count = QuestNode.Attribute("Count").Value.TryParseInt(),   // Count
                    episodeNo = QuestNode.Attribute("EpisodeNo").Value.TryParseInt()    // EpisodeNo
                };

                if (Enum.IsDefined(typeof(QuestStatus), QuestNode.Attribute("Status").Value))
                {
                    _data.status = (QuestStatus)Enum.Parse(typeof(QuestStatus), QuestNode.Attribute("Status").Value);
                }
                else
                {
                    _data.status = QuestStatus.Deactive;
                }

                if (PlayerPrefs.GetInt("QuestLaunchCount", 0) == 0)
                {
                    if (LastUnlokedLevel > 160 && _data.id < 13)
                    {
                        if (_data.id < 13)
                        {
                            _data.status = QuestStatus.Finished;
                        }
                        else
                        {
                            _data.status = QuestStatus.Active;
                        }
                    }
                    else if (LastUnlokedLevel > 120)
                    {
                        if (_data.id < 10)
                        {
                            _data.status = QuestStatus.Finished;
                        }
                        else if (_data.id < 13)
                        {
                            _data.status = QuestStatus.Active;
                        }
                    }
                    else if (LastUnlokedLevel > 80)
                    {
                        if (_data.id < 7)
                        {
                            _data.status = QuestStatus.Finished;
                        }
                        else if (_data.id < 10)
                        {
                            _data.status = QuestStatus.Active;
                        }
                    }
                    else if (LastUnlokedLevel > 40)
                    {
                        if (_data.id < 4)
                        {
                            _data.status = QuestStatus.Finished;
                        }
                        else if (_data.id < 7)
                        {
                            _data.status = QuestStatus.Active;
                        }
                    }
                    instance.UpdateQuestStatus(_data.id, _data.status.ToString());
                }


                //QuestNode have child = Reward and attribue = rewardtype, rewardvalue where rewardvalue is the number of [rewardtype] to reward
                //EG rewardtype="sparks"  rewardvalue="100"
                if (QuestNode.HasElements)
                {
                    foreach (XElement rewardNode in QuestNode.Elements("Reward"))
                    {
                        string _rewardType = rewardNode.Attribute("rewardtype").Value;
                        int _rewardValue = rewardNode.Attribute("rewardvalue").Value.TryParseInt(1);
                        RewardDetails rData = new RewardDetails();
                        if (Enum.IsDefined(typeof(GameRewardType), _rewardType))
                        {
                            rData.Id = (GameRewardType)Enum.Parse(typeof(GameRewardType), _rewardType);
                        }
                        else
                        {
                            rData.Id = GameRewardType.Bomb;
                        }
                        rData.Value = _rewardValue;
                        rewardList.Add(rData);
                    }
                    _data.rewardData = rewardList;
                }
                _questDetails.Add(_data);
            }
        }
        PlayerPrefs.SetInt("QuestLaunchCount", 1);
    }

    /// <summary>
    /// Writes the counts and rewards that the server's quest table gave the quest list (FillQuestDetails)
    /// into the quest file.
    /// </summary>
    public void UpdateQuestDetails()
    {
        foreach (QuestData _data in _questDetails)
        {
            XElement QuestNode = xdoc_QuestDetails.Root.Descendants("Quest").First(o => o.Attribute("Id").Value.TryParseInt() == _data.id);
            QuestNode.Elements("Reward").Remove();
            QuestNode.Add(_data.rewardData.Select(r => new XElement("Reward", new XAttribute("rewardtype", r.Id.ToString()), new XAttribute("rewardvalue", r.Value))));
            UpdateQuestCount(_data.id, _data.count);
        }
    }

    public void UpdateQuestCount(int questId, int count)
    {
        XElement QuestNode = xdoc_QuestDetails.Root.Descendants("Quest").FirstOrDefault(o => o.Attribute("Id").Value.TryParseInt() == questId);
        if (QuestNode != null)
        {
            QuestNode.Attribute("Count").Value = count.ToString();
            CommitQuestDetailsXML();
        }
    }

    public void UpdateQuestStatus(int questId, string status)
    {
        XElement QuestNode = xdoc_QuestDetails.Root.Descendants("Quest").FirstOrDefault(o => o.Attribute("Id").Value.TryParseInt() == questId);
        if (QuestNode != null)
        {
            QuestNode.Attribute("Status").Value = status;
            CommitQuestDetailsXML();
        }
    }
    #endregion

}
