/*
 * Reads and writes player records in DynamoDB through the AWS SDK's asynchronous low-level client
 * and its object-persistence context. CheckIfUserProfileExistHelper queries the profile table by
 * Facebook id through a secondary index and follows LastEvaluatedKey pages by calling itself. On
 * the last page it decides between a first link, a switch to another account and a returning user,
 * resets the event controllers as needed and then loads a profile. GetUserLevelsData checks the
 * sync flag, connectivity and user type, then pages through the level table by Unique_Id; each
 * item goes through FillUserServerLevelsData, which also merges the score into the friends
 * leaderboard list. InsertLevelData writes a fresh level record, and UpdateUserLevelData loads the
 * stored row first and falls back to inserting when there is none. The fields lstProfileData and
 * lstUserServerLevelsData keep their contents across pages and callbacks, so they carry state
 * between the recursive calls.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.Model;
using DG.Tweening;
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class DataBaseManager : Singleton<DataBaseManager>
{

    #region UserProfileData

    /// <summary>
    /// Collects every profile row whose FB_Id equals MeId into lstProfileData, reusing one request
    /// object across recursive calls, and acts on the result only after the last page.
    /// previousFacebookId is the id held before this login; comparing it with
    /// FacebookManager.Instance.DefaultId and with MeId picks the branch. Every callback, whether
    /// it succeeds or fails and whether or not it is the last page, ends by setting the
    /// FBLoginScreenValue preference back to 0.
    /// </summary>
    private void CheckIfUserProfileExistHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string MeId, string previousFacebookId)
    {
        // EnableCommonSync receives true and a time of UserProfile.DefaultThresoldTime plus 5
        // seconds; because this method recurses per page, this call repeats for every page
        // fetched.
        EnableCommonSync(true, UserProfile.DefaultThresoldTime + 5f);
        request.TableName = UserProfileTableName;
        // Setting IndexName makes the key condition run against FB_Id-index, so rows can be
        // matched on FB_Id; without it the condition would be checked against the table's own key
        // schema.
        request.IndexName = "FB_Id-index";
        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();
        keyConditionExpression = "FB_Id = :v_id";
        // Binds the :v_id placeholder used in the key condition; DynamoDB rejects a query whose
        // expression uses a placeholder that is missing from ExpressionAttributeValues.
        expressionAttributeValues.Add(":v_id", new AttributeValue { S = MeId });
        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        // Descending sort-key order only affects the order within each page; the collected list is
        // sorted again below once the page is added.
        request.ScanIndexForward = false;
        // Null on the first call starts at the top of the index; recursive calls pass the previous
        // page's LastEvaluatedKey so the query resumes after it.
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        // The lambda runs once per page when the asynchronous query completes, so everything below
        // repeats for each page.
        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                // Only Unique_Id, LastUnlockedLevel and Coin are read from each row; every other
                // attribute is ignored. Numeric attributes arrive as strings in N and go through
                // ExtentionMenthods.TryParseInt with 0 as its second argument.
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    UsersProfileData usersProfileData = new UsersProfileData();
                    foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
                    {
                        if (kvp.Key == "Unique_Id")
                        {
                            usersProfileData.Unique_Id = kvp.Value.S;
                        }
                        else if (kvp.Key == "LastUnlockedLevel")
                        {
                            usersProfileData.LastUnlockedLevel = ExtentionMenthods.TryParseInt(kvp.Value.N, 0);
                        }
                        else if (kvp.Key == "Coin")
                        {
                            usersProfileData.Coin = ExtentionMenthods.TryParseInt(kvp.Value.N, 0);
                        }
                    }
                    // lstProfileData is a field, so rows from earlier pages stay in it until it is
                    // cleared after the final page.
                    lstProfileData.Add(usersProfileData);
                }

                // Orders profiles by highest LastUnlockedLevel, ties broken by higher Coin: rows
                // (level 40, coin 100), (level 55, coin 20) and (level 55, coin 90) end up as
                // 55/90, 55/20, 40/100, so lstProfileData[0] read below is the most advanced
                // profile found for this Facebook id.
                lstProfileData = lstProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                // A non-empty LastEvaluatedKey means more pages remain; the recursive call returns
                // without entering the decision branch, which runs only when the last page has
                // been read.
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                    CheckIfUserProfileExistHelper(request, result.Response.LastEvaluatedKey, MeId, previousFacebookId);
                else
                {
                    // Tests the item count of the final page's response, not of the accumulated
                    // list; zero is handled as MeId having no stored profile row.
                    if (result.Response.Items.Count == 0)
                    {
                        // previousFacebookId equal to DefaultId means the device held no Facebook
                        // link before this login.
                        if (previousFacebookId == FacebookManager.Instance.DefaultId)
                        {
                            // IsFirstTimeLoggedIn is set to 1 further down in both branches, so a
                            // later login through this path skips the 15-coin grant.
                            if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 0)
                            {
                                // Adds 15 coins with the label "Free"; the false argument is
                                // passed through to UserProfile.AddCoins as is.
                                UserProfile.AddCoins(15, false, "Free");
                                // When FBLoginScreenValue is 1 the GoogleLoginSuccessful popup is
                                // shown with RewardValue "15", matching the coins just added; the
                                // preference is reset to 0 at the end of every callback.
                                if (PlayerPrefs.GetInt("FBLoginScreenValue", 0) == 1)
                                {
                                    GameServices.Instance.GoogleLoginSuccessful.SetActive(true);
                                    GameServices.Instance.GoogleLoginSuccessful.GetComponent<GoogleLoginSuccessful>().RewardValue = "15";
                                }
                            }
                            // Writes the current local profile to the server; false is passed
                            // through to UpdateUserProfileData.
                            UpdateUserProfileData(false);
                        }
                        else if (MeId != previousFacebookId && previousFacebookId != FacebookManager.Instance.DefaultId)
                        {
                            FacebookManager.Instance.isUserChanged = true;
                            LevelGiftEventController.Instance.CallOnGiftTimerComplete();
                            if (TournamentController.Instance != null)
                            {
                                TournamentController.Instance.ResetTournamentData();
                            }
                            if (StarTournamentController.Instance != null)
                            {
                                StarTournamentController.Instance.ResetTournamentData();
                            }
                            if (TrophyTournamentManager.Instance != null)
                            {
                                TrophyTournamentManager.Instance.EndTrophyTournament();
                            }
                            if (OnUserChanged != null)
                            {
                                OnUserChanged(true);
                            }
                        }

                        // isUserChanged is a FacebookManager field that this method sets but never
                        // clears, so it may also be true from an earlier call. When set, the lists
                        // are cleared with an empty id, since no server profile exists for MeId,
                        // the Cognito id is removed, RVLogout runs and the profile for
                        // UserProfile.uniqueId is requested.
                        if (FacebookManager.Instance.isUserChanged)
                        {
                            ClearAllLists(string.Empty);
                            RemoveCognitoId();
                            RVLogout();
                            GetUserProfileData(UserProfile.uniqueId);
                        }
                        else
                        {
                            // Without an account change, SetLocalLevelsFbId receives MeId and no
                            // profile fetch is started in this branch.
                            SetLocalLevelsFbId(MeId);
                        }
                        PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
                        // In this branch IsFirstTimeLoggedIn is written before
                        // GetOtherDataAfterVarification runs; the existing-profile branch below
                        // calls them in the opposite order.
                        FacebookManager.Instance.GetOtherDataAfterVarification();
                    }
                    else
                    {
                        // A profile exists for MeId and the device had no earlier link:
                        // IsDefaultLogin and PlayerStatus become 1 and shouldUpdateInAppData is
                        // set, and the event controllers are reset, but isUserChanged is not set
                        // and OnUserChanged is not raised here.
                        if (previousFacebookId == FacebookManager.Instance.DefaultId)
                        {
                            PlayerPrefs.SetInt("IsDefaultLogin", 1);
                            PlayerPrefs.SetInt("PlayerStatus", 1);
                            shouldUpdateInAppData = true;
                            LevelGiftEventController.Instance.CallOnGiftTimerComplete();
                            if (TournamentController.Instance != null)
                            {
                                TournamentController.Instance.ResetTournamentData();
                            }
                            if (StarTournamentController.Instance != null)
                            {
                                StarTournamentController.Instance.ResetTournamentData();
                            }
                            if (TrophyTournamentManager.Instance != null)
                            {
                                TrophyTournamentManager.Instance.EndTrophyTournament();
                            }
                        }
                        else if (MeId != previousFacebookId && previousFacebookId != FacebookManager.Instance.DefaultId)
                        {
                            FacebookManager.Instance.isUserChanged = true;
                            LevelGiftEventController.Instance.CallOnGiftTimerComplete();
                            if (TournamentController.Instance != null)
                            {
                                TournamentController.Instance.ResetTournamentData();
                            }
                            if (StarTournamentController.Instance != null)
                            {
                                StarTournamentController.Instance.ResetTournamentData();
                            }
                            if (TrophyTournamentManager.Instance != null)
                            {
                                TrophyTournamentManager.Instance.EndTrophyTournament();
                            }
                            if (OnUserChanged != null)
                            {
                                OnUserChanged(true);
                            }
                            PlayerPrefs.SetInt("PlayerStatus", 1);
                        }

                        // lstProfileData holds at least one entry here because this page's items
                        // were added to it above, so index 0 is the top-ranked profile. On a
                        // change, ClearAllLists receives that Unique_Id and RVLogout runs before
                        // the profile is loaded; the Cognito id is not removed in this branch.
                        if (FacebookManager.Instance.isUserChanged)
                        {
                            ClearAllLists(lstProfileData[0].Unique_Id);
                            RVLogout();
                            GetUserProfileData(lstProfileData[0].Unique_Id);
                        }
                        else
                        {
                            // Same account: the local levels get MeId and the top-ranked server
                            // profile is loaded without clearing any list.
                            SetLocalLevelsFbId(MeId);
                            GetUserProfileData(lstProfileData[0].Unique_Id);
                        }
                        FacebookManager.Instance.GetOtherDataAfterVarification();
                        PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
                    }
                    // Runs only after the final page, so the next lookup starts with an empty
                    // list; intermediate pages leave the collected rows in place for the
                    // recursion.
                    lstProfileData.Clear();
                }
            }
            else
            {
                // A failed query stops paging here; the message is logged only when the user type
                // is not Live.
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    DebugLogs("GetUserLevelsDataHelper", result.Exception.Message);
            }
            // Reached after success and failure alike, including on intermediate pages.
            PlayerPrefs.SetInt("FBLoginScreenValue", 0);
        }, null);
    }
    #endregion

    #region UserLevels

    /// <summary>
    /// Entry point for downloading a player's level rows. Nothing happens unless Constants.AWSSync
    /// is on and internet is reported available. For a Local user type it starts the
    /// CheckForLocalUser coroutine and calls itself again only when the reported type is not Local;
    /// a Local result ends the attempt.
    /// </summary>
    public void GetUserLevelsData(string uniqueId)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                // The sync icon is enabled before the query starts, and the paging helper is given
                // a fresh QueryRequest and a null start key so it begins at the first page.
                EnableSyncIcon();
                if (FacebookManager.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                    GetUserLevelsDataHelper(new QueryRequest(), null, uniqueId);
            }
            else
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) =>
                {
                    if (type != IpAddressManager.GameUser.Local)
                    {
                        GetUserLevelsData(uniqueId);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Reads every row of the level table whose Unique_Id matches, one page per recursive call,
    /// passing each item to FillUserServerLevelsData. After the final page it either runs
    /// CompareServerLevels or, when the player has no unlocked level locally, finishes the sync
    /// itself.
    /// </summary>
    private void GetUserLevelsDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string uniqueId)
    {
        // No IndexName is set, so the condition is matched against the table's own key schema,
        // where Unique_Id has to be the partition key for the query to be accepted.
        request.TableName = UserLevelTableName;
        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();
        keyConditionExpression = "Unique_Id = :v_id";
        expressionAttributeValues.Add(":v_id", new AttributeValue { S = uniqueId });
        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        request.ScanIndexForward = false;
        // Null on the first call; later calls carry the previous page's LastEvaluatedKey so paging
        // resumes after it.
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    FillUserServerLevelsData(attributeList);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                // More pages remain while LastEvaluatedKey is non-empty; only the final page
                // reaches the completion branch.
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetUserLevelsDataHelper(request, result.Response.LastEvaluatedKey, uniqueId);
                }
                else
                {
                    // With UserProfile.LastUnlokedLevel above 0, CompareServerLevels runs next;
                    // with 0 the sync is closed here by SyncCompleted and by clearing
                    // isSyncInProgress and CalledFirstTime.
                    if (UserProfile.LastUnlokedLevel > 0)
                    {
                        CompareServerLevels();
                    }
                    else
                    {
                        SyncCompleted();
                        isSyncInProgress = false;
                        CalledFirstTime = false;
                    }
                }
            }
            else
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    DebugLogs("GetUserLevelsDataHelper", result.Exception.Message);
                // An exception whose message contains "unmarshalling response" restarts the query
                // from the first page with a null start key. Rows already collected stay in place;
                // FillUserServerLevelsData skips a LevelNo already present and only raises friend
                // scores, so re-read rows add no duplicates. Any other exception calls
                // DisableCommonSync(false).
                if (result.Exception.Message.Contains("unmarshalling response"))
                {
                    GetUserLevelsDataHelper(request, null, uniqueId);
                }
                else
                {
                    DisableCommonSync(false);
                }
            }
        }, null);
    }

    /// <summary>
    /// Turns one DynamoDB item into a LevelData by attribute name. Strings come from S and numbers
    /// from N, parsed with 0 as the second argument; names not listed are ignored and absent
    /// attributes leave the LevelData defaults. The record is then added to lstUserServerLevelsData
    /// and merged into FacebookManager.Instance.lstFriendsLevelData.
    /// </summary>
    public void FillUserServerLevelsData(Dictionary<string, AttributeValue> attributeList)
    {
        LevelData levelData = new LevelData();
        foreach (var attribute in attributeList)
        {
            string attributeName = attribute.Key;
            AttributeValue value = attribute.Value;

            switch (attributeName)
            {
                case "Unique_Id":
                    levelData.Unique_Id = value.S;
                    break;
                case "FB_Id":
                    levelData.FB_Id = value.S;
                    break;
                case "LevelNo":
                    levelData.LevelNo = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "LevelScore":
                    levelData.LevelScore = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "LevelStar":
                    levelData.LevelStar = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "LevelType":
                    levelData.LevelType = value.S;
                    break;
                case "RemainingMoves":
                    levelData.RemainingMoves = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "CompTime":
                    levelData.CompTime = value.S;
                    break;
                case "StartTime":
                    levelData.StartTime = value.S;
                    break;
                case "RemainingObjectives":
                    levelData.RemainingObjectives = value.S;
                    break;
                case "StartSession":
                    levelData.StartSession = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "EndSession":
                    levelData.EndSession = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TotalSpentCoin":
                    levelData.TotalSpentCoin = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "BoostPowerUsed":
                    levelData.BoostPowerUsed = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "InGamePowerUsed":
                    levelData.InGamePowerUsed = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TotalRescueCount":
                    levelData.TotalRescueCount = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TotalMultiRescueCount":
                    levelData.TotalMultiRescueCount = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "MaxRescueCount":
                    levelData.MaxRescueCount = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TotalLevelRetry":
                    levelData.TotalLevelRetry = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "ObjectiveType":
                    levelData.ObjectiveType = value.S;
                    break;
                case "HammerPower":
                    levelData.HammerPower = value.S;
                    break;
                case "SwapPower":
                    levelData.SwapPower = value.S;
                    break;
                case "VerticleStripe":
                    levelData.VerticleStripe = value.S;
                    break;
                case "HorizontalStripe":
                    levelData.HorizontalStripe = value.S;
                    break;
                case "RainbowPower":
                    levelData.RainbowPower = value.S;
                    break;
                case "BombPower":
                    levelData.BombPower = value.S;
                    break;
                case "ShufflePower":
                    levelData.ShufflePower = value.S;
                    break;
                case "MovesPlusPower":
                    levelData.MovesPlusPower = value.S;
                    break;
                case "LifeRefillCoins":
                    levelData.LifeRefillCoins = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "LevelSequence":
                    levelData.LevelSequence = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TotalCoins":
                    levelData.TotalCoins = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "UserType":
                    levelData.UserType = value.S;
                    break;
                case "PurchaseCount":
                    levelData.PurchaseCount = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "ShopOpenCount":
                    levelData.ShopOpenCount = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "DifficultyBy":
                    levelData.DifficultyBy = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "PercentageScore":
                    // The eight Percentage attributes go through TryParseFloat instead of
                    // TryParseInt, so fractional values such as 62.5 keep their decimals.
                    levelData.PercentageScore = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageMoves":
                    levelData.PercentageMoves = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageTime":
                    levelData.PercentageTime = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageObjectives":
                    levelData.PercentageObjectives = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageRetries":
                    levelData.PercentageRetries = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageLevelType":
                    levelData.PercentageLevelType = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageAverage":
                    levelData.PercentageAverage = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "PercentageTotalLevelAvg":
                    levelData.PercentageTotalLevelAvg = ExtentionMenthods.TryParseFloat(value.N, 0);
                    break;
                case "FreeCoins":
                    levelData.FreeCoins = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "FreePowers":
                    levelData.FreePowers = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "FreeRescue":
                    levelData.FreeRescue = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TotalAdSeen":
                    levelData.TotalAdSeen = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TrophyEnabled":
                    levelData.TrophyEnabled = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;
                case "TrophyStatus":
                    levelData.TrophyStatus = ExtentionMenthods.TryParseInt(value.N, 0);
                    break;

            }
        }
        // Any FB_Id read from the item is replaced by the current MeId, and the friends merge
        // below matches on this replaced value.
        levelData.FB_Id = FacebookManager.Instance.MeId;


        // Deduplicates by LevelNo, keeping the first record seen: if level 12 arrives with score
        // 800 and again with 950, the list keeps the 800 record.
        int index = lstUserServerLevelsData.FindIndex(f => f.LevelNo == levelData.LevelNo);
        if (index == -1)
        {
            lstUserServerLevelsData.Add(levelData);
        }
        // The friends list is keyed by FB_Id and LevelNo together; an existing entry is only
        // raised, so with 1200 stored and 900 read it stays 1200, while 900 stored and 1200 read
        // becomes 1200. A missing entry is created with UserProfile.uniqueId.
        index = FacebookManager.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == levelData.FB_Id && f.LevelNo == levelData.LevelNo);
        if (index > -1)
        {
            if (FacebookManager.Instance.lstFriendsLevelData[index].LevelScore < levelData.LevelScore)
            {
                FacebookManager.Instance.lstFriendsLevelData[index].LevelScore = levelData.LevelScore;
            }
        }
        else
        {
            FacebookManager.Instance.lstFriendsLevelData.Add(new FriendsLevelData(levelData.FB_Id, levelData.LevelNo, levelData.LevelScore, UserProfile.uniqueId));
        }
    }

    /// <summary>
    /// This method is used to Insert User Level Data
    /// </summary>
    /// <param name="levelData">The new level data is parameter</param>
    public void InsertLevelData(LevelData levelData)
    {
        // Requires Constants.AWSSync and internet at the outer check; the inner check passes when
        // the user is logged in or internet is reported available.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (FacebookManager.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {
                // Local user types take the CheckForLocalUser coroutine and call InsertLevelData
                // again only when the type reported back is not Local.
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
                {
                    // Builds a separate record instead of saving levelData itself. Unique_Id,
                    // LevelSequence, TotalCoins, UserType and UpdatedDateTime come from current
                    // profile and server state, not from levelData; empty StartTime and CompTime
                    // become "0" and empty RemainingObjectives and LevelType become "NA";
                    // DifficultyBy is written as 0 whatever levelData holds. The time format
                    // quotes its colons so the culture's separator is not used, and HH gives
                    // 24-hour time, so 9:05:07 PM renders as 21:05:07.
                    LevelData newLevelData = new LevelData
                    {
                        Unique_Id = UserProfile.uniqueId,
                        LevelNo = levelData.LevelNo,
                        LevelScore = levelData.LevelScore,
                        LevelStar = levelData.LevelStar,
                        RemainingMoves = levelData.RemainingMoves,
                        StartTime = string.IsNullOrEmpty(levelData.StartTime) ? "0" : levelData.StartTime,
                        CompTime = string.IsNullOrEmpty(levelData.CompTime) ? "0" : levelData.CompTime,
                        RemainingObjectives = string.IsNullOrEmpty(levelData.RemainingObjectives) ? "NA" : levelData.RemainingObjectives,
                        LevelType = string.IsNullOrEmpty(levelData.LevelType) ? "NA" : levelData.LevelType,
                        StartSession = levelData.StartSession,
                        EndSession = levelData.EndSession,
                        TotalSpentCoin = levelData.TotalSpentCoin,
                        BoostPowerUsed = levelData.BoostPowerUsed,
                        InGamePowerUsed = levelData.InGamePowerUsed,
                        TotalRescueCount = levelData.TotalRescueCount,
                        TotalMultiRescueCount = levelData.TotalMultiRescueCount,
                        MaxRescueCount = levelData.MaxRescueCount,
                        TotalLevelRetry = levelData.TotalLevelRetry,
                        ObjectiveType = levelData.ObjectiveType,
                        HammerPower = levelData.HammerPower,
                        SwapPower = levelData.SwapPower,
                        VerticleStripe = levelData.VerticleStripe,
                        HorizontalStripe = levelData.HorizontalStripe,
                        RainbowPower = levelData.RainbowPower,
                        BombPower = levelData.BombPower,
                        ShufflePower = levelData.ShufflePower,
                        MovesPlusPower = levelData.MovesPlusPower,
                        LifeRefillCoins = levelData.LifeRefillCoins,
                        LevelSequence = UserProfile.GetLevelSequence(),
                        TotalCoins = UserProfile.CoinBalance,
                        UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                        UserType = UserProfile.instance.currentUserType.ToString(),
                        PurchaseCount = levelData.PurchaseCount,
                        ShopOpenCount = levelData.ShopOpenCount,

                        //Store Percentage
                        PercentageScore = levelData.PercentageScore,
                        PercentageMoves = levelData.PercentageMoves,
                        PercentageTime = levelData.PercentageTime,
                        PercentageObjectives = levelData.PercentageObjectives,
                        PercentageRetries = levelData.PercentageRetries,
                        PercentageLevelType = levelData.PercentageLevelType,
                        PercentageAverage = levelData.PercentageAverage,
                        PercentageTotalLevelAvg = levelData.PercentageTotalLevelAvg,

                        FreeCoins = levelData.FreeCoins,
                        FreePowers = levelData.FreePowers,
                        FreeRescue = levelData.FreeRescue,
                        TotalAdSeen = levelData.TotalAdSeen,
                        TrophyEnabled = levelData.TrophyEnabled,
                        TrophyStatus = levelData.TrophyStatus,
                        DifficultyBy = 0,
                    };

                    // Saves through the object-persistence context; a failure is only logged for
                    // non-Live users and is not retried.
                    Context.SaveAsync(newLevelData, (result) =>
                    {
                        if (result.Exception != null && IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("InsertLevelData", result.Exception.Message);
                    });
                }
                else
                {
                    StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) =>
                    {
                        if (type != IpAddressManager.GameUser.Local)
                        {
                            InsertLevelData(levelData);
                        }
                    }));
                }
            }
        }
    }

    /// <summary>
    /// This method is used to Update Existing Level Data
    /// </summary>
    /// <param name="updatedLevelData">The updated level data is parameter</param>
    public void UpdateUserLevelData(LevelData updatedLevelData)
    {
        // Checks run in the order AWSSync, user type, login or internet, then uniqueId; unlike
        // InsertLevelData there is no separate internet check at the top.
        if (Constants.AWSSync)
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                if (FacebookManager.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    // An empty uniqueId leaves no key to load with, so FetchUserCognitoId runs
                    // first and the update is retried only on RequestStatus.Success; any other
                    // status drops it.
                    if (!string.IsNullOrEmpty(UserProfile.uniqueId))
                    {
                        LevelData newLevelData = new LevelData();
                        // Loads the stored row by Unique_Id as hash key and LevelNo as range key,
                        // so each player holds one row per level number.
                        Context.LoadAsync<LevelData>(UserProfile.uniqueId, updatedLevelData.LevelNo, (result) =>
                        {
                            if (result.Exception == null)
                            {
                                newLevelData = result.Result;
                                // A null result means no stored row for this level;
                                // InsertLevelData then builds a full record and runs its own sync
                                // and connectivity checks again.
                                if (newLevelData == null)
                                {
                                    InsertLevelData(updatedLevelData);
                                }
                                else
                                {
                                    // Fields assigned below overwrite the loaded values;
                                    // Unique_Id, LevelNo and anything not assigned, such as FB_Id,
                                    // keep what the server already held.
                                    newLevelData.LevelScore = updatedLevelData.LevelScore;
                                    newLevelData.LevelStar = updatedLevelData.LevelStar;
                                    // Empty strings get the same defaults as in InsertLevelData,
                                    // "0" for times and "NA" for objectives and level type, so
                                    // both paths store the same placeholders.
                                    newLevelData.StartTime = string.IsNullOrEmpty(updatedLevelData.StartTime) ? "0" : updatedLevelData.StartTime;
                                    newLevelData.CompTime = string.IsNullOrEmpty(updatedLevelData.CompTime) ? "0" : updatedLevelData.CompTime;
                                    newLevelData.RemainingObjectives = string.IsNullOrEmpty(updatedLevelData.RemainingObjectives) ? "NA" : updatedLevelData.RemainingObjectives;
                                    newLevelData.LevelType = string.IsNullOrEmpty(updatedLevelData.LevelType) ? "NA" : updatedLevelData.LevelType;
                                    newLevelData.RemainingMoves = updatedLevelData.RemainingMoves;
                                    newLevelData.StartSession = updatedLevelData.StartSession;
                                    newLevelData.EndSession = updatedLevelData.EndSession;
                                    newLevelData.TotalSpentCoin = updatedLevelData.TotalSpentCoin;
                                    newLevelData.BoostPowerUsed = updatedLevelData.BoostPowerUsed;
                                    newLevelData.InGamePowerUsed = updatedLevelData.InGamePowerUsed;
                                    newLevelData.TotalRescueCount = updatedLevelData.TotalRescueCount;
                                    newLevelData.TotalMultiRescueCount = updatedLevelData.TotalMultiRescueCount;
                                    newLevelData.MaxRescueCount = updatedLevelData.MaxRescueCount;
                                    newLevelData.TotalLevelRetry = updatedLevelData.TotalLevelRetry;
                                    newLevelData.ObjectiveType = updatedLevelData.ObjectiveType;
                                    newLevelData.HammerPower = updatedLevelData.HammerPower;
                                    newLevelData.SwapPower = updatedLevelData.SwapPower;
                                    newLevelData.VerticleStripe = updatedLevelData.VerticleStripe;
                                    newLevelData.HorizontalStripe = updatedLevelData.HorizontalStripe;
                                    newLevelData.RainbowPower = updatedLevelData.RainbowPower;
                                    newLevelData.BombPower = updatedLevelData.BombPower;
                                    newLevelData.ShufflePower = updatedLevelData.ShufflePower;
                                    newLevelData.MovesPlusPower = updatedLevelData.MovesPlusPower;
                                    newLevelData.LifeRefillCoins = updatedLevelData.LifeRefillCoins;

                                    // TotalCoins is taken from the current coin balance, not from
                                    // updatedLevelData, matching the insert path.
                                    newLevelData.TotalCoins = UserProfile.CoinBalance;

                                    //Store Percentage
                                    newLevelData.PercentageScore = updatedLevelData.PercentageScore;
                                    newLevelData.PercentageMoves = updatedLevelData.PercentageMoves;
                                    newLevelData.PercentageTime = updatedLevelData.PercentageTime;
                                    newLevelData.PercentageObjectives = updatedLevelData.PercentageObjectives;
                                    newLevelData.PercentageRetries = updatedLevelData.PercentageRetries;
                                    newLevelData.PercentageLevelType = updatedLevelData.PercentageLevelType;
                                    newLevelData.PercentageAverage = updatedLevelData.PercentageAverage;
                                    newLevelData.PercentageTotalLevelAvg = updatedLevelData.PercentageTotalLevelAvg;
                                    newLevelData.FreeCoins = updatedLevelData.FreeCoins;
                                    newLevelData.FreePowers = updatedLevelData.FreePowers;
                                    newLevelData.FreeRescue = updatedLevelData.FreeRescue;
                                    newLevelData.TotalAdSeen = updatedLevelData.TotalAdSeen;

                                    newLevelData.TrophyEnabled = updatedLevelData.TrophyEnabled;
                                    newLevelData.TrophyStatus = updatedLevelData.TrophyStatus;
                                    newLevelData.PurchaseCount = updatedLevelData.PurchaseCount;
                                    newLevelData.ShopOpenCount = updatedLevelData.ShopOpenCount;
                                    // DifficultyBy is copied from updatedLevelData here, while
                                    // InsertLevelData always writes 0.
                                    newLevelData.DifficultyBy = updatedLevelData.DifficultyBy;

                                    // Same 24-hour, literal-colon format as in InsertLevelData.
                                    newLevelData.UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                    newLevelData.UserType = UserProfile.instance.currentUserType.ToString();
                                    newLevelData.LevelSequence = UserProfile.GetLevelSequence();

                                    // Writes the merged record back; a failure is only logged for
                                    // non-Live users.
                                    Context.SaveAsync(newLevelData, (res) =>
                                    {
                                        if (res.Exception != null && IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                            DebugLogs("UpdateUserLevelData SaveAsync", res.Exception.Message);
                                    });
                                }
                            }
                            else
                            {
                                // A failed load is logged only, and neither an insert nor a retry
                                // follows.
                                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    DebugLogs("UpdateUserLevelData LoadAsync", result.Exception.Message);
                            }
                        });
                    }
                    else
                    {
                        FetchUserCognitoId((obj) =>
                        {
                            if (obj == RequestStatus.Success)
                            {
                                UpdateUserLevelData(updatedLevelData);
                            }
                        });

                    }
                }
            }
            else
            {
                // Local user types start the CheckForLocalUser coroutine and retry the update only
                // when the reported type is not Local.
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Local)
                    {
                        UpdateUserLevelData(updatedLevelData);
                    }
                }));
            }
        }
    }
    #endregion

}
