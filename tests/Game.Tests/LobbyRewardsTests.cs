/*
 * Tests that drive a running game session through the lobby's free gift, pack offers, ads,
 * tutorials and one developer command, and check the resulting screen text, log output and
 * singleton data. Each test opens a GameSession in a using block, sets state directly on
 * singletons or in PlayerPrefsManager, then either calls the data classes itself or runs scripted
 * "send target method" and "wait seconds" commands through game.Run. The helpers prepare a played
 * lobby, reload the scene, count log lines written after a mark, find an offer by type and fake a
 * game end. Two tests reuse one device id and data directory across two sessions to check that
 * state survives a restart.
 */
using System;
using SyvaNix.Common;
using Xunit;

namespace Game.Tests
{
	/// <summary>Free gift, pack offers, ads, tutorials, developer tools; the gift timer, the ad pacing
	/// controllers and the offer state machine they rest on.</summary>
	public class LobbyRewardsTests
	{
		#region helpers
		/// <summary>The lobby of a player who has played the training and the sandbox and done the first-launch steps.</summary>
		private static GameSession PlayedPlayer()
		{
			// Sets the flags on the TutorialData singleton after the lobby is already up, so the
			// lobby on screen has not reacted to them yet; tests that need the lobby to reflect
			// them call Reload next.
			GameSession game = new GameSession();
			Assert.True(game.WaitForScreen("MainLobbyUI"));
			TutorialData.Instance.IsTrainingGameCompleted = true;
			TutorialData.Instance.IsSandboxCompleted = true;
			TutorialData.Instance.CompleteTutorial(ETutorialType.FirstLaunchWeaponSelectType);
			TutorialData.Instance.CompleteTutorial(ETutorialType.FirstLaunchSelectPerkType);
			TutorialData.Instance.CompleteTutorial(ETutorialType.PlayFirstGameType);
			return game;
		}

		/// <summary>
		/// Reloads the scene and waits for the named screen, which may be a screen the lobby opens
		/// by itself; the current screen text is the failure message, so a wrong screen shows what
		/// was there. The extra second lets the screen settle.
		/// </summary>
		private static void Reload(GameSession game, string screen = "MainLobbyUI")
		{
			ScreensManager.Instance.ReloadScene();
			Assert.True(game.WaitForScreen(screen), game.Screen());
			game.Wait(1);
		}

		private static int Since(GameSession game, int mark, string text)
		{
			// Only text logged after mark is searched, where mark is the log length taken before
			// the action. The search restarts one character after each hit, so overlapping hits
			// all count: "aa" in "aaa" counts 2.
			string log = game.Log.ToString().Substring(mark);
			int count = 0;
			for (int i = log.IndexOf(text); i >= 0; i = log.IndexOf(text, i + 1))
			{
				count++;
			}
			return count;
		}

		private static PackOfferItem Offer(EOffersType type)
		{
			// Array.Find returns null when no offer has this type, and callers then fail on their
			// next call to the result.
			return Array.Find(PackOfferData.Instance.Offers, o => o.Type == type);
		}

		private static void GameEnded(EGameModeType mode)
		{
			// Sends the same message a finished match sends, which moves offer states forward
			// without playing a match.
			MessageSystem.SendValueMessage(new OnGameEndedMessage { type = mode });
		}
		#endregion

		#region Free gift
		/// <summary>
		/// Claims the gift through its screen, then checks that one video doubles it and a second
		/// video pays nothing.
		/// </summary>
		[Fact]
		public void FreeGiftClaimGrantsTheRewardStartsTheTimerAndAVideoDoublesIt()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// The lobby opens the gift by itself only once every tutorial is finished (as after an upgrade).
				TutorialData.Instance.FinishTutorial();
				// The gift screen must open without any command here, or this Reload fails.
				Reload(game, "FreeGiftUI");
				int money = UserData.Instance.SoftMoneyCount;

				// Claiming pays 50, and after the 3-second wait the four-hour timer reads 3h 59m.
				game.Run("send FreeGiftUI OnClaimButton", "wait 3");
				Assert.Equal(money + 50, UserData.Instance.SoftMoneyCount);
				string screen = game.Screen();
				Assert.Contains("giftBox/rewardLabel: +50", screen);
				Assert.Contains("giftTimerLabel: Next gift in 3h 59m", screen);
				// The claim stores a non-empty value under this key.
				Assert.NotEqual(string.Empty, PlayerPrefsManager.GetString("fgd", string.Empty));

