/*
 * Starts matches through a GameSession and follows the path from lobby through loading screen to
 * match screen. It checks the match world the server builds, the match's sticks and buttons, and
 * the alerts for lost connection, server errors, expired tokens, timeouts and an unreachable
 * backend. JoinMatch presses Play and waits until GameUI is up and the logic reaches Gaming. Tests
 * then send UI messages or fake server messages ("server <command> <json>") and read transforms,
 * screen dumps and singletons. Tests that change the game or backend server (Hung, Stop, a short
 * token lifetime) undo the change in finally blocks, so a failed assertion does not leave it for
 * later tests.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Join, match world, controls, connection and server errors; the stand-in match.</summary>
	public class MatchJoinTests
	{
		#region Join

		[Fact]
		public void PlayConnectsThroughTheLoadingScreenIntoTheTrainingMatch()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// After 0.05 s the loading screen is up; a new player's first match is the
				// training one.
				game.Run("send MainLobbyUI OnStartGameButton", "wait 0.05");
				Assert.Equal("GameLoadingUI", game.CurrentScreen);
				Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
				game.Wait(0.5f);
				Assert.Equal(EGameModeType.Training, GameStatisticsData.Instance.LastGameMode);
				// SmartFox login is done, the logic is in Gaming, and the HUD shows a full 8-round
				// magazine.
				Assert.True(SmartFoxConnection.IsLoggedIn);
				Assert.Equal(EGameLogicState.Gaming, GameLogic.Instance.State);
				Assert.Contains("shootCountLabel: 8/8", game.Screen());
			}
		}

		[Fact]
		public void PlayPicksSandboxAfterTrainingThenTheMultiplayerModeWithItsExitButton()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// With only training marked done, Play goes straight to a sandbox match with no
				// exit button.
				TutorialData.Instance.IsTrainingGameCompleted = true;
				JoinMatch(game);
				Assert.Equal(EGameModeType.Sandbox, GameStatisticsData.Instance.LastGameMode);
				Assert.Null(Host.Player.FindObject("GameUI/exitUIButtonExt"));
			}
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// With the whole tutorial finished, the next Play leads to the multiplayer mode
				// instead.
				TutorialData.Instance.FinishTutorial();
				game.Run("send MainLobbyUI OnStartGameButton", "wait 0.5");
				// The empty perk slots are suggested first; "Later" starts the match.
				Assert.Equal("MainLobbyUI", game.CurrentScreen);
				game.Run("send UISuggestItemsAlertView/Button1 OnClick");
				Assert.True(game.WaitForScreen("GameUI"));
				// KillingTram is the multiplayer mode, and of the two matches here only it shows
				// GameUI's exit button.
				Assert.Equal(EGameModeType.KillingTram, GameStatisticsData.Instance.LastGameMode);
				Assert.NotNull(Host.Player.FindObject("GameUI/exitUIButtonExt"));
			}
		}

		#endregion

		#region Match world

		[Fact]
		public void InitAndReadyBuildTheMapAndSpawnTheUserAndTheOtherItem()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				JoinMatch(game);
				GameWorldController world = GameLogic.Instance.worldController;
				// Static entries only (a full transform); the map's y is the world's z.
				GameWorldObjectController obstacle = world.StaticGameWorldObjects.Find(o => o.name == "OBSTACLE_1");
				// OBSTACLE_1 lies at map (4, 3), which is world (4, 0, 3).
				AssertNear(new Vector3(4f, 0f, 3f), obstacle.transform.localPosition);
				obstacle = world.StaticGameWorldObjects.Find(o => o.name == "OBSTACLE_2");
				// OBSTACLE_2's rotation reads 45 degrees about the vertical axis, checked to 2
				// decimals.
				Assert.Equal(45f, obstacle.transform.localEulerAngles.y, 2);
				// Player entries are not among the static objects; they are spawned as items.
				Assert.DoesNotContain(world.StaticGameWorldObjects, o => o.name.StartsWith("PLAYER"));

				HumanPlayerController user = GameLogic.Instance.CachedUserPlayerController;
				Assert.NotNull(user);
				Assert.True(user.isMe);
				Assert.True(user.HasWeapon);
				// Two items, the user and one other. The collection is read with the key 2, not a
				// position, since a list of two would have no index 2. That item sits at (6, 0, 6)
				// and is a PlayerController that is not the user.
				Assert.Equal(2, world.MMOItemGameWorldObjects.Count);
				AssertNear(new Vector3(6f, 0f, 6f), world.MMOItemGameWorldObjects[2].transform.localPosition);
				Assert.False(((PlayerController)world.MMOItemGameWorldObjects[2]).isMe);
			}
		}

		/// <summary>"p" packs signed hundredths, x low and y high; a stale "ts" is dropped per variable.</summary>
		[Fact]
		public void ServerUpdateMovesAnItemToANegativePackedPositionAndDropsAStaleOne()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				JoinMatch(game);
				// The other player's item, id 2.
				Transform other = GameLogic.Instance.worldController.MMOItemGameWorldObjects[2].transform;

				// PackPosition(-3.5, -2.25): -350 becomes 65186 in the low half, and -225 shifted
				// left gives -14745600, so "p" is -14680414.
				game.Run("server uvu {\"id\":2,\"ts\":2,\"p\":" + PackPosition(-3.5f, -2.25f) + "}", "wait 1");
				AssertNear(new Vector3(-3.5f, 0f, -2.25f), other.localPosition);

				// ts 1 is older than the applied ts 2, so the item stays where it is.
				game.Run("server uvu {\"id\":2,\"ts\":1,\"p\":" + PackPosition(1f, 1f) + "}", "wait 1");
				AssertNear(new Vector3(-3.5f, 0f, -2.25f), other.localPosition);

				// ts 3 is newer and applies, moving the item to map (2.5, -1).
				game.Run("server uvu {\"id\":2,\"ts\":3,\"p\":" + PackPosition(2.5f, -1f) + "}", "wait 1");
				AssertNear(new Vector3(2.5f, 0f, -1f), other.localPosition);
			}
		}

		#endregion

		#region Controls

		[Fact]
		public void MovementJoystickMovesThePlayerAndSprintSpeedsItUp()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.IsTrainingGameCompleted = true;
				JoinMatch(game);
				Transform user = GameLogic.Instance.CachedUserPlayerController.transform;

				// Right of the stick's centre (the middle of the 1280x720 screen).
				game.Run("touch movementJoystick 760 360", "wait 1");
				// After a second the player has moved 4.5 to 6 units along x, with z still 0 and a
				// yaw of 90 degrees, which faces +x.
				float x = user.localPosition.x;
				Assert.InRange(x, 4.5f, 6f);
				Assert.Equal(0f, user.localPosition.z, 1);
				Assert.Equal(90f, user.localEulerAngles.y, 0);

				// Held for another second with sprint, the step grows to 7.2 to 8.8 units, beyond
				// the walking range.
				game.Run("send GameUI OnSprintButtonDown", "wait 1");
				Assert.InRange(user.localPosition.x - x, 7.2f, 8.8f);

				// After release and half a second to stop, a further second of frames leaves x
				// unchanged to one decimal.
				game.Run("send GameUI OnSprintButtonUp", "release movementJoystick", "wait 0.5");
				x = user.localPosition.x;
				game.Run("wait 1");
				Assert.Equal(x, user.localPosition.x, 1);
			}
		}

		[Fact]
		public void HeldAimJoystickShowsTheAimAndShootsAndReloadRefillsTheMagazine()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.IsTrainingGameCompleted = true;
				JoinMatch(game);

				// A full magazine is not reloaded.
				game.Run("send GameUI OnWeaponReloadBtnClick", "wait 0.1");
				Assert.Contains("shootCountLabel: 8/8", game.Screen());

				// Right of the centre: the first shot after a 0.25 s hold brings the aim up, showing no
				// shots left while the shot cools down.
				game.Run("touch aimJoystick 760 360", "wait 0.4");
				string screen = game.Screen();
				Assert.Contains("aimUIController/leftShootsUILabel: 0", screen);
				Assert.Contains("shootCountLabel: 0/8", screen);
				// Releasing ends the hold. After the cooldown one round is gone (7/8) and the
				// aim's shots label is hidden.
				game.Run("release aimJoystick", "wait 0.5");
				screen = game.Screen();
				Assert.Contains("shootCountLabel: 7/8", screen);
				Assert.DoesNotContain("leftShootsUILabel", screen);

				// Reloading a partly used magazine shows 0/8 at once and refills it within 1.5 s.
				game.Run("send GameUI OnWeaponReloadBtnClick", "wait 0.1");
				Assert.Contains("shootCountLabel: 0/8", game.Screen());
				game.Run("wait 1.5");
				Assert.Contains("shootCountLabel: 8/8", game.Screen());
			}
		}

		#endregion

		#region Connection and server errors

		[Fact]
		public void LostConnectionInAMatchShowsItsAlertAndContinueReloadsToTheLobby()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				JoinMatch(game);
				// The game server drops the connection; half a second later the alert is up and
				// the logic has stopped.
				GameServer.Server.Instance.DropConnection();
				game.Wait(0.5f);
				Assert.Contains("messageLabel: The connection was lost.", game.Screen());
				Assert.Equal(EGameLogicState.Stopped, GameLogic.Instance.State);

				// Confirming the alert leads back to the lobby.
				game.Run("send UIDefaultAlertView/confirmationButton OnClick");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
			}
		}

		[Fact]
		public void ErrorKeyInAnyServerResponseStopsTheMatchWithTheServerAlert()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				JoinMatch(game);
				// An error key in any message is enough, here an item update. The connection is
				// torn down as well (IsInitialized false).
				game.Run("server uvu {\"error\":\"GAME_NOT_FOUND\"}", "wait 0.5");
				Assert.Contains("messageLabel: Something went wrong on the game server.", game.Screen());
				Assert.Equal(EGameLogicState.Stopped, GameLogic.Instance.State);
				Assert.False(SmartFoxConnection.IsInitialized);
			}
		}

		[Fact]
		public void ExpiredTokenAtTheGameServerLoginShowsTheMaintenanceAlert()
		{
			using (GameSession game = new GameSession())
			{
				// The token lifetime is cut to one second, and Thread.Sleep then waits 1.1 s of
				// wall-clock time, past it, before Play.
				Backend.BackendServer.Current.TokenLifetime = TimeSpan.FromSeconds(1);
				try
				{
					Assert.True(game.WaitForScreen("MainLobbyUI"));
					System.Threading.Thread.Sleep(1100);
					game.Run("send MainLobbyUI OnStartGameButton", "wait 1");
				}
				finally
				{
					// Restored in finally before any assertion, so later tests get an hour again.
					Backend.BackendServer.Current.TokenLifetime = TimeSpan.FromHours(1);
				}
				string screen = game.Screen();
				// The error shows while the loading screen is still current, with its code in the
				// screen dump.
				Assert.Contains("screen: GameLoadingUI", screen);
				Assert.Contains("(domain:1 code:2)", screen);
			}
		}

		[Fact]
		public void UnansweredStepsTimeOutAfterTenSeconds()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// With the server hung, the join steps go unanswered.
				GameServer.Server.Instance.Hung = true;
				try
				{
					// No alert after 9 s but the error alert after 12, so the timeout falls
					// between the two. The flag is cleared before the last check.
					game.Run("send MainLobbyUI OnStartGameButton", "wait 9");
					Assert.DoesNotContain("AlertView", game.Screen());
					game.Run("wait 3");
				}
				finally
				{
					GameServer.Server.Instance.Hung = false;
				}
				Assert.Contains("(domain:0 code:6)", game.Screen());
				// The timeout alert is a UISpriteAlertView; confirming it returns to the lobby.
				game.Run("send UISpriteAlertView/confirmationButton OnClick");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
			}
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnStartGameButton");
				// The server is hung only after GameUI is up, which is polled for at most 5 s of
				// game time.
				Assert.True(WaitUntil(game, () => game.CurrentScreen == "GameUI", 5f));
				// game.Init or game.Ready goes unanswered: the user never spawns.
				GameServer.Server.Instance.Hung = true;
				try
				{
					// At 9 s the state is still not Gaming and no alert shows; by 11 s the
					// game-server alert is up.
					game.Run("wait 9");
					Assert.NotEqual(EGameLogicState.Gaming, GameLogic.Instance.State);
					Assert.DoesNotContain("AlertView", game.Screen());
					game.Run("wait 2");
				}
				finally
				{
					GameServer.Server.Instance.Hung = false;
				}
				Assert.Contains("messageLabel: Something went wrong on the game server.", game.Screen());
			}
		}

		[Fact]
		public void UnreachableBackendShowsTheConnectionAlertAtPlayAndAtTheMatchEnd()
		{
			// Declared outside the sessions so that the second session stops and restarts the same
			// backend object.
			Backend.BackendServer backend;
			using (GameSession game = new GameSession())
			{
				backend = Backend.BackendServer.Current;
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// Stopped only around the Play press, then restarted on the same port in finally,
				// so the second session and later tests can reach it.
				backend.Stop();
				try
				{
					game.Run("send MainLobbyUI OnStartGameButton", "wait 1");
				}
				finally
				{
					backend.Start(backend.Port);
				}
				string screen = game.Screen();
				Assert.Contains("screen: GameLoadingUI", screen);
				Assert.Contains("messageLabel: Could not connect to the server.", screen);
				game.Run("send UIDefaultAlertView/confirmationButton OnClick");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
			}
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.FinishTutorial();
				game.Run("send MainLobbyUI OnStartGameButton", "wait 0.5", "send UISuggestItemsAlertView/Button1 OnClick");
				Assert.True(game.WaitForScreen("GameUI"));
				// Ten seconds into the match before the backend goes down.
				game.Wait(10f);
				// At the round end the lag samples fail quietly; the account update behind them in the
				// REST queue then fails with the alert.
				backend.Stop();
				try
				{
					// Up to 125 s of game time for the alert, enough to reach the round end and
					// the failing account update.
					Assert.True(WaitUntil(game, () => GameObject.Find("UIDefaultAlertView") != null, 125f));
				}
				finally
				{
					backend.Start(backend.Port);
				}
				// The alert lands on the end-of-game screen.
				Assert.Equal("EndGameUI", game.CurrentScreen);
				Assert.Contains("messageLabel: Could not connect to the server.", game.Screen());
			}
		}

		#endregion

		#region Helpers

		private static void JoinMatch(GameSession game)
		{
			// None of the tests that use this helper finish the tutorial first; a finished player
			// gets the suggest-items alert, which this helper does not close.
			game.Run("send MainLobbyUI OnStartGameButton");
			Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
			// Half a second of frames before the state is checked, so that init and ready have
			// finished.
			game.Wait(0.5f);
			Assert.Equal(EGameLogicState.Gaming, GameLogic.Instance.State);
		}

		/// <summary>Runs frames until the condition holds or the game time runs out.</summary>
		private static bool WaitUntil(GameSession game, Func<bool> condition, float maxSeconds)
		{
			// Steps one frame at a time, so the time counted is game time. The check after the
			// loop lets a condition that turns true on the last frame still pass, and a maxSeconds
			// of 0 checks just once.
			for (float t = 0f; t < maxSeconds; t += Host.Player.FrameLength)
			{
				if (condition())
				{
					return true;
				}
				game.Wait(Host.Player.FrameLength);
			}
			return condition();
		}

		/// <summary>The wire form of "p": signed 16-bit hundredths, x in the low half, y in the high half.</summary>
		private static int PackPosition(float x, float y)
		{
			// The (ushort) cast keeps a negative x to the low 16 bits; without it the
			// sign-extended int would set every bit of the y half. y is cast to short and widened
			// back before the shift, so its sign lands in the top half. Values beyond ±327.67 wrap
			// in the short casts.
			return (ushort)(short)Mathf.RoundToInt(x * 100f) | ((short)Mathf.RoundToInt(y * 100f) << 16);
		}

		private static void AssertNear(Vector3 expected, Vector3 actual)
		{
			// Passes within 0.05 units of 3D distance; the message prints both vectors.
			Assert.True(Vector3.Distance(expected, actual) < 0.05f, "expected " + expected + ", got " + actual);
		}

		#endregion
	}
}
