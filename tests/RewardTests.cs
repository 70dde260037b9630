/*
 * Checks two rewards that depend on time. The daily reward is available when the last collection
 * is stored as yesterday's day of year and year; after collecting, a second session finds none.
 * The spin screen is built as an inactive prefab with the children its code finds by name. While
 * the free spin's timer still runs, pressing stop charges spin_purchase_coin from the balance.
 */
using System;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : GameTest
{
	/// <summary>Lays the daily reward manager as the boot scene does and lets its check run.</summary>
	static DailyRewardManager StartSession()
	{
		DailyRewardManager rewards = new GameObject("DailyRewardManager").AddComponent<DailyRewardManager>();
		EngineLoop.RunSeconds(0.5f);
		return rewards;
	}

	[Fact]
	public void TheDailyRewardIsGrantedOnceADay()
	{
		DateTime yesterday = DateTime.Now.AddDays(-1);
		// Day and year are stored apart and both come from yesterday's date, so the test holds
		// across a new year: on 1 January, yesterday is day 365 or 366 of the year before.
		PlayerPrefs.SetInt("LastDailyRewardCollectedDay", yesterday.DayOfYear);
		PlayerPrefs.SetInt("LastDailyRewardCollectedYear", yesterday.Year);

		DailyRewardManager rewards = StartSession();
		Assert.True(rewards.DailyRewardAvailable());
		rewards.DailyRewardCollected();

		EngineLoop.Reset();
		// A fresh manager after the reset checks again; a collection made the same day leaves no
		// reward.
		Assert.False(StartSession().DailyRewardAvailable());
	}

	static Transform Child(string name, Transform parent)
	{
		Transform child = new GameObject(name).transform;
		child.SetParent(parent);
		return child;
	}

	/// <summary>The spin wheel's prefab: both wheels, their lights, the stop buttons and the close button.</summary>
	static void LaySpinScreenPrefab()
	{
		GameObject prefab = new GameObject("SpinScreen");
		// The prefab stays inactive while its children are added and is activated only after it is
		// registered.
		prefab.SetActive(false);
		prefab.AddComponent<RectTransform>();
		SpinScreen spin = prefab.AddComponent<SpinScreen>();
		Transform wheel = Child("Wheel", prefab.transform);
		spin.MainSpin = Child("MainSpin", wheel);
		Child("BlueSpin", spin.MainSpin);
		Child("PinkSpin", spin.MainSpin);
		Transform lights = Child("Spins_lights", Child("Central", spin.MainSpin));
		Child("move", lights);
		Child("blink", lights);
		Child("btn-FreeStop", wheel);
		Transform paidStop = Child("btn-PaidStop", wheel);
		foreach (string state in new[] { "Gray_Stop", "Green-Stop" })
			Child("Text", Child("Reward-Panel", Child(state, paidStop))).gameObject.AddComponent<Text>();
		Child("btn-gems", prefab.transform);
		spin.CloseBtn = Child("btn-close", prefab.transform);
		spin.CloseBtn.gameObject.AddComponent<Image>();
		Child("Gray_Close", spin.CloseBtn);
		EngineLoop.SetResource("SpinScreen", prefab);
		prefab.SetActive(true);
	}

	[Fact]
	public void ASpinWhileTheFreeSpinTimerRunsCostsCoins()
	{
		LaySpinScreenPrefab();
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(10);
		// A known balance of 15 lets the charge be read off by subtraction: with a cost of 10, 5
		// would remain.
		UserProfile.AddCoins(15, true, "Free");
		// The free spin was used an hour ago: its timer has not run out.
		PlayerPrefs.SetString("PaidSpinEndTime", DateTime.UtcNow.AddHours(FirebaseController.remoteConfig.spin_timer - 1).ToString());

		SpinScreen spin = StackManager.Instance.SpawnUIScreen("SpinScreen").GetComponent<SpinScreen>();
		EngineLoop.RunSeconds(1);
		// Stopping while the timer runs takes the paid path.
		spin.OnStopButtonPressed();

		Assert.Equal(15 - FirebaseController.remoteConfig.spin_purchase_coin, UserProfile.CoinBalance);
		Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
	}
}
