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
	}
}
