// Stand-in for the Google Analytics v4 plugin: a component that logs each event and screen.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalyticsV4: LogEvent(" + eventCategory + ", " + eventAction + ", \"" + eventLabel + "\", " + value + ")");
	}

	public void LogScreen(string title)
	{
		Debug.Log("GoogleAnalyticsV4: LogScreen(" + title + ")");
	}
}
