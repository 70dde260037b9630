// Stand-in for Unity's AssetBundle and Caching: no bundle ships, so LoadFromFile finds none (null), as
// Unity does for a missing file; the cache holds nothing.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path)
		{
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return null;
		}

		public Object LoadAsset(string name, System.Type type)
		{
			return null;
		}
	}

	public static class Caching
	{
		public static bool CleanCache()
		{
			return true;
		}
	}
}
