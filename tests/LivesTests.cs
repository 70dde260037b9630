/*
 * Checks the life count in two ways. In the first test, a lost level takes one life, and the
 * refill timer returns it once the whole refill time has passed on the test clock. In the second,
 * a running infinite-lives timer stops ReduceLife from taking any life.
 */
using System;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class LivesTests : GameTest
{
	/// <summary>
	/// Only the controller, with no board or boot scene around it; the caller runs one frame before
	/// using it.
	/// </summary>
	static LifeController LayLifeController()
	{
		return new GameObject("LifeController").AddComponent<LifeController>();
	}

	[Fact]
	public void LosingALevelTakesALifeThatTheRefillTimerGivesBack()
	{
		BoardScene.Lay();
		LifeController lives = LifeController.Instance;
		Assert.Equal(lives.maxLivesCount, lives.livesCount);

		// A level takes its life when it starts; only a completed level gives it back.
		BoardScene.EditLevel(1, "<NoOfMoves>20<", "<NoOfMoves>1<", "<TargetScore>2000<", "<TargetScore>900000<");
		GamePlay board = BoardScene.Play(1);
		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);
		StackManager.Instance.OnBackButtonPressed();
		EngineLoop.RunSeconds(2f);
		Assert.Equal("LevelFail", StackManager.Instance.PeekScreen().name);
		Assert.Equal(lives.maxLivesCount - 1, lives.livesCount);

		// One minute short of the refill time gives nothing back. The last minute completes the
		// refill, and the full count is also written to PlayerPrefs.
		UnbiasedTime.TestAdvance(lives.lifeRefillTime - TimeSpan.FromMinutes(1));
		EngineLoop.RunSeconds(1f);
		Assert.Equal(lives.maxLivesCount - 1, lives.livesCount);
		UnbiasedTime.TestAdvance(TimeSpan.FromMinutes(1));
		EngineLoop.RunSeconds(1f);
		Assert.Equal(lives.maxLivesCount, lives.livesCount);
		Assert.Equal(lives.maxLivesCount, PlayerPrefs.GetInt("LivesCount"));
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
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
