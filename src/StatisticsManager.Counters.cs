using System.Collections.Generic;
using System.Linq;

public partial class StatisticsManager
{
    /// <summary>
    /// Tracks event when counter reaches on the counterValuesToBeTracked list
    /// </summary>
    /// <param name="counterName">Counter name.</param>
    /// <param name="currentCounterValue">Counter value to track.</param>
    /// <param name="counterValuesToBeTracked">Counter values to be tracked.</param>
    public void TrackManualCounterEvent(string counterName, int currentCounterValue, List<int> counterValuesToBeTracked, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);
        // A null list is treated as empty, and an empty list means every counter value is
        // reported.
        if (counterValuesToBeTracked == null)
        {
            counterValuesToBeTracked = new List<int>();
        }
        //Track if counterValuesToBeTracked list is empty
        if (counterValuesToBeTracked.Count == 0 || counterValuesToBeTracked.Any((counterValue) => { return counterValue == currentCounterValue; }))
        {
            // The value comes first: value 5 of counter "wins" gives the event "5_wins".
            string eventName = string.Format("{0}_" + counterName, currentCounterValue);

            foreach (StatisticsManagerCoreBase manager in allManagers)
            {
                if (manager.ManagerInFlags(staticsFlag))
                {
                    // The cast selects the dictionary overload, so the event is sent without
                    // parameters.
                    manager.TrackEvent(eventName, (Dictionary<string, object>)null);
                }
            }
        }
    }

    /// <summary>
    /// Automatically increase counter by 1 and track values if setted in  counterValuesToBeTracked list. If counterValuesToBeTracked is empty list all counter values will be tracked
    /// </summary>
    /// <param name="counterName">Counter name.</param>
    /// <param name="counterValuesToBeTracked">Counter values to be tracked.</param>
    public void TrackAutoCounterEvent(string counterName, List<int> counterValuesToBeTracked, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);
        TrackAutoCounterEvent(counterName, 1, counterValuesToBeTracked, staticsFlag);
    }

    /// <summary>
    /// Automatically increaser counter by additional value and track values if setted in  counterValuesToBeTracked list
    /// </summary>
    /// <param name="counterName">Counter name.</param>
    /// <param name="additionalValue">Number of times to increase the counter value.</param>
    /// <param name="counterValuesToBeTracked">Counter values to be tracked.</param>
    public void TrackAutoCounterEvent(string counterName, int additionalValue, List<int> counterValuesToBeTracked, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);
        // Counters are stored in PlayerPrefs under "stcnt_" plus the counter name.
        string prefCounterName = string.Format("stcnt_{0}", counterName);

        int currentValue = PlayerPrefsManager.GetInt(prefCounterName, 0, true);
        int newValue = currentValue + additionalValue;

        // Adding zero or a negative amount changes nothing: no events are sent and nothing is
        // stored.
        if (additionalValue > 0)
        {
            // Every value passed on the way is checked. A stored 3 plus 2 checks 4 and 5, then
            // stores 5.
            for (int i = currentValue + 1; i <= newValue; i++)
            {
                TrackManualCounterEvent(counterName, i, counterValuesToBeTracked, staticsFlag);
            }

            //Save new value
            PlayerPrefsManager.SetInt(prefCounterName, newValue, true, true);
        }
    }
}
