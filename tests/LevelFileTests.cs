using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelFileTests : GameTest
{
	const BindingFlags Member = BindingFlags.Instance | BindingFlags.NonPublic;

	static void Set(GameEditor editor, string field, object value) => typeof(GameEditor).GetField(field, Member).SetValue(editor, value);

	static T Get<T>(GameEditor editor, string field) => (T)typeof(GameEditor).GetField(field, Member).GetValue(editor);

	[Fact]
	public void ALevelSavedInTheEditorWithFlowersABirdASwipeRowAndABeeJarPlaysWithThemOnTheBoardAndInTheObjectives()
	{
		// The editor scene over the bundled level 1 (8 rows of 7 plain cells): two flower cells,
		// a 2x2 bird at row 2, column 3, a swipe row and a bee jar, with their objectives.
		UserProfile.LevelName = "1";
		Example.Scenes.Lay("GameEditor");
		GameEditor editor = Object.FindObjectOfType<GameEditor>();
		EngineLoop.RunFrames(3);
		editor.BlockContainer.transform.Find("Block_6_0").tag = "48";
		editor.BlockContainer.transform.Find("Block_6_1").tag = "48";
		editor.CandyContainer.transform.Find("Candy_0_6").tag = "221";
		Get<List<string>>(editor, "HoneyBeereInfo").Add("1,2,5/5,-1/-1");
		Get<List<string>>(editor, "princessX")[0] = "2";
		Get<List<string>>(editor, "princessY")[0] = "3";
		Get<List<string>>(editor, "princessRow")[0] = "1";
		Get<List<string>>(editor, "princessCol")[0] = "1";
		Set(editor, "princess", true);
		Set(editor, "flower", true);
		Set(editor, "swipeRow", true);
		Get<List<bool>>(editor, "swipeRowId")[4] = true;
		typeof(GameEditor).GetMethod("SaveThisLevel", Member).Invoke(editor, null);
		string saved = File.ReadAllText(Path.Combine(DataPath, "Level-1.xml"));

		// Played from the booster screen of the booted game, in place of the bundled level.
		EngineLoop.Reset();
		BoardScene.Lay();
		EngineLoop.SetResource("Xmls/Levels/Level-1", new TextAsset(saved));
		GamePlay board = BoardScene.Play(1);

		Assert.Equal("Block_48", board._BlockList[6][0]._BlockOuterSprite.CurrentSprite.name);
		Assert.Equal("2", Slot("ObjFlower"));
		List<BlockManager> bird = Assert.Single(board.princessBlocks);
		Assert.Equal(new[] { "2_3", "2_4", "3_3", "3_4" }, bird.Select(b => b._Block.name));
		Assert.All(bird, b => Assert.NotNull(b._Block.Find("princess/glass/glassObject")));
		Assert.Equal("1", Slot("ObjPrincess"));
		Assert.True(board.objectives[4] && board.objectives[6]);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	static string Slot(string name)
	{
		return GamePlayUI.instance.ObjectiveRoot.Find(name + "/txt-Count").GetComponent<Text>().text;
	}
}
