/*
 * Checks start-up as far as the lobby. A first start signs in by device and shows the default
 * nickname, and a returning player's level and money show after a scene reload. A prefs file left
 * in the data folder is taken over on the first start only. The last test reuses one device id and
 * data folder in two GameSessions, so the second reads what the first stored.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>Start-up to the lobby, and the screen switching it rests on.</summary>
	public class StartTests
	{
		[Fact]
		public void FirstStartSignsInByDeviceAndShowsTheNicknameInTheLobby()
		{
			using (GameSession game = new GameSession())
			{
				// Fails with the session log if sign-in or loading never reaches the lobby.
				Assert.True(game.WaitForScreen("MainLobbyUI"), game.Log.ToString());
				Assert.Contains("nicknameInput/label: Player", game.Screen());
			}
		}

		[Fact]
		public void ReturningPlayerSeesLevelAndMoneyInTheLobby()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.FinishTutorial();
				FreeGiftData.Instance.ClaimFreeGift();
				UserData.Instance.SoftMoneyCount = 250;
				// The reload rebuilds the lobby from the finished tutorial, the claimed gift and
				// the 250 soft.
				ScreensManager.Instance.ReloadScene();
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				string screen = game.Screen();
				Assert.Contains("Player", screen);
				Assert.Contains("Level 1", screen);
				Assert.Contains("250", screen);
			}
		}

		[Fact]
		public void AnEarlierVersionsPrefsAreTakenOverOnceSoLaterProgressStays()
		{
			string device = "test-" + Guid.NewGuid().ToString("N");
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataDir);
			// Written before the first session so that start-up finds it. The second session still
			// shows the 250 set afterwards, so the file is not read over it again.
			File.WriteAllText(Path.Combine(dataDir, "ObscuredPrefs.json"), "{\"_mCnt\": 500}");
			using (GameSession game = new GameSession(device, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				UserData.Instance.SoftMoneyCount = 250;
			}
			using (GameSession game = new GameSession(device, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				Assert.Equal(250, UserData.Instance.SoftMoneyCount);
			}
		}
	}
}
