/*
 * Manages device notifications in three ways. It cancels pending local notifications whenever the
 * app starts or resumes. When the app is paused, it schedules local notifications for the free
 * gift and for waiting pack offers. When SettingsData says the user has allowed it, it registers
 * for remote pushes through Pushwoosh. A lazily created persistent singleton receives the Unity
 * lifecycle callbacks. After the app quits, isShuttingDown stops the Instance getter from building
 * a new object, so Instance can return null during teardown. A missing SettingsData counts as
 * notifications not allowed.
 */
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;

public class NotificationsManager : MonoBehaviour
{
	private const string NotificayionUserInfoTagKey = "Tag";
	private const string FreeGiftNotificationTag = "FreeGift";
	private const string OfferNotificationTagPrefix = "Offer";
	
	private static bool isShuttingDown = false;
	
	private static NotificationsManager instance = null;
	public static NotificationsManager Instance {
		get {
			// Without the shutdown check, a call made during quit would create a new holder object
			// while Unity is destroying the scene.
			if (instance == null && !isShuttingDown) {
				GameObject instanceHolder = new GameObject("_NotificationsManager");
				instance = instanceHolder.AddComponent<NotificationsManager>();
				DontDestroyOnLoad(instanceHolder);
			}
			return instance;
		}
	}

	public static bool HasAllowedNotifications {
		get {
			return SettingsData.Instance != null ? SettingsData.Instance.HasAllowedNotifications : false;
		}
	}
	
	public static bool AllowNotifications {
		set {
			if (SettingsData.Instance != null) {
				SettingsData.Instance.AllowNotifications = value;
			}
		}
	}
	
	/// <summary>
	/// Cancels anything left from earlier sessions before push registration, which happens only if
	/// the stored permission is already granted.
	/// </summary>
	public static void Init() {
		Instance.ClearReceivedNotifications();
		if (HasAllowedNotifications)
			Instance.InitPushWoosh();
	}
	
	void OnApplicationQuit() {
		if ( instance != null ) {
			// DestroyImmediate is used in the editor, and the deferred Destroy is used in a player
			// build.
			if( Application.isEditor ) {
				DestroyImmediate(instance.gameObject);
			} else {
				Destroy(instance.gameObject);
			}
			
			instance = null;
		}
		
		isShuttingDown = true;
	}
	
	private void InitPushWoosh() {
		Pushwoosh.ApplicationCode = "PUSHWOOSH_APP_CODE";
		Pushwoosh.GcmProjectNumber = "GCM_PROJECT_NUMBER";
		
		// The handlers are attached before RegisterForPushNotifications is called, so the
		// registration result has somewhere to go.
		Pushwoosh.Instance.OnRegisteredForPushNotifications += instance.OnRegisteredForPushNotifications;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += instance.OnFailedToRegisteredForPushNotifications;
		Pushwoosh.Instance.OnPushNotificationsReceived += instance.OnPushNotificationsReceived;
		
		Pushwoosh.Instance.RegisterForPushNotifications ();
	}
	
	private void OnRegisteredForPushNotifications(string token) {
	}
	
	private void OnFailedToRegisteredForPushNotifications(string error) {
	}
	
	private void OnPushNotificationsReceived(string payload) {
	}
	
	public void RegisterForNotifications() {
		// This checks the stored permission again, so the call does nothing until SettingsData
		// reports that notifications are allowed.
		if (HasAllowedNotifications) {
        	InitPushWoosh();
		}
	}
		
	private static bool IsAllowNotifications() {
		return true;
	}
	
	public void SheduleOffersNotifications() {
		if (!IsAllowNotifications()) {
			return;
		}
		
		if (PackOfferData.Instance != null && PackOfferData.Instance.Offers != null) {

            for(int i = 0; i < PackOfferData.Instance.Offers.Length; i++)
            {
                PackOfferItem offer = PackOfferData.Instance.Offers[i];
                // Only offers flagged for a push and waiting for their first show or a repeat show
                // get a notification, timed for when the offer will appear.
                if (offer.NeedLocalPushOnStartShow)
                {
                    if (offer.InState(EOfferState.IN_WAIT) || offer.InState(EOfferState.IN_REPEAT_WAIT))
                    {
                        string offerNotificationText = GameStrings.Offers_OfferNotification(offer.Type);
                        string offerNotification = GameStrings.GetLocalizedString(
                                                                offerNotificationText);

                        // If the localized text comes back identical to its key, it is treated as
                        // untranslated and blanked. The empty check below then skips that offer.
                        offerNotification = String.Compare(offerNotification, 
                                    offerNotificationText) == 0 ? string.Empty : offerNotification;

                        DateTime fireDate = offer.GetShowOfferTime();

                        // Show times already in the past are skipped. The TimeSpan passed below
                        // would otherwise be negative.
                        if (fireDate > DateTime.Now && !string.IsNullOrEmpty(offerNotification))
                        {
                            AddSomeTimeToAvoidNight(ref fireDate);

                            NotificationManager.SendWithCustomIcons(fireDate - DateTime.Now, 
                                                                "Pixel Strike", offerNotification,  "app_icon", "pw_notification");


                        }
                    }
                }

            }
        }
	}

	public void ScheduleFreeGiftNotification() {
		if (!IsAllowNotifications()) {
			return;
		}

        // The delay is never shorter than the minimum. For example, with a countdown of 30 and a
        // minimum of 60, the notification is set 60 seconds out.
        int postponeSeconds = FreeGiftData.Instance.FreeGiftCountdownSeconds < FreeGiftData.ClaimGiftNotificationMinDelaySeconds ? FreeGiftData.ClaimGiftNotificationMinDelaySeconds : FreeGiftData.Instance.FreeGiftCountdownSeconds;

		DateTime fireDate = DateTime.Now.AddSeconds(postponeSeconds);
		AddSomeTimeToAvoidNight(ref fireDate);
        string localPush = GameStrings.GetLocalizedString(GameStrings.LocalNotification_FreeGift);

        NotificationManager.SendWithCustomIcons(fireDate - DateTime.Now, "Pixel Strike", localPush,  
                                                "app_icon", "pw_notification");
	}
	
	private void ClearReceivedNotifications() {
		NotificationManager.CancelAll();
	}
	
    void OnApplicationPause(bool paused)
    {
		// On pause, all pending notifications are cancelled and then both kinds are rebuilt from
		// current data, so only one set exists at a time. On resume, they are cancelled so none
		// fire during play.
		if (paused) {
			ClearReceivedNotifications();
			ScheduleFreeGiftNotification();
			SheduleOffersNotifications();
		} else {
			ClearReceivedNotifications();
		}
    }
	
	private void AddSomeTimeToAvoidNight(ref DateTime fireDate) {
		// 23:15 on day D becomes midnight of D+1 plus a random 10 to 12 hours. 03:00 on D stays on
		// D and moves to between 10:00 and 12:00. 21:00 itself already counts as night.
		if (fireDate.Hour >= 21 || fireDate.Hour < 10) {
            DateTime firstRange = fireDate.Hour >= 21 ? fireDate.AddDays(1) : fireDate;
            DateTime newTime = new DateTime(firstRange.Year, firstRange.Month, firstRange.Day, 0, 0, 0);

            fireDate = newTime.AddHours(UnityEngine.Random.Range(10f, 12f));
		}
	}
}
