/*
 * Syncs ad-related player data with DynamoDB and downloads cross-promotion (spot ad) artwork from
 * S3. CheckForSpotAdBanners uses PlayerPrefs timestamps to decide whether to rescan the
 * other_game_banner table or reuse the stored priority list. A rescan pages through the table in
 * GetSpotAddDataHelper, which fills spotAdPriorityList through FillSpotAdBannerData, reorders it
 * by this game's priority string and then requests every icon and banner. Each
 * DownloadSpotAdBanners call bumps either the downloaded or the already-saved counter, and the
 * spot ad list and sprites are loaded when their sum reaches numberOfImagesToDownload. The
 * remaining methods count popup views and banner clicks per user, inserting the user's row first
 * when it is absent, and page through the fb_constants table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	/// <summary>
	/// Adds one to TotalAdsShown and overwrites AvgAdsPerSession with AdMobController's current
	/// average. It does nothing when AWS sync is off or there is no internet. The SET arithmetic
	/// needs TotalAdsShown to exist on the item already, because DynamoDB rejects the expression
	/// otherwise.
	/// </summary>
	public void UpdateUserAdsData ()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
			var updateRequest = new UpdateItemRequest
			{
				TableName = UserProfileTableName,
				Key = new Dictionary<string, AttributeValue>
				{
					{ "Unique_Id", new AttributeValue { S =UserProfile.uniqueId } } // Hash / Range refer to the key
				},
				UpdateExpression = "SET #a = #a + :val, #b = :val1",
				ExpressionAttributeNames = new Dictionary<string, string>
			{
				{ "#a","TotalAdsShown" },
				{ "#b","AvgAdsPerSession" },
			},
				ExpressionAttributeValues = new Dictionary<string, AttributeValue>
			{
				{":val", new AttributeValue {N ="1"}},
				{":val1", new AttributeValue {N =Singleton<AdMobController>.Instance.GetAvgAdsPerSession().ToString ()}},
			},
			};
			_client.UpdateItemAsync (updateRequest, (result) =>
			{
				// Errors are logged only for non-Live user types. For Live users a failed update
				// is dropped without any trace.
				if (result.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs ("UpdateUserAdsData", result.Exception.Message);
				}
			});
			
		}
	}

    #region SpotAD
	/// <summary>
	/// Chooses between a fresh scan and the stored list. A rescan happens on the first run, when no
	/// timestamp is stored, or once TimeForQuery hours have passed. Each rescan stores the interval
	/// and stamps the current UTC time first, so the next call measures from the moment of this
	/// query.
	/// </summary>
	void CheckForSpotAdBanners ()
    {
        if (PlayerPrefs.GetInt("UpdateForPastryPopSpotAd", 0) == 0)
        {
			PlayerPrefs.SetInt ("UpdateForPastryPopSpotAd", 1);
			PlayerPrefs.SetInt ("TimeForQuery", temporaryTimeForQuery);
			PlayerPrefs.SetString ("LastQueryForSpotAd", System.DateTime.UtcNow.ToString ("yyyy-MM-dd HH':'mm':'ss"));
			GetSpotAddData ();
		}
		else if (PlayerPrefs.GetString ("LastQueryForSpotAd", string.Empty) == string.Empty)
		{
			// Reached when the first-run flag is already set but no query time was ever saved. It
			// is handled the same as a first run.
			PlayerPrefs.SetInt ("TimeForQuery", temporaryTimeForQuery);
			PlayerPrefs.SetString ("LastQueryForSpotAd", System.DateTime.UtcNow.ToString ("yyyy-MM-dd HH':'mm':'ss"));
			GetSpotAddData ();
		} else
		{
			// Reloads the saved priority list before the age check, so the list is populated even
			// when no rescan follows.
			UserProfile.instance.FillSpotAdPriorityList ();
			// The timestamp is stored in a fixed "yyyy-MM-dd HH:mm:ss" form so it parses back. The
			// fallback of the current time would give an age near zero.
			var lastQuery = System.DateTime.Parse (PlayerPrefs.GetString ("LastQueryForSpotAd", System.DateTime.UtcNow.ToString ("yyyy-MM-dd HH':'mm':'ss")));
			var diff = System.DateTime.UtcNow - lastQuery;
			var hours = diff.TotalHours;
			// Example: with TimeForQuery 24, a query 30 hours ago gives 30 >= 24 and triggers a
			// rescan, while 10 hours reuses the list. A stored interval of 0 makes every call
			// rescan.
			if (hours >= PlayerPrefs.GetInt ("TimeForQuery", 0))
			{
				// FillSpotAdBannerData appends to spotAdPriorityList. It is emptied here so the
				// new scan does not stack entries on top of the old ones.
				spotAdPriorityList = null;
				spotAdPriorityList = new List<OtherGamesBanner> ();
				PlayerPrefs.SetInt ("TimeForQuery", temporaryTimeForQuery);
				PlayerPrefs.SetString ("LastQueryForSpotAd", System.DateTime.UtcNow.ToString ("yyyy-MM-dd HH':'mm':'ss"));
				GetSpotAddData ();
			}
			else
			{
				// Counts the expected images so the completion check in DownloadSpotAdBanners
				// knows when to finish. Example: two games, each with IconName "a.png,b.png" and
				// one BannerName, give 2*2 + 2*1 = 6. A name with no comma counts as one, and an
				// empty name still counts as one empty entry.
				numberOfImagesToDownload = 0;
				for (int i = 0; i < 2; i++)
				{
					foreach (var game in UserProfile.SpotAdPriorityList)
					{
						if (i == 0)
						{
							var splittedString = game.IconName.Split (',').ToList ();
							numberOfImagesToDownload += splittedString.Count;
						}
						else if (i == 1)
						{
							var splittedString = game.BannerName.Split (',').ToList ();
							numberOfImagesToDownload += splittedString.Count;
						}
					}
				}
				// If the Banners folder exists, the images are assumed to be on disk and are
				// loaded at once. Otherwise every icon and then every banner is requested.
				DirectoryInfo dir = new DirectoryInfo (Application.persistentDataPath + "/Banners");
				if (dir.Exists)
				{
					Singleton<SpotAdsManager>.Instance.FillSpotAdListData ();
                    Singleton<CrossPromotionBannerManager>.Instance.LoadSpotAdSprites("Banners");
                }
				else
				{
					// Pass 0 handles icons and pass 1 handles banners, in the same order that was
					// used for counting.
					for (int x = 0; x < 2; x++)
					{
						foreach (var game in UserProfile.SpotAdPriorityList)
						{
							if (x == 0)
							{
								var splittedString = game.IconName.Split (',').ToList ();
								foreach (var bannerName in splittedString)
								{
									DownloadSpotAdBanners (bannerName);
								}
							}
							else if (x == 1)
							{
								var splittedString = game.BannerName.Split (',').ToList ();
								foreach (string bannerName in splittedString)
								{
									DownloadSpotAdBanners (bannerName);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Non-Internet user types scan immediately. Internet types first run the CheckForLocalUser
	/// coroutine and retry only if it reports a different type. If the result is still Internet, no
	/// scan happens.
	/// </summary>
	public void GetSpotAddData ()
    {
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Internet)
		{
			GetSpotAddDataHelper (null);
		}
		else
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.Internet)
                {
                    GetSpotAddData();
                }
            }));
		}
	}

	/// <summary>
	/// Scans one page of other_game_banner. A null lastKeyEvaluated starts at the beginning of the
	/// table.
	/// </summary>
	void GetSpotAddDataHelper (Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        var request = new ScanRequest
        {
            TableName = "other_game_banner",
            ExclusiveStartKey = lastKeyEvaluated
        };
        _client.ScanAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attribute in result.Response.Items)
                {
                    FillSpotAdBannerData(attribute);
				}
				// DynamoDB returns scans in pages, and a non-empty LastEvaluatedKey means more
				// items remain. Recursing with it continues the scan, and the ordering and
				// download work runs only after the last page.
				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetSpotAddDataHelper (result.Response.LastEvaluatedKey);
				}
				else
				{
					// Builds the ordered list from everything gathered across all pages.
					tempSpotAdPriorityList = null;
					tempSpotAdPriorityList = new List<OtherGamesBanner> ();
					// SpotAdPriority holds comma-separated game names taken from this game's own
					// row in FillSpotAdBannerData. "BS" is prepended when it is missing, so that
					// game is kept and ranked first.
					string str = PlayerPrefs.GetString ("SpotAdPriority", string.Empty);
					if (!str.Contains ("BS"))
					{
						var temp = "BS," + str;
						str = temp;
					}
					for (int i = 0; i < spotAdPriorityList.Count; i++)
					{
						// Contains is a substring test on the whole priority string. A game whose
						// name appears inside another listed name is also kept.
						if (str.Contains (spotAdPriorityList[i].GameName))
						{
							if (spotAdPriorityList[i].GameName != "BS")
							{
								tempSpotAdPriorityList.Add (spotAdPriorityList[i]);
							} else
							{
								tempSpotAdPriorityList.Add (spotAdPriorityList[i]);
							}
						}
					}
					// Gives each kept game its 1-based position in the priority string. Example:
					// for "BS,XY,ZZ", BS gets 1, XY gets 2 and ZZ gets 3, and the sort then yields
					// BS, XY, ZZ. A kept game whose name never matches a token exactly keeps
					// whatever ID it already had.
					var count = 0;
					List<string> stringVar = new List<string> ();
					if (str != null)
					{
						stringVar = str.Split (',').ToList ();
					}
					foreach (var item in stringVar)
					{
						count++;
						for (int i = 0; i < tempSpotAdPriorityList.Count; i++)
						{
							if (tempSpotAdPriorityList[i].GameName == item)
							{
								tempSpotAdPriorityList[i].ID = count;
								break;
							}
						}
					}
					tempSpotAdPriorityList = tempSpotAdPriorityList.OrderBy (f => f.ID).ToList ();
					// Saves the ordered list through UserProfile before the downloads start.
					UserProfile.instance.AddDataToSpotAdXML (tempSpotAdPriorityList);
					numberOfImagesToDownload = 0;
					for (int y = 0; y < 2; y++)
					{
						foreach (var game in tempSpotAdPriorityList)
						{
							if (y == 0)
							{
								var splittedString = game.IconName.Split (',').ToList ();
								numberOfImagesToDownload += splittedString.Count;
							}
							else if (y == 1)
							{
								var splittedString = game.BannerName.Split (',').ToList ();
								numberOfImagesToDownload += splittedString.Count;
							}
						}
					}
					// Downloads start only after the full count is known. Already-saved banners
					// raise totalSavedBanners synchronously, so counting later could hit the
					// target early.
					for (int x = 0; x < 2; x++)
					{
						foreach (var game in tempSpotAdPriorityList)
						{
							if (x == 0)
							{
								var splittedString = game.IconName.Split (',').ToList ();
								foreach (string bannerName in splittedString)
								{
									DownloadSpotAdBanners (bannerName);
								}
							}
							else if (x == 1)
							{
								var splittedString = game.BannerName.Split (',').ToList ();
								foreach (string bannerName in splittedString)
								{
									DownloadSpotAdBanners (bannerName);
								}
							}
						}
					}
				}
            }
        }
        );
    }

    /// <summary>
    /// Copies the known string attributes into a new OtherGamesBanner and ignores any other keys.
    /// This game's own row, matched by Constants.ShortGameName, is not a promotion. It only
    /// supplies the priority string that GetSpotAddDataHelper reads.
    /// </summary>
    public void FillSpotAdBannerData(Dictionary<string, AttributeValue> attributeList)
    {
        OtherGamesBanner data = new OtherGamesBanner();
        foreach (KeyValuePair<string, AttributeValue> pair in attributeList)
        {
            string attributeKey = pair.Key;
            AttributeValue attribute = pair.Value;
            switch (attributeKey)
            {
			case "GameName":
				data.GameName = attribute.S;
				break;
			case "PackageName":
				data.PackageName = attribute.S;
				break;
			case "IosAppId":
				data.IosAppId = attribute.S;
				break;
			case "IconName":
				data.IconName = attribute.S;
				break;
			case "BannerName":
				data.BannerName = attribute.S;
				break;
			case "OtherGamePriority":
				data.OtherGamePriority = attribute.S;
				break;
			}
		}
		if (data.GameName != Constants.ShortGameName)
		{
			spotAdPriorityList.Add (data);
		} else
		{
			PlayerPrefs.SetString ("SpotAdPriority", data.OtherGamePriority);
		}
	}

    public void DownloadSpotAdBanners (string bannerName)
    {
		// Live users read the production bucket, and every other user type reads the test bucket.
		// The banner name is used as the object key.
		string bucketName = "spotadbanner/banners&icons";
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
			bucketName = "spotadbanner-test1/banners&icons";
		}
		// A banner already on disk counts as saved without any network call.
		if (!Singleton<CrossPromotionBannerManager>.Instance.CheckIfBannerExists(bannerName))
		{
			S3Client.GetObjectAsync (bucketName, bannerName, responseObj =>
			{
				if (responseObj.Exception != null)
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs ("DownloadBanner ", responseObj.Exception.ToString ());
					}
				}
				else
				{
					// Copies the response stream into memory in 512-byte chunks to get the whole
					// image as a byte array.
					byte[] data = null;
					GetObjectResponse response = responseObj.Response;
					using (Stream responseStream = response.ResponseStream)
					{
						if (responseStream != null)
						{
							using (StreamReader reader = new StreamReader (response.ResponseStream))
							{
								using (MemoryStream memory = new MemoryStream ())
								{
									var buffer = new byte[512];
									var bytesRead = default (int);
									while ((bytesRead = reader.BaseStream.Read (buffer, 0, buffer.Length)) > 0)
									{
										memory.Write (buffer, 0, bytesRead);
									}
									data = memory.ToArray ();
								}
							}
							// Converts the bytes to a texture and saves it under the banner name
							// before counting it as downloaded.
							Singleton<CrossPromotionBannerManager>.Instance.SaveBannerToPath (bytesToTexture2D (data), bannerName);
							totalDownloadedBanners++;
							// Example: with 6 expected, 4 already saved and 2 downloads, the
							// second finished download makes 2 + 4 = 6 and loads the list and
							// sprites. A failed download raises neither counter, so the sum then
							// stays below the target.
							if (totalDownloadedBanners + totalSavedBanners == numberOfImagesToDownload)
							{
								Singleton<SpotAdsManager>.Instance.FillSpotAdListData ();
                                Singleton<CrossPromotionBannerManager>.Instance.LoadSpotAdSprites("Banners");
                            }
						}
					}
				}
			});
		}
		else
		{
			totalSavedBanners++;
			if (totalDownloadedBanners + totalSavedBanners == numberOfImagesToDownload)
			{
				Singleton<SpotAdsManager>.Instance.FillSpotAdListData ();
                Singleton<CrossPromotionBannerManager>.Instance.LoadSpotAdSprites("Banners");
            }
		}
	}

	/// <summary>
	/// Creates the user's row with both popup-view fields at zero through the object persistence
	/// context. After a successful save it applies the pending view count, and also the click count
	/// when a banner name was given.
	/// </summary>
	public void InsertIndividualDataForSpotAd (string popupName, string clickedBannerName)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
			SpotAdIndividualData data = new SpotAdIndividualData ()
			{
				UniqueId = UserProfile.uniqueId,
				PopupViewedFromLC = 0,
				PopupViewedFromEpisode = 0
			};
			Context.SaveAsync<SpotAdIndividualData> (data, result =>
			{
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("InsertIndividualDataForSpotAd PutItemAsync", result.Exception.Message);
                    }
                }
                else
                {
					UpdateIndividualDataForSpotAdPopupViewed(popupName, clickedBannerName);
					if (!string.IsNullOrEmpty(clickedBannerName))
                    {
						UpdateIndividualDataForSpotAdBannerClicked(popupName, clickedBannerName);
                    }
                }
            });
        }
    }

	/// <summary>
	/// Loads the user's row by unique id. If no row exists, InsertIndividualDataForSpotAd creates
	/// it and then calls back into this method. Otherwise the attribute named by popupName is
	/// raised by one, and ADD creates it at 1 if it is absent. Load errors are ignored.
	/// </summary>
	public void UpdateIndividualDataForSpotAdPopupViewed (string popupName, string clickedBannerName = "")
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Internet)
                {
					SpotAdIndividualData data = new SpotAdIndividualData ();
					Context.LoadAsync<SpotAdIndividualData> (UserProfile.uniqueId, result =>
					{
						if (result.Exception == null)
						{
							data = result.Result;
							if (data == null)
							{
								InsertIndividualDataForSpotAd (popupName, clickedBannerName);
							}
							else
							{
								var updateRequest = new UpdateItemRequest
								{
									TableName = spotAdIndividualDataTableName,
									Key = new Dictionary<string, AttributeValue>
									{
										{"UniqueId", new AttributeValue {S = UserProfile.uniqueId } } // Hash / Range refer to the key
									},
									UpdateExpression = "ADD #a :val",
									ExpressionAttributeNames = new Dictionary<string, string>
									{
										{"#a", popupName },
									},
									ExpressionAttributeValues = new Dictionary<string, AttributeValue>
									{
										{":val", new AttributeValue {N = "1"}},
									},
								};
								_client.UpdateItemAsync (updateRequest, (result1) =>
								{
									if (result1.Exception != null)
									{
										if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
										{
											DebugLogs ("UpdateIndividualDataForSpotAd", result1.Exception.Message);
										}
									}
									else
									{

									}
                                });
							}
						}
					});
				}
				else
                {
                    // Internet user types are checked again through the coroutine, and the update
                    // is retried only if they are reclassified.
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
                    {
                        if (type != IpAddressManager.GameUser.Internet)
                        {
                            UpdateIndividualDataForSpotAdPopupViewed(popupName, clickedBannerName);
                        }
                    }));
                }
			}
		}
	}

	/// <summary>
	/// Works like the popup-view update, but the counter raised is the attribute named by
	/// clickedBannerName. A missing row is also created through InsertIndividualDataForSpotAd,
	/// which then applies both the view and the click.
	/// </summary>
	public void UpdateIndividualDataForSpotAdBannerClicked (string popupName, string clickedBannerName = "")
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Internet)
                {
					SpotAdIndividualData data = new SpotAdIndividualData ();
					Context.LoadAsync<SpotAdIndividualData> (UserProfile.uniqueId, result =>
					{
						if (result.Exception == null)
						{
							data = result.Result;
							if (data == null)
							{
								InsertIndividualDataForSpotAd (popupName, clickedBannerName);
							}
							else
							{
								var updateRequest = new UpdateItemRequest
								{
									TableName = spotAdIndividualDataTableName,
									Key = new Dictionary<string, AttributeValue>
									{
										{"UniqueId", new AttributeValue {S = UserProfile.uniqueId } } // Hash / Range refer to the key
									},
									UpdateExpression = "ADD #a :val",
									ExpressionAttributeNames = new Dictionary<string, string>
									{
										{"#a", clickedBannerName },
									},
									ExpressionAttributeValues = new Dictionary<string, AttributeValue>
									{
										{":val", new AttributeValue {N = "1"}},
									},
								};
								_client.UpdateItemAsync (updateRequest, (result1) =>
								{
									if (result1.Exception != null)
									{
										if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
										{
											DebugLogs ("UpdateIndividualDataForSpotAd", result1.Exception.Message);
										}
									}
									else
									{

									}
                                });
							}
						}
					});
				}
				else
                {
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
                    {
                        if (type != IpAddressManager.GameUser.Internet)
                        {
                            UpdateIndividualDataForSpotAdBannerClicked(popupName, clickedBannerName);
                        }
                    }));
                }
			}
		}
	}
    #endregion
	#region Constants
	/// <summary>
	/// Uses the same user-type gate as GetSpotAddData. Internet users are rechecked through the
	/// coroutine and scanned only if they are reclassified.
	/// </summary>
	public void GetAllConstantsValues ()
    {
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Internet)
		{
			GetAllConstantsValuesHelper (null);
		}
		else
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.Internet)
                {
                    GetAllConstantsValues();
                }
            }));
		}
	}

	/// <summary>
	/// Pages through fb_constants by recursing on LastEvaluatedKey and passes each item to
	/// FillFBConstantsData. Nothing further runs after the last page, and scan errors are ignored.
	/// </summary>
	public void GetAllConstantsValuesHelper (Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        var request = new ScanRequest
        {
            TableName = "fb_constants",
            ExclusiveStartKey = lastKeyEvaluated
        };
        _client.ScanAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attribute in result.Response.Items)
                {
                    FillFBConstantsData(attribute);
				}
				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetAllConstantsValuesHelper (result.Response.LastEvaluatedKey);
				} else
				{
				}
			}
		}
        );
	}
	#endregion
}
