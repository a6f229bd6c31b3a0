using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Text forms of money amounts and countdowns.
/// </summary>
public static class StringTools
{
	/// <summary>
	/// Thousands are grouped: 12500 gives "12,500".
	/// </summary>
	public static string IntMoneyToString(int money)
	{
		return money.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A countdown as a clock, hours:minutes:seconds: 3725 gives "01:02:05". Hours go past 24
	/// rather than wrap, and a negative time reads as zero.
	/// </summary>
	public static string FloatTimeTo24hClockFormat(float seconds)
	{
		int totalSeconds = Mathf.Max(0, Mathf.CeilToInt(seconds));

		int hours = totalSeconds / 3600;
		int minutes = (totalSeconds % 3600) / 60;
		int secs = totalSeconds % 60;

		return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, secs);
	}

	/// <summary>
	/// A countdown in words, the two largest units from the first that is not zero, each number
	/// followed by its unit's text: with "d", "h", "m", "s", 14350 gives "3h 59m" and 65 gives
	/// "1m 5s".
	/// </summary>
	public static string FloatTimeTo24hTextFormat(float seconds, string daysText, string hoursText, string minutesText, string secondsText)
	{
		int totalSeconds = Mathf.Max(0, Mathf.CeilToInt(seconds));

		int[] values = new int[]
		{
			totalSeconds / 86400,
			(totalSeconds % 86400) / 3600,
			(totalSeconds % 3600) / 60,
			totalSeconds % 60
		};
		string[] units = new string[] { daysText, hoursText, minutesText, secondsText };

		// Zero time shows as zero seconds.
		int first = values.Length - 1;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] > 0)
			{
				first = i;
				break;
			}
		}

		List<string> parts = new List<string>();
		for (int i = first; i < values.Length && i < first + 2; i++)
		{
			parts.Add(values[i] + units[i]);
		}

		return string.Join(" ", parts.ToArray());
	}
}
