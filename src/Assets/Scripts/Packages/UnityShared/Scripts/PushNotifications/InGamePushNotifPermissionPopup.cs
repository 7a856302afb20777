using System.Collections.Generic;
using UnityEngine;

namespace UnityShared.PushNotifications
{
	// The in-game popup that asks the player to allow push notifications; its buttons call Answer.
	public class InGamePushNotifPermissionPopup : MonoBehaviour
	{
		private Dictionary<string, IPushNotifPermissionInGamePopupListener> m_listeners = new Dictionary<string, IPushNotifPermissionInGamePopupListener>();

		public void Register_PushNotifPermissionInGamePopupListener(string i_listenerUID, IPushNotifPermissionInGamePopupListener i_listener)
		{
			// Registering again under the same UID replaces the earlier listener instead of
			// throwing.
			m_listeners[i_listenerUID] = i_listener;
		}

		public void Answer(bool i_allowed)
		{
			// The dictionary gives no ordering guarantee. A listener that registers during this
			// loop makes the enumeration throw InvalidOperationException.
			foreach (IPushNotifPermissionInGamePopupListener listener in m_listeners.Values)
			{
				listener.PushNotifPermissionInGamePopupAnswered(i_allowed);
			}
		}
	}
}
