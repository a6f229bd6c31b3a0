// Stand-in for the MoPub ads SDK: the calls log what they are asked, and ads load and show at once.
using SdkStandIns;
using UnityEngine;

/// <summary>
/// A requested ad reports loaded on the next frame; a shown ad reports shown, then (a rewarded video)
/// its reward, then closed, one frame apart.
/// </summary>
public static class MoPub
{
	#region Plugins

	public static void loadBannerPluginsForAdUnits(string[] adUnitIds)
	{
		Debug.Log("MoPub: loadBannerPluginsForAdUnits(" + string.Join(", ", adUnitIds) + ")");
	}

	public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds)
	{
		Debug.Log("MoPub: loadInterstitialPluginsForAdUnits(" + string.Join(", ", adUnitIds) + ")");
	}

	public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
	{
		Debug.Log("MoPub: loadRewardedVideoPluginsForAdUnits(" + string.Join(", ", adUnitIds) + ")");
	}

	#endregion

	#region Rewarded video

	public static void initializeRewardedVideo()
	{
		Debug.Log("MoPub: initializeRewardedVideo");
	}

	public static void requestRewardedVideo(string adUnitId)
	{
		Debug.Log("MoPub: requestRewardedVideo(" + adUnitId + ")");
		SdkDriver.Later(() => MoPubManager.RaiseRewardedVideoLoaded(adUnitId));
	}

	public static void showRewardedVideo(string adUnitId)
	{
		Debug.Log("MoPub: showRewardedVideo(" + adUnitId + ")");
		MoPubManager.RewardedVideoData reward = new MoPubManager.RewardedVideoData
		{
			adUnitId = adUnitId,
			currencyType = "coins",
			amount = 1f
		};
		SdkDriver.Later(
			() => MoPubManager.RaiseRewardedVideoShown(adUnitId),
			() => MoPubManager.RaiseRewardedVideoReceivedReward(reward),
			() => MoPubManager.RaiseRewardedVideoClosed(adUnitId));
	}

	#endregion

	#region Interstitial

	public static void requestInterstitialAd(string adUnitId, string keywords = "")
	{
		Debug.Log("MoPub: requestInterstitialAd(" + adUnitId + ", \"" + keywords + "\")");
		SdkDriver.Later(() => MoPubManager.RaiseInterstitialLoaded(adUnitId));
	}

	public static void showInterstitialAd(string adUnitId)
	{
		Debug.Log("MoPub: showInterstitialAd(" + adUnitId + ")");
		SdkDriver.Later(
			() => MoPubManager.RaiseInterstitialShown(adUnitId),
			() => MoPubManager.RaiseInterstitialDismissed(adUnitId));
	}

	#endregion

	#region Banner

	public static void createBanner(string adUnitId, MoPubAdPosition position)
	{
		Debug.Log("MoPub: createBanner(" + adUnitId + ", " + position + ")");
		SdkDriver.Later(() => MoPubManager.RaiseAdLoaded(50f));
	}

	public static void destroyBanner(string adUnitId)
	{
		Debug.Log("MoPub: destroyBanner(" + adUnitId + ")");
	}

	#endregion
}
