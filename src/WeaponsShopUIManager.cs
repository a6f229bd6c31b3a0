using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extensions;

/// <summary>
/// Weapon shop: one cell per weapon of the catalogue. A tapped cell is selected; the action button
/// then makes an owned weapon the current one, or buys a locked one with game money (or its store
/// product). Weapons above the player's level show their required level and cannot be bought.
/// </summary>
[ExecuteInEditMode]
public class WeaponsShopUIManager : ScreenUIManager
{
	#region Colours
	public static Color DefaultColor = Color.white;

	public static Color PremiumBGtColor = new Color(1f, 0.8f, 0.2f, 1f);

	public static Color PremiumFrametColor = new Color(1f, 0.6f, 0f, 1f);
	#endregion

	#region Inspector parameters
	public UIScrollView weaponsScroll;
	public UIGridExt weaponsGrid;

	/// <summary>
	/// Template of the cells; one copy is added to the grid per weapon.
	/// </summary>
	public UIWeaponProductCell weaponCellPrefab;

	/// <summary>
	/// Select, selected or buy, for the selected cell.
	/// </summary>
	public UIButtonExt actionButton;
	#endregion

	private List<UIWeaponProductCell> cells = new List<UIWeaponProductCell>();
	private UIWeaponProductCell selectedCell;

