/*
 * Told, through the popup's Answer, whether the player allowed push notifications.
 */
namespace UnityShared.PushNotifications
{
	public interface IPushNotifPermissionInGamePopupListener
	{
		void PushNotifPermissionInGamePopupAnswered(bool i_allowed);
	}
}
