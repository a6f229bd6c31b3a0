using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class TrainingTutorialTests
	{
		private readonly ITestOutputHelper output;

		public TrainingTutorialTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private string Dump(string step)
		{
			JoystickTutorialUIManager m = UnityEngine.Object.FindObjectOfType<JoystickTutorialUIManager>();
			JoysticksBasedGameControlls c = GameLogic.Instance.inputControllsController;
			return step + ": mgr=" + (m != null) + " aimF=" + (m ? m.AimFingerTutorialTweenerObject.activeInHierarchy + "/" + m.AimFingerTutorialSprite.gameObject.activeSelf + "/a" + m.AimFingerTutorialSprite.color.a : "")
				+ " moveF=" + (m ? m.MoveFingerTutorialTweenerObject.activeInHierarchy + "/" + m.MoveFingerTutorialSprite.gameObject.activeSelf + "/a" + m.MoveFingerTutorialSprite.color.a : "")
				+ " fake=" + (m ? m.fakeAimTutorialAnimation.gameObject.activeInHierarchy.ToString() : "")
				+ " aimJ=" + c.aimJoystick.gameObject.activeInHierarchy + " tut=" + c.aimJoystick.isTutorial + " dyn=" + c.aimJoystick.isDynamicGuiCenter
				+ " moveJ=" + c.movementJoystick.gameObject.activeInHierarchy
				+ " tg=" + TutorialData.Instance.TrainingGameState + " mv=" + TutorialData.Instance.GetTutorialState(ETutorialType.Movement) + " aim=" + TutorialData.Instance.GetTutorialState(ETutorialType.Aiming)
				+ " prefs=" + PlayerPrefsManager.GetString("tut", "", true);
		}

		[Fact]
		public void Explore()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnStartGameButton");
				Assert.True(game.WaitForScreen("GameUI"));
				output.WriteLine(Dump("start"));
				game.Run("wait 2");
				output.WriteLine(Dump("start+2"));
				game.Run("touch aimJoystick 760 360", "wait 0.2");
				output.WriteLine(Dump("aim"));
				game.Run("wait 4");
				output.WriteLine(Dump("aim+4"));
				game.Run("release aimJoystick", "wait 0.5");
				output.WriteLine(Dump("released"));
				game.Run("server pt {\"id\":1,\"v\":1}", "wait 0.5");
				output.WriteLine(Dump("kill"));
				game.Run("wait 2");
				output.WriteLine(Dump("kill+2"));
				game.Run("touch movementJoystick 760 360", "wait 0.5");
				output.WriteLine(Dump("move"));
				game.Run("wait 4");
				output.WriteLine(Dump("move+4"));
				game.Run("release movementJoystick", "wait 1");
				output.WriteLine(Dump("released"));
				output.WriteLine(game.Log.ToString().Contains("Exception") ? game.Log.ToString() : "");
			}
		}
	}
}
