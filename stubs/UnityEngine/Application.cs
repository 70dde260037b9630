// Stand-in for Unity's Application: an Android player with no network (a test may report the device online,
// EngineLoop.SetInternetReachability; no network is used either way); paths on this machine.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string s_PersistentDataPath;

		/// <summary>Where the player keeps its files; EngineLoop.SetPersistentDataPath points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>A neutral bundle id, not the game's own.</summary>
		public static string identifier => "com.example.standin";
		public static RuntimePlatform platform => RuntimePlatform.Android;
		internal static NetworkReachability s_InternetReachability;
		public static NetworkReachability internetReachability => s_InternetReachability;
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Ends the frame loop: EngineLoop.Quit is set and RunFrames stops after the current frame.</summary>
		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}
	}
}
