// Stand-in for the game server: the match's data file (Map.json beside this file): the map, the player spawn, round time, camera and the rest of Init.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GameServer
{
	/// <summary>
	/// Map objects are written in the wire form of Init's "mapObjects" entries ("mapId", "type",
	/// "modelId", transform, type extras); numbers of the game's enums are plain ints here.
	/// </summary>
	internal class MapData
	{
		private const string FileName = "Map.json";

		#region Fields

		/// <summary>Round length in milliseconds; 0 plays without a round end.</summary>
		internal int RoundTime = 120000;
		internal int RoundHurryTime;
		internal float AoiX = 20f;
		internal float AoiY = 12f;
		internal float Speed = 5.3f;
		internal float SprintSpeed = 8f;
		internal int Health = 100;
		internal float SpawnX;
		internal float SpawnY;

		/// <summary>The user's player entry (no transform: the player is not static).</summary>
		internal JsonElement Player;

		/// <summary>The weapon entry given for each weapon of the game; "modelId" and "mapId" are set by the server.</summary>
		internal JsonElement Weapon;

		internal List<JsonElement> Objects = new List<JsonElement>();

		/// <summary>Other MMO items that appear with the player: "mapId", "x", "y", "variables".</summary>
		internal List<JsonElement> Items = new List<JsonElement>();

		/// <summary>The tasks of Init by game mode name: {"Sandbox": [{"id", "value", "weaponType"}], ...}.</summary>
		internal JsonElement Tasks;

		/// <summary>Keys of the "d" response to a suicide.</summary>
		internal JsonElement Death;

		/// <summary>Keys copied into Init as they are (camera keys, netStatuses, ...).</summary>
		internal JsonElement Init;

		#endregion

		internal static MapData Load()
		{
			MapData map = new MapData();
			string path = FindFile();
			if (path == null)
			{
				Debug.LogError("GameServer: " + FileName + " not found");
				return map;
			}

			JsonElement root = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
			JsonElement value;
			if (root.TryGetProperty("roundTime", out value))
				map.RoundTime = value.GetInt32();
			if (root.TryGetProperty("roundHurryTime", out value))
				map.RoundHurryTime = value.GetInt32();
			if (root.TryGetProperty("aoi", out value))
			{
				map.AoiX = value[0].GetSingle();
				map.AoiY = value[1].GetSingle();
			}
			if (root.TryGetProperty("speed", out value))
				map.Speed = value.GetSingle();
			if (root.TryGetProperty("sprintSpeed", out value))
				map.SprintSpeed = value.GetSingle();
			if (root.TryGetProperty("health", out value))
				map.Health = value.GetInt32();
			if (root.TryGetProperty("spawn", out value))
			{
				map.SpawnX = value[0].GetSingle();
				map.SpawnY = value[1].GetSingle();
			}
			root.TryGetProperty("player", out map.Player);
			root.TryGetProperty("weapon", out map.Weapon);
			if (root.TryGetProperty("objects", out value))
				map.Objects.AddRange(value.EnumerateArray());
			if (root.TryGetProperty("items", out value))
				map.Items.AddRange(value.EnumerateArray());
			root.TryGetProperty("tasks", out map.Tasks);
			root.TryGetProperty("death", out map.Death);
			root.TryGetProperty("init", out map.Init);
			return map;
		}

		/// <summary>
		/// GameServer/Map.json in the output folder, else stubs/GameServer/Map.json in a folder above
		/// it or above the working folder.
		/// </summary>
		private static string FindFile()
		{
			string[] starts = { AppContext.BaseDirectory, Directory.GetCurrentDirectory() };
			foreach (string start in starts)
			{
				string candidate = Path.Combine(start, "GameServer", FileName);
				if (File.Exists(candidate))
					return candidate;

				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					candidate = Path.Combine(dir.FullName, "stubs", "GameServer", FileName);
					if (File.Exists(candidate))
						return candidate;
				}
			}
			return null;
		}
	}
}
