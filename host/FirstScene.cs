// The start: builds the first scene as the engine would load it — "Root" with ScreensManager, the screens named as
// its constants (each with its screen manager), GameLogic and the windows the code finds under Root.
using System;
using UnityEngine;

namespace Host
{
	public static class FirstScene
	{
		public const string Name = "Main";
		public const string ToolsName = "Tools";
		private const string ScreensPath = "Scenes/Main/";

		/// <summary>The developer tools' scene, loaded over the game with `load Tools`.</summary>
		private static readonly string[] Tools = { "TestRest", "TestOffers", "MapExportSettings" };

		private static readonly string[][] Screens =
		{
			new string[] { ScreensManager.InitScreenUIScreenName, "InitScreenUIManager" },
			new string[] { ScreensManager.MainLobbyUIScreenName, "MainLobbyUIManager" },
			new string[] { ScreensManager.WeaponsShopUIScreenName, "WeaponsShopUIManager" },
			new string[] { ScreensManager.SkinsShopUIScreenName, "SkinsShopUIManager" },
			new string[] { ScreensManager.FreeGiftUIScreenName, "FreeGiftUIManager" },
			new string[] { ScreensManager.SettingsUIScreenName, "SettingsUIManager" },
			new string[] { ScreensManager.EndGameUIScreenName, "EndGameUIManager" },
			new string[] { ScreensManager.DeathUIScreenName, "DeathUIManager" },
			new string[] { ScreensManager.GameUIScreenName, "GameUIManager" },
			new string[] { ScreensManager.GameLoadingUIScreenName, "GameLoadingUIManager" },
		};

		/// <summary>Objects under Root that the code finds there (GameObject.Find("Root").GetComponentInChildren).</summary>
		private static readonly string[] RootChildren =
		{
			"GameLogic", "TutorialUIManager", "LeaderboardModalWindowUIManager", "UserStatsModalWindowUIManager", "MoneyModalWindowUIManager",
		};

		public static void Build()
		{
			GameObject root = new GameObject("Root");
			root.AddComponent<UIRoot>();
			// NGUI's layout: the UI camera under the UI root, the screens and windows under the camera.
			GameObject cameraObject = AddChild(root, "Camera");
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			cameraObject.AddComponent<UICamera>();

			ScreensManager screensManager = root.AddComponent<ScreensManager>();
			foreach (string[] screen in Screens)
			{
				screensManager.screens.Add(AddSceneObject(cameraObject, screen[0], screen[1]));
			}
			screensManager.startScreen = screensManager.screens[0];

			foreach (string typeName in RootChildren)
			{
				GameObject child = AddSceneObject(cameraObject, typeName, typeName);
				if (typeName == "GameLogic" || typeName.EndsWith("ModalWindowUIManager"))
				{
					// The game screen activates GameLogic when a match starts; the windows show themselves.
					child.SetActive(false);
				}
			}
		}

		public static void BuildTools()
		{
			foreach (string typeName in Tools)
			{
				AddComponent(new GameObject(typeName), typeName);
			}
		}

		/// <summary>An object of the scene with its manager; one whose content a job needs (cell templates, panels) is described in Resources/Scenes/Main/<name>.</summary>
		private static GameObject AddSceneObject(GameObject parent, string name, string typeName)
		{
			if (Resources.Load<TextAsset>(ScreensPath + name) != null)
			{
				GameObject described = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(ScreensPath + name), parent.transform);
				described.name = name;
				return described;
			}
			GameObject child = AddChild(parent, name);
			AddComponent(child, typeName);
			return child;
		}

		private static GameObject AddChild(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		private static void AddComponent(GameObject target, string typeName)
		{
			Type type = typeof(ScreensManager).Assembly.GetType(typeName);
			if (type == null)
			{
				Debug.LogWarning("The scene's component " + typeName + " is not in the build");
				return;
			}
			target.AddComponent(type);
		}
	}
}
