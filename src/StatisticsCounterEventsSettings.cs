using System.Collections.Generic;

/// <summary>
/// The counter values at which StatisticsManager's counter events are sent (an empty list would
/// send every value).
/// </summary>
public static class StatisticsCounterEventsSettings
{
	public static List<int> InterstitialAdShown = new List<int> { 1, 5, 10, 25, 50, 100 };
	public static List<int> RewardableAdShown = new List<int> { 1, 5, 10, 25, 50, 100 };
	public static List<int> BannerAdShown = new List<int> { 1, 5, 10, 25, 50, 100 };

	public static List<int> TimesFFAStartButtonPress = new List<int> { 1, 5, 10, 25, 50, 100 };
	public static List<int> TimesTDMStartButtonPress = new List<int> { 1, 5, 10, 25, 50, 100 };
	public static List<int> TimesKINGStartButtonPress = new List<int> { 1, 5, 10, 25, 50, 100 };

	public static List<int> GlobalZFrags = new List<int> { 1, 10, 50, 100, 500, 1000 };
	public static List<int> GlobalPFrags = new List<int> { 1, 10, 50, 100, 500, 1000 };
}
