/*
 * Enumerates the six icon choices a notification can carry.
 */
namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon
	{
		Bell, Clock, Event, Heart, Message, Star
	}
}
