public partial class StatisticsManager
{
    private void TrackAppLaunch(StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        foreach (StatisticsManagerCoreBase manager in allManagers)
        {
            if (manager.ManagerInFlags(staticsFlag))
            {
                manager.TrackAppLaunch();
            }
        }
    }

    /// <summary>
    /// Unity passes false when the app resumes from pause, so each resume is reported to the back
    /// ends as a new launch.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            TrackAppLaunch();
        }
    }
}
