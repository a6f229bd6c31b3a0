// Stand-in for the Unity engine: AssetBundle and Caching (no bundles are shipped: loads give null).
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle()
		{
		}

		public static AssetBundle LoadFromFile(string path)
		{
			return null;
		}

		public Object LoadAsset(string name)
		{
			return null;
		}

		public Object LoadAsset(string name, System.Type type)
		{
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return null;
		}

		public bool Contains(string name)
		{
			return false;
		}

		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }

		public static long spaceOccupied { get { return 0; } }

		public static bool ClearCache()
		{
			return true;
		}
	}
}
