/*
 * Builds the StatisticsManager singleton that sends analytics calls out to a list of back ends,
 * filtered per call by a set of disabled flags. The first access to Instance creates the object,
 * registers five back-end singletons and reports an app launch; Init then rebuilds each back end's
 * listeners. Timed events keep one Stopwatch per event name until FinishTrackTimeEvent reports
 * whole elapsed seconds as an ordinary event.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

public partial class StatisticsManager : MonoBehaviour
{
    private StatisticFlags disablesStatistics;
    private List<StatisticsManagerCoreBase> allManagers = new List<StatisticsManagerCoreBase>();
    private Dictionary<string, System.Diagnostics.Stopwatch> eventsTimers = new Dictionary<string, System.Diagnostics.Stopwatch>();

    #region Singleton
    private static StatisticsManager mInstance = null;

    public static StatisticsManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject container = new GameObject("_StatisticsManager");
                mInstance = container.AddComponent(typeof(StatisticsManager)) as StatisticsManager;

                DontDestroyOnLoad(mInstance);

                // The order of this list is the order in which every broadcast reaches the back
                // ends.
                mInstance.allManagers.Add(YandexAppMetricaStatisticsManagerCore.Instance);
                mInstance.allManagers.Add(GoogleAnalyticsStatisticsManagerCore.Instance);
                mInstance.allManagers.Add(AppsFlyerStatisticsManagerCore.Instance);
                mInstance.allManagers.Add(FacebookStatisticsManagerCore.Instance);
                mInstance.allManagers.Add(MixpanelStatisticsManagerCore.Instance);

                mInstance.TrackAppLaunch();
            }

            return mInstance;
        }
    }
    #endregion

    #region Setup and remove all event listners
    public static void Init()
    {
        // Reading Instance here also creates the manager, and reports a launch, if this is the
        // first access.
        Instance.RemoveAllEventListners();
        Instance.SetupAllEventListners();
    }

    private void SetupAllEventListners()
    {
        foreach (StatisticsManagerCoreBase manager in allManagers)
        {
            manager.SetupAllEventListners();
        }
    }

    private void RemoveAllEventListners()
    {
        foreach (StatisticsManagerCoreBase manager in allManagers)
        {
            manager.RemoveAllEventListners();
        }
    }

    #endregion

    #region Time events
    public void StartTrackTimeEvent(string eventName)
    {
        // Starting an event that is already being timed replaces its stopwatch, so the count
        // restarts from zero.
        CancelTrackTimeEvent(eventName);

        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
        stopwatch.Start();
        eventsTimers[eventName] = stopwatch;
    }

    public void CancelTrackTimeEvent(string eventName)
    {
        eventsTimers.Remove(eventName);
    }

    public float FinishTrackTimeEvent(string eventName, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        System.Diagnostics.Stopwatch stopwatch = null;
        if (eventsTimers.TryGetValue(eventName, out stopwatch))
        {
            if (stopwatch != null)
            {
                // Convert.ToInt32 rounds to the nearest whole second, with halves going to even,
                // so 2.5 s reports 2 and 3.6 s reports 4.
                int seconds = System.Convert.ToInt32(stopwatch.Elapsed.TotalSeconds);
                TrackEvent(eventName, (object)seconds, staticsFlag);
                // The timer is removed after reporting, so a second FinishTrackTimeEvent for the
                // same name logs an error and returns 0.
                CancelTrackTimeEvent(eventName);
                return seconds;
            }

            LogWraper.LogError("ERROR: StatisticsManager: FinishTrackTimeEvent: TimeSpan value is null for event with name: " + eventName);
            return 0f;
        }

        LogWraper.LogError("ERROR: StatisticsManager: FinishTrackTimeEvent: Could not find event with name: " + eventName);
        return 0f;
    }
    #endregion

    #region Enable and disbale static
    private void ApplyDisabledStatictics(ref StatisticFlags flags)
    {
        // XOR with the intersection clears every bit of flags that is also disabled, equal to
        // flags & ~disablesStatistics; for example, bits 111 with 010 disabled give 101.
        StatisticFlags disabledFlags = flags & disablesStatistics;
        flags = flags ^ disabledFlags;
    }

    public void SetEnableStatistic(StatisticFlags statistic, bool enable)
    {
        if (enable)
        {
            // The same intersection trick removes the given bits from the disabled set; bits that
            // were not disabled stay as they are.
            disablesStatistics = disablesStatistics ^ (disablesStatistics & statistic);
        }
        else
        {
            disablesStatistics = disablesStatistics | statistic;
        }
    }
    #endregion
}
