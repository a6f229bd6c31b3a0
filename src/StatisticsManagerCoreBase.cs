/*
 * Base for each analytics back end: every tracking hook is an empty virtual for subclasses to
 * override, and ManagerInFlags decides whether a broadcast reaches this back end.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticsManagerCoreBase : MonoBehaviour
{
    virtual public StatisticFlags Flag
    {
        get
        {
            return StatisticFlags.NONE;
        }
    }

    virtual public void SetupAllEventListners()
    {

    }

    virtual public void RemoveAllEventListners()
    {

    }

    virtual public void TrackEvent(string eventName, object info)
    {

    }

    virtual public void TrackEvent(string eventName, Dictionary<string, object> info)
    {

    }

    virtual public void TrackPurchase(string productId, string productPrice, string productCurrencyCode)
    {

    }

    virtual public void TrackAppLaunch()
    {

    }

    virtual public void TrackScreen(string screenName)
    {

    }

    virtual public bool ManagerInFlags(StatisticFlags flags)
    {
        // True when Flag shares any bit with the requested flags; the base Flag is NONE, so a
        // manager that keeps it never matches.
        return !((Flag & flags) == StatisticFlags.NONE);
    }
}