	#region UIManager
	protected override void DoAwake()
	{
		base.DoAwake();

		// A template kept in the scene is hidden; only its copies are shown.
		if (weaponCellPrefab != null && weaponCellPrefab.transform.parent != null)
		{
			NGUITools.SetActive(weaponCellPrefab.gameObject, false);
		}
	}

	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners();
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
	}

	protected override void DoOnEnable()
	{
		MoneyModalWindowUIManager.Instance.Show();
		MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
		UserStatsModalWindowUIManager.Instance.ShowExperienceData();
		TutorialUIManager.Instance.Hide();

		base.DoOnEnable();
		NGUITools.SetActive(actionButton.gameObject, false);
		NGUITools.SetActive(weaponsGrid.gameObject, false);

		// Store prices are needed for weapons sold as store products, so the cells are built once
		// the product list has been reloaded. The handler removes itself when it runs.
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
		InAppPurchasesManager.Instance.productsListReloadedEvent += OnInAppPurchasesProductsListReloaded;
		InAppPurchasesManager.ReloadProductList();
	}
	#endregion

	#region Cells
	void OnInAppPurchasesProductsListReloaded(string error)
	{
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;

		if (!string.IsNullOrEmpty(error))
		{
			var message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_GetProductsListErrorAV_Message);
			if (error == InAppPurchasesManager.INIT_ERROR)
			{
				message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message);
			}
			ShowInAppPurchasesNotAvailableAlertView(message);
		}

		SetupWeaponsGrid();
		UpdateTutorialHint();
	}

	/// <summary>
	/// The catalogue in its order, without the start boost weapons, which are never sold or
	/// unlocked here.
	/// </summary>
	private List<WeaponItem> ShopWeaponItems()
	{
		List<int> startBoostWeapons = ShopData<StartBoostShopData>.Instance.ShopItems.Select(i => i.reward.rewardEntityType).ToList();
		return WeaponData.Instance.WeaponItems.Where(w => !startBoostWeapons.Contains((int)w.WeaponType)).ToList();
	}

	void SetupWeaponsGrid()
	{
		NGUITools.SetActive(weaponsGrid.gameObject, true);

		selectedCell = null;
		cells.Clear();

		List<GameObject> oldCells = weaponsGrid.GetCells();
		for (int i = 0; i < oldCells.Count; i++)
		{
			if (oldCells[i] != weaponCellPrefab.gameObject)
			{
				weaponsGrid.RemoveCell(oldCells[i]);
			}
		}

		List<WeaponItem> weaponItems = ShopWeaponItems();
		for (int i = 0; i < weaponItems.Count; i++)
		{
			GameObject cellGameObject = weaponsGrid.AddCell(weaponCellPrefab.gameObject, true);
			cellGameObject.name = string.Format("Cell_{0:00}", i);

			UIWeaponProductCell cell = cellGameObject.GetComponent<UIWeaponProductCell>();
			cell.onCellClickDelegates = OnWeaponCellClick;
			SetupCell(cell, weaponItems[i]);

			PrefabInstance model3dPrefabInstance = cell.icon3d != null ? cell.icon3d.GetComponentInChildren<PrefabInstance>(true) : null;
			if (model3dPrefabInstance != null)
			{
				model3dPrefabInstance.PrefabPath = ResourcesStrings.GetWeapon3dIconPrefabPath(weaponItems[i].WeaponType);
				TouchDragRotation touchDragRotation = model3dPrefabInstance.GetComponentInChildren<TouchDragRotation>(true);
				if (touchDragRotation != null)
				{
					touchDragRotation.IsEnabled = false;
				}
			}

			cells.Add(cell);
		}

		weaponsGrid.Reposition();
		weaponsScroll.ResetPosition();

		SelectCell(cells.Find(c => c.WeaponInfo.WeaponType == WeaponData.Instance.CurrentWeapon));
	}

	/// <summary>
	/// Owned: unlocked, and marked used when current. Above the player's level: the required
	/// level. Otherwise locked, with its game money price or else its store price.
	/// </summary>
	void SetupCell(UIWeaponProductCell cell, WeaponItem weaponItem)
	{
		EWeaponType weaponType = weaponItem.WeaponType;

		cell.Setup(weaponItem, DefaultColor);
		if (weaponItem.IsPremium)
		{
			cell.SetPremium();
		}

		if (WeaponData.Instance.IsWeaponUnlocked(weaponType))
		{
			cell.IsUnlocked = true;
			if (weaponType == WeaponData.Instance.CurrentWeapon)
			{
				cell.IsUsed = true;
			}
		}
		else if (!cell.IsAvailableByRequredLevel)
		{
			cell.ShowRequiredLevel();
		}
		else
		{
			cell.IsUnlocked = false;

			ShopItem shopItem = ShopData<WeaponShopData>.Instance.GetSufficientShopItem((int)weaponType);
			if (shopItem != null)
			{
				cell.SetPriceWithGameCurrency(shopItem.moneyType, (int)shopItem.price);
			}
			else
			{
				InAppPurchaseProduct product = InAppPurchasesManager.GetSufficientProduct(ERewardType.WEAPON, new List<int> { (int)weaponType }, 0);
				if (product != null)
				{
					cell.SetPriceWithReal(product);
				}
			}
		}
	}

	void OnWeaponCellClick(UIWeaponProductCell sender)
	{
		SelectCell(sender);
		UpdateTutorialHint();
	}

	void SelectCell(UIWeaponProductCell cell)
	{
		if (selectedCell != null && selectedCell != cell)
		{
			selectedCell.IsSelected = false;
		}

		selectedCell = cell;

		if (selectedCell != null)
		{
			selectedCell.IsSelected = true;
		}

		UpdateActionButton();
	}

	/// <summary>
	/// Selected: the current weapon (disabled). Select: another owned weapon. Buy: a locked weapon
	/// within the player's level that has a price. Hidden otherwise.
	/// </summary>
	void UpdateActionButton()
	{
		string title = null;
		bool enabled = true;

		if (selectedCell != null)
		{
			EWeaponType weaponType = selectedCell.WeaponInfo.WeaponType;
			if (WeaponData.Instance.IsWeaponUnlocked(weaponType))
			{
				if (weaponType == WeaponData.Instance.CurrentWeapon)
				{
					title = GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Selected);
					enabled = false;
				}
				else
				{
					title = GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Select);
				}
			}
			else if (selectedCell.IsAvailableByRequredLevel && HasPrice(weaponType))
			{
				title = GameStrings.GetLocalizedString(GameStrings.WeaponsShop_Buy);
			}
		}

		if (string.IsNullOrEmpty(title))
		{
			NGUITools.SetActive(actionButton.gameObject, false);
		}
		else
		{
			actionButton.InitializeWidgetWithTitleSafely(title);
			actionButton.isEnabled = enabled;
		}
	}

	bool HasPrice(EWeaponType weaponType)
	{
		return ShopData<WeaponShopData>.Instance.GetSufficientShopItem((int)weaponType) != null ||
		       InAppPurchasesManager.GetSufficientProduct(ERewardType.WEAPON, new List<int> { (int)weaponType }, 0) != null;
	}

	UIWeaponProductCell GetCell(EWeaponType weaponType)
	{
		return cells.Find(c => c.WeaponInfo.WeaponType == weaponType);
	}
	#endregion

	#region Buttons
	public void OnActionButton()
	{
		if (selectedCell == null)
		{
			return;
		}

		EWeaponType weaponType = selectedCell.WeaponInfo.WeaponType;
		if (WeaponData.Instance.IsWeaponUnlocked(weaponType))
		{
			SelectWeapon(weaponType);
		}
		else if (selectedCell.IsAvailableByRequredLevel)
		{
			TryPurchase(weaponType);
		}
	}

	public void OnBackButton()
	{
		ScreensManager.Instance.PopScreen();
	}
	#endregion

	#region Select and purchase
	/// <summary>
	/// Makes an owned weapon the current one.
	/// </summary>
	public void SelectWeapon(EWeaponType weaponType)
	{
		if (!WeaponData.Instance.IsWeaponUnlocked(weaponType))
		{
			return;
		}

		UIWeaponProductCell usedCell = GetCell(WeaponData.Instance.CurrentWeapon);

		WeaponData.Instance.CurrentWeapon = weaponType;

		if (usedCell != null && usedCell.WeaponInfo.WeaponType != weaponType)
		{
			usedCell.IsUsed = false;
		}

		UIWeaponProductCell cell = GetCell(weaponType);
		if (cell != null)
		{
			cell.IsUsed = true;
		}

		UpdateActionButton();
		CompleteTutorialIfDone();
	}

	/// <summary>
	/// Buys with game money when the weapon has a shop price; short of money, the not-enough-money
	/// flow runs and the purchase is tried again after an in-app purchase. Without a shop price
	/// the weapon's store product is bought.
	/// </summary>
	public void TryPurchase(EWeaponType weaponType)
	{
		ShopItem shopItem = ShopData<WeaponShopData>.Instance.GetSufficientShopItem((int)weaponType);
		if (shopItem != null)
		{
			if (UserData.Instance.HasEnoughMoneyFor(shopItem))
			{
				UserData.Instance.Purchase(shopItem);
				ProcessWeaponPurchaseCompleted(weaponType);
			}
			else
			{
				OnInAppPurchasedAction = () => TryPurchase(weaponType);
				SuggestInAppPurchase((int)shopItem.price, shopItem.moneyType);
			}
		}
		else
		{
			InAppPurchaseProduct product = InAppPurchasesManager.GetSufficientProduct(ERewardType.WEAPON, new List<int> { (int)weaponType }, 0);
			if (product != null)
			{
				InAppPurchasesManager.PurchaseProductById(product.StoreProductId, 1);
			}
		}
	}

	protected void ProcessWeaponPurchaseCompleted(EWeaponType weaponType)
	{
		UIWeaponProductCell cell = GetCell(weaponType);
		if (cell != null)
		{
			SetupCell(cell, cell.WeaponInfo);
			if (cell == selectedCell)
			{
				cell.IsSelected = true;
			}
		}

		MoneyModalWindowUIManager.Instance.UpdateMoneyCount();
		UpdateActionButton();
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buySkin);
		UpdateTutorialHint();
	}

	protected override void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
	{
		base.OnInAppPurchaseCompleted(purchaseProduct);

		List<RewardItem> weaponRewards = purchaseProduct.rewardsProfit.FindAll(r => r.rewardType == ERewardType.WEAPON);
		for (int i = 0; i < weaponRewards.Count; i++)
		{
			ProcessWeaponPurchaseCompleted((EWeaponType)weaponRewards[i].rewardEntityType);
		}

		// A purchase may have switched the ads off, which changes the no-ads badges.
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].UpdateCurrentNoAdsUI();
		}
	}
	#endregion

	#region Tutorial
	/// <summary>
	/// The first-launch weapon tutorial runs until it has a state (the lobby sends the player here
	/// while it has none): it is finished when the tutorial's weapon is owned and current.
	/// </summary>
	bool IsWeaponSelectTutorialActive
	{
		get
		{
			return TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchWeaponSelectType) == ETutorialState.NONE;
		}
	}

	/// <summary>
	/// Points at the tutorial weapon's cell, then, once it is selected, at the action button. A
	/// tutorial already done is finished here.
	/// </summary>
	void UpdateTutorialHint()
	{
		CompleteTutorialIfDone();

		if (!IsWeaponSelectTutorialActive)
		{
			return;
		}

		UIWeaponProductCell tutorialCell = GetCell(TutorialData.Instance.BuyWeaponType);
		if (tutorialCell == null)
		{
			return;
		}

		Transform hintTarget = selectedCell == tutorialCell && NGUITools.GetActive(actionButton.gameObject)
			? actionButton.transform
			: tutorialCell.CachedTransform;

		TutorialUIManager.Instance.Setup();
		TutorialUIManager.Instance.ShowArrow(mCamera.WorldToScreenPoint(hintTarget.position),
			UIWidget.Pivot.Left, new Vector2(-50, 0), true);
		TutorialUIManager.Instance.SelectUIElements(new Transform[]
		{
			hintTarget
		});
	}

	void CompleteTutorialIfDone()
	{
		EWeaponType tutorialWeapon = TutorialData.Instance.BuyWeaponType;
		if (IsWeaponSelectTutorialActive &&
		    WeaponData.Instance.CurrentWeapon == tutorialWeapon &&
		    WeaponData.Instance.IsWeaponUnlocked(tutorialWeapon))
		{
			TutorialData.Instance.CompleteTutorial(ETutorialType.FirstLaunchWeaponSelectType);

			TutorialUIManager.Instance.HideArrow();
			TutorialUIManager.Instance.UnselectCurrentUIElements();
		}
	}
	#endregion
}
