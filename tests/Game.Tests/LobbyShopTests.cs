/*
 * Drives the lobby's shops through a GameSession. Each test sets up a returning player with given
 * soft and hard money through EnterLobby. It then sends UI messages by object path and reads the
 * screen dump and the data singletons (UserData, WeaponData, PerkData, SkinData) to check charges,
 * counts and unlocks. Paths holding spaces go through Tap, which finds the object and calls
 * SendMessage on it, while other steps use the host's text commands "send" and "wait". Persistence
 * is checked by opening a second GameSession with the same device id and data folder and reading
 * the stored values back. Store purchases are paid only in tests that switch
 * GoogleIAB.SetPaidForTests on, and each of those switches it off again in a finally block.
 */
using System;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Perks, skins shop, weapons shop, money window and in-app purchases.</summary>
	public class LobbyShopTests
	{
		/// <summary>Until the host's scene builds these screens' cell templates (src/Resources/Scenes/Main), their tests wait.</summary>

		#region Helpers
		/// <summary>A returning player (training, sandbox and tutorials done, free gift taken) with that money, in the lobby.</summary>
		private static void EnterLobby(GameSession game, int softMoney, int hardMoney)
		{
			// The first wait covers start-up and sign-in, and its failure message is the session
			// log, so a stuck start shows what the game did.
			Assert.True(game.WaitForScreen("MainLobbyUI"), game.Log.ToString());
			// Finishing the tutorial and claiming the gift keep first-run steps out of the lobby,
			// and the two balances are written straight into the user data.
			TutorialData.Instance.FinishTutorial();
			FreeGiftData.Instance.ClaimFreeGift();
			UserData.Instance.SoftMoneyCount = softMoney;
			UserData.Instance.HardMoneyCount = hardMoney;
			// The scene is reloaded and the lobby awaited again, so the screen read by later
			// assertions is built after these values were set; the counters then show the given
			// amounts.
			ScreensManager.Instance.ReloadScene();
			Assert.True(game.WaitForScreen("MainLobbyUI"), game.Log.ToString());
		}

		/// <summary>
		/// Lobby setup comes first, then the weapon button; the assertion makes a test fail here,
		/// with the log, if the shop never opens.
		/// </summary>
		private static void EnterWeaponsShop(GameSession game, int softMoney, int hardMoney)
		{
			EnterLobby(game, softMoney, hardMoney);
			game.Run("send MainLobbyUI OnSelectWeaponButton");
			Assert.True(game.WaitForScreen("WeaponsShopUI"), game.Log.ToString());
		}

		/// <summary>Taps the SK-E cell (locked, 100 soft) and the action button.</summary>
		private static void TapBuySKE(GameSession game)
		{
			// Cell_01 is the second cell of the grid. The half-second wait lets the selection
			// update the action button before the screen is read.
			game.Run("send WeaponsShopUI/weaponsGrid/Cell_01 OnCellClick", "wait 0.5");
			// The title reads Buy whether or not the player can pay, since callers with 50 and 90
			// soft reach this line too. The one-second wait after the action button lets the
			// purchase or alert settle before the caller reads the screen.
			Assert.Contains("actionButton/title: Buy", game.Screen());
			Assert.DoesNotContain("No ads", game.Screen());
			game.Run("send WeaponsShopUI OnActionButton", "wait 1");
		}

		/// <summary>What a bound button delivers, on an object whose path the host's send cannot take (the cells' names hold spaces).</summary>
		private static void Tap(GameSession game, string path, string method)
		{
			// The assertion fails with the path when FindObject returns null. SendMessage calls
			// the method on the object's components, and the one-second wait lets the resulting
			// screen change finish.
			GameObject target = Host.Player.FindObject(path);
			Assert.True(target != null, "no active object " + path);
			target.SendMessage(method);
			game.Wait(1f);
		}

		/// <summary>The perk buy alert of the table's first perk (Super armor, 3 perks for 60 soft a pack), opened from an empty slot.</summary>
		private static void OpenSuperArmorBuyAlert(GameSession game)
		{
			// Cell (2) is an empty slot whose plus button opens the perk table; the plus button of
			// the table's first Cell then opens that perk's buy alert, and the title check
			// confirms it is Super armor.
			Tap(game, "MainLobbyUI/perksLobbyWidget/slots/Cell (2)", "OnPlusBtnClick");
			Tap(game, "MainLobbyUI/perksLobbyWidget/table/grid/Cell", "OnPlusBtnClick");
			Assert.Contains("UIPerkBuyAlertView/titleLabel: Super armor", game.Screen());
		}
		#endregion

		#region Weapons shop
		[Fact]
		public void WeaponsShopBuysAndSelectsALockedWeaponAndKeepsItAcrossARestart()
		{
			// A fresh device id and data folder give a new player whose saved state the second
			// session below reads back.
			string deviceId = "test-" + Guid.NewGuid().ToString("N");
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				// 250 soft and 1 gem cover SK-E's 100, so the purchase is paid from soft money
				// alone.
				EnterWeaponsShop(game, 250, 1);
				Assert.Contains("Cell_01/infoUI/weaponNameLabel: SK-E", game.Screen());

				// Buying takes 100: 250 - 100 = 150. The action button turns to Select because the
				// weapon is now owned but not current.
				TapBuySKE(game);
				string screen = game.Screen();
				Assert.Contains("actionButton/title: Select", screen);
				Assert.Contains("softMoneyCounter: 150", screen);

				// A second press of the same button now selects the weapon instead of buying it.
				game.Run("send WeaponsShopUI OnActionButton", "wait 1");
				Assert.Contains("actionButton/title: Selected", game.Screen());
				game.Run("send WeaponsShopUI OnBackButton");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
			}
			// Same device id and folder, so this is a restart of the same player, who keeps SK-E
			// as the current weapon and the 150 left.
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"), game.Log.ToString());
				Assert.Equal(EWeaponType.SK_E, WeaponData.Instance.CurrentWeapon);
				Assert.Equal(150, UserData.Instance.SoftMoneyCount);
				// Reopening the shop still shows a Selected action button, so the choice was read
				// back from storage.
				game.Run("send MainLobbyUI OnSelectWeaponButton");
				Assert.True(game.WaitForScreen("WeaponsShopUI"));
				Assert.Contains("actionButton/title: Selected", game.Screen());
			}
		}

		[Fact]
		public void WeaponsShopLocksAWeaponAboveThePlayersLevelAndSelectsAnOwnedOne()
		{
			using (GameSession game = new GameSession())
			{
				// With 1000 soft, money is not what blocks Cell_02; the lock comes from the Level
				// 3 requirement shown on the cell.
				EnterWeaponsShop(game, 1000, 1);
				Assert.Contains("Cell_02/infoUI/requiredLvlTitleUILabel: Level 3", game.Screen());

				// Selecting the level-locked cell hides the action button altogether. Pressing it
				// then changes nothing: Railgun stays locked and all 1000 soft remain.
				game.Run("send WeaponsShopUI/weaponsGrid/Cell_02 OnCellClick", "wait 0.5", "send WeaponsShopUI OnActionButton", "wait 1");
				Assert.DoesNotContain("actionButton/title", game.Screen());
				Assert.False(WeaponData.Instance.IsWeaponUnlocked(EWeaponType.Railgun));
				Assert.Equal(1000, UserData.Instance.SoftMoneyCount);

				// Owned but not current: Select makes it the current weapon, without charge.
				TapBuySKE(game);
				// TapBuySKE has just bought SK-E for 100 (1000 - 100 = 900). Cell_00 holds the
				// weapon that is still current, shown as Selected.
				game.Run("send WeaponsShopUI/weaponsGrid/Cell_00 OnCellClick", "wait 0.5");
				Assert.Contains("actionButton/title: Selected", game.Screen());
				// Selecting Cell_01 makes SK-E current, and the balance stays at the 900 left
				// after the buy.
				game.Run("send WeaponsShopUI/weaponsGrid/Cell_01 OnCellClick", "wait 0.5", "send WeaponsShopUI OnActionButton", "wait 1");
				Assert.Equal(EWeaponType.SK_E, WeaponData.Instance.CurrentWeapon);
				Assert.Equal(900, UserData.Instance.SoftMoneyCount);
			}
		}
		#endregion

		#region Short of money (perks, weapons, money window: an alert's answer reaches the screen)
		[Fact]
		public void ShortOfSoftMoneyTheHardMoneyOfferAnswersTheShopAndTheWeaponIsBought()
		{
			using (GameSession game = new GameSession())
			{
				// 10 short: ceil(10 / 13) = 1 gem, which the player has.
				EnterWeaponsShop(game, 90, 1);
				TapBuySKE(game);
				Assert.Contains("messageLabel: Not enough coins. Pay the difference with 1 gems?", game.Screen());

				// Button1 turns the offer down. Nothing is unlocked and both balances stay as they
				// were, so the offer is taken only on confirmation.
				game.Run("send UIDefaultAlertView/Button1 OnClick", "wait 1");
				Assert.False(WeaponData.Instance.IsWeaponUnlocked(EWeaponType.SK_E));
				Assert.Equal(90, UserData.Instance.SoftMoneyCount);
				Assert.Equal(1, UserData.Instance.HardMoneyCount);

				// Buying again and confirming spends the 1 gem on the 10 missing and all 90 soft.
				// That leaves 0 of each and SK-E owned, shown by Select.
				game.Run("send WeaponsShopUI OnActionButton", "wait 1", "send UIDefaultAlertView/confirmationButton OnClick", "wait 1");
				Assert.True(WeaponData.Instance.IsWeaponUnlocked(EWeaponType.SK_E));
				Assert.Equal(0, UserData.Instance.SoftMoneyCount);
				Assert.Equal(0, UserData.Instance.HardMoneyCount);
				Assert.Contains("actionButton/title: Select", game.Screen());
			}
		}

		[Fact]
		public void ShortOfMoneyWithoutGemsTheShopOpensTheMoneyWindow()
		{
			using (GameSession game = new GameSession())
			{
				// 50 short needs 4 gems; the player has 1.
				EnterWeaponsShop(game, 50, 1);
				TapBuySKE(game);
				Assert.Contains("messageLabel: You don't have enough money.", game.Screen());

				// Confirming opens the money window on the coins products and charges nothing.
				game.Run("send UIDefaultAlertView/confirmationButton OnClick", "wait 1");
				Assert.Contains("inAppPurchasesUIGridExt/Cell_00/purchaseTitleLabel: Handful of coins", game.Screen());
				Assert.Equal(50, UserData.Instance.SoftMoneyCount);
				Assert.False(WeaponData.Instance.IsWeaponUnlocked(EWeaponType.SK_E));
			}
		}
		#endregion

		#region Perk slots and buying perks
		[Fact]
		public void PerksFromTheTableFillASlotAndBoughtPacksAreChargedCountedAndKept()
		{
			string deviceId = "test-" + Guid.NewGuid().ToString("N");
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				// With 200 soft, Cell (1) receives OnCellBtnClick and the table's first perk
				// receives OnCellClick. Together they put Super armor in slot 1, shown with the 3
				// the player already owns.
				EnterLobby(game, 200, 1);
				Tap(game, "MainLobbyUI/perksLobbyWidget/slots/Cell (1)", "OnCellBtnClick");
				Tap(game, "MainLobbyUI/perksLobbyWidget/table/grid/Cell", "OnCellClick");
				Assert.Contains("slots/Cell (1)/perkCellCountUILabel: x3", game.Screen());

				OpenSuperArmorBuyAlert(game);
				// One plus-pack press adds a second pack of 3 to the alert's single default pack:
				// +6 perks for 2 x 60 = 120 soft.
				game.Run("send UIPerkBuyAlertView/perksForBuyingGroup/plusPackButton OnClick", "wait 0.5");
				string alert = game.Screen();
				Assert.Contains("countPerksForBuyingUILabel: +6", alert);
				Assert.Contains("UIPerkBuyAlertView/confirmationButton/title: 120", alert);
				// Confirming charges 200 - 120 = 80 and adds 6 to the 3 owned, 9 in all. The
				// lobby's counter follows.
				game.Run("send UIPerkBuyAlertView/confirmationButton OnClick", "wait 2");
				Assert.Equal(80, UserData.Instance.SoftMoneyCount);
				Assert.Equal(9, PerkData.Instance.GetPerksCount(EPerkType.SuperArmor));
				Assert.Contains("softMoneyCounter: 80", game.Screen());
			}
			// After the restart, the count of 9 and slot 1's perk are both still there, so both
			// were stored.
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"), game.Log.ToString());
				Assert.Equal(9, PerkData.Instance.GetPerksCount(EPerkType.SuperArmor));
				Assert.Equal(EPerkType.SuperArmor, PerkData.Instance.GetPerkSlot(1).CurrentPerkType);
				Assert.Contains("slots/Cell (1)/perkCellCountUILabel: x9", game.Screen());
			}
		}

		[Fact]
		public void ACancelledPackCountIsNotChargedByTheNextBuy()
		{
			using (GameSession game = new GameSession())
			{
				// 100 soft and no gems: two packs at 120 would be too much, one pack at 60 is not.
				EnterLobby(game, 100, 0);
				OpenSuperArmorBuyAlert(game);
				// The plus press raises the alert to two packs, then Button1 closes it without
				// buying.
				game.Run("send UIPerkBuyAlertView/perksForBuyingGroup/plusPackButton OnClick", "send UIPerkBuyAlertView/Button1 OnClick", "wait 1");

				// Reopened, the alert is back to one pack at 60, so the earlier extra pack was
				// dropped. The buy then charges 100 - 60 = 40 and gives 3 + 3 = 6.
				OpenSuperArmorBuyAlert(game);
				Assert.Contains("UIPerkBuyAlertView/confirmationButton/title: 60", game.Screen());
				game.Run("send UIPerkBuyAlertView/confirmationButton OnClick", "wait 2");
				Assert.Equal(40, UserData.Instance.SoftMoneyCount);
				Assert.Equal(6, PerkData.Instance.GetPerksCount(EPerkType.SuperArmor));
			}
		}

		[Fact]
		public void ShortOfMoneyTheLobbyOffersAStoreProductAndBuysThePerksOnceItIsPaid()
		{
			using (GameSession game = new GameSession())
			{
				// 10 soft and 0 gems against the 60 of one pack: 50 short, with no gems to cover
				// it.
				EnterLobby(game, 10, 0);
				OpenSuperArmorBuyAlert(game);
				// Store purchases are still unpaid here; Button1 closes the alert and nothing
				// changes.
				game.Run("send UIPerkBuyAlertView/confirmationButton OnClick", "wait 1");
				Assert.Contains("messageLabel: You don't have enough money.", game.Screen());
				game.Run("send UIDefaultAlertView/Button1 OnClick", "wait 1");

				try
				{
					// Paid mode is on only around the part that buys. The finally block switches
					// it off even when an assertion fails, so other tests keep unpaid purchases.
					GoogleIAB.SetPaidForTests(true);
					OpenSuperArmorBuyAlert(game);
					// Confirming the perk alert and then the not-enough-money alert starts a store
					// purchase, which is answered by the Thank you alert.
					game.Run("send UIPerkBuyAlertView/confirmationButton OnClick", "wait 1", "send UIDefaultAlertView/confirmationButton OnClick", "wait 2");
					Assert.Contains("titleLabel: Thank you!", game.Screen());
					// Once Thank you is closed and two seconds pass, the perks have been bought as
					// well.
					game.Run("send UIDefaultAlertView/confirmationButton OnClick", "wait 2");
					// The cheapest pack covering the 50 missing (500 soft), then the perks: 10 + 500 - 60.
					Assert.Equal(450, UserData.Instance.SoftMoneyCount);
					Assert.Equal(6, PerkData.Instance.GetPerksCount(EPerkType.SuperArmor));
				}
				finally
				{
					GoogleIAB.SetPaidForTests(false);
				}
			}
		}
		#endregion

		#region Skins shop
		/// <summary>A finger dragging the carousel to the left until the skin's title shows.</summary>
		private static void DragCarouselTo(GameSession game, string skinTitle)
		{
			// The grid receives the presses and drags. At most 40 steps of 20 pixels each, about
			// 800 pixels, are tried before the final assertion reports a failure.
			GameObject grid = Host.Player.FindObject("SkinsShopUI/skinsScroll/grid");
			// The screen is checked before each step, so no drag happens once the title shows.
			for (int step = 0; step < 40 && !game.Screen().Contains("skinTitleLabel: " + skinTitle); step++)
			{
				// Each step presses the grid, writes a leftward delta into the current touch and
				// passes it with OnDrag, runs a tenth of a second of frames, and releases.
				UICamera.Press(grid, true);
				UICamera.currentTouch.delta = new Vector2(-20f, 0f);
				grid.SendMessage("OnDrag", UICamera.currentTouch.delta);
				game.Wait(0.1f);
				UICamera.Press(grid, false);
			}
			// A second of frames lets the carousel settle on a skin before the title is checked
			// again.
			game.Wait(1f);
			Assert.Contains("skinTitleLabel: " + skinTitle, game.Screen());
		}

		[Fact]
		public void SkinsShopBuysALockedSkinWithMoneyAndPlaysInIt()
		{
			string deviceId = "test-" + Guid.NewGuid().ToString("N");
			string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				// 100 soft and no gems; the shop opens on Paulus with 1 of 17 skins unlocked.
				EnterLobby(game, 100, 0);
				game.Run("send MainLobbyUI OnSelectSkinButton");
				Assert.True(game.WaitForScreen("SkinsShopUI"));
				Assert.Contains("skinTitleLabel: Paulus", game.Screen());
				Assert.Contains("unlockedSkinsLabel: 1/17", game.Screen());

				DragCarouselTo(game, "Skin 2");
				// Skin 2 costs 80 and offers no ad unlock: 100 - 80 = 20 left, and the unlocked
				// count rises to 2/17.
				Assert.Contains("purchaseButton/title: 80", game.Screen());
				Assert.DoesNotContain("No ads", game.Screen());
				game.Run("send SkinsShopUI OnPurchaseButton", "wait 1");
				Assert.Equal(20, UserData.Instance.SoftMoneyCount);
				Assert.Contains("unlockedSkinsLabel: 2/17", game.Screen());

				// Play leaves the shop for the lobby. The restart below shows it also made skin 2
				// current and stored it along with the money.
				game.Run("send SkinsShopUI OnPlayButton");
				Assert.True(game.WaitForScreen("MainLobbyUI"));
			}
			using (GameSession game = new GameSession(deviceId, dataDir))
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"), game.Log.ToString());
				Assert.Equal((ESkinType)2, SkinData.Instance.CurrentSkin);
				Assert.True(SkinData.Instance.IsSkinUnlocked((ESkinType)2));
				Assert.Equal(20, UserData.Instance.SoftMoneyCount);
			}
		}
		#endregion

		#region Money window and in-app purchases
		[Fact]
		public void AddMoneyButtonListsTheStoreProductsAndAnUnpaidPurchaseFails()
		{
			using (GameSession game = new GameSession())
			{
				EnterLobby(game, 100, 1);
				// The hard-money button opens the gems products; Cell_03 shows there are at least
				// four.
				game.Run("send MoneyModalWindowUIManager OnAddHardMoneyButton", "wait 1");
				string screen = game.Screen();
				Assert.Contains("inAppPurchasesUIGridExt/Cell_00/purchaseTitleLabel: Handful of gems", screen);
				Assert.Contains("inAppPurchasesUIGridExt/Cell_03/purchaseTitleLabel", screen);

				// Without paid mode, buying the first product fails and the 1 gem stays.
				game.Run("send MoneyModalWindowUIManager/inAppPurchasesPanel/inAppPurchasesUIGridExt/Cell_00 OnCellClick", "wait 2");
				Assert.Contains("titleLabel: Purchase failed", game.Screen());
				Assert.Equal(1, UserData.Instance.HardMoneyCount);
			}
		}

		[Fact]
		public void APaidPurchaseIsCommittedOnTheServerAndRewardedEachTime()
		{
			using (GameSession game = new GameSession())
			{
				try
				{
					// Switched on before EnterLobby; the finally block switches it off again
					// whatever the outcome.
					GoogleIAB.SetPaidForTests(true);
					EnterLobby(game, 100, 1);
					game.Run("send MoneyModalWindowUIManager OnAddSoftMoneyButton", "wait 1");

					// A consumable: committed, consumed and rewarded, so it can be bought again.
					for (int i = 1; i <= 2; i++)
					{
						// Each pass buys the first coins product (500 soft) and closes Thank you:
						// 100 + 500 = 600, then 1100. The second pass succeeds only if the first
						// purchase did not block a repeat.
						game.Run("send MoneyModalWindowUIManager/inAppPurchasesPanel/inAppPurchasesUIGridExt/Cell_00 OnCellClick", "wait 2");
						Assert.Contains("titleLabel: Thank you!", game.Screen());
						Assert.Equal(100 + i * 500, UserData.Instance.SoftMoneyCount);
						game.Run("send UIDefaultAlertView/confirmationButton OnClick", "wait 1");
					}
					// Two more seconds let the lobby counter reach 1100. The log then holds the
					// server's success answer to the commit request.
					game.Run("wait 2");
					Assert.Contains("softMoneyCounter: 1100", game.Screen());
					Assert.Contains("RequestSucceed, {type=CommitAndroidInAppPurchase", game.Log.ToString());
				}
				finally
				{
					GoogleIAB.SetPaidForTests(false);
				}
			}
		}
		#endregion
	}
}
