// Stand-in for the Unity engine: AssetBundle and Caching (no bundles are shipped: loads give null).
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle()
		{
		}

		public Object LoadAsset(string name)
		{
			return null;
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
	}
}
