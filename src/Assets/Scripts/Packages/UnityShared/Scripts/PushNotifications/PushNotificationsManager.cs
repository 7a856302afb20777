using UnityEngine;

namespace UnityShared.PushNotifications
{
	// Starts the push-notification service set in the Inspector, keeps it updated, and closes the
	// in-game permission popup when the player answers it.
	public abstract class PushNotificationsManager : MonoBehaviour, IPushNotifPermissionInGamePopupListener
	{
		public PushNotifServiceTypeID m_pushNotifServiceType = PushNotifServiceTypeID.OneSignal;

		public abstract GameObject GetAllowPushNotificationsPopup();

		private void Awake()
		{
			// Awake runs before any Start, so the service is initialised before other components
			// start. The service type is OneSignal unless it is changed in the Inspector.
			BackendServices.GetInstance().InitPushNotificationService(m_pushNotifServiceType);
		}

		private void Update()
		{
			BackendServices.GetInstance().PushNotifService_Update();
		}

		private void OnApplicationQuit()
		{
			BackendServices.GetInstance().PushNotifService_Shutdown();
		}

		public void PushNotifPermissionInGamePopupAnswered(bool i_allowed)
		{
			Debug.Log("PushNotificationsManager: push notifications " + (i_allowed ? "allowed" : "refused") + " in the in-game popup");
			// The popup is hidden on either answer. GetAllowPushNotificationsPopup must return a
			// live object here.
			GetAllowPushNotificationsPopup().SetActive(false);
		}
	}
}
