using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LobbyRewardsTests
	{
		[Fact]
		public void Dump()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.IsTrainingGameCompleted = true;
				TutorialData.Instance.IsSandboxCompleted = true;
				TutorialData.Instance.CompleteTutorial(ETutorialType.FirstLaunchWeaponSelectType);
				ScreensManager.Instance.ReloadScene();
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Wait(3);
				StringWriter w = new StringWriter();
				foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				{
					string p = t.name; Transform x = t; while (x.parent != null) { x = x.parent; p = x.name + "/" + p; }
					if (p.StartsWith("Root/MainLobbyUI")) w.WriteLine(p + " [" + string.Join(",", Array.ConvertAll(t.GetComponents<Component>(), c => c.GetType().Name)) + "]");
				}
				File.WriteAllText("/tmp/l3/dump.txt", w.ToString() + "\n----\n" + game.Log.ToString() + game.Screen());
			}
		}
	}
}
