/*
 * Holds the ad configuration and routes each ad type to a show controller that decides whether an
 * ad of that type may be shown. Init turns every entry in the serialized AdsSettings list into a
 * controller keyed by ad type, and it must run before CanShowAd, IncrementAdViews or ResetAdViews
 * can find anything. Those three methods share one pattern: they look the type up in the
 * controller map, and an unknown type only logs a warning. The interstitial/banner switch lives in
 * player prefs rather than in memory, so it persists across sessions.
 */
using UnityEngine;
using System.Collections.Generic;
using SyvaNix.Common;

/// <summary>
/// One inspector row of ad rules; the show mode chosen here picks the controller class that Init
/// builds.
/// </summary>
[System.Serializable]
public class AdsShowSettings
{
	public EAdType type;
	public EAdShowMode showMode;

	/// <summary>
	/// -1 is the field default when the inspector row leaves it unset; how it is read is up to the
	/// controller that receives these settings.
	/// </summary>
	public int timesPerDay = -1;
	public int frequency = -1;
}

public class AdsData : PrefabSingletone<AdsData>, IUserData
{
	[SerializeField]
	protected RewardItem moreMoneyForAdRewardItem;

	public RewardItem smartNewsReviewReward;

	/// <summary>
	/// Fallback used by the getter when no value has been saved yet, so a fresh install allows
	/// interstitials and banners.
	/// </summary>
	private bool defaultCanShowInterstitialOrBanner = true;
	private bool canShowInterstitialOrBanner = true;

	[SerializeField]
	protected List<PerkRewardAd> morePerksRewardsAd = new List<PerkRewardAd>();

	#region Реклама

		#region Контроллеры для отображения типов рекламы

			[SerializeField]
			private List<AdsShowSettings> AdsSettings = new List<AdsShowSettings>();

			/// <summary>
			/// Built only by Init; it stays empty until then, so every lookup misses and logs.
			/// </summary>
			private Dictionary<EAdType, AdsShowControllerBase> adsControllers = new Dictionary<EAdType, AdsShowControllerBase>();
	
		#endregion

	#endregion

	#region Getters/Setters

	public static AdsData Instance
	{
		get
		{
			return PrefabSingletone<AdsData>.GetInstance("Prefabs/GameData/AdsData");
		}
	}

	public bool CanShowInterstitialOrBanner
	{
		 get
		 {
			// Re-reads player prefs on every get, so a value saved elsewhere under the same key
			// wins over the cached field.
			canShowInterstitialOrBanner = PlayerPrefsManager.GetInt("canShowInterstitialOrBanner", defaultCanShowInterstitialOrBanner ? 1 : 0) == 1;
			return canShowInterstitialOrBanner;
		  }
		set
		{
			canShowInterstitialOrBanner = value;
			PlayerPrefsManager.SetInt("canShowInterstitialOrBanner", canShowInterstitialOrBanner ? 1 : 0);
		}
	}

	public RewardItem MoreMoneyForAdRewardItem
	{
		get
		{
			return moreMoneyForAdRewardItem;
		}
	}

	/// <summary>
	/// Returns the count from the first entry whose perk type matches, cast to int, and 0 when no
	/// entry matches.
	/// </summary>
	public int GetPerkAdReward(EPerkType perkType)
	{
		for (int i = 0; i < morePerksRewardsAd.Count; i++)
		{
			if (morePerksRewardsAd[i].perkType == perkType)
			{
				return (int)morePerksRewardsAd[i].count;
			}
		}
		return 0;
	}

	#endregion

	#region Реклама

		#region Получение статусов и данных для типов рекламы

			/// <summary>
			/// An unconfigured type returns false, so callers treat it as "don't show".
			/// </summary>
			public bool CanShowAd(EAdType type)
			{
				if (adsControllers.ContainsKey(type))
				{
					return adsControllers[type].CanShowAd();
				}
				else
				{
					LogUndefinedAdsType(type);
					return false;
				}
			}
	
		#endregion

		#region Увеличение количества просмотров рекламы

			public void IncrementAdViews(EAdType type)
			{
				if (adsControllers.ContainsKey(type))
				{
					adsControllers[type].IncrementViews();
				}
				else 
				{
					LogUndefinedAdsType(type);
				}
			}
		
		#endregion

		#region Обнуление количества просмотров рекламы

			public void ResetAdViews(EAdType type)
			{
				if (adsControllers.ContainsKey(type))
				{
					adsControllers[type].ResetViews();
				}
				else 
				{
					LogUndefinedAdsType(type);
				}
			}
		
		#endregion

		#region Выводит сообщение, что тип не определен

			private void LogUndefinedAdsType(EAdType type)
			{
				LogWraper.LogWarning("Undefined type of ads! " + type);
			}
	
		#endregion

	#endregion

	#region IUserData

	/// <summary>
	/// Clearing first lets Init run again without duplicate-key errors; within one list, however, a
	/// second row with the same ad type makes Dictionary.Add throw.
	/// </summary>
	public void Init()
	{
		adsControllers.Clear();
		foreach (AdsShowSettings settings in AdsSettings)
		{
			switch (settings.showMode)
			{
				case EAdShowMode.Always:
					// AdsShowSettings does not override Equals, so IndexOf compares references and
					// passes the row's own position in the list.
					adsControllers.Add(settings.type, new AdsShowControllerAlways(settings, AdsSettings.IndexOf(settings)));
					break;

				case EAdShowMode.Per_Day:
					adsControllers.Add(settings.type, new AdsShowControllerPerDay(settings, AdsSettings.IndexOf(settings)));
					break;

				case EAdShowMode.With_Frequency_Last:
					adsControllers.Add(settings.type, new AdsShowControllerWithFrequencyLast(settings, AdsSettings.IndexOf(settings)));
					break;

				case EAdShowMode.With_Frequency_First:
					adsControllers.Add(settings.type, new AdsShowControllerWithFrequencyFirst(settings, AdsSettings.IndexOf(settings)));
					break;

				default:
					// No controller is registered for this type, so later calls for it hit the
					// undefined-type warning.
					LogWraper.LogError("Undefined ad show mode of ads! " + settings.showMode);
					break;
			}
		}
	}

	#endregion
}
