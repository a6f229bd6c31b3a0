/*
 * Forwards the REST request lifecycle hooks of BaseRestRequest to StatisticsManager as the
 * analytics events RequestStarted, RequestSucceed and RequestFailed. Each event carries the
 * request name and the DevUI flag, plus the processing time and error code where the hook supplies
 * them. Init must run before requests start for their events to be tracked.
 */
using TELBEVEX.Network;
using System.Collections.Generic;

/// <summary>
/// Этот класс - слушает эвенты с запросов REST и отсылает аналитику и ошибки
/// </summary>
public static class RequestEventHandler
{
    public static void Init()
    {
        // Removing before adding keeps exactly one subscription per hook even if Init is called
        // more than once. Removing a handler that is not subscribed does nothing.
        BaseRestRequest.OnRequestStarted -= OnRequestStarted;
        BaseRestRequest.OnRequestStarted += OnRequestStarted;

        BaseRestRequest.OnRequestSucceed -= OnRequestSucceed;
        BaseRestRequest.OnRequestSucceed += OnRequestSucceed;

        BaseRestRequest.OnRequestFailed -= OnRequestFailed;
        BaseRestRequest.OnRequestFailed += OnRequestFailed;
    }

    private static void OnRequestStarted(string requestName)
    {
        var eventParams = new Dictionary<string, object>
        {
            {"type", requestName},
            {"devUI", DevUI.IsEnabled},
        };
        StatisticsManager.Instance.TrackEvent("RequestStarted", eventParams);
    }

    private static void OnRequestSucceed(string requestName, float processingTime)
    {
        var eventParams = new Dictionary<string, object>
        {
            {"type", requestName},
            {"ptime", processingTime},
            {"devUI", DevUI.IsEnabled},
        };
        StatisticsManager.Instance.TrackEvent("RequestSucceed", eventParams);
    }

    private static void OnRequestFailed(string requestName, long errorCode, float processingTime)
    {
        var eventParams = new Dictionary<string, object>
        {
            {"type", requestName},
            {"errorCode", errorCode},
            {"ptime", processingTime},
            {"devUI", DevUI.IsEnabled},
        };
        StatisticsManager.Instance.TrackEvent("RequestFailed", eventParams);
    }
}
