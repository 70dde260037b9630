/*
 * Checks the two scenes the game can start in. The first test boots LoadingScene twice, resetting
 * the engine in between. Both boots must reach the main menu and write the player's XML files, and
 * the launch counter must count each launch. The second test lays the GameEditor scene and checks
 * its block and candy containers.
 */
using System.IO;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootSceneLoadsThePlayersFilesAndShowsTheMainMenuCountingEachLaunch()
	{
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);

		Assert.Contains(StackManager.Instance.GameWindowStack, screen => screen.name == "MainMenu");
		Assert.True(MainScene.isGameLoaded);
		foreach (string file in new[] { "LevelData.xml", "Theme_LevelData.xml", "UserData.xml", "PurchaseDetails.xml", "SessionDetails.xml" })
			Assert.True(File.Exists(Path.Combine(DataPath, file)), file);
		Assert.Equal(1, PlayerPrefs.GetInt("GameLaunchCount"));
		// Creator mode is off in the settings: its panel stays away.
		Assert.False(GameObject.Find("UICanvas").transform.Find("CreatorPanel").gameObject.activeSelf);

		// Reset ends the run but PlayerPrefs persist, so the second boot moves GameLaunchCount
		// from 1 to 2.
		EngineLoop.Reset();
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);

		Assert.Equal(2, PlayerPrefs.GetInt("GameLaunchCount"));
		Assert.Contains(StackManager.Instance.GameWindowStack, screen => screen.name == "MainMenu");
		Assert.Empty(Errors);
	}

	[Fact]
	public void EditorSceneBuildsItsBoardOfBlocksAndCandies()
	{
		Example.Scenes.Lay("GameEditor");
		EngineLoop.RunSeconds(2f);

		Assert.Empty(Errors);
		Transform blocks = GameObject.Find("GameEditor").transform.Find("BlockContainer");
		Assert.NotNull(blocks.Find("Block_0_0").GetComponent<tk2dSprite>());
		Assert.NotNull(GameObject.Find("GameEditor").transform.Find("CandyContainer/Candy_0_0"));
	}
}
