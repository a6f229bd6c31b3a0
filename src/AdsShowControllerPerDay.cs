/*
 * Limits ads to a set number per calendar day and saves the count and the last show day through
 * PlayerPrefsManager. The constructor loads both values, and IncrementViews starts the count again
 * when a new day begins.
 */
using System;
using UnityEngine;

public class AdsShowControllerPerDay : AdsShowControllerBase
{
	public const string ShowTimesPrefsKey = "sht";
	public const string LastDayShowedPrefsKey = "lssh";

	private DateTime lastDayShowed;

	private int timesPerDay = -1;
	private int showedTimes;

	public AdsShowControllerPerDay(AdsShowSettings settings, int index) : base(settings, index)
	{
		this.timesPerDay = settings.timesPerDay;
		showedTimes = PlayerPrefsManager.GetInt (ShowTimesPrefsKey + uniqPrefsKey, 0, false);
		long tempLastDayShowed = 0;
		// If the value is missing or can't be parsed, the result stays 0, so FromBinary gives
		// DateTime.MinValue and the first check counts as a new day.
		long.TryParse (PlayerPrefsManager.GetString (LastDayShowedPrefsKey + uniqPrefsKey, string.Empty, false),out tempLastDayShowed);
		lastDayShowed = DateTime.FromBinary (tempLastDayShowed);
	}

	public override bool CanShowAd()
	{
		// On a new day the count is ignored. For example, with 3 per day and 3 already shown
		// today, this returns false.
		return lastDayShowed.Date != DateTime.Today.Date || showedTimes < timesPerDay;
	}

	public override void IncrementViews()
	{
		if (lastDayShowed.Date != DateTime.Today.Date) {
			showedTimes = 0;
		}

		lastDayShowed = DateTime.Today;
		showedTimes++;
		PlayerPrefsManager.SetString (LastDayShowedPrefsKey + uniqPrefsKey, lastDayShowed.Date.ToBinary ().ToString (), false, true);
		PlayerPrefsManager.SetInt (ShowTimesPrefsKey + uniqPrefsKey, showedTimes, false, true);
	}

	public override void ResetViews ()
	{
		showedTimes = 0;
		PlayerPrefsManager.SetInt (ShowTimesPrefsKey + uniqPrefsKey, 0, false, true);
	}
}
