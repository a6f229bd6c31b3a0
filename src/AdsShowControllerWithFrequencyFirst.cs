/*
 * Shows an ad on the first of every frequency checks. Each CanShowAd call reads and advances a
 * stored counter for this instance, so the check itself changes state.
 */
using UnityEngine;

public class AdsShowControllerWithFrequencyFirst : AdsShowControllerBase
{
	public const string ShowTimesPrefsKey = "sht";

	private int frequency = -1;

	public AdsShowControllerWithFrequencyFirst(AdsShowSettings settings, int index) : base(settings, index)
	{
		this.frequency = settings.frequency;
	}

	public override bool CanShowAd()
	{
		int showedTimes = PlayerPrefsManager.GetInt (ShowTimesPrefsKey + uniqPrefsKey, 1, true);

		// The counter cycles from 1 to frequency. With frequency 3, the checks return true, false,
		// false, true.
		PlayerPrefsManager.SetInt (ShowTimesPrefsKey + uniqPrefsKey, showedTimes >= frequency? 1 : showedTimes + 1, true, true);

		return showedTimes == 1;
	}

	public override void IncrementViews()
	{}

	public override void ResetViews()
	{
		PlayerPrefsManager.SetInt (ShowTimesPrefsKey + uniqPrefsKey, 1, true, true); 
	}
}
