// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string k_FileName = "PlayerPrefs.json";

		static Dictionary<string, object> s_Values;
		static string s_FilePath;

		/// <summary>The values, read from the data folder on first use; they are saved back to that same file.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_FilePath = Path.Combine(Application.persistentDataPath, k_FileName);
					s_Values = Read(s_FilePath);
				}
				return s_Values;
			}
		}

		#region Get and set

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		#endregion

		#region File

		/// <summary>
		/// Values reach the file only through Save or Unload; Unity also writes them to storage on
		/// its own when the application quits.
		/// </summary>
		public static void Save()
		{
			if (s_Values == null)
			{
				return;
			}
			Dictionary<string, string[]> entries = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				if (pair.Value is int)
				{
					entries[pair.Key] = new[] { "int", ((int)pair.Value).ToString(CultureInfo.InvariantCulture) };
				}
				else if (pair.Value is float)
				{
					entries[pair.Key] = new[] { "float", ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) };
				}
				else
				{
					entries[pair.Key] = new[] { "string", (string)pair.Value };
				}
			}
			File.WriteAllText(s_FilePath, JsonSerializer.Serialize(entries));
		}

		static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			Dictionary<string, string[]> entries = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
			foreach (KeyValuePair<string, string[]> pair in entries)
			{
				switch (pair.Value[0])
				{
					case "int":
						values[pair.Key] = int.Parse(pair.Value[1], CultureInfo.InvariantCulture);
						break;
					case "float":
						values[pair.Key] = float.Parse(pair.Value[1], CultureInfo.InvariantCulture);
						break;
					default:
						values[pair.Key] = pair.Value[1];
						break;
				}
			}
			return values;
		}

		/// <summary>Saves and forgets the values, so that the next access reads the (maybe other) data folder again (EngineHost.Reset).</summary>
		internal static void Unload()
		{
			Save();
			s_Values = null;
			s_FilePath = null;
		}

		#endregion
	}
}
