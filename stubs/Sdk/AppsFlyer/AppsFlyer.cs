// Stand-in for the AppsFlyer analytics SDK: logs each call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every call here only writes a log line; unlike the real SDK, nothing is sent to AppsFlyer.
/// </summary>
public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
		Debug.Log("AppsFlyer: setAppsFlyerKey(" + key + ")");
	}

	public static void setAppID(string appId)
	{
		Debug.Log("AppsFlyer: setAppID(" + appId + ")");
	}

	public static void getConversionData()
	{
		Debug.Log("AppsFlyer: getConversionData");
	}

	public static void trackAppLaunch()
	{
		Debug.Log("AppsFlyer: trackAppLaunch");
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Debug.Log("AppsFlyer: trackEvent(" + eventName + ", \"" + eventValue + "\")");
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		List<string> values = new List<string>();
		foreach (KeyValuePair<string, string> pair in eventValues)
		{
			values.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("AppsFlyer: trackRichEvent(" + eventName + ", {" + string.Join(", ", values) + "})");
	}
}
