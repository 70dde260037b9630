/*
 * Pushes locally held player progress to DynamoDB. Per-level records go out as batched writes of
 * at most 25 items, and single rows hold the last-level summary, average statistics and purchases.
 * Every method first checks the game-user type held by IpAddressManager; while it is None, a
 * CheckForLocalUser coroutine is started and the method calls itself again once the type resolves
 * to something else. Methods that need UserProfile.uniqueId fetch a Cognito id first and retry
 * only on success. The update methods load the stored row by unique id, fall back to the matching
 * insert when none exists, and otherwise overwrite fields and save. Most failures are logged only
 * for non-Live users.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using Amazon.Runtime;
using System.Globalization;

    public partial class DataBaseManager : Singleton<DataBaseManager> {

        #region Upload Local Level Details To PowerPang file or Cloud

        /// <summary>
        /// Sends one BatchWriteItem covering lstserverLevelNo from loopStart up to loopEnd, then
        /// calls itself from loopEnd when that batch succeeds. The whole list is therefore uploaded
        /// one batch at a time, and no two batches are in flight together. Example: 60 level
        /// numbers starting at 0 give batches 0–24, 25–49 and 50–59; after the third batch, loopEnd
        /// equals Count, so the chain stops. A failed batch ends the chain, and the later level
        /// numbers are not sent.
        /// </summary>
        private void UploadUserLevelDataHelper(List<int> lstserverLevelNo, List<LevelData> lstLocalData, int loopStart) {
            // A None user type means the user kind is not yet known, so nothing is written; the
            // else branch waits for it and resumes at the same loopStart.
            if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
                List<WriteRequest> writeRequestLst = new List<WriteRequest>();
                int loopEnd = 0;
                // 25 is the most put requests DynamoDB accepts in one BatchWriteItem. The end is
                // clamped to Count so the last batch can be short: loopStart 50 with 60 numbers
                // gives loopEnd 60, not 75.
                loopEnd = loopStart + 25;
                if(loopEnd > lstserverLevelNo.Count) {
                    loopEnd = lstserverLevelNo.Count;
                }
                // Level numbers with no matching local LevelData are skipped, so a batch may hold
                // fewer than 25 writes.
                for(int i = loopStart; i < loopEnd; i++) {
                    // The index only tests whether a match exists. When several local entries
                    // share a level number, the FirstOrDefault on the next line uploads just the
                    // first of them.
                    int index = lstLocalData.FindIndex(f => f.LevelNo == lstserverLevelNo[i]);
                    if(index > -1) {
                        LevelData leveldata = lstLocalData.FindAll(f => f.LevelNo == lstserverLevelNo[i]).FirstOrDefault();

                        // Keys are the table's attribute names. N values are numbers sent as text,
                        // and S values are plain strings. Every level item is written with this
                        // same full set of attributes.
                        Dictionary<string, AttributeValue> levelAttributes = new Dictionary<string, AttributeValue>();
                        levelAttributes.Add("Unique_Id", new AttributeValue {
                            S = leveldata.Unique_Id.ToString()
                        });
                        levelAttributes.Add("FB_Id", new AttributeValue {
                            S = leveldata.FB_Id.ToString()
                        });
                        levelAttributes.Add("LevelNo", new AttributeValue {
                            N = leveldata.LevelNo.ToString()
                        });
                        // When the value renders as an empty string it is stored as "0", so the
                        // attribute always carries text. The same fallback is used for LevelType,
                        // StartTime and ObjectiveType.
                        levelAttributes.Add("CompTime", new AttributeValue {
                            S = string.IsNullOrEmpty(leveldata.CompTime.ToString()) ? "0" : leveldata.CompTime.ToString()
                        });
                        levelAttributes.Add("LevelScore", new AttributeValue {
                            N = leveldata.LevelScore.ToString()
                        });
                        levelAttributes.Add("LevelStar", new AttributeValue {
                            N = leveldata.LevelStar.ToString()
                        });
                        levelAttributes.Add("LevelType", new AttributeValue {
                            S = string.IsNullOrEmpty(leveldata.LevelType.ToString()) ? "0" : leveldata.LevelType.ToString()
                        });
                        levelAttributes.Add("RemainingMoves", new AttributeValue {
                            N = leveldata.RemainingMoves.ToString()
                        });
                        levelAttributes.Add("StartTime", new AttributeValue {
                            S = string.IsNullOrEmpty(leveldata.StartTime.ToString()) ? "0" : leveldata.StartTime.ToString()
                        });
                        // Unlike the other text fields, an empty RemainingObjectives is stored as
                        // "NA" rather than "0".
                        levelAttributes.Add("RemainingObjectives", new AttributeValue {
                            S = string.IsNullOrEmpty(leveldata.RemainingObjectives) ? "NA" : leveldata.RemainingObjectives
                        });
                        levelAttributes.Add("StartSession", new AttributeValue {
                            N = leveldata.StartSession.ToString()
                        });
                        levelAttributes.Add("EndSession", new AttributeValue {
                            N = leveldata.EndSession.ToString()
                        });
                        levelAttributes.Add("TotalSpentCoin", new AttributeValue {
                            N = leveldata.TotalSpentCoin.ToString()
                        });
                        levelAttributes.Add("BoostPowerUsed", new AttributeValue {
                            N = leveldata.BoostPowerUsed.ToString()
                        });
                        levelAttributes.Add("InGamePowerUsed", new AttributeValue {
                            N = leveldata.InGamePowerUsed.ToString()
                        });
                        levelAttributes.Add("TotalRescueCount", new AttributeValue {
                            N = leveldata.TotalRescueCount.ToString()
                        });
                        levelAttributes.Add("TotalMultiRescueCount", new AttributeValue {
                            N = leveldata.TotalMultiRescueCount.ToString()
                        });
                        levelAttributes.Add("MaxRescueCount", new AttributeValue {
                            N = leveldata.MaxRescueCount.ToString()
                        });
                        levelAttributes.Add("TotalLevelRetry", new AttributeValue {
                            N = leveldata.TotalLevelRetry.ToString()
                        });
                        levelAttributes.Add("ObjectiveType", new AttributeValue {
                            S = string.IsNullOrEmpty(leveldata.ObjectiveType.ToString()) ? "0" : leveldata.ObjectiveType.ToString()
                        });
                        // The power fields are passed through as they are, with none of the
                        // empty-string fallbacks used above.
                        levelAttributes.Add("HammerPower", new AttributeValue {
                            S = leveldata.HammerPower
                        });
                        levelAttributes.Add("SwapPower", new AttributeValue {
                            S = leveldata.SwapPower
                        });
                        levelAttributes.Add("VerticleStripe", new AttributeValue {
                            S = leveldata.VerticleStripe
                        });
                        levelAttributes.Add("HorizontalStripe", new AttributeValue {
                            S = leveldata.HorizontalStripe
                        });
                        levelAttributes.Add("RainbowPower", new AttributeValue {
                            S = leveldata.RainbowPower
                        });
                        levelAttributes.Add("BombPower", new AttributeValue {
                            S = leveldata.BombPower
                        });
                        levelAttributes.Add("ShufflePower", new AttributeValue {
                            S = leveldata.ShufflePower
                        });
                        levelAttributes.Add("MovesPlusPower", new AttributeValue {
                            S = leveldata.MovesPlusPower
                        });
                        levelAttributes.Add("LifeRefillCoins", new AttributeValue {
                            N = leveldata.LifeRefillCoins.ToString()
                        });
                        levelAttributes.Add("LevelSequence", new AttributeValue {
                            N = leveldata.LevelSequence.ToString()
                        });
                        levelAttributes.Add("TotalCoins", new AttributeValue {
                            N = leveldata.TotalCoins.ToString()
                        });
                        levelAttributes.Add("PurchaseCount", new AttributeValue {
                            N = leveldata.PurchaseCount.ToString()
                        });
                        levelAttributes.Add("ShopOpenCount", new AttributeValue {
                            N = leveldata.ShopOpenCount.ToString()
                        });
                        levelAttributes.Add("DifficultyBy", new AttributeValue {
                            N = leveldata.DifficultyBy.ToString()
                        });
                        // The percentage values are formatted with InvariantCulture so the decimal
                        // separator is always a period. On a device using a comma-decimal locale,
                        // 12.5 would otherwise become "12,5", which is not a valid DynamoDB
                        // number. The same holds for the other Percentage fields.
                        levelAttributes.Add("PercentageScore", new AttributeValue {
                            N = leveldata.PercentageScore.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageMoves", new AttributeValue {
                            N = leveldata.PercentageMoves.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageTime", new AttributeValue {
                            N = leveldata.PercentageTime.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageObjectives", new AttributeValue {
                            N = leveldata.PercentageObjectives.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageRetries", new AttributeValue {
                            N = leveldata.PercentageRetries.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageLevelType", new AttributeValue {
                            N = leveldata.PercentageLevelType.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageAverage", new AttributeValue {
                            N = leveldata.PercentageAverage.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("PercentageTotalLevelAvg", new AttributeValue {
                            N = leveldata.PercentageTotalLevelAvg.ToString(CultureInfo.InvariantCulture)
                        });
                        levelAttributes.Add("FreeCoins", new AttributeValue {
                            N = leveldata.FreeCoins.ToString()
                        });
                        levelAttributes.Add("FreePowers", new AttributeValue {
                            N = leveldata.FreePowers.ToString()
                        });
                        levelAttributes.Add("FreeRescue", new AttributeValue {
                            N = leveldata.FreeRescue.ToString()
                        });
                        levelAttributes.Add("TotalAdSeen", new AttributeValue {
                            N = leveldata.TotalAdSeen.ToString()
                        });

                        levelAttributes.Add("TrophyEnabled", new AttributeValue {
                            N = leveldata.TrophyEnabled.ToString()
                        });
                        levelAttributes.Add("TrophyStatus", new AttributeValue {
                            N = leveldata.TrophyStatus.ToString()
                        });

                        // The timestamp comes from IpAddressManager's server time, not from the
                        // level record. The quoted ':' characters are literals, so the culture's
                        // own time separator is never used.
                        levelAttributes.Add("UpdatedDateTime", new AttributeValue {
                            S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                        });

                        levelAttributes.Add("UserType", new AttributeValue {
                            S = leveldata.UserType
                        });

                        // A put replaces any item with the same key as a whole, so re-uploading a
                        // level overwrites every attribute of it.
                        PutRequest putRequest = new PutRequest {
                            Item = levelAttributes,
                        };

                        WriteRequest writeRequest = new WriteRequest {
                            PutRequest = putRequest
                        };

                        writeRequestLst.Add(writeRequest);
                    }
                }

                // All writes in a batch go to the single table named by UserLevelTableName.
                Dictionary<string, List<WriteRequest>> RequestItems = new Dictionary<string, List<WriteRequest>>();
                RequestItems.Add(UserLevelTableName, writeRequestLst);

                BatchWriteItemRequest request = new BatchWriteItemRequest {
                    RequestItems = RequestItems
                };

                // The callback runs after the service answers. Only a call without an exception
                // continues the chain with the next slice of level numbers.
                _client.BatchWriteItemAsync(RequestItems, delegate (AmazonServiceResult<BatchWriteItemRequest, BatchWriteItemResponse> result) {
                    if(result.Exception == null) {
                        // loopEnd equal to Count means this was the last slice, so there is
                        // nothing further to send.
                        if(loopEnd < lstserverLevelNo.Count) {
                            UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopEnd);
                        }
                    }
                    else {
                        // Errors are logged only for non-Live users; Live users fail silently, and
                        // the remaining batches are dropped.
                        if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                            DebugLogs("UploadUserLevelDataHelper", result.Exception.Message);
                        }
                    }
                }, null);
            }
            else {
                // The coroutine resolves the user type and hands it to the delegate. Only a type
                // other than None restarts the upload with the same arguments; a None result
                // leaves the upload undone.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate (IpAddressManager.GameUser type) {
                    if(type != IpAddressManager.GameUser.None)
                        UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopStart);
                }));
            }
        }

        #endregion Upload Local Level Details To PowerPang file or Cloud

        #region Upload User Last Level Details To Cloud

        /// <summary>
        /// Writes a fresh last-level summary row for the current user. Several counters and dates
        /// start as 0 or "0", and UpdateLastLevelDetails overwrites them on a row that already
        /// exists. Nothing is written unless AWSSync is on and the internet is reachable.
        /// </summary>
        public void InsertLastLevelDetails() {
            if(Constants.AWSSync == true) {
                if(UserProfile.instance.isInternetAvailable() == true) {
                    if(Singleton<FacebookManager>.Instance.isUserLoggedIn() == true || UserProfile.instance.isInternetAvailable()) {
                        // A known user type is required before saving; otherwise the same call is
                        // repeated once CheckForLocalUser reports a type other than None.
                        if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
                            // TotalSpentAmount is read from the TotalSpentAmount element's value
                            // attribute in the XML user data, parsed via TryParseInt with 0 passed
                            // as the fallback.
                            UserLastLevelDetails lastleveldetails = new UserLastLevelDetails {
                                UniqueId = UserProfile.uniqueId,
                                LastLevelRetry = 0,
                                LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                                LastPurchaseOnLevel = 0,
                                TotalInApp = 0,
                                CurrentCoins = UserProfile.CoinBalance,
                                LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                                FirstPlayingDate = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss"),
                                LastLevelStartDate = "0",
                                LastPurchaseDate = "0",
                                PlayingDay = 0,
                                MaxRetryForAnyLevel = 0,
                                TotalSpentAmount = UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value.TryParseInt(0),
                                UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                            };
                            // The DataModel context maps the object to its table and saves it as a
                            // whole item. A successful save needs no follow-up, so only errors are
                            // handled.
                            Context.SaveAsync(lastleveldetails, delegate (AmazonDynamoDBResult result) {
                                if(result.Exception == null) {
                                    //Do Nothing
                                }
                                else {
                                    if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                                        DebugLogs("Insert UserLastLevelDetails", result.Exception.Message);
                                    }
                                }
                            }, null);
                        }
                        else {
                            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate (IpAddressManager.GameUser type) {
                                if(type != IpAddressManager.GameUser.None) {
                                    InsertLastLevelDetails();
                                }
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read-modify-write of the last-level summary. The level data for the last unlocked level
        /// and the latest purchase are captured first. The stored row is then loaded by unique id:
        /// when no row exists, InsertLastLevelDetails creates one; otherwise its fields are
        /// refreshed and it is saved back.
        /// </summary>
        public void UpdateLastLevelDetails() {
            if(Constants.AWSSync == true) {
                if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
                    if(Singleton<FacebookManager>.Instance.isUserLoggedIn() == true || UserProfile.instance.isInternetAvailable()) {
                        // Null is handled below: a missing record leaves LastLevelRetry at 0 and
                        // LastLevelStartDate at "0".
                        LevelData leveldata = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty);
                        UserPurchaseDetails purchaseData = null;
                        // The last entry in PurchaseDetails is taken as the most recent purchase.
                        // With an empty list, purchaseData stays null, giving LastPurchaseOnLevel
                        // 0 and LastPurchaseDate "NA".
                        if(UserProfile.PurchaseDetails.Count > 0) {
                            purchaseData = UserProfile.PurchaseDetails[UserProfile.PurchaseDetails.Count - 1];
                        }

                        // The load needs a unique id as its key. Without one, a Cognito id is
                        // fetched and the whole update is retried; any status other than Success
                        // drops the update.
                        if(!string.IsNullOrEmpty(UserProfile.uniqueId)) {
                            // This instance is only a placeholder; the loaded result replaces it
                            // inside the callback.
                            UserLastLevelDetails Newlastleveldetails = new UserLastLevelDetails();
                            Context.LoadAsync(UserProfile.uniqueId, delegate (AmazonDynamoDBResult<UserLastLevelDetails> result) {
                                if(result.Exception == null) {
                                    Newlastleveldetails = result.Result;
                                    // A null result with no exception means no row is stored for
                                    // this id yet, so the insert path creates one instead of
                                    // updating.
                                    if(Newlastleveldetails == null) {
                                        InsertLastLevelDetails();
                                    }
                                    else {
                                        Newlastleveldetails.LastLevelRetry = leveldata == null ? 0 : leveldata.TotalLevelRetry;
                                        Newlastleveldetails.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                                        // Both purchase-derived fields come from the single latest
                                        // entry captured before the load, not from the stored row.
                                        Newlastleveldetails.LastPurchaseOnLevel = purchaseData == null ? 0 : purchaseData.LastUnlockedLevel;
                                        Newlastleveldetails.TotalInApp = UserProfile.GetTotalInAppCount();
                                        Newlastleveldetails.CurrentCoins = UserProfile.CoinBalance;
                                        Newlastleveldetails.LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                        Newlastleveldetails.FirstPlayingDate = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss");
                                        Newlastleveldetails.LastLevelStartDate = leveldata == null ? "0" : leveldata.StartTime;
                                        // Here a missing purchase is stored as "NA", while
                                        // InsertLastLevelDetails writes "0" for the same
                                        // attribute.
                                        Newlastleveldetails.LastPurchaseDate = purchaseData == null ? "NA" : purchaseData.PurchaseDate;
                                        Newlastleveldetails.PlayingDay = UserProfile.instance.GetPlayingDay();
                                        // Takes the highest TotalLevelRetry across all local level
                                        // records, not just the last unlocked level.
                                        Newlastleveldetails.MaxRetryForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry);
                                        Newlastleveldetails.TotalSpentAmount = UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value.TryParseInt(0);
                                        Newlastleveldetails.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                        Newlastleveldetails.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                        // Saves the loaded object back with the refreshed fields;
                                        // attributes not assigned above keep their stored values.
                                        Context.SaveAsync(Newlastleveldetails, delegate (AmazonDynamoDBResult res) {
                                            if(res.Exception == null) {
                                                //Do Nothing
                                            }
                                            else {
                                                if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                                                    DebugLogs("UpdateLastLevelDetails SaveAsync", res.Exception.Message);
                                                }
                                            }
                                        }, null);
                                    }
                                }
                                else {
                                    // A failed load is only logged for non-Live users and is not
                                    // retried.
                                    if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                                        DebugLogs("UpdateLastLevelDetails LoadAsync", result.Exception.Message);
                                    }
                                }
                            }, null);
                        }
                        else {
                            FetchUserCognitoId(delegate (RequestStatus obj) {
                                if(obj == RequestStatus.Success) {
                                    UpdateLastLevelDetails();
                                }
                            });
                        }
                    }
                }
                else {
                    // This branch runs when the user type is still None; the update restarts once
                    // CheckForLocalUser reports a known type.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate (IpAddressManager.GameUser obj) {
                        if(obj != IpAddressManager.GameUser.None) {
                            UpdateLastLevelDetails();
                        }
                    }));
                }
            }
        }

        #endregion Upload User Last Level Details To Cloud

        #region Upload and Update User Avg Data To Cloud

        /// <summary>
        /// We could use UpdateUserAverageData too insert the record if not present.
        /// </summary>
        /// <param name="data"></param>
        public void InsertUserAverageData(UserAverageData data) {
            // Unlike UpdateUserAverageData, this method does not check Constants.AWSSync; its
            // guards are login or internet, then a known user type.
            if(Singleton<FacebookManager>.Instance.isUserLoggedIn() == true || UserProfile.instance.isInternetAvailable()) {
                if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
                    // Every average field is copied from data, but UniqueId is always taken from
                    // UserProfile.uniqueId, so the row is keyed by the current user whatever id
                    // data holds.
                    UserAverageData Avguserdata = new UserAverageData {
                        UniqueId = UserProfile.uniqueId,

                        AvgSpendingCoins = data.AvgSpendingCoins,
                        AvgDailyCompletedLevels = data.AvgDailyCompletedLevels,
                        AvgDailySessions = data.AvgDailySessions,
                        AvgTotalTimeSpent = data.AvgTotalTimeSpent,
                        AvgTotalRetries = data.AvgTotalRetries,
                        AvgDailyPurchase = data.AvgDailyPurchase,
                        AvgDiffNoOfLevelsBW2Purchase = data.AvgDiffNoOfLevelsBW2Purchase,
                        AvgRetryInHardLevels = data.AvgRetryInHardLevels,
                        AvgRetryInMediumPlusLevels = data.AvgRetryInMediumPlusLevels,
                        UserType = data.UserType,

                        ActiveDaysAvgSpendingCoins = data.ActiveDaysAvgSpendingCoins,
                        ActiveDaysAvgDailyCompletedLevels = data.ActiveDaysAvgDailyCompletedLevels,
                        ActiveDaysAvgDailySessions = data.ActiveDaysAvgDailySessions,
                        ActiveDaysAvgTotalTimeSpent = data.ActiveDaysAvgTotalTimeSpent,
                        ActiveDaysAvgTotalRetries = data.ActiveDaysAvgTotalRetries,
                        ActiveDaysAvgDailyPurchase = data.ActiveDaysAvgDailyPurchase,
                        ActiveDaysAvgDiffNoOfLevelsBW2Purchase = data.ActiveDaysAvgDiffNoOfLevelsBW2Purchase,
                        ActiveDaysAvgRetryInHardLevels = data.ActiveDaysAvgRetryInHardLevels,
                        ActiveDaysAvgRetryInMediumPlusLevels = data.ActiveDaysAvgRetryInMediumPlusLevels,

                        UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                        UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    };
                    // Saves the whole item; a row already stored under the same key is replaced.
                    Context.SaveAsync(Avguserdata, delegate (AmazonDynamoDBResult result) {
                        if(result.Exception == null) {
                            //Do Nothing
                        }
                        else {
                            if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                                DebugLogs("Insert UserAverageData", result.Exception.Message);
                            }
                        }
                    }, null);
                }
                else {
                    // Defers until the user type is known, then retries with the same data.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate (IpAddressManager.GameUser type) {
                        if(type != IpAddressManager.GameUser.None) {
                            InsertUserAverageData(data);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Same read-modify-write pattern as UpdateLastLevelDetails. The row is loaded by unique
        /// id; a missing row is passed to InsertUserAverageData, and an existing one has every
        /// average field copied from data before it is saved.
        /// </summary>
        public void UpdateUserAverageData(UserAverageData data) {
            if(Constants.AWSSync == true) {
                if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
                    if(Singleton<FacebookManager>.Instance.isUserLoggedIn() == true || UserProfile.instance.isInternetAvailable()) {
                        // The unique id is the load key. Without it, a Cognito id is fetched and
                        // the update retried only on Success.
                        if(!string.IsNullOrEmpty(UserProfile.uniqueId)) {
                            // This instance is only a placeholder; the loaded result replaces it
                            // inside the callback.
                            var Newuserdata = new UserAverageData();
                            Context.LoadAsync(UserProfile.uniqueId, delegate (AmazonDynamoDBResult<UserAverageData> result) {
                                if(result.Exception == null) {
                                    Newuserdata = result.Result;
                                    // No stored row for this id, so the insert path builds one
                                    // from data.
                                    if(Newuserdata == null) {
                                        InsertUserAverageData(data);
                                    }
                                    else {
                                        // UniqueId is not copied, so the loaded row keeps its key;
                                        // only the listed fields and the update dates change.
                                        Newuserdata.AvgSpendingCoins = data.AvgSpendingCoins;
                                        Newuserdata.AvgDailyCompletedLevels = data.AvgDailyCompletedLevels;
                                        Newuserdata.AvgDailySessions = data.AvgDailySessions;
                                        Newuserdata.AvgTotalTimeSpent = data.AvgTotalTimeSpent;
                                        Newuserdata.AvgTotalRetries = data.AvgTotalRetries;
                                        Newuserdata.AvgDailyPurchase = data.AvgDailyPurchase;
                                        Newuserdata.AvgDiffNoOfLevelsBW2Purchase = data.AvgDiffNoOfLevelsBW2Purchase;
                                        Newuserdata.AvgRetryInHardLevels = data.AvgRetryInHardLevels;
                                        Newuserdata.AvgRetryInMediumPlusLevels = data.AvgRetryInMediumPlusLevels;
                                        Newuserdata.UserType = data.UserType;


                                        Newuserdata.ActiveDaysAvgSpendingCoins = data.ActiveDaysAvgSpendingCoins;
                                        Newuserdata.ActiveDaysAvgDailyCompletedLevels = data.ActiveDaysAvgDailyCompletedLevels;
                                        Newuserdata.ActiveDaysAvgDailySessions = data.ActiveDaysAvgDailySessions;
                                        Newuserdata.ActiveDaysAvgTotalTimeSpent = data.ActiveDaysAvgTotalTimeSpent;
                                        Newuserdata.ActiveDaysAvgTotalRetries = data.ActiveDaysAvgTotalRetries;
                                        Newuserdata.ActiveDaysAvgDailyPurchase = data.ActiveDaysAvgDailyPurchase;
                                        Newuserdata.ActiveDaysAvgDiffNoOfLevelsBW2Purchase = data.ActiveDaysAvgDiffNoOfLevelsBW2Purchase;
                                        Newuserdata.ActiveDaysAvgRetryInHardLevels = data.ActiveDaysAvgRetryInHardLevels;
                                        Newuserdata.ActiveDaysAvgRetryInMediumPlusLevels = data.ActiveDaysAvgRetryInMediumPlusLevels;

                                        // Both update stamps use IpAddressManager's server time:
                                        // one as a date, one with seconds.
                                        Newuserdata.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                        Newuserdata.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                        Context.SaveAsync(Newuserdata, delegate (AmazonDynamoDBResult res) {
                                            if(res.Exception == null) {
                                                //Do Nothing
                                            }
                                            else {
                                                if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                                                    DebugLogs("UserAverageData SaveAsync", res.Exception.Message);
                                                }
                                            }
                                        }, null);
                                    }
                                }
                                else {
                                    // A failed load is only logged for non-Live users, and the new
                                    // averages are not saved.
                                    if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                                        DebugLogs("UserAverageData LoadAsync", result.Exception.Message);
                                    }
                                }
                            }, null);
                        }
                        else {
                            // The retry passes the same data through once the Cognito id is
                            // available.
                            FetchUserCognitoId(delegate (RequestStatus obj) {
                                if(obj == RequestStatus.Success) {
                                    UpdateUserAverageData(data);
                                }
                            });
                        }
                    }
                }
                else {
                    // The user type was None; the update is retried once CheckForLocalUser reports
                    // a known type.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate (IpAddressManager.GameUser obj) {
                        if(obj != IpAddressManager.GameUser.None) {
                            UpdateUserAverageData(data);
                        }
                    }));
                }
            }
        }

        #endregion Upload and Update User Avg Data To Cloud

        #region Upload User Purchase Data

        /// <summary>
        /// Records the purchase just made, using the product id saved under "ProductId" in
        /// PlayerPrefs and the order id, currency and token currently held by InAppDataManager. The
        /// callback gets Success or Exception from the save, and Exception at once when there is no
        /// internet. When the user type resolves to None or the Cognito fetch does not succeed, the
        /// callback is never called.
        /// </summary>
        public void InsertUserPurchaseData(bool updateProcessComplete = false, Action<RequestStatus> callback = null) {
            if(UserProfile.instance.isInternetAvailable()) {
                if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
                    if(!string.IsNullOrEmpty(UserProfile.uniqueId)) {
                        // An absent key yields an empty product id, which is then used as the SKU
                        // lookup key.
                        string productId = UnityEngine.PlayerPrefs.GetString("ProductId", string.Empty);
                        SkuData temp_skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(productId);

                        // PurchasedCoins is parsed from the SKU's reward text with 0 passed as the
                        // fallback, and an empty price is stored as "0". ProcessComplete starts at
                        // 0 and is raised below only on request.
                        UserPurchaseDetails userpurchasedetails = new UserPurchaseDetails {
                            CurrancyCode = Singleton<InAppDataManager>.Instance.CurrancyCode,
                            Order_Id = Singleton<InAppDataManager>.Instance.OrderReceiptId,
                            Unique_Id = UserProfile.uniqueId,
                            PurchasedCoins = temp_skuData.rewardtext.TryParseInt(0),
                            InAppType = temp_skuData.inappdescription,
                            Plateform = UserProfile.instance.PlatForm,
                            PlayingDay = UserProfile.instance.GetPlayingDay(),
                            ProcessComplete = 0,
                            ProcessType = "0",
                            PurchaseDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                            SessionCount = Singleton<SessionManager>.Instance.SessionCount,
                            ShopOpenCount = UserProfile.GetShopOpenCount(),
                            Verified = 1,
                            price = string.IsNullOrEmpty(temp_skuData.price.ToString()) ? "0" : temp_skuData.price.ToString(),
                            LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                            Baseprice = temp_skuData.baseprice,
                            UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                            UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                            PurchaseToken = Singleton<InAppDataManager>.Instance.PurchaseToken,
                            sku = temp_skuData.sku,
                        };
                        // Callers pass true to record the purchase as already fully processed.
                        if(updateProcessComplete == true) {
                            userpurchasedetails.ProcessComplete = 1;
                        }

                        // User Login Info
                        userpurchasedetails.FBLogin = Singleton<FacebookManager>.Instance.MeId != Singleton<FacebookManager>.Instance.DefaultId ? 1 : 0;

                        // LevelRetry is the retry count of the last unlocked level, or 0 when that
                        // level has no local record.
                        LevelData leveldata = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty);
                        if(leveldata != null) {
                            userpurchasedetails.LevelRetry = leveldata.TotalLevelRetry;
                        }
                        else {
                            userpurchasedetails.LevelRetry = 0;
                        }

                        // EventName takes the first match in priority order: special theme name,
                        // Gift, Trophy, Blast, Star, then Regular. For example, with no theme and
                        // the gift timer running but the level not a gift level, the Gift test
                        // fails; a current trophy number above 0 then gives "Trophy".
                        if(UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty) {
                            userpurchasedetails.EventName = UserProfile.instance.GetCurrentRunningSpecialTheme();
                        }
                        else if(Singleton<LevelGiftEventTimerController>.Instance.RemainingTime > 0 && Singleton<LevelGiftEventController>.Instance.CheckIfGiftLevel(UserProfile.LastUnlokedLevel)) {
                            userpurchasedetails.EventName = "Gift";
                        }
                        else if(Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(true) > 0) {
                            userpurchasedetails.EventName = "Trophy";
                        }
                        else if(Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0) {
                            userpurchasedetails.EventName = "Blast";
                        }
                        else if(Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0) {
                            userpurchasedetails.EventName = "Star";
                        }
                        else {
                            userpurchasedetails.EventName = "Regular";
                        }

                        // The callback is optional, so it is null-checked on both the success and
                        // failure paths.
                        Context.SaveAsync(userpurchasedetails, delegate (AmazonDynamoDBResult result) {
                            if(result.Exception == null) {
                                if(callback != null) {
                                    callback(RequestStatus.Success);
                                }
                            }
                            else {
                                // This failure is logged for every user type, unlike the other
                                // saves here, which skip logging for Live users.
                                DebugLogs("InsertUserPurchaseData", result.Exception.Message);
                                if(callback != null) {
                                    callback(RequestStatus.Exception);
                                }
                            }
                        }, null);
                    }
                    else {
                        // The retry forwards both arguments, so the ProcessComplete flag and the
                        // callback survive the Cognito fetch.
                        FetchUserCognitoId(delegate (RequestStatus obj) {
                            if(obj == RequestStatus.Success) {
                                InsertUserPurchaseData(updateProcessComplete, callback);
                            }
                        });
                    }
                }
                else {
                    // Waits for a known user type and then repeats the call with the same
                    // arguments.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate (IpAddressManager.GameUser type) {
                        if(type != IpAddressManager.GameUser.None) {
                            InsertUserPurchaseData(updateProcessComplete, callback);
                        }
                    }));
                }
            }
            else {
                // Without internet nothing is queued for later; the caller learns of it only
                // through the Exception status.
                if(callback != null) {
                    callback(RequestStatus.Exception);
                }
            }
        }

        #endregion Upload User Purchase Data
    }
