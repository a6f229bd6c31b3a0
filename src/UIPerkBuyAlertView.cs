/*
 * Builds and drives the alert that offers a perk for purchase. The static ShowAlert reads the
 * perk's data, turns a met level requirement into an empty string, and hands the alert factory an
 * argument array ordered like Show's parameters. Show fills labels, icons and the background
 * colour, looks up the perk's shop pack, and picks one of three visual states: available,
 * available with the over-armor label, or locked. Plus and minus clicks then change the shared
 * pack count, reprice the confirmation button, refresh the "+N" label and report the new count to
 * the events target through SendMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UIPerkBuyAlertView : UIAlertViewControllerBase
{
	[SerializeField] protected UISprite perkIconUISprite;

	/// <summary>
	/// Size the perk icon is reset to before each ScaleToFit, so every show starts from the same
	/// box rather than the size left by the previous sprite.
	/// </summary>
	[SerializeField] protected Vector2 defaultPerkIconSize = Vector2.zero;
	
	[SerializeField] protected Transform adGroupTransform;
	
	[SerializeField] protected UISprite adPerkIconUISprite;

	[SerializeField] protected Vector2 adDefaultPerkIconSize = Vector2.zero;

	/// <summary>
	/// Main icon tint: the unlocked colour is used in both available states and the locked colour
	/// in the locked state.
	/// </summary>
	[SerializeField] protected Color unlockedPerkIconColor = Color.white;

	[SerializeField] protected Color lockedPerkIconColor = Color.white;
	
	[SerializeField] protected UILabel adPerksCountUILabel;

	[SerializeField] protected UILabel adDescription1UILabel;

	[SerializeField] protected UILabel adDescription2UILabel;

	[SerializeField] protected UIButtonExt adWatchUIButtonExt;

	[SerializeField] protected UILabel perkCurrentCountUILabel;

	[SerializeField] protected UICounter perkCurrentCountUICounter;

	/// <summary>
	/// Outline colours for the count label; the zero variant is used only when the count passed to
	/// UpdatePerksCount is exactly 0.
	/// </summary>
	[SerializeField] protected Color defaultPerksCurrentCountOutlineColor = Color.white;

	[SerializeField] protected Color zeroPerksCurrentCountOutlineColor = Color.white;

	[SerializeField] protected UILabel perkDescriptionUILabel;

	[SerializeField] protected Transform perksForBuyingGroupTransform;
	
	[SerializeField] protected UILabel countPerksForBuyingUILabel;

	[SerializeField] protected UILabel requiredLevelUILabel;

	[SerializeField] protected UISprite bgCellUISprite;

	[SerializeField] protected UILabel overArmorUILabel;

	/// <summary>
	/// Show picks one of these four background colours from two tests: whether the perk is premium,
	/// and whether it is both unlocked and has a count above 0.
	/// </summary>
	[SerializeField] protected Color defaultPerkBgColor = Color.white;

	[SerializeField] protected Color defaultRequiredLevelPerkBgColor = Color.white;

	[SerializeField] protected Color premiumPerkBgColor = Color.white;

	[SerializeField] protected Color premiumRequiredLevelPerkBgColor = Color.white;

	[SerializeField] protected UIButtonExt minusPackUIButtonExt;

	/// <summary>
	/// Replaces the base indent with a fixed 110 pixels.
	/// </summary>
	protected override float ButtonsIndentPx
	{
		get
		{
			return 110f;
		}
	}

	private ShopItem perkPack;
	
	/// <summary>
	/// Number of packs to buy. It starts at 1, the minus button keeps it at 1 or more, and the plus
	/// button has no upper limit.
	/// </summary>
	private int perkPacksCount = 1;

	private EPerkType perkType;

	/// <summary>
	/// Receiver for the SendMessage callbacks; if the target is missing or a method name is empty,
	/// the matching callback is not sent.
	/// </summary>
	private GameObject eventsTarget;

	private string alertChangePacksCountCallbackMethod;

	private string alertAdWatchCallbackMethod;
	
	#region API
	
	/// <summary>
	/// Takes the values prepared by ShowAlert. A null or empty requiredLevelString means the perk
	/// is unlocked, so an available state is chosen and the price stays on the confirmation button;
	/// any other string locks the alert and clears that button's pair.
	/// </summary>
	public void Show(EPerkType perkType,
	                 string alertTitleString_,
	                 string alertMessageString_,
	                 string perkIconSpriteName,
	                 int perkCurrentCount,
	                 string overArmorText,
	                 string requiredLevelString, 
	                 bool isPremium,
	                 bool showIsOver,
	                 KeyValuePair<string, string>[] otherBtnTitleIconPairs_, 
	                 GameObject target,
	                 string alertChangePacksCountCallbackMethod,
	                 string alertAdWatchCallbackMethod)
	{
		this.perkType = perkType;
		
		this.alertChangePacksCountCallbackMethod = alertChangePacksCountCallbackMethod;
		
		this.alertAdWatchCallbackMethod = alertAdWatchCallbackMethod;

		eventsTarget = target;
		
		// Pack offered for this perk type; its price, currency and per-pack reward feed the
		// confirmation button and the "+N" label.
		perkPack = ShopData<PerkShopData>.Instance.GetSufficientShopItem((int)perkType);
		
		// Called with animate false, so no scale pulse runs and the counter gets 0 and a delay of
		// 0 as its timing arguments.
		UpdatePerksCount(perkCurrentCount);

		perkDescriptionUILabel.InitializeLabelWithTextSafely(alertMessageString_);

		overArmorUILabel.InitializeLabelWithTextSafely(overArmorText);

		requiredLevelUILabel.InitializeLabelWithTextSafely(requiredLevelString);
		
		perkIconUISprite.spriteName = perkIconSpriteName;
		// Reset to the default box, then ScaleToFit; flooring drops any fractional part of the
		// inspector size, so 96.7 becomes 96.
		perkIconUISprite.width = Mathf.FloorToInt(defaultPerkIconSize.x);
		perkIconUISprite.height = Mathf.FloorToInt(defaultPerkIconSize.y);
		perkIconUISprite.ScaleToFit();

		adPerkIconUISprite.spriteName = perkIconSpriteName;
		adPerkIconUISprite.width = Mathf.FloorToInt(adDefaultPerkIconSize.x);
		adPerkIconUISprite.height = Mathf.FloorToInt(adDefaultPerkIconSize.y);
		adPerkIconUISprite.ScaleToFit();

		adDescription1UILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.PerkDescription1AD));
		adDescription2UILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.PerkDescription2AD));
		adWatchUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Watch));
		// Reward for watching an ad for this perk type, shown as plain number text.
		adPerksCountUILabel.InitializeLabelWithTextSafely((AdsData.Instance.GetPerkAdReward(perkType)).ToString());

		// An unlocked perk with stock uses the normal colours; a locked perk or a count of 0 uses
		// the required-level colours. Example: no required level, count 0, not premium gives
		// defaultRequiredLevelPerkBgColor.
		Color bgCellColor = ( ( string.IsNullOrEmpty( requiredLevelString ) && perkCurrentCount > 0 ) ?
		              					( isPremium ? premiumPerkBgColor : defaultPerkBgColor ) :
		              					( isPremium ? premiumRequiredLevelPerkBgColor : defaultRequiredLevelPerkBgColor ) );

		bgCellUISprite.color = bgCellColor;

		// This is the price of a single pack, matching the starting count of 1;
		// UpdateConfirmationButton later multiplies it by the pack count.
		KeyValuePair<string, string> confirmationPair = new KeyValuePair<string, string>(
			perkPack.price.ToString(),
			ResourcesStrings.GetMoneyIconPrefabPath(perkPack.moneyType));

		if ( string.IsNullOrEmpty( requiredLevelString ) )
		{
			// showIsOver only matters for unlocked perks, where it decides whether the over-armor
			// label is visible.
			if (showIsOver)
			{
				SwitchToAvailableZeroState();
			}
			else
			{
				SwitchToAvailableState();
			}
		}
		else
		{
			SwitchToLockedState();
			
			// A null title and icon pair replaces the price; SwitchToLockedState above also hides
			// the confirmation button.
			confirmationPair = new KeyValuePair<string, string>(null, null);
		}

		base.Show(alertTitleString_, 
		          confirmationPair, 
		          otherBtnTitleIconPairs_,
		          false);
	}

	/// <summary>
	/// Sets the counter value and the outline colour, and can also pulse the scale. When animated,
	/// the counter's third argument is 0.25 + delay, which is the moment the 0.25-second grow tween
	/// below ends.
	/// </summary>
	public void UpdatePerksCount(int perkCurrentCount, bool animate = false, float delay = 0f)
	{
		perkCurrentCountUICounter.SetCount(perkCurrentCount,
		                                   animate ? 0.75f : 0f,
		                                   animate ? 0.25f + delay : delay);

		perkCurrentCountUILabel.effectColor = (perkCurrentCount == 0
		                                       ? zeroPerksCurrentCountOutlineColor
		                                       : defaultPerksCurrentCountOutlineColor);

		if (animate)
		{
			// Grows to 1.5 times over 0.25 s after the delay. It starts from the current scale, so
			// an interrupted pulse does not jump.
			TweenScale ts = UITweener.Begin<TweenScale>(perkCurrentCountUICounter.gameObject, 0.25f);
			ts.delay = delay;
			ts.from = ts.value;
			ts.to = 1.5f * Vector3.one;
			ts.style = UITweener.Style.Once;
			ts.method = UITweener.Method.EaseIn;

			// A one-shot completion handler starts the shrink back to scale 1 after a further 0.75
			// s. Example with delay 0.5: the grow runs from 0.5 s to 0.75 s, and the shrink runs
			// from 1.5 s to 1.75 s. 1.5 s is also the counter's third argument plus its second.
			ts.SetOnFinished(new EventDelegate(() => {
				ts = UITweener.Begin<TweenScale>(perkCurrentCountUICounter.gameObject, 0.25f);
				ts.delay = 0.75f;
				ts.from = ts.value;
				ts.to = Vector3.one;
				ts.style = UITweener.Style.Once;
				ts.method = UITweener.Method.EaseIn;
			}) { oneShot = true } );
		}
	}

	#endregion

	#region Aссets initialisation

	/// <summary>
	/// ContextMenu lets each state switch be run from the inspector; ExecuteInEditMode makes the
	/// component's callbacks run in the editor as well.
	/// </summary>
	[ContextMenu("SwitchToAvailableState")]
	public void SwitchToAvailableState()
	{
		NGUITools.SetActive(requiredLevelUILabel.cachedGameObject, false);
		NGUITools.SetActive(overArmorUILabel.cachedGameObject, false);
		NGUITools.SetActive(perksForBuyingGroupTransform.gameObject, true);
		UpdateCountPerksForBuying();
		perkIconUISprite.color = unlockedPerkIconColor;

		UpdateMinusBtnState();
		
		// The ad group appears only when an ad callback was supplied and the ads data currently
		// allows a perk-buy ad.
		NGUITools.SetActive(adGroupTransform.gameObject, !string.IsNullOrEmpty(alertAdWatchCallbackMethod) &&
		                       AdsData.Instance.CanShowAd(EAdType.PerkBuy) );
	}
	
	/// <summary>
	/// Same as the available state except that the over-armor label is shown.
	/// </summary>
	[ContextMenu("SwitchToAvailableZeroState")]
	void SwitchToAvailableZeroState()
	{
		NGUITools.SetActive(requiredLevelUILabel.cachedGameObject, false);
		NGUITools.SetActive(overArmorUILabel.cachedGameObject, true);
		NGUITools.SetActive(perksForBuyingGroupTransform.gameObject, true);
		UpdateCountPerksForBuying();
		perkIconUISprite.color = unlockedPerkIconColor;

		UpdateMinusBtnState();
		
		NGUITools.SetActive(adGroupTransform.gameObject, !string.IsNullOrEmpty(alertAdWatchCallbackMethod) &&
		                       AdsData.Instance.CanShowAd(EAdType.PerkBuy) );
	}
	
	[ContextMenu("SwitchToLockedState")]
	void SwitchToLockedState()
	{
		// Hides the count, the buy controls, the confirmation button and the ad offer, and dims
		// the icon.
		NGUITools.SetActive(perkCurrentCountUILabel.cachedGameObject, false);
		NGUITools.SetActive(overArmorUILabel.cachedGameObject, false);
		NGUITools.SetActive(requiredLevelUILabel.cachedGameObject, true);
		NGUITools.SetActive(perksForBuyingGroupTransform.gameObject, false);
		NGUITools.SetActive(confirmationButton.gameObject, false);
		perkIconUISprite.color = lockedPerkIconColor;
		
		NGUITools.SetActive(adGroupTransform.gameObject, false );
	}
	
	#endregion
	
	#region Actions

	private void UpdateMinusBtnState()
	{
		// Minus is disabled at 1 pack so the count can never reach 0.
		minusPackUIButtonExt.isEnabled = ( perkPacksCount > 1 );
	}

	/// <summary>
	/// The price and the reward label are refreshed before the target hears the new count, and then
	/// the minus button is re-enabled because the count now exceeds 1.
	/// </summary>
	public void OnAddPerksBtnClick()
	{
		perkPacksCount++;
		
		UpdateConfirmationButton();
		UpdateCountPerksForBuying();
		
		if (!string.IsNullOrEmpty(alertChangePacksCountCallbackMethod) && eventsTarget)
		{
			eventsTarget.SendMessage(alertChangePacksCountCallbackMethod, perkPacksCount);
		}

		UpdateMinusBtnState();
	}
	
	/// <summary>
	/// Below 2 packs nothing changes and no callback is sent, but the minus button state is still
	/// refreshed.
	/// </summary>
	public void OnMinusPerksBtnClick()
	{
		if ( perkPacksCount > 1 )
		{
			perkPacksCount--;
			
			UpdateConfirmationButton();
			UpdateCountPerksForBuying();
			
			if (!string.IsNullOrEmpty(alertChangePacksCountCallbackMethod) && eventsTarget)
			{
				eventsTarget.SendMessage(alertChangePacksCountCallbackMethod, perkPacksCount);
			}
		}

		UpdateMinusBtnState();
	}

	/// <summary>
	/// The ad callback receives the perk type, not a pack count.
	/// </summary>
	public void OnWatchAdBtnClick()
	{
		if (!string.IsNullOrEmpty(alertAdWatchCallbackMethod) && eventsTarget)
		{
			eventsTarget.SendMessage(alertAdWatchCallbackMethod, perkType);
		}
	}
	
	#endregion
	#region Internal methods

	/// <summary>
	/// Total is the int-cast unit price times the pack count, e.g. 50 × 3 = 150, shown with the
	/// pack's currency icon.
	/// </summary>
	private void UpdateConfirmationButton()
	{
		confirmationButton.InitializeWidgetWithIngameCurrencyPriceSafely((int)perkPack.price * perkPacksCount, 
		                                                                 ResourcesStrings.GetMoneyIconPrefabPath(perkPack.moneyType));
	}

	private void UpdateCountPerksForBuying()
	{
		// Shows "+" followed by the reward per pack times the pack count, e.g. 5 per pack and 2
		// packs gives "+10"; with no pack it shows "0".
		string countText = perkPack != null ? string.Format("+{0}", (int)perkPack.reward.rewardEntityCount * perkPacksCount) : "0";
		
		countPerksForBuyingUILabel.InitializeLabelWithTextSafely(countText);
	}
	
	#endregion
	#region Alert static init methods

	/// <summary>
	/// Показ AV без іконок на кнопках
	/// </summary>
	public static void ShowAlert(EPerkType perkType,
	                             GameObject alertEventsTarget_,
	                             string _closeButtonTitle,
	                             string alertCallbackMethod_,
	                             string alertChangePacksCountCallbackMethod,
	                             string alertAdWatchCallbackMethod = null,
	                             bool showIsOver = true)
	{
		// Runs before the perk lookup, so it happens even when no perk is found and nothing is
		// shown.
		UIAlertViewFactory.Instance.PrepareToShow();

		PerkItem perk = PerkData.Instance.GetPerk( perkType );

		if ( perk != null )
		{
			string title = GameStrings.GetLocalizedPerkTitle( perkType );
			string message = GameStrings.GetLocalizedPerkDescription( perkType );
			string perkSprite = ResourcesStrings.GetPerkIconSpriteName( perkType );
			int count = perk.Count;
			string overText = (showIsOver ? GameStrings.GetLocalizedPerkOver(perkType) : string.Empty);
			// An empty string marks the perk as unlocked; otherwise the localized format receives
			// the required level. Show relies on this emptiness to choose the locked state.
			string requiredLevel = (perk.IsAvailableByRequiredLevel ? string.Empty : string.Format(GameStrings.GetLocalizedString(GameStrings.PerkBuyAV_RequiredLevel), perk.RequiredLevel));
                        bool isPremium = perk.IsPremium;
			// The only extra button is the close title, with no icon.
			KeyValuePair<string, string>[] otherBtns = new[]
			{
				new KeyValuePair<string, string>(_closeButtonTitle, null)
			};
			
			// The order must match Show's parameter list.
			object[] args = new object[]
			{
				perkType, title, message, perkSprite, count, overText, requiredLevel, isPremium, 
				showIsOver, otherBtns, 
				alertEventsTarget_, alertChangePacksCountCallbackMethod, alertAdWatchCallbackMethod
			};

			UIAlertViewFactory.Instance.ShowAlertGeneric<UIPerkBuyAlertView>( args,
			                                                                  alertEventsTarget_,
			                                                                  alertCallbackMethod_,
			                                                                  null,
			                                                                  "Prefabs/UI/AlertViews/UIPerkBuyAlertView",
			                                                                  true,
			                                                                  false );
		}
	}
	
	#endregion

	protected override void Reposition()
	{
		SetupButtons();
		RepositionOfButtons();
	}
}
