using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class LivesTests : GameTest
{
	static LifeController LayLifeController()
	{
		return new GameObject("LifeController").AddComponent<LifeController>();
	}

	[Fact]
	public void LosingALevelTakesALifeThatTheRefillTimerGivesBack()
	{
		LifeController lives = LayLifeController();
		lives.lifeRefillTime = TimeSpan.FromSeconds(1);
		EngineLoop.RunFrames(1);

		// A level takes its life when it starts; only a completed level gives it back.
		lives.ReduceLife(1);
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal(lives.maxLivesCount - 1, lives.livesCount);

		Thread.Sleep(1000);
		EngineLoop.RunSeconds(1);
		Assert.Equal(lives.maxLivesCount, lives.livesCount);
		Assert.Equal(lives.maxLivesCount, PlayerPrefs.GetInt("LivesCount"));
	}

	[Fact]
	public void InfiniteLivesUseNoLife()
	{
		LifeController lives = LayLifeController();
		EngineLoop.RunFrames(1);

		lives.StartInfiniteTimer(3600);
		lives.ReduceLife(1);

		Assert.Equal(lives.maxLivesCount, lives.livesCount);
	}
}
