using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts the program as the host does — same scene, same commands — on a fresh device and data folder.</summary>
	public sealed class GameSession : IDisposable
	{
		private static readonly object Gate = new object();
		private static bool backendStarted = false;
		private static List<KeyValuePair<FieldInfo, object>> initialStatics = null;

		public readonly Host.Player Player = new Host.Player();
		public readonly StringWriter Log = new StringWriter();
		public readonly string DataDir;

		public GameSession(string deviceId = null, string dataDir = null)
		{
			lock (Gate)
			{
				if (!backendStarted)
				{
					Environment.SetEnvironmentVariable("GAME_REST_PORT", FreePort().ToString());
					backendStarted = true;
				}
			}
			DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", deviceId ?? "test-" + Guid.NewGuid().ToString("N"));
			EngineHost.Reset();
			ResetStatics();
			Application.logMessageReceived += OnLog;
			Player.Start();
		}

		public void Wait(float seconds)
		{
			Player.Wait(seconds);
		}

		public void Run(params string[] commands)
		{
			foreach (string command in commands)
			{
				Player.Execute(command, Log);
			}
		}

		public string Screen()
		{
			return Player.DescribeScreen();
		}

		public string CurrentScreen
		{
			get { return ScreensManager.Instance.CurrentScreenName; }
		}

		/// <summary>Runs frames until the screen is reached (and has set itself up) or the game time runs out.</summary>
		public bool WaitForScreen(string screenName, float maxSeconds = 30f)
		{
			for (float t = 0f; t < maxSeconds; t += 0.5f)
			{
				Player.Wait(0.5f);
				if (ScreensManager.Instance != null && ScreensManager.Instance.CurrentScreenName == screenName)
				{
					Player.Wait(1.5f);
					return true;
				}
			}
			return false;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			EngineHost.Reset();
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			Log.WriteLine(condition);
			if (type == LogType.Exception)
			{
				Log.WriteLine(stackTrace);
			}
		}

		/// <summary>
		/// A new process starts with the program's static state as its initializers set it: each test session does
		/// too. The first session records the static fields after the type initializers ran; each session puts them
		/// back (collections that were empty come back empty). The engine stand-in resets itself; the shared REST
		/// backend keeps running.
		/// </summary>
		private static void ResetStatics()
		{
			if (initialStatics == null)
			{
				initialStatics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type type in typeof(ScreensManager).Assembly.GetTypes())
				{
					if (type.ContainsGenericParameters || (type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace.StartsWith("Backend"))))
					{
						continue;
					}
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsLiteral && !field.IsInitOnly)
						{
							initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
						}
					}
				}
			}
			foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
			{
				object value = initial.Value;
				ICollection collection = value as ICollection;
				if (collection != null && collection.Count == 0 && !(value is Array))
				{
					value = Activator.CreateInstance(value.GetType());
				}
				initial.Key.SetValue(null, value);
			}
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
