// Stand-in for Prime31 P31Prefs: hands every call on to the engine's PlayerPrefs.
using UnityEngine;

namespace Prime31
{
	public static class P31Prefs
	{
		public static bool hasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void removeObjectForKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static void removeAll()
		{
			PlayerPrefs.DeleteAll();
		}

		public static void synchronize()
		{
			PlayerPrefs.Save();
		}

		public static void setInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static int getInt(string key)
		{
			return PlayerPrefs.GetInt(key);
		}

		public static void setFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static float getFloat(string key)
		{
			return PlayerPrefs.GetFloat(key);
		}

		public static void setString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static string getString(string key)
		{
			return PlayerPrefs.GetString(key);
		}

		/// <summary>
		/// Kept as the int 1 or 0, as Prime31 does.
		/// </summary>
		public static void setBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	}
}
