using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The money bar shown over the screens (soft and hard counters with their add buttons) and its
/// in-app purchases panel, which lists the store's money products for one currency.
/// </summary>
public class MoneyModalWindowUIManager : ModalWindowUIManager
{
	public delegate void OnInAppPurchasesPanelDelegate();

	#region Inspector parameters
	[SerializeField]
	protected UIMoney money;

	[SerializeField]
	protected Transform inAppPurchasesPanelTransform;

	[SerializeField]
	protected UIGridExt inAppPurchasesUIGridExt;

	/// <summary>
	/// Template of the product cells; one copy is added to the grid per product.
	/// </summary>
	[SerializeField]
	protected UIInAppPurchaseProductCell inAppPurchaseProductCellPrefab;
	#endregion

	public OnInAppPurchasesPanelDelegate onInAppPurchasesOpenedDelegates;

	public OnInAppPurchasesPanelDelegate onInAppPurchasesClosedDelegates;

	private static MoneyModalWindowUIManager instance = null;

	private bool inAppPurchasesPanelVisible = false;

	#region Static properties
	/// <summary>
	/// Looked up lazily under the "Root" object, inactive children included, like the other modal
	/// windows.
	/// </summary>
	public static MoneyModalWindowUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("Root").GetComponentInChildren<MoneyModalWindowUIManager>(true);
			}
			return instance;
		}
	}
	#endregion

	#region Properties
	public bool InAppPurchasesPanelVisible
	{
		get
		{
			return inAppPurchasesPanelVisible;
		}
	}

	/// <summary>
	/// While the panel is open the window refreshes the counters itself after a purchase.
	/// </summary>
	public bool IsInAppScreenActive
	{
		get
		{
			return inAppPurchasesPanelVisible && NGUITools.GetActive(gameObject);
		}
	}
	#endregion

	#region UIManager
	protected override void DoAwake()
	{
		base.DoAwake();

		money.SetUpCallbackForAddButton(new EventDelegate(OnAddSoftMoneyButton), new EventDelegate(OnAddHardMoneyButton));

		// A template kept in the scene is hidden; only its copies are shown.
		if (inAppPurchaseProductCellPrefab != null && inAppPurchaseProductCellPrefab.transform.parent != null)
		{
			NGUITools.SetActive(inAppPurchaseProductCellPrefab.gameObject, false);
		}

		if (!inAppPurchasesPanelVisible)
		{
			NGUITools.SetActive(inAppPurchasesPanelTransform.gameObject, false);
		}
	}

	protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners();
		InAppPurchasesManager.Instance.purchaseCompletedEvent += OnInAppPurchaseCompleted;
	}

	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners();
		InAppPurchasesManager.Instance.purchaseCompletedEvent -= OnInAppPurchaseCompleted;
	}
	#endregion

	#region API
	/// <summary>
	/// Shows the money bar with the current balances. The sender (the lobby passes null) is not
	/// used.
	/// </summary>
	public void Show(GameObject sender = null)
	{
		NGUITools.SetActive(gameObject, true);
		money.UpdateWithCurrentValues();
	}

	/// <summary>
	/// Hides the window, closing the in-app purchases panel first.
	/// </summary>
	public void Hide()
	{
		HideInAppPurchases();
		NGUITools.SetActive(gameObject, false);
	}

	public void ShowAddMoneyButton()
	{
		money.SetActiveAddButton(true);
	}

	public void HideAddMoneyButton()
	{
		money.SetActiveAddButton(false);
	}

	public void UpdateMoneyCount()
	{
		money.UpdateWithCurrentValues();
	}

	public void UpdateMoneyCount(bool animated)
	{
		money.UpdateMoney(EMoneyType.SOFT, animated);
		money.UpdateMoney(EMoneyType.HARD, animated);
	}

	public void UpdateMoneyCount(bool animated, EMoneyType moneyType, float delay = 0f)
	{
		money.UpdateMoney(moneyType, animated, delay);
	}

	/// <summary>
	/// Opens the panel with the store's products of that currency, cheapest pack first. With no
	/// products the screen shows that purchases are not available.
	/// </summary>
	public void ShowInAppPurchases(EMoneyType moneyType)
	{
		List<InAppPurchaseProduct> products = InAppPurchasesManager.GetSortedMoneyProductsList(moneyType);

		if (products.Count == 0)
		{
			ScreenUIManager screen = ScreensManager.Instance.ActiveScreenManager;
			if (screen != null)
			{
				screen.ShowInAppPurchasesNotAvailableAlertView(GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message));
			}
			return;
		}

		Show();

		List<GameObject> oldCells = inAppPurchasesUIGridExt.GetCells();
		for (int i = 0; i < oldCells.Count; i++)
		{
			if (oldCells[i] != inAppPurchaseProductCellPrefab.gameObject)
			{
				inAppPurchasesUIGridExt.RemoveCell(oldCells[i]);
			}
		}

		for (int i = 0; i < products.Count; i++)
		{
			GameObject cellGameObject = inAppPurchasesUIGridExt.AddCell(inAppPurchaseProductCellPrefab.gameObject, true);
			cellGameObject.name = string.Format("Cell_{0:00}", i);
			UIInAppPurchaseProductCell cell = cellGameObject.GetComponent<UIInAppPurchaseProductCell>();
			cell.Setup(products[i]);
			cell.onCellClickDelegates = OnInAppPurchaseCellClick;
		}

		NGUITools.SetActive(inAppPurchasesPanelTransform.gameObject, true);
		inAppPurchasesUIGridExt.Reposition();

		if (!inAppPurchasesPanelVisible)
		{
			inAppPurchasesPanelVisible = true;
			if (onInAppPurchasesOpenedDelegates != null)
			{
				onInAppPurchasesOpenedDelegates();
			}
		}
	}

	private void HideInAppPurchases()
	{
		if (inAppPurchasesPanelTransform != null)
		{
			NGUITools.SetActive(inAppPurchasesPanelTransform.gameObject, false);
		}

		if (inAppPurchasesPanelVisible)
		{
			inAppPurchasesPanelVisible = false;
			if (onInAppPurchasesClosedDelegates != null)
			{
				onInAppPurchasesClosedDelegates();
			}
		}
	}
	#endregion

	#region Buttons
	public void OnAddSoftMoneyButton()
	{
		ShowInAppPurchases(EMoneyType.SOFT);
	}

	public void OnAddHardMoneyButton()
	{
		ShowInAppPurchases(EMoneyType.HARD);
	}

	public void OnCloseInAppPurchasesButton()
	{
		HideInAppPurchases();
	}

	private void OnInAppPurchaseCellClick(UIInAppPurchaseProductCell sender)
	{
		InAppPurchasesManager.PurchaseProductById(sender.inAppPurchaseProductId, 1);
	}
	#endregion

	private void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
	{
		if (!IsInAppScreenActive || purchaseProduct == null)
		{
			return;
		}

		for (int i = 0; i < purchaseProduct.rewardsProfit.Count; i++)
		{
			RewardItem reward = purchaseProduct.rewardsProfit[i];
			if (reward.rewardType == ERewardType.MONEY)
			{
				UpdateMoneyCount(true, (EMoneyType)reward.rewardEntityType);
			}
		}
	}
}
