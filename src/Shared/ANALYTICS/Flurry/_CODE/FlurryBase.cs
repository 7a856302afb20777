using UnityEngine;
using System.Collections.Generic;

using UnityShared.Analytics;

/// @class   FlurryBase
/// @brief   Implementation of the Flurry Analytics Service - an IAnalyticsService.
/// @details Note that the Flurry Analytics Service can only send events (i.e. cannot receive / retrieve any
///          data). Create it with its constructor and then call Analytics_Init() to finish the initialisation.
public class FlurryBase: IAnalyticsService {

	// Connection
	private FlurryConnectionSettings    m_flurryConnSettings;
	private UnityShared.Analytics.FlurryUnityBridge m_flurryUnityBridge;

	// Init
	private bool		                m_initialisedFlurryServices;

    private const string                m_analyticsServiceName = "FLURRY_ANALYTICS";

    /// NOTE - Call FlurryBase.GeneralInit() (or Analytics_Init()) after creating this object in order to finish init.
    public FlurryBase(string apiKeyIOS, string apiKeyAndroid) {
		m_flurryConnSettings = new FlurryConnectionSettings(apiKeyIOS, apiKeyAndroid);
        m_flurryUnityBridge = new FlurryUnityBridge();
		m_initialisedFlurryServices = false;
	}

	public void GeneralInit() {
		if (m_initialisedFlurryServices == false) {
			// Hash the Client Unique Device ID
			m_flurryConnSettings.m_uid = HelperUtils.HashString_MD5(SystemInfo.deviceUniqueIdentifier);

			// Send Flurry Start
			m_flurryUnityBridge.AppStarted(m_flurryConnSettings);
		}
		m_initialisedFlurryServices = true;
	}


	// IAnalyticsService IMPLEMENTATIONS
    public AnalyticsServiceTypeID GetAnalyticsServiceTypeID() { return AnalyticsServiceTypeID.Flurry; }
    public string                 GetAnalyticsServiceName() { return m_analyticsServiceName; }

	/// @brief Post-Constructor initialisation - runs GeneralInit() if it has not run yet.
	public void Analytics_Init() {
		if (m_initialisedFlurryServices == false) {
			GeneralInit();
		}
	}
	public void Analytics_Update() { }
	public void Analytics_Shutdown() { }

	public bool Analytics_SendEvent(string i_eventTypeStringID, AnalyticEvent i_eventData) {
        Dictionary<string, string> metricsToSend = new Dictionary<string, string>();

        if(i_eventData != null) {
            i_eventData.PushDataToDict_Minimal(metricsToSend);
            i_eventData.PushDataPostProcess(metricsToSend);
        }

        m_flurryUnityBridge.SendEvent(i_eventTypeStringID, metricsToSend);
		return true;
	}
}
