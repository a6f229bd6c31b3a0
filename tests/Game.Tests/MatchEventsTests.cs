/*
 * Drives the game end to end through GameSession, one fresh session per test, so each case starts
 * from the game's initial static state and an empty data folder. A test reaches the lobby, enters
 * a match through Join or JoinMultiplayer, then feeds it fake server messages ("server <code>
 * <json>") and UI events ("send <object path> <method>"), letting game time run between them.
 * Results are read from the text of the current screen and from the game's singletons. Reach and
 * WaitForText poll in game time, so every wait limit is in game seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Match events, death and revive, end of match; the rules they rest on.</summary>
	public class MatchEventsTests
	{
		#region Match events

		[Fact]
		public void ServerEventsShowKillAndComboBannersTheLeaderboardTheKingAndTheExplosion()
		{
			using (GameSession game = new GameSession())
			{
				// The returned id is spliced into later messages that must name the user, such as
				// "ka" and the leaderboard records.
				int uid = JoinMultiplayer(game);
				game.Run("server uk {\"un\":\"Bob\"}");
				// The king round's start message is on first.
				Assert.True(WaitForText(game, 8f, "You killed Bob"));
				game.Run("server mk {\"ck\":2}", "server ka {\"u\":" + uid + "}");
				// One banner at a time, in the order the managers' queues come round.
				Assert.True(WaitForText(game, 15f, "Double kill!", "You are the king!"));

				// The user is second with score 5 and player 99 is first, so the highest place is
				// 2 and the counter reads 2/2.
				game.Run("server lbu {\"d\":[{\"uid\":" + uid + ",\"p\":2,\"s\":5,\"rs\":1},{\"uid\":99,\"p\":1,\"s\":9,\"rs\":2}]}", "wait 0.2");
				Assert.Contains("userPositionUICounter: 2/2", game.Screen());
				// This user update replaces the user's earlier score of 5 with 12; the assertion
				// on GetUserPersonalScore reads it back.
				game.Run("server usu {\"uid\":" + uid + ",\"p\":1,\"s\":12}", "wait 0.2");
				// The table is as long as its highest place.
				Assert.Contains("userPositionUICounter: 1/1", game.Screen());
				Assert.Equal(12, GameLogic.Instance.LeaderBoardManager.GetUserPersonalScore(uid));

				// The server's x and y become the map's x and z; the effect is expected at height
				// 0.5 in the map group's local space.
				game.Run("server de {\"x\":1.0,\"y\":2.0,\"et\":0}", "wait 0.1");
				// The effect is looked up by name prefix because its instance name may carry a
				// suffix such as "(Clone)".
				ParticleSystem fx = GameLogic.Instance.worldController.mapObjectsGroupTransform.GetComponentsInChildren<ParticleSystem>().FirstOrDefault(p => p.name.StartsWith("SmallExplosionFX"));
				Assert.NotNull(fx);
				AssertNear(new Vector3(1f, 0.5f, 2f), fx.transform.localPosition);
			}
		}

		[Fact]
		public void SandboxTasksProgressAndTheEvacuationEndTheRound()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// With training marked done and the tutorial left unfinished, the start button
				// leads to the sandbox round the test name refers to.
				TutorialData.Instance.IsTrainingGameCompleted = true;
				int uid = Join(game);
				Assert.Contains("descriptionUILabel: Kill 3 zombies", game.Screen());
				// Progress 2 on a three-kill task leaves one kill, and the label switches to the
				// singular "zombie".
				game.Run("server pt {\"id\":1,\"v\":2}", "wait 0.2");
				Assert.Contains("descriptionUILabel: Kill 1 zombie", game.Screen());
				game.Run("server epa {\"mapId\":6}", "wait 0.2");
				Assert.Contains("Go to the evacuation point!", game.Screen());

				// The evacuation message names the user's own id; a win on EndGameUI and the
				// sandbox flag follow from it.
				game.Run("server ep {\"uid\":" + uid + "}");
				Reach(game, "EndGameUI", 10f);
				Assert.True(TutorialData.Instance.IsSandboxCompleted);
				Assert.Contains("titleLabel: You win!", game.Screen());
			}
		}

		[Fact]
		public void ASmileGoesOutAsAPublicMessageAndShowsOverTheSendersPlayer()
		{
			using (GameSession game = new GameSession())
			{
				JoinMultiplayer(game);
				game.Run("send GameUI OnShowSmileButton", "wait 0.5", "send GameUI/smilesButtonsPanel/ROFL OnClick", "wait 0.2");
				// Single fails unless exactly one smile is shown, the one over the sending user's
				// player.
				SmileUIController smile = UnityEngine.Object.FindObjectsOfType<SmileUIController>().Single();
				Assert.Equal("Smile_ROFL", smile.Sprite.spriteName);

				// A second smile within the cooldown is not sent.
				game.Run("send GameUI OnShowSmileButton", "wait 0.5", "send GameUI/smilesButtonsPanel/ANGER OnClick", "wait 0.2");
				// The sprite still shows the first smile, so the second press was dropped.
				Assert.Equal("Smile_ROFL", smile.Sprite.spriteName);
			}
		}

		[Fact]
		public void TheCrownPointerFollowsThePackedPositionUntilTheUserIsKing()
		{
			using (GameSession game = new GameSession())
			{
				int uid = JoinMultiplayer(game);
				// x = -2.00 in the low half (0xFF38), z = 3.00 in the high half.
				int packed = (300 << 16) | 0xFF38;
				game.Run("server cpu {\"p\":" + packed + "}", "wait 0.1");
				// The pointer hides itself while its target is on screen; it stays enabled.
				UIPointer pointer = GameObject.Find("Root").GetComponentsInChildren<UIPointer>(true).Single(p => p.name == "crownPointerPrefab(Clone)");
				Assert.True(pointer.enabled);
				// targetPosition is in world space, so the expected map-local point is passed
				// through the map group's transform first.
				Vector3 expected = GameLogic.Instance.worldController.mapObjectsGroupTransform.TransformPoint(new Vector3(-2f, 0f, 3f));
				AssertNear(expected, pointer.targetPosition);

				game.Run("server ka {\"u\":" + uid + "}", "wait 0.1");
				Assert.False(pointer.enabled);
			}
		}

		#endregion

		#region Death and revive

		[Fact]
		public void AKillByAPlayerShowsTheKillerAndReviveReturnsToTheGameAlive()
		{
			using (GameSession game = new GameSession())
			{
				JoinMultiplayer(game);
				// The name in "n" is what the death screen shows, wrapped in red colour markup.
				game.Run("server d {\"pfr\":1,\"zfr\":0,\"dt\":0,\"r\":1,\"u\":7,\"n\":\"Bob\",\"m\":1,\"k\":false,\"w\":2}");
				Reach(game, "DeathUI", 5f);
				string screen = game.Screen();
				Assert.Contains("killerNameLabel: [ff0000]Bob[-]", screen);
				// Either digit is accepted because polling in half-second steps leaves slack in
				// when the screen first appeared.
				Assert.Matches("countdownLabel: [89]\n", screen);
				Assert.True(GameLogic.Instance.CachedUserPlayerController.isDead);

				game.Run("send DeathUI OnReviveButton");
				Reach(game, "GameUI", 3f);
				Assert.False(GameLogic.Instance.CachedUserPlayerController.isDead);
			}
		}

		/// <summary>
		/// A suicide is reported as an explosion; a server death with cause 2 is reported as a
		/// zombie.
		/// </summary>
		[Theory]
		[InlineData("send GameLogic PlayerSuicide", "Explosion")]
		[InlineData("server d {\"dt\":0,\"r\":2}", "Zombie")]
		public void TheDeathScreenNamesTheCause(string death, string title)
		{
			using (GameSession game = new GameSession())
			{
				JoinMultiplayer(game);
				game.Run(death);
				Reach(game, "DeathUI", 5f);
				Assert.Contains("killerNameLabel: " + title, game.Screen());
			}
		}

		[Fact]
		public void TheCountdownRevivesWithThePickedWeapon()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// The weapon is unlocked before joining so that a cell for it is present on the
				// death screen.
				WeaponData.Instance.UnlockWeapon(EWeaponType.SK_E);
				JoinMultiplayer(game);
				game.Run("send GameLogic PlayerSuicide");
				Reach(game, "DeathUI", 5f);
				// Commands address objects by their full hierarchy path, which WeaponCell builds.
				string cell = WeaponCell(EWeaponType.SK_E);
				game.Run("send " + cell + " OnCellClick");
				Assert.Equal(EWeaponType.SK_E, WeaponData.Instance.CurrentWeapon);

				// Nine seconds from the death screen's start.
				game.Wait(7.5f);
				Assert.Equal("DeathUI", game.CurrentScreen);
				Reach(game, "GameUI", 4f);
				HumanPlayerController user = GameLogic.Instance.CachedUserPlayerController;
				Assert.False(user.isDead);
				// The respawn uses the weapon picked on the death screen, not the one the user
				// died with.
				Assert.Equal(EWeaponType.SK_E, user.currentWeaponType);
			}
		}

		[Fact]
		public void ABoostIsBoughtOnlyWithTheMoneyAndRevivesInIt()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				UserData.Instance.HardMoneyCount = 0;
				JoinMultiplayer(game);
				game.Run("send GameLogic PlayerSuicide");
				Reach(game, "DeathUI", 5f);
				// The tank costs 1 hard: with none the money offer comes instead.
				game.Run("send DeathUI/boostsController/grid/Cell OnCellClick", "wait 0.5");
				Assert.Equal("DeathUI", game.CurrentScreen);
				// A refused purchase leaves no start boost, and the screen stays on DeathUI.
				Assert.Equal(EWeaponType.None, WeaponData.Instance.StartBoostWeaponType);

				UserData.Instance.HardMoneyCount = 1;
				game.Run("send DeathUI/boostsController/grid/Cell OnCellClick");
				Reach(game, "GameUI", 3f);
				// The single hard coin is spent: 1 - 1 = 0.
				Assert.Equal(0, UserData.Instance.HardMoneyCount);
				Assert.Equal(EWeaponType.TankRobot, GameLogic.Instance.CachedUserPlayerController.currentWeaponType);
				// The boost is recorded in the statistics of the game just played.
				Assert.Contains(EWeaponType.TankRobot, GameStatisticsData.Instance.UsedBoostsLastGame);
			}
		}

		[Fact]
		public void APackCountLeftByAReviveIsNotChargedByTheNextPerkBuy()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				PerkData.Instance.ActivatePerk(PerkData.Instance.PerkSlots[0].Id, EPerkType.SuperArmor);
				// The spawn uses up the last one.
				PerkData.Instance.GetPerk(EPerkType.SuperArmor).Count = 1;
				UserData.Instance.SoftMoneyCount = 200;
				JoinMultiplayer(game);
				game.Run("send GameLogic PlayerSuicide");
				Reach(game, "DeathUI", 5f);
				// After this revive the perk count is exhausted, so the buy alert appears;
				// plusPackButton and then Button1 go through its purchase flow.
				game.Run("send DeathUI OnReviveButton", "wait 0.5", "send UIPerkBuyAlertView/perksForBuyingGroup/plusPackButton OnClick", "send UIPerkBuyAlertView/Button1 OnClick");
				Reach(game, "GameUI", 3f);

				game.Run("send GameLogic PlayerSuicide");
				Reach(game, "DeathUI", 5f);
				// The alert comes every other time.
				AdsData.Instance.ResetAdViews(EAdType.AfterAllPerksAreUsedUpBeforeRespawn);
				game.Run("send DeathUI OnReviveButton", "wait 0.5", "send UIPerkBuyAlertView/confirmationButton OnClick");
				Reach(game, "GameUI", 3f);
				// Soft money goes from 200, set before joining, to 140 across both alert flows.
				Assert.Equal(140, UserData.Instance.SoftMoneyCount);
			}
		}

		#endregion

		#region End of match

		[Fact]
		public void TheRoundEndPaysTheWinnerShowsTheLevelUpAndReturnsToTheLobby()
		{
			using (GameSession game = new GameSession())
			{
				int uid = JoinMultiplayer(game);
				int soft = UserData.Instance.SoftMoneyCount;
				// The user is first with score 20; tsexp is the experience shown on the end screen
				// and is expected to raise the level to 2.
				game.Run("server go {\"lb\":[{\"uid\":" + uid + ",\"p\":1,\"s\":20,\"rs\":3}],\"tsexp\":150,\"tskp\":3}");
				Reach(game, "EndGameUI", 5f);
				game.Wait(1f);
				string screen = game.Screen();
				Assert.Contains("titleLabel: You win!", screen);
				Assert.Contains("experienceValueUICounter: 150", screen);
				Assert.Contains("softMoneyValueUICounter: 8", screen);
				Assert.Contains("UILevelUpAlertView/levelUILabel: 2", screen);
				// 4 * floor(ln 20) for the score, and the level-up reward.
				Assert.Equal(soft + 8 + LevelUpSoftMoney(), UserData.Instance.SoftMoneyCount);
				// The round end is expected to have closed the game server connection.
				Assert.False(SmartFoxConnection.IsConnected);

				// The level-up alert is confirmed before Continue is pressed.
				game.Run("send UILevelUpAlertView/confirmationButton OnClick", "wait 1", "send EndGameUI OnContinueButton");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Wait(2f);
				Assert.Contains("levelUICounter: Level 2", game.Screen());
			}
		}

		[Fact]
		public void LeavingByTheExitButtonEndsTheMatchWithoutRewards()
		{
			using (GameSession game = new GameSession())
			{
				JoinMultiplayer(game);
				int soft = UserData.Instance.SoftMoneyCount;
				game.Run("send GameUI OnExitButtonClicked", "wait 0.5");
				// The button labelled Stay cancels the exit and leaves the match in the Gaming
				// state.
				Assert.Contains("UIDefaultAlertView/confirmationButton/title: Stay", game.Screen());
				game.Run("send UIDefaultAlertView/confirmationButton OnClick", "wait 0.5");
				Assert.Equal(EGameLogicState.Gaming, GameLogic.Instance.State);

				// Button1 confirms the exit.
				game.Run("send GameUI OnExitButtonClicked", "wait 0.5", "send UIDefaultAlertView/Button1 OnClick");
				Assert.True(game.WaitForScreen("MainLobbyUI", 10f));
				Assert.Equal(soft, UserData.Instance.SoftMoneyCount);
				// No round profit is recorded for a match the user left.
				Assert.Equal(0, GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit]);
			}
		}

		#endregion

		#region Rules

		[Fact]
		public void PlayerStateWordsUnpack()
		{
			using (GameSession game = new GameSession())
			{
				JoinMultiplayer(game);
				// d: health 55, armour 20, weapon 2 (SK_E); f: invulnerable, king, perk MEDIKIT (bit 8 + 1).
				int d = 55 | (20 << 7) | ((int)EWeaponType.SK_E << 14);
				// Bit 0 is invulnerable, bit 3 is king, and bit 8 plus a perk's index marks that
				// perk.
				int f = 1 | 8 | (1 << (8 + (int)EPerkType.MEDIKIT));
				game.Run("server uvu {\"id\":1,\"ts\":10,\"d\":" + d + ",\"f\":" + f + "}", "wait 0.1");
				HumanPlayerController user = GameLogic.Instance.CachedUserPlayerController;
				Assert.Equal(55, user.healthPoints);
				Assert.Equal(20, user.armorPoints);
				Assert.Equal(EWeaponType.SK_E, user.currentWeaponType);
				Assert.True(user.isInvulnerable);
				Assert.True(user.isKing);
				Assert.False(user.isDead);
				Assert.Equal(new[] { EPerkType.MEDIKIT }, user.activePerks);

				// Perks that go and come back unchanged are shown again.
				UIGridExt perksGrid = UnityEngine.Object.FindObjectsOfType<HumanPlayerStatsUIController>().Single(s => s.name != "pcStatsUIPrefab").GetComponentInChildren<UIGridExt>(true);
				// f = 9 keeps only the invulnerable and king bits, so no perk is active and the
				// grid hides.
				game.Run("server uvu {\"id\":1,\"ts\":11,\"f\":9}", "wait 0.1");
				Assert.False(perksGrid.gameObject.activeSelf);
				game.Run("server uvu {\"id\":1,\"ts\":12,\"f\":" + f + "}", "wait 0.1");
				Assert.True(perksGrid.gameObject.activeSelf);

				// The dead bit.
				game.Run("server uvu {\"id\":1,\"ts\":13,\"f\":2}", "wait 0.1");
				Assert.True(user.isDead);
				Assert.False(user.isKing);
				Assert.Empty(user.activePerks);
			}
		}

		/// <summary>
		/// roundSoft is the profit recorded for the round, and addedSoft is what reaches the
		/// balance; in the team case 3 is recorded and none is added.
		/// </summary>
		[Theory]
		[InlineData(EGameModeType.FreeForAll, 6, 1, 1)]
		[InlineData(EGameModeType.TeamDeathMatch, 20, 3, 0)]
		[InlineData(EGameModeType.Sandbox, 20, 100, 100)]
		public void RewardsFollowTheMode(EGameModeType mode, int score, int roundSoft, int addedSoft)
		{
			using (GameSession game = new GameSession())
			{
				int uid = JoinMultiplayer(game);
				GameStatisticsData.Instance.LastGameMode = mode;
				int soft = UserData.Instance.SoftMoneyCount;
				// TDM: the user's team (1) leads; first place pays 1.0 per frag.
				game.Run("server tsu {\"d\":[{\"tid\":1,\"rs\":5}]}");
				game.Run("server go {\"lb\":[{\"uid\":" + uid + ",\"p\":1,\"s\":" + score + ",\"rs\":3}],\"tskp\":3}", "wait 0.2");
				Assert.Equal(roundSoft, GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit]);
				Assert.Equal(soft + addedSoft, UserData.Instance.SoftMoneyCount);
			}
		}

		[Theory]
		[InlineData(5, 2, false, "Victory", 0)]
		[InlineData(2, 2, true, "Draw", 0)]
		[InlineData(1, 2, true, "Defeat", 0)]
		public void TheTeamMatchResultComesFromTheTeamScores(int userTeamScore, int otherTeamScore, bool userInLeaderboard, string title, int roundSoft)
		{
			using (GameSession game = new GameSession())
			{
				int uid = JoinMultiplayer(game);
				GameStatisticsData.Instance.LastGameMode = EGameModeType.TeamDeathMatch;
				// Id 99 is another player, so in the false cases the user is absent from the
				// leaderboard.
				string record = "{\"uid\":" + (userInLeaderboard ? uid : 99) + ",\"p\":1,\"s\":4,\"rs\":3}";
				game.Run("server tsu {\"d\":[{\"tid\":1,\"rs\":" + userTeamScore + "},{\"tid\":2,\"rs\":" + otherTeamScore + "}]}");
				// The title comes from the team scores alone: 5 to 2 is a victory, 2 to 2 a draw
				// and 1 to 2 a defeat, with no round profit in any case.
				game.Run("server go {\"lb\":[" + record + "],\"tskp\":3}");
				Reach(game, "EndGameUI", 5f);
				Assert.Contains("titleLabel: " + title, game.Screen());
				Assert.Equal(roundSoft, GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit]);
			}
		}

		#endregion

		#region Helpers

		/// <summary>Play from the lobby into the current mode's match; returns the user's id on the game server.</summary>
		private static int Join(GameSession game)
		{
			game.Run("send MainLobbyUI OnStartGameButton", "wait 0.5");
			// The multiplayer mode may first suggest perks or a boost; "later" starts the match.
			game.Run("send UISuggestItemsAlertView/Button1 OnClick", "send UISuggestBoostAlertView/confirmationButton OnClick");
			// On failure the captured game log is shown as the assertion message.
			Assert.True(game.WaitForScreen("GameUI"), game.Log.ToString());
			// The state is checked at most 20 times, a quarter second apart, so the match has up
			// to 5 game seconds to start.
			for (int i = 0; i < 20 && GameLogic.Instance.State != EGameLogicState.Gaming; i++)
			{
				game.Wait(0.25f);
			}
			Assert.Equal(EGameLogicState.Gaming, GameLogic.Instance.State);
			game.Wait(0.5f);
			return GameLogic.Instance.UserId;
		}

		private static int JoinMultiplayer(GameSession game)
		{
			Assert.True(game.WaitForScreen("MainLobbyUI"));
			// Finishing the tutorial makes the start button enter the current multiplayer mode
			// instead of training.
			TutorialData.Instance.FinishTutorial();
			return Join(game);
		}

		/// <summary>The screen is current and has run its setup.</summary>
		private static void Reach(GameSession game, string screenName, float maxSeconds)
		{
			// On failure the message shows the screen that was current instead.
			Assert.True(game.WaitForScreen(screenName, maxSeconds), game.CurrentScreen);
			// Together with the 1.5 seconds in WaitForScreen, this leaves 2.5 game seconds for the
			// screen to fill its labels.
			game.Wait(1f);
		}

		/// <summary>Runs frames until each text has been on the screen.</summary>
		private static bool WaitForText(GameSession game, float maxSeconds, params string[] texts)
		{
			List<string> left = new List<string>(texts);
			// Each text is dropped once seen, so they need not be on screen together, as with
			// banners shown one after another.
			for (float t = 0f; t <= maxSeconds && left.Count > 0; t += 0.1f)
			{
				string screen = game.Screen();
				left.RemoveAll(text => screen.Contains(text));
				game.Wait(0.1f);
			}
			return left.Count == 0;
		}

		private static string WeaponCell(EWeaponType weapon)
		{
			// Single fails if no cell, or more than one, holds the weapon.
			UIPlayerWeaponCell cell = UnityEngine.Object.FindObjectsOfType<UIPlayerWeaponCell>().Single(c => c.WeaponInfo != null && c.WeaponInfo.WeaponType == weapon);
			string path = cell.name;
			// The loop walks up to the root, prefixing each parent's name, for example
			// "DeathUI/grid/Cell".
			for (Transform t = cell.transform.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}

		private static int LevelUpSoftMoney()
		{
			// Only soft money rewards count; rewardEntityType is read as the money type.
			return GameData.Instance.LevelUpMoneyRewards
				.Where(r => r.rewardType == ERewardType.MONEY && (EMoneyType)r.rewardEntityType == EMoneyType.SOFT)
				.Sum(r => (int)r.rewardEntityCount);
		}

		private static void AssertNear(Vector3 expected, Vector3 actual)
		{
			// Positions within 0.01 units count as equal, which absorbs rounding in the packed and
			// transformed coordinates.
			Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
		}

		#endregion
	}
}
