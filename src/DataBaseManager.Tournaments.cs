/*
 * Reads and updates tournament and event data in DynamoDB for the shared DataBaseManager
 * singleton. The level and trophy fetches scan their event table page by page for rows active at
 * the current server time, collect them into a shared list with duplicate Ids dropped, and start
 * an event locally only when exactly one row was found and the app version is not excluded. The
 * update methods change counters on an event row or on the player's fb_userprofile row without
 * waiting for the result. Errors are written to the debug log only for non-Live user types.
 * Completing a level tournament also pushes the locally kept retry count to the server and can
 * trigger a new event query.
 */
using System;
using System.Collections.Generic;

using Amazon;
using Amazon.Runtime;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;

using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region LEVEL TOURNAMENT
    /// <summary>
    /// Requests one page of fb_level_tournament, starting after lastKeyEvaluated (null means the
    /// first page). The filter compares the dates as strings in "yyyy-MM-dd HH:mm:ss" form, which
    /// sort the same way as the times they hold. It keeps rows where StartDate &lt;= now &lt;
    /// EndDate. DynamoDB applies a FilterExpression after reading, so a page can hold no items and
    /// still return a LastEvaluatedKey.
    /// </summary>
    public void GetLevelTournamentDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        ScanRequest scanRequest = new ScanRequest
        {
            TableName = "fb_level_tournament",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { S = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") } } },
            FilterExpression = "StartDate <= :val" + " " + "AND EndDate > :val"
        };
        // When the scan fails, nothing is logged and no further page is requested. The list keeps
        // whatever earlier pages added, and no tournament is started.
        _client.ScanAsync(scanRequest, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    FillLevelTournamentData(item);
                }

                // A non-empty LastEvaluatedKey means more of the table is left to scan. The method
                // then calls itself with that key, and the start decision waits for the final
                // page.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetLevelTournamentDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // The tournament starts only when exactly one active event was collected
                    // across all pages. With zero events, or with two or more overlapping events,
                    // nothing starts.
                    if (lstLevelTournamentEvents.Count == 1)
                    {
                        // levelTournamentExcludeVersion holds the Google exclusion string of the
                        // last event added. Contains is a plain substring test, so a stored value
                        // such as "1.4,1.5" blocks AppVersion "1.5". An empty or null value blocks
                        // no version.
                        if (string.IsNullOrEmpty(levelTournamentExcludeVersion) || !levelTournamentExcludeVersion.Contains(UserProfile.instance.AppVersion))
                        {
                            // The event Id is saved to PlayerPrefs before the manager starts the
                            // tournament, so the Id is on record when the start logic runs.
                            PlayerPrefs.SetString("LevelTournamentId", lstLevelTournamentEvents[0].Id.ToString());
                            LevelTournamentManager.Instance.StartLevelTournament(lstLevelTournamentEvents[0]);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Builds one LevelTournamentDetails from a scanned item by matching attribute names. Keys not
    /// listed in the switch are ignored. Fields whose attribute is absent keep their default
    /// values. Numeric attributes arrive as strings in AttributeValue.N and are converted with
    /// TryParseInt.
    /// </summary>
    public void FillLevelTournamentData(Dictionary<string, AttributeValue> attributeList)
    {
        LevelTournamentDetails data = new LevelTournamentDetails();
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            AttributeValue value = kvp.Value;
            switch (kvp.Key)
            {
                case "Id":
                    data.Id = value.N.TryParseInt(1);
                    break;
                case "EventType":
                    data.EventType = value.S;
                    break;
                case "StartDate":
                    data.StartDate = value.S;
                    break;
                case "EndDate":
                    data.EndDate = value.S;
                    break;
                case "Rewards":
                    data.Rewards = value.S;
                    break;
                case "TotalUsers":
                    data.TotalUsers = value.N.TryParseInt(1);
                    break;
                case "UserLimit":
                    data.UserLimit = value.N.TryParseInt(1);
                    break;
                case "GoogleExcludeVersions":
                    data.GoogleExcludeVersions = value.S;
                    break;
                case "AmazonExcludeVersions":
                    data.AmazonExcludeVersions = value.S;
                    break;
                case "IosExcludeVersions":
                    data.IosExcludeVersions = value.S;
                    break;
                case "SamsungExcludeVersions":
                    data.SamsungExcludeVersions = value.S;
                    break;
                default:
                    break;
            }
        }

        // Only the first record seen for an Id is kept, and the exclusion string is updated only
        // when a record is added. Of the four platform exclusion fields, only
        // GoogleExcludeVersions is copied into the shared string; the others stay on the record.
        int index = lstLevelTournamentEvents.FindIndex(f => f.Id == data.Id);
        if (index == -1)
        {
            levelTournamentExcludeVersion = data.GoogleExcludeVersions;
            lstLevelTournamentEvents.Add(data);
        }
    }

    /// <summary>
    /// Adds 1 to TotalUsers on the event row. DynamoDB's ADD creates a missing number attribute,
    /// treating it as 0, so the first call leaves the value at 1. The request goes out only when
    /// there is a connection, AWSSync is on, and eventId is positive. Nothing retries a failed
    /// call.
    /// </summary>
    public void UpdateLevelTournamentUserCount(int eventId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && eventId > 0)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_level_tournament",
                Key = new Dictionary<string, AttributeValue>() { { "Id", new AttributeValue { N = eventId.ToString() } } },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "TotalUsers" } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } },
            };
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    // Failures are logged only for user types other than Live. Live players see no
                    // trace of a lost update.
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelTournamentUserCount", result.Exception.Message);
                    }
                }
            });
        }
    }

    /// <summary>
    /// eventId arrives as a string and is used directly as the numeric key. It must parse to a
    /// positive integer, or the request is never sent. On success, this adds 1 to Total_Completed
    /// and clears the local completion flag. It also sends the retry counters and, if
    /// doCheckForEvent is set, queries for tournaments again.
    /// </summary>
    public void UpdateLevelTournamentCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_level_tournament",
                Key = new Dictionary<string, AttributeValue>() { { "Id", new AttributeValue { N = eventId } } },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } },
                ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "Total_Completed" } }
            };

            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelTournamentCompleteUser", result.Exception.Message);
                    }
                }
                else
                {
                    DebugLogs("UpdateLevelTournamentCompleteUser Complated : doCheckForEvent", doCheckForEvent + string.Empty);
                    // The completed flag is reset only after the server accepts the increment.
                    // After a failed call, the flag stays as it was.
                    PlayerPrefs.SetInt("LevelTournamentCompleted", 0);
                    // Both retry updates read the "TournamentRetries" pref when they build their
                    // requests, so they send the same number. For example, with the pref at 3,
                    // Level_5_Tournament_Retries is set to 3 and Level_5_Tournament_Total_Retries
                    // grows by 3. The total update then sets the pref to 0 once it succeeds.
                    UpdateUserTournamentRetries();
                    UpdateUserTournamentTotalRetries();
                    if (doCheckForEvent)
                    {
                        // When doCheckForEvent is set, the event query runs again, so another
                        // active tournament can be picked up right after this one is completed.
                        GetLevelTournamentDetails();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Adds 1 to TournamentButtonClick on the event row. It uses the same guards as the completion
    /// update, and the outcome is only logged.
    /// </summary>
    public void UpdateLevelTournamenrtButtonClick(string eventId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_level_tournament",
                Key = new Dictionary<string, AttributeValue>() { { "Id", new AttributeValue { N = eventId } } },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } },
                ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "TournamentButtonClick" } }
            };

            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelTournamenrtButtonClick", result.Exception.Message);
                    }
                }
            });
        }
    }


    /// <summary>
    /// tournamentType is used as the attribute name on the player's profile row, keyed by
    /// UserProfile.uniqueId. Passing it through the "#a" placeholder lets any name work, including
    /// DynamoDB reserved words. Each call adds 1 and creates the attribute when it is missing.
    /// </summary>
    public void UpdateUserTournamentCount(string tournamentType)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_userprofile",
                Key = new Dictionary<string, AttributeValue> { { "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } } },
                ExpressionAttributeNames = new Dictionary<string, string> { { "#a", tournamentType } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } },
                UpdateExpression = "ADD #a :val",
            };
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateUserTournamentCount", result.Exception.Message);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Overwrites Level_5_Tournament_Retries with the current local "TournamentRetries" value, or 0
    /// if that value was never saved. The local value is left unchanged.
    /// </summary>
    public void UpdateUserTournamentRetries()
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_userprofile",
                Key = new Dictionary<string, AttributeValue> { { "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } } },
                ExpressionAttributeNames = new Dictionary<string, string> { { "#a", "Level_5_Tournament_Retries" } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = PlayerPrefs.GetInt("TournamentRetries", 0).ToString() } } },
                UpdateExpression = "SET #a = :val",
            };
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateUserTournamentRetries", result.Exception.Message);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Adds the local retry count to a running total on the profile row. The local count goes back
    /// to 0 only after the server accepts the ADD. A failed call keeps the count, so the next
    /// successful call sends it.
    /// </summary>
    public void UpdateUserTournamentTotalRetries()
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_userprofile",
                Key = new Dictionary<string, AttributeValue> { { "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } } },
                ExpressionAttributeNames = new Dictionary<string, string> { { "#a", "Level_5_Tournament_Total_Retries" } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = PlayerPrefs.GetInt("TournamentRetries", 0).ToString() } } },
                UpdateExpression = "ADD #a :val",
            };
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateUserTournamentTotalRetries", result.Exception.Message);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("TournamentRetries", 0);
                }
            });
        }
    }
    #endregion
    #region TROPHY TOURNAMENT
    /// <summary>
    /// Swapping in a new empty list before scanning from the first page matters because the fill
    /// method skips Ids already in the list. Without the reset, an event seen before would not be
    /// added, and the single-event check could count old rows. The reset is skipped when AWSSync is
    /// off or there is no connection, and then the list keeps its earlier contents.
    /// </summary>
    public void GetTrophyTournamentDetails()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            lstTrophyTournamentEvents = null;
            lstTrophyTournamentEvents = new List<TrophyTournamentDetails>();
            GetTrophyTournamentDetailsHelper(null);
        }
    }
    /// <summary>
    /// Scans fb_trophy_tournament one page at a time with the same active-date filter and recursion
    /// on LastEvaluatedKey as the level tournament fetch. It adds two more checks before a start: a
    /// level cap and a minimum time left.
    /// </summary>
    public void GetTrophyTournamentDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        ScanRequest scanRequest = new ScanRequest
        {
            TableName = "fb_trophy_tournament",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { S = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") } } },
            FilterExpression = "StartDate <= :val" + " " + "AND EndDate > :val"
        };
        _client.ScanAsync(scanRequest, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    FillTrophyTournamentData(item);
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetTrophyTournamentDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // As with level tournaments, the event starts only when exactly one active
                    // trophy event is found. It must also pass the crownExcludeVersion substring
                    // test.
                    if (lstTrophyTournamentEvents.Count == 1)
                    {
                        if (string.IsNullOrEmpty(crownExcludeVersion) || !crownExcludeVersion.Contains(UserProfile.instance.AppVersion))
                        {
                            // An UptoLevels of 0 means no level cap. Otherwise, the player's
                            // LastUnlokedLevel must not exceed it. For example, with UptoLevels
                            // 50, a player at level 51 does not start the event.
                            if (lstTrophyTournamentEvents[0].UptoLevels == 0 || UserProfile.LastUnlokedLevel <= lstTrophyTournamentEvents[0].UptoLevels)
                            {
                                DateTime EndTime = IpAddressManager.Instance.GetCurrentServerTime();
                                // If EndDate does not parse, TryParse sets EndTime to
                                // DateTime.MinValue, replacing the server-time default. The
                                // remaining span is then hugely negative, and the event is not
                                // started.
                                DateTime.TryParse(lstTrophyTournamentEvents[0].EndDate, out EndTime);
                                TimeSpan sp = EndTime - IpAddressManager.Instance.GetCurrentServerTime();
                                // Live users need at least 2 hours left before the event ends. For
                                // example, with 1.5 hours left, TotalHours is 1.5 < 2, so the
                                // event is not started. Other user types use 0, so any event that
                                // has not yet ended can start.
                                int hours = 2;
                                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                {
                                    hours = 0;  //Test purpose
                                }
                                if (sp.TotalHours >= hours)
                                {
                                    PlayerPrefs.SetString("TrophyTournamentId", lstTrophyTournamentEvents[0].Id.ToString());
                                    TrophyTournamentManager.Instance.StartTropyTournament(lstTrophyTournamentEvents[0]);
                                }
                            }
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Maps a scanned item onto TrophyTournamentDetails by attribute name, ignoring unknown keys.
    /// UptoLevels feeds the level cap check in the scan callback.
    /// </summary>
    public void FillTrophyTournamentData(Dictionary<string, AttributeValue> attributeList)
    {
        TrophyTournamentDetails data = new TrophyTournamentDetails();
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            AttributeValue value = kvp.Value;
            switch (kvp.Key)
            {
                case "Id":
                    data.Id = value.N.TryParseInt(1);
                    break;
                case "StartDate":
                    data.StartDate = value.S;
                    break;
                case "EndDate":
                    data.EndDate = value.S;
                    break;
                case "Rewards":
                    data.Rewards = value.S;
                    break;
                case "TotalUsers":
                    data.TotalUsers = value.N.TryParseInt(1);
                    break;
                case "UptoLevels":
                    data.UptoLevels = value.N.TryParseInt(1);
                    break;
                case "GoogleExcludeVersions":
                    data.GoogleExcludeVersions = value.S;
                    break;
                case "AmazonExcludeVersions":
                    data.AmazonExcludeVersions = value.S;
                    break;
                case "IosExcludeVersions":
                    data.IosExcludeVersions = value.S;
                    break;
                case "SamsungExcludeVersions":
                    data.SamsungExcludeVersions = value.S;
                    break;
                default:
                    break;
            }
        }

        // Skips an Id that is already in the list. crownExcludeVersion takes GoogleExcludeVersions
        // from each newly added record, so after a scan it holds the last added record's value.
        int index = lstTrophyTournamentEvents.FindIndex(f => f.Id == data.Id);
        if (index == -1)
        {
            crownExcludeVersion = data.GoogleExcludeVersions;
            lstTrophyTournamentEvents.Add(data);
        }
    }

    /// <summary>
    /// Adds 1 to TotalUsers on the trophy event row, creating the attribute if it is missing. The
    /// request is sent only with a connection, AWSSync on, and a positive Id. Errors are logged
    /// only for non-Live users.
    /// </summary>
    public void UpdateTrophyTournamentUserCount(int eventId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && eventId > 0)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_trophy_tournament",
                Key = new Dictionary<string, AttributeValue>() { { "Id", new AttributeValue { N = eventId.ToString() } } },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "TotalUsers" } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } },
            };
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateTrophyTournamentUserCount", result.Exception.Message);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Adds 1 to Total_Completed on the trophy event row. On success, it clears
    /// "TrophyTournamentCompleted" and optionally queries trophy events again. Unlike the level
    /// version, it sends no retry counters.
    /// </summary>
    public void UpdateTrophyTournamentCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = "fb_trophy_tournament",
                Key = new Dictionary<string, AttributeValue>() { { "Id", new AttributeValue { N = eventId } } },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } },
                ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "Total_Completed" } }
            };

            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateTrophyTournamentCompleteUser", result.Exception.Message);
                    }
                }
                else
                {
                    DebugLogs("UpdateTrophyTournamentCompleteUser Complated : doCheckForEvent", doCheckForEvent + string.Empty);
                    PlayerPrefs.SetInt("TrophyTournamentCompleted", 0);
                    if (doCheckForEvent)
                    {
                        GetTrophyTournamentDetails();
                    }
                }
            });
        }
    }
    #endregion
    #region EpisodeLevel

    /// <summary>
    /// Resets the episode event list. A non-empty "GiftEventLevels" pref means event levels are
    /// already stored locally, so the controller is initialised from those without a server query.
    /// Otherwise, the scan runs unless the stored completion time is still in the future.
    /// </summary>
    public void GetEpisodeLevelEventDetails()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            lstEpisodeLevelEvents = null;
            lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("GiftEventLevels", string.Empty)))
            {
                DateTime CompleteTime = IpAddressManager.Instance.GetCurrentServerTime();
                // If "GiftEventCompleteTime" is missing or does not parse, TryParse sets
                // CompleteTime to DateTime.MinValue. That value is never later than the server
                // time, so the scan goes ahead.
                DateTime.TryParse(PlayerPrefs.GetString("GiftEventCompleteTime", string.Empty), out CompleteTime);
                // A completion time later than now blocks the query. For example, a stored time
                // one hour ahead returns early, and the list stays empty until that time passes.
                if (CompleteTime > IpAddressManager.Instance.GetCurrentServerTime())
                {
                    return;
                }
                GetEpisodeLevelEventDetailsHelper(null);
            }
            else
            {
                LevelGiftEventController.Instance.InitLevelGiftEvent();
            }
        }
    }
    #endregion
}
