// Replaces NGUI: Localization, the key = value dictionary of the current language.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	static string mLanguage;

	/// <summary>
	/// The name of the loaded language (Load sets it to the asset's name).
	/// </summary>
	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	/// <summary>
	/// Replaces the dictionary with the asset's lines: "key = value" (split at the first '=',
	/// both sides trimmed, "\n" in a value becomes a line break). Empty lines, lines without '='
	/// and lines starting with "//" are skipped; a repeated key keeps the last value.
	/// </summary>
	public static bool Load(TextAsset asset)
	{
		if (asset == null)
		{
			return false;
		}
		Dictionary<string, string> dict = new Dictionary<string, string>();
		string text = asset.text ?? string.Empty;
		string[] lines = text.Split('\n');
		foreach (string raw in lines)
		{
			string line = raw.TrimEnd('\r');
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("//", StringComparison.Ordinal))
			{
				continue;
			}
			int eq = line.IndexOf('=');
			if (eq < 0)
			{
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			if (key.Length == 0)
			{
				continue;
			}
			string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			dict[key] = value;
		}
		mDictionary = dict;
		mLanguage = asset.name;
		return true;
	}

	/// <summary>
	/// The value of the key, or the key itself when it is missing.
	/// </summary>
	public static string Get(string key)
	{
		if (key == null)
		{
			return null;
		}
		string value;
		if (mDictionary.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}
}
