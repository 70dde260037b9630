/*
 * Runs level editor and creator mode flows end to end against the shared EngineLoop, StackManager
 * and UserProfile state. The editor test sets GameEditor's private fields through reflection,
 * saves the level, checks the XML on disk, then lays the scene again to read it back. The server
 * test serves a level file over a local HttpListener whose address goes to the game in
 * LEVELS_SERVER_URL, fetches it with LevelManager, and plays it through the creator's level
 * selector. Creator mode comes from rewriting the KeyManager settings text before the board scene
 * is laid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
	[Fact]
	public void ALevelEditedAndSavedInTheEditorIsWrittenAsXmlAndReadBackWithItsGridMovesObjectivesFallingDiamondsAndGoalPath()
	{
		UserProfile.LevelName = "1";
		GameEditor editor = LayEditor();
		// The frames let the scene's start-up run before the test overwrites the editor's values.
		EngineLoop.RunFrames(3);

		// What the editor's taps and windows set: playable cells, a lock and a candy, 33 moves,
		// the stars and the jelly objective.
		foreach (Transform block in editor.BlockContainer.transform)
			block.tag = "0";
		// Block_2_3 lands in the third BlockTag row (index 2) as its fourth value, which the check
		// of the saved file reads as "0,0,0,4".
		editor.BlockContainer.transform.Find("Block_2_3").tag = "4";
		// Likewise Candy_1_1 becomes the second value of CandyTag index 1, read back as "0,3,0".
		editor.CandyContainer.transform.Find("Candy_1_1").tag = "3";
		Set(editor, "moveORtime", "33");
		Set(editor, "jelly", true);
		Set(editor, "star3", "900");
		// Two blue diamonds fall from the top; the diamonds also have on-board counts and an exit column.
		Set(editor, "fromTop", true);
		((List<bool>)Get(editor, "top"))[54] = true;
		((List<string>)Get(editor, "topCount"))[54] = "2";
		((List<string>)Get(editor, "topCounter"))[54] = "1@2";
		// Stored and compared as the same string, in ColorDiamond on save and in colorDiamondCount
		// on load.
		Set(editor, "colorDiamondCount", "2@5");
		Set(editor, "diamondExitCol", "3");
		// A goal path on a board with no sticks.
		((List<List<string>>)Get(editor, "Goalpath"))[0].Add("3_4");
		// SaveThisLevel is private, so it is invoked by reflection; it writes Level-1.xml under
		// DataPath.
		Call(editor, "SaveThisLevel");

		XElement level = XDocument.Load(Path.Combine(DataPath, "Level-1.xml")).Root;
		Assert.Equal("0,0,0,4", string.Join(",", level.Element("Block").Elements("BlockTag").ElementAt(2).Value.Split(',').Take(4)));
		Assert.Equal("0,3,0", string.Join(",", level.Element("Candy").Elements("CandyTag").ElementAt(1).Value.Split(',').Take(3)));
		Assert.Equal("33", level.Element("NoOfMoves").Value);
		Assert.EndsWith(",900", level.Element("Star").Value);
		// Jelly takes the place of the score objective the bundled level had.
		Assert.Equal("False,True", string.Join(",", level.Element("Objectives").Value.Split(',').Take(2)));
		Assert.Equal("2@5", (string)level.Element("ColorDiamond"));
		Assert.Equal("3", (string)level.Element("ColorDiamondExitCol"));

		// The editor scene laid again opens the saved copy, not the bundled level.
		EngineLoop.Reset();
		editor = LayEditor();
		EngineLoop.RunFrames(3);
		Assert.Equal("4", editor.BlockContainer.transform.Find("Block_2_3").tag);
		Assert.Equal("3", editor.CandyContainer.transform.Find("Candy_1_1").tag);
		Assert.Equal("33", Get(editor, "moveORtime"));
		Assert.Equal("900", Get(editor, "star3"));
		Assert.Equal(true, Get(editor, "jelly"));
		Assert.Equal("2@5", Get(editor, "colorDiamondCount"));
		Assert.Equal("3", Get(editor, "diamondExitCol"));
		Assert.True(editor.BlockContainer.transform.Find("Block_3_4").Find("goalPath").gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LevelManagerFetchesALevelFromTheLevelServerThatTheBoardPlaysWhenPickedWithItsType()
	{
		// The server holds only the _MP variant of level 1: level 1 with 12 moves.
		string served = Path.Combine(DataPath, "served", "Set");
		Directory.CreateDirectory(served);
		string levelXml = Resources.Load<TextAsset>("Xmls/Levels/Level-1").text.Replace("<NoOfMoves>20<", "<NoOfMoves>12<");
		File.WriteAllText(Path.Combine(served, "Level-1_MP.xml"), levelXml);

		// Port 0 makes the OS pick a free port; the probe is stopped so HttpListener can bind that
		// port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(address);
		server.Start();
		// GetContextAsync throws once the server is closed in the finally block, which ends this
		// loop.
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = await server.GetContextAsync(); } catch (Exception) { return; }
				// A request for /Set/Level-1_MP.xml maps to DataPath/served/Set/Level-1_MP.xml;
				// any other path gets 404.
				string file = Path.Combine(DataPath, "served", context.Request.Url.AbsolutePath.TrimStart('/'));
				if (File.Exists(file))
					context.Response.OutputStream.Write(File.ReadAllBytes(file));
				else
					context.Response.StatusCode = 404;
				context.Response.Close();
			}
		});
		// Cleared again in finally so later tests do not reach this server.
		Environment.SetEnvironmentVariable("LEVELS_SERVER_URL", address);
		try
		{
			// The LevelManager screen, opened from the creator's panel.
			CreatorUI creator = BootCreator();
			GameObject screen = new GameObject("LevelManager");
			// Kept inactive while its fields are wired, so its Awake does not run before they are
			// set.
			screen.SetActive(false);
			LevelManager manager = screen.AddComponent<LevelManager>();
			manager.btnReplace = screen.AddComponent<Button>();
			manager.txtMessage = new GameObject("Message").AddComponent<Text>();
			manager.txtReplacedLevel = new GameObject("Replaced").AddComponent<Text>();
			manager.toggleEnableSortPath = screen.AddComponent<Toggle>();
			manager.inputFrom = new GameObject("From").AddComponent<InputField>();
			manager.inputTo = new GameObject("To").AddComponent<InputField>();
			manager.selectionList = screen.AddComponent<Dropdown>();
			manager.selectionList.options.Add(new Dropdown.OptionData("Set"));
			// Registered as the LevelManager resource, so the creator's button spawns a copy of
			// this object.
			EngineLoop.SetResource("LevelManager", screen);
			creator.btnOpenOptions.onClick.Invoke();
			creator.btnReplaceLevel.onClick.Invoke();
			// The copy on top of the stack is the live screen, not the template.
			manager = StackManager.Instance.PeekScreen().GetComponent<LevelManager>();

			manager.inputTo.text = "1";
			manager.OnReplaceButtonPressed(manager.btnReplace);
			// Polls frame by frame for the fetch to finish, giving up after 30 seconds of
			// wall-clock time.
			Stopwatch clock = Stopwatch.StartNew();
			while (manager.txtMessage.text != "REPLACE DONE" && clock.Elapsed.TotalSeconds < 30)
				EngineLoop.RunFrames(1);

			Assert.Equal("Replaced : ,1_MP", manager.txtReplacedLevel.text);
			// The fetched file is written byte for byte, and no plain Level-1.xml is created
			// beside it.
			Assert.Equal(levelXml, File.ReadAllText(Path.Combine(DataPath, "Level-1_MP.xml")));
			Assert.False(File.Exists(Path.Combine(DataPath, "Level-1.xml")));

			manager.OnCloseButtonPressed(manager.transform);
			EngineLoop.RunSeconds(1f);
			// Level type 3 plays the _MP file, which the 12 moves from the served copy prove.
			PlayPicked(creator, 3);
			Assert.Equal(12, GamePlayUI.instance.moveCount);
			Assert.Empty(Errors);
		}
		finally
		{
			Environment.SetEnvironmentVariable("LEVELS_SERVER_URL", null);
			server.Close();
		}
	}

	[Fact]
	public void InCreatorModeABundledLevelWithNoCreatorFilePlaysAndItsWinOpensTheWinScreen()
	{
		// Level 3 has no creator file, only its bundled one (here with one move).
		CreatorUI creator = BootCreator();
		// With one move, one swap wins the bundled Level-3.
		EngineLoop.SetResource("Xmls/Levels/Level-3", BoardScene.OneMoveLevel());
		GamePlay board = PlayPicked(creator, 0, "3");

		var move = board.FindPossibleMove();
		BoardScene.Swipe(move[0], move[1]);
		Assert.Equal("LevelComplete", StackManager.Instance.PeekScreen().name);
		Assert.Empty(Errors);
	}

	[Fact]
	public void NextLevelInTheSelectorDropsTheVariantAndStopsAtTheLastLevel()
	{
		// The selector screen over the main menu in the screen stack.
		StackManager stack = new GameObject("UICanvas").AddComponent<StackManager>();
		stack.GameWindowStack.Push(new GameObject("MainMenu"));
		GameObject screen = new GameObject("LevelSelector");
		stack.GameWindowStack.Push(screen);
		screen.SetActive(false);
		LevelSelector selector = screen.AddComponent<LevelSelector>();
		selector.inputLevelNo = screen.AddComponent<InputField>();
		selector.dropDown = screen.AddComponent<Dropdown>();
		// From "2999_H" the next button drops the suffix to "3000"; a second press stays at 3000,
		// as it is the last level.
		UserProfile.LevelName = "2999_H";
		screen.SetActive(true);

		selector.OnNextButtonPressed();
		Assert.Equal("3000", UserProfile.LevelName);
		selector.OnNextButtonPressed();
		Assert.Equal("3000", selector.inputLevelNo.text);
		Assert.Equal(3000, UserProfile.CurrentLevel);

		// Restores the shared profile so later tests start at level 1.
		UserProfile.LevelName = "1";
		UserProfile.SetCurrentLevel(1);
	}

	/// <summary>
	/// The game booted with creator mode switched on in its settings; the creator's panel shows.
	/// </summary>
	static CreatorUI BootCreator()
	{
		// The player's age is known from an earlier start.
		PlayerPrefs.SetInt("userage", 20);
		string settings = Resources.Load<TextAsset>("Settings/KeyManager").text;
		// Settings must be replaced before the scene is laid, as the boot reads withCreator then.
		EngineLoop.SetResource("Settings/KeyManager", new TextAsset(settings.Replace("\"withCreator\" value=\"false\"", "\"withCreator\" value=\"true\"")));
		BoardScene.Lay();
		CreatorUI creator = GameObject.Find("UICanvas").transform.Find("CreatorPanel").GetComponent<CreatorUI>();
		Assert.True(creator.gameObject.activeSelf);
		return creator;
	}

	/// <summary>
	/// Picks the level (1 unless given) with the dropdown's level type in the selector the
	/// creator's panel opens, and plays it.
	/// </summary>
	static GamePlay PlayPicked(CreatorUI creator, int levelType, string level = "1")
	{
		// An inactive template again, registered as the LevelSelector resource the creator's
		// button spawns.
		GameObject screen = new GameObject("LevelSelector");
		screen.SetActive(false);
		LevelSelector selector = screen.AddComponent<LevelSelector>();
		selector.inputLevelNo = screen.AddComponent<InputField>();
		selector.dropDown = screen.AddComponent<Dropdown>();
		EngineLoop.SetResource("LevelSelector", screen);
		creator.btnOpenOptions.onClick.Invoke();
		creator.btnSelectLevel.onClick.Invoke();

		selector = StackManager.Instance.PeekScreen().GetComponent<LevelSelector>();
		selector.inputLevelNo.text = level;
		// Setting the fields fires no handlers here, so each change handler is called by hand with
		// the same value.
		selector.OnInputValueChanged(level);
		selector.dropDown.value = levelType;
		selector.OnDropDownValueChanged(levelType);
		selector.OnPlayButtonPressed();
		// Nine seconds cover the move from the selector to a running board.
		EngineLoop.RunSeconds(9f);
		return GamePlay.instance;
	}

	static GameEditor LayEditor()
	{
		Example.Scenes.Lay("GameEditor");
		return UnityEngine.Object.FindObjectOfType<GameEditor>();
	}

	/// <summary>
	/// Only private instance members match; for any other name GetField or GetMethod returns null,
	/// and Get, Set or Call then throws.
	/// </summary>
	const BindingFlags Member = BindingFlags.Instance | BindingFlags.NonPublic;

	static object Get(GameEditor editor, string field) => typeof(GameEditor).GetField(field, Member).GetValue(editor);

	static void Set(GameEditor editor, string field, object value) => typeof(GameEditor).GetField(field, Member).SetValue(editor, value);

	static void Call(GameEditor editor, string method) => typeof(GameEditor).GetMethod(method, Member).Invoke(editor, null);
}
