/*
 * Holds the constant key string for the interstitial-or-banner ad permission flag.
 */
using UnityEngine;

public static class AdsDataPrefsKeys {
	public const string CanShowInterstitialOrBanner = "canShowInterstitialOrBanner";
}
