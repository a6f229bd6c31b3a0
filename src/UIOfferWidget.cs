/*
 * Shows a time-limited purchase offer button, counts down its remaining time, and runs the
 * purchase flow for it. Setup reads the current offer from PackOfferData, picks the sprite by
 * offer type and starts a Timer. Update ticks that Timer into the label until no time is left,
 * then swaps the label for the last-chance group. A click sets offerWasClicked and asks
 * InAppPurchasesManager to reload products, and the reload callback then shows either an error
 * alert or the buy alert. A matching completed purchase claims the rewards, finishes the offer and
 * rebuilds the widget, and the manager subscriptions live between OnEnable and OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIOfferWidget : CachedMonoBehaviour
{
	#region Delegates
	public delegate void OnOfferInAppPurchaseOpened();

	public delegate void OnOfferInAppPurchaseCompleted();

	public delegate void OnOfferInAppPurchaseClosed(int pressedKeyId);
	#endregion

	#region Variables
	[SerializeField]
	protected GameObject offerObject;

	[SerializeField]
	protected UIButtonExt offerButton;

	[SerializeField]
	protected UISprite offerSprite;

	[SerializeField]
	protected UILabel offerTimerLabel;

	[SerializeField]
	protected GameObject lastChanceGroup;

	[SerializeField]
	protected UILabel lastChanceLabel;

	/// <summary>
	/// Set by a click and cleared after every product-list reload, so a reload that completes while
	/// it is unset does not open the buy alert.
	/// </summary>
	private bool offerWasClicked = false;

	/// <summary>
	/// The same name is used for the button's normal sprite and the offer sprite; an offer type
	/// missing from this map makes the indexer in Setup throw KeyNotFoundException.
	/// </summary>
	private Dictionary<EOffersType, string> offersSpriteNames = new Dictionary<EOffersType, string>()
	{
		{ EOffersType.STARTER_PACK, "Offer_1" },
		{ EOffersType.GAME_IS_INCRASING, "Offer_2" },
		{ EOffersType.GAME_IS_POPULAR_IN_OTHER_COUNTRIES, "Offer_3" },
		{ EOffersType.GOLD_PACK, "Offer_4" }
	};

	/// <summary>
	/// Null when no offer is shown; Update and OfferTimerString then skip the countdown.
	/// </summary>
	private Timer offerTimer;
	private PackOfferItem offetItem;
	#endregion

	#region Events
	public OnOfferInAppPurchaseOpened onOfferInAppPurchaseOpenedDelegates;
	public OnOfferInAppPurchaseCompleted onOfferInAppPurchaseCompletedDelegates;
	public OnOfferInAppPurchaseClosed onOfferInAppPurchaseClosedDelegates;
	#endregion

	#region Implementations
	/// <summary>
	/// Returns an empty string without a timer, otherwise the remaining seconds in the 24-hour
	/// clock format from StringTools.
	/// </summary>
	private string OfferTimerString()
	{
		if (offerTimer == null)
		{
			return string.Empty;
		}
		
		return StringTools.FloatTimeTo24hClockFormat(offerTimer.GetLeftSecond());
	}
	
	#region MonoBehaviours
	private void Start()
	{
		// NGUI binds this delegate by method name, so the string must match OnOfferClick exactly.
		offerButton.onClick.Add(new EventDelegate(this, "OnOfferClick"));
	}
	#endregion

	private void OnOfferClick()
	{
		offerWasClicked = true;
		// The buy alert is not opened here; OnInAppPurchasesProductsListReloaded opens it once the
		// reload reports back.
		InAppPurchasesManager.ReloadProductList();
	}

	/// <summary>
	/// Hides the widget and drops the timer first, so with no PackOfferData instance or no current
	/// offer it stays hidden with no countdown.
	/// </summary>
	public void Setup()
	{
		/// offer widget must be hidden always - and PackOfferItem must not be null 
		NGUITools.SetActive(offerObject, false);
		offerTimer = null;

		if (PackOfferData.Instance != null)
		{
			offetItem = PackOfferData.Instance.CurrentShowOffer;
			
			if (offetItem != null)
			{
				lastChanceLabel.text = GameStrings.GetLocalizedString(GameStrings.Offers_LastChanceTitle);

				NGUITools.SetActive(offerObject, true);
				NGUITools.SetActive(lastChanceGroup, false);
				NGUITools.SetActive(offerTimerLabel.gameObject, true);

				offerButton.normalSprite = offersSpriteNames[offetItem.Type];
				offerSprite.spriteName = offersSpriteNames[offetItem.Type];

				offerSprite.MakePixelPerfect();

				// Seconds from PackOfferData's clock to the offer end; for example an end of
				// 10:00:30 read at 10:00:00 gives 30, and 29 after the one-second margin below.
				double offerTheoreticalLeftTime = (offetItem.GetEndShowOfferTime() - PackOfferData.Instance.Now()).TotalSeconds;

				/// to make sure time won't have negative value!
				offerTheoreticalLeftTime -= 1;

				// Update switches to the last-chance group once GetLeftSecond is no longer
				// positive.
				offerTimer = new Timer((float)offerTheoreticalLeftTime, Timer.ETimerState.Runned);
			}
		}
	}

	/// <summary>
	/// Leaves the widget in the same child state Update reaches at timeout, but with offerObject
	/// itself hidden.
	/// </summary>
	public void Refresh()
	{
		NGUITools.SetActive(offerObject, false);
		NGUITools.SetActive(lastChanceGroup, true);
		NGUITools.SetActive(offerTimerLabel.gameObject, false);
	}

	#region MonoBehaviours

	private void OnEnable()
	{
		InAppPurchasesManager.Instance.purchaseCompletedEvent += OnInAppPurchaseCompleted;
		// Removing before adding keeps this handler from being registered twice if OnEnable runs
		// again.
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
		InAppPurchasesManager.Instance.productsListReloadedEvent += OnInAppPurchasesProductsListReloaded;

		// Init runs before Setup so CurrentShowOffer is read from initialised data.
		PackOfferData.Instance.Init();

		Setup();
	}

	private void OnDisable()
	{
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
		InAppPurchasesManager.Instance.purchaseCompletedEvent -= OnInAppPurchaseCompleted;

		offetItem = null;
	}

	private void OnApplicationPause(bool paused)
	{
		// Runs on both pause and resume, so the countdown is recomputed from the offer end time.
		Setup();
	}
	#endregion

	protected virtual void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
	{
		// Only a purchase whose store product id equals the product mapped to the current offer's
		// type counts.
		if (offetItem != null && string.Compare(purchaseProduct.StoreProductId, PackOfferData.Instance.OffersInAppsProducts[offetItem.Type].StoreProductId) == 0)
		{
			for(int rewardIndex = 0; rewardIndex < offetItem.ConsumableRewards.Length; rewardIndex++)
			{
				offetItem.ConsumableRewards[rewardIndex].Claim();
			}

			// Rewards are claimed before the offer is finished; Setup then shows whatever offer
			// PackOfferData reports next, or hides the widget.
			PackOfferData.Instance.FinishCurrentOffer();

			Setup();

			MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true);

			if (onOfferInAppPurchaseCompletedDelegates != null)
			{
				onOfferInAppPurchaseCompletedDelegates();
			}
		}
	}

	/// <summary>
	/// While time remains the timer ticks and the label is redrawn; afterwards the GetActive check
	/// makes the swap to the last-chance group happen once instead of every frame.
	/// </summary>
	private void Update()
	{
		if (offerTimer != null)
		{
			if (offerTimer.GetLeftSecond() > 0)
			{
				offerTimer.UpdateTime();
				offerTimerLabel.text = OfferTimerString();
			}
			else
			{
				if (!NGUITools.GetActive(lastChanceGroup))
				{
					NGUITools.SetActive(offerTimerLabel.gameObject, false);
					NGUITools.SetActive(lastChanceGroup, true);
				}
			}
		}
	}
	
	#region Callbacks
	/// <summary>
	/// A non-empty error shows an alert on the active screen, with INIT_ERROR choosing a different
	/// message; success opens the buy alert only after a click on this widget with an offer
	/// present.
	/// </summary>
	private void OnInAppPurchasesProductsListReloaded(string error)
	{
		if (!string.IsNullOrEmpty(error))
		{
			string alertMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_GetProductsListErrorAV_Message);

			if (error == InAppPurchasesManager.INIT_ERROR)
			{
				alertMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message);
			}
			
			ScreenUIManager activeScreenUIManager = ScreensManager.Instance.ActiveScreen.GetComponent<ScreenUIManager>();
			activeScreenUIManager.ShowInAppPurchasesNotAvailableAlertView(alertMessage);
		}
		else
		{
			if (offerWasClicked && offetItem != null)
			{
				if (onOfferInAppPurchaseOpenedDelegates != null)
				{
					onOfferInAppPurchaseOpenedDelegates();
				}
				
				// The alert calls OnOfferInAppPurchaseClose on this gameObject by name, passing
				// the pressed key index on to the close delegates.
				UIBuyOfferAlertView.ShowAlert(offetItem, PackOfferData.Instance.OffersInAppsProducts[offetItem.Type], 
				                                gameObject, "OnOfferInAppPurchaseClose");
			}
		}

		offerWasClicked = false;
	}

	private void OnOfferInAppPurchaseClose(int keyIndex)
	{
		if (onOfferInAppPurchaseClosedDelegates != null)
		{
			onOfferInAppPurchaseClosedDelegates(keyIndex);
		}
	}
	#endregion
	#endregion
}
