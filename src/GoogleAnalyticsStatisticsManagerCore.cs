/*
 * Sends events and screen views to Google Analytics through a GoogleAnalyticsV4 component. The
 * singleton getter instantiates the "GAv4" resource prefab as a child of its own persistent
 * object. The tracker therefore survives scene loads, and every later call uses the component
 * found on that prefab.
 */
using UnityEngine;

public class GoogleAnalyticsStatisticsManagerCore : StatisticsManagerCoreBase 
{
	private static GoogleAnalyticsStatisticsManagerCore mInstance = null;
	
	private GoogleAnalyticsV4 googleAnalytics;
	
	public GoogleAnalyticsStatisticsManagerCore()
	{
	}
	public static GoogleAnalyticsStatisticsManagerCore Instance
	{
		get
		{
			if(mInstance == null)
			{
				GameObject g = new GameObject("_GoogleAnalyticsStatisticsManager");
				mInstance = g.AddComponent(typeof(GoogleAnalyticsStatisticsManagerCore)) as GoogleAnalyticsStatisticsManagerCore;
				GameObject.DontDestroyOnLoad(mInstance);
				
				GameObject googleAnalyticsGO = GameObject.Instantiate(Resources.Load("GAv4")) as GameObject;
				googleAnalyticsGO.transform.parent = g.transform;
				mInstance.googleAnalytics = googleAnalyticsGO.GetComponent<GoogleAnalyticsV4>();
			}
			return mInstance;
		}
	}
	public override StatisticFlags Flag
	{
		get
		{
			return StatisticFlags.GoogleEventEssential;
		}
	}
	
	public override void TrackEvent(string eventName, object info)
	{
		base.TrackEvent(eventName, info);
		// A null info becomes an empty label, and the value argument is 0 on both paths.
		if(info != null)
		{
			googleAnalytics.LogEvent("Event", eventName, info.ToString(), 0);
		}
		else
		{
			googleAnalytics.LogEvent("Event", eventName, string.Empty, 0);
		}
	}
	
	public override void TrackScreen(string screenName)
	{
		base.TrackScreen(screenName);
		googleAnalytics.LogScreen(screenName);
	}
}
