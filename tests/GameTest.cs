using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine stand-in and a persistentDataPath (and so a PlayerPrefs file)
/// of the test's own, removed afterwards. Errors the game logs are collected in Errors.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;
	protected readonly List<string> Errors = new List<string>();

	protected GameTest()
	{
		EngineLoop.Reset();
		// Statics outlive EngineLoop.Reset in one test process; a new launch starts at level 1,
		// creator mode off until the settings are read, and no level type picked.
		UserProfile.SetCurrentLevel(1);
		GamePlayUI.withCreator = false;
		UserProfile.editorLevelType = string.Empty;
		// The same random board and draws on every run.
		UnityEngine.Random.InitState(1);
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		EngineLoop.SetPersistentDataPath(DataPath);
		EngineLoop.LogMessage = (type, message) =>
		{
			if (type == LogType.Error || type == LogType.Exception)
				Errors.Add(message);
		};
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		EngineLoop.LogMessage = null;
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
