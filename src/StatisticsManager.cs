using UnityEngine;
using System.Collections.Generic;
#if !UNITY_WEBPLAYER
#endif

public partial class StatisticsManager : MonoBehaviour
{
    //=======their part = "BASIC"=========================
    public void TrackEvent(string eventName, object info = null, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);

        foreach (StatisticsManagerCoreBase manager in allManagers)
        {
            if (manager.ManagerInFlags(staticsFlag))
            {
                manager.TrackEvent(eventName, info);
            }
        }
    }

    public void TrackEvent(string eventName, Dictionary<string, object> info, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);

        foreach (StatisticsManagerCoreBase manager in allManagers)
        {
            if (manager.ManagerInFlags(staticsFlag))
            {
                manager.TrackEvent(eventName, info);
            }
        }
    }

    public void TrackPurchase(string productId, string productPrice, string productCurrencyCode, StatisticFlags staticsFlag = StatisticFlags.ALL)
    {
        ApplyDisabledStatictics(ref staticsFlag);

        TrackEvent("RealPurchase", productId, staticsFlag);

        foreach (StatisticsManagerCoreBase manager in allManagers)
        {
            if (manager.ManagerInFlags(staticsFlag))
            {
                manager.TrackPurchase(productId, productPrice, productCurrencyCode);
            }
        }
    }
}
