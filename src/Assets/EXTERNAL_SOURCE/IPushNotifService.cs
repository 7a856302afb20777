/*
 * Contract for a push notification service: init, update and shutdown.
 */
namespace UnityShared.PushNotifications
{
	public interface IPushNotifService
	{
		void PushNotifService_Init();
		void PushNotifService_Update();
		void PushNotifService_Shutdown();
	}
}
