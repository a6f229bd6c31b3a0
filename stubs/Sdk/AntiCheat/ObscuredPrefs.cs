// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredPrefs, a store of its own apart from PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using SdkStandIns;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Reads the file ObscuredPrefs.json in Application.persistentDataPath (a JSON object of keys to numbers
	/// or strings), the values that an earlier version of the game left there. Nothing else writes it.
	/// </summary>
	public static class ObscuredPrefs
	{
		private const string FileName = "ObscuredPrefs.json";

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Load().TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			if (Load().TryGetValue(key, out value))
			{
				if (value is long)
				{
					return (long)value;
				}
				if (value is double)
				{
					return (float)(double)value;
				}
			}
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Load().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		/// <summary>
		/// Nothing is set through this stand-in, so there is nothing to write.
		/// </summary>
		public static void Save()
		{
		}

		private static Dictionary<string, object> Load()
		{
			string path = Path.Combine(Application.persistentDataPath, FileName);
			Dictionary<string, object> values = File.Exists(path) ? SdkJson.Parse(File.ReadAllText(path)) as Dictionary<string, object> : null;
			return values ?? new Dictionary<string, object>();
		}
	}
}
