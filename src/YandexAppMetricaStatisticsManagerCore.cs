/*
 * Back end that forwards StatisticsManager events to AppMetrica. Its Instance lazily creates a
 * host object kept across scene loads, instantiates the AppMetrica prefab from Resources as its
 * child and sets the reported app version from the build settings. A single value is sent as a
 * one-entry dictionary under "value"; a null value, or a null or empty dictionary, sends the bare
 * event name.
 */
using System.Collections.Generic;
using UnityEngine;

public class YandexAppMetricaStatisticsManagerCore : StatisticsManagerCoreBase
{
    private static YandexAppMetricaStatisticsManagerCore mInstance = null;

    public static YandexAppMetricaStatisticsManagerCore Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject container = new GameObject("_YandexAppMetricaStatisticsManager");
                mInstance = container.AddComponent(typeof(YandexAppMetricaStatisticsManagerCore)) as YandexAppMetricaStatisticsManagerCore;

                DontDestroyOnLoad(mInstance);
            
				string resourceName = "AppMetrica_android";
                if (!string.IsNullOrEmpty(resourceName))
                {
                    GameObject go = Instantiate(Resources.Load(resourceName) as GameObject);
                    // Parenting the prefab copy under the host lets it survive scene loads along
                    // with the host.
                    go.transform.SetParent(container.transform);
					AppMetrica.Instance.SetCustomAppVersion(CustomBuildPipelineSettings.BuildVersion);
				} 
            }

            return mInstance;
        }
    }
    
    #region Init
    /// <summary>
    /// APP_METRICA is the bit that ManagerInFlags tests, so callers can target or disable this back
    /// end through StatisticFlags.
    /// </summary>
    public override StatisticFlags Flag
    {
        get
        {
            return StatisticFlags.APP_METRICA;
        }
    }


    #endregion

    #region Event

    override public void TrackEvent(string eventName, object info)
    {
        base.TrackEvent(eventName, info);

        if (info != null)
        {
            AppMetrica.Instance.ReportEvent(eventName, new Dictionary<string, object>
            {
                { "value", info }
            });
        }
        else
        {
            AppMetrica.Instance.ReportEvent(eventName);
        }
    }

    override public void TrackEvent(string eventName, Dictionary<string, object> info)
    {
        base.TrackEvent(eventName, info);

        if (info != null && info.Count > 0)
        {
            AppMetrica.Instance.ReportEvent(eventName, info);
        }
        else
        {
            AppMetrica.Instance.ReportEvent(eventName);
        }
    }

    #endregion
}
