// Stand-in for the Mixpanel analytics SDK: logs each tracked event and charge.
using UnityEngine;

namespace mixpanel
{
	public static class Mixpanel
	{
		/// <summary>
		/// The people (user profile) part of Mixpanel.
		/// </summary>
		public class People
		{
			public void TrackCharge(double amount, Value properties)
			{
				Debug.Log("Mixpanel: people.TrackCharge(" + amount + ", " + properties + ")");
			}
		}

		public static readonly People people = new People();

		public static void Track(string eventName)
		{
			Debug.Log("Mixpanel: Track(" + eventName + ")");
		}

		public static void Track(string eventName, Value properties)
		{
			Debug.Log("Mixpanel: Track(" + eventName + ", " + properties + ")");
		}
	}
}
