// Stand-in for Unity's SceneManager: loading a scene destroys the scene's objects (not those kept by
// DontDestroyOnLoad) at the end of the frame and asks the host (EngineLoop.SceneRequested) to lay the new one.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			EngineLoop.RequestScene(sceneName);
		}

		/// <summary>The stand-in has no build list: the scene is named by its index.</summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			EngineLoop.RequestScene(sceneBuildIndex.ToString());
		}
	}
}
