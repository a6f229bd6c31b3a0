using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The joystick tutorial — the guided training sequence, then the movement and aiming hints of the next match.</summary>
	public class TrainingTutorialTests
	{
		#region Joystick tutorial

		[Fact]
		public void JoystickTutorialGuidesTheTrainingThenTheSticksCompleteItsHintsWhichPersist()
		{
			string deviceId = "test-" + Guid.NewGuid().ToString("N");
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnStartGameButton");
				Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
				Assert.Equal(EGameModeType.Training, GameStatisticsData.Instance.LastGameMode);
				game.Wait(1f);
				JoystickTutorialUIManager tutorial = Tutorial();
				JoysticksBasedGameControlls sticks = GameLogic.Instance.inputControllsController;
				// The aim step first, with the demo; the movement stick waits for the kill.
				Assert.True(tutorial.AimFingerTutorialTweenerObject.activeInHierarchy);
				Assert.True(tutorial.fakeAimTutorialAnimation.gameObject.activeInHierarchy);
				Assert.False(sticks.movementJoystick.gameObject.activeInHierarchy);
				UIWidget aimFinger = tutorial.AimFingerTutorialTweenerObject.GetComponent<UIWidget>();
				game.Run("touch aimJoystick 760 360", "wait 0.5");
				Assert.Equal(0f, aimFinger.alpha);
				game.Run("release aimJoystick", "wait 0.5");
				Assert.Equal(1f, aimFinger.alpha);

				game.Run("server pt {\"id\":1,\"v\":1}", "wait 0.5");
				Assert.False(tutorial.AimFingerTutorialTweenerObject.activeInHierarchy);
				Assert.True(sticks.movementJoystick.gameObject.activeInHierarchy);

				// The evacuation ends the training and the sandbox match follows: both hints, kept per player.
				game.Run("server ep {\"uid\":" + GameLogic.Instance.UserId + "}");
				Assert.True(game.WaitForScreen("GameLoadingUI"));
				Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
				Assert.Equal(EGameModeType.Sandbox, GameStatisticsData.Instance.LastGameMode);
				// The scene was loaded again for the new match.
				tutorial = Tutorial();
				Assert.True(tutorial.MoveFingerTutorialTweenerObject.activeInHierarchy);
				Assert.True(tutorial.AimFingerTutorialTweenerObject.activeInHierarchy);

				game.Run("touch movementJoystick 760 360", "wait 0.5", "release movementJoystick", "wait 4");
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.Movement));
				Assert.False(tutorial.MoveFingerTutorialTweenerObject.activeInHierarchy);

				// Holding the aim stick for three seconds is one attempt.
				game.Run("touch aimJoystick 760 360", "wait 3.5", "release aimJoystick", "wait 0.5");
				Assert.Equal((ETutorialState)1, TutorialData.Instance.GetTutorialState(ETutorialType.Aiming));
				Assert.False(tutorial.AimFingerTutorialTweenerObject.activeInHierarchy);
			}
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.Movement));
				Assert.Equal((ETutorialState)1, TutorialData.Instance.GetTutorialState(ETutorialType.Aiming));
				game.Run("send MainLobbyUI OnStartGameButton");
				Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
				Assert.Equal(EGameModeType.Sandbox, GameStatisticsData.Instance.LastGameMode);
				Assert.False(Tutorial().MoveFingerTutorialTweenerObject.activeInHierarchy);
				Assert.False(Tutorial().AimFingerTutorialTweenerObject.activeInHierarchy);
			}
		}

		#endregion

		#region Rules

		/// <summary>
		/// Once tried, the aim hint comes back after three quick taps within the reset time (a later tap counts
		/// afresh); the attempt after the last allowed one completes the aiming tutorial.
		/// </summary>
		[Fact]
		public void QuickAimTapsBringTheHintBackAndTheAttemptsLimitCompletesIt()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.IsTrainingGameCompleted = true;
				TutorialData.Instance.SetTutorialState(ETutorialType.Aiming, (ETutorialState)TutorialData.Instance.TutorialSettings.AimingAttempts);
				game.Run("send MainLobbyUI OnStartGameButton");
				Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
				GameObject aimHint = Tutorial().AimFingerTutorialTweenerObject;
				Assert.False(aimHint.activeInHierarchy);

				Tap(game, 2);
				game.Run("wait 11");
				Tap(game, 2);
				Assert.False(aimHint.activeInHierarchy);
				Tap(game, 1);
				Assert.True(aimHint.activeInHierarchy);

				game.Run("touch aimJoystick 760 360", "wait 3.5", "release aimJoystick", "wait 0.5");
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.Aiming));
				Assert.False(aimHint.activeInHierarchy);
			}
		}

		#endregion

		#region Helpers

		private static JoystickTutorialUIManager Tutorial()
		{
			return UnityEngine.Object.FindObjectOfType<JoystickTutorialUIManager>();
		}

		/// <summary>Short presses of the aim stick, each well under the tap time.</summary>
		private static void Tap(GameSession game, int count)
		{
			for (int i = 0; i < count; i++)
			{
				game.Run("touch aimJoystick 760 360", "release aimJoystick", "wait 0.3");
			}
		}

		#endregion
	}
}
