// Stand-in for the MoPub ads SDK: the events it raises, logged as they fire.
using System;
using UnityEngine;

public class MoPubManager
{
	/// <summary>
	/// What a rewarded video grants.
	/// </summary>
	public class RewardedVideoData
	{
		public string adUnitId;
		public string currencyType;
		public float amount;

		public override string ToString()
		{
			return string.Format("adUnitId: {0}, currencyType: {1}, amount: {2}", adUnitId, currencyType, amount);
		}
	}

	#region Events

	public static event Action<string> onInterstitialLoadedEvent;
	/// <summary>
	/// No Raise method exists for the failed, clicked, failed-to-play or leaving-application
	/// events, so handlers on them never run here. The real SDK fires them on load failures, clicks
	/// and the like.
	/// </summary>
	public static event Action<string> onInterstitialFailedEvent;
	public static event Action<string> onInterstitialShownEvent;
	public static event Action<string> onInterstitialDismissedEvent;
	public static event Action<string> onInterstitialClickedEvent;

	public static event Action<string> onRewardedVideoLoadedEvent;
	public static event Action<string> onRewardedVideoFailedEvent;
	public static event Action<string> onRewardedVideoFailedToPlayEvent;
	public static event Action<string> onRewardedVideoShownEvent;
	public static event Action<string> onRewardedVideoClosedEvent;
	public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
	public static event Action<string> onRewardedVideoLeavingApplicationEvent;

	public static event Action<float> onAdLoadedEvent;
	public static event Action<string> onAdClickedEvent;

	#endregion

	#region Raising (by the MoPub stand-in)

	internal static void RaiseInterstitialLoaded(string adUnitId)
	{
		Raise("onInterstitialLoadedEvent", onInterstitialLoadedEvent, adUnitId);
	}

	internal static void RaiseInterstitialShown(string adUnitId)
	{
		Raise("onInterstitialShownEvent", onInterstitialShownEvent, adUnitId);
	}

	internal static void RaiseInterstitialDismissed(string adUnitId)
	{
		Raise("onInterstitialDismissedEvent", onInterstitialDismissedEvent, adUnitId);
	}

	internal static void RaiseRewardedVideoLoaded(string adUnitId)
	{
		Raise("onRewardedVideoLoadedEvent", onRewardedVideoLoadedEvent, adUnitId);
	}

	internal static void RaiseRewardedVideoShown(string adUnitId)
	{
		Raise("onRewardedVideoShownEvent", onRewardedVideoShownEvent, adUnitId);
	}

	internal static void RaiseRewardedVideoReceivedReward(RewardedVideoData reward)
	{
		Raise("onRewardedVideoReceivedRewardEvent", onRewardedVideoReceivedRewardEvent, reward);
	}

	internal static void RaiseRewardedVideoClosed(string adUnitId)
	{
		Raise("onRewardedVideoClosedEvent", onRewardedVideoClosedEvent, adUnitId);
	}

	internal static void RaiseAdLoaded(float height)
	{
		Raise("onAdLoadedEvent", onAdLoadedEvent, height);
	}

	private static void Raise<T>(string eventName, Action<T> handler, T argument)
	{
		Debug.Log("MoPubManager: " + eventName + "(" + argument + ")");
		if (handler != null)
		{
			handler(argument);
		}
	}

	#endregion
}
