/*
 * Fills one store product cell from an InAppPurchaseProduct and reports clicks through a delegate.
 * Setup records the store product id, fills the title, price, currency icon and product icon, and
 * then shows or hides the no-ads badge. OnCellClick passes the cell itself to the subscribers, so
 * a handler can read inAppPurchaseProductId.
 */
using Extensions;
using UnityEngine;

public class UIInAppPurchaseProductCell : MonoBehaviour
{
	public delegate void OnInAppPurchaseCellClick( UIInAppPurchaseProductCell sender );

	[SerializeField]
	protected UILabel purchaseTitleLabel;
	[SerializeField]
	protected UILabel purchasePriceLabel;
	[SerializeField]
	protected UISprite purchaseCurrencyIcon;
	[SerializeField]
	protected UISprite purchaseIconUISprite;
	[SerializeField]
	protected Transform noAdsGroupTransform;
	[SerializeField]
	protected UILabel noAdsUILabel;

	[HideInInspector]
	public string inAppPurchaseProductId = string.Empty;

	public OnInAppPurchaseCellClick onCellClickDelegates;

	public void Setup( InAppPurchaseProduct inAppPurchaseProduct )
	{
		inAppPurchaseProductId = inAppPurchaseProduct.StoreProductId;

		// The title, currency icon, product icon and no-ads group are optional and are checked
		// with Unity's null test; the price label is required.
		if ( purchaseTitleLabel )
		{
			purchaseTitleLabel.InitializeLabelWithTextSafely( inAppPurchaseProduct.StoreDescription );
		}

		purchasePriceLabel.InitializeLabelWithTextSafely( inAppPurchaseProduct.storePriceLabel );

		// The first money reward picks the currency icon. If there is none, the icon keeps its
		// current sprite.
		RewardItem moneyReward = inAppPurchaseProduct.rewardsProfit.Find( item => item.rewardType == ERewardType.MONEY );

		if ( moneyReward != null && purchaseCurrencyIcon )
		{
			purchaseCurrencyIcon.spriteName = ResourcesStrings.GetMoneyIconPrefabPath( (EMoneyType)moneyReward.rewardEntityType );
		}

		// An empty SpriteName keeps the prefab's icon; otherwise the new sprite is resized to its
		// native pixel size.
		if ( purchaseIconUISprite && !string.IsNullOrEmpty( inAppPurchaseProduct.SpriteName ) )
		{
			purchaseIconUISprite.spriteName = inAppPurchaseProduct.SpriteName;
			purchaseIconUISprite.MakePixelPerfect();
		}

		UpdateNoAdsUI( inAppPurchaseProduct );
	}

	private void UpdateNoAdsUI( InAppPurchaseProduct inAppPurchaseProduct )
	{
		if ( noAdsGroupTransform )
		{
			// The badge shows only while interstitials or banners can still appear and this
			// purchase would turn them off. noAdsUILabel must be assigned whenever the group is.
			if ( AdsData.Instance.CanShowInterstitialOrBanner && inAppPurchaseProduct.PurchaseCanDisableAD )
			{
				noAdsUILabel.InitializeLabelWithTextSafely( GameStrings.GetLocalizedString( GameStrings.Common_NoAds_Title ) );
				NGUITools.SetActive( noAdsGroupTransform.gameObject, true );
			}
			else
			{
				NGUITools.SetActive( noAdsGroupTransform.gameObject, false );
			}
		}
	}

	public void OnCellClick()
	{
		// With no subscribers the delegate is null and the click is ignored.
		if ( onCellClickDelegates != null )
		{
			onCellClickDelegates( this );
		}
	}
}
