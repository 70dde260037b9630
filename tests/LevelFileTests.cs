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
	public void ALevelSavedInTheEditorPlaysWithItsPiecesOnTheBoardAndInTheObjectives()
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
		// A ring (rows 0-1, columns 0-1), a fruit pizza (rows 4-5, columns 0-1) and an ice cream
		// (rows 4-5, columns 5-6), each on cells of type 32; a teleporter from 0_3 to 6_5.
		foreach (string cell in new[] { "0_0", "0_1", "1_0", "1_1", "4_0", "4_1", "5_0", "5_1", "4_5", "4_6", "5_5", "5_6" })
		{
			editor.BlockContainer.transform.Find("Block_" + cell).tag = "32";
		}
		foreach (var (slots, values) in new[] { ("ringgg", new[] { "0", "0", "3" }), ("fruitPizza", new[] { "4", "0", "1" }), ("iceCream", new[] { "4", "5", "1", "3" }) })
		{
			string[] names = slots == "iceCream" ? new[] { "X", "Y", "Shape", "Count" } : new[] { "X", "Y", slots == "ringgg" ? "Health" : "Id" };
			for (int i = 0; i < names.Length; i++)
			{
				Get<List<string>>(editor, slots + names[i])[0] = values[i];
			}
			Set(editor, slots + "Used", true);
		}
		Get<List<string>>(editor, "teleportBlocks").AddRange(new[] { "0_3", "6_5" });
		// The bird's cover is of glass (type 26, one hit); the pizza's and the ring's orders (12,
		// 32) are left blank. Under the pizza, a swap of 6_2 and 7_2 makes a line of colour 1.
		foreach (string cell in new[] { "2_3", "2_4", "3_3", "3_4" })
		{
			editor.BlockContainer.transform.Find("Block_" + cell).tag = "26";
		}
		foreach (var (cell, colour) in new[] { ("6_0", "3"), ("6_1", "4"), ("6_2", "1"), ("7_0", "1"), ("7_1", "1"), ("7_2", "2") })
		{
			editor.CandyContainer.transform.Find("Candy_" + cell).tag = colour;
		}
		Set(editor, "order", true);
		Get<List<bool>>(editor, "Orders")[12] = Get<List<bool>>(editor, "Orders")[32] = true;
		// Red on 7_3, 7_4 and 6_5 (a swap with 7_5 matches row 7), a red candy bag on 7_6.
		foreach (var (cell, id) in new[] { ("7_3", "1"), ("7_4", "1"), ("6_5", "1"), ("7_5", "2"), ("7_6", "35") })
		{
			editor.CandyContainer.transform.Find("Candy_" + cell).tag = id;
		}
		typeof(GameEditor).GetMethod("SaveThisLevel", Member).Invoke(editor, null);
		string saved = File.ReadAllText(Path.Combine(DataPath, "Level-1.xml"));

		// Played from the booster screen of the booted game, in place of the bundled level.
		EngineLoop.Reset();
		BoardScene.Lay();
		BoardScene.Prefab("GamePlay/CandyBag", typeof(tk2dSprite));
		EngineLoop.SetResource("Xmls/Levels/Level-1", new TextAsset(saved));
		GamePlay board = BoardScene.Play(1);

		Assert.Equal("Block_48", board._BlockList[6][0]._BlockOuterSprite.CurrentSprite.name);
		Assert.Equal("2", Slot("ObjFlower"));
		List<BlockManager> bird = Assert.Single(board.princessBlocks);
		Assert.Equal(new[] { "2_3", "2_4", "3_3", "3_4" }, bird.Select(b => b._Block.name));
		Assert.All(bird, b => Assert.NotNull(b._Block.Find("princess/glass/glassObject")));
		Assert.Equal("1", Slot("ObjPrincess"));
		Assert.Equal(new[] { "4", "1" }, new[] { Slot("img-gameobjective-12"), Slot("img-gameobjective-32") });
		List<BlockManager> ring = Assert.Single(board.ringggBlocksList);
		Assert.Equal(new[] { "0_0", "0_1", "1_0", "1_1" }, ring.Select(b => b._Block.name));
		List<BlockManager> pizza = Assert.Single(board.fruitPizzaBlocksList);
		List<BlockManager> iceCream = Assert.Single(board.iceCreamBlocksList);
		Assert.Equal("5_6", iceCream[3]._Block.name);
		Assert.NotNull(iceCream[0]._Block.Find("popsicle/root/glass/crack5"));
		// A hit on each: the ring and the ice cream lose one of their 3 hits, the pizza one of
		// its 4 slices, and the ice cream's glass cracks.
		board.DowngradeBlockEnergy(ring[3], false);
		board.DowngradeBlockEnergy(pizza[3], false);
		board.DowngradeBlockEnergy(iceCream[3], false);
		Assert.Equal("2", ring[0]._Block.Find("health").GetComponent<TextMesh>().text);
		Assert.Equal("3", pizza[0]._Block.Find("health").GetComponent<TextMesh>().text);
		Assert.Equal("2", iceCream[0]._Block.Find("health").GetComponent<TMPro.TextMeshPro>().text);
		Assert.True(iceCream[0]._Block.Find("popsicle/root/glass/crack5").gameObject.activeSelf);
		List<BlockManager> teleport = Assert.Single(board.teleportObjectsList);
		Assert.Equal(new[] { "0_3", "6_5" }, teleport.Select(b => b._Block.name));
		Assert.All(teleport, b => Assert.NotNull(b._Block.Find("teleport/mask")));
		Assert.Equal(new[] { "0_3", "6_5", "7_5" }, Assert.Single(board.teleportColumns).Select(b => b._Block.name));
		Assert.True(board.objectives[4] && board.objectives[6]);
		// The match hits the bag beside it (3 to 2), which then leaves at the bottom of its column
		// with its health, and column 6 refills through the ice cream; the candy on the entry 0_3
		// comes out of the exit into column 5.
		GameObject carried = board._BlockList[0][3]._Candy;
		BoardScene.Swipe(board._BlockList[6][5], board._BlockList[7][5]);
		Assert.Equal("2", board.topCounter[board.topNo.IndexOf(36)]);
		Assert.All(new[] { 6, 7 }, row => Assert.NotNull(board._BlockList[row][6]._Candy));
		Assert.Contains(carried, new[] { board._BlockList[6][5]._Candy, board._BlockList[7][5]._Candy });

		// The glass off the bird's cover: the next move frees the bird and counts it. The cells
		// under the pizza emptied by the move's line refill through the pizza from the top.
		foreach (BlockManager b in bird)
		{
			board.DowngradeBlockEnergy(b, false);
		}
		BoardScene.Swipe(board._BlockList[6][2], board._BlockList[7][2]);
		Assert.Empty(board.princessBlocks);
		Assert.All(bird, b => Assert.Null(b._Block.Find("princess")));
		Assert.False(board.objectives[4]);
		Assert.Equal("0", Slot("ObjPrincess"));
		Assert.All(new[] { 6, 7 }.SelectMany(row => board._BlockList[row].Take(2)), b => Assert.NotNull(b._Candy));
		// A hit on the ring, the pizza and the ice cream before each move until all are done: they
		// leave the board's lists, the ring and pizza meet their orders, the ice cream's picture
		// goes, their cells refill, and a hit there scores no more.
		for (int move = 0; move < 3; move++)
		{
			board.DowngradeBlockEnergy(ring[3], false);
			board.DowngradeBlockEnergy(pizza[3], false);
			board.DowngradeBlockEnergy(iceCream[3], false);
			List<BlockManager> swap = board.FindPossibleMove();
			BoardScene.Swipe(swap[0], swap[1]);
		}
		Assert.Empty(board.ringggBlocksList);
		Assert.Empty(board.fruitPizzaBlocksList);
		Assert.Empty(board.iceCreamBlocksList);
		Assert.False(iceCream[0]._Block.Find("popsicle").gameObject.activeSelf);
		Assert.False(board.objectives[2]);
		Assert.All(ring.Concat(pizza).Concat(iceCream), b => Assert.NotNull(b._Candy));
		int score = board.levelScore;
		board.DowngradeBlockEnergy(ring[0], false);
		board.DowngradeBlockEnergy(pizza[0], false);
		Assert.Equal(score, board.levelScore);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	static string Slot(string name)
	{
		return GamePlayUI.instance.ObjectiveRoot.Find(name + "/txt-Count").GetComponent<Text>().text;
	}
}
