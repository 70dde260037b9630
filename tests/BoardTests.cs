using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests : GameTest
{
	public BoardTests()
	{
		BoardScene.Lay();
	}

	static string Slot(string name)
	{
		return GamePlayUI.instance.ObjectiveRoot.Find(name + "/txt-Count").GetComponent<Text>().text;
	}

	void NoErrors()
	{
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ALevelFileGivesTheBoardItsOrdersMovesAndColouredPieces()
	{
		GamePlay board = BoardScene.Play(3);

		Assert.True(board.objectives[2]);
		Assert.Equal(new[] { "0:20", "2:20" }, board.OrderDetails.Select(o => o.OrderNo + ":" + o.totalCount));
		Assert.Equal("20", Slot("img-gameobjective-2"));
		Assert.Equal(25, GamePlayUI.instance.moveCount);
		Assert.Equal(5, GameProcess.instance.ColorComb.Count);
		Assert.Equal(81, board.totalUsebleBlockList.Count);
		Assert.All(board.totalUsebleBlockList, b => Assert.Matches("^Candy_[1-5]", b._Candy.name));
		Assert.Equal("3", PlayerPrefs.GetString("lastPlayedLevel"));
		NoErrors();
	}

	[Fact]
	public void ASwapThatMatchesScoresUsesAMoveAndClearsJelly()
	{
		// Every plain cell of level 2 gets a jelly layer, so any match clears some.
		BoardScene.EditLevel(2, "46", "43");
		GamePlay board = BoardScene.Play(2);
		int jelly = board.jellyCounter;

		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);

		Assert.Equal(24, GamePlayUI.instance.moveCount);
		Assert.True(board.levelScore > 0);
		Assert.True(board.jellyCounter < jelly);
		Assert.Equal(board.jellyCounter.ToString(), Slot("ObjJelly"));
		NoErrors();
	}

	[Fact]
	public void RunningOutOfMovesShortOfTheTargetOffersARescueAndDecliningItFailsTheLevel()
	{
		BoardScene.EditLevel(1, "<NoOfMoves>20<", "<NoOfMoves>1<", "<TargetScore>2000<", "<TargetScore>900000<");
		GamePlay board = BoardScene.Play(1);

		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);
		Assert.Equal("Rescue", StackManager.Instance.PeekScreen().name);

		// The back button declines the rescue.
		StackManager.Instance.OnBackButtonPressed();
		EngineLoop.RunSeconds(2f);
		Assert.Equal("LevelFail", StackManager.Instance.PeekScreen().name);
		NoErrors();
	}

	[Fact]
	public void ReachingTheTargetScoreCompletesTheLevelAndKeepsItsScore()
	{
		BoardScene.EditLevel(1, "<NoOfMoves>20<", "<NoOfMoves>1<", "<TargetScore>2000<", "<TargetScore>20<");
		GamePlay board = BoardScene.Play(1);

		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);
		Assert.Equal("LevelComplete", StackManager.Instance.PeekScreen().name);
		Assert.Equal(board.levelScore, UserProfile.instance.GetLevelData(1).LevelScore);
		NoErrors();
	}

	[Fact]
	public void PlayOnTheBoosterScreenStartsTheLevelWithTheArmedExtraMovesAndTakesALife()
	{
		PlayerPrefs.SetInt("Power_6_Status", 1);
		UserProfile.instance.SetPowerCount(6, 2);
		int lives = LifeController.Instance.livesCount;
		BoostScreen boost = BoardScene.OpenBoostScreen(1);
		boost.OnPowerClick(6);

		BoardScene.Play(boost);

		Assert.Equal(lives - 1, LifeController.Instance.livesCount);
		Assert.Equal(23, GamePlayUI.instance.moveCount);
		Assert.Equal(1, UserProfile.instance.GetPowerCount(6));
		NoErrors();
	}

	[Fact]
	public void TheHammerClearsAPieceWithoutUsingAMove()
	{
		// A target out of reach, so that no cascade ends the level.
		BoardScene.EditLevel(1, "<TargetScore>2000<", "<TargetScore>900000<");
		UserProfile.instance.SetPowerCount(1, 3);
		GamePlay board = BoardScene.Play(1);
		BlockManager cell = board._BlockList[4][3];
		GameObject piece = cell._Candy;

		GamePlayUI.instance.OnPowerSelected(GamePlayUI.instance.PowerPanel.transform.Find("Powers-Panel/Power-1"));
		EngineLoop.RunSeconds(0.6f);
		BoardScene.Touch(cell);

		Assert.Equal(20, GamePlayUI.instance.moveCount);
		Assert.Equal(2, UserProfile.instance.GetPowerCount(1));
		Assert.NotSame(piece, cell._Candy);
		NoErrors();
	}
}
