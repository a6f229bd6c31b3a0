// Stand-in for the Yandex AppMetrica analytics SDK: logs each reported event.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component of the AppMetrica prefab; Instance works without it.
/// </summary>
public class AppMetrica : MonoBehaviour
{
	/// <summary>
	/// Every call here only writes a line to the Unity log and sends nothing, unlike the SDK, whose
	/// Instance reports to AppMetrica.
	/// </summary>
	private static readonly IYandexAppMetrica instance = new YandexAppMetricaLog();

	public static IYandexAppMetrica Instance
	{
		get { return instance; }
	}

	private class YandexAppMetricaLog : IYandexAppMetrica
	{
		public void SetCustomAppVersion(string appVersion)
		{
			Debug.Log("AppMetrica: SetCustomAppVersion(" + appVersion + ")");
		}

		public void ReportEvent(string message)
		{
			Debug.Log("AppMetrica: ReportEvent(" + message + ")");
		}

		public void ReportEvent(string message, Dictionary<string, object> parameters)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				pairs.Add(parameter.Key + "=" + parameter.Value);
			}
			Debug.Log("AppMetrica: ReportEvent(" + message + ", {" + string.Join(", ", pairs) + "})");
		}
	}
}

public interface IYandexAppMetrica
{
	void SetCustomAppVersion(string appVersion);

	void ReportEvent(string message);

	void ReportEvent(string message, Dictionary<string, object> parameters);
}