				// The video adds a second 50, so the total gain becomes 100 while the label shows
				// +100.
				game.Run("send FreeGiftUI OnDoubleButtonClick", "wait 1", "send confirmationButton OnClick", "wait 3");
				Assert.Equal(money + 100, UserData.Instance.SoftMoneyCount);
				Assert.Contains("giftBox/rewardLabel: +100", game.Screen());

				// A gift is doubled once: back in the lobby and in again, another video pays nothing.
				game.Run("send FreeGiftUI OnBackButton", "wait 1");
				// Reopens the gift screen directly, without reloading, to try a second video on
				// the same gift.
				ScreensManager.Instance.PushFreeGiftScreen();
				game.Run("wait 1", "send FreeGiftUI OnDoubleButtonClick", "wait 1", "send confirmationButton OnClick", "wait 3");
				Assert.Equal(money + 100, UserData.Instance.SoftMoneyCount);
			}
		}

		/// <summary>
		/// Works against FreeGiftData directly, with no screens, then restarts the session to read
		/// the stored timer.
		/// </summary>
		[Fact]
		public void FirstGiftWaitsTenMinutesThenFourHoursAndTheTimerSurvivesARestart()
		{
			// A fresh device id gives this test its own saved data; the second session passes the
			// same id and dataDir to load it again.
			string device = "test-" + Guid.NewGuid().ToString("N");
			string dataDir;
			using (GameSession game = new GameSession(device))
			{
				dataDir = game.DataDir;
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				FreeGiftData gift = FreeGiftData.Instance;
				Assert.True(gift.CanClaimFreeGift);

				// The first claim pays 50 and starts the shorter first countdown; a claim while
				// counting down returns null.
				RewardItem first = gift.ClaimFreeGift();
				Assert.Equal(50, (int)first.rewardEntityCount);
				Assert.Equal(FreeGiftData.FirstFreeGiftTimeSeconds, gift.FreeGiftCountdownSeconds);
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.GetBonusClicked));
				Assert.Null(gift.ClaimFreeGift());
				// The gift screen doubles what it was handed after a video.
				first.Claim();
				// Doubling the returned item does not change the next gift, which still pays 50
				// below.
				first.rewardEntityCount = first.rewardEntityCount * 2;

				// One second past the first countdown the gift is claimable again.
				game.Wait(FreeGiftData.FirstFreeGiftTimeSeconds + 1);
				Assert.True(gift.CanClaimFreeGift);
				int money = UserData.Instance.SoftMoneyCount;
				RewardItem second = gift.ClaimFreeGift();
				Assert.Equal(50, (int)second.rewardEntityCount);
				Assert.Equal(money + 50, UserData.Instance.SoftMoneyCount);
				// From the second claim on, the countdown is the full FreeGiftTimeSeconds.
				Assert.Equal(FreeGiftData.FreeGiftTimeSeconds, gift.FreeGiftCountdownSeconds);
			}
			using (GameSession game = new GameSession(device, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				Assert.False(FreeGiftData.Instance.CanClaimFreeGift);
				// The 120-second margin allows for time passing between the two sessions.
				Assert.InRange(FreeGiftData.Instance.FreeGiftCountdownSeconds, FreeGiftData.FreeGiftTimeSeconds - 120, FreeGiftData.FreeGiftTimeSeconds);
			}
		}
		#endregion

		#region Pack offers
		/// <summary>
		/// The store is not paid here, so buying fails and the offer stays on show.
		/// </summary>
		[Fact]
		public void OfferWidgetOpensTheStarterPackAndAnUnpaidPurchaseFailsCleanly()
		{
			using (GameSession game = PlayedPlayer())
			{
				// Ending a Training game lets the starter pack show after the reload. The pattern
				// "23:5" matches 23:50 to 23:59, i.e. within ten minutes of the timer starting.
				GameEnded(EGameModeType.Training);
				Reload(game);
				string lobby = game.Screen();
				Assert.Matches("offerWidget/offer/offerTimerLabel: 23:5", lobby);
				Assert.DoesNotContain("lastChanceLabel", lobby);
				int money = UserData.Instance.SoftMoneyCount;

				game.Run("send MainLobbyUI/offerWidget/offer/offerButton OnClick", "wait 2");
				string alert = game.Screen();
				Assert.Contains("UIBuyOfferAlertView/offerNameLabel: Starter pack", alert);

				// With the unpaid store the purchase fails, the money stays the same and the offer
				// is still in SHOW.
				game.Run("send UIBuyOfferAlertView/buyButton OnClick", "wait 2");
				Assert.Contains("UIDefaultAlertView/titleLabel: Purchase failed", game.Screen());
				Assert.Equal(money, UserData.Instance.SoftMoneyCount);
				Assert.True(Offer(EOffersType.STARTER_PACK).InState(EOfferState.SHOW));
			}
		}

		/// <summary>
		/// Sandbox games do not count toward the starter pack, but other modes do.
		/// </summary>
		[Fact]
		public void StarterPackShowsAfterANonSandboxGameUntilItsTimeEndsThenTheGoldPackWaits()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				PackOfferItem starter = Offer(EOffersType.STARTER_PACK);
				Assert.True(starter.InState(EOfferState.IN_WAIT));
				Assert.True(Offer(EOffersType.GOLD_PACK).InState(EOfferState.UNDEF));

				// A Sandbox end leaves the pack IN_WAIT; a KillingTram end moves it to
				// NEED_CHECK_REWARDS, and Init then makes it the shown offer and saves a record
				// that starts with "3;".
				GameEnded(EGameModeType.Sandbox);
				Assert.True(starter.InState(EOfferState.IN_WAIT));
				GameEnded(EGameModeType.KillingTram);
				Assert.True(starter.InState(EOfferState.NEED_CHECK_REWARDS));
				PackOfferData.Instance.Init();
				Assert.Same(starter, PackOfferData.Instance.CurrentShowOffer);
				Assert.StartsWith("3;", PlayerPrefsManager.GetString("pof_STARTER_PACK"));

				// Shown for 24 hours: a show that began 25 hours ago is over, and the chain moves on.
				PlayerPrefsManager.SetString("pof_STARTER_PACK", "3;0;" + DateTime.Now.AddHours(-25).ToBinary() + ";1;0");
				PackOfferData.Instance.Init();
				Assert.True(starter.InState(EOfferState.FINISHED));
				Assert.Null(PackOfferData.Instance.CurrentShowOffer);
				// With no offer on show, the lobby no longer has a timer label.
				Assert.DoesNotContain("offerTimerLabel", game.Screen());
				Assert.True(Offer(EOffersType.GOLD_PACK).InState(EOfferState.IN_WAIT));
			}
		}

		/// <summary>
		/// Works on saved records and Init alone, with no screens.
		/// </summary>
		[Fact]
		public void AnOfferOfOwnedRewardsIsSkippedAndTheGoldPackRepeatsOnlyAfterTheOthers()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				// The Railgun is part of the starter pack, as the paid purchase test shows, so
				// owning it makes Init finish the pack at once.
				WeaponData.Instance.UnlockWeapon(EWeaponType.Railgun);
				PackOfferData.Instance.Init();
				Assert.True(Offer(EOffersType.STARTER_PACK).InState(EOfferState.FINISHED));

				// The gold pack repeats: its show is over, but the growing and popular offers are still to come.
				PlayerPrefsManager.SetString("pof_GOLD_PACK", "3;0;" + DateTime.Now.AddHours(-25).ToBinary() + ";3;0");
				PackOfferData.Instance.Init();
				Assert.True(Offer(EOffersType.GOLD_PACK).InState(EOfferState.WAIT_OTHER_OFFERS));
				Assert.True(Offer(EOffersType.GAME_IS_INCRASING).InState(EOfferState.IN_WAIT));

				// Once both other offers hold this record, the gold pack leaves WAIT_OTHER_OFFERS
				// and goes back to IN_WAIT.
				PlayerPrefsManager.SetString("pof_GAME_IS_INCRASING", "7;0;0;0;0");
				PlayerPrefsManager.SetString("pof_GAME_IS_POPULAR_IN_OTHER_COUNTRIES", "7;0;0;0;0");
				PackOfferData.Instance.Init();
				Assert.True(Offer(EOffersType.GOLD_PACK).InState(EOfferState.IN_WAIT));

				// Waiting to repeat for 3 days: after 4 it shows again.
				PlayerPrefsManager.SetString("pof_GOLD_PACK", "4;0;0;3;" + DateTime.Now.AddDays(-4).ToBinary());
				// Four days after the saved time, Init makes the gold pack the shown offer again.
				PackOfferData.Instance.Init();
				Assert.Same(Offer(EOffersType.GOLD_PACK), PackOfferData.Instance.CurrentShowOffer);
			}
		}

		/// <summary>
		/// Buys the starter pack with the store set to paid and checks everything the pack grants.
		/// </summary>
		[Fact]
		public void PaidOfferPurchaseGrantsThePackAndTheOfferRewardsAndFinishesIt()
		{
			using (GameSession game = PlayedPlayer())
			{
				GameEnded(EGameModeType.Training);
				Reload(game);
				int money = UserData.Instance.SoftMoneyCount;
				int perks = PerkData.Instance.GetPerk(EPerkType.SuperArmor).Count;
				// The paid flag is static store state; the finally block clears it so that later
				// tests see the unpaid store, which the failing purchase test needs.
				Prime31.GoogleIAB.SetPaidForTests(true);
				try
				{
					game.Run("send MainLobbyUI/offerWidget/offer/offerButton OnClick", "wait 2", "send UIBuyOfferAlertView/buyButton OnClick", "wait 3");
					Assert.Contains("UIDefaultAlertView/confirmationButton", game.Screen());
					game.Run("send confirmationButton OnClick", "wait 2");
				}
				finally
				{
					Prime31.GoogleIAB.SetPaidForTests(false);
				}
				// Here the pack grants 1000 coins, the Railgun and 3 SuperArmor perks; after the
				// purchase the offer is finished and leaves the lobby.
				Assert.Equal(money + 1000, UserData.Instance.SoftMoneyCount);
				Assert.True(WeaponData.Instance.IsWeaponUnlocked(EWeaponType.Railgun));
				Assert.Equal(perks + 3, PerkData.Instance.GetPerk(EPerkType.SuperArmor).Count);
				Assert.True(Offer(EOffersType.STARTER_PACK).InState(EOfferState.FINISHED));
				Assert.Null(PackOfferData.Instance.CurrentShowOffer);
				Assert.DoesNotContain("offerTimerLabel", game.Screen());
			}
		}
		#endregion

		#region Ads
		/// <summary>
		/// Makes three round trips through the weapon shop and counts ad calls in the log for each
		/// one.
		/// </summary>
		[Fact]
		public void LobbyPacesTheInterstitialShowsTheBannerAndAVideoGivesMoreMoney()
		{
			using (GameSession game = PlayedPlayer())
			{
				// As at a match start, the interstitial count starts over; it is shown on every second return from a shop.
				AdsData.Instance.ResetAdViews(EAdType.Interstitial);
				Reload(game);
				// Each trip takes its own log mark, so each count covers only that trip: one
				// banner every time, and an interstitial on trips 1 and 3 only.
				int[] shown = new int[3];
				for (int i = 0; i < shown.Length; i++)
				{
					int mark = game.Log.ToString().Length;
					game.Run("send MainLobbyUI OnSelectWeaponButton", "wait 2", "send WeaponsShopUI OnBackButton", "wait 2");
					Assert.Equal(1, Since(game, mark, "MoPub: createBanner(YOUR_BANNER_AD_UNIT_ID, BottomCenter)"));
					shown[i] = Since(game, mark, "MoPub: showInterstitialAd");
				}
				Assert.Equal(new int[] { 1, 0, 1 }, shown);
				Assert.Equal("MainLobbyUI", game.CurrentScreen);
				int money = UserData.Instance.SoftMoneyCount;

				// After the video the lobby reports the reward and adds the 50 coins.
				game.Run("send MainLobbyUI OnMoreMoneyForAdButton", "wait 1", "send confirmationButton OnClick", "wait 3");
				Assert.Contains("messageLabel: You got 50 coins!", game.Screen());
				Assert.Equal(money + 50, UserData.Instance.SoftMoneyCount);
			}
		}

		/// <summary>
		/// Uses the default played player, for whom Play first suggests a boost.
		/// </summary>
		[Fact]
		public void BoostSuggestedOnPlayIsGrantedByAVideoAndTheMatchStarts()
		{
			using (GameSession game = PlayedPlayer())
			{
				Reload(game);
				game.Run("send MainLobbyUI OnStartGameButton", "wait 1");
				Assert.Contains("UISuggestBoostAlertView", game.Screen());
				// Accepting the boost starts the match without any other step.
				game.Run("send UISuggestBoostAlertView/Button1 OnClick");
				Assert.True(game.WaitForScreen("GameUI"));
				game.Wait(2);
				// The match starts with the boost weapon in hand.
				Assert.Equal(EWeaponType.TankRobot, GameLogic.Instance.CachedUserPlayerController.currentWeaponType);
			}
		}

		/// <summary>
		/// With the slot perk used up, Play offers a video to refill it.
		/// </summary>
		[Fact]
		public void UsedUpPerkOfferedOnPlayIsRefilledByAVideo()
		{
			using (GameSession game = PlayedPlayer())
			{
				// Completing the boost tutorial means Play leads to the perk offer rather than the
				// boost suggestion seen in the previous test.
				TutorialData.Instance.CompleteTutorial(ETutorialType.SuggestBoostWithVideoType);
				PerkData.Instance.PerkSlots[0].CurrentPerkType = EPerkType.SuperPowerIncrease;
				Assert.Equal(0, PerkData.Instance.GetPerksCount(EPerkType.SuperPowerIncrease));
				Reload(game);
				game.Run("send MainLobbyUI OnStartGameButton", "wait 1");
				Assert.Contains("UIPerkBuyAlertView", game.Screen());
				game.Run("send UIPerkBuyAlertView OnWatchAdBtnClick", "wait 3");
				// The video adds one perk and the player stays in the lobby; the match does not
				// start.
				Assert.Equal(1, PerkData.Instance.GetPerksCount(EPerkType.SuperPowerIncrease));
				Assert.Equal("MainLobbyUI", game.CurrentScreen);
			}
		}

		/// <summary>
		/// Each call to CanShowAd counts as one ask, even when it answers false.
		/// </summary>
		[Fact]
		public void FrequencyControllersUseUpOneChancePerAskAndAResetStartsOver()
		{
			using (GameSession game = new GameSession())
			{
				AdsShowSettings settings = new AdsShowSettings { type = EAdType.Interstitial, frequency = 3 };
				AdsShowControllerBase last = new AdsShowControllerWithFrequencyLast(settings, 90);
				AdsShowControllerBase first = new AdsShowControllerWithFrequencyFirst(settings, 91);
				// With frequency 3, the Last controller answers true only on the third ask and the
				// First controller on the first and fourth.
				bool[] lastAnswers = { last.CanShowAd(), last.CanShowAd(), last.CanShowAd(), last.CanShowAd() };
				bool[] firstAnswers = { first.CanShowAd(), first.CanShowAd(), first.CanShowAd(), first.CanShowAd() };
				Assert.Equal(new bool[] { false, false, true, false }, lastAnswers);
				Assert.Equal(new bool[] { true, false, false, true }, firstAnswers);

				// After a reset First again answers true on the first ask, while Last needs two
				// more asks.
				first.ResetViews();
				Assert.True(first.CanShowAd());
				last.ResetViews();
				Assert.False(last.CanShowAd());
				// A type with no settings is never shown.
				Assert.False(AdsData.Instance.CanShowAd((EAdType)99));
			}
		}

		/// <summary>
		/// Counts views per day and stores them, so a new controller sees the same count.
		/// </summary>
		[Fact]
		public void PerDayControllerCapsTheViewsUntilANewDay()
		{
			using (GameSession game = new GameSession())
			{
				AdsShowSettings settings = new AdsShowSettings { type = EAdType.RewardMoreMoneyType, showMode = EAdShowMode.Per_Day, timesPerDay = 2 };
				AdsShowControllerBase perDay = new AdsShowControllerPerDay(settings, 92);
				Assert.True(perDay.CanShowAd());
				perDay.IncrementViews();
				Assert.True(perDay.CanShowAd());
				perDay.IncrementViews();
				Assert.False(perDay.CanShowAd());
				// A new controller with the same settings and id still sees two views, so the
				// count is not held only in the instance.
				Assert.False(new AdsShowControllerPerDay(settings, 92).CanShowAd());

				// The views were counted yesterday: today starts again from zero.
				PlayerPrefsManager.SetString("lssh592", DateTime.Today.AddDays(-1).ToBinary().ToString(), false, true);
				perDay = new AdsShowControllerPerDay(settings, 92);
				Assert.True(perDay.CanShowAd());
				perDay.IncrementViews();
				Assert.True(perDay.CanShowAd());
			}
		}
		#endregion

		#region Tutorials
		/// <summary>
		/// Goes through the three first-launch steps by screen commands, then restarts to check
		/// they were saved.
		/// </summary>
		[Fact]
		public void FirstLaunchTutorialLeadsThroughWeaponPerkAndPlayAndPersists()
		{
			string device = "test-" + Guid.NewGuid().ToString("N");
			string dataDir;
			using (GameSession game = new GameSession(device))
			{
				dataDir = game.DataDir;
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.IsTrainingGameCompleted = true;
				TutorialData.Instance.IsSandboxCompleted = true;
				// Weapon select: the lobby sends the player to the shop to buy and take the tutorial's weapon.
				Reload(game, "WeaponsShopUI");
				game.Run("send Cell_01 OnCellClick", "send WeaponsShopUI OnActionButton", "wait 1", "send WeaponsShopUI OnActionButton", "wait 1");
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.FirstLaunchWeaponSelectType));
				Assert.Equal(EWeaponType.SK_E, WeaponData.Instance.CurrentWeapon);

				// Perk hint: back in the lobby the perk table opens; taking the tutorial's perk completes it.
				game.Run("send WeaponsShopUI OnBackButton", "wait 3");
				Assert.Equal("MainLobbyUI", game.CurrentScreen);
				// Looks up the cell that holds the tutorial's perk, so the click goes to it
				// wherever it sits in the table.
				UIPerksLobbyWidget perks = Host.Player.FindObject("perksLobbyWidget").GetComponent<UIPerksLobbyWidget>();
				game.Run("send \"perksLobbyWidget/table/grid/" + perks.GetTableCellController(TutorialData.Instance.SelectPerkType).name + "\" OnCellClick", "wait 1");
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.FirstLaunchSelectPerkType));
				Assert.Equal(TutorialData.Instance.SelectPerkType, PerkData.Instance.PerkSlots[0].CurrentPerkType);

				// Play hint: the first real match completes it.
				game.Run("send MainLobbyUI OnStartGameButton", "wait 1");
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.PlayFirstGameType));
			}
			// A second session on the same device and data directory reads the three completed
			// steps back.
			using (GameSession game = new GameSession(device, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.FirstLaunchWeaponSelectType));
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.FirstLaunchSelectPerkType));
				Assert.True(TutorialData.Instance.IsTutorialCompleted(ETutorialType.PlayFirstGameType));
			}
		}
		#endregion

		#region Developer tools
		/// <summary>
		/// Starts a match and checks that one obstacle's TestJson writes its JSON to the log.
		/// </summary>
		[Fact]
		public void ObstacleExportDataWritesItsJsonWhenSent()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				game.Run("send MainLobbyUI OnStartGameButton");
				Assert.True(game.WaitForScreen("GameUI"));
				game.Wait(3);
				int mark = game.Log.ToString().Length;
				// The log mark is taken right before the command, so exactly one matching JSON
				// prefix must follow it.
				game.Run("send OBSTACLE_2 TestJson");
				Assert.Equal(1, Since(game, mark, "{\"type\":\"4\",\"modelId\":\"2\",\"colliders\":[{\"vertices\""));
			}
		}
		#endregion
	}
}
