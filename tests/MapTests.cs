/*
 * Drives the booted game through its map and episode paths: winning the newest level on the level
 * complete screen, episodes whose files were already saved in persistent storage, a level file
 * fetched from the folder named by GAME_S3_FOLDER, and the map opened on a first and a second
 * launch. Each test lays the LoadingScene and runs the engine loop for some seconds so startup
 * finishes before it asserts. Tests that change the total level count put it back before their
 * asserts, because UserProfile statics outlive EngineLoop.Reset.
 */
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>
	/// Adds a named child object; rect gives it a RectTransform first, and SetParent with false
	/// keeps its local position rather than its world one.
	/// </summary>
	static Transform Child(Transform parent, string name, bool rect = false)
	{
		GameObject child = new GameObject(name);
		if (rect)
			child.AddComponent<RectTransform>();
		child.transform.SetParent(parent, false);
		return child.transform;
	}

	/// <summary>
	/// The level complete screen as its prefab holds it (title, score and the bottom buttons), for the
	/// level the board has just won with the given score.
	/// </summary>
	static LevelComplete LayLevelComplete(int score)
	{
		// The screen stays inactive, so adding LevelComplete runs none of its Awake or Start; the
		// test calls UpdateLevelData itself.
		GameObject screen = new GameObject("LevelComplete");
		screen.SetActive(false);
		LevelComplete complete = screen.AddComponent<LevelComplete>();
		Transform title = Child(screen.transform, "Title");
		complete.ScoreTitleText = Child(title, "Text").gameObject.AddComponent<Text>();
		foreach (string name in new[] { "Text-Reward", "Text-RewardTitle", "Image" })
			Child(title, name);
		complete.ScoreText = Child(screen.transform, "Score").gameObject.AddComponent<Text>();
		Transform main = Child(Child(screen.transform, "LevelComplete-Content"), "MainContent");
		Child(main, "Text-Content", true);
		Transform buttons = Child(main, "Bottom-Panel", true);
		foreach (string name in new[] { "btn-next", "btn-rate", "btn-share" })
			Child(buttons, name);

		GameObject board = new GameObject("GamePlay");
		board.SetActive(false);
		// The static GameProcess.instance is replaced by a fresh inactive component holding the
		// won score.
		GameProcess.instance = board.AddComponent<GameProcess>();
		GameProcess.instance.TotalLevelScore = score;
		// The current level's data gets the same score and 2 stars and becomes LevelComplete's
		// static levData.
		LevelData level = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
		level.LevelScore = score;
		level.LevelStar = 2;
		LevelComplete.levData = level;
		return complete;
	}

	[Fact]
	public void WinningTheNewestLevelUnlocksTheNextAndSavesItsScore()
	{
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);
		// A fresh launch has only level 1 unlocked; making it the current level makes it the
		// newest one, so winning it should move LastUnlokedLevel from 1 to 2.
		Assert.Equal(1, UserProfile.LastUnlokedLevel);
		UserProfile.SetCurrentLevel(1);

		LevelComplete complete = LayLevelComplete(4200);
		// Unity starts no coroutine on an inactive object's component, so UpdateLevelData runs on
		// UserProfile.instance.
		UserProfile.instance.StartCoroutine(complete.UpdateLevelData());
		EngineLoop.RunSeconds(3f);

		Assert.Equal(2, UserProfile.LastUnlokedLevel);
		// Reads LevelData.xml back from persistent storage and picks the element whose LevelNo
		// attribute is "1".
		XElement saved = XMLParser.ParseXML("LevelData.xml", XMLParser.FileLocation.PersistantResource, true).Root.Elements("level").First(l => l.Attribute("LevelNo").Value == "1");
		Assert.Equal("4200", saved.Attribute("LevelScore").Value);
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ADownloadedEpisodeWhoseFilesAreAllOnDiskAddsItsLevelsToTheMap()
	{
		// The episode after the built-in ones was downloaded in an earlier session, as the server's
		// episode download saves it: its descriptor and its 30 level files.
		int episode = UserProfile.TotalLevels / UserProfile.EpisodeTotalLevels + 1;
		// For example, with 60 built-in levels and 30 per episode, episode is 3 and the files
		// cover levels 61 to 90.
		int firstLevel = UserProfile.TotalLevels + 1;
		int lastLevel = UserProfile.TotalLevels + UserProfile.EpisodeTotalLevels;
		// The rate popup level (firstLevel + 9) and the hard level (firstLevel + 24) are the
		// values asserted after startup.
		XDocument episodeFile = XDocument.Parse("<Episode><TotalLevels value=\"30\"/><EpisodeNumber value=\"" + episode + "\"/><EpisodeName value=\"Isle\"/>"
			+ "<Frequencies><RateButton value=\"0\"/><RatePopup value=\"" + (firstLevel + 9) + "\"/><FbLogin value=\"0\"/></Frequencies>"
			+ "<HardLevelDetails value=\"" + (firstLevel + 24) + "\"/></Episode>");
		SaveDownloaded("Episode-" + episode + ".xml", episodeFile);
		for (int level = firstLevel; level <= lastLevel; level++)
			SaveDownloaded("Level-" + level + ".xml", XDocument.Parse("<Level><NoOfColors>4</NoOfColors></Level>"));
		PlayerPrefs.SetInt("LevelUpdateForVersion_1.2.1", lastLevel);
		PlayerPrefs.SetInt("RuntimeEpisode_" + episode + "_xmlDownloaded", 1);

		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(5f);
		// Read first, then reset to the built-in count before any assert, so a failing assert
		// can't leave the extra levels for later tests.
		int totalLevels = UserProfile.TotalLevels;
		UserProfile.SetTotalLevel(firstLevel - 1);

		Assert.Equal(lastLevel, totalLevels);
		Assert.Contains(UpdateManager.Instance.EpisodeDetails, e => e.EpisodeNumber == episode && e.IsDone);
		Assert.Contains(firstLevel + 24, UserProfile.instance.HardLevelDataFromList);
		Assert.Contains(firstLevel + 9, UpdateManager.Instance.rateusPopupFrequency);
		// The episode's registration is logged as errors by the game itself; nothing may throw.
		Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
	}

	[Fact]
	public void AnEpisodeFileThatFailsToDownloadThrowsNothingAndItsOtherMissingFileIsSaved()
	{
		// As above, but two level files were never saved; the server holds only the second.
		int episode = UserProfile.TotalLevels / UserProfile.EpisodeTotalLevels + 1;
		int firstLevel = UserProfile.TotalLevels + 1;
		int lastLevel = UserProfile.TotalLevels + UserProfile.EpisodeTotalLevels;
		SaveDownloaded("Episode-" + episode + ".xml", XDocument.Parse("<Episode><TotalLevels value=\"30\"/><EpisodeNumber value=\"" + episode + "\"/></Episode>"));
		// Starts at firstLevel + 2, so the files for firstLevel and firstLevel + 1 are both
		// absent.
		for (int level = firstLevel + 2; level <= lastLevel; level++)
			SaveDownloaded("Level-" + level + ".xml", XDocument.Parse("<Level><NoOfColors>4</NoOfColors></Level>"));
		// Only firstLevel + 1 is placed in the served folder, so fetching firstLevel fails and
		// fetching firstLevel + 1 succeeds.
		string served = System.IO.Path.Combine(DataPath, "s3", "fruitblast", "runtime-episodes", "episode-" + episode + "-xmls");
		System.IO.Directory.CreateDirectory(served);
		System.IO.File.WriteAllText(System.IO.Path.Combine(served, "Level-" + (firstLevel + 1) + ".xml"), "<Level><NoOfColors>5</NoOfColors></Level>");
		System.Environment.SetEnvironmentVariable("GAME_S3_FOLDER", System.IO.Path.Combine(DataPath, "s3"));
		PlayerPrefs.SetInt("LevelUpdateForVersion_1.2.1", lastLevel);
		PlayerPrefs.SetInt("RuntimeEpisode_" + episode + "_xmlDownloaded", 1);
		// Online, so startup tries to fetch the missing files.
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		try
		{
			Example.Scenes.Lay("LoadingScene");
			EngineLoop.RunSeconds(5f);
		}
		finally
		{
			// The variable is process-wide, so it is cleared in finally even if startup throws.
			System.Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
		UserProfile.SetTotalLevel(firstLevel - 1);

		Assert.NotNull(UserProfile.instance.CheckIfLevelExists("Level-" + (firstLevel + 1), XMLParser.PersistantDirectory.Episodelevels.ToString()));
		Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
	}

	[Fact]
	public void OpeningTheMapOnTheSecondLaunchQuitsTheGameWhoseIdentifierIsNotTheProductsOwn()
	{
		int totalLevels = UserProfile.TotalLevels;
		// Each pass resets the engine and boots again; only the second pass expects
		// EngineLoop.Quit, and the map stays the top screen on both.
		for (int launch = 1; launch <= 2; launch++)
		{
			EngineLoop.Reset();
			MapScreen.SetPrefabs();
			Example.Scenes.Lay("LoadingScene");
			EngineLoop.RunSeconds(5f);
			UserProfile.SetTotalLevel(UserProfile.EpisodeTotalLevels);
			LannoLin.Controllers.StackManager.Instance.SpawnUIScreen("EpisodeScreen", true, 1f, true);
			EngineLoop.RunSeconds(3f);

			Assert.Equal(launch == 2, EngineLoop.Quit);
			Assert.Equal("EpisodeScreen", LannoLin.Controllers.StackManager.Instance.PeekScreen().name);
		}
		UserProfile.SetTotalLevel(totalLevels);
		// The package name does not decode with this copy's key: the game logs that and compares.
		Assert.DoesNotContain(Errors, e => e.Contains("Exception"));
	}

	static void SaveDownloaded(string name, XDocument document)
	{
		// The name is encrypted and each '/' becomes '#', so the encrypted name stays a single
		// file name in the Episodelevels folder.
		XMLParser.SaveXMLToPath(document, DataEncryptor.Encrypt(name).Replace('/', '#'), XMLParser.PersistantDirectory.Episodelevels.ToString(), true);
	}
}
