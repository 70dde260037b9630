using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's access to Facebook: login and logout, the player's profile, the friends who play,
/// their pictures, app requests, sharing and app events. Until a login succeeds the player is
/// known by DefaultId. A login hands the Facebook id to DataBaseManager, which finds or merges
/// the server profile and then calls GetOtherDataAfterVarification to load the friends.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	public static event Action<bool> OnLoginCompleted;
	public static event Action<bool> OnLogoutCompleted;
	public static event Action<List<AppRequestsData>> OnApprequestListReceived;
	/// <summary>Raised with a player's Facebook id once that player's picture is downloaded.</summary>
	public static event Action<string> OnImageDownloadCompleted;

	[HideInInspector]
	public bool isFBInitialized;
	/// <summary>Set by DataBaseManager when a login brings another account than the one before.</summary>
	[HideInInspector]
	public bool isUserChanged;
	[HideInInspector]
	public bool isTwitterAvaiable;
	[HideInInspector]
	public bool isInviteFriendAvaiable;

	[HideInInspector]
	public string MeId = Constants.DefaultServerUserId;
	[HideInInspector]
	public string MeName = string.Empty;
	[HideInInspector]
	public string MeGender = string.Empty;
	[HideInInspector]
	public string MeAge_Range = string.Empty;
	[HideInInspector]
	public string FBEmailId = string.Empty;

	/// <summary>Base address of the share banners, e.g. ".../level_completed_banner_1.jpg".</summary>
	[HideInInspector]
	public string FBBanner_Path = string.Empty;
	[HideInInspector]
	public string FBStoreLink = string.Empty;
	[HideInInspector]
	public string TWStoreLink = string.Empty;

	/// <summary>The friends who play, the player included once logged in.</summary>
	public List<PlayingFriendsData> lstPlayingFriendsData = new List<PlayingFriendsData>();
	/// <summary>Scores per level of the player and the friends.</summary>
	public List<FriendsLevelData> lstFriendsLevelData = new List<FriendsLevelData>();
	public List<PlayingFriendsData> lstInvitableFriendsData = new List<PlayingFriendsData>();
	/// <summary>Levels whose friends' scores have been fetched.</summary>
	public List<int> lstFetchedLevelNo = new List<int>();

	public TwitterManager twitterInstance = new TwitterManager();

	/// <summary>The id the player has before any Facebook login.</summary>
	public string DefaultId
	{
		get { return Constants.DefaultServerUserId; }
	}

	private static readonly string[] ReadPermissions = { "public_profile", "email", "user_friends" };

	protected override void Awake()
	{
		base.Awake();
		FBBanner_Path = KeyManager.Instance.GetPlugInKey("Facebook", "BannerPath", string.Empty);
		FBStoreLink = KeyManager.Instance.GetPlugInKey("Facebook", "StoreLink", string.Empty);
		TWStoreLink = KeyManager.Instance.GetPlugInKey("Twitter", "StoreLink", string.Empty);
	}

	void Start()
	{
		FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		isFBInitialized = FB.IsInitialized;
		if (isFBInitialized)
		{
			FB.ActivateApp();
			// A login kept from an earlier session: the same account, so only its data is loaded.
			if (FB.IsLoggedIn)
			{
				SetLoggedInUser();
				GetOtherDataAfterVarification();
			}
		}
	}

	#region Login

	public bool isUserLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Starts a Facebook login; OnLoginCompleted tells whether it succeeded.
	/// </summary>
	public void Login()
	{
		if (!isFBInitialized)
		{
			CallLoginCompleted(false);
			return;
		}
		FB.LogInWithReadPermissions(ReadPermissions, OnLoginResult);
	}

	void OnLoginResult(ILoginResult result)
	{
		if (!FB.IsLoggedIn || !string.IsNullOrEmpty(result.Error) || result.Cancelled)
		{
			CallLoginCompleted(false);
			return;
		}
		string previousFacebookId = MeId;
		SetLoggedInUser();
		PlayerPrefs.SetInt("isFacebookLoginSucessfully", 1);

		// With server sync the profile of this Facebook id is looked up first, and the friends are
		// loaded once it has been checked; without it they are loaded at once.
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			Singleton<DataBaseManager>.Instance.CheckIfUserProfileExist(MeId, previousFacebookId);
		}
		else
		{
			GetOtherDataAfterVarification();
		}
		CallLoginCompleted(true);
	}

	/// <summary>
	/// Takes the logged-in account's id, adds the player to the playing friends and asks for the
	/// profile.
	/// </summary>
	void SetLoggedInUser()
	{
		MeId = AccessToken.CurrentAccessToken.UserId;
		if (lstPlayingFriendsData.FindIndex(f => f.id == MeId) == -1)
		{
			PlayingFriendsData me = new PlayingFriendsData(MeId, MeName, UserProfile.LastUnlokedLevel);
			me.uniqueId = UserProfile.uniqueId;
			lstPlayingFriendsData.Add(me);
		}
		FB.API("/me?fields=id,name,gender,age_range,email", HttpMethod.GET, OnProfileReceived);
	}

	void OnProfileReceived(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
		{
			return;
		}
		IDictionary<string, object> profile = result.ResultDictionary;
		if (profile.ContainsKey("name"))
		{
			MeName = profile["name"].ToString();
			PlayingFriendsData me = lstPlayingFriendsData.Find(f => f.id == MeId);
			if (me != null)
			{
				me.name = MeName;
			}
		}
		if (profile.ContainsKey("gender"))
		{
			MeGender = profile["gender"].ToString();
		}
		if (profile.ContainsKey("age_range"))
		{
			Dictionary<string, object> ageRange = profile["age_range"] as Dictionary<string, object>;
			if (ageRange != null)
			{
				MeAge_Range = (ageRange.ContainsKey("min") ? ageRange["min"].ToString() : string.Empty) + "-" + (ageRange.ContainsKey("max") ? ageRange["max"].ToString() : string.Empty);
			}
		}
		if (profile.ContainsKey("email"))
		{
			FBEmailId = profile["email"].ToString();
		}
	}

	/// <summary>
	/// Logs out of Facebook. The player goes back to DefaultId; the friends and their scores are
	/// dropped, the player's own scores are kept under DefaultId.
	/// </summary>
	public void Logout()
	{
		string previousFacebookId = MeId;
		FB.LogOut();
		MeId = DefaultId;
		MeName = string.Empty;
		MeGender = string.Empty;
		MeAge_Range = string.Empty;
		FBEmailId = string.Empty;
		lstPlayingFriendsData.Clear();
		lstInvitableFriendsData.Clear();
		lstFetchedLevelNo.Clear();
		lstFriendsLevelData.RemoveAll(f => f.FB_Id != previousFacebookId);
		foreach (FriendsLevelData data in lstFriendsLevelData)
		{
			data.FB_Id = DefaultId;
		}
		if (OnLogoutCompleted != null)
		{
			OnLogoutCompleted(true);
		}
	}

	void CallLoginCompleted(bool isSuccess)
	{
		if (OnLoginCompleted != null)
		{
			OnLoginCompleted(isSuccess);
		}
	}

	#endregion

	#region Friends

	/// <summary>
	/// Called once the logged-in account is settled: loads the friends who play, their last levels
	/// (through DataBaseManager) and pictures, and the pending app requests.
	/// </summary>
	public void GetOtherDataAfterVarification()
	{
		if (!isUserLoggedIn())
		{
			return;
		}
		FB.API("/me/friends?fields=id,name&limit=5000", HttpMethod.GET, OnFriendsReceived);
		DownloadPicture(MeId);
		GetAppRequestData();
	}

	void OnFriendsReceived(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data"))
		{
			return;
		}
		List<object> friends = result.ResultDictionary["data"] as List<object>;
		if (friends == null)
		{
			return;
		}
		foreach (object item in friends)
		{
			Dictionary<string, object> friend = item as Dictionary<string, object>;
			if (friend == null || !friend.ContainsKey("id"))
			{
				continue;
			}
			string id = friend["id"].ToString();
			if (lstPlayingFriendsData.FindIndex(f => f.id == id) == -1)
			{
				string name = friend.ContainsKey("name") ? friend["name"].ToString() : string.Empty;
				lstPlayingFriendsData.Add(new PlayingFriendsData(id, name, 0));
				DownloadPicture(id);
			}
		}
		Singleton<DataBaseManager>.Instance.GetFriendsLastUnlockedLevels();
	}

	void DownloadPicture(string id)
	{
		FB.API("/" + id + "/picture?type=square&height=128&width=128", HttpMethod.GET, (result) =>
		{
			if (!string.IsNullOrEmpty(result.Error) || result.Texture == null)
			{
				return;
			}
			PlayingFriendsData friend = lstPlayingFriendsData.Find(f => f.id == id);
			if (friend != null)
			{
				friend.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
				friend.isImageDownloaded = true;
				if (OnImageDownloadCompleted != null)
				{
					OnImageDownloadCompleted(id);
				}
			}
		});
	}

	/// <summary>
	/// Asks for the app requests (lives and gifts) sent to the player; the list comes through
	/// OnApprequestListReceived.
	/// </summary>
	public void GetAppRequestData()
	{
		if (!isUserLoggedIn())
		{
			return;
		}
		FB.API("/me/apprequests", HttpMethod.GET, (result) =>
		{
			List<AppRequestsData> lstAppRequestsData = null;
			if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null && result.ResultDictionary.ContainsKey("data"))
			{
				List<object> requests = result.ResultDictionary["data"] as List<object>;
				if (requests != null)
				{
					lstAppRequestsData = new List<AppRequestsData>();
					foreach (object request in requests)
					{
						lstAppRequestsData.Add(new AppRequestsData());
					}
				}
			}
			if (OnApprequestListReceived != null)
			{
				OnApprequestListReceived(lstAppRequestsData);
			}
		});
	}

	#endregion

	#region Share

	/// <summary>
	/// Shares a link with a title, a description and a picture; onDone tells whether it was
	/// posted. Without a login nothing is shared.
	/// </summary>
	public void ShareMessage(string title, string description, string link, string imagePath, Action<bool> onDone)
	{
		if (!isUserLoggedIn())
		{
			if (onDone != null)
			{
				onDone(false);
			}
			return;
		}
		FB.ShareLink(ToUri(link), title, description, ToUri(imagePath), (result) =>
		{
			if (onDone != null)
			{
				onDone(string.IsNullOrEmpty(result.Error) && !result.Cancelled);
			}
		});
	}

	static Uri ToUri(string address)
	{
		Uri uri;
		return Uri.TryCreate(address, UriKind.Absolute, out uri) ? uri : null;
	}

	#endregion

	#region App events

	bool CanLogAppEvents()
	{
		return isFBInitialized && Constants.isAgeAbove13 && !GamePlayUI.withCreator;
	}

	public void LogAppEvent(string eventName, Dictionary<string, object> parameters)
	{
		if (CanLogAppEvents())
		{
			FB.LogAppEvent(eventName, null, parameters);
		}
	}

	/// <summary>Logs reaching a price step of in-app purchases, e.g. "4_99".</summary>
	public void LogAchievedInAppEvent(string priceTag)
	{
		LogAppEvent("Achieved_InApp_" + priceTag, null);
	}

	/// <summary>Logs reaching a count of watched ads, e.g. "5".</summary>
	public void LogAchievedVideoEvent(string count)
	{
		LogAppEvent("Achieved_Video_" + count, null);
	}

	/// <summary>Logs a paid purchase with its price in the store's currency.</summary>
	public void LogInAppEvents(long priceamountmicros, Dictionary<string, object> parameters, string currency)
	{
		if (CanLogAppEvents())
		{
			FB.LogPurchase((float)(priceamountmicros / 1000000.0), currency, parameters);
		}
	}

	#endregion
}
