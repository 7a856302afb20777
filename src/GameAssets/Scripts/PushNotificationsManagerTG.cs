using UnityEngine;
using UnityEngine.UI;

using UnityShared.PushNotifications;

// This is to make this work for TG (Unity-Shared is generic)
public class PushNotificationsManagerTG : UnityShared.PushNotifications.PushNotificationsManager
{
    public GameObject GameSpecificAllowPushNotifPopup;

	void Start()
	{ 
        // Need to inform this object what Manager to listen to
        InGamePushNotifPermissionPopup _tInGamePopup = GameSpecificAllowPushNotifPopup.GetComponent<InGamePushNotifPermissionPopup>();
        // Needs the popup object to carry InGamePushNotifPermissionPopup when Start runs.
        _tInGamePopup.Register_PushNotifPermissionInGamePopupListener("PushNotificationsManager", this);
    }

    /// <summary>
    /// Hands the generic base class this game's own permission popup.
    /// </summary>
    public override GameObject GetAllowPushNotificationsPopup()
    {
        return GameSpecificAllowPushNotifPopup;
    }
}
