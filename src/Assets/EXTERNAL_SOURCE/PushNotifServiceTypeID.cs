/*
 * Which push notification service to use; None selects none.
 */
namespace UnityShared.PushNotifications
{
	public enum PushNotifServiceTypeID
	{
		None,
		OneSignal
	}
}
