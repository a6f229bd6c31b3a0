/*
 * Drives one weapon shop cell. Setup resets the cell for a WeaponItem, and after it the caller
 * applies a real-money or in-game price, premium styling, used or unlocked state, or a
 * required-level notice. The selected, used and unlocked setters toggle widgets on the shared
 * infoUI and start short NGUI alpha or scale tweens. The no-ads badge shows only while ads can
 * still be shown and the bound purchase can disable them; UpdateCurrentNoAdsUI checks this again
 * from the flag cached by SetPriceWithReal. A click recolors the selection frame and passes the
 * cell to onCellClickDelegates.
 */
using UnityEngine;
using Extensions;

public class UIWeaponProductCell : CachedMonoBehaviour {
	public delegate void OnWeaponItemUICellClickDelegate(UIWeaponProductCell sender);

	public UIWeaponProductCellInfoUI infoUI;
	public UIWeaponProduct3DIcon icon3d;

	/// <summary>
	/// Cached from the last real-money product so that UpdateCurrentNoAdsUI can evaluate the badge
	/// again without the product; Setup clears it.
	/// </summary>
	private bool purchaseCanDisableAD = false;

	[SerializeField]
	protected UISprite backgroundSprite;
	
	protected WeaponItem weaponInfo;
	public WeaponItem WeaponInfo {
		get { return weaponInfo; }
	}

	public bool IsSelected {
		get { return infoUI.selectedFrameSprite.enabled; }
		set {
			// isUnchanged is true when the new value equals the current one. Only a real change runs
			// the alpha fade, so repeated sets don't flicker.
			bool isUnchanged = infoUI.selectedFrameSprite.enabled == value;
			infoUI.selectedFrameSprite.enabled = value;
			// Whenever the frame ends up on, even if it already was on, a 0.1 s scale tween
			// restarts from its first sample.
			if (infoUI.selectedFrameSprite.enabled) {
				TweenScale tweenScale = UITweener.Begin<TweenScale>(infoUI.selectedFrameSprite.gameObject, 0.1f);
				tweenScale.Sample(0, false);
			}

			if(!isUnchanged){
				TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(infoUI.selectedFrameSprite.gameObject, 0.14f);
				// The fade follows the new value: selecting fades from 0 to 1, and deselecting
				// fades from 1 to 0.
				tweenAlpha.from = value ? 0 : 1;
				tweenAlpha.to = value ? 1 : 0;
				tweenAlpha.Sample(0, false);
			}
		}
	}

	private bool isUsed = false;
	/// <summary>
	/// Setting true shows the used icon and fades the icon-title widget in over 0.1 s. Setting
	/// false writes isUnlocked directly, so IsUnlocked's setter side effects do not run, and fades
	/// the widget out over 0.15 s.
	/// </summary>
	public bool IsUsed {
		get { return isUsed; }
		set {
			isUsed = value;
			if (isUsed) {
				infoUI.weaponIcontitleWidget.InitializeWidgetWithIconSafely(ResourcesStrings.ShopItemUsed);
				infoUI.weaponIcontitleWidget.SetTitleIconColor(WeaponsShopUIManager.DefaultColor);
			} else {
				isUnlocked = true;
			}
			// The widget is activated in both cases so the fade-out is visible; the finish
			// callback below deactivates it again.
			NGUITools.SetActive(infoUI.weaponIcontitleWidget.gameObject, true);
			TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(infoUI.weaponIcontitleWidget.gameObject, isUsed ? 0.1f : 0.15f);
			tweenAlpha.from = isUsed ? 0 : 1;
			tweenAlpha.to = isUsed ? 1 : 0;
			tweenAlpha.Sample(0, false);
			tweenAlpha.SetOnFinished(new EventDelegate(delegate {
				// isUsed is read when the fade finishes, so if it was set back to true in the
				// meantime the widget stays active.
				if (!isUsed) {
					NGUITools.SetActive(infoUI.weaponIcontitleWidget.gameObject, false);
				}
			}));
			infoUI.signSprite.enabled = false;
		}
	}

	private bool isUnlocked = false;
	/// <summary>
	/// True hides the sign and the no-ads badge. False shows the locked icon only when the user's
	/// level reaches requredLevel; otherwise the widgets are left as they are.
	/// </summary>
	public bool IsUnlocked {
		get { return isUnlocked; }
		set {
			isUnlocked = value;
			if (isUnlocked) {
				infoUI.signSprite.enabled = false;
				HideNoAdsUI();
			} else if (IsAvailableByRequredLevel) {
				NGUITools.SetActive(infoUI.weaponIcontitleWidget.gameObject, true);
				infoUI.weaponIcontitleWidget.InitializeWidgetWithIconSafely(ResourcesStrings.ShopItemLocked);
				infoUI.weaponIcontitleWidget.SetTitleIconColor(WeaponsShopUIManager.DefaultColor);
			}
		}
	}

	private bool isPremium = false;
	public bool IsPremium {
		get { return isPremium; }
	}

	/// <summary>
	/// Stays -1 until Setup copies the item's RequiredLevel, so before that
	/// IsAvailableByRequredLevel holds for any Level of -1 or more.
	/// </summary>
	private int requredLevel = -1;
	public bool IsAvailableByRequredLevel {
		get { return UserData.Instance.Level >= requredLevel; }
	}

