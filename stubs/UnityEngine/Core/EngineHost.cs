// Stand-in for the Unity engine: the player loop's driver, called by the host and the tests.
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		static int s_PendingWebRequests;

		/// <summary>Web requests in flight (UnityWebRequest, WWW); the host lets a frame wait for them.</summary>
		public static int PendingWebRequests
		{
			get { return Volatile.Read(ref s_PendingWebRequests); }
		}

		/// <summary>Called by the web transport when a request goes out.</summary>
		internal static void WebRequestStarted()
		{
			Interlocked.Increment(ref s_PendingWebRequests);
		}

		/// <summary>Called by the web transport when a request has its answer (or failed).</summary>
		internal static void WebRequestFinished()
		{
			Interlocked.Decrement(ref s_PendingWebRequests);
		}

		/// <summary>Runs one frame of the given length: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
		public static void Frame(float deltaTime)
		{
			EngineLoop.Frame(deltaTime);
		}

		/// <summary>Destroys every object and clears the engine state (time, queues, loaded assets); PlayerPrefs are saved to their file and read again on next use. Scene builders stay registered.</summary>
		public static void Reset()
		{
			EngineLoop.Reset();
			SceneManagement.SceneManager.Reset();
			Resources.Clear();
			PlayerPrefs.Unload();
			Time.Reset();
		}

		/// <summary>Sends OnApplicationPause(paused) to every script, as the player does when the app goes to the background.</summary>
		public static void Pause(bool paused)
		{
			EngineLoop.SendToAll("OnApplicationPause", paused, true);
			if (paused)
			{
				PlayerPrefs.Save();
			}
		}

		/// <summary>Sends OnApplicationQuit to every script and saves PlayerPrefs.</summary>
		public static void Quit()
		{
			EngineLoop.SendToAll("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
	}
}
