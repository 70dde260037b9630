using UnityEngine;
using System;
using System.Collections.Generic;
using LannoLin;

/// <summary>
/// Singleton that signs the player in to Google Play Games and gates achievements and leaderboard
/// screens on being connected.
/// </summary>
public class GameServices : Singleton<GameServices>
{
	public GameObject GoogleLoginSuccessful;
	[HideInInspector]
	public bool AuthenticationCalled = false;
	[HideInInspector]
	public string GPGSName = string.Empty;
	private List<string> AchievementsIds = new List<string>()
	{
		"CgkI46en2v8PEAIQAA",
		"CgkI46en2v8PEAIQAQ",
		"CgkI46en2v8PEAIQAg",
		"CgkI46en2v8PEAIQAw",
		"CgkI46en2v8PEAIQBA",
	};

	public static event Action<bool> AuthenticationResult;

	public static event Action<bool> onSignOut;

	private void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so each enable adds exactly one handler and a
		// result is not handled twice.
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		InitializeGameServices();
	}

	void Start()
	{
	}

	private void InitializeGameServices()
	{
		AuthenticateGameServicesStart();
	}

	/// <summary>
	/// Checks for active internet connection
	/// </summary>
	public bool isInternetAvailable()
	{
		// Creator mode counts as offline, so every sign-in and achievement call below is skipped
		// while it is on.
		if (GamePlayUI.withCreator)
		{
			return false;
		}

		// Only LAN or carrier data count as online; NotReachable returns false.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
				Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return true;
		}

		return false;
	}

	//authenticate player in game services at start
	private void AuthenticateGameServicesStart()
	{

		if (isInternetAvailable())
		{
			// The first run with internet always tries to connect once; after that it only
			// reconnects if the last sign-in succeeded and the user is not connected now.
			if(PlayerPrefs.GetInt("AuthenticateGameServicesCalled", 0) == 0)
			{
				PlayerPrefs.SetInt("AuthenticateGameServicesCalled", 1);
				AuthenticationCalled = true;
				GooglePlayConnection.Instance.Connect();
			}
			else if(!IsuserSignedIn() && PlayerPrefs.GetInt("isGPGSSucessfully", 0) == 1)
			{
				AuthenticateGameServices();	
			}
		}
	}

	//completely authenticate player 
	public void AuthenticateGameServices()
	{

		if (isInternetAvailable())
		{
			AuthenticationCalled = true;
			GooglePlayConnection.Instance.Connect();
		}
	}

	public void LogOutFromGameServices()
	{
		// Cleared before disconnecting so the next start does not reconnect automatically.
		PlayerPrefs.SetInt("isGPGSSucessfully", 0);
		if (IsuserSignedIn())
		{
			UM_GameServiceManager.Instance.Disconnect();
		}
	}


	/// <summary>
	/// When the players login success/failure
	/// </summary>
	private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if (result.IsSuccess)
		{
			// This flag decides whether AuthenticateGameServicesStart reconnects on a later
			// launch.
			PlayerPrefs.SetInt("isGPGSSucessfully", 1);
			//event to refresh data in social screen
			if (AuthenticationCalled && AuthenticationResult != null)
			{
				AuthenticationResult(true);
			}
		}
		else
		{
			PlayerPrefs.SetInt("isGPGSSucessfully", 0);
			//event to refresh data in social screen
			if (AuthenticationCalled && AuthenticationResult != null)
			{
				AuthenticationResult(false);
			}
		}
	}

	void OnUserSignedOut()
	{

		ShowLog("inside signOut");

		if (IsuserSignedIn())
		{
			UM_GameServiceManager.Instance.Disconnect();
		}

		if (onSignOut != null)
		{
			onSignOut(true);
		}
	}

	/// <summary>
	/// Checks if the user is signed in to gpgs
	/// </summary>
	public bool IsuserSignedIn()
	{
		// Needs both internet and a connected state, so going offline makes this false even while
		// the connection state is still connected.
		if (isInternetAvailable() && GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Maps ids 1 to 4 to fixed names; any other id, including 5, gives the walnuts name.
	/// </summary>
	string AchievementsName(int id)
	{
		if (id == 1)
		{
			return "unlock_episode_holiday_delight";
		}
		else if (id == 2)
		{
			return "unlock_christmas_carnival";
		}
		else if (id == 3)
		{
			return "level_50_complete";
		}
		else if (id == 4)
		{
			return "collect_100_red_cookies";
		}
		else
		{
			return "break_50_walnuts";
		}
	}

	/// <summary>
	/// Increment the achievements
	/// </summary>
	public void IncreamentAchievements(int ach_id, int stepToIncrease = 1)
	{
		// Ids are 1-based: 0 is rejected and the id may not exceed the list count, so with five
		// ids, 1 to 5 are accepted and 6 is not.
		if (AchievementsIds.Count >= ach_id && ach_id != 0 && IsuserSignedIn())
		{
			UM_GameServiceManager.Instance.IncrementAchievement(AchievementsName(ach_id), stepToIncrease);
		}
	}

	/// <summary>
	/// unlock achievements
	/// </summary>
	public void UnlockAchievements(int ach_id)
	{
		if (AchievementsIds.Count >= ach_id && ach_id != 0 && IsuserSignedIn())
		{
			UM_GameServiceManager.Instance.UnlockAchievement(AchievementsName(ach_id));
		}
	}

	/// <summary>
	/// Public function to show all the achievements of the player
	/// </summary>
	public void ShowAchievementsScreen()
	{

		if (IsuserSignedIn())
		{
			UM_GameServiceManager.Instance.ShowAchievementsUI();
		}
	}

	/// <summary>
	/// Public function to show overall leader board of the player
	/// </summary>
	public void ShowLeaderBoardScreen()
	{

		if (IsuserSignedIn())
		{
			UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		}
	}

	/// <summary>
	/// Public function to show single leader board of the player
	/// </summary>
	public void ShowSingleLeaderboard(int ach_id)
	{
	}

	/// <summary>
	/// Posting the new score to the leaderboard
	/// </summary>
	public void UpdateLeaderBoardScore(int ldr_id, int score)
	{
	}

	/// <summary>
	/// Logs the message.
	/// </summary>
	/// <param name="message">Message.</param>
	void ShowLog(string message)
	{
		if (Debug.isDebugBuild)
		{
		}


	}

	private void OnDisable()
	{
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
	}
}
