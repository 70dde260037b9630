/*
 * Reads gift-event records from DynamoDB through the shared `_client` and sends counter increments
 * for gift events and tournaments. `GetEpisodeLevelEventDetailsHelper` scans the gift table page
 * by page for events active at the current server time. It passes every returned item to
 * `FillEpisodeLevelEventData`, which adds new Ids to `lstEpisodeLevelEvents`. After the last page,
 * a single listed event is handed to `LevelGiftEventController` if enough time remains. Each
 * Update method runs only with internet available and `Constants.AWSSync` set, sends one
 * asynchronous increment, and only logs failures. `GetRewardsList` turns "Type_Count" strings into
 * reward objects, and the nested enums are shared code values.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using DG.Tweening;
using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using System.Collections.Generic;
using System.Linq;



public partial class DataBaseManager : Singleton<DataBaseManager>
{
    
    #region Cognito Dynamo DB Implementation

    /// <summary>
    /// Pass null as the start key for the first page; the method then calls itself with each
    /// LastEvaluatedKey until the scan is exhausted, so the final check below runs once, on the
    /// last page's callback.
    /// </summary>
    public void GetEpisodeLevelEventDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        // StartDate and EndDate are compared as strings, which orders them by time only because
        // the "yyyy-MM-dd HH:mm:ss" layout sorts lexicographically; stored dates must use the same
        // layout for the filter to hold. DynamoDB filters after reading, so a page can come back
        // empty and still carry a LastEvaluatedKey.
        ScanRequest request = new ScanRequest
        {
            TableName = "fb_gift_tournament_details",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {
                    ":val", new AttributeValue { S = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") }
                }
            },
            FilterExpression = "StartDate <= :val AND EndDate > :val",
        };

        // On an exception nothing happens: no retry, no later pages, and no event assignment,
        // while records added from earlier pages stay in the list.
        _client.ScanAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var attributeList in result.Response.Items)
                {
                    FillEpisodeLevelEventData(attributeList);
                }

                // A non-empty LastEvaluatedKey means the scan stopped at a page limit, so the next
                // page is requested starting after that key.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetEpisodeLevelEventDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // The event is assigned only when exactly one distinct event is listed; zero
                    // or several give no assignment. This method does not clear the list, so
                    // records from earlier scans also count toward this total.
                    if (lstEpisodeLevelEvents.Count == 1)
                    {
                        // `Contains` is a substring test, so the app version is excluded if it
                        // appears anywhere in the comma or other separated exclude string; an
                        // empty or null string excludes nothing.
                        if (string.IsNullOrEmpty(this.giftExcludeVersion) || !this.giftExcludeVersion.Contains(UserProfile.instance.AppVersion))
                        {
                            DateTime endDateTime = IpAddressManager.Instance.GetCurrentServerTime();
                            // `TryParse` sets `endDateTime` to `DateTime.MinValue` on failure,
                            // overwriting the server-time default, so an unreadable EndDate yields
                            // a large negative duration and the event is skipped.
                            DateTime.TryParse(lstEpisodeLevelEvents[0].EndDate, out endDateTime);
                            // Remaining hours, e.g. an end 51 hours and 30 minutes after now gives
                            // 51.5.
                            double duration = (endDateTime - IpAddressManager.Instance.GetCurrentServerTime()).TotalHours;
                            // At least 2 hours must remain before the event is offered; for Local
                            // users the limit drops to 0, so any event not yet ended passes.
                            int time = 2;
                            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local)
                            {
                                time = 0;
                            }
                            if (duration >= time)
                            {
                                // The event Id is saved in PlayerPrefs before the controller is
                                // set up; rewards and completion time are assigned before
                                // `AssignLevelGiftEvent` receives the three cap limits, the Id and
                                // the remaining hours.
                                PlayerPrefs.SetString("GiftEventId", lstEpisodeLevelEvents[0].Id.ToString());
                                LevelGiftEventController.Instance.GiftEventRewards = lstEpisodeLevelEvents[0].Rewards;
                                LevelGiftEventController.Instance.GiftEventCompletionTime = lstEpisodeLevelEvents[0].EndDate;
                                LevelGiftEventController.Instance.AssignLevelGiftEvent(lstEpisodeLevelEvents[0].Level_CapLimit_1, lstEpisodeLevelEvents[0].Level_CapLimit_2, lstEpisodeLevelEvents[0].Level_CapLimit_3, lstEpisodeLevelEvents[0].Id, duration, false);
                            }
                        }
                    }
                }

            }
        }, null);
    }

    /// <summary>
    /// Builds one `EpisodeLevelEventDetails` from a scanned item by matching attribute names;
    /// unknown names are ignored and missing ones leave the field at its default.
    /// </summary>
    public void FillEpisodeLevelEventData(Dictionary<string, AttributeValue> attributeList)
    {
        EpisodeLevelEventDetails data = new EpisodeLevelEventDetails();
        foreach (var kvp in attributeList)
        {
            var attributeValue = kvp.Value; // prop value
            switch (kvp.Key)
            {
                case "Id":
                    // Numeric attributes arrive as strings in `N`; the parse helper is given 1
                    // here (48 for Duration) as its fallback argument.
                    data.Id = ExtentionMenthods.TryParseInt(attributeValue.N, 1);
                    break;
                case "Duration":
                    data.Duration = ExtentionMenthods.TryParseFloat(attributeValue.N, 48f);
                    break;
                case "StartDate":
                    data.StartDate = attributeValue.S;
                    break;
                case "EndDate":
                    data.EndDate = attributeValue.S;
                    break;
                case "Level_CapLimit_1":
                    data.Level_CapLimit_1 = attributeValue.S;
                    break;
                case "Level_CapLimit_2":
                    data.Level_CapLimit_2 = attributeValue.S;
                    break;
                case "Level_CapLimit_3":
                    data.Level_CapLimit_3 = attributeValue.S;
                    break;
                case "Rewards":
                    data.Rewards = attributeValue.S;
                    break;
                case "TotalUsers":
                    data.TotalUsers = ExtentionMenthods.TryParseInt(attributeValue.N, 1);
                    break;
                case "UserLimit":
                    data.UserLimit = ExtentionMenthods.TryParseInt(attributeValue.N, 1);
                    break;
                case "GoogleExcludeVersions":
                    data.GoogleExcludeVersions = attributeValue.S;
                    break;
                case "AmazonExcludeVersions":
                    data.AmazonExcludeVersions = attributeValue.S;
                    break;
                case "IosExcludeVersions":
                    data.IosExcludeVersions = attributeValue.S;
                    break;
                case "SamsungExcludeVersions":
                    data.SamsungExcludeVersions = attributeValue.S;
                    break;
                default:
                    break;
            }
        }

        // Items are deduplicated by Id, so a repeated Id keeps the first record and also leaves
        // `giftExcludeVersion` unchanged.
        int popUpIndex = lstEpisodeLevelEvents.FindIndex(f => f.Id == data.Id);
        if (popUpIndex == -1) // not present
        {
            // Only the Google exclude list is stored, whatever the platform, and the last newly
            // added event overwrites it.
            this.giftExcludeVersion = data.GoogleExcludeVersions;
            lstEpisodeLevelEvents.Add(data);
        }
    }
    
    /// <summary>
    /// Increments TotalUsers for the event. `SET #a = #a + :val` needs TotalUsers to already exist
    /// on the item; if it does not, DynamoDB rejects the update, and the error is only logged.
    /// </summary>
    public void UpdateGiftEventUserCount(int eventId)
    {
        // Ids of 0 or below are never sent.
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && eventId > 0)
        {
            var request = new UpdateItemRequest
            {
                TableName = "fb_gift_tournament_details",
                Key = new Dictionary<string, AttributeValue>
                {
                    {
                        "Id", new AttributeValue {N = eventId.ToString() }
                    }
                },
                UpdateExpression = "SET #a = #a + :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "TotalUsers"
                    }
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {
                        ":val", new AttributeValue { N = "1" }
                    }
                }
            };

            // The increment is not awaited; failures are logged for non-Live user types and are
            // not retried.
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateGiftEventUserCount", result.Exception.Message);
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// Adds 1 to one of three completion counters for the event. The string Id is parsed only to
    /// check that it is above 0, and the raw string is then sent as the key's number value.
    /// </summary>
    public void UpdateGiftEventCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && ExtentionMenthods.TryParseInt(eventId, 0) > 0)
        {
            var request = new UpdateItemRequest
            {
                TableName = "fb_gift_tournament_details",
                Key = new Dictionary<string, AttributeValue>
                {
                    {
                        "Id", new AttributeValue {N = eventId }
                    }
                },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {
                        ":val", new AttributeValue { N = "1" }
                    }
                }
            };

            // The counter is chosen from the saved "CompletedGifts" count: 3 gives
            // Gifts_3_Completed, 2 gives Gifts_2_Completed, and any other value (0, 1, 4 and so
            // on) gives Gifts_1_Completed. `ADD` creates the attribute at 1 if it is missing.
            if (PlayerPrefs.GetInt("CompletedGifts", 0) == 3)
            {
                request.ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "Gifts_3_Completed"
                    }
                };
            }
            else if (PlayerPrefs.GetInt("CompletedGifts", 0) == 2)
            {
                request.ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "Gifts_2_Completed"
                    }
                };
            }
            else
            {
                request.ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "Gifts_1_Completed"
                    }
                };
            }

            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateGiftEventCompleteUser", result.Exception.Message);
                    }
                }
                else
                {
                    // The count is reset only after a successful write, so after a failure it
                    // stays stored for a later call. The optional re-fetch through
                    // `GetEpisodeLevelEventDetails` also runs only on success.
                    PlayerPrefs.SetInt("CompletedGifts", 0);
                    if (doCheckForEvent)
                    {
                        GetEpisodeLevelEventDetails();
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// Counts gift button clicks on the event record with `ADD`, which starts the attribute from 0
    /// if absent; the Id check matches `UpdateGiftEventCompleteUser`.
    /// </summary>
    public void UpdateGiftButtonClick(string eventId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && ExtentionMenthods.TryParseInt(eventId, 0) > 0)
        {
            var request = new UpdateItemRequest
            {
                TableName = "fb_gift_tournament_details",
                Key = new Dictionary<string, AttributeValue>
                {
                    {
                        "Id", new AttributeValue {N = eventId }
                    }
                },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "GiftButtonClick"
                    }
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {
                        ":val", new AttributeValue { N = "1" }
                    }
                }
            };


            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateGiftButtonClick", result.Exception.Message);
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// Counts tournament button clicks on the player's slot, keyed by unique user id and current
    /// tournament Id. UpdateItem creates the item if no slot exists, so a click can create a row
    /// holding only the keys and ButtonClick.
    /// </summary>
    public void UpdateTournamentButtonClick()
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            var request = new UpdateItemRequest
            {
                TableName = "fb_tournament_slots",
                Key = new Dictionary<string, AttributeValue>
                {
                    {
                        "Unique_Id", new AttributeValue { S = UserProfile.uniqueId }
                    },
                    {
                        "Tournament_Id", new AttributeValue { S = TournamentController.Instance.TournamentId.ToString() }
                    }
                },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "ButtonClick"
                    }
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {
                        ":val", new AttributeValue { N = "1" }
                    }
                }
            };


            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateTournamentButtonClick", result.Exception.Message);
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// Same click counter as `UpdateTournamentButtonClick`, but on the star tournament slot table
    /// and with `StarTournamentController`'s current tournament Id.
    /// </summary>
    public void UpdateStarTournamentButtonClick()
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            var request = new UpdateItemRequest
            {
                TableName = "fb_star_tournamentslot",
                Key = new Dictionary<string, AttributeValue>
                {
                    {
                        "Unique_Id", new AttributeValue { S = UserProfile.uniqueId }
                    },
                    {
                        "Tournament_Id", new AttributeValue { S = StarTournamentController.Instance.TournamentId.ToString() }
                    }
                },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {
                        "#a", "ButtonClick"
                    }
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {
                        ":val", new AttributeValue { N = "1" }
                    }
                }
            };


            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateStarTournamentButtonClick", result.Exception.Message);
                    }
                }
            }, null);
        }
    }


    #endregion

    /// <summary>
    /// Parses entries shaped "Type_Count": an entry such as "X_5", where X is a `GameRewardType`
    /// member name, yields that type with count 5, and parts after the second are ignored. Null or
    /// empty entries, entries without an underscore, and names that are not members are skipped. A
    /// null array throws when iterated.
    /// </summary>
    public List<RewardDetails> GetRewardsList(string[] rewards)
    {
        List<RewardDetails> rwdList = new List<RewardDetails>();
        foreach (var component in rewards)
        {
            if (!string.IsNullOrEmpty(component))
            {
                string[] split = component.Split('_');
                if (split.Length >= 2)
                {
                    // `IsDefined` with a string checks member names exactly and case-sensitively,
                    // so numeric strings and differently cased names are skipped rather than
                    // passed to `Enum.Parse`.
                    if (Enum.IsDefined(typeof(GameRewardType), split[0]))
                    {
                        rwdList.Add(new RewardDetails((GameRewardType)Enum.Parse(typeof(GameRewardType), split[0]), ExtentionMenthods.TryParseInt(split[1], 1)));
                    }
                }
            }
        }

        return rwdList;
    }

    /// <summary>
    /// Explicit values keep each response's number fixed even if members are reordered, which
    /// matters wherever the number is stored or compared.
    /// </summary>
    public enum UserCustomLoginResponse
    {
        LoginSuccessfull = 0,
        SignupSuccessfull = 1,
        RequestSuccessfullyDone = 2,
        UserNotExists = 3,
        UserExists = 4,
        VerificationNotDone = 5,
        WrongPassword = 6,
        ConnectionError = 7
    }
    /// <summary>
    /// No explicit values are given, so each member's number is its position; inserting a member in
    /// the middle shifts the numbers of all later members.
    /// </summary>
    public enum FBConstants
    {
        Google_Update_Version,
        Amazon_Update_Version,
        Samsung_Update_Version,
        IOS_Update_Version,

        BigBanner_Name,
        SmallBanner_Name,
        Ads_Min_Last_Unlocked_Level,

        AvgRetry_LevelUpto_20,
        AvgRetry_LevelUpto_30,
        AvgRetry_LevelUpto_40,
        AvgRetry_LevelUpto_60,
        AvgRetry_LevelUpto_80,
        AvgRetry_LevelUpto_100,
        AvgRetry_LevelUpto_120,
        AvgRetry_LevelUpto_140,
        AvgRetry_LevelUpto_160,
        AvgRetry_LevelUpto_180,
        AvgRetry_AlternateLevel,

        Session_Duration,

        Star_1_Reward_Range,
        Star_2_Reward_Range,
        Star_3_Reward_Range,

        Check_Level_Difficulty,
        Level_20_to_25_Avg_Objective,
        Level_26_to_35_Avg_Objective,
        Level_36_to_50_Avg_Objective,

        LevelUpto_20_SPL_Video_Watch_Count,
        LevelUpto_40_SPL_Video_Watch_Count,
        LevelUpto_60_SPL_Video_Watch_Count,
        LevelUpto_80_SPL_Video_Watch_Count,
        LevelUpto_100_SPL_Video_Watch_Count,
        LevelUpto_120_SPL_Video_Watch_Count,
        LevelUpto_140_SPL_Video_Watch_Count,
        LevelUpto_160_SPL_Video_Watch_Count,
        LevelUpto_180_SPL_Video_Watch_Count,

        LimitedOfferCapLimit,

        AvgRetry_LevelUpto_20_Amazon,
        AvgRetry_LevelUpto_30_Amazon,
        AvgRetry_LevelUpto_40_Amazon,
        AvgRetry_LevelUpto_60_Amazon,
        AvgRetry_LevelUpto_80_Amazon,
        AvgRetry_LevelUpto_100_Amazon,
        AvgRetry_LevelUpto_120_Amazon,
        AvgRetry_LevelUpto_140_Amazon,
        AvgRetry_LevelUpto_160_Amazon,
        AvgRetry_LevelUpto_180_Amazon,

        AvgRetry_LevelUpto_20_Samsung,
        AvgRetry_LevelUpto_30_Samsung,
        AvgRetry_LevelUpto_40_Samsung,
        AvgRetry_LevelUpto_60_Samsung,
        AvgRetry_LevelUpto_80_Samsung,
        AvgRetry_LevelUpto_100_Samsung,
        AvgRetry_LevelUpto_120_Samsung,
        AvgRetry_LevelUpto_140_Samsung,
        AvgRetry_LevelUpto_160_Samsung,
        AvgRetry_LevelUpto_180_Samsung,

        SpotAdQueryTime,

        EnableThemeSale,
        PastryPopGoogle,
        PastryPopAmazon,
        PastryPopSamsung,
        PastryPopIOS,
    }

    /// <summary>
    /// Numbering starts at 1, so `default(AdResponse)` is 0, which matches no named member.
    /// </summary>
    public enum AdResponse
    {
        Completed = 1,
        Failed = 2,
        None = 3
    }

    /// <summary>
    /// As with `AdResponse`, the default value 0 matches no member.
    /// </summary>
    public enum RequestStatus
    {
        Success = 1,
        Exception = 2
    }

    /// <summary>
    /// Explicit values 0 to 5, so an uninitialized field reads as Sending.
    /// </summary>
    public enum RequestStages
    {
        Sending = 0,
        Updating = 1,
        Cancelled = 2,
        Successful = 3,
        Exception = 4,
        NotDefined = 5,
    }

    /// <summary>
    /// Values 1 to 4; the default value 0 matches no condition.
    /// </summary>
    public enum LevelLoadCondition
    {
        Paying_Level_LQ_50 = 1,
        Level_23 = 2,
        Non_Paying_Level_GT_50 = 3,
        Non_Paying_Level_Retry_GQ_70 = 4
    }

    /// <summary>
    /// None is 0, so it is also the default of an uninitialized field.
    /// </summary>
    public enum PurchaseType
    {
        None = 0,
        Bundle = 1,
        Coins = 2
    }

    /// <summary>
    /// Values 1 to 4 with no member for 0, so an unset field matches no source.
    /// </summary>
    public enum OfferPurchasedFrom
    {
        OfferPopup = 1,
        LevelFailBanner = 2,
        ShopScreen = 3,
        ShopScreenCoins = 4
    }

    /// <summary>
    /// Values 1 to 6; 0 is not a defined condition.
    /// </summary>
    public enum ThemeSaleConditions
    {
        Non_Paying = 1,
        Paying_4_99 = 2,
        Paying_9_99 = 3,
        Paying_19_99 = 4,
        Paying_49_99 = 5,
        Paying_79_99 = 6,
    }

}