	/// <summary>
	/// Resets all state for a new item. Call it before the price, premium or state setters, because
	/// HideUnstableElements turns their widgets off and the flags are cleared.
	/// </summary>
	public void Setup(WeaponItem info, Color bgColor) {
		HideUnstableElements();
		infoUI.weaponNameLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedWeaponTitle(info.WeaponType));
		backgroundSprite.color = bgColor;
        
        infoUI.noAdsTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Common_NoAds_Title));
        NGUITools.SetActive(infoUI.noAdsGroupTransform.gameObject, false);
        
		weaponInfo = info;
		// Set through the property: the frame was just hidden, so the value is unchanged and no
		// fade starts. The flags below are set as fields so their setter tweens do not run.
		IsSelected = false;
		isUsed = false;
		isUnlocked = false;
		isPremium = false;
		purchaseCanDisableAD = false;
		
		requredLevel = info.RequiredLevel;
		
		// Resets the frame color, which SetPremium may have changed for an earlier item.
		infoUI.selectedFrameSprite.color = WeaponsShopUIManager.DefaultColor;
	}

	/// <summary>
	/// Hides the icon-title widget, the sign, the premium effect, the selection frame, the
	/// required-level group and the no-ads badge, so the cell starts blank.
	/// </summary>
	private void HideUnstableElements() {
		NGUITools.SetActive(infoUI.weaponIcontitleWidget.gameObject, false);
		infoUI.signSprite.enabled = false;
		icon3d.premiumFx.SetActive(false);
		infoUI.selectedFrameSprite.enabled = false;
		HideRequiredLevel();
        HideNoAdsUI();
	}

	public void SetPriceWithReal(InAppPurchaseProduct inAppPurchaseProduct) {
        // Kept so that UpdateCurrentNoAdsUI can apply the same badge rule later.
        purchaseCanDisableAD = inAppPurchaseProduct.PurchaseCanDisableAD;
		NGUITools.SetActive(infoUI.weaponIcontitleWidget.gameObject, true);
		infoUI.weaponIcontitleWidget.InitializeWidgetWithTitleSafely(inAppPurchaseProduct.storePriceLabel);
		infoUI.weaponIcontitleWidget.SetTitleColor(WeaponsShopUIManager.DefaultColor);
        UpdateNoAdsUI(inAppPurchaseProduct);
	}
    
    private void UpdateNoAdsUI(InAppPurchaseProduct inAppPurchaseProduct){
        // The badge shows only when ads can still be shown and this product can disable them;
        // otherwise it is hidden.
        if (AdsData.Instance.CanShowInterstitialOrBanner && inAppPurchaseProduct != null && inAppPurchaseProduct.PurchaseCanDisableAD) {
            NGUITools.SetActive(infoUI.noAdsGroupTransform.gameObject, true);
        } else {
            NGUITools.SetActive(infoUI.noAdsGroupTransform.gameObject, false);
        }
    }
    
    /// <summary>
    /// Applies the same rule as UpdateNoAdsUI, but uses the cached flag so the product is not
    /// needed.
    /// </summary>
    public void UpdateCurrentNoAdsUI() {
        if (AdsData.Instance.CanShowInterstitialOrBanner && purchaseCanDisableAD) {
            NGUITools.SetActive(infoUI.noAdsGroupTransform.gameObject, true);
        } else {
            NGUITools.SetActive(infoUI.noAdsGroupTransform.gameObject, false);
        }
    }
    
    private void HideNoAdsUI() {
        NGUITools.SetActive(infoUI.noAdsGroupTransform.gameObject, false);
    }
    
	/// <summary>
	/// Recolors the background and frame for premium and shows the effect; Setup and
	/// HideUnstableElements undo these for the next item.
	/// </summary>
	public void SetPremium() {
		backgroundSprite.color = WeaponsShopUIManager.PremiumBGtColor;
		icon3d.premiumFx.SetActive(true);
		infoUI.selectedFrameSprite.color = WeaponsShopUIManager.PremiumFrametColor;
		isPremium = true;
	}
	
	public void SetPriceWithGameCurrency(EMoneyType moneyType, int price) {
		NGUITools.SetActive(infoUI.weaponIcontitleWidget.gameObject, true);
		infoUI.weaponIcontitleWidget.InitializeWidgetWithIngameCurrencyPriceSafely(price, ResourcesStrings.GetMoneyIconPrefabPath(moneyType));
		infoUI.weaponIcontitleWidget.SetTitleIconColor(WeaponsShopUIManager.DefaultColor);
	}

	public void OnCellClick() {
		// Restores the premium or default frame color before notifying listeners; no call is made
		// when no listeners are attached.
		infoUI.selectedFrameSprite.color = IsPremium ? WeaponsShopUIManager.PremiumFrametColor : WeaponsShopUIManager.DefaultColor;
		if (onCellClickDelegates != null) {
			onCellClickDelegates(this);
		}

	}

	public void ShowRequiredLevel() {
		// Clears the other transient elements first, then shows the required level formatted into
		// the localized template.
		HideUnstableElements();
		infoUI.requiredLvlTitleUILabel.InitializeLabelWithTextSafely(
			string.Format(GameStrings.GetLocalizedString(GameStrings.WeaponsShop_RequiredLevel), requredLevel));
		NGUITools.SetActive(infoUI.requiredLvlGroupTransform.gameObject, true);

	}
	
	public void HideRequiredLevel() {
		NGUITools.SetActive(infoUI.requiredLvlGroupTransform.gameObject, false);
	}

	/// <summary>
	/// Multicast click callback; OnCellClick invokes it with this cell as the sender.
	/// </summary>
	public OnWeaponItemUICellClickDelegate onCellClickDelegates;
}
