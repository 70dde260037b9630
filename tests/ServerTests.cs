/*
 * Boots the game online and checks what it reads from and writes to the DynamoDB client's store,
 * which ResetStore empties: the profile's coins, the age gate, rows of fb_constants and the update
 * version prompt. Server rows are written before the boot, because the game reads them as the
 * session starts. SettingsTests.Rows reads a table back for the asserts.
 */
using System.Collections.Generic;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
	/// <summary>
	/// Starts the game (its settings switch server sync on) on a device that is online, for a player
	/// who answered the age gate earlier with this age.
	/// </summary>
	private void BootWithServerSync(int age = 20)
	{
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		PlayerPrefs.SetInt("userage", age);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(3f);
	}

	/// <summary>Rows the server's fb_constants table holds before the game starts.</summary>
	private static void ServerConstants(params string[] nameValuePairs)
	{
		AmazonDynamoDBClient.ResetStore();
		List<WriteRequest> rows = new List<WriteRequest>();
		// Arguments come in name, value pairs, so the count must be even; each pair becomes one
		// put request.
		for (int i = 0; i < nameValuePairs.Length; i += 2)
		{
			rows.Add(new WriteRequest { PutRequest = new PutRequest { Item = new Dictionary<string, AttributeValue>
			{
				{ "ConstantName", new AttributeValue { S = nameValuePairs[i] } },
				{ "ConstantValue", new AttributeValue { S = nameValuePairs[i + 1] } }
			} } });
		}
		// All pairs go into fb_constants in one batch write.
		new AmazonDynamoDBClient(null, RegionEndpoint.USWest2).BatchWriteItemAsync(new Dictionary<string, List<WriteRequest>> { { "fb_constants", rows } }, null);
	}

	[Fact]
	public void CoinsSavedInTheServerProfileAreLoadedBackAfterTheLocalDataIsCleared()
	{
		AmazonDynamoDBClient.ResetStore();
		BootWithServerSync();
		Assert.True(Constants.AWSSync);

		// The coins reach the server during the second of running; ClearAllLists then empties the
		// local data, taking the balance to 0.
		UserProfile.AddCoins(120);
		EngineLoop.RunSeconds(1f);
		DataBaseManager dataBase = Singleton<DataBaseManager>.Instance;
		dataBase.ClearAllLists(UserProfile.uniqueId);
		Assert.Equal(0, UserProfile.CoinBalance);

		// Reading the coins back restores 120, and the same amount is also counted as purchased
		// coin.
		dataBase.GetUserCoin();
		EngineLoop.RunSeconds(1f);
		Assert.Equal(120, UserProfile.CoinBalance);
		Assert.Equal(120, UserProfile.GetPurchasedCoin());
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheFirstSyncCreatesTheProfileAndAnswersAndItIsSavedForACurrentLevelNotYetPlayed()
	{
		AmazonDynamoDBClient.ResetStore();
		BootWithServerSync();
		DataBaseManager dataBase = Singleton<DataBaseManager>.Instance;
		// The first sync finds no row and creates it; its caller hears back.
		DataBaseManager.RequestStatus? firstSync = null;
		// The callback gets the status of the first sync, which creates the profile row.
		dataBase.UpdateUserProfileData(false, status => firstSync = status);
		EngineLoop.RunSeconds(1f);
		Assert.Equal(DataBaseManager.RequestStatus.Success, firstSync);

		UserProfile.SetCurrentLevel(2);
		UserProfile.AddCoins(50, false);
		dataBase.UpdateUserProfileData();
		EngineLoop.RunSeconds(1f);

		// DynamoDB numbers are strings in the N field, so the 50 coins read back as "50".
		Assert.Equal("50", SettingsTests.Rows("fb_userprofile")[0]["Coin"].N);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void APlayerAged13OrUnderSendsNothingToTheServer()
	{
		AmazonDynamoDBClient.ResetStore();
		// At age 12 sync stays off, so adding coins writes no fb_userprofile row.
		BootWithServerSync(age: 12);
		Assert.False(Constants.AWSSync);

		UserProfile.AddCoins(120);
		EngineLoop.RunSeconds(1f);
		Assert.Empty(SettingsTests.Rows("fb_userprofile"));
	}

	[Fact]
	public void ServerConstantsAreAppliedWhenTheSessionStarts()
	{
		ServerConstants("Session_Duration", "12", "AvgRetry_LevelUpto_20", "3", "LimitedOfferCapLimit", "30");
		BootWithServerSync();

		// Session_Duration is stored under the key SessionDuration; the other two keep their
		// server names.
		Assert.Equal(12, PlayerPrefs.GetInt("SessionDuration"));
		Assert.Equal(3, PlayerPrefs.GetInt("AvgRetry_LevelUpto_20"));
		Assert.Equal(30, PlayerPrefs.GetInt("LimitedOfferCapLimit"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnUpdateVersionNewerThanTheAppOnItsOwnPlatformAsksForTheUpdateScreen()
	{
		// Only the iOS version is set, and even 9.9.9 asks for nothing on this platform.
		ServerConstants("IOS_Update_Version", "9.9.9");
		BootWithServerSync();
		Assert.False(UserProfile.instance.doShowUpdateScreen);

		// After a reset, the Google version 1.3.0 is set and the update screen is requested.
		ServerConstants("Google_Update_Version", "1.3.0");
		EngineLoop.Reset();
		BootWithServerSync();
		Assert.True(UserProfile.instance.doShowUpdateScreen);
	}
}
