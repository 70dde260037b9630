/*
 * Tests the Facebook connect flow against a local DynamoDB client store. The shared boot helper
 * logs out, empties the store, makes the player an adult and online, and registers a bare
 * "Facebook-Connection" prefab. It then boots to the main menu and can open the popup. With nobody
 * signed in, connecting must change nothing. After a test login, it must credit coins, set
 * BragLevel, and copy local level 1 to the server under that account.
 */
using Amazon.DynamoDBv2;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	/// <summary>
	/// An adult player online, with a build whose settings switch server sync on, at the main menu
	/// with the "Facebook-Connection" popup open (unless open is false).
	/// </summary>
	private static LoginToFacebook BootAndOpenFacebookConnection(bool open = true)
	{
		// Nobody is signed in on this device (a login of an earlier test in this process is gone).
		Facebook.Unity.FB.LogOut();
		// Empties the client's store so that rows from earlier tests don't affect this one.
		AmazonDynamoDBClient.ResetStore();
		PlayerPrefs.SetInt("userage", 20);
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		GameObject popup = new GameObject("Facebook-Connection");
		popup.SetActive(false);
		popup.AddComponent<RectTransform>();
		popup.AddComponent<LoginToFacebook>();
		EngineLoop.SetResource("Facebook-Connection", popup);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(6f);
		// Returns null when open is false; the settings test then opens the popup through the
		// settings panel itself.
		return open ? StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true).GetComponent<LoginToFacebook>() : null;
	}

	private static LevelData ServerLevel(int levelNo)
	{
		LevelData level = null;
		// The load completes through its callback; two frames let it run, and null is returned if
		// it never does.
		DataBaseManager.Instance.Context.LoadAsync<LevelData>(UserProfile.uniqueId, levelNo, r => level = r.Result);
		EngineLoop.RunFrames(2);
		return level;
	}

	[Fact]
	public void AFacebookLoginFromTheSettingsWithNobodySignedInEndsCancelledAndSyncsNothing()
	{
		BootAndOpenFacebookConnection(false);
		SettingsScreen settings = SettingsTests.LaySettingsPanel();
		EngineLoop.RunSeconds(1f);
		Assert.True(settings.BtnFacebookConnect.gameObject.activeSelf);
		settings.OnFacebookConnectButtonPressed();
		EngineLoop.RunSeconds(1f);
		LoginToFacebook popup = StackManager.Instance.PeekScreen().GetComponent<LoginToFacebook>();
		int coins = UserProfile.CoinBalance;

		popup.OnConnectButtonPressed(null);
		EngineLoop.RunSeconds(2f);

		Assert.False(FacebookManager.Instance.isUserLoggedIn());
		Assert.Equal(FacebookManager.Instance.DefaultId, FacebookManager.Instance.MeId);
		Assert.Equal("Facebook-Connection", StackManager.Instance.PeekScreen().name);
		Assert.True(InputController.canInput);
		Assert.Equal(coins, UserProfile.CoinBalance);
		Assert.Equal(0, PlayerPrefs.GetInt("isFacebookLoginSucessfully"));
		Assert.False(PlayerPrefs.HasKey("BragLevel"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AFirstFacebookLoginSendsTheLocalLevelsToTheServerUnderThatAccount()
	{
		LoginToFacebook popup = BootAndOpenFacebookConnection();
		LevelData level1 = UserProfile.instance.GetLevelData(1);
		level1.LevelScore = 4200;
		level1.LevelStar = 2;
		UserProfile.instance.UpdateLevelData(level1);
		int coins = UserProfile.CoinBalance;

		// The test login must come before the tap so that the connect succeeds with id "10001".
		Facebook.Unity.FB.TestLogIn("10001");
		popup.OnConnectButtonPressed(null);
		EngineLoop.RunSeconds(3f);

		Assert.Equal("MainMenu", StackManager.Instance.PeekScreen().name);
		Assert.Equal("10001", FacebookManager.Instance.MeId);
		// A first login credits 15 coins.
		Assert.Equal(coins + 15, UserProfile.CoinBalance);
		Assert.Equal(UserProfile.LastUnlokedLevel, PlayerPrefs.GetInt("BragLevel"));
		LevelData synced = ServerLevel(1);
		Assert.Equal("10001", synced.FB_Id);
		Assert.Equal(4200, synced.LevelScore);
		Assert.Equal(2, synced.LevelStar);
		Assert.Empty(Errors);
	}
}
