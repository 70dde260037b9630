using System;
using System.IO;
using LannoLin.Controllers;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game as the host would: lays the first scene (LoadingScene by default, or the
    /// scene named on the command line), runs the frame loop for a fixed span of game time, and
    /// prints the screen stack. The game's own scripts do the rest; what they log is printed as
    /// it happens.
    /// Set EXAMPLE_TEMP_DATA=1 to keep the player's files and PlayerPrefs in a fresh temporary
    /// folder instead of the engine's usual persistent data folder.
    /// </summary>
    public static class Program
    {
        private const float RunSeconds = 10f;

        public static int Main(string[] args)
        {
            string sceneName = args.Length > 0 ? args[0] : Scenes.LoadingScene;

            if (Environment.GetEnvironmentVariable("EXAMPLE_TEMP_DATA") == "1")
            {
                string dataPath = Path.Combine(Path.GetTempPath(), "example-data-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dataPath);
                EngineLoop.SetPersistentDataPath(dataPath);
            }
            Console.WriteLine("Persistent data: " + Application.persistentDataPath);

            EngineLoop.SceneRequested = Scenes.Lay;
            Scenes.Lay(sceneName);
            EngineLoop.RunSeconds(RunSeconds);

            Console.WriteLine();
            Console.WriteLine("After " + RunSeconds + " s of game time" + (EngineLoop.Quit ? " (the game quit)" : string.Empty) + ":");
            PrintScreenStack();
            return 0;
        }

        private static void PrintScreenStack()
        {
            StackManager stack = StackManager.Instance;
            if (stack == null)
            {
                Console.WriteLine("Screen stack: none (no StackManager in this scene)");
                return;
            }

            Console.WriteLine("Screen stack (top first):");
            if (stack.GameWindowStack.Count == 0)
                Console.WriteLine("  (empty)");
            foreach (GameObject screen in stack.GameWindowStack)
            {
                Console.WriteLine("  " + (screen == null ? "(destroyed)" : screen.name + (screen.activeSelf ? string.Empty : " (hidden)")));
            }
        }
    }
}
