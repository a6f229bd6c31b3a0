// Stand-in for the Unity engine: scenes, built again by the builders that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name)
		{
			m_Name = name;
		}

		public string name
		{
			get { return m_Name; }
		}
	}

	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
		static Scene s_Active;
		static int s_PendingIndex = -1;
		static LoadSceneMode s_PendingMode;

		/// <summary>For the host: registers how a scene is built; the first registered is build index 0. A name registered again is replaced.</summary>
		public static void RegisterSceneBuilder(string sceneName, Action builder)
		{
			int index = IndexOf(sceneName);
			if (index >= 0)
			{
				s_Builders[index] = new KeyValuePair<string, Action>(sceneName, builder);
			}
			else
			{
				s_Builders.Add(new KeyValuePair<string, Action>(sceneName, builder));
			}
		}

		public static Scene GetActiveScene()
		{
			return s_Active;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			int index = IndexOf(sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadScene(index, mode);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Builders.Count)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			// Outside a frame the builder runs at once, inside this call; Unity's LoadScene never
			// finishes inside the call and completes the load in the next frame.
			if (EngineLoop.s_InFrame)
			{
				s_PendingIndex = sceneBuildIndex;
				s_PendingMode = mode;
				return;
			}
			Load(sceneBuildIndex, mode);
		}

		static int IndexOf(string sceneName)
		{
			for (int i = 0; i < s_Builders.Count; i++)
			{
				if (s_Builders[i].Key == sceneName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>A LoadScene asked for during a frame happens once the frame is over.</summary>
		internal static void RunPendingLoad()
		{
			if (s_PendingIndex < 0)
			{
				return;
			}
			int index = s_PendingIndex;
			s_PendingIndex = -1;
			Load(index, s_PendingMode);
		}

		static void Load(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				EngineLoop.UnloadScene();
				s_Active = new Scene(s_Builders[index].Key);
				Time.s_LevelLoadTime = Time.s_Time;
			}
			int serial = EngineLoop.Serial;
			EngineLoop.s_SuspendDepth++;
			try
			{
				s_Builders[index].Value();
				Serialization.FillPlaceholders(EngineLoop.ObjectsSince(serial));
			}
			finally
			{
				EngineLoop.s_SuspendDepth--;
			}
			EngineLoop.RefreshAll();
		}

		internal static void Reset()
		{
			s_Active = default(Scene);
			s_PendingIndex = -1;
		}
	}
}
