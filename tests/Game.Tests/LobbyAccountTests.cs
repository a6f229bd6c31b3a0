/*
 * xUnit tests drive the whole game through GameSession: each waits for MainLobbyUI, sends UI
 * commands as text, and then checks the dumped screen, the game's singletons and the captured log.
 * A log check first takes a mark, the log's length before the action, and then searches only the
 * text after it through Since, so lines written earlier cannot satisfy it. A restart is either a
 * scene reload inside one session or a second session on the same device id, and the data folder
 * is reused only where local settings must survive. Any process-wide switch a test sets (a
 * Facebook user variable, a payment flag or the backend's token lifetime) is put back in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using TELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>Nickname, settings, Facebook account, analytics, local notifications, lobby windows; REST errors 13 and 1003.</summary>
	public class LobbyAccountTests
	{
		#region helpers
		/// <summary>
		/// Returns the log text written after mark, a length taken earlier from this session's own
		/// log; a mark beyond the current length makes Substring throw.
		/// </summary>
		private static string Since(GameSession game, int mark)
		{
			return game.Log.ToString().Substring(mark);
		}

		/// <summary>A session with a Facebook test user of its own, so that the shared backend's bindings of other tests do not meet it.</summary>
		private static GameSession WithFacebookUser(string fbId)
		{
			// Set before the session starts; environment variables are process-wide, so each
			// caller clears this one again in finally.
			Environment.SetEnvironmentVariable("GAME_FB_USER_ID", fbId);
			GameSession game = new GameSession();
			Assert.True(game.WaitForScreen("MainLobbyUI"));
			// Leaves the session on the settings screen, where the Facebook button lives.
			game.Run("send MainLobbyUI OnSettingsButton", "wait 1");
			return game;
		}

		private static string NewId()
		{
			// The first 12 of the GUID's 32 hex digits, enough to keep the device and Facebook ids
			// of different tests apart on the shared backend.
			return Guid.NewGuid().ToString("N").Substring(0, 12);
		}
		#endregion

		#region Nickname
		[Fact]
		public void NicknameSubmitShowsTheServersNameAndAnEmptyNameKeepsTheOldOne()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// Opens the edit field, types the name and submits; the one-second wait lets the
				// ChangeNickname request finish before the checks.
				game.Run("send MainLobbyUI OnEditNicknameButton", "send MainLobbyUI/nicknameInput Insert Bob Smith",
					"send MainLobbyUI OnNicknameInputSubmit", "wait 1");
				Assert.Equal("Bob Smith", UserData.Instance.Nickname);
				Assert.Contains("nicknameInput/label: Bob Smith", game.Screen());

				// The server keeps it: the next start shows it.
				ScreensManager.Instance.ReloadScene();
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				Assert.Contains("nicknameInput/label: Bob Smith", game.Screen());

				// An emptied field falls back to the current name, which is what is sent.
				game.Run("send MainLobbyUI OnEditNicknameButton");
				// Empties the field directly on its UIInput component rather than through a
				// command.
				Host.Player.FindObject("MainLobbyUI/nicknameInput").GetComponent<UIInput>().value = string.Empty;
				// The mark is taken after the first submit, so only this second submit's
				// ChangeNickname can match.
				int mark = game.Log.ToString().Length;
				game.Run("send MainLobbyUI OnNicknameInputSubmit", "wait 1");
				Assert.Contains("RequestSucceed, {type=ChangeNickname", Since(game, mark));
				Assert.Equal("Bob Smith", UserData.Instance.Nickname);
				Assert.Contains("nicknameInput/label: Bob Smith", game.Screen());
			}
		}
		#endregion

		#region Settings
		[Fact]
		public void SettingsTogglesPersistAcrossARestart()
		{
			// A fixed device id, with the first session's data folder handed to the second
			// session, stands in for restarting the same install.
			string device = "test-" + NewId();
			string dataDir;
			using (GameSession game = new GameSession(device))
			{
				dataDir = game.DataDir;
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnSettingsButton", "wait 1");
				string before = game.Screen();
				// Defaults on a fresh install: sound on, battery saving off, haptics on; the
				// second session expects each of them inverted after one press on every toggle.
				Assert.Contains("sfxMuteButton/title: Sound on", before);
				Assert.Contains("saveBatteryTitleUILabel: Off", before);
				Assert.Contains("hapticFeedbackButtonIcnLabel: On", before);
				game.Run("send SettingsUI OnSfxMuteButton", "send SettingsUI OnMusicMuteButton", "send SettingsUI OnSaveBatteryClick",
					"send SettingsUI OnHaptickFeedbackClick", "send SettingsUI OnBackButton", "wait 1");
				Assert.Equal("MainLobbyUI", game.CurrentScreen);
			}
			// Same device and data folder, so the toggles must come back as the first session left
			// them.
			using (GameSession game = new GameSession(device, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnSettingsButton", "wait 1");
				string after = game.Screen();
				Assert.Contains("sfxMuteButton/title: Sound off", after);
				Assert.Contains("musicMuteButton/title: Music off", after);
				Assert.Contains("saveBatteryTitleUILabel: On", after);
				Assert.Contains("hapticFeedbackButtonIcnLabel: Off", after);
				// Checks the audio state itself as well as the label.
				Assert.True(AudioManager.IsMuteSFX);
			}
		}

		[Fact]
		public void RestoreOnANewInstallRecommitsTheOwnedNoAdsPurchase()
		{
			// Both sessions use this device id, but the second gets a new data folder, as after a
			// reinstall.
			string device = "test-" + NewId();
			try
			{
				using (GameSession game = new GameSession(device))
				{
					// Switched on for this test only and off again in finally, so that later
					// sessions, such as the unpaid restore test, start without it.
					Prime31.GoogleIAB.SetPaidForTests(true);
					Assert.True(game.WaitForScreen("MainLobbyUI"));
					InAppPurchasesManager.PurchaseProductById("com.game.client.noads");
					// Waits for the purchase and confirms the alert it brings up; after that, ads
					// must be off.
					game.Run("wait 2", "send UIDefaultAlertView/confirmationButton OnClick", "wait 1");
					Assert.False(AdsData.Instance.CanShowInterstitialOrBanner);
				}
				using (GameSession game = new GameSession(device))
				{
					Assert.True(game.WaitForScreen("MainLobbyUI"));
					// On the new data folder ads are back on until a restore commits the purchase
					// again.
					Assert.True(AdsData.Instance.CanShowInterstitialOrBanner);
					game.Run("send MainLobbyUI OnSettingsButton", "wait 1", "send SettingsUI OnRestorePurchasesButton", "wait 2");
					Assert.Contains("RequestSucceed, {type=CommitAndroidInAppPurchase", game.Log.ToString());
					Assert.False(AdsData.Instance.CanShowInterstitialOrBanner);
					// A restored purchase stays once in the cache: a second restore commits it once more.
					game.Run("send SettingsUI OnRestorePurchasesButton", "wait 2");
					// Counts CommitAndroidInAppPurchase successes across the whole session log:
					// one for each of the two restores.
					Assert.Equal(2, game.Log.ToString().Split("RequestSucceed, {type=CommitAndroidInAppPurchase").Length - 1);
				}
			}
			finally
			{
				Prime31.GoogleIAB.SetPaidForTests(false);
			}
		}

		[Fact]
		public void RestoreUnpaidFindsNothingAndShowsNoError()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnSettingsButton", "wait 1");
				int mark = game.Log.ToString().Length;
				game.Run("send SettingsUI OnRestorePurchasesButton", "wait 2");
				Assert.Contains("RestorePurchasesButtonPress", Since(game, mark));
				// A restore that finds nothing must write no failure line and open no alert.
				Assert.DoesNotContain("restore failed", Since(game, mark));
				Assert.DoesNotContain("UIDefaultAlertView", game.Screen());
			}
		}
		#endregion

		#region Facebook
		[Fact]
		public void FacebookButtonBindsAndLogoutSignsInByDeviceAgain()
		{
			try
			{
				using (GameSession game = WithFacebookUser("fb-" + NewId()))
				{
					// The device account's name, which must come back after logging out of
					// Facebook.
					string deviceNick = UserData.Instance.Nickname;
					int mark = game.Log.ToString().Length;
					// The first press binds the Facebook id to the signed-in account; the second
					// logs out, which signs in again by device through an Auth request.
					game.Run("send SettingsUI OnFbButton", "wait 2");
					Assert.Contains("RequestSucceed, {type=ConnectFBAccount", Since(game, mark));
					Assert.Contains("fbButton/title: Log out", game.Screen());

					mark = game.Log.ToString().Length;
					game.Run("send SettingsUI OnFbButton", "wait 2");
					Assert.Contains("RequestSucceed, {type=Auth", Since(game, mark));
					Assert.Contains("fbButton/title: Connect", game.Screen());
					Assert.Equal(deviceNick, UserData.Instance.Nickname);
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_FB_USER_ID", null);
			}
		}

		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		[InlineData(2)]
		public void ConflictOpensTheSelectAccountAlertAndEachAnswerWorks(int answer)
		{
			// One Facebook id for both sessions: the first session binds it to its own device
			// account, so the second, on a new device, meets a conflict.
			string fbId = "fb-" + NewId();
			try
			{
				string fbNick;
				using (GameSession first = WithFacebookUser(fbId))
				{
					first.Run("send SettingsUI OnFbButton", "wait 2");
					fbNick = UserData.Instance.Nickname;
				}
				using (GameSession game = WithFacebookUser(fbId))
				{
					string deviceNick = UserData.Instance.Nickname;
					game.Run("send SettingsUI OnFbButton", "wait 2");
					string alert = game.Screen();
					Assert.Contains("UISelectAccountAlertView/account1Nick: " + fbNick, alert);
					Assert.Contains("UISelectAccountAlertView/account2Nick: " + deviceNick, alert);

					// Answer 0 picks the first listed account (the one holding the Facebook id), 1
					// picks the second (this device's), and 2 presses Button2, after which the
					// button still offers Connect.
					string[] buttons = { "chooseAccount1", "chooseAccount2", "Button2" };
					game.Run("send UISelectAccountAlertView/" + buttons[answer] + " OnClick", "wait 2");
					Assert.DoesNotContain("UISelectAccountAlertView", game.Screen());
					switch (answer)
					{
						case 0:
							// Signed in to the account that holds the Facebook id.
							Assert.Equal(fbNick, UserData.Instance.Nickname);
							break;
						case 1:
							// The id moved here: connecting again meets no conflict.
							Assert.Equal(deviceNick, UserData.Instance.Nickname);
							// Two presses: on a bound account the first logs out, as in the test
							// above, so the second is a fresh connect.
							game.Run("send SettingsUI OnFbButton", "wait 2", "send SettingsUI OnFbButton", "wait 2");
							Assert.DoesNotContain("UISelectAccountAlertView", game.Screen());
							Assert.Contains("fbButton/title: Log out", game.Screen());
							break;
						case 2:
							Assert.Contains("fbButton/title: Connect", game.Screen());
							Assert.Equal(deviceNick, UserData.Instance.Nickname);
							break;
					}
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_FB_USER_ID", null);
			}
		}
		#endregion

		#region Analytics
		[Fact]
		public void EventsFanOutToTheServicesTheirFlagsAndTheBackendSettingsAllow()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// Mixpanel is off from the first start until the backend's settings switch it on.
				string startLog = game.Log.ToString();
				Assert.Contains("AppMetrica: ReportEvent(RequestStarted, {type=Auth", startLog);
				Assert.DoesNotContain("Mixpanel: Track(RequestStarted, {type: Auth", startLog);
				Assert.Contains("Mixpanel: Track(RequestStarted, {type: GetAccount", startLog);

				int mark = game.Log.ToString().Length;
				// Called without flags, the event is expected at all four services.
				StatisticsManager.Instance.TrackEvent("ProbeEvent");
				string log = Since(game, mark);
				Assert.Contains("AppMetrica: ReportEvent(ProbeEvent)", log);
				Assert.Contains("GoogleAnalyticsV4: LogEvent(Event, ProbeEvent,", log);
				Assert.Contains("AppsFlyer: trackEvent(ProbeEvent,", log);
				Assert.Contains("Mixpanel: Track(ProbeEvent)", log);

				mark = game.Log.ToString().Length;
				// Mixpanel is switched off by its own setting and Google Analytics by leaving
				// GoogleEventEssential out of the flags, so only AppMetrica and AppsFlyer still
				// receive the event.
				StatisticsManager.Instance.SetEnableStatistic(StatisticFlags.MIXPANEL, false);
				StatisticsManager.Instance.TrackEvent("MaskedEvent", (object)null, StatisticFlags.ALL & ~StatisticFlags.GoogleEventEssential);
				log = Since(game, mark);
				Assert.Contains("AppMetrica: ReportEvent(MaskedEvent)", log);
				Assert.Contains("AppsFlyer: trackEvent(MaskedEvent,", log);
				Assert.DoesNotContain("GoogleAnalyticsV4: LogEvent(Event, MaskedEvent", log);
				Assert.DoesNotContain("Mixpanel: Track(MaskedEvent", log);
			}
		}

		[Fact]
		public void CountersReportTheirMilestonesOnceAndPersist()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// Adding 2, then 0, then 2 takes the count to 2, 2 and 4: milestones 1 and 2 are
				// passed once, 3 and 4 are not milestones, and 5 is still ahead.
				List<int> milestones = new List<int> { 1, 2, 5 };
				int mark = game.Log.ToString().Length;
				StatisticsManager.Instance.TrackAutoCounterEvent("Probe", 2, milestones);
				StatisticsManager.Instance.TrackAutoCounterEvent("Probe", 0, milestones);
				StatisticsManager.Instance.TrackAutoCounterEvent("Probe", 2, milestones);
				string log = Since(game, mark);
				Assert.Contains("AppMetrica: ReportEvent(1_Probe)", log);
				Assert.Contains("AppMetrica: ReportEvent(2_Probe)", log);
				Assert.DoesNotContain("AppMetrica: ReportEvent(3_Probe)", log);
				Assert.DoesNotContain("AppMetrica: ReportEvent(4_Probe)", log);
				// The step of 0 and the step to 4 must not report 2_Probe a second time.
				Assert.Equal(1, Regex.Matches(log, @"AppMetrica: ReportEvent\(2_Probe\)").Count);

				// The count is kept: after a restart the fifth one is the next milestone.
				ScreensManager.Instance.ReloadScene();
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				mark = game.Log.ToString().Length;
				// The overload without a number adds one, taking the kept count from 4 to 5.
				StatisticsManager.Instance.TrackAutoCounterEvent("Probe", milestones);
				Assert.Contains("AppMetrica: ReportEvent(5_Probe)", Since(game, mark));
			}
		}

		[Fact]
		public void ResumeCountsAsALaunch()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				int mark = game.Log.ToString().Length;
				// Pausing alone must not count a launch; the mark stays before the pause, so the
				// check after resuming sees the log of both steps.
				game.Run("pause", "wait 1");
				Assert.DoesNotContain("trackAppLaunch", Since(game, mark));
				game.Run("resume", "wait 1");
				string log = Since(game, mark);
				Assert.Contains("AppsFlyer: trackAppLaunch", log);
				Assert.Contains("FB: ActivateApp", log);
				Assert.Contains("Mixpanel: Track(AppLaunch)", log);
			}
		}
		#endregion

		#region Local notifications
		[Fact]
		public void PauseSchedulesGiftAndOfferNotificationsOutOfNightHours()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// The next gift would come at 2 o'clock at night.
				DateTime night = DateTime.Now.Date.AddDays(1).AddHours(2);
				// Timer length in seconds from now until 02:00 tomorrow.
				FreeGiftData.Instance.StartFreeGiftTimer((night - DateTime.Now).TotalSeconds);
				int mark = game.Log.ToString().Length;
				game.Run("pause", "wait 1");
				string log = Since(game, mark);
				// Pausing first cancels everything already scheduled, and resuming cancels it
				// again.
				Assert.Contains("NotificationManager: cancelled all", log);
				Assert.Contains("\"Your starter pack is waiting!\"", log);
				// Takes the fire time, in yyyy-MM-dd HH:mm:ss, from the scheduled line whose
				// second quoted text is the gift message; if no such line exists, the log becomes
				// the failure message.
				Match gift = Regex.Match(log, @"scheduled #\d+ for (\S+ \S+) \(in [^)]*\): ""[^""]*"" / ""Your free gift is ready!""");
				Assert.True(gift.Success, log);
				DateTime fire = DateTime.ParseExact(gift.Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				Assert.Equal(night.Date, fire.Date);
				// A gift due at 02:00 is expected to move to 10 or 11 o'clock the same morning,
				// outside the night hours.
				Assert.InRange(fire.Hour, 10, 11);

				mark = game.Log.ToString().Length;
				game.Run("resume", "wait 1");
				Assert.Contains("NotificationManager: cancelled all", Since(game, mark));
			}
		}
		#endregion

		#region Lobby windows
		[Fact]
		public void StatsWindowShowsTheAccountAndTheLeaderboardWindowTheMatch()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// Marks the training, sandbox and first-launch tutorials as done, then reloads the
				// scene so that the lobby starts with that state.
				TutorialData.Instance.IsTrainingGameCompleted = true;
				TutorialData.Instance.IsSandboxCompleted = true;
				TutorialData.Instance.SetTutorialState(ETutorialType.FirstLaunchWeaponSelectType, ETutorialState.FINISHED);
				TutorialData.Instance.SetTutorialState(ETutorialType.FirstLaunchSelectPerkType, ETutorialState.FINISHED);
				TutorialData.Instance.SetTutorialState(ETutorialType.PlayFirstGameType, ETutorialState.FINISHED);
				ScreensManager.Instance.ReloadScene();
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				string lobby = game.Screen();
				// A new account: level 1, 0 of 100 experience, 100 health.
				Assert.Contains("UserStatsModalWindowUIManager/levelUICounter: Level 1", lobby);
				Assert.Contains("UserStatsModalWindowUIManager/expUICounter: 0/100", lobby);
				Assert.Contains("UserStatsModalWindowUIManager/healthUICounter: 100", lobby);

				// Starting a game brings up a boost offer, and confirming it leads to GameUI.
				game.Run("send MainLobbyUI OnStartGameButton", "wait 1", "send UISuggestBoostAlertView/confirmationButton OnClick");
				Assert.True(game.WaitForScreen("GameUI"));
				// This player is alone in the match, so the position is 1 of 1.
				Assert.Contains("leaderboardTimerWidget/firstRowUIAlignemt2D/userPositionUICounter: 1/1", game.Screen());
				// OnCountersClicked toggles the table: the first call shows it and the second
				// hides it again.
				game.Run("send LeaderboardModalWindowUIManager OnCountersClicked", "wait 1");
				Assert.True(LeaderboardModalWindowUIManager.Instance.IsLeaderboardTableVisible);
				string table = game.Screen();
				Assert.Contains("singleLeaderboardGridUIController/grid/Cell/positionUILabel: 1", table);
				Assert.Contains("singleLeaderboardGridUIController/grid/Cell/levelUILabel: 1", table);
				Assert.Contains("singleLeaderboardGridUIController/grid/Cell/nicknameUILabel: " + UserData.Instance.Nickname, table);
				game.Run("send LeaderboardModalWindowUIManager OnCountersClicked", "wait 1");
				Assert.DoesNotContain("grid/Cell/nicknameUILabel", game.Screen());

				// The round's experience reaches the account: level 2, 50 of the next 100.
				game.Run("server go {\"tsexp\":150}");
				Assert.True(game.WaitForScreen("EndGameUI"));
				game.Run("wait 3", "send EndGameUI OnContinueButton");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				lobby = game.Screen();
				Assert.Contains("UserStatsModalWindowUIManager/levelUICounter: Level 2", lobby);
				Assert.Contains("UserStatsModalWindowUIManager/expUICounter: 50/100", lobby);
			}
		}
		#endregion

		#region REST errors
		[Fact]
		public void ExpiredTokenIsRefreshedAndTheRequestRetried()
		{
			// The backend is shared by every session in the process, so its token lifetime changes
			// only briefly and is restored in finally.
			Backend.BackendServer backend = Backend.BackendServer.Current;
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				string oldToken;
				try
				{
					// With a 200 ms lifetime, the login below issues a token that the 300 ms sleep
					// outlives.
					backend.TokenLifetime = TimeSpan.FromMilliseconds(200);
					UserData.Instance.RestLogIn(null, false);
					game.Wait(0.5f);
					// Kept to prove that the token is replaced after the refresh.
					oldToken = RestAPICore.CurrentSession.AccessToken;
				}
				finally
				{
					backend.TokenLifetime = TimeSpan.FromHours(1);
				}
				// A real-time sleep past the 200 ms lifetime, so the token the client holds has
				// expired.
				Thread.Sleep(300);

				int mark = game.Log.ToString().Length;
				game.Run("send MainLobbyUI OnEditNicknameButton", "send MainLobbyUI/nicknameInput Insert Renewed",
					"send MainLobbyUI OnNicknameInputSubmit", "wait 2");
				string log = Since(game, mark);
				// Expected in the log: ChangeNickname fails with error 13 for the expired token, a
				// RefreshToken succeeds, and ChangeNickname then succeeds; no alert reaches the
				// screen.
				Assert.Contains("RequestFailed, {type=ChangeNickname, errorCode=13", log);
				Assert.Contains("RequestSucceed, {type=RefreshToken", log);
				Assert.Contains("RequestSucceed, {type=ChangeNickname", log);
				Assert.NotEqual(oldToken, RestAPICore.CurrentSession.AccessToken);
				Assert.Contains("nicknameInput/label: Renewed", game.Screen());
				Assert.DoesNotContain("Alert", game.Screen());
			}
		}
		#endregion
	}
}
