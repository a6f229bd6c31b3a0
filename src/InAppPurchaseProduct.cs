/*
 * Serializable description of a store product as set in the Inspector, plus store data that is
 * filled in at runtime through the hidden fields. Its rewards decide whether buying it disables
 * ads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class InAppPurchaseProduct			
{			
	[SerializeField]
	private string ios_storeProductId;
	[SerializeField]
	private string android_storeProductId;

	public bool	isConsumable;
	
	[HideInInspector]
	public string storeTitle;
	[SerializeField]
	protected string storeDescriptionLocalizeKey;
	[HideInInspector]
	public float storePrice;
	[HideInInspector]
	public string storePriceLabel;
	[HideInInspector]
	public string storeCurrencyString;
	[HideInInspector]
	public string storeCurrencyCode;
		
	[SerializeField]
	protected string spriteName = string.Empty;

	public List<RewardItem>	rewardsProfit = new List<RewardItem>();

	public bool	PurchaseCanDisableAD
	{
		get
		{
			// True when any reward in the list is REMOVE_ADS; an empty list gives false.
			return rewardsProfit.Any(reward => reward.rewardType == ERewardType.REMOVE_ADS);
		}
	}
		
	public string SpriteName
	{
		get
		{
			return spriteName;
		}
	}
	public string StoreProductId
	{
		get
		{
			return	android_storeProductId;
		}
	}	
	public string StoreDescription
	{
		get
		{
			// The description comes from a localization lookup on each read, not from the store.
			return	GameStrings.GetLocalizedString(storeDescriptionLocalizeKey);
		}
	}		
	
	public static int	APSEND_VALUE	= -1;
}
