using UnityEngine;

using UnityShared.PushNotifications;

public class OneSignalBase : IPushNotifService
{
	private OneSignalConnSettings	m_conSettings;
	private bool					m_initialisedOneSignal;

	public OneSignalBase(string apiKeyIOS, string apiKeyAndroid, string googleProjectNumber)
	{
		m_conSettings			= new OneSignalConnSettings(apiKeyIOS, apiKeyAndroid, googleProjectNumber);
		m_initialisedOneSignal	= false;
	}

	public void GeneralInit()
	{
		if( !m_initialisedOneSignal )
		{
			#if UNITY_IOS
				m_conSettings.m_uid = UnityEngine.iOS.Device.vendorIdentifier;
			#else
				m_conSettings.m_uid = SystemInfo.deviceUniqueIdentifier;
			#endif

			OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.INFO, OneSignal.LOG_LEVEL.NONE);
			OneSignal.StartInit(m_conSettings.m_apiKey, m_conSettings.m_googleProjectNumber)
				.HandleNotificationOpened(OnNotificationOpened)
				.EndInit();
		}
		m_initialisedOneSignal = true;
	}

	private static void OnNotificationOpened(OSNotificationOpenedResult result) {}

	// interface
	public PushNotifServiceTypeID GetPushNotifServiceTypeID()
	{
		return PushNotifServiceTypeID.OneSignal;
	}

	public void PushNotifService_Init()
	{
		if( !m_initialisedOneSignal)
		{
			GeneralInit();
		}
	}

	public void PushNotifService_Update()
	{
	}

	public void PushNotifService_Shutdown()
	{
	}
}
