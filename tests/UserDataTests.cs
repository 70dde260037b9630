/*
 * Checks that coins, level results, special event results and session records written through
 * UserProfile are still there after a simulated restart on the same device. Each test boots, acts,
 * calls Restart (reset the engine loop, then boot again), checks the reloaded values and expects
 * Errors to be empty.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UserDataTests : GameTest
{
	/// <summary>
	/// Laying the loading scene and running three seconds of engine time lets startup finish before
	/// any test reads UserProfile.
	/// </summary>
	private void Boot()
	{
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(3f);
	}

	/// <summary>Quits the game and starts it again on the same device (same files and PlayerPrefs).</summary>
	private void Restart()
	{
		EngineLoop.Reset();
		Boot();
	}

	[Fact]
	public void CoinsAddedArePersistedInTheUserFileAndLoadedOnTheNextStart()
	{
		Boot();
		Assert.True(File.Exists(Path.Combine(DataPath, "UserData.xml")));
		Assert.Equal(0, UserProfile.CoinBalance);

		// After the restart, both the balance and the free-coin count must read 75.
		UserProfile.AddCoins(75, true, "Free");
		Restart();

		Assert.Equal(75, UserProfile.CoinBalance);
		Assert.Equal(75, UserProfile.GetFreeCoin());
		Assert.Empty(Errors);
	}

	[Fact]
	public void ALevelResultSavedInTheLevelRecordIsReadBackAfterARestart()
	{
		Boot();
		LevelData level = UserProfile.instance.GetLevelData(1);
		level.LevelScore = 5400;
		level.LevelStar = 3;
		level.RemainingMoves = 4;
		UserProfile.instance.UpdateLevelData(level, true);
		Restart();

		LevelData saved = UserProfile.instance.GetLevelData(1);
		Assert.Equal(5400, saved.LevelScore);
		Assert.Equal(3, saved.LevelStar);
		Assert.Equal(4, saved.RemainingMoves);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ASpecialEventLevelResultIsReadBackWithItsScoreAfterARestart()
	{
		Boot();
		// The event level is read and saved under the current event name, and after the restart
		// GetSpecialEventLevelDetails runs before it is read back.
		string eventName = UserProfile.CurrentSpecialEvent;
		LevelData level = UserProfile.instance.GetLevelData(1, eventName);
		level.LevelScore = 4200;
		level.LevelStar = 2;
		UserProfile.instance.UpdateLevelData(level, true, eventName);
		Restart();

		UserProfile.instance.GetSpecialEventLevelDetails();
		LevelData saved = UserProfile.instance.GetLevelData(1, eventName);
		Assert.Equal(4200, saved.LevelScore);
		Assert.Equal(2, saved.LevelStar);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EachStartOpensANewSessionAndGoingToTheBackgroundRecordsTheEndOfTheCurrentOne()
	{
		Boot();
		int first = Singleton<SessionManager>.Instance.SessionCount;
		EngineLoop.RunSeconds(2f);
		// The pause must set a nonzero CompTime on session first, while the new session after the
		// restart still holds "0".
		EngineLoop.SendApplicationPause(true);
		Restart();

		Assert.Equal(first + 1, Singleton<SessionManager>.Instance.SessionCount);
		Assert.NotEqual("0", UserProfile.instance.GetSessionData(first).CompTime);
		Assert.Equal("0", UserProfile.instance.GetSessionData(first + 1).CompTime);
		Assert.Empty(Errors);
	}

	[Fact]
	public void APlayerWhoPlaysOnTheFirstSecondAndFourthDayHasThreeActiveDaysAndABusiestDayOfThreeSessions()
	{
		// One session on the first day, one on the next, then three on the fourth day.
		Boot();
		// The first Boot plus four resets and boots gives the five sessions asserted below, each
		// started after a clock shift.
		foreach (int daysLater in new[] { 1, 3, 3, 3 })
		{
			EngineLoop.Reset();
			UnbiasedTime.TestAdvance(TimeSpan.FromDays(daysLater));
			Boot();
		}

		Assert.Equal(5, UserProfile.SessionDetails.Count);
		Assert.Equal(3, UserProfile.instance.GetActivePlayingDay());
		Assert.Equal(3, UserProfile.instance.GetMaxSessionPerDay());
		Assert.Empty(Errors);
	}
}
