// Stand-in for the Pushwoosh push SDK: registration logs and succeeds on the next frame.
using SdkStandIns;
using UnityEngine;

public class Pushwoosh
{
	public delegate void RegistrationSuccessHandler(string token);

	public delegate void RegistrationErrorHandler(string error);

	public delegate void NotificationHandler(string payload);

	private const string PushToken = "stand-in-push-token";

	private static Pushwoosh instance = null;

	public static string ApplicationCode { get; set; }

	public static string GcmProjectNumber { get; set; }

	public static Pushwoosh Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Pushwoosh();
			}
			return instance;
		}
	}

	public event RegistrationSuccessHandler OnRegisteredForPushNotifications;

	public event RegistrationErrorHandler OnFailedToRegisteredForPushNotifications;

	public event NotificationHandler OnPushNotificationsReceived;

	public void RegisterForPushNotifications()
	{
		Debug.Log("Pushwoosh: RegisterForPushNotifications (application " + ApplicationCode + ", GCM project " + GcmProjectNumber + ")");
		// Registration always succeeds with the fixed token; unlike Pushwoosh, nothing here raises
		// the failure or received-notification events.
		SdkDriver.Later(() =>
		{
			Debug.Log("Pushwoosh: registered, token " + PushToken);
			if (OnRegisteredForPushNotifications != null)
			{
				OnRegisteredForPushNotifications(PushToken);
			}
		});
	}
}
