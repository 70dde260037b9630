/*
 * Syncs game data with DynamoDB. It updates session records, reads paged tables of average-retry,
 * daily-reward and quest data into in-memory lists, writes episode, anti-cheat and notification
 * records, and resets tournament prefs before a tournament fetch. Most entry points run only when
 * the internet is available and Constants.AWSSync is set. Each scan helper calls itself with the
 * returned LastEvaluatedKey until no key comes back, and some then start a follow-up step. When
 * gameUserType is still None, several methods start CheckForLocalUser and call themselves again
 * once a type is known. Most failures go to DebugLogs only for users whose type is not Live.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	#region Update Session data

	/// <summary>
	/// Loads the stored session by uniqueId and SessionId, copies the tracked fields from
	/// updatedSession onto it, stamps server-time update dates and saves it. Fields not copied here
	/// keep their stored values.
	/// </summary>
	public void UpdateSessionData(SessionData updatedSession)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			if (updatedSession != null && !string.IsNullOrEmpty(UserProfile.uniqueId))
			{
				// With no user type yet, the update waits for CheckForLocalUser and then re-enters
				// this method. If the check still returns None, the update is dropped.
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
				{				
					//Read session
					Context.LoadAsync<SessionData>(UserProfile.uniqueId, updatedSession.SessionId, (AmazonDynamoDBResult<SessionData> result) =>
					{
						if (result.Exception == null)
						{
							SessionData Session = result.Result;
							if (Session != null)
							{
								Session.CompletedLevels = updatedSession.CompletedLevels;
								Session.CompTime = updatedSession.CompTime;
								Session.GameLoadingTime = updatedSession.GameLoadingTime;
								Session.InterSessionTime = updatedSession.InterSessionTime;
								Session.PlayedTotalLevels = updatedSession.PlayedTotalLevels;
								Session.ScreenFlow = updatedSession.ScreenFlow;
								Session.SessionDuration = updatedSession.SessionDuration;
								Session.SpentAmount = updatedSession.SpentAmount;
								Session.StartTime = updatedSession.StartTime;
								Session.TimeChanged = updatedSession.TimeChanged;
								Session.TotalPurchase = updatedSession.TotalPurchase;
								Session.TotalRetries = updatedSession.TotalRetries;
								Session.TotalSpentCoins = updatedSession.TotalSpentCoins;
								Session.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
								Session.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
								// Unlike the other save callbacks in this file, this one logs
								// failures for every user type.
								Context.SaveAsync(Session, (res) =>
								{
									if (res.Exception != null)
									{
										DebugLogs("UpdateSessionData SaveAsync", res.Exception.Message);
									}
								});
							}
							else
							{
								// No stored session exists for this id, so a new one is inserted
								// instead. Only the session id is passed on, not the values in
								// updatedSession.
								InsertSessionData(updatedSession.SessionId);
							}
						}
						else
						{
							// Load errors are logged only for non-Live users, and the update is
							// then abandoned.
							if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
								DebugLogs("UpdateSessionData LoadAsync", result.Exception.Message);
						}
					});
				}
				else
				{
					StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
					{
						if (type != IpAddressManager.GameUser.None)
						{
							UpdateSessionData(updatedSession);
						}
					}));
				}
			}
		}
	}

	#endregion

	#region Average Retry Data

	/// <summary>
	/// Entry point for the average-retry scan. The helper itself does not re-check connectivity or
	/// AWSSync, so later pages run even if these change mid-scan.
	/// </summary>
	public void GetFirstEpisodeLevelsAvgRetry()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			GetFirstEpisodeLevelsAvgRetryHelper();
		}
	}

	/// <summary>
	/// Pass null to start scanning from the first item. Each page is parsed row by row. A null or
	/// empty LastEvaluatedKey ends the scan, and only then is the average data for
	/// UserProfile.LastUnlokedLevel requested. A failed page stops the chain, and GetLevelAvgData
	/// is not called.
	/// </summary>
	public void GetFirstEpisodeLevelsAvgRetryHelper(Dictionary<string, AttributeValue> lastKeyEvaluated = null)
	{
		ScanRequest request = new ScanRequest
		{
			TableName = "gp_episode1_avg_level_data",
			ExclusiveStartKey = lastKeyEvaluated
		};

		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
				{
					FillLevelAverageRetryData(item);
				}

				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetFirstEpisodeLevelsAvgRetryHelper(result.Response.LastEvaluatedKey);
				}
				else
				{
					GetLevelAvgData(UserProfile.LastUnlokedLevel);
				}
			}
			else
			{
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					DebugLogs("GetFirstEpisodeLevelsAvgRetryHelper", result.Exception.Message);
			}
		}, null);
	}

	/// <summary>
	/// Builds one Episode1AverageLevelData from a scanned row. Attribute names not listed in the
	/// switch are ignored, and numeric attributes are parsed with 0 or 0f as the default.
	/// </summary>
	public void FillLevelAverageRetryData(Dictionary<string, AttributeValue> attributeList)
	{
		Episode1AverageLevelData averageRetryData = new Episode1AverageLevelData();
		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			string attributeName = kvp.Key;
			AttributeValue value = kvp.Value;

			switch (attributeName)
			{
				case "LevelType":
					// Enum.IsDefined matches member names exactly, case included, so a stored name
					// with different spelling or case becomes NotDefined and the row is discarded
					// below.
					if (Enum.IsDefined(typeof(LevelDifficulty), value.S))
						averageRetryData.LevelType = (LevelDifficulty)Enum.Parse(typeof(LevelDifficulty), value.S);
					else
						averageRetryData.LevelType = LevelDifficulty.NotDefined;
					break;
				case "ObjectiveMode":
					{
						// An ObjectiveMode name that does not match a member falls back to Regular
						// rather than dropping the row.
						if (Enum.IsDefined(typeof(ObjectiveMode), value.S))
							averageRetryData.ObjectiveMode = (ObjectiveMode)Enum.Parse(typeof(ObjectiveMode), value.S);
						else
							averageRetryData.ObjectiveMode = ObjectiveMode.Regular;
						break;
					}
				case "AverageRetry":
					averageRetryData.AverageRetry = value.N.TryParseInt(0);
					break;
				case "CheckForAverageRetryAfterRetryCount":
					averageRetryData.CheckForAverageRetryAfterRetryCount = value.N.TryParseInt(0);
					break;
				case "AverageRetryPercentage":
					averageRetryData.AverageRetryPercentage = value.N.TryParseFloat(0f);
					break;
				case "AverageRemainingObjective":
					averageRetryData.AverageRemainingObjective = value.N.TryParseInt(0);
					break;
				case "CheckForAverageObjectiveAfterRetryCount":
					averageRetryData.CheckForAverageObjectiveAfterRetryCount = value.N.TryParseInt(0);
					break;
				case "AverageObjectivePercentage":
					averageRetryData.AverageObjectivePercentage = value.N.TryParseFloat(0f);
					break;
			}
		}
		// Every row gets the same Id of 1.
		averageRetryData.Id = 1;
		// Rows whose LevelType is NotDefined never reach the controller's lists.
		if (averageRetryData.LevelType != LevelDifficulty.NotDefined)
		{
			// Rows are grouped by ObjectiveMode in lstObjectiveModes, and a group is created the
			// first time its mode appears.
			int index = Singleton<LevelAverageRetryController>.Instance.lstObjectiveModes
				.FindIndex(f => f.objectiveMode == averageRetryData.ObjectiveMode);

			if (index < 0)
			{
				AverageLevelDataByObjective ob = new AverageLevelDataByObjective();
				ob.objectiveMode = averageRetryData.ObjectiveMode;
				ob.lstAvgLevelRetry = new List<Episode1AverageLevelData>();
				ob.lstAvgLevelRetry.Add(averageRetryData);
				Singleton<LevelAverageRetryController>.Instance.lstObjectiveModes.Add(ob);
			}
			else
			{
				// Within a group, rows are keyed by LevelType. A later row with the same mode and
				// type replaces the earlier one, so rescanning updates entries instead of
				// duplicating them.
				int index1 = Singleton<LevelAverageRetryController>.Instance.lstObjectiveModes[index].lstAvgLevelRetry
					.FindIndex(f => f.LevelType == averageRetryData.LevelType && f.ObjectiveMode == averageRetryData.ObjectiveMode);

				if (index1 < 0)
				{
					Singleton<LevelAverageRetryController>.Instance.lstObjectiveModes[index].lstAvgLevelRetry.Add(averageRetryData);
				}
				else
				{
					Singleton<LevelAverageRetryController>.Instance.lstObjectiveModes[index].lstAvgLevelRetry[index1] = averageRetryData;
				}
			}
		}
	}

	/// <summary>
	/// Works as a cache check. A server load is made only when lstLevelsAverageData has no entry
	/// for levelNo.
	/// </summary>
	public void GetLevelAvgData(int levelNo)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			int index = Singleton<LevelAverageRetryController>.Instance.lstLevelsAverageData.FindIndex(f => f.LevelNo == levelNo);
			if (index == -1)
			{
				GetLevelAvgDataHelper(levelNo);
			}
		}
	}
	/// <summary>
	/// Loads the record keyed by level number and the current user type's name, and marks it with
	/// isFetchedFromServer = 1. A missing record leaves the list untouched, so a later
	/// GetLevelAvgData call will try again.
	/// </summary>
	public void GetLevelAvgDataHelper(int levelNo)
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			Context.LoadAsync<AllLevelsAverageData>(levelNo, UserProfile.instance.currentUserType.ToString(), (AmazonDynamoDBResult<AllLevelsAverageData> result) =>
			{
				if (result.Exception == null)
				{
					AllLevelsAverageData data = result.Result;
					if (data != null)
					{						
						data.isFetchedFromServer = 1;
						// The list is searched again inside the callback because it may have
						// changed since the request was sent. The result is added or replaces the
						// existing entry, leaving one entry per level.
						int index = Singleton<LevelAverageRetryController>.Instance.lstLevelsAverageData.FindIndex(f => f.LevelNo == levelNo);
						if (index == -1)
						{
							Singleton<LevelAverageRetryController>.Instance.lstLevelsAverageData.Add(data);
						}
						else
						{
							Singleton<LevelAverageRetryController>.Instance.lstLevelsAverageData[index] = data;
						}
					}
				}
				else
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("GetLevelAvgDataHelper LoadAsync", result.Exception.Message);
				}
			});
		}
	}

	/// <summary>
	/// Runs only when local data exists for the level and its LevelScore is above 0.
	/// </summary>
	public void UpdateAssignedLevelData(int levelNo)
	{
		LevelData ld = UserProfile.instance.GetLevelData(levelNo);
		if (ld != null && ld.LevelScore > 0 &&  UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			Context.LoadAsync<AssignLevelsData>(UserProfile.uniqueId, levelNo, (AmazonDynamoDBResult<AssignLevelsData> result) =>
			{
				if (result.Exception == null)
				{
					AssignLevelsData details = result.Result;
					if (details != null)
					{
						// Only a record whose LevelStatus is 0 is changed. It is set to 1 and gets
						// the local CompTime and LevelType. Records already marked, or records
						// that don't exist, are left alone.
						if (details.LevelStatus == 0)
						{
							details.LevelStatus = 1;
							details.LevelCompleteDate = ld.CompTime;
							details.LevelType = ld.LevelType;

							Context.SaveAsync<AssignLevelsData>(details, (result1) =>
							{
								if (result1.Exception != null)
								{
									if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
										DebugLogs("UpdateAssignedLevelData SaveAsync", result1.Exception.Message);
								}
								else
								{
									// Runs only after a successful save. For level 12, for
									// example, the key is "AssignedLevel_12_Status".
									PlayerPrefs.SetInt("AssignedLevel_" + levelNo + "_Status", 0);
								}
							});
						}
					}
				}
				else
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("UpdateAssignedLevelData LoadAsync", result.Exception.Message);
				}
			});
		}
	}

	#endregion

	#region DailyBonus Data

	/// <summary>
	/// Any non-empty value stored under "DailyBonusRewards_AWS" skips the server scan completely.
	/// </summary>
	public void GetDailyRewardData()
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync && PlayerPrefs.GetString("DailyBonusRewards_AWS", string.Empty) == string.Empty)
		{
			GetDailyRewardDataHelper();
		}
	}

	/// <summary>
	/// Paged the same way as the average-retry scan, but nothing runs after the last page. A failed
	/// page ends the scan without logging.
	/// </summary>
	public void GetDailyRewardDataHelper(Dictionary<string, AttributeValue> lastKeyEvaluated = null)
	{
		ScanRequest request = new ScanRequest
		{
			TableName = "gp_daily_rewards_data",
			ExclusiveStartKey = lastKeyEvaluated
		};

		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
				{
					FillDailyRewardsData(item);
				}

				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetDailyRewardDataHelper(result.Response.LastEvaluatedKey);
				}
			}
		}, null);
	}

	/// <summary>
	/// Turns one scanned row into a day entry. Each reward attribute with a positive count becomes
	/// a RewardDetails entry, in the order the row's attributes are enumerated. Zero counts and
	/// counts that parse to 0 add nothing.
	/// </summary>
	public void FillDailyRewardsData(Dictionary<string, AttributeValue> attributeList)
	{
		List<RewardDetails> rd = new List<RewardDetails>();
		DailyRewardsData data = new DailyRewardsData();
		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			AttributeValue value = kvp.Value;

			// For example, a row with Day 3, Coin 50 and Bomb 0 yields a day-3 entry holding only
			// a Coin reward of 50.
			switch (kvp.Key)
			{
				case "Day":
					data.Day = value.N.TryParseInt(0);
					break;
				case "Bomb":
					data.Bomb = value.N.TryParseInt(0);
					if (data.Bomb > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Bomb,
							Value = data.Bomb
						});
					}
					break;
				case "Coin":
					data.Coin = value.N.TryParseInt(0);
					if (data.Coin > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Coin,
							Value = data.Coin
						});
					}
					break;
				case "Hammer":
					data.Hammer = value.N.TryParseInt(0);
					if (data.Hammer > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Hammer,
							Value = data.Hammer
						});
					}
					break;
				case "HorizontalStripe":
					data.Horizontal_Stripe = value.N.TryParseInt(0);
					if (data.Horizontal_Stripe > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.HorizontalStripe,
							Value = data.Horizontal_Stripe
						});
					}
					break;
				// InfiniteLife is handled for daily rewards only. Quest rows have no such case.
				case "InfiniteLife":
					data.InfiniteLife = value.N.TryParseInt(0);
					if (data.InfiniteLife > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.InfiniteLife,
							Value = data.InfiniteLife
						});
					}
					break;
				case "MovesPlus":
					data.MovesPlus = value.N.TryParseInt(0);
					if (data.MovesPlus > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.MovesPlus,
							Value = data.MovesPlus
						});
					}
					break;
				case "Rainbow":
					data.Rainbow = value.N.TryParseInt(0);
					if (data.Rainbow > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Rainbow,
							Value = data.Rainbow
						});
					}
					break;
				case "Swap":
					data.Swap = value.N.TryParseInt(0);
					if (data.Swap > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Swap,
							Value = data.Swap
						});
					}
					break;
				case "VerticalStripe":
					data.Vertical_Stripe = value.N.TryParseInt(0);
					if (data.Vertical_Stripe > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.VerticalStripe,
							Value = data.Vertical_Stripe
						});
					}
					break;
			}
		}
		// Rows without a positive Day are dropped. Entries are appended with no check for an
		// existing entry for the same day.
		if (data.Day > 0)
		{
			lstDailyBonusDetails.Add(new Dailyrewards_sequence(data.Day, rd));
		}
	}

	#endregion

	#region Insert Operations
	/// <summary>
	/// Saves the given record as it is. Unlike the notification methods, no user-type or uniqueId
	/// check is made first.
	/// </summary>
	public void InsertEpisodeCompletedData(EpisodeRewardData data)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			Context.SaveAsync(data, (result) =>
			{
				if (result.Exception != null)
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("InsertEpisodeCompletedData SaveAsync", result.Exception.Message);
				}
			});
		}
	}

	/// <summary>
	/// Records the detected cheat type against the current uniqueId with a server-time timestamp.
	/// </summary>
	public void InsertAntiCheatData(string detectedCheat)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			AntiCheatToolKitData data = new AntiCheatToolKitData()
			{
				UniqueId = UserProfile.uniqueId,
				CheatingDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
				CheatingType = detectedCheat
			};
			Context.SaveAsync(data, (result) =>
			{
				if (result.Exception != null)
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("InsertAntiCheatData SaveAsync", result.Exception.Message);
				}
			});
		}
	}

	/// <summary>
	/// Two deferred paths re-enter this method. With an unknown user type it waits for
	/// CheckForLocalUser. With an empty uniqueId it waits for FetchUserCognitoId and retries only
	/// on RequestStatus.Success.
	/// </summary>
	public void InsertNotificationData(string notificationId, bool isRewardGiven)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
			{
				if (!string.IsNullOrEmpty(UserProfile.uniqueId))
				{
					// The server date is appended to the stored NotificationId in the form
					// "id-yyyy-MM-dd", so the same notification gets a separate key on each day.
					UserNotificationData data = new UserNotificationData()
					{
						UniqueId = UserProfile.uniqueId,
						NotificationId = notificationId + "-" + Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
						ClickedTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
						RewardGiven = isRewardGiven ? "True" : "False",
						UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd")
					};
					Context.SaveAsync(data, (result) =>
					{
						if (result.Exception != null)
						{
							if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
								DebugLogs("InsertNotificationData SaveAsync", result.Exception.Message);
						}
					});
				}
				else
				{
					FetchUserCognitoId((obj) =>
					{
						if (obj == RequestStatus.Success)
						{
							InsertNotificationData(notificationId, isRewardGiven);
						}
					});
				}
			}
			else
			{
				StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
				{
					if (type != IpAddressManager.GameUser.None)
					{
						InsertNotificationData(notificationId, isRewardGiven);
					}
				}));
			}
		}
	}

	/// <summary>
	/// notificationId is used directly as the range key, so callers must pass the full stored id
	/// including its date suffix. Leaving out isRewardGiven writes "False". If no record is found,
	/// nothing is saved.
	/// </summary>
	public void UpdateNotificationData(string notificationId, bool isRewardGiven = false)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
			{
				Context.LoadAsync<UserNotificationData>(UserProfile.uniqueId, notificationId, (AmazonDynamoDBResult<UserNotificationData> result) =>
				{
					if (result.Exception != null)
					{
						if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						{
							DebugLogs("UpdateNotificationData LoadAsync", result.Exception.Message);
						}
					}
					else
					{
						UserNotificationData updatedData = result.Result;
						if (updatedData != null)
						{
							updatedData.RewardGiven = isRewardGiven ? "True" : "False";
							updatedData.ClickedTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
							updatedData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
							Context.SaveAsync(updatedData, (res) =>
							{
								if (res.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
									DebugLogs("UpdateNotificationData SaveAsync", res.Exception.Message);
							});
						}
					}
				});
			}
			else
			{
				StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
				{
					if (type != IpAddressManager.GameUser.None)
					{
						UpdateNotificationData(notificationId, isRewardGiven);
					}
				}));
			}
		}
	}
	#endregion

	#region Quest Data

	/// <summary>
	/// Entry point for the quest scan. It is gated the same way as the other scans.
	/// </summary>
	public void GetQuestData()
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			GetQuestDataHelper();
		}
	}

	/// <summary>
	/// After the last page, UserProfile.UpdateQuestDetails runs once. A failed page ends the scan
	/// silently, and that call does not happen.
	/// </summary>
	public void GetQuestDataHelper(Dictionary<string, AttributeValue> lastKeyEvaluated = null)
	{
		ScanRequest request = new ScanRequest
		{
			TableName = "gp_quest_details",
			ExclusiveStartKey = lastKeyEvaluated
		};

		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
				{
					FillQuestDetails(item);
				}

				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetQuestDataHelper(result.Response.LastEvaluatedKey);
				}
				else
				{
					UserProfile.instance.UpdateQuestDetails();
				}
			}
		}, null);
	}

	/// <summary>
	/// Applies one scanned row to the quest already held locally. Rows whose QuestId matches no
	/// entry in UserProfile.QuestDetails are ignored.
	/// </summary>
	public void FillQuestDetails(Dictionary<string, AttributeValue> attributeList)
	{
		List<RewardDetails> rd = new List<RewardDetails>();
		AWSQuestDetails data = new AWSQuestDetails();
		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			AttributeValue value = kvp.Value;

			switch (kvp.Key)
			{
				case "QuestId":
					data.QuestId = value.N.TryParseInt(0);
					break;
				case "Count":
					data.Count = value.N.TryParseInt(0);
					break;
				case "Bomb":
					data.Bomb = value.N.TryParseInt(0);
					if (data.Bomb > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Bomb,
							Value = data.Bomb
						});
					}
					break;
				case "Coin":
					data.Coin = value.N.TryParseInt(0);
					if (data.Coin > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Coin,
							Value = data.Coin
						});
					}
					break;
				case "Hammer":
					data.Hammer = value.N.TryParseInt(0);
					if (data.Hammer > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Hammer,
							Value = data.Hammer
						});
					}
					break;
				case "HorizontalStripe":
					data.Horizontal_Stripe = value.N.TryParseInt(0);
					if (data.Horizontal_Stripe > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.HorizontalStripe,
							Value = data.Horizontal_Stripe
						});
					}
					break;
				case "MovesPlus":
					data.MovesPlus = value.N.TryParseInt(0);
					if (data.MovesPlus > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.MovesPlus,
							Value = data.MovesPlus
						});
					}
					break;
				case "Rainbow":
					data.Rainbow = value.N.TryParseInt(0);
					if (data.Rainbow > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Rainbow,
							Value = data.Rainbow
						});
					}
					break;
				case "Swap":
					data.Swap = value.N.TryParseInt(0);
					if (data.Swap > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.Swap,
							Value = data.Swap
						});
					}
					break;
				case "VerticalStripe":
					data.Vertical_Stripe = value.N.TryParseInt(0);
					if (data.Vertical_Stripe > 0)
					{
						rd.Add(new RewardDetails
						{
							Id = GameRewardType.VerticalStripe,
							Value = data.Vertical_Stripe
						});
					}
					break;
			}
		}
		int index = UserProfile.QuestDetails.FindIndex(f => f.id == data.QuestId);
		if (index > -1)
		{
			UserProfile.QuestDetails[index].count = data.Count;
			// The reward list is replaced as a whole. If every reward count in the row is 0 or
			// missing, the quest ends up with an empty reward list.
			UserProfile.QuestDetails[index].rewardData = rd;
		}
	}

	#endregion

	#region Debug Log
	/// <summary>
	/// Prints nothing. A message containing "signature", matched without regard to case, starts a
	/// CheckForLocalUser run with no callback. A null message does nothing.
	/// </summary>
	public void DebugLogs(string functionName, string message = null)
	{
		if (message != null && message.ToLower().Contains("signature") && UserProfile.instance.isInternetAvailable())
		{
			StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(null));
		}
	}

	#endregion

	#region	 Level tournament

	/// <summary>
	/// "LevelTournamentStatus" holds a date string. A fetch happens when it is absent, unparsable
	/// or not later than the current server time.
	/// </summary>
	public void GetLevelTournamentDetails()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			// The event list is replaced with a new empty list before any check, even when the
			// fetch is skipped.
			lstLevelTournamentEvents = null;
			lstLevelTournamentEvents = new List<LevelTournamentDetails>();
			bool isCheckRequired = true;
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)))
			{
				DateTime LastTournamentFetch = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
				// TryParse overwrites the server-time value set just above. If parsing fails it
				// yields DateTime.MinValue, so the comparison below is false and a fetch follows.
				DateTime.TryParse(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty), out LastTournamentFetch);
				if (LastTournamentFetch > Singleton<IpAddressManager>.Instance.GetCurrentServerTime())
				{
					isCheckRequired = false;
				}
			}
			if (string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)) || isCheckRequired)
			{
				DebugLogs("LevelTournamentStatus", " Fetching data");
				// Repeat mode is switched off, and stored end time, popup and repeat-mode keys are
				// deleted before fetching. Nothing from the previous event's state remains in
				// PlayerPrefs.
				Singleton<TournamentManager>.Instance.isRepeatMode = false;
				Singleton<TournamentManager>.Instance.RepeatModeCount = 0;
				PlayerPrefs.DeleteKey("LevelTournamentEndTime");
				PlayerPrefs.DeleteKey("LevelTournamentPopup");
				PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
				PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
				PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
				PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
				PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");
				GetLevelTournamentDetailsHelper(null);
			}
		}
	}
	#endregion
}
