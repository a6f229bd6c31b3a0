// Stand-in for Simple Android Notifications: logs what is scheduled or cancelled and when.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		private static int lastId = 0;
		private static readonly Dictionary<int, DateTime> scheduled = new Dictionary<int, DateTime>();

		/// <summary>
		/// Schedules a notification after the delay; returns its id.
		/// </summary>
		public static int SendWithCustomIcons(TimeSpan delay, string title, string message, string largeIcon, string smallIcon)
		{
			lastId++;
			DateTime fireTime = DateTime.Now + delay;
			scheduled[lastId] = fireTime;
			Debug.Log(string.Format("NotificationManager: scheduled #{0} for {1:yyyy-MM-dd HH:mm:ss} (in {2}): \"{3}\" / \"{4}\" (icons {5}, {6})",
				lastId, fireTime, delay, title, message, largeIcon, smallIcon));
			return lastId;
		}

		public static void CancelAll()
		{
			Debug.Log(string.Format("NotificationManager: cancelled all at {0:yyyy-MM-dd HH:mm:ss} ({1} scheduled)", DateTime.Now, scheduled.Count));
			scheduled.Clear();
		}
	}
}
