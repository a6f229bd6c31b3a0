// Stand-in for the Unity engine: Application, an Android player, with its log event.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		#region Platform

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>The build's version: GAME_APP_VERSION, else "1.0".</summary>
		public static string version
		{
			get { return Environment.GetEnvironmentVariable("GAME_APP_VERSION") ?? "1.0"; }
		}

		public static string identifier
		{
			get { return "com.game.client"; }
		}

		#endregion

		#region Paths

		public static string persistentDataPath
		{
			get
			{
				// Unlike Unity's platform folder, this is GAME_DATA_DIR or, if that is unset or
				// empty, a game-data folder in the temp path, created on each read.
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "game-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		#endregion

		#region Player

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			// Only logs here; Unity opens the URL.
			Debug.Log("Application.OpenURL: " + url);
		}

		#endregion

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
			{
				handler(condition, stackTrace, type);
			}
		}
	}

	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		Arabic = 1,
		Belarusian = 3,
		English = 10,
		German = 15,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Thai = 36,
		Ukrainian = 38
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}
}
