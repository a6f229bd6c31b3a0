public partial class StatisticsManager
{
    public void TrackScreen(string screenName, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);
        // Null or empty screen names are dropped; otherwise each back end whose flag survives the
        // disabled-statistics filter receives the name.
        if (!string.IsNullOrEmpty(screenName))
        {
            foreach (StatisticsManagerCoreBase manager in allManagers)
            {
                if (manager.ManagerInFlags(staticsFlag))
                {
                    manager.TrackScreen(screenName);
                }
            }
        }
    }
}
